/*
 * View model that produces an HtmlWebViewSource for a web view. It takes the HTML either directly
 * or from a news-feed article fetched by code. In the fetch path, the constructor stores the
 * article category, Initialize creates the service and starts the load, and the success callback
 * turns the article into HTML according to that category. Setting EmbedCode through SetProperty is
 * how the page receives the content.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class WebPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned only in Initialize, so GetNewsFeedAsync depends on Initialize having run first.
        /// </summary>
        JALBELIOServices jalbelioServices;
        /// <summary>
        /// Left at its default in the direct-HTML constructor, where it is not read.
        /// </summary>
        eArticleType category;

        Xamarin.Forms.HtmlWebViewSource embedCode;
        public Xamarin.Forms.HtmlWebViewSource EmbedCode
        {
            get { return embedCode; }
            set { SetProperty(ref embedCode, value); }
        }

        public WebPageViewModel(INavigation navigation, string htmlSource) : base(navigation)
        {
            // No fetch is needed here, because the HTML is already supplied.
            InitializeLoadDataAsync();
            SetEmbedCode(htmlSource);
        }

        public WebPageViewModel(INavigation navigation, string articleCode, eArticleType category) : base(navigation)
        {
            // Must be assigned before Initialize, because the success callback switches on it.
            this.category = category;
            Initialize(articleCode);
        }

        public void Initialize(string articleCode)
        {
            jalbelioServices = new JALBELIOServices();
            InitializeLoadDataAsync(async () => await GetNewsFeedAsync(articleCode), "WebPageViewModel");

        }

        public async Task GetNewsFeedAsync(string code)
        {
            RequestResult<NewsFeedItemDetail> rrNewsFeed = await jalbelioServices.GetNewsFeedByCodeAsync(DeviceKey, code);

            // The closure captures rrNewsFeed, and the callback hands its Entity to
            // OnRequestResultSuccess.
            CommonServices.ExecuteRequestResultActions(rrNewsFeed, navigation, () =>
            {
                OnRequestResultSuccess(rrNewsFeed.Entity);
            });
        }

        void OnRequestResultSuccess(NewsFeed item)
        {
            string htmlSource;
            // RichText uses the article's HTML as it is, Media wraps the media URL in video HTML,
            // and any other category yields an empty string.
            switch (category)
            {
                case eArticleType.RichText:
                    htmlSource = item.ArticleItemV2RichText.HtmlContent;
                    break;
                case eArticleType.Media:
                    htmlSource = VideoExtensions.BuildVideoHTML(item.ArticleItemV2Media.MediaSourceUrl);
                    break;
                default:
                    htmlSource = string.Empty;
                    break;
            }

            // Null or empty HTML leaves the previous EmbedCode in place.
            if (!string.IsNullOrEmpty(htmlSource))
            {
                SetEmbedCode(htmlSource);
            }
        }

        void SetEmbedCode(string htmlSource)
        {
            // A new source object is created each time, so the property setter receives a new
            // reference.
            EmbedCode = new HtmlWebViewSource()
            {
                Html = htmlSource
            };
        }


    }
}
