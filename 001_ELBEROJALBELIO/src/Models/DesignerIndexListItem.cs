/*
 * Holds one designer list entry, id, name, description and thumbnail URL, under short JSON keys;
 * the JsonObject string sets no key.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    [JsonObject("dli")]
    public class DesignerIndexListItem
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("ithmb")]
        public string CoverImageThumbnailUrl { get; set; }
    }
}
