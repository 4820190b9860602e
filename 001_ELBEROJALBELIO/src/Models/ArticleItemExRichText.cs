/*
 * Holds an article's HTML body as a raw string plus its source URL.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemExRichText
    {
        [JsonProperty("srcurl")]
        public string OriginalSourceUrl { get; set; }

        [JsonProperty("html")]
        public string HtmlContent { get; set; }
    }
}
