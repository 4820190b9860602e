/*
 * Holds a media source URL, read from the srcurl key.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemExMedia
    {
        [JsonProperty("srcurl")]
        public string MediaSourceUrl { get; set; }
    }
}
