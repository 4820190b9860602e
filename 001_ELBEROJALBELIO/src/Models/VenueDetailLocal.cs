/*
 * Mirrors VenueDetail key for key and type for type, so the same JSON reads into either class, yet
 * as a separate type one cannot stand where the other is expected. Coordinates are strings here as
 * well.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class VenueDetailLocal
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("line1")]
        public string Line1 { get; set; }

        [JsonProperty("line2")]
        public string Line2 { get; set; }

        [JsonProperty("lat")]
        public string Latitude { get; set; }

        [JsonProperty("lon")]
        public string Longitude { get; set; }

        [JsonProperty("ithmb")]
        public string CoverImageThumbnailUrl { get; set; }

        [JsonProperty("inorm")]
        public string CoverImageUrl { get; set; }
    }
}
