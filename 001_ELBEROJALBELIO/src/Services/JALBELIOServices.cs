/*
 * Sits between view models and two data sources. Remote methods build their arguments from
 * Settings and DeviceInfoService, hand a lambda to the repository through
 * CommonServices.TryApiSafeExecutionAsync and return the resulting RequestResult. Local methods
 * read or write App.Database, where each show is stored as JSON. ToEvents turns that JSON into
 * EventItem objects, and every schedule filter re-reads the whole store and filters in memory.
 * Schedule sync and view-log upload both change local state only after a result without error, so
 * a failed call leaves data in place for the next attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Interfaces;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.Repository;
using ELBERO.JALBELIO.SQLite.Models;
using ELBERO.JALBELIO.ViewModels;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.Services
{
    /// <summary>
    /// The app's data: remote calls go to the repository through CommonServices'
    /// safe execution, local ones to the app's database. It creates no CommonServices, since
    /// CommonServices creates it.
    /// </summary>
    public class JALBELIOServices
    {
        /// <summary>
        /// Header font colours. A header gets SelectedColor only when it matches the current
        /// selection, and gets UnselectedColor otherwise.
        /// </summary>
        private static readonly Color SelectedColor = Color.Black;
        private static readonly Color UnselectedColor = Color.FromHex("#CFCFCF");

        /// <summary>
        /// Each instance creates its own JALBELIORepository.
        /// </summary>
        private readonly INYFWRepository repository;

        public JALBELIOServices()
        {
            repository = new JALBELIORepository();
        }

        #region Remote

        /// <summary>
        /// Captures device and app details into a DeviceInfo before the call. ApplicationOsType is
        /// iOS only when RuntimePlatform is iOS, and Android for every other platform.
        /// </summary>
        public async Task<RequestResult<string>> RegisterAsync()
        {
            var deviceInfo = new DeviceInfo
            {
                ApplicationSessionId = Settings.ApplicationSessionId,
                ApplicationVersion = CommonServices.GetApplicationVersion(),
                ApplicationOs = DeviceInfoService.OsInfo,
                ApplicationOsType = Device.RuntimePlatform == Device.iOS ? eApplicationType.iOS : eApplicationType.Android,
                NotificationToken = DeviceInfoService.NotificationsId,
                UserName = DeviceInfoService.UserNameInfo,
                Country = DeviceInfoService.CountryInfo,
                Language = DeviceInfoService.LanguageInfo,
                TimeZone = DeviceInfoService.TimeZoneInfo,
                IsEmulator = DeviceInfoService.IsEmulator
            };

            // The nameof value gives the wrapper this method's name as its context.
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.RegisterAsync(deviceInfo), nameof(RegisterAsync));
        }

        public async Task<RequestResult<BaseResponse>> ConnectWithBaseAsync(string deviceKey, string appVersion)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.ConnectWithBaseAsync(deviceKey, appVersion), nameof(ConnectWithBaseAsync));
        }

        /// <summary>
        /// Sends the views logged so far and deletes the ones sent, so views logged meanwhile stay.
        /// </summary>
        public async Task PostViewLogsAndDeleteAllLocallyAsync()
        {
            // Reads the local log once. This snapshot decides both what is sent and what is
            // deleted afterwards.
            var viewLogs = App.Database.GetLocalViewLogs();

            // An empty log skips the network call entirely.
            if (!viewLogs.Any())
            {
                return;
            }

            // Each copy keeps the stored row's Id, which is what the deletion loop below uses to
            // find the row again.
            var views = viewLogs.Select(v => new ViewLogEx
            {
                Id = v.Id,
                ApplicationSessionId = v.ApplicationSessionId,
                EntityId = v.EntityId,
                EntityType = v.EntityType,
                EntityCode = v.EntityCode,
                CreatedOn = v.CreatedOn
            }).ToList();

            var result = await CommonServices.TryApiSafeExecutionAsync(() => repository.LogViewsAsync(Settings.DeviceKey, views), nameof(PostViewLogsAndDeleteAllLocallyAsync));

            // On error nothing is deleted, so the same views are sent again on the next call.
            if (result.HasError)
            {
                return;
            }

            foreach (var view in views)
            {
                App.Database.DeleteViewLogLocally(view.Id);
            }
        }

        public async Task UpdateNotificationTokenAsync()
        {
            await CommonServices.TryApiSafeExecutionAsync(() => repository.UpdateNotificationTokenAsync(Settings.DeviceKey, DeviceInfoService.NotificationsId), nameof(UpdateNotificationTokenAsync));
        }

        /// <summary>
        /// Fetches the events changed since the last sync into the local store.
        /// </summary>
        /// <param name="caller">The page or view model asking, the subject of an error report.</param>
        public async Task SyncScheduleItemsFromServerAsync(string caller)
        {
            // Missing sync details mean a first sync. A new DataSyncDetails with IsSyncFirstTime
            // set makes the pivot DateTime.MinValue, so the server is asked for everything.
            var syncDetails = App.Database.GetDataSyncDetails() ?? new DataSyncDetails { IsSyncFirstTime = true };
            var pivot = syncDetails.IsSyncFirstTime ? DateTime.MinValue : syncDetails.LastUpdateDateTime;

            // Unlike the other remote calls, this one passes the caller's name rather than its own
            // to the wrapper.
            var result = await CommonServices.TryApiSafeExecutionAsync(() => repository.GetScheduleAsync(Settings.DeviceKey, pivot), caller);

            if (result.HasError)
            {
                return;
            }

            App.Database.UpdateEvents(result.Entity);

            syncDetails.IsSyncFirstTime = false;
            // The next pivot is the device's UTC clock, taken after the update. For example, a
            // sync that finishes at 10:00 UTC asks for changes since 10:00 next time.
            syncDetails.LastUpdateDateTime = DateTime.UtcNow;
            // Saved last, so a failure before this line repeats the old pivot on the next sync.
            App.Database.InsertOrUpdateScheduleSyncInfo(syncDetails);
        }

        public async Task<RequestResult<VideosData>> GetVideosAsync(string deviceKey)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetVideosAsync(deviceKey), nameof(GetVideosAsync));
        }

        public async Task<RequestResult<List<ArticleItem>>> GetArticlesAsync(string deviceKey, int pageIdx, int pageSize)
        {
            // pageIdx and pageSize pass through unchanged. The repository defines how they are
            // interpreted.
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetArticlesAsync(deviceKey, pageIdx, pageSize), nameof(GetArticlesAsync));
        }

        public async Task<RequestResult<List<SocialPostItem>>> GetSocialPostsAsync(string deviceKey, int pageIdx, int pageSize)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetSocialPostsAsync(deviceKey, pageIdx, pageSize), nameof(GetSocialPostsAsync));
        }

        public async Task<RequestResult<List<NewsFeed>>> GetNewsFeedAsync(string deviceKey, int pageIdx, int pageSize, bool isSocial)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetNewsFeedAsync(deviceKey, pageIdx, pageSize, isSocial), nameof(GetNewsFeedAsync));
        }

        public async Task<RequestResult<NewsFeedItemDetail>> GetNewsFeedByCodeAsync(string deviceKey, string code)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetNewsFeedByCodeAsync(deviceKey, code), nameof(GetNewsFeedByCodeAsync));
        }

        public async Task<RequestResult<PhotoGalleryItemDetail>> GetPhotoByCodeAsync(string deviceKey, string photoCode)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetPhotoByCodeAsync(deviceKey, photoCode), nameof(GetPhotoByCodeAsync));
        }

        public async Task<RequestResult<VideoGalleryVideoItem>> GetVideoByCodeAsync(string deviceKey, string videoCode)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetVideoByCodeAsync(deviceKey, videoCode), nameof(GetVideoByCodeAsync));
        }

        public async Task<RequestResult<List<VenueDetail>>> GetVenuesAsync(string deviceKey)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetVenuesAsync(deviceKey), nameof(GetVenuesAsync));
        }

        public async Task<RequestResult<List<PhotoGalleryDetail>>> GetPhotoGalleriesAsync(string deviceKey)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetPhotoGalleriesAsync(deviceKey), nameof(GetPhotoGalleriesAsync));
        }

        public async Task<RequestResult<PhotoGalleryDetail>> GetGalleryByCodeAsync(string deviceKey, string galleryCode)
        {
            return await CommonServices.TryApiSafeExecutionAsync(() => repository.GetGalleryByCodeAsync(deviceKey, galleryCode), nameof(GetGalleryByCodeAsync));
        }

        /// <summary>
        /// No endpoint serves combined articles and social posts: the items are the locally stored shows.
        /// </summary>
        public List<ArticleSocialItem> GetArticleSocial()
        {
            // Maps each stored show to an ArticleSocialItem. Name becomes Title, the cover
            // thumbnail becomes Image and TimeStart becomes CreatedOn. The items keep GetEvents'
            // order.
            return GetEvents().Select(e => new ArticleSocialItem { Id = e.Id, Code = e.Code, Title = e.Name, Description = e.Description, Image = e.CoverImageThumbnailUrl, CreatedOn = e.TimeStart }).ToList();
        }

        #endregion

        #region Local

        /// <summary>
        /// Stamps a new Guid, the current session id and the UTC time on each row. Before a session
        /// id is set, rows carry Guid.Empty. code and entityId are optional, so a view can be
        /// logged with only its ePage. These rows are what PostViewLogsAndDeleteAllLocallyAsync
        /// later uploads.
        /// </summary>
        public static void InsertViewLogExLocally(ePage type, string code = null, Guid? entityId = null)
        {
            App.Database.InsertViewLogExLocally(new ViewLogEx
            {
                Id = Guid.NewGuid(),
                ApplicationSessionId = Settings.ApplicationSessionId,
                EntityType = type,
                EntityCode = code,
                EntityId = entityId,
                CreatedOn = DateTime.UtcNow
            });
        }

        public static void DeleteAllScheduleSyncInfoLocally()
        {
            // If GetDataSyncDetails returns null after this, the next
            // SyncScheduleItemsFromServerAsync runs as a first sync from DateTime.MinValue.
            App.Database.DeleteAllScheduleSyncInfoLocally();
        }

        public static void DeleteAllSchedulesLocally()
        {
            App.Database.DeleteAllEvents();
        }

        /// <summary>
        /// Today when a show is today or there are none; otherwise the first show's day.
        /// </summary>
        public DateTime GetTodayOrFirstScheduleDate()
        {
            var events = GetEvents();

            // An empty store and any show on today's date both return today.
            if (!events.Any() || events.Any(e => e.TimeStart.Date == DateTime.Today))
            {
                return DateTime.Today;
            }

            // Events arrive in time order from ToEvents, so First is the earliest show. For
            // example, shows on the 10th and the 12th, with today the 5th, give the 10th.
            return events.First().TimeStart.Date;
        }

        public List<EventItem> GetEvents()
        {
            return ToEvents(App.Database.GetLocalEvents());
        }

        public List<EventItem> GetEvents(DateTime date)
        {
            // Only the date parts are compared, so any time of day on that date matches.
            return GetEvents().Where(e => e.TimeStart.Date == date.Date).ToList();
        }

        public List<EventItem> GetEvents(Guid venueId)
        {
            return GetEvents().Where(e => e.VenueId == venueId).ToList();
        }

        /// <summary>
        /// The shows whose designer's name contains the text; all of them for no text.
        /// </summary>
        public List<EventItem> GetEvents(string search)
        {
            if (string.IsNullOrEmpty(search))
            {
                return GetEvents();
            }

            // A case-insensitive substring match, done by lower-casing both sides. Shows with a
            // null DesignerName never match.
            return GetEvents().Where(e => e.DesignerName != null && e.DesignerName.ToLower().Contains(search.ToLower())).ToList();
        }

        public List<EventItem> GetMyEvents()
        {
            // Filters the stored rows on IsMyShow before deserialising, so only chosen shows are
            // parsed.
            return ToEvents(App.Database.GetLocalEvents().Where(e => e.IsMyShow));
        }

        /// <summary>
        /// The stored shows, read back from their JSON, in time order.
        /// </summary>
        private static List<EventItem> ToEvents(IEnumerable<EventItemLocal> localEvents)
        {
            return localEvents.Select(e => e.EventItemJson.ToDeserializeObject<EventItem>()).Ordered();
        }

        public List<EventItem> GetDesignerEvents(string designerCode)
        {
            return GetEvents().Where(e => e.DesignerCode == designerCode).ToList();
        }

        public EventItem GetEvent(string code)
        {
            // Returns null when no local row has the code. Otherwise the JSON is parsed into a new
            // object; edits to it reach the store only through UpdateLocalEvent with the
            // EventItemLocal row.
            return GetLocalEvent(code)?.EventItemJson.ToDeserializeObject<EventItem>();
        }

        public EventItemLocal GetLocalEvent(string code)
        {
            return App.Database.GetLocalEvent(code);
        }

        public void UpdateLocalEvent(EventItemLocal localEvent)
        {
            App.Database.UpdateLocalEvent(localEvent);
        }

        public List<IndexViewModel> GetIndexesDetails(List<EventItem> events, string option)
        {
            return events.Select(e => GetIndexDetails(e, option)).ToList();
        }

        /// <summary>
        /// One schedule row: the show and its times.
        /// </summary>
        public IndexViewModel GetIndexDetails(EventItem eventItem, string option)
        {
            return new IndexViewModel
            {
                ScheduleItemLocal = eventItem,
                EventTime = $"{eventItem.TimeStart:hh:mm tt} - {eventItem.TimeEnd:hh:mm tt}",
                BackgroundColor = Color.White
            };
        }

        public List<VenueHeaderViewModel> GetVenueHeaders(List<EventItem> events)
        {
            // One header per distinct VenueId, in first-seen order, named after the first show at
            // that venue. Selection compares the Guid's text with Settings.SelectedVenueId.
            return events.GroupBy(e => e.VenueId).Select(v => new VenueHeaderViewModel
            {
                Id = v.Key,
                Text = v.First().VenueName,
                SelectedFontColor = v.Key.ToString() == Settings.SelectedVenueId ? SelectedColor : UnselectedColor
            }).ToList();
        }

        public IEnumerable<DateHeaderViewModel> GetDateHeaders(DateTime selected)
        {
            // Builds one header per distinct show date across the whole store. The date equal to
            // selected's date part gets SelectedColor.
            return GetEvents().Select(e => e.TimeStart.Date).Distinct().Select(d => new DateHeaderViewModel
            {
                Date = d,
                Text = d.DayOfWeek(),
                Subtext = d.GetDate(),
                SelectedFontColor = d == selected.Date ? SelectedColor : UnselectedColor
            }).ToList();
        }

        #endregion
    }
}
