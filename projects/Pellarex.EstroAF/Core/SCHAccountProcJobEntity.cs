/*
 * Job settings for a scheduled account procedure within a tenant: its type, data source, user,
 * timeout and enabled flag, each tied to a column.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class SCHAccountProcJobEntity : AbstractUpdatableEntity
    {
		[Column("IDTenant")]
		public int IDTenant { get; set; }

		[Column("IDSchAccountProc")]
		public int IDSchAccountProc { get; set; }

		[Column("SchAccountProcType")]
		public SchAccountProcType SchAccountProcType { get; set; }

		[Column("DBSource")]
		public string DBSource { get; set; }

		[Column("UserName")]
		public string UserName { get; set; }

		[Column("TimeOut")]
		public int TimeOut { get; set; }

		[Column("Enabled")]
		public bool Enabled { get; set; }
	}
}
