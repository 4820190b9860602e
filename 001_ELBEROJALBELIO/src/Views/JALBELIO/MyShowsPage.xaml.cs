/*
 * Shows the user's shows in a list bound to a view model, opens a designer page for a tapped
 * entry, and refreshes the content when network connectivity changes. The constructor builds the
 * view model and subscribes to connectivity messages. Appearing sets the offline-page flag,
 * initializes the view model and scrolls to today's show; disappearing hides the footer and clears
 * the flag.
 */
namespace ELBERO.JALBELIO.Views.JALBELIO
{
    using ELBERO.JALBELIO.Common;
    using ELBERO.JALBELIO.Helpers;
    using ELBERO.JALBELIO.Services;
    using ELBERO.JALBELIO.ViewModels;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyShowsPage : BaseContentPage
    {
        MessageServices messageServices;

        public MyShowsPage()
        {
            InitializeComponent();

            messageServices = new MessageServices();
            this.BindingContext = new MyShowsPageViewModel(this.Navigation);
            this.SubscribeNetworkConnectivityChanges();
        }

        private void SubscribeNetworkConnectivityChanges()
        {
            // Captured once, so the callback keeps refreshing this view model even if
            // BindingContext is later replaced.
            var viewModel = this.BindingContext as MyShowsPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<MyShowsPageViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync();
            });
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as IndexViewModel;
            if (item == null)
                return;

            // Disabling the list while the push is awaited stops a second tap from pushing another
            // page.
            this.IndexDetailsListView.IsEnabled = false;
            await this.Navigation.PushAsync(new DesignerPage(item.ScheduleItemLocal.Code));
            ((ListView)sender).SelectedItem = null;
            this.IndexDetailsListView.IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Settings.IsOfflinePage = true; // Need to navigate to Offline Page, if the device runs in offline
            var viewModel = this.BindingContext as MyShowsPageViewModel;
            CommonFunctions.ShowOrHideFooter(viewModel);
            viewModel.Initialize();
            if (viewModel.TodayShow != null)
                this.IndexDetailsListView.ScrollTo(viewModel.TodayShow, ScrollToPosition.Start, true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessageServices.HideAppFooter(this.BindingContext as MyShowsPageViewModel);
            // Cleared on leaving, so the offline redirect applies only while this page is shown.
            Settings.IsOfflinePage = false;
        }

        protected override bool OnBackButtonPressed()
        {
            return CommonServices.OnBackButtonPressed();
        }
    }
}
