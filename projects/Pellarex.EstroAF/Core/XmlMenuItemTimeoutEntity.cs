/*
 * Updatable entity that maps a per-item command timeout row. It holds the deployment id, the item,
 * the Standard and SDP flags, and CommandTimeout as an Int32.
 */
using System;
using System.Data.SqlClient;

namespace Pellarex.EstroAF.Core
{
    public class XmlMenuItemTimeoutEntity : AbstractUpdatableEntity
    {
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("Standard")]
        public Boolean Standard { get; set; }

        [Column("CommandTimeout")]
        public Int32 CommandTimeout { get; set; }

        [Column("SDP")]
        public Boolean SDP { get; set; }

    }
}
