/*
 * Holds a video gallery's id, code, name and date with its videos; a missing videos key leaves the
 * list null, and the JsonObject string sets no key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ELBERO.JALBELIO.Models
{
    [JsonObject("vgli")]
    public class VideoGalleryItem
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("videos")]
        public List<VideoGalleryVideoItem> Videos { get; set; }
    }
}
