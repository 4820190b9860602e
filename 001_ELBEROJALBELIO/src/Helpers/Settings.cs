/*
 * A static layer over Plugin.Settings' CrossSettings.Current. Each property reads or writes one
 * key named after the property itself through nameof, so renaming a property orphans its stored
 * value. A default is returned whenever the key is absent. Enum properties are stored as int and
 * cast back, so renumbering ePage or eArticleType members changes what existing stored values
 * mean. IsSessionRunning and IsPageCodeSet are computed on each read and are never stored.
 */
using System;
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Models;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ELBERO.JALBELIO.Helpers
{
    /// <summary>
    /// The app's settings, kept by the platform's settings store; the session id lives only as
    /// long as the process.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Resolved on every access rather than cached, so every property always goes through the
        /// current platform store.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        private static Guid applicationSessionId;

        /// <summary>
        /// False until a non-empty Guid is assigned. A new process starts with Guid.Empty because
        /// the backing field is never persisted.
        /// </summary>
        public static bool IsSessionRunning => ApplicationSessionId != Guid.Empty;

        public static Guid ApplicationSessionId
        {
            get => applicationSessionId;
            set => applicationSessionId = value;
        }

        public static ePage PageType
        {
            // The stored int is cast back without a range check. ePage.NotSet is returned when
            // nothing has been saved yet.
            get => (ePage)AppSettings.GetValueOrDefault(nameof(PageType), (int)ePage.NotSet);
            set => AppSettings.AddOrUpdateValue(nameof(PageType), (int)value);
        }

        public static string PageCode
        {
            get => AppSettings.GetValueOrDefault(nameof(PageCode), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PageCode), value);
        }

        /// <summary>
        /// Null and empty both count as unset, matching PageCode's empty-string default.
        /// </summary>
        public static bool IsPageCodeSet => !string.IsNullOrEmpty(PageCode);

        public static eArticleType ArticleType
        {
            get => (eArticleType)AppSettings.GetValueOrDefault(nameof(ArticleType), (int)eArticleType.NotSet);
            set => AppSettings.AddOrUpdateValue(nameof(ArticleType), (int)value);
        }

        public static Guid MessageId
        {
            // Guid.Empty is returned when no message id has been stored.
            get => AppSettings.GetValueOrDefault(nameof(MessageId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(MessageId), value);
        }

        public static int SelectedTab
        {
            get => AppSettings.GetValueOrDefault(nameof(SelectedTab), 0);
            set => AppSettings.AddOrUpdateValue(nameof(SelectedTab), value);
        }

        public static string DeviceKey
        {
            get => AppSettings.GetValueOrDefault(nameof(DeviceKey), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(DeviceKey), value);
        }

        public static bool LogErrorsToPelriVan
        {
            // Defaults to true, unlike the other flags here, so it stays on until something stores
            // false.
            get => AppSettings.GetValueOrDefault(nameof(LogErrorsToPelriVan), true);
            set => AppSettings.AddOrUpdateValue(nameof(LogErrorsToPelriVan), value);
        }

        public static string CleanUpCode
        {
            get => AppSettings.GetValueOrDefault(nameof(CleanUpCode), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(CleanUpCode), value);
        }

        public static bool IsOfflinePage
        {
            get => AppSettings.GetValueOrDefault(nameof(IsOfflinePage), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsOfflinePage), value);
        }

        public static DateTime SelectedScheduleDate
        {
            // The default is evaluated at read time. With nothing stored, each read returns the
            // current day, and that value changes at midnight.
            get => AppSettings.GetValueOrDefault(nameof(SelectedScheduleDate), DateTime.Today);
            set => AppSettings.AddOrUpdateValue(nameof(SelectedScheduleDate), value);
        }

        public static string SelectedVenueId
        {
            // Kept as text. JALBELIOServices.GetVenueHeaders compares it with a venue Guid's
            // ToString, so the empty default highlights no venue.
            get => AppSettings.GetValueOrDefault(nameof(SelectedVenueId), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(SelectedVenueId), value);
        }

        public static bool IsDateSelected
        {
            get => AppSettings.GetValueOrDefault(nameof(IsDateSelected), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsDateSelected), value);
        }

        public static double DateScrollPosition
        {
            get => AppSettings.GetValueOrDefault(nameof(DateScrollPosition), 0d);
            set => AppSettings.AddOrUpdateValue(nameof(DateScrollPosition), value);
        }

        public static double VenueScrollPosition
        {
            get => AppSettings.GetValueOrDefault(nameof(VenueScrollPosition), 0d);
            set => AppSettings.AddOrUpdateValue(nameof(VenueScrollPosition), value);
        }

        public static string LiveVideoWebViewUrl
        {
            get => AppSettings.GetValueOrDefault(nameof(LiveVideoWebViewUrl), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(LiveVideoWebViewUrl), value);
        }

        public static bool IsDesignerVideoStatus
        {
            get => AppSettings.GetValueOrDefault(nameof(IsDesignerVideoStatus), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsDesignerVideoStatus), value);
        }

        public static bool IsDesignerImageStatus
        {
            get => AppSettings.GetValueOrDefault(nameof(IsDesignerImageStatus), false);
            set => AppSettings.AddOrUpdateValue(nameof(IsDesignerImageStatus), value);
        }
    }
}
