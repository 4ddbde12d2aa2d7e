/*
 * Record of a process run for a scheduled account procedure: tenant, server, process id and start
 * date tied to columns, plus a State with no Column attribute.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class SCHAccountProcPids : IUpdatableEntity
    {
		[Column("IDSchAccountProcPids")]
		public int IDSchAccountProcPids { get; set; }

		[Column("IDSchAccountProc")]
		public int IDSchAccountProc { get; set; }

		[Column("IDTenant")]
		public int IDTenant { get; set; }

		[Column("Server")]
		public string Server { get; set; }

		[Column("PID")]
		public int PID { get; set; }

		[Column("StartDate")]
		public DateTime StartDate { get; set; }

		public EntityState State { get; set; }
	}
}
