/*
 * Controls screen orientation while the video page is visible. On Android it sends a
 * MessagingCenter message when the page appears and another when it disappears. On other platforms
 * it locks the screen to portrait in both cases.
 */
using ELBERO.JALBELIO.Common;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class BaseVideoPage : BaseContentPage
    {
        public BaseVideoPage ()
        {
            InitializeComponent ();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.Android)
            {
                // The page itself is the sender, so only subscribers registered for this page type
                // and this constant receive the message.
                MessagingCenter.Send(this, Constants.AllowLandScapePortrait);
            }
            else
            {
                CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == Device.Android)
            {
                MessagingCenter.Send(this, Constants.PreventLandScape);
            }
            else
            {
                // This is the same portrait lock as in OnAppearing, so off Android this page never
                // allows landscape.
                CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
            }
        }
    }
}
