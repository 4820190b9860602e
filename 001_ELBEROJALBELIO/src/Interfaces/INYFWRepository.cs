/*
 * Asynchronous backend contract covering device registration and connection, notification token
 * updates, and view-log upload. It also fetches venues, social posts, articles, the schedule,
 * videos, photo galleries and news feeds. Every call except RegisterAsync takes a device key, and
 * every result is wrapped in RequestResult. Lists are paged with pageIdx and pageSize, and single
 * items are fetched by code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Models;

namespace ELBERO.JALBELIO.Interfaces
{
	public interface INYFWRepository
	{
		Task<RequestResult<string>> RegisterAsync(DeviceInfo deviceInfo);

		Task<RequestResult<BaseResponse>> ConnectWithBaseAsync(string deviceKey, string appVersion);

		Task<RequestResult<BooleanResult>> UpdateNotificationTokenAsync(string deviceKey, string notificationToken);

		/// <summary>
		/// Sends a whole batch of view log entries in one call.
		/// </summary>
		Task<RequestResult<VoidResult>> LogViewsAsync(string deviceKey, List<ViewLogEx> views);

		Task<RequestResult<List<VenueDetail>>> GetVenuesAsync(string deviceKey);

		Task<RequestResult<List<SocialPostItem>>> GetSocialPostsAsync(string deviceKey, int pageIdx, int pageSize);

		Task<RequestResult<ArticleItemDetail>> GetArticleByCodeAsync(string deviceKey, string articleCode);

		Task<RequestResult<List<ArticleItem>>> GetArticlesAsync(string deviceKey, int pageIdx, int pageSize);

		/// <summary>
		/// The schedule is requested around a pivot date instead of by page number.
		/// </summary>
		Task<RequestResult<List<EventItem>>> GetScheduleAsync(string deviceKey, System.DateTime pivot);

		Task<RequestResult<VideosData>> GetVideosAsync(string deviceKey);

		Task<RequestResult<VideoGalleryVideoItem>> GetVideoByCodeAsync(string deviceKey, string videoCode);

		Task<RequestResult<List<PhotoGalleryDetail>>> GetPhotoGalleriesAsync(string deviceKey);

		Task<RequestResult<PhotoGalleryDetail>> GetGalleryByCodeAsync(string deviceKey, string galleryCode);

		Task<RequestResult<PhotoGalleryItemDetail>> GetPhotoByCodeAsync(string deviceKey, string photoCode);

		Task<RequestResult<List<NewsFeed>>> GetNewsFeedAsync(string deviceKey, int pageIdx, int pageSize);
		/// <summary>
		/// Same paging as the overload above, plus an isSocial flag.
		/// </summary>
		Task<RequestResult<List<NewsFeed>>> GetNewsFeedAsync(string deviceKey, int pageIdx, int pageSize, bool isSocial);

		Task<RequestResult<NewsFeedItemDetail>> GetNewsFeedByCodeAsync(string deviceKey, string code);
	}
}
