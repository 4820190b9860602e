/*
 * View model for the venues page with no state of its own; RefreshVenues passes the refresh to
 * CommonServices.SetVenuePage.
 */
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Helpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class VenuesPageViewModel : ViewModelBase
    {
        #region Constructors
        public VenuesPageViewModel(INavigation navigation) : base(navigation) { }
        #endregion

        #region Methods
        public void RefreshVenues()
        {
            CommonServices.SetVenuePage();
        }
        #endregion
    }
}
