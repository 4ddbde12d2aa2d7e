namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.Operativi;
    using EstroAF;
    using EstroAF.Core;
    using EstroAF.Engines;
    using System.Linq;

    /// <summary>
    /// Classe Motore per la stampa del PDF del fincato di acquisto
    /// </summary>
    public class AllegatoPDFEngineAcquisti : AllegatoPDFEngine
    {
        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AllegatoPDFEngineAcquisti"/> class.
        /// </summary>
        /// <param name="itemName"> Nome Item associato al Engine </param>
        protected AllegatoPDFEngineAcquisti(string itemName) : base(itemName)
        {
        }

        #endregion Protected Constructors

        #region Protected Methods

        /// <summary>
        /// The layout name is derived from the document type, so each purchase type renders with
        /// its own form.
        /// </summary>
        protected override InvioMailBaseReportEngine CreateEngineReport(AllegatoPDFParamEntity parametriAllegato)
        {
            return this.CreateEngine<FincatoDocumentoAcquistoEngine>(UtilityGestionale.GetNomeFincato(parametriAllegato.TipoDocumento));
        }

        protected override InvioMailBaseReportEntity CreateEntityReport(InvioMailBaseReportEngine engineReport)
        {
            // An empty parameter entity is passed; the document to print is set later in
            // AllegaDocumento.
            return (FincatoDocumentoAcquistoEntity)engineReport.ExecuteRead(new GenericParamEntity());
        }

        /// <summary>
        /// Metodo utilizzato per associare il documento generato per l'engine
        /// </summary>
        /// <param name="engineReport">Engine da utilizzare</param>
        /// <param name="entityReport">Entity da utilizzare</param>
        /// <param name="nomeFileSelezionato">Nome del file da associare</param>
        /// <returns>ResultEntity</returns>
        protected override ResultEntity AllegaDocumento(InvioMailBaseReportEngine engineReport, InvioMailBaseReportEntity entityReport, string nomeFileSelezionato)
        {
            DMSEngine dmsEngine = new DMSEngine();
            // FirstOrDefault leaves the selected file null when no file's Description matches
            // nomeFileSelezionato.
            entityReport.ReportSources.SelectedItem.Files.SelectedItem = ((FincatoDocumentoAcquistoEntity)entityReport).ReportSources.SelectedItem.Files.Where(a => a.Description == nomeFileSelezionato).FirstOrDefault();
            ((FincatoDocumentoOperativoEntity)entityReport).IdDocumento = Entity.IdDocumento;
            ((FincatoDocumentoOperativoEntity)entityReport).DaDataDocumento = DBHelper.NullDateValue;
            ((FincatoDocumentoOperativoEntity)entityReport).ADataDocumento = DBHelper.NullDateValue;
            // The date bounds are set to the null date value before rendering, so IdDocumento is
            // the value that identifies the document.
            BinaryResultEntity wordGenerato = engineReport.Execute(entityReport, ReportOuputType.MsWord);

            // The name has the form description + " N." + number + " del dd-MM-yyyy.pdf", e.g.
            // "... N.15 del ..." with the day first.
            var nomeFileDmsPDF = UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true) + " N." + Entity.NumeroDocumento + " del " + Entity.DataDocumento.ToString("dd-MM-yyyy") + ".pdf";
            // The attachment is stored on the card identified by this item name and IdDocumento.
            return dmsEngine.SaveCardAttachment(GetNomeItem(), ((FincatoDocumentoOperativoEntity)entityReport).IdDocumento.ToString(), nomeFileDmsPDF, wordGenerato.Bytes, true, FeAttachmentType.NotSet);
        }

        #endregion Protected Methods
    }
}
