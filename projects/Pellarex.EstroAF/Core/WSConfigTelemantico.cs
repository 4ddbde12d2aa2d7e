/*
 * Describes one tenant's configured web service: its name and description, numeric type and result
 * type codes, config-DB and enabled flags, and a CodeQN string.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class WSConfigTelemantico : IUpdatableEntity
    {
        [Column("IDTenant")]
        public int IDTenant { get; set; }

        [Column("Name")]
        public string Name { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        /// <summary>
        /// WSType and ResultType are stored as short values.
        /// </summary>
        [Column("WSType")]
        public short WSType { get; set; }

        [Column("IsConfigDB")]
        public bool IsConfigDB { get; set; }

        [Column("Enabled")]
        public bool Enabled { get; set; }

        [Column("ResultType")]
        public short ResultType { get; set; }

        [Column("CodeQN")]
        public string CodeQN { get; set; }

        /// <summary>
        /// State has no Column attribute and is not read from the database.
        /// </summary>
        public EntityState State { get; set; }
    }
}
