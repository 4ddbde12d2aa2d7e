/*
 * Lists the print-layout descriptions available for a document type, for choosing the PDF to
 * attach. CreateEDI casts the request to AllegatoPDFParamEntity, and LeggiPeldero runs the
 * family's print engine to get its report entity. GetListaReport turns the first report source's
 * files into descriptions, with the selected one first.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Operativi
{
    public partial class ListaPelderoEdiProvider : EntityDataInfoProviderBase
    {
        protected ListaPelderoResult mEntityInstance;

        private ListaPelderoResult CreateEntityInstance() => new ListaPelderoResult();

        protected override System.Type GetEDIType(string EDIName) => typeof(ListaPelderoResult);

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mEntityInstance = CreateEntityInstance();
            AllegatoPDFParamEntity entity = (AllegatoPDFParamEntity)EDIParam;

            mEntityInstance = LeggiPeldero(entity);
            return mEntityInstance;
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// The print layouts of the document type, as the attach-PDF engines read them: the
        /// document print engine of its family (purchase documents for CicloPassivo, sales
        /// documents otherwise), named after the document type, reads its report entity, whose
        /// files GetListaReport lists.
        /// </summary>
        private ListaPelderoResult LeggiPeldero(AllegatoPDFParamEntity entity)
        {
            string nomeFincato = UtilityGestionale.GetNomeFincato(entity.TipoDocumento);
            InvioMailBaseReportEngine engineReport;
            if (entity.TipoFamigliaDocumento == Enum.TipoFamigliaDocumento.CicloPassivo)
                engineReport = CreateEngine<Acquisti.FincatoDocumentoAcquistoEngine>(nomeFincato);
            else
                engineReport = CreateEngine<Vendite.FincatoDocumentoVenditaEngine>(nomeFincato);

            return GetListaReport((InvioMailBaseReportEntity)engineReport.ExecuteRead(new GenericParamEntity()));
        }

        /// <summary>
        /// Requires at least one report source and a selected file in the first one; only
        /// ReportSources[0] is read.
        /// </summary>
        private ListaPelderoResult GetListaReport(InvioMailBaseReportEntity entityReport)
        {
            var selezionato = entityReport.ReportSources[0].Files.SelectedItem.Description;

            List<string> list = new List<string>();
            var stringaAllegato = entityReport.ReportSources[0].Files.SelectedItem.Description;
            list.Add(stringaAllegato);

            // The remaining files follow in their own order, leaving out every file with the
            // selected description; for example, files A, B, C with B selected give B, A, C.
            // Except yields distinct items, so a file object present twice is listed once.
            foreach (var item in entityReport.ReportSources[0].Files.Except(entityReport.ReportSources[0].Files.Where(a => a.Description == selezionato)))
                list.Add(item.Description);
            return new ListaPelderoResult { Descrizione = list };
        }
    }
}
