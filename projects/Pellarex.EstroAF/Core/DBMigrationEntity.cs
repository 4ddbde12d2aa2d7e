/*
 * Pairs a numeric migration ID with the SQL text held in the Sql column.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class DBMigrationEntity
    {
        [Column("ID")]
        public int ID { get; set; }

        [Column("Sql")]
        public string Sql { get; set; }

    }

}
