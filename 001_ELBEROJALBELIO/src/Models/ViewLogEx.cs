/*
 * Like ViewLog, but typed by ePage instead of eEntityType under the same etp key, with a nullable
 * entity id and an added entity code, so an entry can carry a code without an id.
 */
using ELBERO.JALBELIO.Common;
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class ViewLogEx
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("sid")]
        public Guid ApplicationSessionId { get; set; }

        [JsonProperty("eid")]
        public Guid? EntityId { get; set; }

        [JsonProperty("etp")]
        public ePage EntityType { get; set; }

        [JsonProperty("ecd")]
        public string EntityCode { get; set; }

        [JsonProperty("edt")]
        public DateTime CreatedOn { get; set; }
    }
}
