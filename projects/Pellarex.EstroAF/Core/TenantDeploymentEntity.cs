/*
 * Holds one tenant deployment row: tenant id, active flag, validity end date, license text and the
 * last license write time, with LastLicenseWriteUTC bound to the column LastLicenseWrite.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.EstroAF.Core {
	public class TenantDeploymentEntity : AbstractUpdatableEntity {
		[Column("IDTenant")]
		public int IDTenant { get; set; }
		[Column("IsActive")]
		public Boolean IsActive { get; set; }
		[Column("FineValidita")]
		public DateTime FineValidita { get; set; }
		[Column("License")]
		public string License { get; set; }
		[Column("LastLicenseWrite")]
		public DateTime LastLicenseWriteUTC { get; set; }
    }
}
