/*
 * Builds the state for one designer's show page from the event with the given eventCode. The
 * constructor loads it at once through GetAndSetScheduleItemDetails, which reads the local
 * favourite flag, the event and its IndexViewModel, then fills the social links, photo gallery,
 * video gallery and venue line. The add and remove commands write IsMyShow back to the local event
 * record and swap which favourite button shows. The refresh command syncs from the server, reruns
 * the same load and then sends a message under DesignerTabKey. The visibility flags and label
 * colours hold the state of the page's section headers, and every load sets them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.SQLite.Models;
using MvvmHelpers;
using Xamarin.Forms;
using Constants = ELBERO.JALBELIO.Common.Constants;

namespace ELBERO.JALBELIO.ViewModels
{
	public class DesignerPageViewModel : ViewModelBase
	{
		private readonly JALBELIOServices jalbelioServices;
		private readonly MessageServices msgServices;
		private readonly string eventCode;
		private IndexViewModel scheduleItemDetailViewModel;
		private VideoGalleryVideoItem videoGalleryVideoItem;
		private VideoGalleryItem videoGalleryItem;
		private List<PhotoGalleryItemDetail> videoGalleryDetail;
		public IndexViewModel ScheduleItemDetailViewModel
		{
			get { return scheduleItemDetailViewModel; }
			set { SetProperty(ref scheduleItemDetailViewModel, value); }
		}
		public VideoGalleryVideoItem VideoGalleryVideoItem
		{
			get { return videoGalleryVideoItem; }
			set { SetProperty(ref videoGalleryVideoItem, value); }
		}
		public VideoGalleryItem VideoGalleryItem
		{
			get { return videoGalleryItem; }
			set { SetProperty(ref videoGalleryItem, value); }
		}
		public List<PhotoGalleryItemDetail> VideoGalleryDetail
		{
			get { return videoGalleryDetail; }
			set { SetProperty(ref videoGalleryDetail, value); }
		}

		private bool isGalleryVisible;
		private bool isVideoGalleryVisible;
		private bool isAboutVisible;
		private Color galleryLabelColour;
		private Color videoGalleryLabelColour;
		private Color aboutLabelColour;

		public bool IsGalleryVisible
		{
			get { return isGalleryVisible; }
			set { SetProperty(ref isGalleryVisible, value); }
		}
		public bool IsVideoGalleryVisible
		{
			get { return isVideoGalleryVisible; }
			set { SetProperty(ref isVideoGalleryVisible, value); }
		}
		public bool IsAboutVisible
		{
			get { return isAboutVisible; }
			set { SetProperty(ref isAboutVisible, value); }
		}
		public Color GalleryLabelColour
		{
			get { return galleryLabelColour; }
			set { SetProperty(ref galleryLabelColour, value); }
		}
		public Color VideoGalleryLabelColour
		{
			get { return videoGalleryLabelColour; }
			set { SetProperty(ref videoGalleryLabelColour, value); }
		}
		public Color AboutLabelColour
		{
			get { return aboutLabelColour; }
			set { SetProperty(ref aboutLabelColour, value); }
		}
		private bool isBtnAddShowVisible;
		private bool isBtnRemoveShowVisible;
		private bool isPastCollectionsVisible;

		public MvvmHelpers.ObservableRangeCollection<PhotoGalleryDetail>
			PastCollectionPhotoGalleryDetails { get; } = new MvvmHelpers.ObservableRangeCollection<PhotoGalleryDetail>();
		public MvvmHelpers.ObservableRangeCollection<VideoGalleryVideoItem> VideoGalleryDetails { get; } =
			new MvvmHelpers.ObservableRangeCollection<VideoGalleryVideoItem>();
		public MvvmHelpers.ObservableRangeCollection<IconUrlViewModel> SocialMediaLinks { get; } = new MvvmHelpers.ObservableRangeCollection<IconUrlViewModel>();

		public bool IsBtnAddShowVisible
		{
			get { return isBtnAddShowVisible; }
			set { SetProperty(ref isBtnAddShowVisible, value); }
		}
		public bool IsBtnRemoveShowVisible
		{
			get { return isBtnRemoveShowVisible; }
			set { SetProperty(ref isBtnRemoveShowVisible, value); }
		}
		public bool IsPastCollectionsVisible
		{
			get { return isPastCollectionsVisible; }
			set { SetProperty(ref isPastCollectionsVisible, value); }
		}
		
		private string description;
		public string Description
		{
			get { return description; }
			set { SetProperty(ref description, value); }
		}

		private List<PhotoGalleryItemDetail> photoGallery;
		public List<PhotoGalleryItemDetail> PhotoGallery
		{
			get { return photoGallery; }
			set { SetProperty(ref photoGallery, value); }
		}

		private string fullVenue;
		public string FullVenue
		{
			get { return fullVenue; }
			set { SetProperty(ref fullVenue, value); }
		}
		
		private bool isAbout;
		public bool IsAbout
		{
			get { return isAbout; }
			set { SetProperty(ref isAbout, value); }
		}

		private bool isPhotoGallery;
		public bool IsPhotoGallery
		{
			get { return isPhotoGallery; }
			set { SetProperty(ref isPhotoGallery, value); }
		}

		private bool isVideoGallery;
		public bool IsVideoGallery
		{
			get { return isVideoGallery; }
			set { SetProperty(ref isVideoGallery, value); }
		}

		private bool _isRefreshed;
		public bool IsRefreshed
		{
			get { return _isRefreshed; }
			set { SetProperty(ref _isRefreshed, value); }
		}

		private Command addShowCommand;
		public Command AddShowCommand => addShowCommand ?? (addShowCommand = new Command(AddShowToFavourites));

		private Command removeShowCommand;
		public Command RemoveShowCommand => removeShowCommand ?? (removeShowCommand = new Command(RemoveShowFromFavourites));

		/// <summary>
		/// Unlike the refresh path, this first load has no catch, so a failure in any service call
		/// here leaves the constructor with an exception.
		/// </summary>
		public DesignerPageViewModel(string eventCode, INavigation navigation): base(navigation)
		{
			this.eventCode = eventCode;
			jalbelioServices = new JALBELIOServices();
			msgServices = new MessageServices();
			GetAndSetScheduleItemDetails();
		}

		/// <summary>
		/// The favourite state comes from the local event record, while galleries come from the
		/// event itself and the social links from the IndexViewModel's ScheduleItemLocal.
		/// </summary>
		private void GetAndSetScheduleItemDetails()
		{
			bool isMyShow = jalbelioServices.GetLocalEvent(eventCode).IsMyShow;
			SetFavouriteButton(isMyShow);

			EventItem eventItem = jalbelioServices.GetEvent(eventCode);
			// The null second argument is passed straight through to GetIndexDetails.
			ScheduleItemDetailViewModel = jalbelioServices.GetIndexDetails(eventItem, null);
			
			SetSocialMediaIcon(ScheduleItemDetailViewModel.ScheduleItemLocal);
			SetPhotoGalleryDetails(eventItem.PhotoGalleries);
			SetVideoGalleryDetail(eventItem.Videos);

			EventItem scheduleItem = ScheduleItemDetailViewModel.ScheduleItemLocal;
			// String concatenation treats a null line as empty, so "Hall A" and null give "Hall A
			// " with a trailing space.
			FullVenue = scheduleItem.VenueLine1 + " " + scheduleItem.VenueLine2;
		}

		/// <summary>
		/// Only null links are skipped; an empty string still adds an icon. Icons come out in a
		/// fixed order (facebook, instagram, pinterest, tumbler, twitter, globe, youtube), and
		/// ReplaceRange drops the links of any earlier load, leaving the collection empty when
		/// every link is null.
		/// </summary>
		private void SetSocialMediaIcon(EventItem eventItem)
		{
			string facebook = eventItem.DesignerProfileFacebook;
			string instagram = eventItem.DesignerProfileInstagram;
			string pinterest = eventItem.DesignerProfilePinterest;
			string tumblr = eventItem.DesignerProfileTumblr;
			string twitter = eventItem.DesignerProfileTwitter;
			string website = eventItem.DesignerProfileWebsite;
			string youtube = eventItem.DesignerProfileYouTube;

			List<IconUrlViewModel> links = new List<IconUrlViewModel>();

			if (facebook != null)
			{
				links.Add(IconUrlViewModel.Create("facebook", facebook));
			}
			
			if (instagram != null)
			{
				links.Add(IconUrlViewModel.Create("instagram", instagram));
			}

			if (pinterest != null)
			{
				links.Add(IconUrlViewModel.Create("pinterest", pinterest));
			}

			if (tumblr != null)
			{
				links.Add(IconUrlViewModel.Create("tumbler", tumblr));
			}
			
			if (twitter != null)
			{
				links.Add(IconUrlViewModel.Create("twitter", twitter));
			}
			
			if (website != null)
			{
				links.Add(IconUrlViewModel.Create("globe", website));
			}

			if (youtube != null)
			{
				links.Add(IconUrlViewModel.Create("youtube", youtube));
			}
			
			SocialMediaLinks.ReplaceRange(links);
		}

		/// <summary>
		/// A null or empty list sets both video flags false and the label colour to white. In that
		/// branch VideoGalleryDetails keeps whatever it already held.
		/// </summary>
		private void SetVideoGalleryDetail(List<VideoGalleryVideoItem> videos)
		{
			if (videos != null && videos.Any())
			{
				IsVideoGallery = true;
				VideoGalleryDetails.ReplaceRange(videos);
				IsVideoGalleryVisible = true;
				VideoGalleryLabelColour = Color.Gray;
			}
			else
			{
				IsVideoGallery = false;
				IsVideoGalleryVisible = false;
				VideoGalleryLabelColour = Color.White;
			}
		}

		/// <summary>
		/// The first gallery in the given order is shown as the current one, and every other
		/// gallery becomes a past collection. For example, three galleries show the first and list
		/// two as past. A single gallery hides past collections and replaces them with an empty
		/// range.
		/// </summary>
		private void SetPhotoGalleryDetails(List<PhotoGalleryDetail> photoGalleries)
		{
			// Both headers start hidden and gray, then exactly one branch turns the gallery or the
			// About header on. Without this reset, a refresh could leave both visible.
			ResetGalleryAndAboutHeaders();
			
			if (photoGalleries != null && photoGalleries.Any())
			{
				IsPhotoGallery = true;
				IsGalleryVisible = true;
				GalleryLabelColour = Color.Black;
				PhotoGalleryDetail latestGalleryDetail = photoGalleries.First();
				Description = latestGalleryDetail.Name;
				PhotoGallery = latestGalleryDetail.Photos;
				// This is true only when there is at least one gallery beyond the first.
				IsPastCollectionsVisible = photoGalleries.Count > 1;
				PastCollectionPhotoGalleryDetails.ReplaceRange(photoGalleries.Skip(1));
			}
			else
			{
				// With no galleries, the About section becomes the visible, highlighted tab
				// instead, and no past collections are left from an earlier load.
				IsPhotoGallery = false;
				IsPastCollectionsVisible = false;
				PastCollectionPhotoGalleryDetails.Clear();
				IsAboutVisible = true;
				AboutLabelColour = Color.Black;
			}
		}

		private void ResetGalleryAndAboutHeaders()
		{
			//reset
			IsGalleryVisible = false;
			IsAboutVisible = false;
			GalleryLabelColour = Color.Gray;
			AboutLabelColour = Color.Gray;
		}

		private void AddShowToFavourites()
		{
			UpdateMyShowAndSetFavouriteButton(true);
		}

		private void RemoveShowFromFavourites()
		{
			UpdateMyShowAndSetFavouriteButton(false);
		}

		/// <summary>
		/// The local record is written first, so if that write throws, the buttons keep their old
		/// state.
		/// </summary>
		private void UpdateMyShowAndSetFavouriteButton(bool isMyShow)
		{
			UpdateMyShow(isMyShow);
			SetFavouriteButton(isMyShow);
		}

		/// <summary>
		/// The record is read again each time rather than kept, and only its IsMyShow field is
		/// changed before it is written back.
		/// </summary>
		private void UpdateMyShow(bool isMyShow)
		{
			EventItemLocal localEvent = jalbelioServices.GetLocalEvent(eventCode);
			localEvent.IsMyShow = isMyShow;
			jalbelioServices.UpdateLocalEvent(localEvent);
		}

		/// <summary>
		/// Exactly one of the two favourite buttons is visible after every call.
		/// </summary>
		private void SetFavouriteButton(bool isMyShow)
		{
			if (isMyShow)
			{
				IsBtnAddShowVisible = false;
				IsBtnRemoveShowVisible = true;
			}
			else
			{
				IsBtnAddShowVisible = true;
				IsBtnRemoveShowVisible = false;
			}
		}

		/// <summary>
		/// The command is created on first access and then reused; it fires the refresh without the
		/// caller awaiting it.
		/// </summary>
		public Command RefreshPageCommand
			=> refreshPageCommand ?? (refreshPageCommand = new Command(async () => await OnRefreshPageContentAsync()));
		private Command refreshPageCommand;

		/// <summary>
		/// As every load does, a failure (such as a show the sync removed) is reported and ends the
		/// busy state; the page keeps what it showed.
		/// </summary>
		private async Task OnRefreshPageContentAsync()
		{
			IsBusy = true;
			try
			{
				// The sync runs before the reload so that GetAndSetScheduleItemDetails reads the
				// data just fetched.
				await jalbelioServices.SyncScheduleItemsFromServerAsync("DesignerPageViewModel");
				GetAndSetScheduleItemDetails();
				// IsRefreshed and the DesignerTabKey message are reached only when both the sync
				// and the reload succeed.
				IsRefreshed = true;
				msgServices.Send(Constants.DesignerTabKey);
			}
			catch (Exception exception)
			{
				await CommonServices.CaptureExceptionToPelriVanAsync(exception, "DesignerPageViewModel");
			}
			// This runs after either a success or a captured exception, so the busy state always
			// ends.
			IsBusy = false;
		}
	}
}
