/*
 * Describes one event as read from JSON: its own text and images, the designer with optional
 * profile links, the venue and its address lines, start and end times, an active flag, and nested
 * photo galleries and videos. Designer and venue fields sit flat on the event rather than in
 * nested objects, so their keys must appear at the event's own level.
 */
using ELBERO.JALBELIO.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ELBERO.JALBELIO.Models
{
    public class EventItem
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("ithmb")]
        public string CoverImageThumbnailUrl { get; set; }

        [JsonProperty("inorm")]
        public string CoverImageUrl { get; set; }

        /// <summary>
        /// Nullable, so a JSON null or a missing key leaves it null instead of failing.
        /// </summary>
        [JsonProperty("desgid")]
        public Guid? DesignerId { get; set; }

        [JsonProperty("desgc")]
        public string DesignerCode { get; set; }

        [JsonProperty("desg")]
        public string DesignerName { get; set; }

        /// <summary>
        /// This and the other profile links below are skipped when null on output, and a JSON null
        /// leaves them unset.
        /// </summary>
        [JsonProperty("web", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfileWebsite { get; set; }

        [JsonProperty("fb", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfileFacebook { get; set; }

        [JsonProperty("tw", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfileTwitter { get; set; }

        [JsonProperty("pint", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfilePinterest { get; set; }

        [JsonProperty("tmbl", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfileTumblr { get; set; }

        [JsonProperty("ig", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfileInstagram { get; set; }

        [JsonProperty("yt", NullValueHandling = NullValueHandling.Ignore)]
        public string DesignerProfileYouTube { get; set; }

        /// <summary>
        /// Not nullable: a missing key leaves Guid.Empty, and a JSON null fails deserialization
        /// under Newtonsoft's default settings.
        /// </summary>
        [JsonProperty("venueid")]
        public Guid VenueId { get; set; }

        [JsonProperty("venuename")]
        public string VenueName { get; set; }

        [JsonProperty("venueln1")]
        public string VenueLine1 { get; set; }

        [JsonProperty("venueln2")]
        public string VenueLine2 { get; set; }

        [JsonProperty("tmstart")]
        public DateTime TimeStart { get; set; }

        [JsonProperty("tmend")]
        public DateTime TimeEnd { get; set; }

        [JsonProperty("active")]
        public bool IsActive { get; set; }

        /// <summary>
        /// A missing key leaves this and Videos null rather than empty, so check for null before
        /// iterating.
        /// </summary>
        [JsonProperty("pgalleries")]
        public List<PhotoGalleryDetail> PhotoGalleries { get; set; }

        [JsonProperty("videos")]
        public List<VideoGalleryVideoItem> Videos { get; set; }
    }
}
