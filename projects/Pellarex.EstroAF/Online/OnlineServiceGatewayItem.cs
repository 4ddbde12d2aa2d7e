/*
 * Maps one row of the OnlineServiceGateways table: the gateway PID started on a host for an
 * activation, tenant and online ID. State is not mapped to a column and tells ExecuteUpdate
 * whether to add or delete the row.
 */
using System;

namespace Pellarex.EstroAF.Online
{
    public class OnlineServiceGatewayItem : IUpdatableEntity
    {
        [Column("IDGateway")]
        public int IDGateway { get; set; }

        [Column("IDAttivazione")]
        public int IDAttivazione { get; set; }

        [Column("IDTenant")]
        public int IDTenant { get; set; }

        [Column("IDOnline")]
        public int IDOnline { get; set; }

        [Column("Server")]
        public string Server { get; set; }

        [Column("PID")]
        public int PID { get; set; }

        [Column("StartDate")]
        public DateTime StartDate { get; set; }

        public EntityState State { get; set; }
    }
}
