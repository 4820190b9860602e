/*
 * Pages social posts from the service into SocialPosts for binding. Initialize resets to page 1,
 * clears the list and loads through the base loader, LoadDetailsCommand fetches the next page, and
 * RefreshPageCommand restarts from the beginning. Each response passes through
 * CommonServices.ExecuteRequestResultActions to OnRequestResultSuccess, which maps the posts to
 * item view models and appends them. IsBusy and IsLoadMore keep loads from overlapping, and
 * HasMoreItems stops paging once a page comes back empty.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
	public class SocialPageViewModel : ViewModelBase
    {
        #region Variables
        private JALBELIOServices jalbelioServices;
		private int itemsPerPage;
		private int pageIndex;
		private Command refreshPageCommand;
		private bool isLoadMore = false;
		private bool isLoadMoreVisible = false;
		/// <summary>
		/// Starts false, so load-more does nothing until a first page with items has arrived.
		/// </summary>
		private bool hasMoreItems = false;
		private Command loadDetailsCommand;
		#endregion

		#region Properties
		public int ItemsPerPage {
			get { return itemsPerPage; }
			set { SetProperty(ref itemsPerPage, value); }
		}
		public int PageIndex {
			get { return pageIndex; }
			set { SetProperty(ref pageIndex, value); }
		}
        public Command RefreshPageCommand {
            // Created lazily and cached, so bindings always get the same Command instance.
            get { return refreshPageCommand ?? (refreshPageCommand = new Command(OnRefresh)); }
        }
		public bool IsLoadMore { 
			get { return isLoadMore; } 
			set { SetProperty(ref isLoadMore, value); } 
		}
		public bool IsLoadMoreVisible {
			get { return isLoadMoreVisible; }
			set { SetProperty(ref isLoadMoreVisible, value); }
		}
		public bool HasMoreItems {
			get { return hasMoreItems; }
			set { SetProperty(ref hasMoreItems, value); }
		}
		public ObservableRangeCollection<SocialPostItemViewModel> SocialPosts { get; } = new ObservableRangeCollection<SocialPostItemViewModel>();
		public Command LoadDetailsCommand {
			get { return loadDetailsCommand ?? (loadDetailsCommand = new Command(async () => await LoadMoreDetailsAsync())); }
		}
		#endregion

		#region Constructors
		public SocialPageViewModel(INavigation navigation) : base(navigation)
		{
			jalbelioServices = new JALBELIOServices();
			Initialize();
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Skipped during any load, so a refresh cannot clear SocialPosts while a page is still
        /// being appended.
        /// </summary>
        private void OnRefresh()
		{
			if(base.IsBusy || IsLoadMore)
			{
				return;
			}
			Initialize();
		}
		#endregion

		#region Public methods
		public void Initialize(){
			// ItemsPerPage comes from Constants and is sent as the page size on every request.
			ItemsPerPage = Constants.ItemsPerPage;
			PageIndex = 1;
			SocialPosts.Clear();
			InitializeLoadDataAsync(async () => await GetSocialPostsAsync(PageIndex));
		}
		#endregion

		#region Private methods
		private async Task LoadMoreDetailsAsync()
		{	
			// Ignored while a first load or a load-more is running and after the last page, so
			// each page is fetched once and in order.
			if(base.IsBusy || IsLoadMore || !HasMoreItems)
			{
				return;
			}
			// The index moves forward before the request: after page 1 is shown, the first
			// load-more asks for page 2 with ItemsPerPage items.
			PageIndex++;
			IsLoadMore = true;
			IsLoadMoreVisible = true;
			await GetSocialPostsAsync(PageIndex);
			IsLoadMore = false;
			IsLoadMoreVisible = false;
		}
		public async Task GetSocialPostsAsync(int pageIdx){
			var rrSocialPosts = await jalbelioServices.GetSocialPostsAsync(DeviceKey, pageIdx, ItemsPerPage);
			//Excecute Request Results
			CommonServices.ExecuteRequestResultActions<List<SocialPostItem>>(rrSocialPosts, navigation, () => OnRequestResultSuccess(rrSocialPosts.Entity));
		}
		private void OnRequestResultSuccess(List<SocialPostItem> entity){
			// True whenever the page has any items, even fewer than ItemsPerPage, so paging ends
			// only after a request returns an empty page.
			HasMoreItems = entity.Any();
			List<SocialPostItemViewModel> socialPostItems = new List<SocialPostItemViewModel>();
			foreach (var item in entity)
			{
				// Types other than the three listed keep an empty icon name.
				var icon = "";
				switch(item.Type){
					case ELBERO.JALBELIO.Models.ePostType.Facebook:
						icon = "facebook.png";
						break;
					case ELBERO.JALBELIO.Models.ePostType.Twitter:
						icon = "twitter.png";
						break;
					case ELBERO.JALBELIO.Models.ePostType.Instagram:
						icon = "instagram.png";
						break;
				}
				var itemToAdd = new SocialPostItemViewModel()
				{
					SocialPostItem = item,
					Icon = icon
				};
				socialPostItems.Add(itemToAdd);
			}
			// Appends the page in one batch; only Initialize clears earlier pages.
			SocialPosts.AddRange(socialPostItems);
		}
		#endregion
	}
}
