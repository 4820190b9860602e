/*
 * Routes the news feed page's deep links and item taps to the right detail view for each article
 * type. When the page appears, a pending news feed deep link is acted on once, and the iOS tab and
 * offline flag are reset. Tapping an item logs a local view for text, rich text and media
 * articles, then opens ArticleDetailsPage or WebViewPage. Social items go to the view model.
 * Promotions go to RedirectLink, which keeps share links inside the app and opens all other links
 * in the browser.
 */
namespace ELBERO.JALBELIO.Views.JALBELIO
{
    #region Using Directives

    using ELBERO.JALBELIO.Common;
    using ELBERO.JALBELIO.Helpers;
    using ELBERO.JALBELIO.Models;
    using ELBERO.JALBELIO.Services;
    using ELBERO.JALBELIO.ViewModels;
    using ELBERO.JALBELIO.Views.Common;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    #endregion Using Directives

    /// <summary>
    /// NewsFeedPage XAML Class
    /// </summary>
    public partial class NewsFeedPage : BaseContentPage
    {
        #region Methods

        /// <summary>
        /// Called when the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Takes the deep-link path only when the pending target is the news feed and a page
            // code has been stored.
            if (Settings.PageType == ePage.NewsFeed && Settings.IsPageCodeSet)
            {
                // Both values are copied into locals before the reset below, so navigation uses
                // them whatever the reset does to Settings.
                string pageCode = Settings.PageCode;
                eArticleType articleType = Settings.ArticleType;

                // Reset the deep link data objects
                CommonFunctions.ResetDeepLinkDataObjects();

                switch (articleType)
                {
                    // A text deep link opens the native details page by code. Rich text and media
                    // build WebViewPage from the code and type, whereas the tap handler passes
                    // HTML that is already loaded.
                    case eArticleType.Text:
                        await this.Navigation.PushAsync(new ArticleDetailsPage(pageCode));
                        break;

                    case eArticleType.RichText:
                    case eArticleType.Media:
                        await this.Navigation.PushAsync(new WebViewPage(pageCode, articleType));
                        break;

                    // Other types, such as Promotion, cause no navigation from a deep link.
                    default:
                        // Skip
                        break;
                }
            }

            // On iOS the selected tab index is set back to 0 each time this page shows.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Settings.SelectedTab = 0;
            }
            Settings.IsOfflinePage = false;

            CommonFunctions.ShowOrHideFooter(this.BindingContext as NewsFeedPageViewModel);
        }

        /// <summary>
        /// Handles the selection of a news feed item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void NewsFeedListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises this event again with a null item, and this check
            // ignores it.
            NewsFeedPostTypeViewModel selectedItem = e.SelectedItem as NewsFeedPostTypeViewModel;
            if (selectedItem == null)
            {
                return;
            }

            // The list stays disabled while the awaited navigation runs, so a quick second tap
            // cannot push another page.
            this.NewsFeedListView.IsEnabled = false;
            ((ListView)sender).SelectedItem = null;

            NewsFeed newsFeed = selectedItem.NewsFeedItem;
            eArticleType articleType = newsFeed.ArticleType;
            string code = newsFeed.Code;

            // Article types are tested before the social flags, so a text, rich text or media item
            // opens as an article even when a social flag is set.
            if (articleType == eArticleType.Text)
            {
                JALBELIOServices.InsertViewLogExLocally(ePage.NewsFeed, code, null);
                await this.Navigation.PushAsync(new ArticleDetailsPage(code));
            }
            else if (articleType == eArticleType.RichText)
            {
                JALBELIOServices.InsertViewLogExLocally(ePage.NewsFeed, code, null);
                string htmlContent = newsFeed.ArticleItemV2RichText.HtmlContent;
                await this.Navigation.PushAsync(new WebViewPage(articleType, htmlContent));
            }
            else if (articleType == eArticleType.Media)
            {
                JALBELIOServices.InsertViewLogExLocally(ePage.NewsFeed, code, null);
                // The media URL is wrapped into HTML so WebViewPage gets markup in the same form
                // as rich text content.
                string videoHtml = VideoExtensions.BuildVideoHTML(newsFeed.ArticleItemV2Media.MediaSourceUrl);
                await this.Navigation.PushAsync(new WebViewPage(articleType, videoHtml));
            }
            else if (selectedItem.IsSocialInstagramVisible || selectedItem.IsSocialTwitterVisible)
            {
                (this.BindingContext as NewsFeedPageViewModel).SocialMediaAppClicked(selectedItem);
            }
            else if (articleType == eArticleType.Promotion)
            {
                await this.RedirectLink(selectedItem.NewsFeedItem.ArticleItemV2Promotion.LinkUrl);
            }

            this.NewsFeedListView.IsEnabled = true;
        }

        /// <summary>
        /// Opens the given link, either inside the app for share links or in the browser.
        /// </summary>
        /// <param name="link"></param>
        private async Task RedirectLink(string link)
        {
            try
            {
                // A link counts as internal when it contains the deep link base URL followed by
                // "/share" anywhere in the string. Such a link is logged, then StartPage opens
                // modally without animation.
                if (link.Contains(Constants.DeepLinkBaseUrl + "/share"))
                {
                    CommonFunctions.ValidateAndLogViewsExLocally(link, null, eDeepLink.Share);
                    await this.Navigation.PushModalAsync(new StartPage(), false);
                }
                else
                {
                    // Other links go to the system through Device.OpenUri, and a malformed or
                    // relative link makes the Uri constructor throw.
                    Device.OpenUri(new Uri(link));
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a null link, is reported and followed by a modal
                // ErrorPage.
                await CommonServices.CaptureExceptionToPelriVanAsync(exception, "NewsFeedPage", null);
                await this.Navigation.PushModalAsync(new ELBERO.JALBELIO.Views.Common.ErrorPage(), false);
            }
        }

        #endregion Methods
    }
}
