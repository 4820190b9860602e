/*
 * Shows a list of venues handed in by the caller and offers a refresh command. The constructor
 * stores the list and copies its items into VenueDetails. Refreshing does not reload this list
 * here; it calls CommonServices.SetVenuePage instead.
 */
using System.Collections.Generic;
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class VenueListPageViewModel : ViewModelBase
    {
        private List<VenueDetail> venues;


		#region Commands
        private Command refreshPageCommand;
        public Command RefreshPageCommand{
            get{
                return refreshPageCommand ?? (refreshPageCommand = new Command(RefreshVenues));
            }
        }
		#endregion
		#region Properties
		public ObservableRangeCollection<VenueDetail> VenueDetails { get; } = new ObservableRangeCollection<VenueDetail>();
        #endregion
        public VenueListPageViewModel(INavigation navigation, List<VenueDetail> venues):base(navigation)
        {
            this.venues = venues;
            Initialize();
        }

        private void Initialize(){
			// ReplaceRange enumerates venues, so a null list passed to the constructor would fail
			// here.
			VenueDetails.ReplaceRange(venues);
        }


		private void RefreshVenues()
		{
			// Delegates the whole refresh to CommonServices, and VenueDetails is left as it is.
			CommonServices.SetVenuePage();
		}
    }
}
