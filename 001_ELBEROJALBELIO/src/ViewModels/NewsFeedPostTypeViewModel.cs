/*
 * Wraps one NewsFeed item and works out, from its article type and, for social posts, its post
 * type, which of three layouts applies.
 */
using ELBERO.JALBELIO.Models;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class NewsFeedPostTypeViewModel
    {
        public NewsFeed NewsFeedItem { get; set; }
        /// <summary>
        /// NotSet and Social types never show as articles; every other type does.
        /// </summary>
        public bool IsArticleVisible
        {
            get { return this.NewsFeedItem.ArticleType != eArticleType.Social && this.NewsFeedItem.ArticleType != eArticleType.NotSet; }
        }

        public bool IsSocialInstagramVisible
        {
            // The && short-circuit reads SocialPostItem only for Social items, so non-social items
            // may leave it null; a Social item must have one.
            get { return this.NewsFeedItem.ArticleType == eArticleType.Social && this.NewsFeedItem.SocialPostItem.Type == ePostType.Instagram; }
        }

        public bool IsSocialTwitterVisible
        {
            // A social post of any other type makes both social flags and the article flag false,
            // so it shows in none of the three layouts.
            get { return this.NewsFeedItem.ArticleType == eArticleType.Social && this.NewsFeedItem.SocialPostItem.Type == ePostType.Twitter; }
        }
    }
}
