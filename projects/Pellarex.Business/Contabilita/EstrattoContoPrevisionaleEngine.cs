/*
 * Builds a forecast account statement from CRDEstrattoContoPrev, either as a pivot data table for
 * the "Refresh" action or as an Excel workbook for "EsportaExcel". Read seeds the period from the
 * application date and the fiscal year, and loads a saved pivot layout. The pivot path runs one
 * query whose WHERE clause and parameters come from SqlWhere. The Excel path copies a template and
 * fills it from a temporary table built by GetDatiEstrattoConto. Before the rows are read back,
 * ValorizzaCastelletto computes a running effects balance per bank, then deletes
 * provisional-income rows and rows outside the period. Both paths take their filters (counterparty
 * type, counterparty, category, months, years) from Entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine behind the forecast statement view. Filter state lives in the entity produced by
    /// Read, and the actions run against that entity.
    /// </summary>
    public class EstrattoContoPrevisionaleEngine : DataViewEngineBase
    {
        /// <summary>
        /// Template file name. It is looked up under an "Excel" subfolder of the user report path
        /// first, then of the standard report path.
        /// </summary>
        private const string mFoglioExcel = "EstrattoContoPrevisionale.xlsx";
        /// <summary>
        /// Worksheet row of the last written data row. It starts at the header row 3, which
        /// CreaListaColonne reads, and ScriviRiga increments it before writing, so the first data
        /// row is 4. Nothing in this class resets it.
        /// </summary>
        private int mMaxRow = 3;
        protected EstrattoContoPrevisionaleEngine(string itemName)
            : base(itemName)
        { }

        /// <summary>
        /// Typed view of the base entity. It is null until Read has assigned mEntity, or when
        /// mEntity holds another type.
        /// </summary>
        protected EstrattoContoPrevisionaleEntity Entity
        {
            get { return mEntity as EstrattoContoPrevisionaleEntity; }
        }

        /// <summary>
        /// Dispatches the view actions. It returns null for an unknown name. GetDataParameters is
        /// called with "Refresh" whichever action is requested.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            AbstractParamEntityExtension.GetDataParameters(this.Entity, "Refresh");
            switch (actionName)
            {
                case "Refresh":
                    result = LeggiDatiPivot();
                    break;
                // The export stops on the template check and returns only its messages.
                // GeneraFoglioExcel is never reached when neither template copy exists.
                case "EsportaExcel":
                    EseguiCheck(result);
                    if (result.HasMessages)
                    {
                        return result;
                    }
                    result = GeneraFoglioExcel();
                    break;
                default:
                    return null;
            }
            return result;
        }

        /// <summary>
        /// Sets the default period from the application date. MeseDa is the current month. MeseA is
        /// the fiscal year's last month when that comes later in the calendar year, otherwise
        /// December. Example: date in March with the year ending in June gives 3 to 6; date in
        /// August with the year ending in June gives 8 to 12. Both years are the current year, so
        /// the period never crosses into the next calendar year.
        /// </summary>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            this.Entity.MeseDa = (RicorrenzaAnnualeMese)UserContext.Current.DataApplicazione.Month;
            this.Entity.MeseA = (RicorrenzaAnnualeMese)(esercizio.DataFine.Month > (int)Entity.MeseDa ? esercizio.DataFine.Month : 12);
            Entity.AnnoDa = UserContext.Current.DataApplicazione.Year;
            Entity.AnnoA = UserContext.Current.DataApplicazione.Year;
            GetLayoutPivot();
            return mEntity;
        }
        /// <summary>
        /// Copies the user's default pivot layout into the entity only when it is valid. Otherwise
        /// the entity keeps whatever layout base.Read left in it.
        /// </summary>
        private void GetLayoutPivot()
        {
            PivotDataQueryDefinition layout;
            layout = AlbeTorCommon.GetLayoutPivotPredefinito(AlbeTor, "EstrattoContoPrevisionale", UserContext.Current.User);
            if (layout.IsValid)
            {
                Entity.LayoutPivot = layout.LayoutXML;
            }
        }

        /// <summary>
        /// Produces the .xlsx export. The template is copied to a temp file and the data sheet is
        /// filled row by row with ScriviRiga. Columns are mapped from the template's row 3 headers,
        /// stopping at the two excluded headers. The workbook is then saved and wrapped in a
        /// BinaryResultEntity.
        /// </summary>
        private BinaryResultEntity GeneraFoglioExcel()
        {
            List<RigaDatiEstrattoConto> lista = GetDatiEstrattoConto();
            string fileTemplateExcel = string.Empty;
            var listaEscluse = new string[] { "CastellettoTotale", "FidoSuCastelletto" };
            fileTemplateExcel = Path.Combine(ServerSettings.RptUserPath, "Excel", mFoglioExcel);
            // Falls back to the standard report folder when the user folder has no copy of the
            // template.
            if (!File.Exists(fileTemplateExcel)) { fileTemplateExcel = Path.Combine(ServerSettings.RptPath, "Excel", mFoglioExcel); }
            string fileNameResult = Pellarex.EstroAF.Core.TempFileHelper.GetTempFileName(".xlsx");
            File.Copy(fileTemplateExcel, fileNameResult);
            // File.Copy carries the template's attributes over, so a read-only template would
            // otherwise give a read-only output that EPPlus could not save.
            File.SetAttributes(fileNameResult, FileAttributes.Normal);
            try
            {
                ExcelPackage pacchettoExcel = new ExcelPackage(new FileInfo(fileNameResult));
                // The sheet is looked up by its exact name. The template must contain a sheet
                // called "Tabella dei Dati".
                ExcelWorksheet workSheet = pacchettoExcel.Workbook.Worksheets["Tabella dei Dati"];
                Dictionary<string, int> listaColonne = CreaListaColonne(workSheet, 3, 1, listaEscluse);
                foreach (RigaDatiEstrattoConto riga in lista)
                {
                    ScriviRiga(riga, workSheet, listaColonne);
                }
                pacchettoExcel.Save();
                return new BinaryResultEntity(fileNameResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the temporary copy never outlives this call.
                File.Delete(fileNameResult);

            }
        }
        /// <summary>
        /// Lists the distinct banks referenced by statement rows that are not excluded from cash
        /// flow, ordered by description. Fido is negated so the credit line reads as a negative
        /// balance, the same way GetDatiEstrattoConto selects it.
        /// </summary>
        private List<RigaDatiBanca> GetDatiBanche()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT DISTINCT IdBancaDitta, STDBancheDitta.Descrizione, STDBancheDitta.CastellettoEffetti, (STDBancheDitta.Fido * -1) as Fido ");
            sb.Append("FROM CRDEstrattoContoPrev ");
            sb.Append("LEFT JOIN STDBancheDitta ON STDBancheDitta.IdBanca = CRDEstrattoContoPrev. IdBancaDitta ");
            sb.Append("WHERE NonConsiderareInCashFlow = 0 ");
            sb.Append("ORDER BY STDBancheDitta.Descrizione ");
            return db.ExecuteRead<List<RigaDatiBanca>>(sb.ToString());
        }

        /// <summary>
        /// Materialises the filtered statement into a temporary table, computes the effects balance
        /// on it, then returns all rows ordered by date, bank and descending TipoDocumento. No date
        /// filter is applied here. The period is only enforced later, inside ValorizzaCastelletto,
        /// after the running balances have been computed from the full data.
        /// </summary>
        private List<RigaDatiEstrattoConto> GetDatiEstrattoConto()
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("SELECT AC.IdAnagrafica AS IdAnagrafica, DataScadenza AS DataOperazione, Entrata, Uscita, Entrata - Uscita AS Saldo, Partita, ");
            sb.Append("STDTipologiePagamento.Descrizione as TipologiaPagamento, RagioneSociale, ");
            // Maps document types to operation labels. The code bound to @SaldoIniziale becomes
            // "Saldo Iniziale". Types that match no listed code fall back to "Effetti" when
            // Effetto is 1, otherwise "Saldi contabili".
            sb.Append("TipoOperazione = CASE CRDEstrattoContoPrev.TipoDocumento WHEN @SaldoIniziale THEN 'Saldo Iniziale' WHEN 0 THEN 'Registrazioni Extra Contabili'  ");
            sb.Append("WHEN 2 THEN 'Ordini Aperti' WHEN 11 THEN 'Ordini Aperti' WHEN 3 THEN 'Ddt da Fatturare' WHEN 12 THEN 'Ddt da Fatturare' WHEN 4 THEN 'Fatture da registrare' ");
            sb.Append("WHEN 13 THEN 'Fatture da registrare' ELSE CASE CRDEstrattoContoPrev.Effetto WHEN 1 THEN 'Effetti' ELSE 'Saldi contabili' END END, ");
            sb.Append("STDBancheDitta.Descrizione AS Banca, STDBancheDitta.Descrizione AS BancaOriginale, CRDEstrattoContoPrev.IdBancaDitta, CastellettoEffetti, (STDBancheDitta.Fido * -1) as Fido, ");
            sb.Append("CRDEstrattoContoPrev.TipoDocumento, CRDEstrattoContoPrev.TipoRegistrazione as Descrizione, CRDEstrattoContoPrev.Effetto, STDBancheDitta.CastellettoEffetti as CastellettoBanca ");
            // SELECT INTO the placeholder. CreateTempTable receives the whole text and creates the
            // table from it.
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);                        
            sb.Append("FROM CRDEstrattoContoPrev ");
            sb.Append("LEFT JOIN STDBancheDitta ON STDBancheDitta.IdBanca = CRDEstrattoContoPrev.IdBancaDitta ");
            sb.Append("LEFT JOIN STDTipologiePagamento ON STDTipologiePagamento.IdTipologiaPagamento = CRDEstrattoContoPrev.TipologiaPagamento ");
            sb.Append("LEFT JOIN STDTipologieDocumento ON STDTipologieDocumento.TipoDocumento = CRDEstrattoContoPrev.TipoDocumento ");
            // Only the client registry is joined when the type is Cliente. For Fornitore and for
            // Entrambi the supplier registry is joined, so the AC columns come from suppliers in
            // both of those cases.
            sb.AppendFormat("LEFT JOIN {0} AC ON CRDEstrattoContoPrev.IDAnagrafica = AC.IdAnagrafica ",
                Entity.TipoAnagrafica == TipoControparte.Cliente ? "STDAnagraficaClienti" : "STDAnagraficaFornitori");
            // Length after the FROM clause. Each later filter compares against it to decide
            // whether it opens the WHERE or extends it with AND.
            int lunghezzaSenzaFiltri = sb.Length;
            if (Entity.TipoAnagrafica != TipoControparte.Entrambi)
            {
                // Rows whose TipoAnagrafica is 0 pass for either counterparty type.
                sb.Append("WHERE (CRDEstrattoContoPrev.TipoAnagrafica = @TipoAnagrafica OR CRDEstrattoContoPrev.TipoANagrafica = 0) ");
            }
            if (Entity.Controparte != 0)
            {
                if (sb.Length == lunghezzaSenzaFiltri)
                {
                    sb.Append("WHERE CRDEstrattoContoPrev.IdAnagrafica = @IdAnagrafica ");
                }
                else
                {
                    sb.Append("AND CRDEstrattoContoPrev.IdAnagrafica = @IdAnagrafica ");
                }
            }
            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaAnagrafica))
            {
                if (Entity.TipoAnagrafica == TipoControparte.Cliente)
                {
                    if (sb.Length == lunghezzaSenzaFiltri)
                    {
                        sb.Append("WHERE AC.CodCatCliente = @Categoria ");
                    }
                    else
                    {
                        sb.Append("AND AC.CodCatCliente = @Categoria ");
                    }

                }
                else
                    if (sb.Length == lunghezzaSenzaFiltri)
                {
                    sb.Append("WHERE AC.CodCatFornitore = @Categoria ");
                }
                else
                {
                    sb.Append("AND AC.CodCatFornitore = @Categoria ");
                }
            }
            // All four parameters are always passed, even when their clause was not appended. The
            // fixed 199 is the code the label CASE treats as the initial balance.
            DataParameters pars = new DataParameters
            {
                new DataParameter("@SaldoIniziale", DataType.Int, 199),
                new DataParameter("@IdAnagrafica", DataType.Int, Entity.Controparte),
                new DataParameter("@Categoria", DataType.String, Entity.CategoriaAnagrafica),
                new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica)
            };
            TempTable datiEstrattoConto = CreateTempTable<RigaDatiEstrattoConto>("TemporaneoEstratto", sb.ToString(), pars);
            ValorizzaCastelletto(datiEstrattoConto);
            // The builder is reused for the final read, which happens after ValorizzaCastelletto
            // has updated and pruned the temp table.
            sb.Clear();
            sb.AppendFormat("SELECT * FROM {0} ORDER BY DataOperazione, IdBancaDitta, TipoDocumento DESC ", datiEstrattoConto.TableName);
            return db.ExecuteRead<List<RigaDatiEstrattoConto>>(sb.ToString());
        }

        private void AggiungiRigheFittizieBanche(TempTable datiEstrattoConto)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sb.AppendFormat("SELECT DISTINCT DataOperazione FROM {0} ", datiEstrattoConto.TableName);
            List<RigaDatiEstrattoConto> lista = db.ExecuteRead<List<RigaDatiEstrattoConto>>(sb.ToString());
            foreach (RigaDatiEstrattoConto riga in lista)
            {
                DataParameters par = new DataParameters
                {
                    new DataParameter("@DataOperazione", DataType.Date, riga.DataOperazione)
                };
                sb.Clear();
                sb.AppendFormat("INSERT INTO {0} (DataOperazione, Entrata, Uscita, Saldo, Banca, BancaOriginale, IdBancaDitta, CastellettoEffetti, Effetto, Fido, CastellettoBanca) ", datiEstrattoConto.TableName);
                sb.Append("SELECT @DataOperazione, 0 AS Entrata, 0 AS Uscita, 0 As Saldo, STDBancheDitta.Descrizione As Banca, STDBancheDitta.Descrizione As BancaOriginale, IdBanca as IdBancaDitta, ");
                sb.Append("CastellettoEffetti, 0 as Effetto, (STDBancheDitta.Fido * -1) as Fido, STDBancheDitta.CastellettoEffetti as CastellettoBanca ");
                sb.Append("FROM STDBancheDitta ");
                sb.AppendFormat("LEFT JOIN (SELECT DISTINCT IDBancaDitta FROM {0} WHERE DataOperazione = @DataOperazione) AS  Info  ", datiEstrattoConto.TableName);
                sb.Append("ON IdBanca = Info.IdBancaDitta ");
                sb.Append("WHERE IdBancaDitta Is NULL ");
                sb.AppendFormat("AND IdBanca IN (SELECT DISTINCT IDBancaDitta FROM {0}) ", datiEstrattoConto.TableName);

                db.ExecuteCommand(sb.ToString(), par);
            }
        }

        /// <summary>
        /// Computes, per bank, a running effects balance stored in CastellettoEffetti. First
        /// ImpostaSaldoInizialeCastellettoEffetti puts a starting value on each bank's
        /// initial-balance row (199). Then each in-period row of the bank is walked in date order.
        /// Effect rows of type 198 add their Saldo and other effect rows subtract it. Every row
        /// except the 199 row receives the current value. Example: start 1500, effect of 1000 on
        /// 10th, effect of 500 on 20th gives 500 then 0. When a bank has no 199 row, the walk
        /// starts from 0.
        /// </summary>
        private void ValorizzaCastelletto(TempTable datiEstrattoConto)
        {
            List<RigaDatiBanca> LstBanche = GetDatiBanche();
            ImpostaSaldoInizialeCastellettoEffetti(datiEstrattoConto);
            decimal SaldoIniziale;
            foreach (RigaDatiBanca riga in LstBanche)
            {
                List<RigaDatiEstrattoConto> lstMovimentiBanca = GetMovimentiBanca(datiEstrattoConto, riga.BancaDitta);
                // Only the first 199 row found is used. GetMovimentiBanca sorts TipoDocumento
                // descending, so on its date it comes before the other rows.
                RigaDatiEstrattoConto rigaEstrattoConto = lstMovimentiBanca.Where(a => a.TipoDocumento == 199).FirstOrDefault();
                if (rigaEstrattoConto != null)
                {
                    SaldoIniziale = rigaEstrattoConto.CastellettoEffetti;
                }
                else
                {
                    SaldoIniziale = 0;
                }
                foreach (RigaDatiEstrattoConto rigaEstratto in lstMovimentiBanca)
                {
                    if (rigaEstratto.Effetto == 1)
                    {
                        if (rigaEstratto.TipoDocumento == 198)
                        {
                            SaldoIniziale += rigaEstratto.Saldo;
                        }
                        else
                        {
                            SaldoIniziale -= rigaEstratto.Saldo;
                        }
                    }
                    if (rigaEstratto.TipoDocumento != 199)
                    {
                        rigaEstratto.CastellettoEffetti = SaldoIniziale;
                    }
                }
                // Writes the modified rows back to the temp table. Refresh then runs before the
                // next bank's rows are read.
                DataDBFactory.DBCreate().ExecuteUpdate(lstMovimentiBanca,
                    "SELECT * FROM " + datiEstrattoConto.TableName);
                Refresh(datiEstrattoConto);
            }
            // The order matters. Type 198 rows are deleted only after they have raised the running
            // balance, and out-of-period rows only after the per-bank walk, which itself only read
            // in-period rows.
            EliminazioneEntrateProvvisorie(datiEstrattoConto.TableName);
            EliminaOperazioniFuoriSelezione(datiEstrattoConto.TableName);
        }

        /// <summary>
        /// Deletes temp rows dated before the first day of MeseDa/AnnoDa or after the last day of
        /// MeseA/AnnoA. These are the same bounds GetMovimentiBanca and SqlWhere use.
        /// </summary>
        private void EliminaOperazioniFuoriSelezione(string tableName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters pars = new DataParameters
            {
                new DataParameter("@PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese((int)Entity.MeseDa, Entity.AnnoDa)),
                new DataParameter("@PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese((int)Entity.MeseA, Entity.AnnoA))
            };
            sb.AppendFormat("DELETE FROM {0} ", tableName);
            sb.Append("WHERE DataOperazione < @PeriodoDa OR DataOperazione > @PeriodoA ");
            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Removes the provisional-income rows (type 198) from the temp table. SqlWhere excludes
        /// the same code from the pivot query, so neither output lists them.
        /// </summary>
        private void EliminazioneEntrateProvvisorie(string tableName)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters pars = new DataParameters();
            sb.AppendFormat("DELETE FROM {0} ", tableName);
            sb.Append("WHERE TipoDocumento = @EntrataProvvisoria ");
            pars.Add(new DataParameter("@EntrataProvvisoria", DataType.Int, 198));

            db.ExecuteCommand(sb.ToString(), pars);
        }
        /// <summary>
        /// Reads one bank's rows inside the selected period. The order is by date, then descending
        /// TipoDocumento, so the 199 and 198 rows of a date come before the ordinary ones. This
        /// order drives the running balance in ValorizzaCastelletto.
        /// </summary>
        private List<RigaDatiEstrattoConto> GetMovimentiBanca(TempTable datiEstrattoConto, int bancaDitta)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters pars = new DataParameters
            {
                new DataParameter("@PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese((int)Entity.MeseDa, Entity.AnnoDa)),
                new DataParameter("@PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese((int)Entity.MeseA, Entity.AnnoA)),
                new DataParameter("@Banca", DataType.Int, bancaDitta)
            };
            sb.Append("SELECT * ");
            sb.AppendFormat("FROM {0} ", datiEstrattoConto.TableName);
            sb.Append("WHERE IdBancaDitta = @Banca ");
            sb.Append("AND DataOperazione BETWEEN  @PeriodoDa AND @PeriodoA ");
            sb.Append("ORDER BY DataOperazione, TipoDocumento DESC ");
            return db.ExecuteRead<List<RigaDatiEstrattoConto>>(sb.ToString(), pars);
        }

        /// <summary>
        /// Sets CastellettoEffetti on each bank's 199 row to the sum of Entrata minus Uscita over
        /// all that bank's Effetto = 1 rows in the temp table, whatever their date. Example:
        /// effects of 1000 and 500 give 1500. A bank with no effect rows is not matched by the
        /// inner join, so its 199 row keeps the value first selected from
        /// STDBancheDitta.CastellettoEffetti.
        /// </summary>
        private void ImpostaSaldoInizialeCastellettoEffetti(TempTable datiEstrattoConto)
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Clear();
            sb.Append("UPDATE E ");
            sb.Append("SET CastellettoEffetti = IsNull(tblCastellettoIniziale.SaldoIniziale,0)  ");
            sb.AppendFormat("FROM {0} E ", datiEstrattoConto.TableName);
            sb.Append("INNER JOIN (SELECT SUM(Entrata-Uscita) as SaldoIniziale, IdBancaDitta  ");
            sb.AppendFormat("FROM {0} WHERE Effetto = 1 ", datiEstrattoConto.TableName);
            sb.Append("GROUP BY IdBancaDitta) as tblCastellettoIniziale ");
            sb.Append("ON (E.IdBancaDitta = tblCastellettoIniziale.IdBancaDitta)  ");
            sb.Append("WHERE E.TipoDocumento = @SaldoIniziale ");
            DataParameters pars = new DataParameters
            {
                new DataParameter("@SaldoIniziale", DataType.Int, 199)
            };

            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Adds a blocking message with code -1 when the template is in neither report folder. The
        /// message is added to the caller's result, which Action then inspects.
        /// </summary>
        private void EseguiCheck(ResultEntity result)
        {
            if (!File.Exists(Path.Combine(Pellarex.EstroAF.Engines.ServerSettings.RptPath, "Excel", mFoglioExcel))
                && !File.Exists(Path.Combine(Pellarex.EstroAF.Engines.ServerSettings.RptUserPath, "Excel", mFoglioExcel)))
            {
                result.MessageList.Add(new MessageItem("Il template xlsx indicato non è esistente", -1));
            }
        }
        /// <summary>
        /// Runs the pivot query directly on CRDEstrattoContoPrev and returns the table under the
        /// key "DatiPivot". It also returns the table when it is empty, adding a warning in that
        /// case.
        /// </summary>
        private ResultEntity LeggiDatiPivot()
        {

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters pars = new DataParameters();
            ResultEntity result = new ResultEntity();
            sb.Append("SELECT E.IdDoc, E.IDAnagrafica as IdAnagrafica, YEAR(DataScadenza) AS Anno, CASE MONTH(DataScadenza) ");
            // Month labels carry a two-digit prefix, so sorting them as text follows calendar
            // order.
            sb.Append(" WHEN 1 THEN '01 - Gennaio' WHEN 2 THEN '02 - Febbraio' WHEN 3 THEN '03 - Marzo' WHEN 4 THEN '04 - Aprile' WHEN 5 THEN '05 - Maggio' WHEN 6 THEN '06 - Giugno' ");
            sb.Append(" WHEN 7 THEN '07- Luglio' WHEN 8 THEN '08 - Agosto' WHEN 9 THEN '09 - Settembre' WHEN 10 THEN '10 - Ottobre' WHEN 11 THEN '11 - Novembre' WHEN 12 THEN '12 - Dicembre' ");
            sb.Append("END AS Mese, ");
            sb.Append("DataScadenza AS Giorno, TipoRegistrazione, E.RagioneSociale, Effetto, Entrata - Uscita as Saldo, STDBancheDitta.Descrizione AS BancaDitta, ");
            // Same labelling as GetDatiEstrattoConto, with one extra case: type 17 is labelled as
            // open orders.
            sb.Append("CASE E.TipoDocumento WHEN @SaldoIniziale THEN 'Saldo Iniziale' WHEN 0 THEN 'Registrazioni Extra Contabili' ");
            sb.Append("WHEN 2 THEN 'Ordini Aperti' WHEN 11 THEN 'Ordini Aperti' WHEN 3 THEN 'Ddt da Fatturare' WHEN 12 THEN 'Ddt da Fatturare' WHEN 4 THEN 'Fatture da registrare' ");
            sb.Append("WHEN 13 THEN 'Fatture da registrare' WHEN 17 THEN 'Ordini aperti' ELSE CASE Effetto WHEN 1 THEN 'Effetti' ELSE 'Saldi contabili' END END AS TipoOperazione, ");
            switch (Entity.TipoAnagrafica)
            {
                case TipoControparte.Entrambi:
                    // With both types selected, the category comes from the client registry when
                    // the row's TipoAnagrafica is 1, otherwise from the supplier registry. Missing
                    // categories become empty strings.
                    sb.Append("CASE E.TipoAnagrafica WHEN 1 THEN ISNULL(AC.CodCatCliente,'') ELSE ISNULL(AF.CodCatFornitore,'') END AS Categoria "); break;
                case TipoControparte.Cliente:
                    sb.Append("ISNULL(AC.CodCatCliente,'') AS Categoria "); break;
                case TipoControparte.Fornitore:
                    sb.Append("ISNULL(AF.CodCatFornitore,'') AS Categoria "); break;
            }
            sb.Append("FROM CRDEstrattoContoPrev E ");
            sb.Append("LEFT JOIN STDAnagrafiche ON E.IDAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // The joins must mirror the Categoria switch above: the AC and AF aliases exist only
            // in the cases that join them.
            switch (Entity.TipoAnagrafica)
            {
                case TipoControparte.Entrambi:
                    sb.AppendFormat("LEFT JOIN STDAnagraficaClienti AC ON STDAnagrafiche.IDAnagrafica = AC.IdAnagrafica ");
                    sb.AppendFormat("LEFT JOIN STDAnagraficaFornitori AF ON STDAnagrafiche.IDAnagrafica = AF.IdAnagrafica ");
                    break;
                case TipoControparte.Cliente:
                    sb.AppendFormat("LEFT JOIN STDAnagraficaClienti AC ON STDAnagrafiche.IDAnagrafica = AC.IdAnagrafica ");
                    break;
                case TipoControparte.Fornitore:
                    sb.AppendFormat("LEFT JOIN STDAnagraficaFornitori AF ON STDAnagrafiche.IDAnagrafica = AF.IdAnagrafica ");
                    break;
            }
            sb.Append("LEFT JOIN STDBancheDitta ON E.IdBancaDitta = STDBancheDitta.IdBanca ");
            sb.Append("LEFT JOIN STDTipologieDocumento T ON E.TipoDocumento = T.TipoDocumento ");
            // SqlWhere adds its parameters to pars as it builds the clause. The @SaldoIniziale
            // parameter is added afterwards, and the order of parameters does not matter for the
            // query.
            sb.Append(SqlWhere(pars));
            sb.Append("ORDER BY E.DataScadenza DESC");
            DataTable t = new DataTable();

            pars.Add(new DataParameter("@SaldoIniziale", DataType.Int, 199));
            db.ExecuteRead(t, sb.ToString(), pars);

            if (t.Rows.Count > 0)
            {
                result.Data.Add("DatiPivot", t);
            }
            else
            {
                result.Data.Add("DatiPivot", t);
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Warning));
            }
            return result;
        }
        /// <summary>
        /// Builds the pivot WHERE clause and registers the parameters it uses. Each optional filter
        /// opens the clause with WHERE when the builder is still empty, otherwise it adds AND. The
        /// period condition and the exclusion of type 198 are always present. As a result, the
        /// returned text is never empty and the final AND always follows an existing WHERE.
        /// </summary>
        private string SqlWhere(DataParameters pars)
        {
            StringBuilder sb = new StringBuilder();
            if (Entity.TipoAnagrafica != TipoControparte.Entrambi)
            {
                sb.Append("WHERE (TipoAnagrafica = @TipoAnagrafica OR TIpoANagrafica = 0) ");
                pars.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));
            }
            if (Entity.Controparte != 0)
            {
                if (sb.Length == 0)
                {
                    sb.Append("WHERE E.IdAnagrafica = @IdAnagrafica ");
                }
                else
                {
                    sb.Append("AND E.IdAnagrafica = @IdAnagrafica ");
                }
                pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.Controparte));
            }
            if (!string.IsNullOrWhiteSpace(this.Entity.CategoriaAnagrafica))
            {
                switch (this.Entity.TipoAnagrafica)
                {
                    // With both types, the category is compared through the same CASE that
                    // produces the Categoria column, so the filter matches the displayed value.
                    // Rows with no category compare as an empty string.
                    case TipoControparte.Entrambi:
                        if (sb.Length == 0)
                        {
                            sb.Append("WHERE CASE E.TipoAnagrafica WHEN 1 THEN ISNULL(AC.CodCatCliente,'') ELSE ISNULL(AF.CodCatFornitore,'') END = @Categoria ");
                        }
                        else
                        {
                            sb.Append("AND CASE E.TipoAnagrafica WHEN 1 THEN ISNULL(AC.CodCatCliente,'') ELSE ISNULL(AF.CodCatFornitore,'') END = @Categoria ");
                        }
                        break;
                    case TipoControparte.Cliente:
                        if (sb.Length == 0)
                        {
                            sb.Append("WHERE AC.CodCatCliente = @Categoria ");
                        }
                        else
                        {
                            sb.Append("AND AC.CodCatCliente = @Categoria ");
                        }
                        break;
                    case TipoControparte.Fornitore:
                        if (sb.Length == 0)
                        {
                            sb.Append("WHERE AF.CodCatFornitore = @Categoria ");
                        }
                        else
                        {
                            sb.Append("AND AF.CodCatFornitore = @Categoria ");
                        }
                        break;
                }
                pars.Add(new DataParameter("@Categoria", DataType.String, Entity.CategoriaAnagrafica));
            }
            if (sb.Length == 0)
            {
                sb.Append("WHERE DataScadenza BETWEEN @PeriodoDa AND @PeriodoA ");
            }
            else
            {
                sb.Append("AND DataScadenza BETWEEN @PeriodoDa AND @PeriodoA ");
            }
            // Period bounds are the first day of MeseDa/AnnoDa and the last day of MeseA/AnnoA.
            // Example: 3/2024 to 6/2024 gives 1 March to 30 June.
            pars.Add(new DataParameter("@PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese((int)Entity.MeseDa, Entity.AnnoDa)));
            pars.Add(new DataParameter("@PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese((int)Entity.MeseA, Entity.AnnoA)));
            sb.Append("AND E.TipoDocumento <> @EntrataProvvisoria ");
            pars.Add(new DataParameter("@EntrataProvvisoria", DataType.Int, 198));
            return sb.ToString();
        }

        /// <summary>
        /// Maps header text to column index, reading right from (row, col). Keys are lower-cased so
        /// they can be matched with the lower-cased property names in ScriviRiga. The scan stops at
        /// the first empty cell or at the first excluded header, so headers beyond an excluded one
        /// are never mapped. Example: headers "DataOperazione", "Entrata", "CastellettoTotale" map
        /// dataoperazione to 1 and entrata to 2. A repeated header makes Dictionary.Add throw, and
        /// a non-text header cell makes the string cast throw.
        /// </summary>
        private Dictionary<string, int> CreaListaColonne(ExcelWorksheet workSheet, int row, int col, string[] listaEscluse = null)
        {
            Dictionary<string, int> vRetVal = new Dictionary<string, int>();
            bool exit = false;
            while (!exit)
            {
                string s = (string)workSheet.Cells[row, col].Value;
                if (!string.IsNullOrEmpty(s))
                {
                    if (listaEscluse == null || (listaEscluse != null && !listaEscluse.AsQueryable().Contains(s)))
                    {
                        // The column only advances on a mapped header. An excluded or empty cell
                        // ends the loop instead.
                        vRetVal.Add(s.ToLower(), col++);
                    }
                    else
                    {
                        exit = true;
                    }
                }
                else
                {
                    exit = true;
                }
            }
            return vRetVal;
        }

        /// <summary>
        /// Writes one item on the next worksheet row. Each property whose lower-cased name is a
        /// mapped header goes to that column. Properties without a matching header are ignored. The
        /// row must implement ICustomTypeDescriptor, because the assignment below relies on it.
        /// </summary>
        private void ScriviRiga(AbstractTempTableItem riga, ExcelWorksheet workSheet, Dictionary<string, int> listaColonne)
        {

            ICustomTypeDescriptor typeDescriptor = riga;
            PropertyDescriptorCollection properties = typeDescriptor.GetProperties();
            mMaxRow++;
            foreach (PropertyDescriptor property in properties)
            {
                string propertyName = property.Name.ToLower();
                if (listaColonne.ContainsKey(propertyName))
                {
                    switch (property.PropertyType.Name)
                    {
                        case "DateTime":
                            DateTime data = (DateTime)property.GetValue(typeDescriptor);
                            // Dates that DBHelper considers null are left blank. Other dates
                            // become a DATE formula formatted dd/mm/yyyy, so Excel holds a real
                            // date value rather than text.
                            if (DBHelper.IsNullDate(data))
                            {
                                workSheet.Cells[mMaxRow, listaColonne[propertyName]].Value = "";
                            }
                            else
                            {
                                workSheet.Cells[mMaxRow, listaColonne[propertyName]].Style.Numberformat.Format = "dd/mm/yyyy";
                                workSheet.Cells[mMaxRow, listaColonne[propertyName]].Formula = string.Format("=DATE({0},{1},{2})",
                                    data.Year, data.Month, data.Day);
                            }

                            break;
                        case "Boolean":
                            // Booleans are written as 1 or 0.
                            workSheet.Cells[mMaxRow, listaColonne[propertyName]].Value = Convert.ToInt32(property.GetValue(typeDescriptor));
                            break;
                        default:
                            workSheet.Cells[mMaxRow, listaColonne[propertyName]].Value = property.GetValue(typeDescriptor);
                            break;
                    }
                }
            }
            // Fixed R1C1 formulas at absolute columns, so the template's columns must line up with
            // them. Column 17 is non-zero only when column 2 or column 10 differs on the next row.
            // In that case it is minus the smaller of column 12 and column 16, for example 5000
            // and 3000 give -3000. Column 18 adds column 17 to column 15.
            workSheet.Cells[mMaxRow, 17].FormulaR1C1 = "- (IF(OR(RC[-15] <> R[+1]C[-15], RC[-7] <> R[+1]C[-7]), IF(RC[-5] > RC[-1], RC[-1], RC[-5]), 0))";
            workSheet.Cells[mMaxRow, 18].FormulaR1C1 = "RC[-1] + RC[-3]";
            // Column 15 repeats column 13's value on the last row before column 2 or column 10
            // changes, and is 0 on other rows. On the last data row the comparison is against the
            // empty row below.
            workSheet.Cells[mMaxRow, 15].FormulaR1C1 = "IF(OR(RC[-13]<>R[+1]C[-13],RC[-5]<>R[+1]C[-5]),RC[-2],0)";

        }
    }
}
