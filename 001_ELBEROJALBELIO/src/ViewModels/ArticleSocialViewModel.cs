/*
 * Wraps an ArticleSocialItem so a view can bind to visibility flags derived from its ArticleType;
 * ArticleSocialItem must be set before either flag is read, or the getter throws
 * NullReferenceException.
 */
using ELBERO.JALBELIO.Models;
using MvvmHelpers;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.ViewModels
{
    public class ArticleSocialViewModel
    {
        public ArticleSocialItem ArticleSocialItem { get; set; }

        public bool IsInstagramGridVisible
        {
            get
            {
                return ArticleSocialItem.ArticleType == eArticleType.Social;
            }
        }

        public bool IsTwitterGridVisible
        {
            get
            {
                return ArticleSocialItem.ArticleType == eArticleType.Social;
            }
        }
    }
}
