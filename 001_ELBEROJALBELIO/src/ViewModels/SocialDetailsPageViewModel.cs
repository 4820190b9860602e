/*
 * Passes the navigation to the base class and adds nothing else.
 */
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels{
    public class SocialDetailsPageViewModel:ViewModelBase{
        public SocialDetailsPageViewModel(INavigation navigation) : base(navigation)
        {
        }
    }
}
