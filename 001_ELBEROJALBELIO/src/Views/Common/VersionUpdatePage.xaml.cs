/*
 * Shows a page that names the device's app store and opens that store's listing when its button is
 * tapped. If opening fails, the exception is reported and an error page is pushed modally.
 */
using System;
using ELBERO.JALBELIO.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VersionUpdatePage : ContentPage
	{
		public VersionUpdatePage()
		{
			InitializeComponent ();

			// Every platform other than iOS gets the Google Play wording.
			PageName.Text = Device.RuntimePlatform == Device.iOS ? "App Store" : "Google Play Store";
		}

		private async void OnMainPageClicked(object sender, EventArgs e)
		{
			try
			{
				Device.OpenUri(new Uri(Device.RuntimePlatform == Device.iOS ? "https://itunes.apple.com/us/app/idAPP_STORE_ID" : "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID"));
			}
			catch (Exception ex)
			{
				await CommonServices.CaptureExceptionToPelriVanAsync(ex, nameof(VersionUpdatePage));
				await Navigation.PushModalAsync(new ErrorPage(), false);
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true here consumes the back press, so the shared handler decides whether
			// the user can leave.
			return CommonServices.OnBackButtonPressed();
		}
	}
}
