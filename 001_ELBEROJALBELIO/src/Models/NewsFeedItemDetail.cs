/*
 * Adds three optional asset image URLs to the keys inherited from NewsFeed; each is dropped from
 * output while null, and a JSON null leaves it unset.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class NewsFeedItemDetail : NewsFeed
    {
        [JsonProperty("a1iurl", NullValueHandling = NullValueHandling.Ignore)]
        public string Asset1ImageUrl { get; set; }

        [JsonProperty("a2iurl", NullValueHandling = NullValueHandling.Ignore)]
        public string Asset2ImageUrl { get; set; }

        [JsonProperty("a3iurl", NullValueHandling = NullValueHandling.Ignore)]
        public string Asset3ImageUrl { get; set; }
    }
}
