/*
 * Header item for the venue strip, adding a change-notifying venue Id to the inherited properties.
 */
using System;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
	public class VenueHeaderViewModel : ColorTextViewModel
    {
        private Guid id;
        public Guid Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }
   }
}
