/*
 * Describes one article in the JSON form Newtonsoft reads and writes, each property bound to a
 * short wire key by its JsonProperty attribute, so renaming a C# property leaves the format alone
 * while editing a key string breaks matching with existing payloads. Its three links are flat URL
 * and text pairs.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItem
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("link1url")]
        public string Link1Url { get; set; }

        [JsonProperty("link1txt")]
        public string Link1Text { get; set; }

        [JsonProperty("link2url")]
        public string Link2Url { get; set; }

        [JsonProperty("link2txt")]
        public string Link2Text { get; set; }

        [JsonProperty("link3url")]
        public string Link3Url { get; set; }

        [JsonProperty("link3txt")]
        public string Link3Text { get; set; }

        /// <summary>
        /// A null author is left out when serializing, and a JSON null leaves the property unset.
        /// </summary>
        [JsonProperty("auth", NullValueHandling = NullValueHandling.Ignore)]
        public string Author { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("inorm")]
        public string CoverImageUrl { get; set; }

        [JsonProperty("srcurl")]
        public string OriginalSourceUrl { get; set; }

        [JsonProperty("createdon")]
        public DateTime CreatedOn { get; set; }
    }
}
