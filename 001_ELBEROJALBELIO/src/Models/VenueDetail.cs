/*
 * Holds a venue's id, name, two address lines, coordinates and two image URLs. Latitude and
 * longitude stay strings, so callers parse them to numbers themselves, and a malformed value
 * passes deserialization unnoticed.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class VenueDetail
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
