/*
 * Holds a bindable colour, text and subtext for a view; each setter goes through MvvmHelpers'
 * SetProperty, which raises PropertyChanged only when the value actually changes.
 */
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class ColorTextViewModel : BaseViewModel
    {
        private Color selectedFontColor;
        public Color SelectedFontColor
        {
            get { return selectedFontColor; }
            set { SetProperty(ref selectedFontColor, value); }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set { SetProperty(ref text, value); }
        }

        private string subtext;
        public string Subtext
        {
            get { return subtext; }
            set { SetProperty(ref subtext, value); }
        }
    }
}
