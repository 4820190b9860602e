/*
 * Shows one video on a Xamarin.Forms page, built either from a gallery item or from a video code.
 * Each constructor sets a VideoPageViewModel as the binding context, then creates a
 * MessageServices instance and subscribes to network connectivity changes, which refresh the page
 * content. Only the gallery-item constructor subscribes to rotation changes, which hide the
 * details section in landscape. The Share action builds a deep link from the video's code.
 */
using System;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPage : BaseVideoPage
    {
        /// <summary>
        /// Created in InitializeServices, so every subscribe call must come after that method has
        /// run.
        /// </summary>
        private MessageServices messageServices;
        private bool isLandscapeMode = false;

        public VideoPage(VideoGalleryVideoItem videoDetail)
        {
            InitializeComponent();

            // Must come before InitializeServices, because the connectivity handler captures
            // BindingContext when it subscribes; in the reverse order the captured view model
            // would be null.
            BindingContext = new VideoPageViewModel(Navigation, videoDetail);
            InitializeServices(videoDetail.Url);

            //Subscribe to the rotation changes on player after initialing it.
            messageServices.SubscribeVideoRotationChanges(OnVideoRotation);
        }

        /// <summary>
        /// Unlike the other constructor, this one does not subscribe to rotation, so the details
        /// section is never hidden by rotation.
        /// </summary>
        public VideoPage(string videoCode)
        {
            InitializeComponent();

            BindingContext = new VideoPageViewModel(videoCode, Navigation);

            VideoPageViewModel viewModel = BindingContext as VideoPageViewModel;
            InitializeServices(viewModel.VideoUrl);
        }

        private void InitializeServices(string videoUrl)
        {
            // Reset the DeepLink data
            CommonFunctions.ResetDeepLinkDataObjects();

            messageServices = new MessageServices();                   
            SubscribeNetworkConnectivityChanges();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Show or Hide Footer 
            CommonFunctions.ShowOrHideFooter(BindingContext as VideoPageViewModel);
        }

        void OnVideoRotation(bool isLandscape)
        {
            // On Android, landscape also hides the navigation bar and records the mode; iOS only
            // toggles the details section.
            if (Device.RuntimePlatform == Device.Android)
            {
                DetailsStackLayout.IsVisible = isLandscape ? false : true;
                isLandscapeMode = isLandscape;
                NavigationPage.SetHasNavigationBar(this, !isLandscape);
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                DetailsStackLayout.IsVisible = isLandscape ? false : true;
            }
        }

        // Subscribe to network connectivity changes, if connected refresh the videos
        private void SubscribeNetworkConnectivityChanges()
        {
            // Captured once here, so a later change of BindingContext does not reach the refresh
            // handler.
            var viewModel = BindingContext as VideoPageViewModel;
            // Refresh the page content when network changes
            messageServices.SubscribeNetworkConnectivityChanges<VideoPageViewModel>(async () =>
            {
                await viewModel.RefreshPageContentAsync();
            });
        }

        // Handles Share button clicks
        async void OnShareTapped(object sender, EventArgs e)
        {
            var viewModel = BindingContext as VideoPageViewModel;
            if (viewModel == null) return;

            VideoGalleryVideoItem video = viewModel.VideoDetail;
            // The link is built from the video code, and the video name is passed as the share
            // title.
            string deepLink = CommonFunctions.GetDeepLinkUrl(video.Code);
            await CommonFunctions.ShareAppDataAsync(video.Name, null, deepLink);
        }
    }
}
