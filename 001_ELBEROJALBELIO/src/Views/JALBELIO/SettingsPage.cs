/*
 * Settings page with its layout compiled from XAML; a shared service handles its back-button
 * presses.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press and stops the default navigation; false lets
            // it proceed.
            return Services.CommonServices.OnBackButtonPressed();
        }

        public SettingsPage()
        {
            InitializeComponent ();
        }
    }
}
