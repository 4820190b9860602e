/*
 * Loads articles page by page from a service into a bindable collection for a list. Initialize
 * goes back to page 1, clears the items and starts the first fetch through
 * InitializeLoadDataAsync. LoadDetailsCommand moves PageIndex forward and appends the next page,
 * with IsLoadMore set while that fetch runs. Each page passes through ExecuteRequestResultActions.
 * Its success callback drops articles dated after now, sets HasMoreItems from what is left and
 * wraps the rest as article items. IsBusy, IsLoadMore and HasMoreItems together decide whether a
 * refresh or load-more may start.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using MvvmHelpers;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Helpers;
using System.Linq;

namespace ELBERO.JALBELIO.ViewModels
{
	public class ArticlesPageViewModel : ViewModelBase
	{

        JALBELIOServices jalbelioServices;
        /// <summary>
        /// Cleared by Initialize and appended to once per fetched page, so AddRange adds a whole
        /// page at a time; items are not removed one by one here.
        /// </summary>
        public ObservableRangeCollection<ArticleVideoViewModel> ArticleVideoItems { get; } = new ObservableRangeCollection<ArticleVideoViewModel>();

		/// <summary>
		/// Page size sent with every articles request, set from Constants.ItemsPerPage in the
		/// constructor.
		/// </summary>
		int itemsPerPage;
		public int ItemsPerPage { 
			get { return itemsPerPage; }
			set { SetProperty (ref itemsPerPage, value); }
		}

		/// <summary>
		/// Page numbers start at 1. Initialize sets 1, and each load-more adds one before fetching,
		/// so the first load-more asks for page 2.
		/// </summary>
		int pageIndex;
		public int PageIndex { 
			get { return pageIndex; }
			set { SetProperty (ref pageIndex, value); }
		}

		bool isLoadMore;
		public bool IsLoadMore { 
			get { return isLoadMore; }
			set { SetProperty (ref isLoadMore, value); }
		}

		bool isLoadMoreVisible;
		public bool IsLoadMoreVisible { 
			get { return isLoadMoreVisible; }
			set { SetProperty (ref isLoadMoreVisible, value); }
		}

		/// <summary>
		/// True when the last fetched page still had at least one article after the date filter;
		/// false stops further load-more calls.
		/// </summary>
		bool hasMoreItems;
		public bool HasMoreItems { 
			get { return hasMoreItems; }
			set { SetProperty (ref hasMoreItems, value); }
		}


        //Video
        string embedVideoUrl;
        public string EmbedVideoUrl { 
            get { return embedVideoUrl; }
			set { SetProperty (ref embedVideoUrl, value); }
		}

		bool isVideoVisible;
		public bool IsVideoVisible { 
            get { return isVideoVisible ; }
			set { SetProperty (ref isVideoVisible, value); }
		}

		Command refreshPageCommand;
		/// <summary>
		/// Each command is built the first time it is read and then reused.
		/// </summary>
		public Command RefreshPageCommand => refreshPageCommand ?? (refreshPageCommand = new Command (OnRefresh));

        Command loadDetailsCommand;
        public Command LoadDetailsCommand => loadDetailsCommand ?? (loadDetailsCommand = new Command(async () => await LoadMoreDetailsAsync()));

		public ArticleVideoViewModel VideoItem { get; set; }

        #region Constructors
		public ArticlesPageViewModel (INavigation navigation) : base (navigation)
		{
            ItemsPerPage = Constants.ItemsPerPage;

            jalbelioServices = new JALBELIOServices();
			Initialize();

		}
        #endregion

        #region Methods

		/// <summary>
		/// Skipped while any load runs, so the collection is not cleared under a fetch that will
		/// still append to it.
		/// </summary>
		void OnRefresh ( ) {
			if (IsBusy || IsLoadMore) {
				return;
			}

			Initialize ();
		}

		public void Initialize ( ) {


			PageIndex = 1;
			ArticleVideoItems.Clear ();


			InitializeLoadDataAsync(async () => await GetArticleVideoAsync());


		}

		async Task LoadMoreDetailsAsync ( ) {
			// Ignored while a first load or a load-more is running and after the last page, so
			// each page is fetched once and in order.
			if (IsBusy || IsLoadMore || !HasMoreItems) {
				return;
			}

			PageIndex++;
			IsLoadMore = true;
			IsLoadMoreVisible=true;
            await GetArticlesAsync(PageIndex);


            // Reset only after the awaited fetch and its success callback have finished.
            IsLoadMore = false;
			IsLoadMoreVisible=false;

		}

        public async Task GetArticleVideoAsync()
        {
            await GetArticlesAsync(PageIndex);
            

        }
        async Task GetVideoAsync()
        {

            var rrResult = await jalbelioServices.GetVideosAsync(DeviceKey);

            CommonServices.ExecuteRequestResultActions(rrResult, navigation, () =>  OnRequestResultSuccess(rrResult.Entity));
        }


        void OnRequestResultSuccess(VideosData videosData)
        {
            // A video result turns off load-more paging.
            HasMoreItems = false;
            string url = "https://www.youtube.com/embed/8eu---WO0RU?rel=0";

            EmbedVideoUrl = url.BuildVideoHTML();
            IsVideoVisible = videosData.IsVisible;
            SetVideoItem(eVisibility.Appearing);
        }


        public void SetVideoHeight(bool isLandscape)
        {
        }

        public void SetVideoItem(eVisibility visibility)
        {
        }
        public async Task GetArticlesAsync(int pageIdx)
        {

            var rrArticles = await jalbelioServices.GetArticlesAsync(DeviceKey, pageIdx, ItemsPerPage );


            CommonServices.ExecuteRequestResultActions(rrArticles, navigation, () => OnRequestResultSuccess(rrArticles.Entity));

		}

		void OnRequestResultSuccess(List<ArticleItem> articles)
		{          
            // Drops articles whose CreatedOn is later than the current UTC time. For example, a
            // page of 10 with 3 such articles adds 7 items. A page where all 10 are future-dated
            // leaves none, so HasMoreItems becomes false and paging stops.
            articles = articles.Where(e => e.CreatedOn <= DateTime.UtcNow).ToList();
			HasMoreItems = articles.Any();

			// Marked as the Article category so IsArticleVisible is true; the video fields stay
			// unset.
			var articlesModel = articles.Select(a => new ArticleVideoViewModel() { Category = eArticleVideoCategory.Article, ArticleItem = a, IsVideoVisible = false, EmbededCode = null });

            ArticleVideoItems.AddRange(articlesModel.ToList());

		}

        #endregion
    }

	/// <summary>
	/// One list row: Category decides whether the row shows an article, through IsArticleVisible,
	/// or a video.
	/// </summary>
	public class ArticleVideoViewModel 
	{
        public eArticleVideoCategory Category { get; set; }
        public string EmbededCode { get; set; }
        public ArticleItem ArticleItem { get; set; }
        public bool IsVideoVisible { get; set; }
        public double VideoHeightRequest { get; set; }

		public bool IsArticleVisible {
			get{ 
				return Category == eArticleVideoCategory.Article;
			}
		}

  
    }
}
