/*
 * Handles the "EsportaExcel" action by filling a copy of the AnalisiFinanziariaBanche.xlsx
 * template. It adds one sheet per bank, each cloned from "Template", and fills the existing
 * "Totali" sheet, then returns the file as a BinaryResultEntity. The amounts come from
 * CRDAnalisiFinanziaria, summed by SQL into a temp table and read back in order. Each sheet gets a
 * header of daily dates, and a per-sheet dictionary maps each date to its column. ScriviCella uses
 * that dictionary to place amounts, while anything dated before Entity.DaDataElaborazione is
 * accumulated into column 3.
 */
using appb = Pellarex.EstroAF.DataDBFactory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using OfficeOpenXml;
using System.Data.Common;


namespace Pellarex.Contabilita
{


   public class AnalisiFlussiBancaEngine : ActionViewEngineBase
   {
      /// <summary>
      /// The template is looked up in an "Excel" subfolder, under RptUserPath first and then under
      /// RptPath.
      /// </summary>
      private const string mFoglioExcel = "AnalisiFinanziariaBanche.xlsx";

      /// <summary>
      /// The initial-balance row is always written to COLONNA_INIZIALE, whatever the date of the
      /// data row.
      /// </summary>
      const int RIGA_SALDI_INIZ_BANCA = 3;

      /// <summary>
      /// Rows 11 to 23 hold the inflow and advance categories; ScriviRiga maps each TipoScadenza to
      /// one of them.
      /// </summary>
      const int ENTRATE_DEF = 11;
      const int ENTRATE_EFFETTI_DA_EMETTERE = 12;
      const int ENTRATE_EFFETTI_EMESSI = 13;
      const int ENTRATE_PROVV = 14;
      const int ENTRATE_ORDINI = 15;
      const int ENTRATE_DDT = 16;
      const int ENTRATE_FE_NON_REG = 17;
      const int ENTRATE_RIC_NON_REG = 18;
      const int ENTRATE_NE_NON_REG = 19;
      const int ENTRATE_EXTRACON = 20;
      const int ENTRATE_CONTI_SCADENZARIO = 21;
      const int DISTINTE_ANTICIPI = 22;
      const int IMPORTO_ANTICIPATO = 23;

      /// <summary>
      /// Rows 28 to 35 hold the outflow categories.
      /// </summary>
      const int USCITE_DEF = 28;
      const int USCITE_PROVV = 29;
      const int USCITE_ORDINI = 30;
      const int USCITE_DDT = 31;
      const int USCITE_FR_NON_REG = 32;
      const int USCITE_NR_NON_REG = 33;
      const int USCITE_EXTRACON = 34;
      const int USCITE_CONTI_SCADENZARIO = 35;

      /// <summary>
      /// Column 3 receives the balances and the running total of amounts dated before the start
      /// date, so the daily columns start at 4.
      /// </summary>
      const int COLONNA_INIZIALE = 3;
      /// <summary>
      /// The three castelletto figures of a bank go in column 2, rows 5 to 7.
      /// </summary>
      const int COLONNA_CASTELLETTO = 2;
      const int RIGA_CASSA = 2;
      const int RIGA_CASTELLETTO = 5;
      const int RIGA_IMPEGNO_EFFETTI = 6;
      const int RIGA_IMPEGNO_ANTICIPI = 7;


      #region Constructors

      protected AnalisiFlussiBancaEngine(string item)
         : base(item)
      {
      }
      #endregion

      #region Data Properties
      /// <summary>
      /// This cast throws InvalidCastException if the base class holds an entity of another type.
      /// </summary>
      protected AnalisiFlussiBancaEntity Entity
      {
         get
         {
            return (AnalisiFlussiBancaEntity)mEntity;
         }
      }
      #endregion

      /// <summary>
      /// The start date is overwritten after base.Read, so any value the base loaded is replaced by
      /// the current application date.
      /// </summary>
      protected override AbstractActionViewEntity Read(GenericParamEntity param)
      {
         base.Read(param);
         Entity.DaDataElaborazione = UserContext.Current.DataApplicazione;
         return Entity;
      }

      protected override ResultEntity Action(string actionName)
      {
         // base.Action can return null; the fallback keeps result non-null for the checks below.
         ResultEntity result = base.Action(actionName) ?? new ResultEntity();

         // Chiamo il getdataparameters per compilare il datatable con i valori dello stato attuale.
         // E' utile per memorizzare i valori dei filtri anche nel caso di refresh
         Entity.GetDataParameters("Refresh");

         if (actionName == "EsportaExcel")
         {
            // The template is checked before any database work. On success, result is replaced by
            // the export result, so messages from base.Action are not returned for this action.
            EseguiCheck(result);
            if (result.HasMessages)
            {
               return result;
            }
            result = GeneraFoglioExcel();
         }

         return result;
      }

      private void EseguiCheck(ResultEntity result)
      {
         string excelRptUserPath = Path.Combine(ServerSettings.RptUserPath, "Excel", mFoglioExcel);
         string excelRptPath = Path.Combine(ServerSettings.RptPath, "Excel", mFoglioExcel);

         // The check fails only when neither location holds the template; the message carries code
         // -1.
         if (!File.Exists(excelRptPath) && !File.Exists(excelRptUserPath))
         {
            result.MessageList.Add(new MessageItem("Il template xlsx indicato non è esistente", -1));
         }
      }

      private ResultEntity GeneraFoglioExcel()
      {
         ResultEntity result = new ResultEntity();
         #region Reperimento Dati

         // The rows are grouped by resolved bank, so each bank sheet can filter its own rows. No
         // rows yields an Info message and no file.
         List<RigaDatiAnalisiFinanziaria> datiAnalisiFinanziaria = GetDatiAnalisiFinanziaria(true);

         if (datiAnalisiFinanziaria == null || datiAnalisiFinanziaria.Count() == 0)
         {
            result.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Info));
            return result;
         }
         #endregion
         // The user copy is preferred over the standard one; EseguiCheck has already ensured that
         // at least one exists.
         string excelRptPath = Path.Combine(ServerSettings.RptUserPath, "Excel", mFoglioExcel);
         if (!File.Exists(excelRptPath))
         {
            excelRptPath = Path.Combine(ServerSettings.RptPath, "Excel", mFoglioExcel);
         }

         // Writing to a temporary copy leaves the template untouched. Setting Normal attributes
         // makes the copy writable even if the template was read-only.
         string nomeFileTemp = TempFileHelper.GetTempFileName(".xlsx");
         File.Copy(excelRptPath, nomeFileTemp);

         File.SetAttributes(nomeFileTemp, FileAttributes.Normal);

         try
         {
            // Creo la cartella di lavoro
            var pck = new OfficeOpenXml.ExcelPackage(new FileInfo(nomeFileTemp));

            #region Scrittura Totali

            // The bank-0 initial-balance row with a non-zero amount supplies the cash figure for
            // "Totali"; without one, the cash cell gets 0.
            var totali = datiAnalisiFinanziaria.Where(r => r.BancaDitta == 0 && r.TipoScadenza == TipoScadenzaAnalisiFinanziaria.SaldiIniziali
            && r.Importo != 0).FirstOrDefault();

            ScriviFogliBanche(datiAnalisiFinanziaria, GetDatiBanche(true), pck);
            ScriviFoglioTotali(pck, totali != null ? (decimal)totali.Importo : 0, GetSaldiInizialiTotali());
            #endregion

            // The finally block deletes the temp file as soon as this method returns, on success
            // as well as on failure.
            pck.Save();
            return new BinaryResultEntity(nomeFileTemp);

         }
         catch (Exception ex)
         {

				throw ex;
         }
         finally
         {
            File.Delete(nomeFileTemp);
         }

      }

      /// <summary>
      /// Rows are read again without the bank grouping, so each type and date appears once with the
      /// sum across all banks. The "Totali" sheet must already exist in the template, because it is
      /// looked up by name rather than copied.
      /// </summary>
      private void ScriviFoglioTotali(ExcelPackage pck, decimal saldiCassa, decimal saldiBanche)
      {
         ExcelWorksheet ws;
         Dictionary<string, int> listaColonne = new Dictionary<string, int>();

         List<RigaDatiAnalisiFinanziaria> datiAnalisiFinanziaria = GetDatiAnalisiFinanziaria(false);

         ws = pck.Workbook.Worksheets["Totali"];
         ScriviRigaIntestazione(ws, Entity.DaDataElaborazione, listaColonne);

         // A SaldiIniziali row only writes when its BancaDitta is non-zero, so row 3 keeps
         // saldiBanche unless such a row arrives later in the loop.
         ScriviRigheSaldi(ws, saldiCassa, saldiBanche);

         // Banca Fittizia che raccoglie tutto
         ScriviRigheCastelletto(ws, GetDatiBanche(false).FirstOrDefault());

         foreach (var item in datiAnalisiFinanziaria)
         {
            ScriviRiga(ws, item, listaColonne);
         }
      }

      private void ScriviRigheSaldi(ExcelWorksheet ws, decimal saldiCassa, decimal saldiBanche)
      {
         ScriviCella(ws, RIGA_CASSA, COLONNA_INIZIALE, saldiCassa);
         ScriviCella(ws, RIGA_SALDI_INIZ_BANCA, COLONNA_INIZIALE, saldiBanche);
      }

      /// <summary>
      /// Each bank, including the placeholder bank 0 appended by GetDatiBanche, gets a clone of the
      /// "Template" sheet.
      /// </summary>
      private void ScriviFogliBanche(List<RigaDatiAnalisiFinanziaria> datiAnalisiFinanziaria, List<RigaInfoBanca> banche, ExcelPackage pck)
      {
         ExcelWorksheet ws;
         Int32 foglioTemp = 1;

         foreach (var banca in banche)
         {

            // A fresh dictionary is needed per sheet, because ScriviRigaIntestazione uses Add and
            // would throw on the duplicate date keys of a reused one.
            Dictionary<string, int> listaColonne = new Dictionary<string, int>();

            //Casotella base da usare come template
            if (pck.Workbook.Worksheets[banca.NomeBanca] == null)
            {
               ws = pck.Workbook.Worksheets.Copy("Template", banca.NomeBanca);
            }
            else
            {
               ws = pck.Workbook.Worksheets.Copy("Template", banca.NomeBanca + "_" + (foglioTemp++));
            };

            ScriviRigaIntestazione(ws, Entity.DaDataElaborazione, listaColonne);

            ScriviRigheCastelletto(ws, banca);

            // Inserisco i dati ordinati per banca e per scadenza
            foreach (var item in datiAnalisiFinanziaria.Where(r => r.BancaDitta == banca.BancaDitta))
            {
               // Only rows whose resolved bank matches this bank are written. Bank 0 collects rows
               // whose bank id resolved to 0.
               ScriviRiga(ws, item, listaColonne);
            }

         }
      }

      /// <summary>
      /// The caller must pass a non-null bank; both callers take it from GetDatiBanche, which never
      /// returns an empty list.
      /// </summary>
      private void ScriviRigheCastelletto(ExcelWorksheet ws, RigaInfoBanca banca)
      {
         ScriviCella(ws, RIGA_CASTELLETTO, COLONNA_CASTELLETTO, banca.Castelletto);
         ScriviCella(ws, RIGA_IMPEGNO_EFFETTI, COLONNA_CASTELLETTO, banca.ImpegnoCastellettoEffetti);
         ScriviCella(ws, RIGA_IMPEGNO_ANTICIPI, COLONNA_CASTELLETTO, banca.ImpegnoCastellettoAnticipi);
      }

      private void ScriviRiga(ExcelWorksheet ws, RigaDatiAnalisiFinanziaria riga, Dictionary<string, int> listaColonne)
      {
         // Every TipoScadenza listed maps to exactly one row; any type not listed writes nothing.
         switch (riga.TipoScadenza)
         {
            case TipoScadenzaAnalisiFinanziaria.SaldiIniziali:
               // The initial balance is written only for a real bank (non-zero id) with a non-zero
               // amount; ScriviCella puts it in column 3.
               if (riga.BancaDitta != 0 && riga.Importo != 0)
                  ScriviCella(ws, RIGA_SALDI_INIZ_BANCA, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.EntrateDaScadenzeDefinitive:
               ScriviCella(ws, ENTRATE_DEF, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.EntrateDaEffettiDaEmettere:
               ScriviCella(ws, ENTRATE_EFFETTI_DA_EMETTERE, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.EntrateDaEffettiEmessi:
               ScriviCella(ws, ENTRATE_EFFETTI_EMESSI, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.EntrateDaProvvisorie:
               ScriviCella(ws, ENTRATE_PROVV, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.PrevisionaliOrdiniCliente:
               ScriviCella(ws, ENTRATE_ORDINI, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.PrevisionaliDDtEmessi:
               ScriviCella(ws, ENTRATE_DDT, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.FENonRegistrate:
               ScriviCella(ws, ENTRATE_FE_NON_REG, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.NENonRegisrtate:
               ScriviCella(ws, ENTRATE_NE_NON_REG, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.RICFNonRegistrate:
               ScriviCella(ws, ENTRATE_RIC_NON_REG, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.EntrateExtraContabili:
               ScriviCella(ws, ENTRATE_EXTRACON, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.EntrateScadenzeContiPatrimoniali:
               ScriviCella(ws, ENTRATE_CONTI_SCADENZARIO, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.DistinteAnticipi:
               ScriviCella(ws, DISTINTE_ANTICIPI, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.ImportoAnticipatoDistinte:
               ScriviCella(ws, IMPORTO_ANTICIPATO, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.UsciteDaScadenzeDefinitive:
               ScriviCella(ws, USCITE_DEF, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.UsciteDaProvvisorie:
               ScriviCella(ws, USCITE_PROVV, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.PrevisionaliOrdiniFornitore:
               ScriviCella(ws, USCITE_ORDINI, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.PrevisionaliDDTRicevuti:
               ScriviCella(ws, USCITE_DDT, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.FRNonRegistrate:
               ScriviCella(ws, USCITE_FR_NON_REG, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.NRNonRegistrate:
               ScriviCella(ws, USCITE_NR_NON_REG, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.UsciteExtraContabili:
               ScriviCella(ws, USCITE_EXTRACON, riga.DataOperazione, riga.Importo, listaColonne);
               break;

            case TipoScadenzaAnalisiFinanziaria.UsciteScadenzeContiPatrimoniali:
               ScriviCella(ws, USCITE_CONTI_SCADENZARIO, riga.DataOperazione, riga.Importo, listaColonne);
               break;
         }

      }

      //Scrivo il Valore nella cella della prima colonna  del gg 
      private void ScriviCella(ExcelWorksheet ws, int riga, int colonna, decimal importo)
      {
         ws.Cells[riga, colonna].Value = importo;
      }

      /// <summary>
      /// Placement rules: row 3 always overwrites column 3. An amount dated before the start date
      /// is added into column 3, so overdue amounts of 100 and 50 give 150. A date inside the
      /// header window overwrites its day column, which holds because the SQL already sums each
      /// type and date into one row. A date past the window has no key and is dropped.
      /// </summary>
      private void ScriviCella(ExcelWorksheet ws, int riga, DateTime dataOperazione, decimal importo, Dictionary<string, int> listaColonne)
      {
         if (riga == RIGA_SALDI_INIZ_BANCA)
         {
            ws.Cells[riga, COLONNA_INIZIALE].Value = importo;
         }
         else
         {
            if (dataOperazione < Entity.DaDataElaborazione)
            {
               ws.Cells[riga, COLONNA_INIZIALE].Value = ws.Cells[riga, COLONNA_INIZIALE].Value != null ? (decimal)ws.Cells[riga, COLONNA_INIZIALE].Value + importo : importo;
            }
            else
            {
               if (listaColonne.ContainsKey(GetDataFormattata(dataOperazione)))
               {
                  ws.Cells[riga, listaColonne[GetDataFormattata(dataOperazione)]].Value = importo;
               }
            }
         }
      }

      private void ScriviRigaIntestazione(ExcelWorksheet ws, DateTime daDataElaborazione, Dictionary<string, int> listaColonne)
      {
         // The daily columns start at 4, just after COLONNA_INIZIALE.
         int iData = 4;
         // Inserisco i 120 gg successivi
         for (DateTime giorno = daDataElaborazione; giorno < daDataElaborazione.AddMonths(4); giorno = giorno.AddDays(1))
         {
            int colonna = iData++;

            ws.Cells[1, colonna].Style.Numberformat.Format = "dd/mm/yyyy";
            // The cell holds a =DATE formula, and the same string becomes the dictionary key, so
            // lookups must use GetDataFormattata too.
            ws.Cells[1, colonna].Formula = GetDataFormattata(giorno);
            ws.Cells[1, colonna].Style.Font.Bold = true;
            listaColonne.Add(GetDataFormattata(giorno), colonna);
         }
      }

      private string GetDataFormattata(DateTime dataElaborazione)
      {
         // Only year, month and day are used, so the time of day never affects the lookup. 5 March
         // 2024 becomes "=DATE(2024,3,5)".
         return String.Format("=DATE({0},{1},{2})", dataElaborazione.Year, dataElaborazione.Month, dataElaborazione.Day);
      }

      private List<RigaInfoBanca> GetDatiBanche(bool raggruppatoBanca = true)
      {
         var appDb = appb.DBCreate();

         StringBuilder sqlBuilder = new StringBuilder();

         sqlBuilder.Append("SELECT DISTINCT ");

         // With grouping, there is one row per resolved bank id, with the description's MAX as the
         // sheet name. Without it, the sums collapse into one all-bank row.
         if (raggruppatoBanca)
         {
            sqlBuilder.Append("BanchePrincipali.IdBanca, MAX(STDBancheDitta.Descrizione) as NomeBanca, ");
         }

         // The bank id is IdBancaPrincipale when it is non-zero, otherwise IdBancaDitta, otherwise
         // 0. CastellettoLinea is used when STDBancheDitta has any row with a non-zero
         // IdBancaPrincipale and TipoRapporto 3; otherwise CastellettoBanca is used. The two
         // commitment columns are picked by TipoRapporto.
         sqlBuilder.Append(@"SUM(castellettoLinea) AS Castelletto, ImpegnoCastellettoEffetti = SUM(ImpegnoEffetti), 
						         ImpegnoCastellettoAnticipi = SUM(ImpegnoAnticipi)
                           FROM  (SELECT IdBanca = CASE ISNULL(CRDImpegnoCastellettoBanche.IdBancaPrincipale, 0) WHEN 0 THEN ISNULL(IdBancaDitta, 0) ELSE CRDImpegnoCastellettoBanche.IdBancaPrincipale END, 
					                       CastellettoLinea = CASE WHEN  (SELECT COUNT(*) from STDBancheDitta where IdBancaPrincipale <> 0 AND TipoRapporto = 3) > 0 THEN CastellettoLinea ELSE CastellettoBanca END, 
                                           CASE TipoRapporto WHEN 3 THEN CastellettoUtilizzLineaCredito WHEN 7 THEN MaxCastelletto ELSE 0 END AS ImpegnoEffetti,   
                                           CASE TipoRapporto WHEN 5 THEN CastellettoUtilizzLineaCredito WHEN 7 THEN MaxCastelletto ELSE 0 END AS ImpegnoAnticipi
                                  FROM  CRDImpegnoCastellettoBanche 		 
			                     ) AS BanchePrincipali 
		                   LEFT JOIN STDBancheDitta ON BanchePrincipali.IdBanca = STDBancheDitta.IdBanca ");

         if (raggruppatoBanca)
         {
            sqlBuilder.Append("GROUP BY BanchePrincipali.IdBanca ");
         }

         List<RigaInfoBanca> righeBanche = appDb.ExecuteRead<List<RigaInfoBanca>>(sqlBuilder.ToString());
         //Aggiungo alle banche una finta che tiene in considerazione tutto
         righeBanche.Add(new RigaInfoBanca(0, "Banca Non Indicata"));

         return righeBanche;
      }

      private List<RigaDatiAnalisiFinanziaria> GetDatiAnalisiFinanziaria(bool raggruppatoBanca)
      {
         var appDb = appb.DBCreate();

         //Ottengo i dati contabili
         StringBuilder sqlBuilder = new StringBuilder();

         sqlBuilder.Append("SELECT ");

         if (raggruppatoBanca)
         {
            // With grouping, the bank id is resolved the same way as in GetDatiBanche, so the ids
            // match the bank list when the sheets are filtered.
            sqlBuilder.Append("IdBanca= CASE ISNULL(B.IdBancaPrincipale, 0) WHEN 0 THEN ISNULL(C.IdBancaDitta, 0) ELSE B.IdBancaPrincipale END, ");
         }

         // Importo is summed per (bank,) type and due date into the temp table named by
         // TempTablePlaceHolder; types 26 and 99 are left out.
         sqlBuilder.AppendFormat(@" C.TipoScadenza, C.Datascadenza, SUM(Importo) AS Importo 
                               INTO {0}
                               FROM CRDAnalisiFinanziaria C
                               LEFT JOIN CRDImpegnoCastellettoBanche  B ON B.IdBancaDitta = C.IdBancaDitta
                               WHERE C.TipoScadenza NOT IN (26,99)
                               GROUP BY ", TempTablePlaceHolder);

         if (raggruppatoBanca)
         {
            sqlBuilder.Append("CASE ISNULL(B.IdBancaPrincipale, 0) WHEN 0 THEN ISNULL(C.IdBancaDitta, 0) ELSE B.IdBancaPrincipale END, ");
         }

         sqlBuilder.Append("C.TipoScadenza, C.Datascadenza ");
         //Genero la temporanea
         TempTable datiResult = CreateTempTable<RigaDatiAnalisiFinanziaria>("TemporaneoAnalisiFinanziaria", sqlBuilder.ToString());

         //Recupero i dati dalla temporanea
         sqlBuilder.Clear();

         if (raggruppatoBanca)
         {
            // Ordering by bank, then type, then date keeps each sheet's rows grouped; within one
            // type, earlier dates come first.
            sqlBuilder.AppendFormat("SELECT * FROM {0} ORDER BY IdBanca, TipoScadenza, DataScadenza ", datiResult.TableName);
         }
         else
         {
            sqlBuilder.AppendFormat("SELECT * FROM {0} ORDER BY TipoScadenza, DataScadenza ", datiResult.TableName);
         }

         return appDb.ExecuteRead<List<RigaDatiAnalisiFinanziaria>>(sqlBuilder.ToString());
      }

      private decimal GetSaldiInizialiTotali()
      {
         var appDb = appb.DBCreate();

         StringBuilder sqlBuilder = new StringBuilder();
         // DISTINCT works on (Importo, CodConto) pairs, so two initial-balance rows with the same
         // amount and account count once. Rows with no matching bank have a null IdBanca and are
         // excluded by IdBanca != 0.
         sqlBuilder.Append(@"WITH SaldiIniziali (Importo, CodConto) 
                         AS 
                            (SELECT DISTINCT Importo, CodConto 
                             FROM CRDAnalisiFinanziaria C 
                             LEFT JOIN STDBancheDitta D ON C.IdBancaDitta = D.IdBanca 
                             WHERE TipoScadenza = 1 AND IdBanca != 0)
                        SELECT SUM (Importo) AS ToImporto
                        FROM SaldiIniziali ");

         return appDb.ExecuteScalar<decimal>(sqlBuilder.ToString(), (DataParameters)null);
      }

      /// <summary>
      /// Updates the castelletto columns of the given temp table from CRDImpegnoCastellettoBanche
      /// rows matched on IdBanca = IdBancaDitta.
      /// </summary>
      private void ValorizzaCastelletto(TempTable datiAnalisiFinanziaria)
      {
         var appDb = appb.DBCreate();

         StringBuilder sqlBuilder = new StringBuilder();

         sqlBuilder.Clear();

         sqlBuilder.AppendFormat(@"UPDATE E
                              SET Castelletto = IsNull(SUM(CastellettoLinea),0),
                                  ImpegnoCastellettoEffetti = CASE WHEN TipoRapporto= 3 OR TipoRapporto = 7 THEN CastellettoUtilizzLineaCredito ELSE 0 END,
                                  ImpegnoCastellettoAnticipi = CASE WHEN TipoRapporto= 5 OR TipRapporto = 7 THEN CastellettoUtilizzLineaCredito ELSE 0 END
                              FROM {0} E 
                              LEFT JOIN CRDImpegnoCastellettoBanche
                              ON (E.IdBanca = CRDImpegnoCastellettoBanche.IdBancaDitta)", datiAnalisiFinanziaria.TableName);

         appDb.ExecuteCommand(sqlBuilder.ToString());
      }

   }
}
