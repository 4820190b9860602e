using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Models;
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Repository
{
    /// <summary>
    /// Each method builds a path relative to the API root and hands it to a helper inherited from
    /// RepositoryBase, so response parsing and error handling are shared. Get calls pass the device
    /// key and path, and post calls also pass a body. Callers get back a RequestResult wrapping the
    /// typed payload.
    /// </summary>
    public class JALBELIORepository: RepositoryBase, INYFWRepository
    {
        #region Applications

        /// <summary>
        /// Registration is the only call here that passes null where the others pass a device key.
        /// </summary>
        public async Task<RequestResult<string>> RegisterAsync(DeviceInfo deviceInfo)
        {
            var url = "/api/register/";
            // Json.NET serializes with default settings, so a null deviceInfo becomes the literal
            // body "null" rather than throwing.
            var postBody = JsonConvert.SerializeObject(deviceInfo);
            return await CheckPostAndParseDataAsync<string>(null, url, postBody);
        }

        public async Task<RequestResult<BaseResponse>> ConnectWithBaseAsync(string deviceKey, string appVersion)
        {
            // String interpolation turns a null appVersion into an empty value, giving
            // "app_version=" with nothing after it.
            var url = $"/api/connectwithbase/?app_version={appVersion}";
            return await CheckGetAndParseDataAsync<BaseResponse>(deviceKey, url);
        }

        public async Task<RequestResult<BooleanResult>> UpdateNotificationTokenAsync(string deviceKey, string notificationToken)
        {
            var url = $"/api/updatenotificationtoken/?notification_token={notificationToken}";
            // The same url string is passed both as the request path and as the post body.
            return await CheckPostAndParseDataAsync<BooleanResult>(deviceKey, url, url);
        }
        public async Task<RequestResult<VoidResult>> LogViewsAsync(string deviceKey, List<ViewLogEx> views)
        {
            var url = $"/api/logviewsex/";
            // An empty list serializes to "[]" and a null list to "null", so both still produce a
            // post.
            var postBody = JsonConvert.SerializeObject(views);
            return await CheckPostAndParseDataAsync<VoidResult>(deviceKey, url, postBody);
        }

        public async Task<RequestResult<List<VenueDetail>>> GetVenuesAsync(string deviceKey)
        {
            // The path ends in a bare "?" with no parameters; the other parameterless listings do
            // the same.
            var url = $"/api/venues/?";
            return await CheckGetAndParseDataAsync<List<VenueDetail>>(deviceKey, url);
        }

        public async Task<RequestResult<List<EventItem>>> GetScheduleAsync(string deviceKey, DateTime pivot)
        {
            // The pivot is sent as a date only, so its time of day is dropped: a pivot of 18:30 on
            // some day asks for that calendar day. The invariant culture keeps it a Gregorian date
            // whatever the device's calendar.
            var url = $"/api/schedule/?pivot={pivot.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}";
            return await CheckGetAndParseDataAsync<List<EventItem>>(deviceKey, url);
        }

        /// <summary>
        /// Paging values are sent as given, so the server decides what a zero or negative page
        /// means.
        /// </summary>
        public async Task<RequestResult<List<SocialPostItem>>> GetSocialPostsAsync(string deviceKey, int pageIdx, int pageSize)
        {
            // For example, pageIdx 2 and pageSize 20 give
            // "/api/socialposts/?page_idx=2&page_size=20".
            var url = $"/api/socialposts/?page_idx={pageIdx}&page_size={pageSize}";
            return await CheckGetAndParseDataAsync<List<SocialPostItem>>(deviceKey, url);
        }

        public async Task<RequestResult<ArticleItemDetail>> GetArticleByCodeAsync(string deviceKey, string articleCode)
        {
            // The code is inserted without escaping, so a null code yields "code=" and reserved
            // characters pass through unchanged; the other by-code lookups below build their paths
            // the same way.
            var url = $"/api/articlebycode/?code={articleCode}";
            return await CheckGetAndParseDataAsync<ArticleItemDetail>(deviceKey, url);
        }

        public async Task<RequestResult<List<NewsFeed>>> GetNewsFeedAsync(string deviceKey, int pageIdx, int pageSize)
        {
            var url = $"/api/newsfeeds/?page_idx={pageIdx}&page_size={pageSize}";
            return await CheckGetAndParseDataAsync<List<NewsFeed>>(deviceKey, url);
        }

        /// <summary>
        /// This overload adds a social filter and calls a different endpoint from the
        /// three-argument version, though both parse a list of NewsFeed.
        /// </summary>
        public async Task<RequestResult<List<NewsFeed>>> GetNewsFeedAsync(string deviceKey, int pageIdx, int pageSize, bool isSocial)
        {
            // A bool interpolates as "True" or "False" with a capital letter, so the query carries
            // "is_social=True", not lowercase.
            var url = $"/api/newsfeedsv2/?page_idx={pageIdx}&page_size={pageSize}&is_social={isSocial}";
            return await CheckGetAndParseDataAsync<List<NewsFeed>>(deviceKey, url);
        }

        public async Task<RequestResult<NewsFeedItemDetail>> GetNewsFeedByCodeAsync(string deviceKey, string code)
        {
            var url = $"/api/newsfeedbycode/?code={code}";
            return await CheckGetAndParseDataAsync<NewsFeedItemDetail>(deviceKey, url);
        }

        public async Task<RequestResult<List<ArticleItem>>> GetArticlesAsync(string deviceKey, int pageIdx, int pageSize)
        {
            var url = $"/api/articles/?page_idx={pageIdx}&page_size={pageSize}";
            return await CheckGetAndParseDataAsync<List<ArticleItem>>(deviceKey, url);
        }

        /// <summary>
        /// The V2 listing uses its own endpoint and parses ArticleItemEx items rather than
        /// ArticleItem, with the same paging parameters.
        /// </summary>
        public async Task<RequestResult<List<ArticleItemEx>>> GetArticlesV2Async(string deviceKey, int pageIdx, int pageSize)
        {
            var url = $"/api/articlesv2/?page_idx={pageIdx}&page_size={pageSize}";
            return await CheckGetAndParseDataAsync<List<ArticleItemEx>>(deviceKey, url);
        }

        public async Task<RequestResult<VideosData>> GetVideosAsync(string deviceKey)
        {
            var url = $"/api/videos/?";
            return await CheckGetAndParseDataAsync<VideosData>(deviceKey, url);
        }

        public async Task<RequestResult<VideoGalleryVideoItem>> GetVideoByCodeAsync(string deviceKey, string videoCode)
        {
            var url = $"/api/videobycode/?code={videoCode}";
            return await CheckGetAndParseDataAsync<VideoGalleryVideoItem>(deviceKey, url);
        }

        public async Task<RequestResult<List<PhotoGalleryDetail>>> GetPhotoGalleriesAsync(string deviceKey)
        {
            var url = $"/api/photogalleries/?";
            return await CheckGetAndParseDataAsync<List<PhotoGalleryDetail>>(deviceKey, url);
        }

        public async Task<RequestResult<PhotoGalleryItemDetail>> GetPhotoByCodeAsync(string deviceKey, string photoCode)
        {
            var url = $"/api/photobycode/?code={photoCode}";
            return await CheckGetAndParseDataAsync<PhotoGalleryItemDetail>(deviceKey, url);
        }

        /// <summary>
        /// Returns a single PhotoGalleryDetail, the same type that GetPhotoGalleriesAsync returns
        /// as a list.
        /// </summary>
        public async Task<RequestResult<PhotoGalleryDetail>> GetGalleryByCodeAsync(string deviceKey, string galleryCode)
        {
            var url = $"/api/photogallerybycode/?code={galleryCode}";
            return await CheckGetAndParseDataAsync<PhotoGalleryDetail>(deviceKey, url);
        }
        #endregion
    }
}
