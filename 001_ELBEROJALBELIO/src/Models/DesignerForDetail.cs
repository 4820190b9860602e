/*
 * Holds a designer's cover image, website and four profile links plus gallery and video counts.
 * The string given to JsonObject sets only the container id; the wire keys come from each
 * JsonProperty, and missing counts read as zero.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    [JsonObject("d4d")]
    public class DesignerForDetail
    {
        [JsonProperty("inorm")]
        public string CoverImageUrl { get; set; }

        [JsonProperty("web")]
        public string ProfileWebsite { get; set; }

        [JsonProperty("fb")]
        public string ProfileFacebook { get; set; }

        [JsonProperty("tw")]
        public string ProfileTwitter { get; set; }

        [JsonProperty("pint")]
        public string ProfilePinterest { get; set; }

        [JsonProperty("tmbl")]
        public string ProfileTumblr { get; set; }

        [JsonProperty("gcnt")]
        public int GalleryCount { get; set; }

        [JsonProperty("vcnt")]
        public int VideosCount { get; set; }
    }
}
