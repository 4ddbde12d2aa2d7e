/*
 * Renders a sales document to PDF and stores it as an attachment of the current card. The three
 * overrides are linked through their parameters. CreateEngineReport picks the report engine from
 * the document type, and CreateEntityReport reads that engine's report entity. AllegaDocumento
 * chooses a layout file, narrows the report to one document, runs it as PDF and saves the bytes
 * through DMSEngine.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System.Linq;

namespace Pellarex.Vendite
{
    public class AllegatoPDFEngineVendite: AllegatoPDFEngine
    {
        protected AllegatoPDFEngineVendite(string itemName) : base(itemName) { }

		protected override InvioMailBaseReportEngine CreateEngineReport(AllegatoPDFParamEntity parametriAllegato)
		{
			// The engine name comes from the document type, so each type of sales document gets
			// its own layout engine.
			return CreateEngine<FincatoDocumentoVenditaEngine>(UtilityGestionale.GetNomeFincato((Enum.TipologiaDocumento)parametriAllegato.TipoDocumento));
		}

		protected override InvioMailBaseReportEntity CreateEntityReport(InvioMailBaseReportEngine engineReport)
		{
			return (FincatoDocumentiVenditaEntity)engineReport.ExecuteRead(new GenericParamEntity());
		}

		protected override ResultEntity AllegaDocumento(InvioMailBaseReportEngine engineReport ,InvioMailBaseReportEntity entityReport, string nomeFileSelezionato)
		{
			DMSEngine dMSEngine = new DMSEngine();

			// Takes the first layout file whose Description equals the chosen name; when no file
			// matches, the selection becomes null.
			entityReport.ReportSources.SelectedItem.Files.SelectedItem = ((FincatoDocumentiVenditaEntity)entityReport)
				.ReportSources
				.SelectedItem
				.Files
				.FirstOrDefault(a => a.Description == nomeFileSelezionato);

			((FincatoDocumentiVenditaEntity)entityReport).IdDocumento = Entity.IdDocumento;
			((FincatoDocumentiVenditaEntity)entityReport).DaDataDocumento = DBHelper.NullDateValue;
			((FincatoDocumentiVenditaEntity)entityReport).ADataDocumento = DBHelper.NullDateValue;

			// Runs only after the report entity has been pointed at this card's document, with
			// both date bounds set to the null date.
			BinaryResultEntity binaryResult = engineReport.Execute(entityReport, ReportOuputType.PdfFormat) as BinaryResultEntity;
			// The name reads like "<type description> N.15 del " followed by the date as
			// day-month-year separated by dashes, then ".pdf".
			string nomeFile = $"{UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true)} N.{Entity.NumeroDocumento} del {Entity.DataDocumento.ToString("dd-MM-yyyy")}.pdf";
            // The attachment is filed under this item's name and keyed by the document id in text
            // form.
            return dMSEngine.SaveCardAttachment(GetNomeItem(), ((FincatoDocumentiVenditaEntity)entityReport).IdDocumento.ToString(), nomeFile, binaryResult.Bytes, true, EstroAF.Core.FeAttachmentType.NotSet);

        }
	}
}
