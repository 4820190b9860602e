/*
 * Says how the app was opened from a link. PushNotification adds message logging in
 * CommonFunctions.
 */
using System.ComponentModel;

namespace ELBERO.JALBELIO.Common
{
	public enum eDeepLink
	{
		[Description("NotSet")]
		NotSet = 0,
		[Description("Share")]
		Share,
		[Description("PushNotification")]
		PushNotification
	}
}
