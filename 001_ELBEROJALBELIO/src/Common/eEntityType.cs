/*
 * Entity kinds numbered 1 to 9, with Venue, GeneralMessage and ApplicationLaunch fixed at 50, 98
 * and 99.
 */
namespace ELBERO.JALBELIO.Common
{
	public enum eEntityType
	{
		NotSet = 0,
		Designer = 1,
		Event,
		Article,
		PhotoGallery,
		PhotoGalleryPhoto,
		Video,
		LiveVideo,
		PushNotification,
		NewsFeed,
		// Custom
		Venue = 50,
		GeneralMessage = 98,
		ApplicationLaunch = 99
	}
}
