/*
 * Page kinds. CommonFunctions parses one- or two-digit code prefixes into these values, so 9 gives
 * NewsFeed and 50 gives Venue. PushNotification, NewsFeed, Venue, GeneralMessage and
 * ApplicationLaunch have no description.
 */
using System.ComponentModel;

namespace ELBERO.JALBELIO.Common
{
	public enum ePage
	{
		[Description("Not Set")]
		NotSet = 0,
		[Description("Designer")]
		Designer = 1,
		[Description("Event")]
		Event = 2,
		[Description("Article")]
		Article = 3,
	    [Description("Photo Gallery")]
        PhotoGallery = 4,
	    [Description("Photo")]
        Photo = 5,
        [Description("Video")]
        Video = 6,
        [Description("LiveVideo")]
        LiveVideo = 7,
	    PushNotification = 8,
        NewsFeed = 9,
		// Custom
		Venue = 50,
        [Description("Social")]
        Social = 90,
		GeneralMessage = 98,
		ApplicationLaunch = 99
	}
}
