/*
 * Static helpers shared across pages: sharing text through the Share plugin, building share URLs,
 * building HTML that shows a loading GIF in a WebView, showing the offline footer, and reading a
 * deep-link URL at launch. ValidateAndLogViewsExLocally works out a page type and entity code from
 * the URL, writes them into Settings and records local view logs through JALBELIOServices.
 * ResetDeepLinkDataObjects puts those same Settings fields back to their unset values.
 */
using System;
using System.Linq;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Models;
using Xamarin.Forms;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Services;
using ELBERO.JALBELIO.ViewModels;

namespace ELBERO.JALBELIO.Common
{
	public static class CommonFunctions
	{
		/// <summary>
		/// Share data
		/// </summary>
		public static async Task ShareAppDataAsync(string title, string text, string url)
		{
            await CrossShare.Current.Share(new ShareMessage { Title = title, Text = text, Url = url });
		}

		public static string GetDeepLinkUrl(string entityCode)
		{
			// The result is DeepLinkBaseUrl followed by "/share/" and the code.
			// ValidateAndLogViewsExLocally reads the code back from the part after "share".
			return $"{Constants.DeepLinkBaseUrl}/share/{entityCode}";
		}

		public static HtmlWebViewSource GetLoaderSource()
		{
			// A white page with no margins that shows loading.gif at 60 by 60 pixels. The image
			// path is relative, so it resolves against the BaseUrl that the platform IGif service
			// returns.
			var htmlStr = "<html><body bgcolor='#FFFFFF'style='margin: 0; padding: 0'><img src='loading.gif'style='width: 60px; height:60px; ' /></body></html>";
			var baseUrl = DependencyService.Get<IGif>().GetGifImageUrl();

			return new HtmlWebViewSource
			{
				Html = htmlStr,
				BaseUrl = baseUrl
			};
		}

		public static HtmlWebViewSource GetSmallLoaderSource()
		{
			// Same page as above, but the GIF is centred and drawn at 20 by 20 pixels.
			var htmlStr = "<html><body bgcolor='#FFFFFF'style='margin: 0; padding: 0'><center><img src='loading.gif'style='width: 20px; height:20px; ' /></center></body></html>";
			var baseUrl = DependencyService.Get<IGif>().GetGifImageUrl();

			return new HtmlWebViewSource
			{
				Html = htmlStr,
				BaseUrl = baseUrl
			};
		}

		public static HtmlWebViewSource GetArticlePageLoaderSource()
		{
			// Returns the same markup as GetSmallLoaderSource. Editing one of the two does not
			// change the other.
			var htmlStr = "<html><body bgcolor='#FFFFFF'style='margin: 0; padding: 0'><center><img src='loading.gif'style='width: 20px; height:20px; ' /></center></body></html>";
			var baseUrl = DependencyService.Get<IGif>().GetGifImageUrl();

			return new HtmlWebViewSource
			{
			    Html = htmlStr,
			    BaseUrl = baseUrl
			};
		}

		public static void ShowOrHideFooter(ViewModelBase viewModel)
		{
		    // The footer is hidden first and shown again only when there is no connection, so
		    // after the call it is visible exactly while the device is offline.
		    MessageServices.HideAppFooter(viewModel);
            if (!NetworkConnectivity.IsConnected())
		    {
		        MessageServices.ShowAppFooter(viewModel);
		    }
		}

		public static ePage GetEnumerator(string descriptor)
		{
			// Enum.Parse is case-sensitive and throws for text that names no ePage member. A
			// numeric string also parses, so "3" gives Article.
			return (ePage)Enum.Parse(typeof(ePage), descriptor);
		}

		public static void SetFooterColor(Color color, string imageName)
		{
            // Replaces the values stored under these two keys in the application-wide resource
            // dictionary.
            Application.Current.Resources[Constants.WhiteColorKey] = color;
		    Application.Current.Resources[Constants.WhiteImageKey] = imageName;
		}

	    public static void ResetDeepLinkDataObjects()
	    {
	        Settings.PageType = ePage.NotSet;
	        Settings.PageCode = null;
	        // new Guid() equals Guid.Empty.
	        Settings.MessageId = new Guid();
	        Settings.ArticleType = eArticleType.NotSet;
	    }

        /// <summary>
        /// List URLs that end in a fixed "/share/..." path set only the page type and leave the
        /// entity code empty. Any other URL is read as an 8-character code after "share", whose
        /// leading digits pick the page. Any exception is swallowed, so a malformed URL never stops
        /// the launch.
        /// </summary>
        public static void ValidateAndLogViewsExLocally(string entityUrl, string msgId, eDeepLink deepLink)
        {
            // log launch view ex -- only when app is launched from a deep link
            try
            {
                ePage pageType = ePage.NotSet;
                string entityCode = string.Empty;

                if (entityUrl.EndsWith("/share/news"))
                {
                    // Newsfeed
                    pageType = ePage.NewsFeed;
                }
                else if (entityUrl.EndsWith("/share/schedule"))
                {
                    // Event
                    pageType = ePage.Event;
                }
                else if (entityUrl.EndsWith("/share/videos"))
                {
                    // Video
                    pageType = ePage.Video;
                }
                else if (entityUrl.EndsWith("/share/social"))
                {
                    // Social
                    pageType = ePage.Social;
                }
                else if (entityUrl.EndsWith("/share/designers"))
                {
                    // Designer
                    pageType = ePage.Designer;
                }
                else if (entityUrl.EndsWith("/share/photogalleries"))
                {
                    // PhotoGallerie
                    pageType = ePage.PhotoGallery;
                }
                else
                {
                    // Adding 6 skips "share" and the separator after it, so for
                    // ".../share/93K7QZ2M" the index points at '9' and entityCode is "93K7QZ2M".
                    // If fewer than 8 characters remain, Substring throws and the catch leaves
                    // Settings untouched.
                    var index = entityUrl.IndexOf("share", StringComparison.InvariantCultureIgnoreCase) + 6;
                    entityCode = entityUrl.Substring(index, 8);

                    var mainParsed = Enum.TryParse(entityUrl.Substring(index, 1), out pageType);
                    // For "93K7QZ2M", the digit 9 parses to NewsFeed and 3 to Media, so
                    // ArticleType becomes Media and the page stays NewsFeed. A second digit is
                    // used only when the first digit means NewsFeed.
                    if (Enum.TryParse(entityUrl.Substring(index + 1, 1), out eArticleType aType) && mainParsed && pageType == ePage.NewsFeed)
                    {
                        Settings.ArticleType = aType;
                    }
                    else
                    {
                        // For "50AB1234", the digit 5 gives Photo, which is not NewsFeed, so the
                        // pair "50" is parsed again and gives Venue. For "1A..." the pair fails to
                        // parse, and the method returns without logging or touching Settings.
                        var parsed = Enum.TryParse(entityUrl.Substring(index, 2), out pageType);
                        if (!parsed) return;
                    }

                    // Only URLs that carry a code log a page view. List URLs only set Settings.
                    JALBELIOServices.InsertViewLogExLocally(pageType, entityCode);
                }

                Settings.PageType = pageType;
                Settings.PageCode = entityCode;

                // Push Notification
                if (deepLink == eDeepLink.PushNotification)
                {
                    Guid msg;
                    var isMsg = Guid.TryParse(msgId, out msg);
                    if (!isMsg) return;

                    Settings.MessageId = msg;
                    JALBELIOServices.InsertViewLogExLocally(ePage.PushNotification, null, msg);
                }
            }
            catch (Exception)
            {
                // ignored
            }

        }

	    /// <summary>
	    /// Follows the same flow, with two differences: "/share/news" maps to Article, and the page
	    /// type always comes from the first two characters of the code. ArticleType is never set.
	    /// </summary>
	    public static void ValidateAndLogViewsExLocally_Old(string entityUrl, string msgId, eDeepLink deepLink)
        {
            // log launch view ex -- only when app is launched from a deep link
            try
            {
                ePage pageType = ePage.NotSet;
                string entityCode = string.Empty;

                if (entityUrl.EndsWith("/share/news"))
                {
                    // Article
                    pageType = ePage.Article;
                }
                else if (entityUrl.EndsWith("/share/schedule"))
                {
                    // Event
                    pageType = ePage.Event;
                }
                else if (entityUrl.EndsWith("/share/videos"))
                {
                    // Video
                    pageType = ePage.Video;
                }
                else if (entityUrl.EndsWith("/share/social"))
                {
                    // Social
                    pageType = ePage.Social;
                }
                else if (entityUrl.EndsWith("/share/designers"))
                {
                    // Designer
                    pageType = ePage.Designer;
                }
                else if (entityUrl.EndsWith("/share/photogalleries"))
                {
                    // PhotoGallerie
                    pageType = ePage.PhotoGallery;
                }
                else
                {
                    var index = entityUrl.IndexOf("share", StringComparison.InvariantCultureIgnoreCase) + 6;
                    entityCode = entityUrl.Substring(index, 8);

                    // For example, "50AB1234" gives Venue, while "1A..." fails to parse and the
                    // method returns before logging.
                    var parsed = Enum.TryParse(entityUrl.Substring(index, 2), out pageType);
                    if (!parsed) return;

                    JALBELIOServices.InsertViewLogExLocally(pageType, entityCode);
                }

                Settings.PageType = pageType;
                Settings.PageCode = entityCode;

                // Push Notification
                if (deepLink == eDeepLink.PushNotification)
                {
                    Guid msg;
                    var isMsg = Guid.TryParse(msgId, out msg);
                    if (!isMsg) return;

                    Settings.MessageId = msg;
                    JALBELIOServices.InsertViewLogExLocally(ePage.PushNotification, null, msg);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
	}
}
