/*
 * Loads a paged news feed into NewsFeedList for binding. Initialize resets to page 1, clears the
 * list and fetches that page. The load-more command fetches later pages and appends them. Each
 * fetch passes the device key, page, page size and social flag to JALBELIOServices, then hands the
 * result to CommonServices.ExecuteRequestResultActions, with a callback that wraps each item in a
 * NewsFeedPostTypeViewModel. The IsBusy, IsLoadMore and HasMoreItems flags are shared between
 * refresh and load-more so that the two do not overlap.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ELBERO.JALBELIO.Interfaces;

namespace ELBERO.JALBELIO.ViewModels
{
    public class NewsFeedPageViewModel : ViewModelBase
    {
        private JALBELIOServices jalbelioServices;

        private bool isSocial;

        private int itemsPerPage;
        private int pageIndex;
        private bool isLoadMore;
        private bool isLoadMoreVisible;
        /// <summary>
        /// True while the last page fetched had items; load-more stops once it turns false.
        /// </summary>
        private bool hasMoreItems;
        private string embedVideoUrl;
        private bool isVideoVisible;
        private bool isHeaderVisible;

        private Command refreshPageCommand;
        private Command loadDetailsCommand;
        private Command socialMediaAppCommand;

        #region Properties

        public int ItemsPerPage { get => itemsPerPage; set => SetProperty(ref itemsPerPage, value); }
        public int PageIndex { get => pageIndex; set => SetProperty(ref pageIndex, value); }
        public bool IsLoadMore { get => isLoadMore; set => SetProperty(ref isLoadMore, value); }
        public bool IsLoadMoreVisible { get => isLoadMoreVisible; set => SetProperty(ref isLoadMoreVisible, value); }
        public bool HasMoreItems { get => hasMoreItems; set => SetProperty(ref hasMoreItems, value); }
        public string EmbedVideoUrl { get => embedVideoUrl; set => SetProperty(ref embedVideoUrl, value); }
        public bool IsVideoVisible { get => isVideoVisible; set => SetProperty(ref isVideoVisible, value); }

        public bool IsHeaderVisible { get => isHeaderVisible; set => SetProperty(ref isHeaderVisible, value); }

        #endregion

        #region Commands

        public Command RefreshPageCommand => refreshPageCommand ?? (refreshPageCommand = new Command(OnRefresh));

        public Command LoadDetailsCommand => loadDetailsCommand ?? (loadDetailsCommand = new Command(async () => await LoadMoreDetailsAsync()));
        /// <summary>
        /// Typed on the item view model; the bound parameter must be a social post with an original
        /// URL.
        /// </summary>
        public Command SocialMediaAppCommand => socialMediaAppCommand ?? (socialMediaAppCommand = new Command<NewsFeedPostTypeViewModel>(SocialMediaAppClicked));

        #endregion

        #region List Collections

        public ObservableRangeCollection<NewsFeedPostTypeViewModel> NewsFeedList { get; } = new ObservableRangeCollection<NewsFeedPostTypeViewModel>();

        #endregion

        #region Constructors

        /// <summary>
        /// isSocial picks which feed the service returns and hides the header for the social feed;
        /// the first page loads at once.
        /// </summary>
        public NewsFeedPageViewModel(INavigation navigation, bool isSocial) : base(navigation)
        {
            this.isSocial = isSocial;
            this.IsHeaderVisible = !isSocial;
            this.ItemsPerPage = Constants.ItemsPerPage;
            this.jalbelioServices = new JALBELIOServices();            

            this.Initialize();           
        }
        #endregion

        #region Event Handlers

        private void OnRefresh()
        {
            // Skipped while any load is running so that a refresh does not clear the list under an
            // in-flight page.
            if (IsBusy || IsLoadMore)
                return;

            this.Initialize();
        }

        #endregion

        #region Methods
        public void Initialize()
        {
            // The list is cleared before the fetch, so a refresh shows page 1 alone rather than
            // appending it to old pages.
            this.PageIndex = 1;

            this.NewsFeedList.Clear();

            this.InitializeLoadDataAsync(async () =>
            {
                await GetNewsFeedAsync(this.PageIndex);
            });
        }

        public async Task GetNewsFeedAsync(int pageIdx)
        {
            // The page size is fixed from Constants at construction, so every page asks for the
            // same count.
            var rrNewsFeed = await jalbelioServices.GetNewsFeedAsync(this.DeviceKey, pageIdx, this.ItemsPerPage, isSocial);
            CommonServices.ExecuteRequestResultActions(rrNewsFeed, this.navigation, () =>
            {
                OnRequestResultSuccess(rrNewsFeed.Entity);
            });
        }

        private void OnRequestResultSuccess(List<NewsFeed> entity)
        {
            // Any non-empty page keeps paging on, even a short one; for example, if page 3 holds 2
            // items, load-more still requests page 4, and only an empty page 4 stops it.
            this.HasMoreItems = entity.Any();

            // Made once into a list: AddRange enumerates what it gets twice, and a lazy query
            // would give the list other view models than the ones it announces.
            var newsFeedList = entity.Select(e => new NewsFeedPostTypeViewModel
            {
                NewsFeedItem = e
            }).ToList();

            this.NewsFeedList.AddRange(newsFeedList);
        }

        public void SocialMediaAppClicked(NewsFeedPostTypeViewModel obj)
        {
            // Reads SocialPostItem without a check, so it expects a social item; the other types
            // may not carry one.
            OpenSocialMediaApp(obj.NewsFeedItem.SocialPostItem.OriginalPostUrl);
        }

        private static void OpenSocialMediaApp(string originalPostUrl)
        {
            // The platform implementation is resolved through DependencyService on each click.
            DependencyService.Get<IOpenSocialMediaApp>().OpenApp(originalPostUrl);
        }

        /// <summary>
        /// Ignored while a load or a load-more is running and after the last page, so each page is
        /// fetched once and in order. The page index goes up before the request and is not rolled
        /// back if the request fails, so that page is skipped on the next load-more.
        /// </summary>
        private async Task LoadMoreDetailsAsync()
        {
            if (IsBusy || IsLoadMore || !HasMoreItems)
                return;

            this.PageIndex++;
            this.IsLoadMore = true;
            // IsLoadMore blocks refresh and further load-mores; IsLoadMoreVisible drives the
            // indicator shown for the duration.
            this.IsLoadMoreVisible = true;

            await GetNewsFeedAsync(this.PageIndex);

            this.IsLoadMore = false;
            this.IsLoadMoreVisible = false;
        }
        #endregion
    }
}
