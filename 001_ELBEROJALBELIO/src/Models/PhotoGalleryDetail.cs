/*
 * Holds a photo gallery with its cover images, a photo count, a past collection flag and its
 * photos, each under a short JSON key. PhotosCount comes from its own key and is not derived from
 * Photos, so the two can differ, for example a count of 40 beside an empty list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ELBERO.JALBELIO.Models
{
    [JsonObject("pglr")]
    public class PhotoGalleryDetail
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("ithmb", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageThumbnailUrl { get; set; }

        [JsonProperty("inorm", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageUrl { get; set; }

        [JsonProperty("pcnt")]
        public int PhotosCount { get; set; }

        [JsonProperty("past")]
        public bool IsPastCollection { get; set; }

        /// <summary>
        /// A missing photos key leaves this null.
        /// </summary>
        [JsonProperty("photos")]
        public List<PhotoGalleryItemDetail> Photos { get; set; }
    }
}
