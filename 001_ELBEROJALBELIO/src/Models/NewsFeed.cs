using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    /// <summary>
    /// One item of the news feed: an article of any ArticleType, a social post or a promotion.
    /// </summary>
    public class NewsFeed : ArticleItemV2
    {
        [JsonProperty("promotion")]
        public ArticleItemV2Promotion ArticleItemV2Promotion { get; set; }
    }
}
