/*
 * Drives a paged list of article and social items: each load fetches the items from
 * JALBELIOServices, skips those already in ArticlesAndSocials and appends the next ItemsPerPage of
 * them. The constructor and RefreshPageCommand both run Initialze, which clears the list and hands
 * the first load to the base class's InitializeLoadDataAsync. LoadDetailsCommand appends another
 * page while raising the load-more flags. IsBusy, from the base class, and IsLoadMore make a
 * refresh do nothing while a load is running.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class ArticleSocialPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Page size, reset from Constants.ItemsPerPage on every Initialze and used as the Take
        /// count of each load.
        /// </summary>
        private int itemsPerPage;
        public int ItemsPerPage
        {
            get { return itemsPerPage; }
            set { SetProperty(ref itemsPerPage, value); }
        }

        private int pageIndex;
        public int PageIndex
        {
            get { return pageIndex; }
            set { SetProperty(ref pageIndex, value); }
        }

        public string ArtileTitle { get; set; }
        private JALBELIOServices jalbelioServices;

        /// <summary>
        /// True while a LoadDetailsCommand load runs; OnRefresh checks it so that a refresh cannot
        /// clear the list in the middle of an append.
        /// </summary>
        private bool isLoadMore;
        public bool IsLoadMore
        {
            get { return isLoadMore; }
            set { SetProperty(ref isLoadMore, value); }
        }

        /// <summary>
        /// Whether the last load returned anything. With 25 items and a page size of 10, successive
        /// loads add 10, 10 and 5 items (all true), then 0 items (false).
        /// </summary>
        private bool hasMoreItems;
        public bool HasMoreItems
        {
            get { return hasMoreItems; }
            set { SetProperty(ref hasMoreItems, value); }
        }

        private bool isLiked;
        public bool IsLiked
        {
            get { return isLiked; }
            set { SetProperty(ref isLiked, value); }
        }

        private bool isLoadMoreVisible;
        public bool IsLoadMoreVisible
        {
            get { return isLoadMoreVisible; }
            set { SetProperty(ref isLoadMoreVisible, value); }
        }

        private Command refreshPageCommand;
        public Command RefreshPageCommand
        {
            get
            {
                // Built on first read and reused afterwards, so every binding gets the same
                // Command instance; the other commands follow the same pattern.
                return refreshPageCommand ?? (refreshPageCommand = new Command(OnRefresh));
            }
        }

        private Command loadDetailsCommand;
        public Command LoadDetailsCommand
        {
            get
            {
                return loadDetailsCommand ?? (loadDetailsCommand = new Command(async () => await LoadMoreDetailsAsync()));
            }
        }


        private Command instagramLikeClickedCommand;
        public Command InstagramLikeClickedCommand
        {
            get
            {
                // A Command<ArticleSocialItem>, so the binding's CommandParameter is handed to the
                // handler as the tapped item.
                return instagramLikeClickedCommand ?? (instagramLikeClickedCommand = new Command<ArticleSocialItem>(InstagramLikeClicked));
            }
        }


        private Command twitterClickedCommand;
        public Command TwitterClickedCommand
        {
            get
            {
                return twitterClickedCommand ?? (twitterClickedCommand = new Command<ArticleSocialItem>(TwitterLikeClicked));
            }
        }



        /// <summary>
        /// Grows only through AddRange and is emptied only by Initialze; its Count is the Skip
        /// offset for the next page.
        /// </summary>
        public ObservableRangeCollection<ArticleSocialItem> ArticlesAndSocials { get; } = new ObservableRangeCollection<ArticleSocialItem>();


        public ArticleSocialPageViewModel(INavigation navigation) : base(navigation)
        {
            Initialze();
            jalbelioServices = new JALBELIOServices();
            ArticleSocialItem ai = new ArticleSocialItem();
            ai.IsLike = false;
        }

        public void InstagramLikeClicked(ArticleSocialItem ai)
        {
        }

        private void TwitterLikeClicked(ArticleSocialItem obj)
        {
        }

        private void Initialze()
        {
            ItemsPerPage = Constants.ItemsPerPage;
            PageIndex = 2;
            // Emptying the list resets the Skip offset to 0, so the first load after a refresh
            // starts again from the first item.
            ArticlesAndSocials.Clear();
            // Hands the load to the base class, which runs it; the list is filled when
            // LoadArticlesAndSocialsAsync completes.
            InitializeLoadDataAsync(LoadArticlesAndSocialsAsync);
        }

        public async Task LoadArticlesAndSocialsAsync()
        {
            await Task.Delay(300);

            // The next ItemsPerPage items after those shown.
            var result = jalbelioServices.GetArticleSocial().Skip(ArticlesAndSocials.Count).Take(ItemsPerPage).ToList();
            HasMoreItems = result.Any();
            result.Select(a => new ArticleSocialViewModel { ArticleSocialItem = a });
            // The whole page is appended in a single call rather than one item at a time.
            ArticlesAndSocials.AddRange(result);
        }

        private async Task LoadMoreDetailsAsync()
        {
            // PageIndex is incremented before loading, but LoadArticlesAndSocialsAsync never reads it.
            PageIndex++;
            // Set before the await and cleared after it, so OnRefresh sees IsLoadMore as true for
            // the whole load.
            IsLoadMore = true;
            IsLoadMoreVisible = true;

            await LoadArticlesAndSocialsAsync();
            IsLoadMore = false;
            IsLoadMoreVisible = false;
        }


        private void OnRefresh()
        {
            // A refresh that arrives during a load is dropped, not queued.
            if (IsBusy || IsLoadMore)
            {
                return;
            }

            Initialze();

        }

    }
}
