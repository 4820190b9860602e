/*
 * Loads social posts page by page into SocialPosts for a view that can refresh and ask for more.
 * Initialize sets the page size, resets to page 1, clears the list and starts the first fetch
 * through the base class's InitializeLoadDataAsync. LoadDetailsCommand then requests the next
 * page, and RefreshPageCommand reruns Initialize. Each response passes through
 * CommonServices.ExecuteRequestResultActions, and the posts are appended only in its success
 * callback. IsBusy, IsLoadMore and HasMoreItems decide whether a new request may start.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
	public class NewSocialVM : ViewModelBase
	{
		private JALBELIOServices jalbelioServices;
		#region Properties
        public ObservableRangeCollection<SocialPostItemViewModel> SocialPosts { get; } = new ObservableRangeCollection<SocialPostItemViewModel>();
		
		private int itemsPerPage;
        public int ItemsPerPage
        {
            get { return itemsPerPage; }
            set { SetProperty(ref itemsPerPage, value); }
        }

        /// <summary>
        /// The page index is 1-based. It is reset to 1 on every Initialize and incremented before
        /// each load-more request.
        /// </summary>
        private int pageIndex;
        public int PageIndex
        {
            get { return pageIndex; }
            set { SetProperty(ref pageIndex, value); }
        }

        private bool isLoadMore;
        public bool IsLoadMore
        {
            get { return isLoadMore; }
            set { SetProperty(ref isLoadMore, value); }
        }

        private bool isLoadMoreVisible;
        public bool IsLoadMoreVisible
        {
            get { return isLoadMoreVisible; }
            set { SetProperty(ref isLoadMoreVisible, value); }
        }

        /// <summary>
        /// Set from the last response: false once a page comes back empty, and that blocks further
        /// load-more requests until a refresh.
        /// </summary>
        private bool hasMoreItems;
        public bool HasMoreItems
        {
            get { return hasMoreItems; }
            set { SetProperty(ref hasMoreItems, value); }
        }
		#endregion
		#region Commands
        private Command loadDetailsCommand;
        public Command LoadDetailsCommand
        {
            get
            {
                return loadDetailsCommand ??
                    (loadDetailsCommand = new Command(async () => await LoadMoreDetailsAsync()));
            }
        }

          private Command refreshPageCommand;
        public Command RefreshPageCommand{
            get{
                // OnRefresh is skipped while a load is running. Without that check, the list would
                // be cleared in the middle of a fetch, and the pending page would be appended to
                // the new list.
                return refreshPageCommand ?? (refreshPageCommand = new Command(OnRefresh));
            }
        }

        private Command socialMediaAppCommand;
        public Command SocialMediaAppCommand
        {
            get
            {
                // A typed Command<T> is built so the view can pass the tapped post as the command
                // parameter.
                return socialMediaAppCommand ??
                    (socialMediaAppCommand = new Command<NewsFeedPostTypeViewModel>(SocialMediaAppClicked));
            }
        }
		#endregion

       	
		public NewSocialVM(INavigation navigation)
			: base(navigation)
		{
			this.jalbelioServices = new JALBELIOServices();
			Initialize();
		}
        private void OnRefresh()
        {
            if ((IsBusy) || (IsLoadMore))
            {
                return;
            }
			Initialize();
        }

		public void Initialize(){
			ItemsPerPage = Constants.ItemsPerPage;
            PageIndex = 1;

            SocialPosts.Clear();
            // SocialPosts is cleared before the fetch, so a refresh shows only freshly loaded
            // pages.
            InitializeLoadDataAsync(async () => await GetSocialPostsAsync(PageIndex));
		}

		private async Task LoadMoreDetailsAsync()
        {
			// Ignored while an initial load or a load-more is running and after the last page, so
			// each page is fetched once and in order.
			if ((IsBusy) || (IsLoadMore) || !HasMoreItems)
            {
                return;
            }

			// The index is advanced before the await, so the request asks for the next page and
			// not the one already shown.
			PageIndex += 1;
            IsLoadMore = true;
            IsLoadMoreVisible = true;

			await GetSocialPostsAsync(PageIndex);
			IsLoadMore = false;
            IsLoadMoreVisible = false;
        }

		public async Task GetSocialPostsAsync(int pageIdx)
		{
			var rrSocialPosts = await jalbelioServices.GetSocialPostsAsync(DeviceKey, pageIdx, ItemsPerPage);
			// OnRequestResultSuccess runs only through the result actions; rrSocialPosts.Entity is read
			// inside it.
			CommonServices.ExecuteRequestResultActions(rrSocialPosts, navigation,
				() => { OnRequestResultSuccess(rrSocialPosts.Entity); });
		}
		/// <summary>
		/// Pages are appended, not replaced. If the service returns full pages of ItemsPerPage (say
		/// 10) and 25 posts exist, pages 1 to 3 give 10, 10 and 5 items and keep HasMoreItems true,
		/// and page 4 gives 0 and sets it false.
		/// </summary>
		private void OnRequestResultSuccess(List<Models.SocialPostItem> entity)
        {
			HasMoreItems = entity.Any();
            var socialPostItems = entity.Select(e => new SocialPostItemViewModel() { SocialPostItem = e }).ToList();
            SocialPosts.AddRange(socialPostItems);
        }

		#region NewsFeed functions

        public void SocialMediaAppClicked(NewsFeedPostTypeViewModel obj)
        {
			OpenSocialMediaApp(obj.NewsFeedItem.SocialPostItem.OriginalPostUrl);
        }

        private static void OpenSocialMediaApp(string originalPostUrl)
        {
            // Resolves the platform's IOpenSocialMediaApp implementation at call time and hands it
            // the post's original URL.
            DependencyService.Get<IOpenSocialMediaApp>().OpenApp(originalPostUrl);
        }

		#endregion
	}
}
