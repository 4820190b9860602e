/*
 * SQLite table row, keyed by Guid, that holds a last-update time and a first-sync flag.
 */
using System;
using SQLite;

namespace ELBERO.JALBELIO.SQLite.Models
{
    public class DataSyncDetails
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public DateTime LastUpdateDateTime { get; set; }

        public bool IsSyncFirstTime { get; set; }
    }
}
