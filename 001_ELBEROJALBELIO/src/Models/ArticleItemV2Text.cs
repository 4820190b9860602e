/*
 * Holds the text body of an ArticleItemV2: a description, three link URL and text pairs and a
 * source URL. Its link text keys are spelled link1text to link3text where ArticleItemExText uses
 * txt, so each class matches only its own payload.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class ArticleItemV2Text
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("link1url")]
        public string Link1Url { get; set; }

        [JsonProperty("link1text")]
        public string Link1Text { get; set; }

        [JsonProperty("link2url")]
        public string Link2Url { get; set; }

        [JsonProperty("link2text")]
        public string Link2Text { get; set; }

        [JsonProperty("link3url")]
        public string Link3Url { get; set; }

        [JsonProperty("link3text")]
        public string Link3Text { get; set; }

        [JsonProperty("srcurl")]
        public string OriginalSourceUrl { get; set; }
    }
}
