/*
 * Fetches video data and shapes it for binding. The constructor and the refresh command both run
 * Initialize, which loads through InitializeLoadDataAsync. The load asks JALBELIOServices for
 * videos with the device key and hands the result to CommonServices.ExecuteRequestResultActions,
 * giving it a callback that applies the entity. Applying it sets the live-feed flag, builds the
 * live-feed HTML and replaces the grouped galleries. The HTML is kept in a field for the
 * live-stream command and also written to Settings.
 */
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Views.JALBELIO;
using MvvmHelpers;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class LiveVideoViewModel : ViewModelBase
    {
        private Command refreshPageCommand;
        public HtmlWebViewSource embededCode;
        private bool isLiveFeedVisible;

        /// <summary>
        /// Set only by OnRequestResultSuccess; read by the live-stream command, so taps before the
        /// first successful load do nothing.
        /// </summary>
        private string videoHTML;

        /// <summary>
        /// Refresh reuses Initialize, so it runs the same full reload as construction.
        /// </summary>
        public Command RefreshPageCommand => refreshPageCommand ?? (refreshPageCommand = new Command(Initialize));

        public Command liveStreamCommand { get; set; }

        public Command LiveStreamCommand => liveStreamCommand ?? (liveStreamCommand = new Command(OnLiveStreamImageTapped));


        public HtmlWebViewSource EmbededCode { get => embededCode; set => SetProperty(ref embededCode, value); }

        public bool IsLiveFeedVisible { get => isLiveFeedVisible; set => SetProperty(ref isLiveFeedVisible, value); }

        public ObservableRangeCollection<VideoGalleryItem> VideoGalleries { get; } = new ObservableRangeCollection<VideoGalleryItem>();

        public ObservableRangeCollection<Grouping<string, VideoGalleryItem>> VideoGalleriesGrouped { get; } = new ObservableRangeCollection<Grouping<string, VideoGalleryItem>>();

        public LiveVideoViewModel(INavigation navigation) : base(navigation)
        {
            Initialize();
        }

        private void Initialize()
        {
            InitializeLoadDataAsync(async () =>
            {
                await GetLiveStreamVideoAsync();
            });
        }

        public async Task GetLiveStreamVideoAsync()
        {
            var jalbelioServices = new JALBELIOServices();
            var rrResult = await jalbelioServices.GetVideosAsync(DeviceKey);

            CommonServices.ExecuteRequestResultActions(rrResult, this.navigation, () =>
            {
                OnRequestResultSuccess(rrResult.Entity);
            });
        }

        private void OnRequestResultSuccess(VideosData videosData)
        {
            IsLiveFeedVisible = videosData.IsVisible;

            // A null LiveFeedUrl leaves this null, which also clears the stored setting and makes
            // the live-stream tap a no-op.
            this.videoHTML = videosData.LiveFeedUrl?.BuildVideoHTML();

            Settings.LiveVideoWebViewUrl = videoHTML;

            // Galleries with one video or none are dropped, and the rest are grouped by name in
            // descending order; for example, B with 3 videos, A with 2 and C with 1 yield groups B
            // then A.
            var videoGalleryGroups = videosData.VideoGalleries
                                             .Where(v => v.Videos.Count > 1)
                                             .GroupBy(v => v.Name)
                                             .OrderByDescending(vg => vg.Key)
                                             .Select(vg => new Grouping<string, VideoGalleryItem>(vg.Key, vg));

            // Replacing rather than adding keeps a refresh from duplicating groups.
            VideoGalleriesGrouped.ReplaceRange(videoGalleryGroups);
        }

        private async void OnLiveStreamImageTapped(object obj)
        {
            // A blank or missing HTML string means there is no live feed to open, so no page is
            // pushed.
            if (!string.IsNullOrWhiteSpace(videoHTML))
            {
                await this.navigation.PushAsync(new WebViewPage(eArticleType.Media, videoHTML));
            }
        }
    }
}
