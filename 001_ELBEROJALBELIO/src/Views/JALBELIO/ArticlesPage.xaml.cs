using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.Controls;
using ELBERO.JALBELIO.ViewModels;
using eVisibility = ELBERO.JALBELIO.ViewModels.eVisibility;

namespace ELBERO.JALBELIO.Views.JALBELIO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ArticlesPage : BaseContentPage
    {
        #region - INTERNAL SERVICES -
        /// <summary>
        /// Created in the constructor. Note that the view log below goes through a static member of
        /// this type, not through this field.
        /// </summary>
        JALBELIOServices jalbelioServices;
        /// <summary>
        /// Holds the network and rotation subscriptions made in the constructor.
        /// </summary>
        MessageServices messageServices;
        #endregion

        #region - CONSTRUCTORS -
        /// <summary>
        /// Sets up the view model, the loader, and the message subscriptions. The order matters
        /// because the subscriptions read BindingContext.
        /// </summary>
        public ArticlesPage()
		{
			// Must run first, since Loader and ArticlesListView are created here and used below.
			InitializeComponent();

            //***** INTERNAL SERVICES INITIALIZATION *****
            this.messageServices = new MessageServices();
            // Each page creates its own service instances rather than sharing them.
            this.jalbelioServices = new JALBELIOServices();

            // The page's Navigation is passed in so the view model can push pages itself.
            ArticlesPageViewModel articlesPageViewModel = new ArticlesPageViewModel(this.Navigation);
            // XAML bindings such as IsBusy, ArticleVideoItems and LoadDetailsCommand resolve
            // against this view model.
            BindingContext = articlesPageViewModel;

            // The loader WebView shown while IsBusy is true gets its source from a shared helper,
            // not from the XAML.
            Loader.Source = CommonFunctions.GetArticlePageLoaderSource();

            // Called only after BindingContext is assigned above, because the subscription
            // captures the view model at the moment it is made.
            SubscribeNetworkConnectivityChanges();

            // Device.RuntimePlatform is compared against the platform string constants, so only
            // Android takes this branch.
            if(Device.RuntimePlatform == Device.Android)
            {
                // On Android only, rotation messages are routed to the view model so it can resize
                // video items. Other platforms never subscribe.
                messageServices.SubscribeVideoRotationChanges(articlesPageViewModel.SetVideoHeight);
            }
        }
        #endregion

        /// <summary>
        /// async void, as an event-style override cannot be awaited by its caller.
        /// </summary>
        protected async override void OnAppearing()
        {
            // The base handler is called before the deep-link check and the view model updates.
            base.OnAppearing();

            // A pending article deep link is acted on only when both the page type is Article and
            // a page code has been set.
            if (Settings.PageType == ePage.Article && Settings.IsPageCodeSet)
            {
                // The code is copied into a local before the deep-link data is reset, so the page
                // pushed below gets the value as it was, whatever the reset does to Settings.
                string articleCode = Settings.PageCode;
                
                // The deep-link data is reset before the push is awaited. Had it stayed set, a
                // later OnAppearing, such as on returning from the details page, would find the
                // same link and open the article again.
                CommonFunctions.ResetDeepLinkDataObjects();
                // This is awaited inside an async void override. The rest of OnAppearing runs when
                // this page appears again, not while the details page covers it. An exception here
                // has no caller to catch it.
                await Navigation.PushAsync(new ArticleDetailsPage(articleCode));                
                return;
            }

            // The tab reset below applies to iOS only.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS only, the selected tab index is reset to the first tab each time this
                // page appears.
                Settings.SelectedTab = 0;
            }

            // This is an online page, so the offline flag is cleared on every appearance.
            Settings.IsOfflinePage = false;

            // The view model is cast from BindingContext. It is the instance assigned in the
            // constructor unless BindingContext is replaced.
            ArticlesPageViewModel viewModel = BindingContext as ArticlesPageViewModel;

            // Footer visibility is recomputed from the view model state every time the page
            // appears.
            CommonFunctions.ShowOrHideFooter(viewModel);

            // Video items are notified that the page is visible. The matching Disappearing call is
            // in OnDisappearing, so the two calls pair across appear and disappear cycles.
            viewModel.SetVideoItem(eVisibility.Appearing);
        }

        /// <summary>
        /// Mirrors OnAppearing for video items.
        /// </summary>
        protected override void OnDisappearing()
        {
            // The base handler runs first, then the view model is told the page is hidden so video
            // items can react.
            base.OnDisappearing();

            (BindingContext as ArticlesPageViewModel).SetVideoItem(eVisibility.Disappearing);
        }

        #region - EVENTS -
        /// <summary>
        /// Subscribes to connectivity messages tied to the view model type, so the list reloads
        /// when the network comes back.
        /// </summary>
        void SubscribeNetworkConnectivityChanges()
        {
            // The view model is read once here and captured by the callback below, so this method
            // must run after BindingContext is set in the constructor. Called earlier, the cast
            // would yield null and every reconnect callback would fail.
            ArticlesPageViewModel viewModel = BindingContext as ArticlesPageViewModel;

            // Each time connectivity changes, the list is loaded again from the first page.
            this.messageServices.SubscribeNetworkConnectivityChanges<ArticlesPageViewModel>(() => viewModel.Initialize());
        }

        /// <summary>
        /// async void event handler. It opens the article's page for article items only.
        /// </summary>
        async void OnItemSelected (object sender, SelectedItemChangedEventArgs e)
        {
            // Items that are not ArticleVideoViewModel produce null here and are ignored.
            ArticleVideoViewModel item = e.SelectedItem as ArticleVideoViewModel;
            // A null item comes from clearing the selection, not from a tap, and is ignored.
            if (item != null)
            {
                // The list is disabled while a selection is handled, so further taps cannot open a
                // second page. It is enabled again once the article's page is opened, or at once for
                // a video item.
                ArticlesListView.IsEnabled = false;
                // Video items are not opened as a page and return here without navigating.
                if (item.Category == eArticleVideoCategory.Video)
                {
                    // The selection is cleared and the list enabled again, so other items can be
                    // tapped.
                    (sender as ListView).SelectedItem = null;
                    ArticlesListView.IsEnabled = true;
                    return;
                }

                // The code is read before SelectedItem is cleared. Clearing the selection raises
                // ItemSelected again with a null item, which the null check above ignores.
                string articleCode = item.ArticleItem.Code;

                (sender as ListView).SelectedItem = null;

                // The view is logged locally against the article code, before its page is opened.
                JALBELIOServices.InsertViewLogExLocally(ePage.Article, articleCode);

                // Each article opens its own source page.
                Device.OpenUri(new Uri(item.ArticleItem.OriginalSourceUrl));

                ArticlesListView.IsEnabled = true;
            }
        }
        #endregion
    }
}
