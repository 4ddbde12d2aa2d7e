/*
 * Builds or reads an Excel workbook for a yearly budget from a modal dialog: Read copies the
 * operation type, budget id, description and fiscal year code from the parameter entity into
 * Entity, and on "Ok" EseguiOperazione picks export or import from that operation type. Export
 * reads rows from the BDGExportBudget stored procedure, writes a header row and then one sheet row
 * per record through paired AddIntestazione* and Set* helpers that share a column cursor passed by
 * ref, saves a temp xlsx and returns it serialized. Import picks a schema name from the analytic
 * view setting and hands the uploaded bytes to an import data layer, returning the parsed rows
 * with any messages. The mSimbolo field carries the currency prefix from the export setup into
 * every amount cell written afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using OfficeOpenXml;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Exports the yearly budget to an xlsx sheet, or imports one. Both directions key off
    /// TipoVisualizzazioneAnalitica: it picks the export columns and the import schema name.
    /// </summary>
    public class SelezioneFileBudgetEconomicoEngine : ModalEngineBase
    {
        #region Constructors

        /// <summary>
        /// Currency symbol prefixed to amount formats. It is empty while headers are written and
        /// set before data rows.
        /// </summary>
        private string mSimbolo = string.Empty;

        /// <summary>
        /// Protected, so outside code cannot create the engine with new; the item name is only
        /// passed on to the base engine.
        /// </summary>
        protected SelezioneFileBudgetEconomicoEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Helpers

        protected SelezioneFileBudgetEconomicoEntity Entity
        {
            // A hard cast of the shared mEntity field: if it holds another entity type this throws
            // InvalidCastException instead of returning null as an as cast would.
            get { return (SelezioneFileBudgetEconomicoEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base builds the entity first, and the fields below are set on that instance, so
            // this assignment must come before any use of Entity.
            mEntity = base.Read(param);

            var filtric = param as SelezioneFileBudgetEconomicoParamEntity;

            // When param is not the budget parameter type, the as cast gives null and these fields
            // keep whatever the base Read left, so TipoOperazione stays at that value.
            if (filtric != null)
            {
                Entity.TipoOperazione = filtric.TipoOperazione;
                Entity.IdBudget = filtric.IdBudget;
                Entity.Descrizione = filtric.Descrizione;
                Entity.CodEsercizio = filtric.CodEsercizio;
            }

            return mEntity;
        }

        /// <summary>
        /// Only "Ok" does any work. Any other action returns null, and the base action is not
        /// called.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;

            if (actionName == "Ok")
            {
                result = EseguiOperazione();
            }

            return result;
        }


        #endregion Helpers

        #region Eseguo Operazioni

        private ResultEntity EseguiOperazione()
        {
            ResultEntity result = new ResultEntity();

            // Every TipoOperazione other than EsportazioneXLS is treated as an import.
            if (Entity.TipoOperazione == TipoOperazioneBudgetCdc.Esportazione)
            {
                result = EsportaBudget();
            }
            else
            {
                result = ImportaBudget();
            }
            
            return result;
        }

        private ResultEntity EsportaBudget()
        {
            ResultEntity result = new ResultEntity();

            DataDB db = DataDBFactory.DBCreate();

            // The stored procedure parameters come from the entity's "Filter" parameter set, and
            // the result is read straight into a list of export rows, one sheet row per record.
            var sqlparameters = Entity.GetDataParameters("Filter");
            var esportazioneBudget = db.ExecuteStoredProc<List<RigaBudgetEconomicoBudget>>("BDGExportBudget",
                                                                                           sqlparameters);
            // The budget settings are read once here, so the header switch and the data switch
            // below use the same TipoVisualizzazioneAnalitica value.
            var parametri = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);

            // EPPlus writes the workbook to this path on Save, and BinaryResultEntity is then
            // built from the same path.
            string tempFileName = TempFileHelper.GetTempFileName(".xlsx");

            FileInfo fileurl = new FileInfo(tempFileName);

            ExcelPackage excelFile = new ExcelPackage(fileurl);
            // Excel limits sheet names to 31 characters and rejects some characters such as / or
            // ?, or a leading or trailing apostrophe, so the name is cut to that length, such
            // characters are replaced and apostrophes at its ends dropped. Example:
            // budget 12 "Costi" gives "12-Costi".
            var ws = excelFile.Workbook.Worksheets.Add(ExcelWorksheetExt.NomeFoglio(Entity.IdBudget + "-" + Entity.Descrizione));

            // EPPlus rows and columns are 1-based. Row 1 holds headers.
            int nrRiga = 1;
            int nrColonna = 1;

            // These four columns, A to D, are written for every view; the switch below adds the
            // view-specific groups after them, starting at column 5.
            SetCellXls(ws, "Id Budget", nrRiga, ref nrColonna);
            SetCellXls(ws, "Conto Contabile", nrRiga, ref nrColonna);
            SetCellXls(ws, "Descrizione Conto Contabile", nrRiga, ref nrColonna);
            SetCellXls(ws, "Descrizione Riga", nrRiga, ref nrColonna);

            // Each case must add header groups in the same order as the matching case in the data
            // loop, or values land under the wrong headings. Nessuno gives 4+2+2+13 = 21 columns,
            // and Completo gives 27.
            switch (parametri.TipoVisualizzazioneAnalitica)
            {
                // With Nessuno the groups fall as E-F Rettifica, G-H Fornitore and I-U months with
                // Totale. A view value matching no case adds no groups at all, leaving the four
                // common columns.
                case TipoVisualizzazioneAnalitica.Nessuno:
                    AddIntestazioneRettifiche(ws, nrRiga, ref nrColonna);
                    AddIntestazioneFornitore(ws, nrRiga, ref nrColonna);
                    AddIntestazioneMesi(ws, nrRiga, ref nrColonna);
                    break;
                // Cost centre first, then the Nessuno groups: 4+2+2+2+13 = 23 columns.
                case TipoVisualizzazioneAnalitica.SoloCdC:
                    AddIntestazioneCentroDiCosto(ws, nrRiga, ref nrColonna);
                    AddIntestazioneRettifiche(ws, nrRiga, ref nrColonna);
                    AddIntestazioneFornitore(ws, nrRiga, ref nrColonna);
                    AddIntestazioneMesi(ws, nrRiga, ref nrColonna);
                    break;
                // Same shape as SoloCdC but with the analytic account pair, also 23 columns.
                case TipoVisualizzazioneAnalitica.SoloCA:
                    AddIntestazioneContoAnalitico(ws, nrRiga, ref nrColonna);
                    AddIntestazioneRettifiche(ws, nrRiga, ref nrColonna);
                    AddIntestazioneFornitore(ws, nrRiga, ref nrColonna);
                    AddIntestazioneMesi(ws, nrRiga, ref nrColonna);
                    break;
                // The analytic account pair comes before the cost centre pair here, giving 25
                // columns; SetContoAnalitico must precede SetCentroDiCosto in the data loop too.
                case TipoVisualizzazioneAnalitica.CdCPiuCA:
                    AddIntestazioneContoAnalitico(ws, nrRiga, ref nrColonna);
                    AddIntestazioneCentroDiCosto(ws, nrRiga, ref nrColonna);
                    AddIntestazioneRettifiche(ws, nrRiga, ref nrColonna);
                    AddIntestazioneFornitore(ws, nrRiga, ref nrColonna);
                    AddIntestazioneMesi(ws, nrRiga, ref nrColonna);
                    break;
                // Cost centre then sub cost centre, 25 columns.
                case TipoVisualizzazioneAnalitica.CdCPiuSC:
                    AddIntestazioneCentroDiCosto(ws, nrRiga, ref nrColonna);
                    AddIntestazioneSottocentroentroDiCosto(ws, nrRiga, ref nrColonna);
                    AddIntestazioneRettifiche(ws, nrRiga, ref nrColonna);
                    AddIntestazioneFornitore(ws, nrRiga, ref nrColonna);
                    AddIntestazioneMesi(ws, nrRiga, ref nrColonna);
                    break;
                // Analytic account, cost centre and sub cost centre, in that order, before the
                // shared groups.
                case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                    AddIntestazioneContoAnalitico(ws, nrRiga, ref nrColonna);
                    AddIntestazioneCentroDiCosto(ws, nrRiga, ref nrColonna);
                    AddIntestazioneSottocentroentroDiCosto(ws, nrRiga, ref nrColonna);
                    AddIntestazioneRettifiche(ws, nrRiga, ref nrColonna);
                    AddIntestazioneFornitore(ws, nrRiga, ref nrColonna);
                    AddIntestazioneMesi(ws, nrRiga, ref nrColonna);
                    break;
            }

            ws.Cells["A1:S1"].Style.Font.Bold = true;
            // Data rows start at row 2.
            nrRiga++;

            var valuta = AlbeTorCommon.GetValuta(AlbeTor);
            // mSimbolo is an instance field, so until this line runs it still holds whatever an
            // earlier export on the same engine left in it.
            mSimbolo = valuta.Simbolo;

            // A currency whose symbol is stored as "E" is shown with the euro sign in amount
            // cells.
            if (mSimbolo == "E")
            {
                mSimbolo = "€";
            }

            // An empty procedure result skips the loop and leaves only the header row on the
            // sheet.
            foreach (var rigaCDCExp in esportazioneBudget)
            {
                // The column restarts at 1 for each row, while nrRiga only grows.
                nrColonna = 1;

                // IdBudget is written as text, so Excel stores a string, not a number. IdFornitore
                // is written the same way.
                SetCellXls(ws, rigaCDCExp.IdBudget.ToString(), nrRiga, ref nrColonna);
                // The four common values follow the same order as the four common header calls
                // above.
                SetCellXls(ws, rigaCDCExp.CodConto, nrRiga, ref nrColonna);
                SetCellXls(ws, rigaCDCExp.DescrizioneConto, nrRiga, ref nrColonna);
                SetCellXls(ws, rigaCDCExp.Descrizione, nrRiga, ref nrColonna);

                // The same view value as the header switch, so every data row has as many cells as
                // the header row; with Nessuno each row fills A to U.
                switch (parametri.TipoVisualizzazioneAnalitica)
                {
                    case TipoVisualizzazioneAnalitica.Nessuno:
                        SetRettifica(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetFornitore(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetMesi(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        break;
                    case TipoVisualizzazioneAnalitica.SoloCdC:
                        SetCentroDiCosto(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetRettifica(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetFornitore(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetMesi(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        break;
                    case TipoVisualizzazioneAnalitica.SoloCA:
                        SetContoAnalitico(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetRettifica(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetFornitore(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetMesi(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        break;
                    case TipoVisualizzazioneAnalitica.CdCPiuCA:
                        SetContoAnalitico(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetCentroDiCosto(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetRettifica(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetFornitore(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetMesi(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        break;
                    case TipoVisualizzazioneAnalitica.CdCPiuSC:
                        SetCentroDiCosto(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetSottocentroDiCosto(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetRettifica(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetFornitore(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetMesi(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        break;
                    case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                        SetContoAnalitico(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetCentroDiCosto(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetSottocentroDiCosto(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetRettifica(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetFornitore(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        SetMesi(ws, rigaCDCExp, nrRiga, ref nrColonna);
                        break;
                }

                // With n records the last data row is n+1, since data starts at row 2.
                nrRiga++;
            }

            // The header row is always written, so Dimension is non-null even when the procedure
            // returns no rows.
            ws.Cells[ws.Dimension.Address].AutoFitColumns();
            // Save writes the whole workbook, including the widths set by AutoFitColumns, to
            // tempFileName.
            excelFile.Save();

            // The result entity is built from the path only after Save, so it sees the finished
            // workbook.
            var excelfile = new BinaryResultEntity(tempFileName);
            // The file is returned serialized under "FileExcelExport".
            result.Data.Add("FileExcelExport", SerializeHelper.DataContractSerialize(excelfile, false));

            return result;
        }

        /// <summary>
        /// Reads the uploaded workbook using the import schema named after the analytic view. A
        /// view with no matching case leaves nomeSchema empty.
        /// </summary>
        private ResultEntity ImportaBudget()
        {
            ResultEntity result = new ResultEntity();

            string nomeSchema = string.Empty;
            // Export and import both use the current view setting, so a file exported under one
            // view and imported after the setting changes is read with a different schema.
            var parametri = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);

            switch (parametri.TipoVisualizzazioneAnalitica)
            {
                case TipoVisualizzazioneAnalitica.Nessuno:
                    nomeSchema = "BudgetEcoNessuno";
                    break;
                case TipoVisualizzazioneAnalitica.SoloCdC:
                    nomeSchema = "BudgetEcoCdC";
                    break;
                case TipoVisualizzazioneAnalitica.SoloCA:
                    nomeSchema = "BudgetEcoCA";
                    break;
                case TipoVisualizzazioneAnalitica.CdCPiuCA:
                    nomeSchema = "BudgetEcoCdCCA";
                    break;
                case TipoVisualizzazioneAnalitica.CdCPiuSC:
                    nomeSchema = "BudgetEcoCdCSC";
                    break;
                case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                    nomeSchema = "BudgetEcoCompleto";
                    break;
            }
            // The check below looks only at the SchemaImportazione text of what this lookup
            // returns.
            SchemaImportazioneFile schema = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, nomeSchema);

            // With a blank schema, only an error message is returned and "RigheImportateXLS" is
            // never added.
            if (string.IsNullOrWhiteSpace(schema.SchemaImportazione))
            {
                result.MessageList.Add(new MessageItem("Manca lo schema importazione file per il budget economico", -1, MessageType.Error));
            }
            else
            {
                // Entity.BinaryResult holds the bytes of the uploaded file.
                MemoryStream ms = new MemoryStream(Entity.BinaryResult.Bytes);

                // Init runs before FillFileBudgetEconomico and gives the layer the item name, the
                // stream over the uploaded bytes and the schema it reads with.
                var importaFileDataLayer = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");

                importaFileDataLayer.Init(mItemName, ms, schema);
                var fileImportati = importaFileDataLayer.FillFileBudgetEconomico(2);
                // The imported rows are cast to the base row type and copied into a new list, so
                // the result holds that list type whatever the concrete rows are; Cast throws if
                // any row is not of that type.
                result.Data.Add("RigheImportateXLS", fileImportati.RigheImportate.Cast<RigaBudgetEconomicoImportatoBase>().ToList());

                // Import messages are passed along without stopping, so rows and messages can be
                // returned together.
                if (fileImportati.HasMessages)
                {
                    result.MessageList.AddRange(fileImportati.MessageList);
                }
            }

            // Both branches return a non-null result, so a caller tells failure from success by
            // the error message rather than by null.
            return result;
        }

        #endregion

        #region Helpers Esporta

        /// <summary>
        /// Thirteen columns: January to December, then Totale. The order must match SetMesi.
        /// </summary>
        private void AddIntestazioneMesi(ExcelWorksheet worksheet, int nrRiga, ref int nrColonna)
        {
            SetCellXls(worksheet, "Gennaio", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Febbraio", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Marzo", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Aprile", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Maggio", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Giugno", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Luglio", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Agosto", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Settembre", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Ottobre", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Novembre", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Dicembre", nrRiga, ref nrColonna);
            // Totale is the thirteenth column of this group; with Nessuno it lands in column 21,
            // U.
            SetCellXls(worksheet, "Totale", nrRiga, ref nrColonna);
        }

        /// <summary>
        /// All thirteen amounts, including Totale, get the currency number format.
        /// </summary>
        private void SetMesi(ExcelWorksheet worksheet, RigaBudgetEconomicoBudget rigaCDCExp, int nrRiga,
                             ref int nrColonna)
        {
            // Only call order ties each amount to its header, so a month moved here would sit
            // under another month's heading.
            SetCellXls(worksheet, rigaCDCExp.Gennaio, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Febbraio, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Marzo, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Aprile, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Maggio, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Giugno, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Luglio, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Agosto, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Settembre, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Ottobre, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Novembre, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Dicembre, nrRiga, ref nrColonna, true);
            SetCellXls(worksheet, rigaCDCExp.Totale, nrRiga, ref nrColonna, true);
        }

        /// <summary>
        /// Two columns, code then description, in the same order as SetContoAnalitico writes them.
        /// </summary>
        private void AddIntestazioneContoAnalitico(ExcelWorksheet worksheet, int nrRiga, ref int nrColonna)
        {
            SetCellXls(worksheet, "Conto Analitico", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Descrizione Conto Analitico", nrRiga, ref nrColonna);
        }

        private void SetContoAnalitico(ExcelWorksheet worksheet, RigaBudgetEconomicoBudget rigaCDCExp, int nrRiga,
                                       ref int nrColonna)
        {
            // Code then description, matching the two headers from AddIntestazioneContoAnalitico.
            SetCellXls(worksheet, rigaCDCExp.CodContoAnalitico, nrRiga, ref nrColonna);
            SetCellXls(worksheet, rigaCDCExp.DescrizioneContoAnalitico, nrRiga, ref nrColonna);
        }

        /// <summary>
        /// Two columns, code then description, matching SetCentroDiCosto.
        /// </summary>
        private void AddIntestazioneCentroDiCosto(ExcelWorksheet worksheet, int nrRiga, ref int nrColonna)
        {
            SetCellXls(worksheet, "Centro di Costo", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Descrizione Centro di Costo", nrRiga, ref nrColonna);
        }

        private void SetCentroDiCosto(ExcelWorksheet worksheet, RigaBudgetEconomicoBudget rigaCDCExp, int nrRiga,
                                      ref int nrColonna)
        {
            // Code then description, matching the cost centre headers.
            SetCellXls(worksheet, rigaCDCExp.CodCdc, nrRiga, ref nrColonna);
            SetCellXls(worksheet, rigaCDCExp.DescrizioneCdc, nrRiga, ref nrColonna);
        }

        /// <summary>
        /// Two columns, code then description, matching SetSottocentroDiCosto.
        /// </summary>
        private void AddIntestazioneSottocentroentroDiCosto(ExcelWorksheet worksheet, int nrRiga, ref int nrColonna)
        {
            SetCellXls(worksheet, "Sottocentro di Costo", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Descrizione Sottocentro di Costo", nrRiga, ref nrColonna);
        }

        private void SetSottocentroDiCosto(ExcelWorksheet worksheet, RigaBudgetEconomicoBudget rigaCDCExp, int nrRiga,
                                           ref int nrColonna)
        {
            // Code then description, matching the sub cost centre headers.
            SetCellXls(worksheet, rigaCDCExp.CodSottoCdc, nrRiga, ref nrColonna);
            SetCellXls(worksheet, rigaCDCExp.DescrizioneSottoCdc, nrRiga, ref nrColonna);
        }

        /// <summary>
        /// Two columns, type then description, matching SetRettifica.
        /// </summary>
        private void AddIntestazioneRettifiche(ExcelWorksheet worksheet, int nrRiga, ref int nrColonna)
        {
            SetCellXls(worksheet, "Tipo Rettifica", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Descrizione Tipo Rettifica", nrRiga, ref nrColonna);
        }

        private void SetRettifica(ExcelWorksheet worksheet, RigaBudgetEconomicoBudget rigaCDCExp, int nrRiga,
                                  ref int nrColonna)
        {
            // Type then description, matching the adjustment headers.
            SetCellXls(worksheet, rigaCDCExp.TipoRettifica, nrRiga, ref nrColonna);
            SetCellXls(worksheet, rigaCDCExp.DescrizioneTipoRettifica, nrRiga, ref nrColonna);
        }

        /// <summary>
        /// Two columns, supplier id then company name, matching SetFornitore.
        /// </summary>
        private void AddIntestazioneFornitore(ExcelWorksheet worksheet, int nrRiga, ref int nrColonna)
        {
            SetCellXls(worksheet, "Id Fornitore", nrRiga, ref nrColonna);
            SetCellXls(worksheet, "Ragione Sociale", nrRiga, ref nrColonna);
        }

        private void SetFornitore(ExcelWorksheet worksheet, RigaBudgetEconomicoBudget rigaCDCExp, int nrRiga,
                                  ref int nrColonna)
        {
            // The id is turned into text before writing, as IdBudget is in the common columns.
            SetCellXls(worksheet, rigaCDCExp.IdFornitore.ToString(), nrRiga, ref nrColonna);
            SetCellXls(worksheet, rigaCDCExp.RagioneSociale, nrRiga, ref nrColonna);
        }

        /// <summary>
        /// Writes one cell and always advances nrColonna by one, so a caller's column count equals
        /// its calls.
        /// </summary>
        private void SetCellXls(ExcelWorksheet worksheet, object value, int nrRiga, ref int nrColonna,
                                bool format = false)
        {
            // The object is stored as given, so strings stay text and numeric values stay numbers,
            // which the currency format below then applies to.
            worksheet.Cells[nrRiga, nrColonna].Value = value;

            if (format)
            {
                // With mSimbolo "€", 1234.5 shows as "€1,234.50" and 0 shows as "€0.00". With an
                // empty symbol there is no prefix.
                worksheet.Cells[nrRiga, nrColonna].Style.Numberformat.Format = mSimbolo + "###,###,#0.00";
            }

            nrColonna++;
        }

        #endregion
    }
}
