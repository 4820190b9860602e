/*
 * Shows the application version and, on tap, pushes the terms-of-use or privacy-policy page onto
 * this page's navigation stack. Both taps route through CommonServices.ExecuteTapGestureAsync.
 */
using System;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Services;
using PelriVan;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the VersionLabel element from
            // XAML.
            VersionLabel.Text = CommonServices.GetApplicationVersion();
         }

        /// <summary>
        /// This is async void to match the event-handler signature used by XAML wiring.
        /// </summary>
        private async void OnTermsAndConditionsClicked(object sender, EventArgs e)
        {
            await CommonServices.ExecuteTapGestureAsync(async () =>
            {
                await GotoTermsConditionPage();
            });
        }


        private async void OnPrivacyPolicyClicked(object sender, EventArgs e)
        {
            await CommonServices.ExecuteTapGestureAsync(async () =>
            {
                await GotoPrivacyPolicyPage();
            });
        }

        private async Task GotoPrivacyPolicyPage()
        {
            await this.Navigation.PushAsync(new PrivacyPolicyPage());
        }

        private async Task GotoTermsConditionPage()
        {
            await this.Navigation.PushAsync(new TermsOfUsePage());
        }

        /// <summary>
        /// Returning true cancels the default back navigation and false allows it; CommonServices
        /// makes that choice.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return CommonServices.OnBackButtonPressed();
        }
    }
}
