/*
 * Holds one video: id, code, name, description, optional author, date, URL and two image URLs. Its
 * description key is descr, not the desc used by the other models, and a null author is left out
 * of output and left unset on input.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    [JsonObject("vglvi")]
    public class VideoGalleryVideoItem
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("descr")]
        public string Description { get; set; }

        [JsonProperty("auth", NullValueHandling = NullValueHandling.Ignore)]
        public string Author { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("ithmb")]
        public string CoverImageThumbnailUrl { get; set; }

        [JsonProperty("inorm")]
        public string CoverImageUrl { get; set; }
    }
}
