/*
 * Holds status flags, an event sync interval in seconds and a code string read from short JSON
 * keys; a missing key leaves a bool false, the int zero and the string null.
 */
using Newtonsoft.Json;

namespace ELBERO.JALBELIO.Models
{
    public class BaseResponse
    {
        [JsonProperty("dtok")]
        public bool IsDeviceTokenRegistered { get; set; }

        [JsonProperty("verok")]
        public bool IsVersionSupported { get; set; }

        [JsonProperty("logtopelrivan")]
        public bool LogErrorsToPelriVan { get; set; }

        [JsonProperty("syncintsec")]
        public int EventSyncIntervalInSeconds { get; set; }

        [JsonProperty("cc")]
        public string CleanupCode { get; set; }
    }
}
