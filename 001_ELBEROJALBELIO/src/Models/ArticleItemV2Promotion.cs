/*
 * Holds a promotion's description and one link, as a URL and display text, under three JSON keys.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemV2Promotion
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("linkurl")]
        public string LinkUrl { get; set; }

        [JsonProperty("linktxt")]
        public string LinkText { get; set; }
    }
}
