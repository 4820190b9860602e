/*
 * Lists the given venues through a view model that holds the page's navigation, and refreshes that
 * view model's content whenever a network connectivity change message arrives. Tapping a venue
 * opens its detail page, and the back button is handled by shared logic.
 */
using System;
using System.Collections.Generic;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.ViewModels;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VenueListPage : BaseContentPage
    {
        private MessageServices messageServices;
        public VenueListPage(List<VenueDetail> venues)
        {
            this.InitializeComponent();
            this.messageServices = new MessageServices();
            var viewModel = new VenueListPageViewModel(this.Navigation, venues);

            this.BindingContext = viewModel;
            // Must run after BindingContext is set, because the subscription reads the view model
            // from it.
            this.SubscribeNetworkConnectivityChanges();
        }

        private void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = this.BindingContext as VenueListPageViewModel;
            this.messageServices.SubscribeNetworkConnectivityChanges<VenueListPageViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync();
            });
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is VenueDetail item)
            {
				await  this.Navigation.PushAsync(new VenuePage(item, false));
                ((ListView)sender).SelectedItem = null;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            return CommonServices.OnBackButtonPressed();
        }
    }
}
