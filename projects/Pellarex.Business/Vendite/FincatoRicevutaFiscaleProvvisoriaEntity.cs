/*
 * Provisional variant of the receipt form. After base construction, it sets TipoDocumento to
 * RicevutaFiscaleProvvisoria. Each DmsReportAttachment call returns a new attachment under
 * RicevuteFiscaliProvvisorie, keyed by IdDocumento as text.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoRicevutaFiscaleProvvisoriaEntity : FincatoRicevutaFiscaleEntity
	{
		public FincatoRicevutaFiscaleProvvisoriaEntity() : base()
		{
			base.TipoDocumento = TipologiaDocumento.RicevutaFiscaleProvvisoria;
		}

		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "RicevuteFiscaliProvvisorie",
				PkLink = base.IdDocumento.ToString(),
			};
		}
	}
}
