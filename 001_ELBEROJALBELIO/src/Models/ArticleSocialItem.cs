/*
 * Holds an article with its like state for display, deriving from the MvvmHelpers ObservableObject
 * so bound views can observe it. Only the like button colour raises change notifications; every
 * other property is a plain auto-property.
 */
using MvvmHelpers;
using System;

using Xamarin.Forms;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleSocialItem : ObservableObject
    {
        // This is the Article item
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public DateTime CreatedOn { get; set; }
        public eArticleType ArticleType { get; set; }

        public bool IsLike { get; set; }
        public double LikesCount { get; set; }
        public string HashTagName { get; set; }

        /// <summary>
        /// Built on each read from LikesCount, so 3 gives "3 likes"; setting LikesCount raises no
        /// notice for this value.
        /// </summary>
        public String NumberOfLikes { get { return LikesCount + " likes"; } }

        private Color likeButtonColor;
        public Color LikeButtonColor
        {
            get
            {
                return this.likeButtonColor;
            } 
            set
            {
                SetProperty(ref likeButtonColor, value);
            }

        }
    }
}
