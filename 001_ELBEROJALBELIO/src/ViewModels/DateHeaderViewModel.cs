/*
 * Adds a bindable Date to the colour and text properties inherited from ColorTextViewModel.
 */
using System;
using MvvmHelpers;

namespace ELBERO.JALBELIO.ViewModels
{
    public class DateHeaderViewModel : ColorTextViewModel
    {
        private DateTime date;
        public DateTime Date
        {
            get { return date; }
            set { SetProperty(ref date, value); }
        }
    }
}
