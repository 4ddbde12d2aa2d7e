/*
 * Builds an on-screen reclassified balance sheet and exports it into an Excel template. Read sets
 * the default current-period range to the whole fiscal year that contains the application date.
 * CheckEntity validates the current-period range and, for comparative schemas, the previous-period
 * range against defined fiscal years. Action either refreshes the balance by running a stored
 * procedure into a master-detail temp table, or fills a temporary copy of the schema's workbook
 * with period titles and row values and returns it. Cell addresses come from the schema and from
 * each row in RnCm or CnRm form, and are converted to A1 notation before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

using OfficeOpenXml;

namespace Pellarex.Contabilita
{
    public class BilancioRiclassificatoVideoEngine : DataViewEngineBase
    {
        protected BilancioRiclassificatoVideoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity through the as operator, so it is null if mEntity holds any other
        /// entity type.
        /// </summary>
        protected BilancioRiclassificatoVideoEntity Entity
        {
            get { return mEntity as BilancioRiclassificatoVideoEntity; }
        }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // base.Read must run first because it assigns mEntity, and every later line reads the
            // entity through the Entity property.
            mEntity = base.Read(param);
            // The default range covers the whole fiscal year containing the user's application
            // date: DataInizio to DataFine.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            Entity.DataCompetenzaECDal = esercizio.DataInizio;
            Entity.DataCompetenzaECAl = esercizio.DataFine;
            Entity.SetEsercizio(esercizio);
            return mEntity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            // Each bound is resolved to its own fiscal year so that an undefined year and a range
            // crossing two years can be reported separately.
            Esercizio esercizioDal = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaECDal);
            if (!esercizioDal.IsValid)
            {
                messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaECDal", Entity.DataCompetenzaECDal.ToString(formatInfo)));
            }
            // The entity's fiscal year follows the start date and is set even when that year is
            // invalid, so later steps see the year of DataCompetenzaECDal.
            Entity.SetEsercizio(esercizioDal);

            Esercizio esercizioAl = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaECAl);
            if (!esercizioAl.IsValid)
            {
                messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaECAl", Entity.DataCompetenzaECAl.ToString(formatInfo)));
            }

            // The cross-year message is added only when both years are valid, so an undefined year
            // produces just its own message and not a second one.
            if((esercizioDal.IsValid && esercizioAl.IsValid) && (esercizioDal.CodiceEsercizio !=  esercizioAl.CodiceEsercizio))
            {
                messageList.Add(new MessageItem("Impostare date non a cavallo di due esercizi", -1, "DataCompetenzaECDal"));
            }
            
            
            
            // The previous-period dates matter only for comparative schemas; otherwise they are
            // neither checked nor changed.
            if (Entity.RiclassificazioneBilancioEDI.Comparato)
            {
                if (esercizioDal.EsercizioPrecedenteDefinito)
                {
                    Esercizio esercizioPrecDal = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaEPDal);
                    // A null date is accepted without a message; only a non-null date falling in
                    // an undefined year is reported.
                    if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPDal) && !esercizioPrecDal.IsValid)
                    {
                        messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaEPDal", Entity.DataCompetenzaEPDal.ToString(formatInfo)));
                    }

                    Esercizio esercizioPrecAl = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaEPAl);
                    if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPAl) && !esercizioPrecAl.IsValid)
                    {
                        messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaEPAl", Entity.DataCompetenzaEPAl.ToString(formatInfo)));
                    }

                    if ((esercizioPrecDal.IsValid && esercizioPrecAl.IsValid) && (esercizioPrecDal.CodiceEsercizio != esercizioPrecAl.CodiceEsercizio))
                    {
                        messageList.Add(new MessageItem("Impostare date non a cavallo di due esercizi", -1, "DataCompetenzaEPDal"));
                        return;
                    }
                }
                else
                {
                    // With no previous fiscal year defined, both previous-period dates are reset
                    // to the null date, so a comparative schema then carries no previous range.
                    Entity.DataCompetenzaEPDal = DBHelper.NullDateValue;
                    Entity.DataCompetenzaEPAl = DBHelper.NullDateValue;
                }
               
            }

        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            AbstractPagedData1N tt = null;
            // Only "Refresh" and "EsportaExcel" are handled; any other action name returns null.
            switch (actionName)
            {
                case "Refresh":
                    tt = EseguiBilancio();
                    // A refresh always recomputes the balance and returns the resulting
                    // master-detail temp table as the view data.
                    result.Data.Add((TempTable1N)tt);
                    return result;
                case "EsportaExcel":
                    // The workbook setting and file are checked before any computation, so a
                    // missing template stops the export with a message and no balance is run.
                    EseguiCheck(result);
                    if (result.HasMessages) return result;
                    if (Entity.Bilancio == null)
                    {
                        tt = EseguiBilancio();
                        result.Data.Add((TempTable1N)tt);
                    }
                    else
                    {
                        // The temp table held in Entity.Bilancio is reused only when it was
                        // produced for the balance now selected; otherwise the balance is
                        // recomputed.
                        if (Entity.IdBilancioRefresh == Entity.IdBilancioRiclassificato)
                        {
                            tt = Entity.Bilancio;
                            result.Data.Add((TempTable1N)tt);
                        }
                        else
                        {
                            tt = EseguiBilancio();
                            result.Data.Add((TempTable1N)tt);
                        }
                    }
                    // This branch returns the binary workbook result, not the ResultEntity the
                    // temp table was added to.
                    return GeneraFoglioExcel(tt);
                default:
                    return null;
            }

        }

        private void EseguiCheck(ResultEntity result)
        {
            if (string.IsNullOrWhiteSpace(Entity.RiclassificazioneBilancioEDI.XLSWorkBook))
            {
                result.MessageList.Add(new MessageItem("Indicare nello schema un file xlsx", -1));
                return;
            }

            // The template may sit under either the standard or the user report folder; it is
            // missing only when neither Excel subfolder has it.
            if (!File.Exists(Path.Combine(ServerSettings.RptPath, "Excel", Entity.RiclassificazioneBilancioEDI.XLSWorkBook)) &&
                 !File.Exists(Path.Combine(ServerSettings.RptUserPath, "Excel", Entity.RiclassificazioneBilancioEDI.XLSWorkBook)))
            {
                result.MessageList.Add(new MessageItem("Il file xlsx indicato nello schema non è esistente", -1));
                return;
            }
        }

        /// <summary>
        /// Reads the balance rows from the temp table, writes titles and values into a temporary
        /// copy of the template, and returns the saved copy as a binary result.
        /// </summary>
        private BinaryResultEntity GeneraFoglioExcel(AbstractPagedData1N tabellaTemporanea)
        {
            //recupero le righe del bilancio riclassificato risultanti dalle riclassificazioni
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT B.* ");
            sb.AppendFormat("FROM {0} B ", tabellaTemporanea.Master.TableName);
            // The inner joins keep only temp-table rows that match a balance line and a tree node
            // on both IdBilancio and IdRiga.
            sb.Append("INNER JOIN COGBilanciRighe R ");
            sb.Append("ON B.IdBilancio = R.IdBilancio ");
            sb.Append("AND B.IdRiga = R.IdRiga ");
            sb.Append("INNER JOIN COGViewBilanciTree TR ");
            sb.Append("ON B.IdBilancio = TR.IdBilancio ");
            sb.Append("AND B.IdRiga = TR.IdRiga ");
            // Ordering by the tree's Ordinamento fixes the order of cell writes, which matters
            // because a row that names a sheet also redirects every row after it.
            sb.Append("ORDER BY TR.Ordinamento ");
            List<RigaBilancioRiclassificatoVideoEntity> righeBilancio = db.ExecuteRead<List<RigaBilancioRiclassificatoVideoEntity>>(sb.ToString());

            BinaryResultEntity result = null;
            string workbookPath = string.Empty;
            // The user folder is tried first, so a user copy of the template overrides the
            // standard one.
            workbookPath = Path.Combine(ServerSettings.RptUserPath, "Excel", Entity.RiclassificazioneBilancioEDI.XLSWorkBook);
            if (!File.Exists(workbookPath))
            {
                workbookPath = Path.Combine(ServerSettings.RptPath, "Excel", Entity.RiclassificazioneBilancioEDI.XLSWorkBook);
            }

            string copiaTemporaneaExcelPath = TempFileHelper.GetTempFileName(".xlsx");
            
            // Working on a copy leaves the template untouched; File.Copy without overwrite throws
            // if the target path already exists.
            File.Copy(workbookPath, copiaTemporaneaExcelPath);
            // Resets attributes such as read-only that the copy may have taken from the template,
            // so the package can be saved to this path.
            File.SetAttributes(copiaTemporaneaExcelPath, FileAttributes.Normal);

            try
            {
                ExcelPackage pck = new ExcelPackage(new FileInfo(copiaTemporaneaExcelPath));
                ExcelWorksheet ws;
                if (string.IsNullOrWhiteSpace(Entity.RiclassificazioneBilancioEDI.XLSWorkSheet))
                {
                    //se non indicato usa il primo worksheet
                    ws = pck.Workbook.Worksheets[1];
                }
                else
                {
                    ws = pck.Workbook.Worksheets[Entity.RiclassificazioneBilancioEDI.XLSWorkSheet];
                }

                // ImpostaTitoli returns two titles for comparative schemas and one otherwise,
                // which is why titoli[1] is read only inside the Comparato branch.
                List<string> titoli = ImpostaTitoli();
                ScriviCella(ws, Entity.RiclassificazioneBilancioEDI.CellaTitolo1, titoli[0]);
                ScriviCella(ws, Entity.RiclassificazioneBilancioEDI.CellaTitolo3, titoli[0]);
                // For these two balance ids the same titles are also written at the same cell
                // addresses on a second, fixed-name worksheet.
                if (Entity.IdBilancioRiclassificato == 301)
                {
                    ScriviCella(pck.Workbook.Worksheets["T0005"], Entity.RiclassificazioneBilancioEDI.CellaTitolo1, titoli[0]);
                    ScriviCella(pck.Workbook.Worksheets["T0005"], Entity.RiclassificazioneBilancioEDI.CellaTitolo3, titoli[0]);
                }
                if (Entity.IdBilancioRiclassificato == 302)
                {
                    ScriviCella(pck.Workbook.Worksheets["T0006"], Entity.RiclassificazioneBilancioEDI.CellaTitolo1, titoli[0]);
                    ScriviCella(pck.Workbook.Worksheets["T0006"], Entity.RiclassificazioneBilancioEDI.CellaTitolo3, titoli[0]);
                }

                if (Entity.RiclassificazioneBilancioEDI.Comparato)
                {
                    ScriviCella(ws, Entity.RiclassificazioneBilancioEDI.CellaTitolo2, titoli[1]);
                    ScriviCella(ws, Entity.RiclassificazioneBilancioEDI.CellaTitolo4, titoli[1]);
                    if (Entity.IdBilancioRiclassificato == 301)
                    {
                        ScriviCella(pck.Workbook.Worksheets["T0005"], Entity.RiclassificazioneBilancioEDI.CellaTitolo2, titoli[1]);
                        ScriviCella(pck.Workbook.Worksheets["T0005"], Entity.RiclassificazioneBilancioEDI.CellaTitolo4, titoli[1]);
                    }
                    if (Entity.IdBilancioRiclassificato == 302)
                    {
                        ScriviCella(pck.Workbook.Worksheets["T0006"], Entity.RiclassificazioneBilancioEDI.CellaTitolo2, titoli[1]);
                        ScriviCella(pck.Workbook.Worksheets["T0006"], Entity.RiclassificazioneBilancioEDI.CellaTitolo4, titoli[1]);
                    }
                }
                foreach (RigaBilancioRiclassificatoVideoEntity riga in righeBilancio)
                {
                    // A sheet name on a row switches the target sheet for that row and every
                    // following row until another row names a sheet.
                    if (!string.IsNullOrWhiteSpace(riga.NomePagXLS))
                    {
                        ws = pck.Workbook.Worksheets[riga.NomePagXLS];
                    }
                    // The current-period value is always considered; the previous-period cell is
                    // written only for comparative schemas.
                    VerificaSeScrivere(ws, riga.CellaEsercizioCorrente, riga.EsercizioCorrente, riga.Visualizza);
                    if (Entity.RiclassificazioneBilancioEDI.Comparato)
                    {
                        VerificaSeScrivere(ws, riga.CellaEsercizioPrecedente, riga.EsercizioPrecedente, riga.Visualizza);
                    }
                }
                pck.Save();
                result = new BinaryResultEntity(copiaTemporaneaExcelPath);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The temporary copy is deleted in finally, whether building the workbook
                // succeeded or threw.
                File.Delete(copiaTemporaneaExcelPath);
            }
            return result;
        }

        /// <summary>
        /// Writes the value only if it passes the row's display filter: Tutti always, Diversi when
        /// non-zero, Positivi when above zero, Negativi when below zero. For example, 0 with
        /// Positivi is skipped, and any other filter value writes nothing.
        /// </summary>
        private void VerificaSeScrivere(ExcelWorksheet ws, string cella, decimal valore, Enum.TipoBilancioRiclassificatoVisualizza visualizza)
        {
            bool scriviCelle = false;
            switch (visualizza)
            {
                case Enum.TipoBilancioRiclassificatoVisualizza.Tutti:
                    scriviCelle = true;
                    break;
                case Enum.TipoBilancioRiclassificatoVisualizza.Diversi:
                    scriviCelle = valore != 0;
                    break;
                case Enum.TipoBilancioRiclassificatoVisualizza.Positivi:
                    scriviCelle = valore > 0;
                    break;
                case Enum.TipoBilancioRiclassificatoVisualizza.Negativi:
                    scriviCelle = valore < 0;
                    break;
            }
            
            if(!scriviCelle) return;

            ScriviCella(ws, cella, valore);
        }

        /// <summary>
        /// Converts an RnCm or CnRm address to A1 form and writes the value. It silently does
        /// nothing for a blank address or one that yields row 0 or no column.
        /// </summary>
        protected virtual void ScriviCella(ExcelWorksheet ws, string cella, object valore)
        {
            uint riga = 0;
            string colStr = "";

            if (string.IsNullOrWhiteSpace(cella)) return;

            ConverteCella(cella, ref riga, ref colStr);

            if (riga == 0 | string.IsNullOrWhiteSpace(colStr)) return;

            // For example "R5C3" becomes row 5, column "C", and so the cell "C5".
            ws.Cells[String.Format("{0}{1}", colStr, riga)].Value = valore;
        }

        /// <summary>
        /// Runs the balance stored procedure with the entity's refresh parameters plus three flags,
        /// loading rows as masters and account details as children linked on IdRiga.
        /// </summary>
        private AbstractPagedData1N EseguiBilancio()
        {        
            DataParameters dataParam = Entity.GetDataParameters("Refresh");
            // Provisional entries are included only if the module licence is enabled; otherwise
            // the flag is forced to false, whatever the entity says.
            if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.PrimeNoteProvvisorie) )
            {
                dataParam.Add(new DataParameter("Provvisorie", DataType.Boolean, Entity.PrimeNoteProvvisorie));
            }
            else
            {
                dataParam.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }

            // Comparison is requested only when the schema is comparative and the fiscal year has
            // a defined previous year.
            if (Entity.RiclassificazioneBilancioEDI.Comparato && Entity.EsercizioEDI.EsercizioPrecedenteDefinito)
            {
                dataParam.Add(new DataParameter("Comparato", DataType.Boolean, true));
            }
            else
            {
                dataParam.Add(new DataParameter("Comparato", DataType.Boolean, false));
            }

            //carico le righe del dettaglio
            dataParam.Add(new DataParameter("DettaglioConti", DataType.Boolean, true));
            PropertyRelation masterDetailRelations = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);

            return CreateTempTable1NSP<RigaBilancioRiclassificatoVideoEntity, RigaContiBilancioRiclassificatoVideoEntity>("BilancioRiclassificato", "COGBilancioRiclassificato", dataParam, masterDetailRelations, "IdBilancio, IdColumn", "IdBilancio, IdRiga");
        }

        /// <summary>
        /// Application method - converte indirizzo di cella da formato RnCm a formato A1
        /// </summary>
        private void ConverteCella(string cella, ref uint riga, ref string colonna)
        {
            // Handles both RnCm and CnRm. The first character is taken as the leading letter, so
            // the first number always starts at index 1.
            int len = cella.Length;  //calcola la lunghezza della cella
            int indexColonna, indexRiga;
            string mTemp = cella.ToUpper();

            // "R" after "C" means a column-first address such as "C3R12": column text "3" becomes
            // "C", row text "12" becomes 12, giving "C12". Otherwise the address is read as
            // row-first, as in "R12C3".
            if (mTemp.IndexOf("R") > mTemp.IndexOf("C"))
            {
                indexRiga = mTemp.IndexOf("R", 0);
                colonna = LetteraColonna(Convert.ToInt32(mTemp.Substring(1, indexRiga - 1)));
                riga = Convert.ToUInt32(mTemp.Substring(indexRiga + 1, len - indexRiga - 1));   //estrai il numero di riga
            }
            else
            {
                indexColonna = mTemp.IndexOf("C", 0);  //trova l'indice della colonna
                riga = Convert.ToUInt32(mTemp.Substring(1, indexColonna - 1));   //estrai il numero di riga
                colonna = LetteraColonna(Convert.ToInt32(mTemp.Substring(indexColonna + 1, len - indexColonna - 1)));  //ritorna la lettera di colonna
            }
        }
        /// <summary>
        /// Application method - calcola l'indirizzo di colonna come lettera dato un indice di colonna progressivo
        /// </summary>
        private string LetteraColonna(int colonna)
        {
            string colTemp = string.Empty;
            string resto = string.Empty;
            // Columns 1 to 26 map straight to 'A' to 'Z' by adding 64 to the index, so 3 becomes
            // 'C'.
            if (colonna < 27) return ((char)(colonna + 64)).ToString();  //da 1 a 26 
            else
            {
                // From 27 up, two letters are built: for 28, (27/26)+64 gives 'A' and (27%26)+65
                // gives 'B', so "AB"; 53 gives "BA". The result is always two letters.
                colTemp = ((char)(((colonna - 1) / 26) + 64)).ToString();
                resto = ((char)(((colonna - 1) % 26) + 65)).ToString();
                return colTemp + resto; //da 27 in poi 
            }
        }

        /// <summary>
        /// Builds the period titles written to the title cells: the current period first and, for
        /// comparative schemas, the previous period second.
        /// </summary>
        private List<string> ImpostaTitoli()
        {
            List<string> titoli = new List<string>();
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
            // Full dates are used unless every range starts on day 1 and ends on the last day of
            // its month; whole-month ranges get shorter labels.
            if (Entity.RiclassificazioneBilancioEDI.Comparato)
            {
                //Se le date non sono dal primo all'ultimo giorno di un mese visualizzo la data piena            
                if (Entity.DataCompetenzaECDal.Day != 1 || 
                    Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year) ||
                    Entity.DataCompetenzaEPDal.Day != 1 || 
                    Entity.DataCompetenzaEPAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaEPAl.Month, Entity.DataCompetenzaEPAl.Year))
                {
                    titoli.Add(Entity.DataCompetenzaECDal.ToString(formatInfo) + "-" + Entity.DataCompetenzaECAl.ToString(formatInfo));
                    titoli.Add(Entity.DataCompetenzaEPDal.ToString(formatInfo) + "-" + Entity.DataCompetenzaEPAl.ToString(formatInfo));
                }
                else
                {
                    // The shorter label is chosen from the current range's months alone. January
                    // to December gives the start year only, one month gives "month/year", and
                    // otherwise "month-month/year" with the start year.
                    if(Entity.DataCompetenzaECDal.Month == 1 && Entity.DataCompetenzaECAl.Month == 12)
                    {
                        //se l'intero anno visualizzo l'anno
                        titoli.Add(Entity.DataCompetenzaECDal.Year.ToString());
                        // The previous-period title uses the same form chosen for the current
                        // period, built from the previous dates.
                        titoli.Add(Entity.DataCompetenzaEPDal.Year.ToString());
                    }
                    else if(Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                    {
                        //se lo stesso mese
                        titoli.Add(Entity.DataCompetenzaECDal.NomeMeseLong() + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                        titoli.Add(Entity.DataCompetenzaEPDal.NomeMeseLong() + "/" + Entity.DataCompetenzaEPDal.Year.ToString());
                    }
                    else
                    {
                        //se più mesi
                        titoli.Add(Entity.DataCompetenzaECDal.NomeMeseLong() + "-" + Entity.DataCompetenzaECAl.NomeMeseLong() + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                        titoli.Add(Entity.DataCompetenzaEPDal.NomeMeseLong() + "-" + Entity.DataCompetenzaEPAl.NomeMeseLong() + "/" + Entity.DataCompetenzaEPDal.Year.ToString());
                    }
                }                
            }
            else
            {
                
                //se non comparato uso solo altro meccanismo come sopra          
                if(Entity.DataCompetenzaECDal.Day != 1 || 
                    Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year))
                {
                    titoli.Add(Entity.DataCompetenzaECDal.ToString(formatInfo) + "-" + Entity.DataCompetenzaECAl.ToString(formatInfo));
                }
                else
                {
                    if (Entity.DataCompetenzaECDal.Month == 1 && Entity.DataCompetenzaECAl.Month == 12)
                    {
                        //se l'intero anno visualizzo l'anno
                        titoli.Add(Entity.DataCompetenzaECDal.Year.ToString());

                    }
                    else if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                    {
                        //se lo stesso mese
                        titoli.Add(Entity.DataCompetenzaECDal.NomeMeseLong() + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                    }
                    else
                    {
                        //se più mesi
                        titoli.Add(Entity.DataCompetenzaECDal.NomeMeseLong() + "-" + Entity.DataCompetenzaECAl.NomeMeseLong() + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                    }
                }
            }            
            return titoli;
        }

    }
}
