/*
 * Rebuilds the bank cash-flow forecast from the launch parameters that the user fills in. Read
 * sets the date range, defaults and warnings on the entity. The "Execute" action then runs every
 * write in one transaction. With the CashFlow module licensed, the work goes to
 * ScadenzeFinanziariaBancheDataLayer, or CRDAnalisiFinanziaria is emptied. Otherwise
 * CRDEstrattoContoPrev is emptied and refilled by a fixed sequence of INSERT…SELECT statements.
 * Those statements share one parameter collection that grows as the sequence runs, so their order
 * matters.
 */
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Implementazione di default di <see cref="EstraiDatiEstrattoContoEngine"></see> 
    /// che implementa tutte le Action del Browse e della scheda 
    /// </summary>
    public class EstraiDatiEstrattoContoEngine : ActionViewEngineBase
    {
        protected EstraiDatiEstrattoContoEngine(string item) : base(item) { }

        /// <summary>
        /// property di comodo che azzera il lancio
        /// </summary>
        protected EstraiDatiEstrattoContoEntity Entity
        {
            get
            {
                // Every member reads and writes the launch parameters through this cast of the
                // base entity, so it relies on mEntity being an EstraiDatiEstrattoContoEntity.
                return (EstraiDatiEstrattoContoEntity)this.mEntity;
            }
        }

        /// <summary>
        /// Read dell'entity di testata
        /// </summary>
        /// <param name="param">Parametri con i quale viene richiesta la lettura</param>
        /// <returns>L'entity letta</returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The range starts from the application date of the current user context.
            Entity.DaDataElaborazione = UserContext.Current.DataApplicazione;
            // With CashFlow licensed, the end date is left as the null date and the principal-bank
            // check runs; without it, the end date is derived from month 12 of the start date's
            // year.
            if(LicenseHelper.IsEnabled(ModuliGestionali.CashFlow))
            {
                Entity.ADataElaborazione = DBHelper.NullDateValue;
            WarningBancaPrincipale();
            }
            else
            {
                Entity.ADataElaborazione = DateUtility.UltimoGiornoMese(12, Entity.DaDataElaborazione.Year);
            }

            Entity.SetParametriAziendaContabili(this.AlbeTor.GetParametriAziendaContabili()); 
            // Records whether forecast documents without a payment condition exist, using the
            // exclusion date that the entity already holds.
            Entity.EsistonoDoCPrevisionaliNoCondizionePagamento = CreateDataLayer<ScadenzeFinanziariaBancheDataLayer>("ScadenzeFinanziariaBancheDataLayer").ControlloDocumentiPrevisionali(Entity.EscludiDaCashFlowDocPrimaDi);

            Entity.InizializzaDefault(true);

            return Entity;
        }

        /// <summary>
        /// Click sui bottoni di azione del menu
        /// </summary>
        /// <param name="actionName">Action di cui fare l'override</param>
        /// <returns>Risposta all'action</returns>
        protected override ResultEntity Action(string actionName)
        {
            // Keeps whatever the base action produced, creating an empty result only when it
            // returns null, so the message added by the update has somewhere to go.
            ResultEntity res = base.Action(actionName) ?? new ResultEntity();

            // Only "Execute" triggers work here; any other action name returns the base result
            // untouched.
            switch (actionName)
            {
                case "Execute":
                    AggiornaDatiEstrattoConto(res);
                    break;
            }
            return res;
        }

        private void AggiornaDatiEstrattoConto(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            ScadenzeFinanziariaBancheDataLayer Layer = CreateDataLayer<ScadenzeFinanziariaBancheDataLayer>("ScadenzeFinanziariaBancheDataLayer");

            // Every delete and insert below runs in one transaction: any exception rolls back all
            // of them and is rethrown, and the connection is closed on both paths.
            try
            {
                db.Open();
                db.BeginTransaction();
                if (LicenseHelper.IsEnabled(ModuliGestionali.CashFlow))
                {
                    // EliminaDati only empties the financial-analysis table, with no
                    // recalculation; otherwise the data layer recalculates over the chosen range
                    // and document kinds and can add its own messages to the result.
                    if (Entity.EliminaDati)
                    {
                        CancellaDatiAnalisiFinanziaria(db);
                    }
                    else
                    {
                        Layer.AggiornaDatiAnalisiFlussiBanca(db, Entity.DaDataElaborazione, Entity.ADataElaborazione, Entity.IncludiDefinitive,
                            Entity.IncludiProvvisorie, Entity.IncludiPrevisionali, Entity.IncludiNonRegistrati, Entity.IncludiDistinteAnticipi, Entity.DatiPowerBI, result);
                    }
                }
                else
                {
                    // The table is fully cleared before rebuilding, so each run replaces the
                    // previous contents instead of adding to them.
                    this.CancellaDatiEstratto(db);
                    // The due-date temporary table is built on the same connection and
                    // transaction, so the inserts that follow can join it.
                    TempTable Scadenze = Layer.GetScadenze(db, Entity.IncludiPrevisionali, Entity.IncludiDefinitive, Entity.IncludiProvvisorie, Entity.IncludiNonRegistrati, false, Entity.DaDataElaborazione, Entity.ADataElaborazione);

                    this.AggiornaDatiEstratto(db, Scadenze);
                }
                db.CommitTransaction();
                result.MessageList.Add(new MessageItem("Aggiornamento Dati eseguito", -1, MessageType.Info));
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        private void AggiornaDatiEstratto(DataDB db, Pellarex.EstroAF.TempTable tabellaScadenze)
        {
            // One collection is shared by all the steps, and later steps add @PercInsoluti and
            // @SaldoIniziale to it. The castelletto step compares against @SaldoIniziale, so it
            // must run after the opening-balance step. The fictitious bank rows must come last,
            // because they are derived from the rows already inserted.
            DataParameters parameters = new DataParameters()
            {
                new DataParameter("@DaData", DataType.Date, Entity.DaDataElaborazione),
                new DataParameter("@AData", DataType.Date, Entity.ADataElaborazione)
            };

            //Aggiorno i dati delle scritture extracontabili 
            this.AggiungiDatiScrittureExtracontabili(db, tabellaScadenze, parameters);

            //Aggiungo le scadenze 
            this.AggiungiScadenze(db, tabellaScadenze, parameters);

            // Aggiungo le scadenze relative a effetti 
            this.AggiungiEffetti(db, tabellaScadenze, parameters);

            // Aggiungo Saldo iniziale 
            this.AggiungiSaldoIniziale(db, parameters);

            // Aggiungo le scadenze da provvisori per Castelletto
            this.AggiungiScadenzeDaProvvisoriPerCastelletto(db, tabellaScadenze, parameters);

            // Aggiungo righe fittizie delle banche presenti ma con armo 0
            this.AggiungiRigheFittizieBanche(db, tabellaScadenze);
        }

        /// <summary>
        /// Pads the table so that each bank already in it has a row on each of its dates. Example:
        /// if banks 1 and 2 both have rows but date D only holds bank 1 rows, a zero row typed 196
        /// is inserted for bank 2 on D.
        /// </summary>
        private void AggiungiRigheFittizieBanche(DataDB db, TempTable tabellaScadenze)
        {
            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("SELECT DISTINCT DataScadenza FROM CRDEstrattoContoPrev ");

            // Reads the distinct due dates once, before any padding is inserted, so the padding
            // rows add no new dates to the loop.
            List<RigaTemporaneoScadenze> scadenze = db.ExecuteRead<List<RigaTemporaneoScadenze>>(queryStr.ToString());
            foreach (var scadenza in scadenze) 
            {
                DataParameters parameters = new DataParameters()
                {                   
                    new DataParameter("@DataOperazione", DataType.Date, scadenza.DataScadenza)                    
                };

                // The builder is reused for each date, so it must be cleared before the insert is
                // composed.
                queryStr.Clear();
                queryStr.Append("INSERT INTO CRDEstrattoContoPrev (DataScadenza, Entrata, Uscita, IdBancaDitta, Effetto, TipoDocumento) ");
                queryStr.Append("SELECT @DataOperazione, 0 AS Entrata, 0 AS Uscita, IdBanca as IdBancaDitta,  0 as Effetto, 196 as TipoDocumento ");
                queryStr.Append("FROM STDBancheDitta ");
                // The LEFT JOIN with "IdBancaDitta Is NULL" keeps only the banks with no row on
                // this date. The IN clause limits it to banks present somewhere in the table, and
                // banks flagged NonConsiderareInCashFlow are skipped.
                queryStr.Append("LEFT JOIN (SELECT DISTINCT IDBancaDitta FROM CRDEstrattoContoPrev WHERE DataScadenza = @DataOperazione) AS  Info  ");
                queryStr.Append("ON IdBanca = Info.IdBancaDitta ");
                queryStr.Append("WHERE IdBancaDitta Is NULL ");
                queryStr.Append("AND IdBanca IN (SELECT DISTINCT IDBancaDitta FROM CRDEstrattoContoPrev) AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");

                db.ExecuteCommand(queryStr.ToString(), parameters);
            }
        }

        /// <summary>
        /// Adds customer rows (TipoAnagrafica 1) whose Effetto is non-zero, dated on DataDoc. They
        /// are written as incoming amounts of type 198, with no filter on the date range.
        /// </summary>
        private void AggiungiScadenzeDaProvvisoriPerCastelletto(DataDB db, TempTable tabellaScadenze, DataParameters parameters)
        {
            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("INSERT INTO CRDEstrattoContoPrev (DataScadenza, TipoRegistrazione, Entrata, Uscita, TipoDocumento, IdDoc, TipologiaPagamento, IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto, TipoAnagrafica) ");
            queryStr.Append("SELECT DataDoc AS DataScadenza, Annotazioni as TipoRegistrazione, ");
            queryStr.Append("isnull(ImportoApertura,0) AS Entrata, 0 as Uscita, ");
            queryStr.Append("@EntrataProvvisoria As TipoDocumento, 0 as IdDoc, 0 as TipologiaPagamento, STDanagrafiche.IDAnagrafica, RagioneSociale, ");
            queryStr.AppendFormat("IdBancaDitta, Partita, Effetto, {0}.TipoAnagrafica ", tabellaScadenze.TableName);
            queryStr.AppendFormat("FROM {0} INNER JOIN STDanagrafiche ON (STDanagrafiche.IdAnagrafica = {0}.IdAnagrafica) ", tabellaScadenze.TableName);
            queryStr.AppendFormat("LEFT OUTER JOIN STDBancheDitta ON ({0}.IdBancaDitta = STDBancheDitta.IdBanca) ", tabellaScadenze.TableName);
            queryStr.Append("WHERE TipoAnagrafica = 1 AND Effetto <> 0 AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");
            // Rows whose TipoDocumento is 0, @SaldoIniziale, 21 or 221 are left out.
            queryStr.Append("AND TipoDocumento <> 0 AND TipoDocumento <> @SaldoIniziale AND TipoDocumento <> 21 AND TipoDocumento <> 221 AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");

            // Added to the shared collection before the command runs; @SaldoIniziale is already
            // present from the preceding step.
            parameters.Add(new DataParameter("@EntrataProvvisoria", DataType.Int, 198));

            db.ExecuteCommand(queryStr.ToString(), parameters);
        }

        private void AggiungiSaldoIniziale(DataDB db, DataParameters parameters)
        {
            // When the start date equals the start of the current fiscal year, the day after it is
            // passed as the second date to the ledger layer; otherwise the start date is passed
            // unchanged.
            Esercizio esercizioCorrente = this.AlbeTor.GetEsercizio();
            DateTime datacorrenteDa = esercizioCorrente.DataInizio == Entity.DaDataElaborazione ? Entity.DaDataElaborazione.AddDays(1) : Entity.DaDataElaborazione;

            // A comma-separated list of the bank account codes that count for cash flow; with no
            // banks it is an empty string.
            string bancheDitta = string.Join(",", GetListaBancheDitta(db));


            SchedaContabileDataLayer schedaContabileLayer = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");

            schedaContabileLayer.InizializzaFiltri(false, true, true, string.Empty, false, false, true, true, true, true, bancheDitta, string.Empty, string.Empty, null,
                                                 string.Empty, TipoAnagraficaOperativa.Cliente, 0, Entity.DaDataElaborazione, datacorrenteDa.Date, DBHelper.NullDateValue, DBHelper.NullDateValue, true, true,
                                                 TipoBilancio.CIV, false);

            // Must run after InizializzaFiltri, since it fills the SaldiIniziali table that the
            // insert below reads.
            schedaContabileLayer.EseguiPreparazioneDati();

            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("INSERT INTO CRDEstrattoContoPrev (DataScadenza, TipoRegistrazione, Entrata, Uscita, TipoDocumento, IdDoc, TipologiaPagamento, IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto) ");
            queryStr.Append("SELECT CONVERT(DATETIME , @DaData, 103) as DataScadenza, 'SALDI INIZIALI' as TipoRegistrazione, ");
            // Splits each balance by sign: a balance of 500 gives Entrata 500 and Uscita 0, −200
            // gives Entrata 0 and Uscita 200, and 0 gives zero on both sides.
            queryStr.Append("ISNULL(CASE WHEN (Saldo >= 0)THEN ISNULL(Saldo, 0) END,0) AS Entrata, ");
            queryStr.Append("ISNULL(CASE WHEN (Saldo <= 0) THEN ISNULL((-Saldo), 0) END,0) AS Uscita, ");
            queryStr.Append("@SaldoIniziale As TipoDocumento, 0 as IdDoc, 0 as TipologiaPagamento, 0 As IDAnagrafica, '' as RagioneSociale, ");
            queryStr.Append("IdBanca as IdBancaDitta, '' as Partita, 0 as Effetto ");
            queryStr.AppendFormat("FROM {0} LEFT JOIN STDBancheDitta ON {0}.CodConto = STDBancheDitta.CodConto ", schedaContabileLayer.SaldiIniziali.TableName);
            queryStr.Append("WHERE (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");

            // Also used by the castelletto step, which relies on this parameter already being in
            // the shared collection.
            parameters.Add(new DataParameter("@SaldoIniziale", DataType.Int, 199));

            db.ExecuteCommand(queryStr.ToString(), parameters);
        }

        /// <summary>
        /// Collects CodConto of the banks whose NonConsiderareInCashFlow equals 0; a NULL flag does
        /// not match this comparison, so those banks are left out.
        /// </summary>
        private List<string> GetListaBancheDitta(DataDB db)
        {
            var listaBanche = new List<string>();

            StringBuilder queryStr = new StringBuilder();
            queryStr.Append("SELECT CodConto FROM STDBancheDitta WHERE NonConsiderareInCashFlow = 0 ");
            DataTable BancheDitta = new DataTable();

            db.ExecuteRead(BancheDitta, queryStr.ToString());

            if (BancheDitta.Rows.Count > 0)
            {
                foreach(DataRow riga in BancheDitta.Rows)
                {
                    listaBanche.Add(riga.GetField<string>("CodConto"));
                }
            }

            return listaBanche;
        }

        /// <summary>
        /// Adds customer effects (Effetto non-zero) as incoming amounts reduced by the expected
        /// unpaid percentage. For example, ImportoApertura 1000 with PercentualeInsoluti 5 gives an
        /// Entrata of 950.
        /// </summary>
        private void AggiungiEffetti(DataDB db, TempTable tabellaScadenze, DataParameters parameters)
        {
            StringBuilder queryStr = new StringBuilder();


            parameters.Add(new DataParameter("@PercInsoluti", DataType.Decimal, Entity.PercentualeInsoluti));

            queryStr.Append("INSERT INTO CRDEstrattoContoPrev (DataScadenza, TipoRegistrazione, Entrata, Uscita, TipoDocumento, IdDoc, TipologiaPagamento, IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto, TipoAnagrafica) ");
            queryStr.Append("SELECT DataScadenza, Annotazioni as TipoRegistrazione, ");
            queryStr.Append("(isnull(ImportoApertura,0) * (100 - @PercInsoluti)/100) as Entrata, 0 as Uscita, ");
            queryStr.AppendFormat("TipoDocumento, IdDoc, IdTipologiaPagamento as TipologiaPagamento, {0}.IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto, {0}.TipoAnagrafica ", tabellaScadenze.TableName);
            queryStr.AppendFormat("FROM {0} INNER JOIN STDanagrafiche ON (STDanagrafiche.IdAnagrafica = {0}.IdAnagrafica) ", tabellaScadenze.TableName);
            queryStr.AppendFormat("LEFT OUTER JOIN STDBancheDitta ON ({0}.IdBancaDitta = STDBancheDitta.IdBanca) ", tabellaScadenze.TableName);
            // There is no due-date range filter here; only the bank's end of validity is compared
            // with the start date.
            queryStr.Append("WHERE TipoAnagrafica = 1 AND Effetto <> 0 AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");

            db.ExecuteCommand(queryStr.ToString(), parameters);
        }

        /// <summary>
        /// Adds due dates that are not effects and fall within the range, inclusive at both ends.
        /// The amount goes to Entrata for TipoAnagrafica 1, to Uscita for 2, and to neither for any
        /// other value.
        /// </summary>
        private void AggiungiScadenze(DataDB db, TempTable tabellaScadenze, DataParameters parameters)
        {
            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("INSERT INTO CRDEstrattoContoPrev (DataScadenza, TipoRegistrazione, Entrata, Uscita, TipoDocumento, IdDoc, TipologiaPagamento, IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto, TipoAnagrafica) ");
            queryStr.Append("SELECT DataScadenza, Annotazioni as TipoRegistrazione, ");
            queryStr.Append("Entrata = CASE TipoAnagrafica WHEN 1 THEN isnull(ImportoApertura,0) ELSE 0 END, Uscita = CASE TipoAnagrafica WHEN 2 THEN isnull(ImportoApertura,0) ELSE 0 END,");
            queryStr.AppendFormat("TipoDocumento, IdDoc, IdTipologiaPagamento as TipologiaPagamento, {0}.IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto, {0}.TipoAnagrafica ", tabellaScadenze.TableName);
            queryStr.AppendFormat("FROM {0} INNER JOIN STDanagrafiche ON (STDanagrafiche.IdAnagrafica = {0}.IdAnagrafica) ", tabellaScadenze.TableName);
            queryStr.AppendFormat("LEFT OUTER JOIN STDBancheDitta ON ({0}.IdBancaDitta = STDBancheDitta.IdBanca) ", tabellaScadenze.TableName);
            queryStr.Append("WHERE Datascadenza >= @DaData AND Datascadenza <= @AData AND Effetto = 0 ");
            queryStr.Append("AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DAData) AND ISNULL(STDBancheDitta.NonConsiderareInCashFlow,0) = 0 ");


            db.ExecuteCommand(queryStr.ToString(), parameters);
        }

        /// <summary>
        /// Copies the manual extra-accounting entries for the range, marked with TipoDocumento,
        /// IdDoc, IdAnagrafica and TipoAnagrafica all 0.
        /// </summary>
        private void AggiungiDatiScrittureExtracontabili(DataDB db, TempTable tabellaScadenze, DataParameters parameters)
        {
            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("INSERT INTO CRDEstrattoContoPrev (DataScadenza, TipoRegistrazione, Entrata, Uscita, TipoDocumento, IdDoc, TipologiaPagamento, IdAnagrafica, RagioneSociale, IdBancaDitta, Partita, Effetto, TipoAnagrafica) ");
            queryStr.Append("SELECT DataOperazione as DataScadenza, CRDScrittureExtra.Descrizione as TipoRegistrazione, isnull(Entrata,0) as Entrata, isnull(Uscita,0) as Uscita, 0 as TipoDocumento, 0 as IdDoc, 0 as TipologiaPagamento, 0 as IdAnagrafica, '' as RagioneSociale, IdBancaDitta, '' as Partita, 0 as Effetto, 0 as TipoAnagrafica ");
            queryStr.AppendFormat("FROM CRDScrittureExtra LEFT OUTER JOIN STDBancheDitta ON (CRDScrittureExtra.IdBancaDitta = STDBancheDitta.IdBanca) ");
            queryStr.Append("WHERE (DataOperazione >= @DaData AND DataOperazione <= @AData) ");
            // NonConsiderareInCashFlow is compared without ISNULL, so entries whose bank is
            // missing or has a NULL flag fail the WHERE and are not copied.
            queryStr.Append("AND (STDBancheDitta.FineValidita IS Null OR STDBancheDitta.FineValidita > @DaData) AND STDBancheDitta.NonConsiderareInCashFlow = 0  ");
            queryStr.Append("ORDER BY DataOperazione ");

            db.ExecuteCommand(queryStr.ToString(), parameters);
        }


        /// <summary>
        /// Sets WarningBanchePrincipali using its own DataDB, outside any transaction.
        /// </summary>
        private void WarningBancaPrincipale()
        {
            // Verifica se esiste un banca collegata ad altre senza che sia indicata banca principale
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtb = new DataTable();
            string strSql = string.Empty;
            // When no bank of type ContoCorrente exists, the IF yields no result set and the flag
            // ends false. Otherwise the query lists banks that are neither Nessuno nor
            // ContoCorrente and have IdBancaPrincipale 0.
            strSql = string.Format(@"IF EXISTS(SELECT TOP 1 TipoRapporto FROM STDBancheDitta WHERE TipoRapporto = {0})
                        BEGIN
                            SELECT B.IdBanca, TipoRapporto, B.IdBancaPrincipale
                            FROM STDBancheDitta B
                            WHERE TipoRapporto NOT IN({1},{2}) AND B.IdBancaPrincipale = 0
                        END", (int)TipoRapporto.ContoCorrente, (int)TipoRapporto.Nessuno, (int)TipoRapporto.ContoCorrente);
            db.ExecuteRead(dtb, strSql);

            Entity.WarningBanchePrincipali = dtb.Rows.Count > 0 ? true : false;
        }


        /// <summary>
        /// Removes every row of CRDEstrattoContoPrev, with no filter on date or bank.
        /// </summary>
        private void CancellaDatiEstratto(DataDB db)
        {
            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("DELETE ");
            queryStr.Append("FROM CRDEstrattoContoPrev ");

            db.ExecuteCommand(queryStr.ToString());
        }

        /// <summary>
        /// Removes every row of CRDAnalisiFinanziaria, with no filter on date or bank.
        /// </summary>
        private void CancellaDatiAnalisiFinanziaria(DataDB db)
        {
            StringBuilder queryStr = new StringBuilder();

            queryStr.Append("DELETE ");
            queryStr.Append("FROM CRDAnalisiFinanziaria ");

            db.ExecuteCommand(queryStr.ToString());
        }
    }
}
