/*
 * Holds application-wide values: API host and base URL, credentials, message and resource key
 * names, and paging and refresh numbers. Static fields initialise in textual order. ApiUrlBase is
 * therefore built before DeepLinkBaseUrl copies it, and IsSocial is set before IsNotSocial negates
 * it. Moving either later field above its source would leave it holding null or the negation of
 * false.
 */
using PelriVan;
using Polly.Retry;
using Polly;
using Xamarin.Forms;
using System;
using ELBERO.JALBELIO.Models;

namespace ELBERO.JALBELIO.Common
{
	public static class Constants
	{
		public const string ApiScheme = "https";

		public const string DevUrl = "cms-dev.runway-app.example";

		public const string LiveUrl = "cms.runway-app.example";

		/// <summary>
		/// ApiUrlBase and DeepLinkBaseUrl are both derived from this host, so pointing it at DevUrl
		/// redirects both.
		/// </summary>
		public const string ApiHost = LiveUrl;

		/// <summary>
		/// Holds the description text of eEnvironment.Live, which PelriVanHandler places in its
		/// environment name.
		/// </summary>
		public static string Environment = Extensions.GetDescription(eEnvironment.Live);

		public static string ApiUrlBase = $"{ApiScheme}://{ApiHost}";

		public static string UnexpectedErrorMessage = "UnexpectedErrorMessage";

		public static string ApiUserName = "apiuser";

		public static string ApiPassword = "YOUR_API_PASSWORD";

		public const string NetworkConnectivityFailureMessage = "NetworkConnectivityFailureMessage";

		public const string NetworkConnectivitySuccessMessage = "NetworkConnectivitySuccessMessage"; 

		public const string ErrorPage = "ErrorPage";

		public const int ItemsPerPage = 6;

		public const int RefreshInterval = 60;

		public const string AllowLandScapePortrait = "AllowLandScapePortrait";

		public const string PreventLandScape = "PreventLandScape";

		public const string AllowLandScape = "AllowLandScape";

		public const string EntityUrl = "entityUrl";

		public const string MessageId = "messageId";

		public const string IsDeepLink = "IsDeepLink";

		public static bool IsSocial = true;
		public static bool IsNotSocial = !IsSocial;

		public static string WhiteColorKey = "WhiteColorKey";

		public static string WhiteImageKey = "WhiteImageKey";

		public static string DeepLinkBaseUrl = ApiUrlBase;

		public static string OrientationKey = "OrientationKey";

		public static string VideoUrlChangeKey = "VideoUrlChangeKey";

		public static string DesignerTabKey = "DesignerTabKey";

		public static string PushNotificationLaunchKey = "PushNotificationLaunchKey";

		public static string ShareLaunchKey = "ShareLaunchKey";
	}
}
