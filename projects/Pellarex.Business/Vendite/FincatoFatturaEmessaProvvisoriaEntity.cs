/*
 * Provisional variant of the issued-invoice form. After the base constructor runs, it sets
 * TipoDocumento to FatturaEmessaProvvisoria. Each DmsReportAttachment call returns a new
 * attachment filed under FattureEmesseProvvisorie, keyed by IdDocumento as text.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoFatturaEmessaProvvisoriaEntity : FincatoFatturaEmessaEntity
	{
		public FincatoFatturaEmessaProvvisoriaEntity() : base()
		{
			base.TipoDocumento = TipologiaDocumento.FatturaEmessaProvvisoria;
		}

		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "FattureEmesseProvvisorie",
				PkLink = base.IdDocumento.ToString()
			};
		}
	}
}
