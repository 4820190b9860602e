/*
 * Holds the text variant of an article: three link URL and text pairs and a source URL. Its link
 * text keys end in txt, unlike the text-ending keys of ArticleItemV2Text, so a payload written for
 * one class leaves the other's link texts null.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemExText
    {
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

        [JsonProperty("srcurl")]
        public string OriginalSourceUrl { get; set; }
    }
}
