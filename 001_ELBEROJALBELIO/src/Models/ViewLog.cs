/*
 * Holds one view log entry: its id, the app session id, an entity type and id, and a timestamp,
 * under short keys that ViewLogEx reuses for its matching fields.
 */
using ELBERO.JALBELIO.Common;
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class ViewLog
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("sid")]
        public Guid ApplicationSessionId { get; set; }

        [JsonProperty("etp")]
        public eEntityType EntityType { get; set; }

        [JsonProperty("eid")]
        public Guid EntityId { get; set; }

        /// <summary>
        /// DateTime goes out with whatever Kind it holds.
        /// </summary>
        [JsonProperty("edt")]
        public DateTime CreatedOn { get; set; }
    }
}
