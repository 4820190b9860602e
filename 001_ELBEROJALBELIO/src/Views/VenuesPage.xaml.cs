using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VenuesPage : ELBERO.JALBELIO.Views.JALBELIO.BaseContentPage
    {
        MessageServices messageServices;
        JALBELIOServices jalbelioServices;

        public VenuesPage()
        {
            InitializeComponent();

            messageServices = new MessageServices();
            jalbelioServices = new JALBELIOServices();

            BindingContext = new VenuesPageViewModel(Navigation);
            
            // Must run after BindingContext is set, because the subscription reads the view model
            // from it; called earlier, the handler would hold null.
            SubscribeNetworkConnectivityChanges();
        }

        void SubscribeNetworkConnectivityChanges()
        {
            // Captured once here, so the connectivity handler keeps refreshing this instance even
            // if BindingContext is replaced later.
            VenuesPageViewModel viewModel = BindingContext as VenuesPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<VenuesPageViewModel>(async () => 
            {
                await viewModel.RefreshPageContentAsync();
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // ViewModel used by this page
            var viewModel = BindingContext as VenuesPageViewModel;
            // Check if the footer must be hidden or displayed and update viewmodel if necessary
            ELBERO.JALBELIO.Common.CommonFunctions.ShowOrHideFooter(viewModel);
            await viewModel.InitializeLoadDataAsync(() => GetVenuesAsync(viewModel)); // Load databinded properties (labels content and footer per example)
        }

        public async Task GetVenuesAsync(VenuesPageViewModel viewModel)
        {
            RequestResult<List<VenueDetail>> rrVenues = await this.jalbelioServices.GetVenuesAsync(viewModel.DeviceKey);
            await CommonServices.ExecuteRequestResultActionsAsync<List<VenueDetail>>(rrVenues, Navigation, async () => await OnRequestResultSuccessAsync(rrVenues.Entity));
        }

        async Task OnRequestResultSuccessAsync(List<VenueDetail> venues)
        {
            // A null or empty list pushes nothing, leaving this page in place.
            if (venues != null && venues.Any())
            {
                // Two or more venues open the list; exactly one skips it and opens its detail page
                // as its root, where back asks to exit.
                if (venues.Count > 1)
                {
                    //Show venue list
                    await Navigation.PushModalAsync(new ELBERO.JALBELIO.Views.JALBELIO.MainPage(new ELBERO.JALBELIO.Views.JALBELIO.VenueListPage(venues)), false);
                }
                else
                {
                    // Redirect to venue page
                    VenueDetail venue = venues.First();
                    // Both branches push modally without animation.
                    await Navigation.PushModalAsync(new ELBERO.JALBELIO.Views.JALBELIO.MainPage(new ELBERO.JALBELIO.Views.JALBELIO.VenuePage(venue, isOneVenue: true)), false);
                }
            }
        }
    }
}
