using System;
using System.Linq;

using System.Threading.Tasks;

using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Requests;
using ELBERO.JALBELIO.ViewModels;
using ELBERO.JALBELIO.Services;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsFeedPage : BaseContentPage
    {
        #region Properties

        private JALBELIOServices jalbelioServices;
        private MessageServices messageServices;

        #endregion

        #region Constructor

        public NewsFeedPage(bool isSocial)
        {
            InitializeComponent();

            // Create JALBELIO Services.
            this.messageServices = new MessageServices();
            this.jalbelioServices = new JALBELIOServices();

            // Set binding context.
            var viewModel = new NewsFeedPageViewModel(this.Navigation, isSocial);
            this.BindingContext = viewModel;

            this.Loader.Source = CommonFunctions.GetArticlePageLoaderSource();

            SubscribeNetworkConnectivityChanges();
        }

        #endregion

        #region Methods

        protected async override void OnAppearing()
        {
            // Detach before attaching because OnAppearing runs each time the page is shown again;
            // without the -= every return to this page would add one more handler and a tap would
            // push the target page several times.
            this.NewsFeedListView.Refreshing -= OnRefreshing;
            this.NewsFeedListView.Refreshing += OnRefreshing;

            this.NewsFeedListView.ReloadError -= OnReloadError;
            this.NewsFeedListView.ReloadError += OnReloadError;

            this.NewsFeedListView.ItemSelected -= OnItemSelected;
            this.NewsFeedListView.ItemSelected += OnItemSelected;

            this.NewsFeedListView.ScrolledToEnd -= OnScrolledToEnd;
            this.NewsFeedListView.ScrolledToEnd += OnScrolledToEnd;

            // ConfigureAwait(true) resumes on the UI thread, so base.OnAppearing runs there after
            // the view model has initialized.
            await ((NewsFeedPageViewModel)this.BindingContext).Initialize().ConfigureAwait(true);

            base.OnAppearing();
        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Disable the item from being selected.
            var listView = (sender as ListView);
            // Clearing the selection re-raises ItemSelected with a null item, which the check
            // below returns on; it also lets the same post be tapped again.
            listView.SelectedItem = null;

            // Check for null.
            if (e.SelectedItem == null || (e.SelectedItemIndex < 0)) return;

            var item = e.SelectedItem as PostNewsRequest;
            if (!string.IsNullOrEmpty(item.link))
            {
                // A link holding "http" goes to the browser or the in-app article; any other link
                // is read as an in-app path.
                if (item.link.Contains("http") || item.link.Contains("https"))
                {
                    // Only a URL that is external and contains the trimmed feed base opens as an
                    // in-app article; all other web links fall through to the external browser.
                    if (CommonFunctions.CheckUrlIfExternalUrl(item.link))
                        if (item.link.Contains(CommonUtils.TrimUrl(Constant.BASE_FEED_URL)))
                        {
                            var extarctArticleId = CommonUtils.GetArticlesId(item.link);

                            // An empty id is still passed on when none can be taken from the link.
                            string articleId = "";
                            if (!string.IsNullOrEmpty(extarctArticleId))
                            {
                                articleId = extarctArticleId;
                            }
                            var articlePage = new ArticlesPage(true, 0, articleId, true, 0)
                            {
                                Title = null
                            };
                            await ViewModelLocator.PushPageAsync(articlePage);
                            return;
                        }

                    // The indicator stays up while the browser is opened and is only dismissed
                    // once that call returns.
                    ResourceContainer.ActivityIndicatorService.DisplayActivityIndicator();
                    await CommonFunctions.OpenLinkInExternalBrowser(item.link);
                    ResourceContainer.ActivityIndicatorService.DismissActivityIndicator();
                }
                else
                    await RedirectLink(item.link);
            }
        }

        private async Task RedirectLink(string link)
        {
            var pageString = link.Split('/');
            var subPage = pageString.Length > 4 ? pageString[4] : string.Empty;
            // A missing section or sub-page becomes empty; an unknown section does nothing.
            switch (pageString.Length > 3 ? pageString[3] : string.Empty)
            {
                case "digital-content":
                    var digitalPage = string.IsNullOrEmpty(subPage)
                                        ? new ArticlesPage(ArticlesPageType.AllArticles)
                                        : new ArticlesPage(ArticlesPageType.Category, subPage)
                                        {
                                            Title = null
                                        };
                    await ViewModelLocator.PushPageAsync(digitalPage);
                    break;
                case "shop":
                    await ViewModelLocator.PushPageAsync(new ShopPage());
                    break;
                case "live-streaming":
                    await ViewModelLocator.PushPageAsync(new LiveStreamingPage());
                    break;
                case "videos":
                    if (!string.IsNullOrEmpty(subPage))
                    {
                        // The sub-page must be an integer here, or int.Parse throws.
                        var detailPage = new ShowVideoPage(int.Parse(subPage));
                        await ViewModelLocator.PushPageAsync(detailPage);
                    }
                    else
                    {
                        var videoPage = new VideosPage();
                        await ViewModelLocator.PushPageAsync(videoPage);
                    }
                    break;
                case "photos":
                    var photoPage = string.IsNullOrEmpty(subPage)
                                        ? new PhotosPage(PhotosPageType.AllPhotos, string.Empty)
                                        : new PhotosPage(PhotosPageType.Season, subPage)
                                        {
                                            Title = null
                                        };
                    await ViewModelLocator.PushPageAsync(photoPage);
                    break;
                case "runway-shows":
                    await ViewModelLocator.PushPageAsync(new RunwayShowPage());
                    break;
                default:
                    break;
            }
        }

        private void SubscribeNetworkConnectivityChanges()
        {
            // Read once at subscription; the constructor calls this after BindingContext is set,
            // so the view model is already present.
            var viewModel = base.BindingContext as NewsFeedPageViewModel;
            this.messageServices.SubscribeNetworkConnectivityChanges<NewsFeedPageViewModel>(delegate ()
            {
                if (viewModel.IsConnected)
                {
                    this.NewsFeedListView.EmptyText = Constant.NoNewsFeedAvailableMessage;
                }
                else
                {
                    // With no connection the empty-list text switches to the no-connection
                    // message, and the view model's flag is cleared.
                    viewModel.IsNoInternetConnection = false;
                    this.NewsFeedListView.EmptyText = Constant.NoInternetConnectionMessage;
                }
            });
        }

        #endregion
    }
}
