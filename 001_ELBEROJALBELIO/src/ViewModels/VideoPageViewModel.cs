/*
 * Shows one video gallery item. The detail either comes ready-made from the caller or is fetched
 * by its code through JALBELIOServices inside the base class's load wrapper. Both paths end in
 * SetVideoDetail, which sets the bound properties, builds the embed HTML, broadcasts the URL and
 * records a local view log. Tapping the live-stream image opens a web view with the HTML built
 * there, so that page only has content once a detail has been set.
 */
using System;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Views.JALBELIO;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class VideoPageViewModel : ViewModelBase
    {
        JALBELIOServices jalbelioServices;
        MessageServices msgServices;

        /// <summary>
        /// Built in SetVideoDetail from the item's URL and read only when the live-stream page is
        /// opened; it stays null until a detail is set.
        /// </summary>
        string videoHTML;

        Guid videoId;
        public Guid VideoId
        {
            get => videoId;
            set => SetProperty(ref videoId, value);
        }

        VideoGalleryVideoItem videoDetail;
        public VideoGalleryVideoItem VideoDetail
        {
            get => videoDetail;
            set => SetProperty(ref videoDetail, value);
        }

        bool isAuthorVisible;
        public bool IsAuthorVisible
        {
            get => isAuthorVisible;
            set => SetProperty(ref isAuthorVisible, value);
        }

        string videoUrl;
        public string VideoUrl
        {
            get => videoUrl;
            // MvvmHelpers' SetProperty runs the callback only when the value really changes, so
            // setting the same URL twice sends no second message.
            set => SetProperty(ref videoUrl, value, null, ()
                => { msgServices.Send(Constants.VideoUrlChangeKey, videoUrl); });
        }

        public Command liveStreamCommand { get; set; }
        public Command LiveStreamCommand => liveStreamCommand ??
                (liveStreamCommand = new Command(OnLiveStreamImageTapped));

        public VideoPageViewModel(INavigation navigation, VideoGalleryVideoItem videoDetail) : base(navigation)
        {
            InitializeServices();
            SetVideoDetail(videoDetail);
        }

        /// <summary>
        /// Takes a code instead of an item, so the detail arrives later, once the fetch completes.
        /// </summary>
        public VideoPageViewModel(string videoCode, INavigation navigation) : base(navigation)
        {
            VideoId = videoId;
            InitializeServices();
            // Runs the fetch through the base wrapper, which gets this view model together with
            // the work to do.
            InitializeLoadDataAsync(() => GetAndSetVideoDetailAsync(videoCode)); 
        }

        void InitializeServices()
        {
            jalbelioServices = new JALBELIOServices();
            msgServices = new MessageServices();
        }

        async Task GetAndSetVideoDetailAsync(string videoCode)
        {
            var rrVideo = await jalbelioServices.GetVideoByCodeAsync(DeviceKey, videoCode);
            // Passes the result and navigation to CommonServices, with an action that applies
            // rrVideo.Entity as the detail.
            CommonServices.ExecuteRequestResultActions(rrVideo, navigation,
                () => OnRequestResultSuccess(rrVideo.Entity));
        }

        void OnRequestResultSuccess(VideoGalleryVideoItem videoGalleryVideoItem)
        {
            SetVideoDetail(videoGalleryVideoItem);
        }

        void SetVideoDetail(VideoGalleryVideoItem videoGalleryVideoItem)
        {
            VideoDetail = videoGalleryVideoItem;
            // A null, empty or whitespace-only author hides it: "  " trims to "" and gives false.
            IsAuthorVisible = !string.IsNullOrEmpty(VideoDetail.Author?.Trim());

            var url = videoGalleryVideoItem.Url;
            // A null URL leaves videoHTML null while VideoUrl is still set to null.
            videoHTML = url?.BuildVideoHTML();
            VideoUrl = url;

            // Logs the view on the device under the Video page and the item's code.
            JALBELIOServices.InsertViewLogExLocally(ePage.Video, videoGalleryVideoItem.Code);
        }

        async void OnLiveStreamImageTapped()
        {
            await navigation
                .PushAsync(new WebViewPage(eArticleType.Media, videoHTML));
        }

        void SendMessage() =>
            msgServices.Send(Constants.VideoUrlChangeKey, videoUrl);
    }
}
