/*
 * Provisional variant of the issued credit-note form. After the base constructor runs, it sets
 * TipoDocumento to NotaDiCreditoEmessaProvvisoria. Each DmsReportAttachment call returns a new
 * attachment under NoteAccreditoEmesseProvvisorie, keyed by IdDocumento as text.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoNotaDiCreditoEmessaProvvisoriaEntity : FincatoNotaDiCreditoEmessaEntity
	{
		public FincatoNotaDiCreditoEmessaProvvisoriaEntity() : base()
		{
			base.TipoDocumento = TipologiaDocumento.NotaDiCreditoEmessaProvvisoria;
		}

		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "NoteAccreditoEmesseProvvisorie",
				PkLink = base.IdDocumento.ToString()
			};
		}
	}
}
