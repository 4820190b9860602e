/*
 * Code-behind for a schedule screen that filters a list of index entries by display option, date
 * header, venue header or search text. Each filter handler first clears the view model's index
 * details and then asks it to rebuild them for one criterion. The constructor builds the view
 * model from the page's navigation and fills the picker from the display options. It also
 * subscribes to a "refresh" message that empties the search bar and to connectivity changes that
 * reload page content. OnAppearing follows any pending event deep link, syncs schedule items and
 * then shows or hides the footer, and selecting an entry logs a view and pushes a DesignerPage.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using MvvmHelpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SchedulePage : BaseContentPage
	{
		private MessageServices messageServices;
		private JALBELIOServices jalbelioServices;

		public SchedulePage()
		{
			InitializeComponent();

			messageServices = new MessageServices();
			jalbelioServices = new JALBELIOServices();

			// BindingContext has to be set before SubscribeNetworkConnectivityChanges runs,
			// because that method reads it once and captures it in the callback.
			BindingContext = new SchedulePageViewModel(this.Navigation);
			MessagingCenter.Subscribe<SchedulePageViewModel>(this, "refresh", (sender) =>
			{
				designerSearchBar.Text = "";
			});

			foreach (var option in CommonServices.GetDisplayOptions())
			{
				PickerList.Items.Add(option.Value);
			}

			// Preselects the first option added by the loop above, so the page opens with a
			// default display choice.
			PickerList.SelectedIndex = 0;

			SubscribeNetworkConnectivityChanges();

		}

		private void SubscribeNetworkConnectivityChanges()
		{
			var viewModel = BindingContext as SchedulePageViewModel;
			messageServices.SubscribeNetworkConnectivityChanges<SchedulePageViewModel>(async () =>
			{
				await viewModel.RefreshPageContentAsync();
			});
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			Settings.SelectedTab = 1;
			Settings.IsOfflinePage = true;

			// Only an event deep link with a code is handled here, and the deep-link data is reset
			// before the lookup, so the link is used once even when no local event matches.
			if (Settings.PageType == ePage.Event && Settings.IsPageCodeSet)
			{
				//deep linking
				string code = Settings.PageCode;
				CommonFunctions.ResetDeepLinkDataObjects();

				var Jalbelio = jalbelioServices.GetLocalEvent(code);
				if (Jalbelio != null)
				{
					await Navigation.PushAsync(new DesignerPage(code));
				}
			}

			var viewModel = BindingContext as SchedulePageViewModel;
			// The sync is awaited after any deep-link page has been pushed, so it still runs when
			// another page is already on top.
			await CommonServices.SyncScheduleItemsAsync("SchedulePage");

			CommonFunctions.ShowOrHideFooter(viewModel);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			Settings.IsOfflinePage = false;
			MessageServices.HideAppFooter(BindingContext as SchedulePageViewModel);
		}

		private void PickerLabelOnTapped(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(() => { PickerList.Focus(); });
		}

		private void OnPickerOptionSelected(object sender, EventArgs e)
		{
			// The label mirrors the picker's text, while the view model receives the upper-cased
			// item.
			PickerLabel.Text = PickerList.Items[PickerList.SelectedIndex];
			var selectedItem = PickerList.SelectedItem.ToUpperString();

			var viewModel = BindingContext as SchedulePageViewModel;
			viewModel.HideHeaders();
			viewModel.ResetIndexDetails();
			viewModel.SetIndexDetailsByOptions(selectedItem);
		}

		private void OnDateTapGestureRecognizerTapped(object sender, EventArgs args)
		{
			DateHeaderViewModel selectedItem = (sender as View).BindingContext as DateHeaderViewModel;

			var viewModel = BindingContext as SchedulePageViewModel;
			viewModel.ResetIndexDetails();

			SetSelectedDateIndexPageDetails(selectedItem, viewModel);
		}

		private void SetSelectedDateIndexPageDetails(DateHeaderViewModel selectedItem, SchedulePageViewModel viewModel)
		{
			// The scroll position is stored in Settings before the headers are recoloured.
			Settings.DateScrollPosition = dateHeaders.ScrollPosition;

			// Every date header is greyed out and only the tapped one is set to black, so exactly
			// one date appears selected.
			foreach (var item in viewModel.DateHeaders)
			{
				item.SelectedFontColor = Color.FromHex("#CFCFCF"); ;
			}

			selectedItem.SelectedFontColor = Color.Black;
			Settings.SelectedScheduleDate = selectedItem.Date;

			viewModel.SetIndexDetailsByDate(Settings.SelectedScheduleDate);
		}

		private void OnVenueTapGestureRecognizerTapped(object sender, EventArgs args)
		{
			VenueHeaderViewModel selectedItem = (sender as View).BindingContext as VenueHeaderViewModel;

			var viewModel = BindingContext as SchedulePageViewModel;
			viewModel.ResetIndexDetails();

			SetSelectedVenueIndexPageDetails(selectedItem, viewModel);
		}

		private void SetSelectedVenueIndexPageDetails(VenueHeaderViewModel selectedItem, SchedulePageViewModel viewModel)
		{
			Settings.VenueScrollPosition = venueHeader.ScrollPosition;

			foreach (var item in viewModel.VenueHeaders)
			{
				item.SelectedFontColor = Color.FromHex("#CFCFCF"); ;
			}

			selectedItem.SelectedFontColor = Color.Black;
			viewModel.SetIndexDetailsByVenue(selectedItem.Id);
		}

		private void DesignerSearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The keyword is lower-cased before matching, and clearing the search bar passes an
			// empty keyword.
			var searchKeyword = e.NewTextValue.ToLower();

			var viewModel = BindingContext as SchedulePageViewModel;
			viewModel.ResetIndexDetails();
			viewModel.SetIndexDetailByDesigner(searchKeyword);
		}

		private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var indexViewModel = e.SelectedItem as IndexViewModel;
			if (indexViewModel != null)
			{
				// The list is disabled while the page is pushed so a quick second tap cannot open
				// another page, and it is re-enabled once the push completes.
				IndexDetailsListView.IsEnabled = false;

				var eventItem = indexViewModel.ScheduleItemLocal;
				var eventCode = eventItem.Code;
				var designerCode = eventItem.DesignerCode;

				var viewModel = BindingContext as SchedulePageViewModel;
				// In designer mode the view is logged under the designer code, otherwise under the
				// event code, but both paths open the event's DesignerPage.
				if (viewModel.SelectedItem == eDisplayType.Designer.ToUpperString())
				{
					JALBELIOServices.InsertViewLogExLocally(ePage.Designer, designerCode);
				}
				else
				{
					JALBELIOServices.InsertViewLogExLocally(ePage.Event, eventCode);
				}

				await Navigation.PushAsync(new DesignerPage(eventCode));

				((ListView)sender).SelectedItem = null;
				IndexDetailsListView.IsEnabled = true;
			}
		}
	}
}
