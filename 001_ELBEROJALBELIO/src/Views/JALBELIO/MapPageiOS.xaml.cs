/*
 * Shows one venue on the native Xamarin.Forms map. The constructor sets up MapPageViewModel and a
 * connectivity callback that refreshes it. ShowVenue then adds a place pin labelled with the venue
 * name and moves the camera onto it. Coordinates are parsed with the invariant culture, so they
 * must use a dot as the decimal separator.
 */
using System;
using System.Globalization;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPageiOS
    {
        MessageServices messageServices;

        public MapPageiOS(Models.VenueDetail venueDetail)
        {
            InitializeComponent();
            messageServices = new MessageServices();
            // Must be assigned before SubscribeNetworkConnectivityChanges, which reads it back as
            // MapPageViewModel.
            BindingContext = new MapPageViewModel(Navigation);

            ShowVenue(venueDetail);
            SubscribeNetworkConnectivityChanges();
        }

        void SubscribeNetworkConnectivityChanges()
        {
            var viewModel = this.BindingContext as MapPageViewModel;
            messageServices.SubscribeNetworkConnectivityChanges<MapPageViewModel>(async () =>
              {
                  await viewModel.RefreshPageContentAsync();
              });
        }

        void ShowVenue(VenueDetail venueDetail)
        {
            // A null or non-numeric coordinate string throws here, before any pin is added.
            var position = new Position(double.Parse(venueDetail.Latitude,CultureInfo.InvariantCulture), double.Parse(venueDetail.Longitude, CultureInfo.InvariantCulture));
            var pin = new Pin
            {
                Type = PinType.Place,
                Position = position,
                Label = venueDetail.Name
            };
            JalbelioMap.Pins.Add(pin);

            // Centres the visible region on the venue's coordinates with a radius of one mile.
            JalbelioMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(double.Parse(venueDetail.Latitude, CultureInfo.InvariantCulture), double.Parse(venueDetail.Longitude, CultureInfo.InvariantCulture)), Xamarin.Forms.Maps.Distance.FromMiles(1)));
        }
    }
}
