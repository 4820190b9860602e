/*
 * SQLite row that records one page view: the application session, the entity's optional Id, its
 * type and code, and the creation time.
 */
using ELBERO.JALBELIO.Common;
using SQLite;
using System;

namespace ELBERO.JALBELIO.SQLite.Models
{
    public class ViewLogLocal
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        public Guid ApplicationSessionId { get; set; }

        public Guid? EntityId { get; set; }

        public ePage EntityType { get; set; }

        public string EntityCode { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
