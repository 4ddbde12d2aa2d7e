/*
 * Describes one OData feed: its name, its SQL text, its last update time, its primary key column
 * and four flags. Each property maps to a column of the same name through its Column attribute.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class ODataFeedConfig
    {
        [Column("FeedName")]
        public String FeedName { get; set; }

        [Column("Sql")]
        public string Sql { get; set; }

        [Column("LastUpdate")]
        public DateTime LastUpdate { get; set; }

        [Column("Enabled")]
        public Boolean Enabled { get; set; }

        [Column("IsCustom")]
        public Boolean IsCustom { get; set; }

        [Column("PrimaryKeyColumn")]
        public string PrimaryKeyColumn { get; set; }

        [Column("Override")]
        public Boolean Override { get; set; }

        [Column("Standard")]
        public bool Standard { get; set; }
    }
}
