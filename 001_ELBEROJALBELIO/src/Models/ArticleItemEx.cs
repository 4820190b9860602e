/*
 * Holds an article whose body may come as text with links, as HTML or as a media source, each in a
 * nested object under its own key beside the shared id, type, title and cover fields. An absent
 * nested key leaves its property null, so each needs a null check before use.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemEx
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

        [JsonProperty("text")]
        public ArticleItemExText ArticleItemExText { get; set; }

        [JsonProperty("richtext")]
        public ArticleItemExRichText ArticleItemExRichText { get; set; }

        [JsonProperty("media")]
        public ArticleItemExMedia ArticleItemExMedia { get; set; }
    }
}
