/*
 * Bindable holder for a header's id, text, subtext and date; each setter goes through MvvmHelpers'
 * SetProperty, which raises PropertyChanged only when the value actually changes.
 */
using System;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class HeaderTextViewModel : BaseViewModel
    {
		#region Properties
		public Guid Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }
        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        public string Subtext
        {
            get { return subtext; }
            set { SetProperty(ref subtext, value); }
        }

        public DateTime Date
        {
            get { return date; }
            set { SetProperty(ref date, value); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default: Guid.Empty, null strings and DateTime.MinValue.
        /// </summary>
        public HeaderTextViewModel()
        {
            
        }
        #endregion

        #region Variables
        private Guid id;

        private string text;

        private string subtext;

        private DateTime date;
        #endregion
    }
}
