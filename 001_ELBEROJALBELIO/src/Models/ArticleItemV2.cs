/*
 * Combines an article's common fields with optional nested bodies, text, rich text or media, plus
 * an embedded social post, all under short JSON keys. The rich text and media parts reuse the
 * ArticleItemEx classes, while the text part uses ArticleItemV2Text and its own key spellings.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemV2
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("articletype")]
        public eArticleType ArticleType { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("inorm")]
        public string CoverImageUrl { get; set; }

        [JsonProperty("createdon")]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("auth", NullValueHandling = NullValueHandling.Ignore)]
        public string Author { get; set; }

        [JsonProperty("srcurl")]
        public string OriginalSourceUrl { get; set; }

        [JsonProperty("text")]
        public ArticleItemV2Text ArticleItemV2Text { get; set; }

        [JsonProperty("richtext")]
        public ArticleItemExRichText ArticleItemV2RichText { get; set; }

        [JsonProperty("media")]
        public ArticleItemExMedia ArticleItemV2Media { get; set; }

        /// <summary>
        /// Kept as a raw JSON string rather than an object, so its contents reach callers unparsed
        /// and must be deserialized separately.
        /// </summary>
        [JsonProperty("detailsjson")]
        public string DetailsJson { get; set; }

        [JsonProperty("socialpost")]
        public SocialPostItem SocialPostItem { get; set; }
    }
}
