/*
 * Loads one news-feed article by its code and exposes it to a details page, together with
 * visibility flags and link texts derived from it. The constructor calls Initialize, which creates
 * a service client and hands GetArticleAsync to the base class's InitializeLoadDataAsync. The
 * fetched result goes to CommonServices.ExecuteRequestResultActions with OnRequestResultSuccess as
 * the callback. That callback stores the entity and then sets every flag and link property from
 * it. All properties notify bindings through SetProperty.
 */
using ELBERO.JALBELIO.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using MvvmHelpers;
using ELBERO.JALBELIO.Models;

namespace ELBERO.JALBELIO.ViewModels
{
	public class ArticleDetailsPageViewModel : ViewModelBase
    {
        #region Variables
        private JALBELIOServices jalbelioServices;
        private NewsFeedItemDetail articleItemDetail;

		/// <summary>
		/// Each flag is true when the matching field of the loaded article is non-null, so the page
		/// can hide empty image slots and a missing author.
		/// </summary>
		private bool isAsset1ImageVisible;
		private bool isAsset2ImageVisible;
		private bool isAsset3ImageVisible;
		private bool isAuthorVisible;
		private bool isArticleLink1Visible;
		private bool isArticleLink2Visible;
		private bool isArticleLink3Visible;

		/// <summary>
		/// Each link has a target URL and a display string, and the display string falls back to
		/// the URL when the link has no text.
		/// </summary>
		private string articleLink1Url;
		private string articleLink1TextOrUrl;
		private string articleLink2Url;
		private string articleLink2TextOrUrl;
		private string articleLink3Url;
		private string articleLink3TextOrUrl;
		#endregion

		#region Properties
		public NewsFeedItemDetail ArticleItemDetail {
			get { return articleItemDetail; }
			set { SetProperty(ref articleItemDetail, value); }
		}
		public bool IsAsset1ImageVisible {
			get { return isAsset1ImageVisible; }
			set { SetProperty(ref isAsset1ImageVisible, value); }
		}
		public bool IsAsset2ImageVisible {
			get { return isAsset2ImageVisible; }
			set { SetProperty(ref isAsset2ImageVisible, value); }
		}
		public bool IsAsset3ImageVisible {
			get { return isAsset3ImageVisible; }
			set { SetProperty(ref isAsset3ImageVisible, value); }
		}
		public bool IsAuthorVisible {
			get { return isAuthorVisible; }
			set { SetProperty(ref isAuthorVisible, value); }
		}
		public bool IsArticleLink1Visible {
			get { return isArticleLink1Visible; }
			set { SetProperty(ref isArticleLink1Visible, value); }
		}
		public bool IsArticleLink2Visible {
			get { return isArticleLink2Visible; }
			set { SetProperty(ref isArticleLink2Visible, value); }
		}
		public bool IsArticleLink3Visible {
			get { return isArticleLink3Visible; }
			set { SetProperty(ref isArticleLink3Visible, value); }
		}
		public string ArticleLink1Url {
			get { return articleLink1Url; }
			set { SetProperty(ref articleLink1Url, value); }
		}
		public string ArticleLink1TextOrUrl {
			get { return articleLink1TextOrUrl; }
			set { SetProperty(ref articleLink1TextOrUrl, value); }
		}
		public string ArticleLink2Url {
			get { return articleLink2Url; }
			set { SetProperty(ref articleLink2Url, value); }
		}
		public string ArticleLink2TextOrUrl {
			get { return articleLink2TextOrUrl; }
			set { SetProperty(ref articleLink2TextOrUrl, value); }
		}
		public string ArticleLink3Url {
			get { return articleLink3Url; }
			set { SetProperty(ref articleLink3Url, value); }
		}
		public string ArticleLink3TextOrUrl {
			get { return articleLink3TextOrUrl; }
			set { SetProperty(ref articleLink3TextOrUrl, value); }
		}
		#endregion

		#region Constructors
		public ArticleDetailsPageViewModel(INavigation navigation, string articleCode) : base(navigation)
        {
            Initialize(articleCode);
        }
		#endregion

		#region Public methods
		/// <summary>
		/// Public so a caller can reload; each call creates a fresh JALBELIOServices instance
		/// before starting the load.
		/// </summary>
		public void Initialize(string articleCode)
        {
			jalbelioServices = new JALBELIOServices();
            InitializeLoadDataAsync(async () => await GetArticleAsync(articleCode), "ArticleDetailsPageViewModel");
		}
        #endregion

		#region Private methods
		/// <summary>
		/// Fetches with the base class's DeviceKey; the success callback captures rrNewsFeed so it
		/// reads the entity of this request.
		/// </summary>
		public async Task GetArticleAsync(string code){
			var rrNewsFeed = await jalbelioServices.GetNewsFeedByCodeAsync(DeviceKey, code);
			//Excecute Request Results
			CommonServices.ExecuteRequestResultActions<NewsFeedItemDetail>(rrNewsFeed, navigation, () => OnRequestResultSuccess(rrNewsFeed.Entity));
		}
		/// <summary>
		/// Expects entity and its ArticleItemV2Text to be non-null, because both are dereferenced
		/// without checks.
		/// </summary>
		private void OnRequestResultSuccess(NewsFeedItemDetail entity){
			ArticleItemDetail = entity;
			IsAsset1ImageVisible = ArticleItemDetail.Asset1ImageUrl != null;
			IsAsset2ImageVisible = ArticleItemDetail.Asset2ImageUrl != null;
			IsAsset3ImageVisible = ArticleItemDetail.Asset3ImageUrl != null;
			IsAuthorVisible = ArticleItemDetail.Author != null;

			var articleText = ArticleItemDetail.ArticleItemV2Text;
            // If Link1Text is "More" the label is "More"; if Link1Text is null or empty, the label
            // is Link1Url itself, so the URL is shown as text.
            ArticleLink1TextOrUrl = !string.IsNullOrEmpty(articleText.Link1Text) ? articleText.Link1Text : articleText.Link1Url;
            ArticleLink2TextOrUrl = !string.IsNullOrEmpty(articleText.Link2Text) ? articleText.Link2Text : articleText.Link2Url;
            ArticleLink3TextOrUrl = !string.IsNullOrEmpty(articleText.Link3Text) ? articleText.Link3Text : articleText.Link3Url;

            ArticleLink1Url = articleText.Link1Url;
            ArticleLink2Url = articleText.Link2Url;
            ArticleLink3Url = articleText.Link3Url;
			// Visibility depends only on the URL being non-null, so a link with text but no URL
			// stays hidden, and an empty-string URL still counts as visible.
			IsArticleLink1Visible = articleText.Link1Url != null;
			IsArticleLink2Visible = articleText.Link2Url != null;
			IsArticleLink3Visible = articleText.Link3Url != null;
		}
		#endregion
	}
}
