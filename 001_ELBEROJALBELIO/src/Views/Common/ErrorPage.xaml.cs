/*
 * Error screen shown without a navigation bar, bound to a view model that receives this page's
 * navigation; the hardware back button is left to the shared services handler.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Views.JALBELIO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : ContentPage
    {
        public ErrorPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = new ErrorPageViewModel(Navigation);
        }
        async private void OnMainPageClicked(object sender, System.EventArgs e)
        {
            // Deep-link data is reset before the start page is pushed modally on top of this page.
            CommonFunctions.ResetDeepLinkDataObjects();

            await Navigation.PushModalAsync(new StartPage());
        }

        protected override bool OnBackButtonPressed()
        {
            return CommonServices.OnBackButtonPressed();
        }
    }
}
