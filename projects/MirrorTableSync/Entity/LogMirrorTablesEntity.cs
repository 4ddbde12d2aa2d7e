/*
 * Maps one row of LogMirrorTables: the tenant, the master/slave pair and the failure text.
 */
using Pellarex.EstroAF;

using System;

namespace MirrorTableSync.Entity
{
	public class LogMirrorTablesEntity : AbstractUpdatableEntity
	{
		[Column("ID")]
		public int ID { get; set; }
		[Column("IDTenant")]
		public int IDTenant { get; set; }
		[Column("DBSourceMaster")]
		public string DBSourceMaster { get; set; }
		[Column("DBSourceSlave")]
		public string DBSourceSlave { get; set; }
		/// <summary>
		/// The 14-day cleanup in the log engine compares against this column.
		/// </summary>
		[Column("ErrorDate")]
		public DateTime ErrorDate { get; set; }
		[Column("ErrorMessage")]
		public string ErrorMessage { get; set; }
		[Column("SysRelease")]
		public string SysRelease { get; set; }
	}
}
