/*
 * Adds three optional asset image URLs to the inherited article keys; each is dropped from
 * serialized output while null, and a JSON null leaves it unset.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemDetail : ArticleItem
    {
        [JsonProperty("a1iurl", NullValueHandling = NullValueHandling.Ignore)]
        public string Asset1ImageUrl { get; set; }

        [JsonProperty("a2iurl", NullValueHandling = NullValueHandling.Ignore)]
        public string Asset2ImageUrl { get; set; }

        [JsonProperty("a3iurl", NullValueHandling = NullValueHandling.Ignore)]
        public string Asset3ImageUrl { get; set; }
    }
}
