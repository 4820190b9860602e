/*
 * Shows the details of one venue and binds them to a view model built from that venue and the
 * page's navigation. The constructor keeps the venue and whether it was opened on its own, then
 * registers a callback that refreshes the view model's content when connectivity changes. On
 * appearing, the footer is shown or hidden through the view model. Tapping the location opens a
 * map page chosen by platform.
 */
using Plugin.Settings;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelriVan;

using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Models;


using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Views.JALBELIO;

using UXDivers.Norvivo.Shared;
using ELBERO.JALBELIO.Common;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VenuePage : BaseContentPage
    {
        private MessageServices messageServices;
        private JALBELIOServices jalbelioServices;
        /// <summary>
        /// When true, back goes to the shared handler instead of popping this page.
        /// </summary>
        private bool IsOneVenue;
        private VenueDetail venueDetail;

        public VenuePage(VenueDetail venueDetail, bool isOneVenue = false)
        {
            InitializeComponent();
            messageServices = new MessageServices();
            IsOneVenue = isOneVenue;
            this.venueDetail = venueDetail;
            jalbelioServices = new JALBELIOServices();
            var viewModel = new VenuePageViewModel(venueDetail, Navigation);
            BindingContext = viewModel;
            // Must come after BindingContext is set, since the subscription reads the view model
            // from it and would otherwise get null.
            SubscribeNetworkConnectivityChanges();
        }

        private void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = BindingContext as VenuePageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<VenuePageViewModel>(async () => await viewModel.RefreshPageContentAsync());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CommonFunctions.ShowOrHideFooter(BindingContext as VenuePageViewModel);
        }

        private void OnLocationTapped(object sender, EventArgs e)
        {
            // Android gets its own map page; every other platform gets the iOS one.
            if (Device.RuntimePlatform == Device.Android)
            {
                Navigation.PushAsync(new MapPageAndroid(venueDetail));
                return;
            }
            Navigation.PushAsync(new MapPageiOS(venueDetail));
        }

        /// <summary>
        /// The only venue is the root of its page, where back asks to exit; from the list, back
        /// returns to it and is handled here.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (IsOneVenue)
            {
                // Whatever the shared handler returns decides whether the default back behaviour
                // still runs.
                return CommonServices.OnBackButtonPressed();
            }

            Navigation.PopAsync();
            // Returning true marks back as handled, so the pop above is the only navigation.
            return true;
        }
    }
}
