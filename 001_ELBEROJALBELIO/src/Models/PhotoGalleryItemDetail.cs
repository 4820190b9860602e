/*
 * Holds one photo with its own id and code, the id and code of a parent record, a name, a
 * description and two image URLs. Both image URLs are left out of output while null, and a JSON
 * null leaves them unset; the JsonObject string sets no key.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    [JsonObject("pglri")]
    public class PhotoGalleryItemDetail
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("pid")]
        public Guid ParentId { get; set; }

        [JsonProperty("pcd")]
        public string ParentCode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("ithmb", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageThumbnailUrl { get; set; }

        [JsonProperty("inorm", NullValueHandling = NullValueHandling.Ignore)]
        public string CoverImageUrl { get; set; }
    }
}
