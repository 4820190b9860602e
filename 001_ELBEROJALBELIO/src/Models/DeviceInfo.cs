/*
 * Describes the running app and device as a JSON payload: session id, two tokens, version,
 * operating system and its type, user, country, language, time zone and an emulator flag, each
 * under a short key. No property ignores nulls, so every value is written as set, nulls included.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class DeviceInfo
    {
        [JsonProperty("sid")]
        public Guid ApplicationSessionId { get; set; }

        [JsonProperty("tk")]
        public string DeviceToken { get; set; }

        [JsonProperty("ver")]
        public string ApplicationVersion { get; set; }

        [JsonProperty("os")]
        public string ApplicationOs { get; set; }

        [JsonProperty("ost")]
        public eApplicationType ApplicationOsType { get; set; }

        [JsonProperty("nt")]
        public string NotificationToken { get; set; }

        [JsonProperty("usr")]
        public string UserName { get; set; }

        [JsonProperty("co")]
        public string Country { get; set; }

        [JsonProperty("lg")]
        public string Language { get; set; }

        [JsonProperty("tz")]
        public string TimeZone { get; set; }

        [JsonProperty("em")]
        public bool IsEmulator { get; set; }
    }
}
