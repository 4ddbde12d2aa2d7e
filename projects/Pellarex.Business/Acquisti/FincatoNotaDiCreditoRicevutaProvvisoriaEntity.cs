/*
 * Derives a provisional variant of FincatoNotaDiCreditoRicevutaEntity that fixes its document type
 * at construction and names its own report item for DMS attachments.
 */
using Pellarex.Enum;
using Pellarex.Operativi;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FincatoNotaDiCreditoRicevutaProvvisoriaEntity : FincatoNotaDiCreditoRicevutaEntity
	{
		#region Costruttore
		public FincatoNotaDiCreditoRicevutaProvvisoriaEntity() : base()
		{
            // Set after the base constructor, so this value replaces any TipoDocumento assigned
            // there.
            TipoDocumento = TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria;
		}
		#endregion

		#region Funzioni
		public override DmsReportAttachment DmsReportAttachment()
		{
			// Each call builds a new attachment that links the NoteAccreditoRicevuteProvvisor item
			// to this document through the string form of IdDocumento.
			return new DmsReportAttachment()
			{
				ItemName = "NoteAccreditoRicevuteProvvisor",
				PkLink = IdDocumento.ToString()
			};
		}
		#endregion
	}
}
