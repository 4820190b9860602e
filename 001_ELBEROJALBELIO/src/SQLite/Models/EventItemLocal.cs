/*
 * SQLite row that caches an event as serialized JSON and keeps its Id, Code and IsMyShow flag as
 * separate columns.
 */
using System;
using SQLite;

namespace ELBERO.JALBELIO.SQLite.Models
{
    public class EventItemLocal
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public string Code { get; set; }

        public bool IsMyShow { get; set; }

        public string EventItemJson { get; set; }
    }
}
