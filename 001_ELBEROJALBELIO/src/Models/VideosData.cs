/*
 * Bundles a live feed URL and its visibility flag with the list of video galleries; a missing list
 * key leaves it null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ELBERO.JALBELIO.Models
{
    public class VideosData
    {
        [JsonProperty("lfurl")]
        public string LiveFeedUrl { get; set; }

        [JsonProperty("lfvis")]
        public bool IsVisible { get; set; }

        [JsonProperty("vgalleries")]
        public List<VideoGalleryItem> VideoGalleries { get; set; }
    }
}
