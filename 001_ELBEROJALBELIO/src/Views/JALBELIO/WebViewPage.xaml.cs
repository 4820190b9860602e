/*
 * Shows web content in a Xamarin.Forms page, built either from an HTML string or from a page code
 * and category, which are handed to a WebPageViewModel as binding context. Both constructors run
 * the same setup: navigation bar, rotation handling, redirection and title. The category also sets
 * orientation: Media pages lock to landscape on appearing, and every page locks back to portrait
 * after disappearing.
 */
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : BaseVideoPage
    {
        /// <summary>
        /// Set only by the HTML-string constructor; stays null when the page is built from a page
        /// code.
        /// </summary>
        string HTMLSource = null;

        private MessageServices messageServices;
        private eArticleType category;

        public WebViewPage(eArticleType category, string HTMLSource)
        {
            InitializeComponent();

            messageServices = new MessageServices();
            this.HTMLSource = HTMLSource;
            this.category = category;
            SetPageServices();

            BindingContext = new WebPageViewModel(Navigation, HTMLSource);
        }

        public WebViewPage(string pageCode, eArticleType category)
        {
            InitializeComponent();

            messageServices = new MessageServices();
            this.category = category;
            SetPageServices();

            BindingContext = new WebPageViewModel(Navigation, pageCode, this.category);
        }

        private void SetPageServices()
        {
            SetNavigationBar();

            SetVideoRotation();

            SetRedirection(category);

            SetTitle(category);
        }

        private void SetTitle(eArticleType category)
        {
            // The title is the same whatever the category.
            Title = "JALBELIO";
        }

        private void SetVideoRotation()
        {
            if(Device.RuntimePlatform == Device.Android)
            {
                 // Only Android subscribes, so only there does the web view resize on rotation.
                 messageServices.SubscribeVideoRotationChanges(OnVideoRotation);
            }
        }

        private void SetRedirection(eArticleType category)
        {
             
        }

        private void SetNavigationBar()
        {
            // The bar shows on iOS and is hidden on every other platform.
            NavigationPage.SetHasNavigationBar(this, Device.RuntimePlatform == Device.iOS);
        }

        private void OnVideoRotation(bool isLandscape)
        {
            // Landscape gives a height of 230, portrait 400.
            webView.HeightRequest = isLandscape ? 230 : 400;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if(category == eArticleType.Media)
            {
                Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Landscape);
            }
        }

        protected async override void OnDisappearing()
        {
            // Being async void, the caller does not wait; the portrait lock and base call run 100
            // ms later.
            await Task.Delay(100);

            Plugin.DeviceOrientation.CrossDeviceOrientation.Current.LockOrientation(Plugin.DeviceOrientation.Abstractions.DeviceOrientations.Portrait);

            base.OnDisappearing();
        }
    }
}
