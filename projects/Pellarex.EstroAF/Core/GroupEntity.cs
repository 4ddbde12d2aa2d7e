/*
 * Holds a group's code, description and locked flag, each bound to the column of the same name.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class GroupEntity
    {
        [Column("CodGroup")]
        public string CodGroup { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Locked")]
        public bool Locked { get; set; }

    }
}
