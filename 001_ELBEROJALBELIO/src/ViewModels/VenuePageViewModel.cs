/*
 * Exposes a single VenueDetail for display, set once in the constructor, and a refresh command.
 * RefreshPageCommand is created on first access and then reused.
 */
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class VenuePageViewModel : ViewModelBase
    {
        VenueDetail venueDetail;
        public VenueDetail VenueDetail
        {
            get { return venueDetail; }
            set { SetProperty(ref venueDetail, value); }
        }

        private Command refreshPageCommand;
        public Command RefreshPageCommand{
            get{
                return refreshPageCommand ?? (refreshPageCommand = new Command(RefreshVenues));
            }
        }
        public VenuePageViewModel(VenueDetail venueDetail, INavigation navigation):base(navigation)
        {
            VenueDetail = venueDetail;
        }

        public void RefreshVenues()
        {
            // Refreshing calls CommonServices.SetVenuePage instead of reloading VenueDetail in
            // place.
            CommonServices.SetVenuePage();
        }


    }
}
