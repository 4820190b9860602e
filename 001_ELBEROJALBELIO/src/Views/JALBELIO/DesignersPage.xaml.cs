/*
 * Shows a searchable list of designers and keeps schedule data synced while the page is visible.
 * Each appearance first checks for a pending designer deep link. If that link has events, the page
 * pushes a DesignerPage and stops there; otherwise it starts the periodic sync loop. Disappearing
 * clears isSync, which ends that loop, and the syncLoop counter lets a newer appearance retire an
 * older loop that is still waiting in its delay. Search text filters the view model's index, and
 * selecting an item opens that item's DesignerPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DesignersPage : BaseContentPage
    {
        MessageServices messageServices;
        JALBELIOServices jalbelioServices;
        /// <summary>
        /// Gates both the sync loop and each sync call; set on appearance, cleared on
        /// disappearance.
        /// </summary>
        bool isSync;
        /// <summary>
        /// Generation counter: each call to SyncScheduleItemsAsync takes the next value, and only
        /// the loop holding the latest value keeps running.
        /// </summary>
        int syncLoop;

        public DesignersPage()
        {
            InitializeComponent();
            messageServices = new MessageServices();
            MessagingCenter.Subscribe<DesignersPageViewModel>(this, "refresh", (sender) =>
            {
                // If the text was not already empty, this raises DesignerSearchBar_TextChanged,
                // which rebuilds the index with no filter.
                designerSearchBar.Text = "";
            });
            jalbelioServices = new JALBELIOServices();
            BindingContext = new DesignersPageViewModel(Navigation);

            //Network Change
            SubscribeNetworkConnectivityChanges();
        }

        //Subscribe for connectivity changes
        void SubscribeNetworkConnectivityChanges()
        {
            // The view model is captured once, so this must run after BindingContext is assigned;
            // called earlier, it would capture null.
            var viewModel = BindingContext as DesignersPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<DesignersPageViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync();
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Settings.IsOfflinePage = true;
            CommonFunctions.ShowOrHideFooter(BindingContext as DesignersPageViewModel);
            await GotoDesignerPage();
        }

        async Task GotoDesignerPage()
        {
            if (Settings.PageType == ePage.Designer)
            {
                var pageCode = Settings.PageCode;
                if (Settings.IsPageCodeSet)
                {
                    //Reset
                    CommonFunctions.ResetDeepLinkDataObjects();

                    var eventItems = jalbelioServices.GetDesignerEvents(pageCode);

                    if (eventItems != null && eventItems.Any())
                    {
                        // Takes the first event in the returned order that starts at or after now
                        // (UTC). For example, with events listed at 10:00 and then 14:00 and the
                        // time now 12:00, the 14:00 event is opened.
                        var upcomingEvent = eventItems.FirstOrDefault(e => e.TimeStart >= DateTime.UtcNow);
                            
                        if (upcomingEvent != null && eventItems != null)
                            await Navigation.PushAsync(new DesignerPage(upcomingEvent.Code));
                        else
                        {
                            // No event is still upcoming, so the last one in the returned order is
                            // opened instead.
                            var lastEvent = eventItems.Last();
                            await Navigation.PushAsync(new DesignerPage(lastEvent.Code));
                        }

                        // The designer page now covers this one: the flags, footer and sync below
                        // wait until this page appears again.
                        return;
                    }

                    eventItems = null;
                }
            }

            Settings.IsOfflinePage = true;
            isSync = true;
            CommonFunctions.ShowOrHideFooter(BindingContext as DesignersPageViewModel);
            await SyncScheduleItemsAsync();            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Settings.IsOfflinePage = false;
            isSync = false;
            MessageServices.HideAppFooter(BindingContext as DesignersPageViewModel);
        }

        async Task SyncScheduleItemsAsync()
        {
            // The loop runs until OnDisappearing clears isSync or a later appearance starts a new
            // loop, so one sync starts immediately and then one follows every 60 seconds while the
            // page stays visible.
            var loop = ++syncLoop;
            // Example: the first appearance sets syncLoop to 1. If the page disappears and
            // reappears during the delay, the new loop takes 2, and the old loop sees 1 ≠ 2 and
            // exits after its delay.
            while (isSync && loop == syncLoop)
            {
                await SyncDataAsync();
                await Task.Delay(TimeSpan.FromSeconds(Constants.RefreshInterval));
            }
        }

        async Task<bool> SyncDataAsync()
        {
            // When offline or stopped, the server call is skipped, but the loop still waits out
            // its interval before checking again.
            if (!NetworkConnectivity.IsConnected() || !isSync)
                return false;
            await jalbelioServices.SyncScheduleItemsFromServerAsync("DesignersPage");
            // This reads isSync after the await, so it reports false if the page disappeared while
            // syncing.
            return isSync;
        }

        void DesignerSearchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            string searchText = e.NewTextValue.ToLower();
            var viewModel = this.BindingContext as DesignersPageViewModel;
            // Resetting first makes each search filter the full list rather than the previous
            // result.
            viewModel.ResetIndexDetails();
            viewModel.SetIndexDetailByDesigner(searchText);
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var indexViewModel = e.SelectedItem as IndexViewModel;
            // Clearing the selection at the end also fires this handler with a null item, which
            // this check ignores.
            if (indexViewModel != null)
            {
                /*Disable the list view for some time so that user cannot navigate to multiple designers by clicking on multipe list items*/
                this.IndexDetailsListView.IsEnabled = false;
                var scheduleItemCode = indexViewModel.ScheduleItemLocal.Code;
                //Analytics
                JALBELIOServices.InsertViewLogExLocally(ePage.Designer, scheduleItemCode);
                await Navigation.PushAsync(new DesignerPage(scheduleItemCode));
                ((ListView)sender).SelectedItem = null;
                // Re-enabled only after PushAsync completes, so taps made during navigation are
                // not acted on.
                this.IndexDetailsListView.IsEnabled = true;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Back handling is delegated; by Xamarin.Forms convention, returning true cancels the
            // default back navigation.
            return CommonServices.OnBackButtonPressed();
        }
    }
}
