/*
 * Holds a notification's title and body with a page value, an optional page id and a video URL; it
 * has no JSON key attributes.
 */
using ELBERO.JALBELIO.Common;
using System;

namespace ELBERO.JALBELIO.Models
{
    public class PushNotificationMessage
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public ePage Page { get; set; }
        public Guid? PageId { get; set; }
        public string VideoUrl { get; set; }
    }
}
