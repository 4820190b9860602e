/*
 * Shows a page whose entry field is filled with the value of DeviceInfoService.NotificationsId
 * when the page is built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GetNotificationIdPage : ContentPage
	{
		public GetNotificationIdPage ()
		{
			InitializeComponent ();
			// Must follow InitializeComponent, which creates EntryId from the XAML.
			this.EntryId.Text = ELBERO.JALBELIO.Common.DeviceInfoService.NotificationsId;
		}
	}
}
