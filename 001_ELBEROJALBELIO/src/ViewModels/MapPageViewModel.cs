/*
 * Adds nothing to ViewModelBase beyond passing the navigation object to its constructor.
 */
using ELBERO.JALBELIO.Models;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class MapPageViewModel : ViewModelBase
    {
        public MapPageViewModel(INavigation navigation) : base(navigation)
        {
        }
    }
}
