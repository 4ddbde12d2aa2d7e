/*
 * Builds the list of report files offered as a PDF attachment for a document and, on Ok, either
 * returns the chosen file name or passes it to the attach step. Read copies the parameters into
 * the entity. CreaAllegatiReport then asks the overridable CreateEngineReport and
 * CreateEntityReport for a report engine and entity, and turns the files of its first report
 * source into rows, with the currently selected file first. On Ok, CreaResult rebuilds the report
 * engine and entity from the document type alone and marks the file matching the chosen row. It
 * then returns either the name or what AllegaDocumento returns. The three factory methods return
 * null here, so a derived engine must supply them before the list can be built.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.CRM;
using Pellarex.EstroAF;

using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Trasporti;
using Pellarex.Common;

using Pellarex.Acquisti;
using Pellarex.Anagrafiche;
using Pellarex.Magazzino;
using Pellarex.Vendite;

using Pellarex.Enum;

namespace Pellarex.Operativi
{
    /// <summary> Engine modale per la scelta del report PDF da allegare al documento</summary>
    public class AllegatoPDFEngine : ModalEngineBase
    {
        /// <summary> Costruttore classe engine</summary>
        /// <param name="itemName">Nome elemento che gestisce l'engine</param> 
        protected AllegatoPDFEngine(string itemName) : base(itemName)
        {
        }

        /// <summary> entità</summary>
        protected AllegatoPDFEntity Entity { get { return mEntity as AllegatoPDFEntity; } }


        /// <summary> Azione Ok/Annulla</summary>
        protected override ResultEntity Action(string actionName)
        {
            // Any action other than Ok, such as Annulla, returns this empty result.
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Ok":
                    result = CreaResult();
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary> Legge la entity</summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base read supplies mEntity, and Entity is only a typed view of it, so it must be
            // assigned before the fields below are set.
            mEntity = base.Read(param);

            var paramDocumento = (AllegatoPDFParamEntity)param;

            Entity.TipoDocumento = paramDocumento.TipoDocumento;
            Entity.RestituisciNome = paramDocumento.RestituisciNome;

            // When only the file name is to be returned, the document id, number and date are not
            // copied and stay unset.
            if (!paramDocumento.RestituisciNome)
            {
                Entity.IdDocumento = paramDocumento.IdDocumento;
                // Slashes and backslashes in the number become dashes, e.g. 12/A becomes 12-A and
                // 12\A becomes 12-A.
                Entity.NumeroDocumento = paramDocumento.NumeroDocumento.Replace("/", "-").Replace(@"\", "-");
                Entity.DataDocumento = paramDocumento.DataDocumento;
            }

            // The rows are built after the entity fields are set, from the same parameter object.
            Entity.ListaPeldero = CreaAllegatiReport(paramDocumento);

            return mEntity;
        }

        private ObservableList<RigaLista> CreaAllegatiReport(AllegatoPDFParamEntity parametriAllegato)
        {
            var engineReport = CreateEngineReport(parametriAllegato);
            var entitireport = CreateEntityReport(engineReport);

            return GetListaReport(entitireport);
        }
        /// <summary>
        /// Overridable factory for the report engine; both the row list and the Ok action
        /// dereference what this and CreateEntityReport return.
        /// </summary>
        protected virtual InvioMailBaseReportEngine CreateEngineReport(AllegatoPDFParamEntity parametriAllegato)
        {
            return null;
        }

        protected virtual InvioMailBaseReportEntity CreateEntityReport(InvioMailBaseReportEngine engineReport)
        {
            return null;
        }
        /// <summary>
        /// Overridable step that attaches the chosen file; its result becomes the Ok result
        /// whenever only the name is not requested.
        /// </summary>
        protected virtual ResultEntity AllegaDocumento(InvioMailBaseReportEngine engineReport, InvioMailBaseReportEntity entityReport, string nomeFileSelezionato)
        {
            return null;
        }

        private ObservableList<RigaLista> GetListaReport(InvioMailBaseReportEntity entityReport)
        {
            ObservableList<RigaLista> listaReport = new ObservableList<RigaLista>();

            // Only the first report source is read; its selected file becomes the first row of the
            // list.
            string documentoSelezionato = entityReport.ReportSources[0].Files.SelectedItem.Description;
            var riga = new RigaLista();
            riga.Descrizione = documentoSelezionato;
            listaReport.Add(riga);
            var selezionato = entityReport.ReportSources[0].Files.SelectedItem.Description;
            // Except removes every file with the same description as the selected one, so it is
            // not listed twice; as a set operation it also yields each remaining file once, in
            // source order.
            foreach (var rep in entityReport.ReportSources[0].Files.Except(entityReport.ReportSources[0].Files.Where(a => a.Description == selezionato)))
            {
                listaReport.Add(new RigaLista { Descrizione = rep.Description });
            }
            return listaReport;
        }



        /// <summary> Crea il result con i documenti selezionati</summary>
        private ResultEntity CreaResult()
        {
            // Only the document type is copied into the new parameters, so the report engine is
            // rebuilt from the type, not from the document id read earlier.
            AllegatoPDFParamEntity paramDocumento = new AllegatoPDFParamEntity();
            paramDocumento.TipoDocumento = Entity.TipoDocumento;

            var engineReport = CreateEngineReport(paramDocumento);
            var entitireport = CreateEntityReport(engineReport); ;


            string nomeFileSelezionato = Entity.RigaSelezionata.Descrizione;
            // This uses the report entity's selected source, while the list was built from the
            // first source; when no file has the chosen description, FirstOrDefault leaves the
            // selection at its default value.
            entitireport.ReportSources.SelectedItem.Files.SelectedItem = entitireport.ReportSources.SelectedItem.Files.FirstOrDefault(a => a.Description == nomeFileSelezionato);

            // With RestituisciNome the name is returned under the key NomeFileSelezionato and
            // nothing is attached.
            if (Entity.RestituisciNome)
            {
                ResultEntity result = new ResultEntity();
                result.Data.Add("NomeFileSelezionato", nomeFileSelezionato);
                return result;
            }
            return AllegaDocumento(engineReport, entitireport, nomeFileSelezionato);
        }

        protected  string GetNomeItem()
        {
            // Only FatturaDiVenditaClientePA and Credito map to an item name; every other type
            // gives an empty string.
            switch (Entity.TipoDocumento)
            {
                case Enum.TipologiaDocumento.FatturaDiVenditaClientePA:
                    return "FattureEmesse";
                case Enum.TipologiaDocumento.Credito:
                    return "NoteAccreditoEmesse";

                default:
                    return string.Empty;
            }
            
        }


    }
}
