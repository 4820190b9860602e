/*
 * Describes one social post: a Guid id and a string post id, message, thumbnail and original URLs,
 * post type, creation time, a poster name and the social account's name, user name and avatar. Its
 * keys are spelled out in lower case, and none ignores nulls.
 */
using Newtonsoft.Json;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class SocialPostItem
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("postid")]
        public string PostId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("thumbnailurl")]
        public string ThumbnailUrl { get; set; }

        [JsonProperty("originalposturl")]
        public string OriginalPostUrl { get; set; }

        [JsonProperty("type")]
        public ePostType Type { get; set; }

        [JsonProperty("createdtime")]
        public DateTime CreatedTime { get; set; }

        [JsonProperty("postedbyname")]
        public string PostedByName { get; set; }

        [JsonProperty("socialpostername")]
        public string SocialPosterName { get; set; }

        [JsonProperty("socialusrnm")]
        public string SocialUserName { get; set; }

        [JsonProperty("socialposteravatarurl")]
        public string SocialPosterAvatarUrl { get; set; }
    }
}
