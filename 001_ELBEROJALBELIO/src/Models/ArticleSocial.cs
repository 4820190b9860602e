
/*
 * Groups a feed category, an article and a social post in one object.
 */
namespace ELBERO.JALBELIO.Models
{
    public class ArticleSocial
    {
        public eNewsFeedCategory NewsFeedCategory { get; set; }
        public ArticleItemV2 Article { get; set; }
        public SocialPostItem SocialPost { get; set; }
    }
}
