/*
 * Rebuilds derived accounting data from posted entries: the yearly plafond used (overall and per
 * activity), account and customer/supplier balances in base currency and in foreign currency
 * (including the intercompany tables), fixed-asset depreciation quotas, and the temporary tables
 * behind the inventory book. Each public method builds parameterized SQL or calls stored
 * procedures through a DataDB from DataDBFactory, and reports completion by adding an info message
 * to the ResultEntity. The balance rebuilds delete first and insert afterwards. Everything runs on
 * one DataDB inside a single transaction, filling the Apertura, Attuale and Chiusura rows in turn.
 * Whether opening balances are deleted and rebuilt depends on whether the exercise before the
 * target one has its accounting closed. On any exception the transactional methods roll back and
 * rethrow, and they always close the connection in finally, while the two plafond methods run a
 * single command with no explicit transaction.
 */
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Keeps no state of its own. Each public method creates its own DataDB. The balance and quota
    /// methods pass one opened, transactional DataDB down to the private helpers, so that the
    /// deletes, updates and inserts of one rebuild commit or roll back together.
    /// </summary>
    public class RicalcolaDatiDataLayer : DataLayerBase
    {
        /// <summary>
        /// Protected, so instances can only be created from inside the class hierarchy; itemName is
        /// handed unchanged to DataLayerBase.
        /// </summary>
        protected RicalcolaDatiDataLayer(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Overwrites PlafondUtilizzato on the COGParametriIva rows of the given year. The value is
        /// the sum of ImponibileVB times segnoIva over VAT register lines of register type 1 whose
        /// VAT code has plafondAcquisti set and whose dataplafond falls in the year's window.
        /// </summary>
        public void RicalcolaPlafond(Int16 annoRicalcoloPlafond, ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder stringBuilder = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            // Only PlafondSuPNProvvisorie is used from the company parameters; it decides whether
            // provisional entries count toward the plafond.
            ParametriAziendaContabili parametroAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);

            // The window is built from month 1 and month 12 of annoRicalcoloPlafond, not from an
            // Esercizio, so it can differ from the accounting exercise used by the balance
            // methods.
            DateTime dataInizioPrimoGiornoMese = DateUtility.PrimoGiornoMese(1, annoRicalcoloPlafond);
            DateTime dataFinePrimoGiornoMese = DateUtility.UltimoGiornoMese(12, annoRicalcoloPlafond);

            stringBuilder.Append("UPDATE COGParametriIva ");
            // The inner ISNULL makes a line with a NULL product contribute 0. The outer ISNULL
            // turns an empty match into 0, so a year with no qualifying lines writes 0 instead of
            // NULL.
            stringBuilder.Append("SET PlafondUtilizzato = (SELECT ISNULL(SUM(ISNULL(ImponibileVB*segnoIva,0)),0) ");
            stringBuilder.Append("FROM COGPrimenoteRIva ");
            stringBuilder.Append("INNER JOIN COGPrimeNoteTeste on COGPrimeNoteTeste.idprimanota = COGPrimenoteRIva.idprimanota ");
            stringBuilder.Append("INNER JOIN COGCausaliContabili on COGPrimeNoteTeste.codcausale = COGCausaliContabili.codcausale ");
            stringBuilder.Append("INNER JOIN STDIva on COGPrimenoteRIva.codiva = STDIva.codiva ");
            stringBuilder.Append("WHERE plafondAcquisti <> 0 ");
            stringBuilder.Append("AND COGPrimeNoteTeste.TiporegIva = 1 ");
            stringBuilder.Append("AND (dataplafond >= @DataInizio and dataplafond <= @DataFine) ");
            // Confirmed entries (provvisoria = 0) always count. Provisional ones count only when
            // @plafProvv is true, i.e. when the company parameter PlafondSuPNProvvisorie is
            // enabled.
            stringBuilder.Append("AND (provvisoria = 0 OR (provvisoria <> 0 AND @plafProvv <> 0))) ");
            // The subquery does not refer to the outer row, so every COGParametriIva row with this
            // anno receives the same total.
            stringBuilder.Append("WHERE anno = @Anno ");

            dataParameters.Add(new DataParameter("@DataInizio", DataType.Date, dataInizioPrimoGiornoMese));
            dataParameters.Add(new DataParameter("@DataFine", DataType.Date, dataFinePrimoGiornoMese));
            dataParameters.Add(new DataParameter("@plafProvv", DataType.Boolean, parametroAzienda.PlafondSuPNProvvisorie));
            dataParameters.Add(new DataParameter("@Anno", DataType.Int, annoRicalcoloPlafond));

            // Runs on its own DataDB with no explicit transaction, as a single UPDATE statement.
            db.ExecuteCommand(stringBuilder.ToString(), dataParameters);

            result.MessageList.Add(new MessageItem("Ricalcolo Plafond per l'anno {0} eseguito", -1, MessageType.Info, annoRicalcoloPlafond.ToString()));
        }

        /// <summary>
        /// Same selection as RicalcolaPlafond, but grouped by CodAttivita and written to
        /// COGParametriIvaAttivitaRighe through an UPDATE with a join. Because the join is inner,
        /// an activity row of the year with no qualifying lines is not updated and keeps its
        /// previous PlafondUtilizzato instead of being reset to 0.
        /// </summary>
        public void RicalcolaPlafondAttivita(Int16 annoRicalcoloPlafond, ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder stringBuilder = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            ParametriAziendaContabili parametroAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);

            DateTime dataInizioPrimoGiornoMese = DateUtility.PrimoGiornoMese(1, annoRicalcoloPlafond);
            DateTime dataFinePrimoGiornoMese = DateUtility.UltimoGiornoMese(12, annoRicalcoloPlafond);

            stringBuilder.Append("UPDATE T ");
            stringBuilder.Append("SET T.PlafondUtilizzato = Result.PlafondUtilizzato ");
            stringBuilder.Append("FROM COGParametriIvaAttivitaRighe T ");
            stringBuilder.Append("INNER JOIN  ");
            stringBuilder.Append(" (SELECT ISNULL(SUM(ISNULL(ImponibileVB * segnoIva, 0)), 0) as PlafondUtilizzato, CodAttivita ");
            stringBuilder.Append(" FROM COGPrimenoteRIva ");
            stringBuilder.Append(" INNER JOIN COGPrimeNoteTeste on COGPrimeNoteTeste.IdPrimaNota = COGPrimenoteRIva.IdPrimaNota ");
            stringBuilder.Append(" INNER JOIN COGCausaliContabili on COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale ");
            stringBuilder.Append(" INNER JOIN STDIva on COGPrimenoteRIva.codiva = STDIva.CodIva ");
            // A left join, restricted to numbering rows of the same year, so entries with no
            // matching COGNumerazioniIva row are still kept in the sum.
            stringBuilder.Append(" LEFT JOIN COGNumerazioniIva ON COGPrimeNoteTeste.TipoRegIva = COGNumerazioniIva.TiporegIva ");
            stringBuilder.Append("  AND COGPrimeNoteTeste.SezionaleIva = COGNumerazioniIva.SezionaleIva ");
            stringBuilder.Append("  AND COGNumerazioniIva.Anno = @Anno ");
            stringBuilder.Append(" WHERE PlafondAcquisti <> 0 AND COGPrimeNoteTeste.TiporegIva = 1 AND (DataPlafond >= @DataInizio and DataPlafond <= @DataFine) ");
            stringBuilder.Append(" AND (Provvisoria = 0 or(Provvisoria <> 0 and @plafProvv <> 0)) ");
            // One total per CodAttivita. The outer join then matches each total to the activity
            // row with the same code and the same anno.
            stringBuilder.Append(" GROUP BY CodAttivita) Result ");
            stringBuilder.Append("ON T.CodAttivita = Result.CodAttivita ");
            stringBuilder.Append("Where T.Anno = @Anno ");


            dataParameters.Add(new DataParameter("@DataInizio", DataType.Date, dataInizioPrimoGiornoMese));
            dataParameters.Add(new DataParameter("@DataFine", DataType.Date, dataFinePrimoGiornoMese));
            dataParameters.Add(new DataParameter("@plafProvv", DataType.Boolean, parametroAzienda.PlafondSuPNProvvisorie));
            dataParameters.Add(new DataParameter("@Anno", DataType.Int, annoRicalcoloPlafond));

            db.ExecuteCommand(stringBuilder.ToString(), dataParameters);

            result.MessageList.Add(new MessageItem("Ricalcolo Plafond Attività per l'anno {0} eseguito", -1, MessageType.Info, annoRicalcoloPlafond.ToString()));
        }


        /// <summary>
        /// Rebuilds the base-currency balances of one exercise. It first clears all four balance
        /// tables, then reinserts sums for accounts and then for customers/suppliers, each time
        /// Apertura (when openings were deleted), then Attuale and Chiusura, with the intercompany
        /// variant after each plain one. All steps share one transaction.
        /// </summary>
        public void RicalcolaSaldi(Int16 esercizioRicalcoloSaldi, ResultEntity result)
        {
            Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, esercizioRicalcoloSaldi);
            // Evaluated before the transaction opens, on a separate DataDB; true means the
            // previous exercise is closed (or there is none), so opening rows are deleted and
            // rebuilt.
            Boolean cancellaSaldiApertura = GetCancellaSaldiApertura(esercizioCorrente);
            // Intercompany balances are refilled only when the Infragruppo module is licensed and
            // the company parameter is on. The deletion step clears the intercompany tables
            // whatever this flag is; the flag only controls whether they are refilled.
            bool gestisciInfragruppo = LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).GestisciPrimeNoteInfragruppo;

            DataDB db = DataDBFactory.DBCreate();
            try
            {
                // Opening and beginning the transaction before the deletes makes the
                // clear-and-refill atomic: a failure in any insert restores the old balances
                // instead of leaving the tables empty.
                db.Open();
                db.BeginTransaction();
                EffettuaCancellazioneSaldi(esercizioRicalcoloSaldi, cancellaSaldiApertura, db);

                // When openings are kept (previous exercise still open), SvuotaSaldi left the
                // Apertura rows in place. Reinserting them here would duplicate them, so this step
                // runs only when they were deleted.
                if (cancellaSaldiApertura)
                {
                    AggiornaSaldiContabili(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, false);
                    if (gestisciInfragruppo)
                    {
                        AggiornaSaldiContabiliInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, false);
                    }
                }

                // Attuale and Chiusura rows were always deleted, so they are always rebuilt.
                AggiornaSaldiContabili(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, false);
                AggiornaSaldiContabili(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, false);

                if (gestisciInfragruppo)
                {
                    AggiornaSaldiContabiliInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, false);
                    AggiornaSaldiContabiliInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, false);
                }

                // Same rule as for the account balances: customer/supplier opening rows are
                // rebuilt only when they were deleted.
                if (cancellaSaldiApertura)
                {
                    AggiornaSaldiClientiFornitori(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, false);

                    if (gestisciInfragruppo)
                    {
                        AggiornaSaldiClientiFornitoriInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, false);
                    }
                }

                AggiornaSaldiClientiFornitori(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, false);
                AggiornaSaldiClientiFornitori(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, false);

                if (gestisciInfragruppo)
                {
                    AggiornaSaldiClientiFornitoriInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, false);
                    AggiornaSaldiClientiFornitoriInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, false);
                }

                // Commits only after every insert succeeded; the info message is added only after
                // the commit.
                db.CommitTransaction();
                result.MessageList.Add(new MessageItem("Ricalcolo Saldi per l'esercizio {0} eseguito", -1, MessageType.Info, esercizioRicalcoloSaldi.ToString()));
            }
            catch
            {
                // Rolls back everything, including the deletes, and rethrows the original
                // exception unchanged to the caller.
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, so the connection opened above is always
                // closed.
                db.Close();
            }
        }

        /// <summary>
        /// Clears only the four base-currency tables (account, customer/supplier and their
        /// intercompany twins); the currency tables are cleared separately by RicalcolaSaldiDivisa.
        /// </summary>
        private void EffettuaCancellazioneSaldi(Int16 esercizioRicalcoloSaldi, bool cancellaSaldiApertura, DataDB db)
        {
            SvuotaSaldi(db, cancellaSaldiApertura, "COGContiSaldi", esercizioRicalcoloSaldi);
            SvuotaSaldi(db, cancellaSaldiApertura, "COGAnagSaldi", esercizioRicalcoloSaldi);
            SvuotaSaldi(db, cancellaSaldiApertura, "CNSContiSaldiInfragruppo", esercizioRicalcoloSaldi);
            SvuotaSaldi(db, cancellaSaldiApertura, "CNSAnagSaldiInfragruppo", esercizioRicalcoloSaldi);
        }

        /// <summary>
        /// Reads ContabilitaChiusa of the exercise immediately before the given one. The query
        /// takes every exercise ending before esercizio.DataInizio, latest first, and uses row 0.
        /// With two earlier exercises, the one ending nearer to the start date decides.
        /// </summary>
        private bool GetCancellaSaldiApertura(Esercizio esercizio)
        {
            bool cancellaSaldiApertura;

            DataTable dt = new DataTable();
            DataParameters parms = new DataParameters();

            StringBuilder commandText = new StringBuilder();

            var db = DataDBFactory.DBCreate();

            commandText.Append("SELECT ContabilitaChiusa FROM STDEsercizi WHERE DataFine < @DataInizio ORDER BY DataFine DESC");
            parms.Add(new DataParameter("@DataInizio", DataType.Date, esercizio.DataInizio));

            db.ExecuteRead(dt, commandText.ToString(), parms);

            if (dt.Rows.Count > 0)
            {
                // A closed previous exercise yields true (rebuild openings); an open one yields
                // false (keep existing opening rows).
                cancellaSaldiApertura = dt.Rows[0].GetField<bool>("ContabilitaChiusa");
            }
            else
            {
                // With no earlier exercise at all, openings are always deleted and rebuilt from
                // opening movements.
                cancellaSaldiApertura = true;
            }

            return cancellaSaldiApertura;
        }

        /// <summary>
        /// Foreign-currency counterpart of RicalcolaSaldi. It clears the four currency tables, then
        /// rebuilds with inDivisa set. Unlike RicalcolaSaldi, it always runs the intercompany
        /// steps, with no licence or parameter check.
        /// </summary>
        public void RicalcolaSaldiDivisa(Int16 esercizioRicalcoloSaldi, ResultEntity result)
        {
            bool cancellaSaldiApertura;

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder commandText = new StringBuilder();

            DataTable dt = new DataTable();
            DataParameters parms = new DataParameters();
            Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, esercizioRicalcoloSaldi);

            // Repeats the rule of GetCancellaSaldiApertura inline, with the same query and the
            // same default of true when no earlier exercise exists; a change to that rule has to
            // be made in both places.
            commandText.Append("SELECT ContabilitaChiusa FROM STDEsercizi WHERE DataFine < @DataInizio ORDER BY DataFine DESC");
            parms.Add(new DataParameter("@DataInizio", DataType.Date, esercizioCorrente.DataInizio));

            // Executed before db.Open and the transaction, so this read is not part of the
            // transaction that follows.
            db.ExecuteRead(dt, commandText.ToString(), parms);

            if (dt.Rows.Count > 0)
            {
                cancellaSaldiApertura = dt.Rows[0].GetField<bool>("ContabilitaChiusa");
            }
            else
            {
                cancellaSaldiApertura = true;
            }

            try
            {
                db.Open();
                db.BeginTransaction();

                // Clears the currency tables with the same opening-row rule as the base rebuild;
                // the base-currency tables are untouched.
                SvuotaSaldi(db, cancellaSaldiApertura, "COGContiSaldiDivisa", esercizioRicalcoloSaldi);
                SvuotaSaldi(db, cancellaSaldiApertura, "COGAnagSaldiDivisa", esercizioRicalcoloSaldi);
                SvuotaSaldi(db, cancellaSaldiApertura, "CNSAnagSaldiInfragruppoDivisa", esercizioRicalcoloSaldi);
                SvuotaSaldi(db, cancellaSaldiApertura, "CNSContiSaldiInfragruppoDivisa", esercizioRicalcoloSaldi);

                if (cancellaSaldiApertura)
                {
                    // With inDivisa true, the helpers sum ImportoDare/ImportoAvere instead of the
                    // VB columns, add CodDivisa to the grouping, and keep only accounts whose
                    // plan-of-accounts currency is set and differs from the base currency.
                    AggiornaSaldiContabili(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, true);
                    AggiornaSaldiContabiliInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, true);
                }
                AggiornaSaldiContabili(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, true);
                AggiornaSaldiContabili(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, true);

                AggiornaSaldiContabiliInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, true);
                AggiornaSaldiContabiliInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, true);

                if (cancellaSaldiApertura)
                {
                    AggiornaSaldiClientiFornitori(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, true);
                    AggiornaSaldiClientiFornitoriInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Apertura, esercizioCorrente, true);
                }
                AggiornaSaldiClientiFornitori(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, true);
                AggiornaSaldiClientiFornitori(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, true);

                AggiornaSaldiClientiFornitoriInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Attuale, esercizioCorrente, true);
                AggiornaSaldiClientiFornitoriInfragruppo(db, esercizioRicalcoloSaldi, TipoSaldoContabile.Chiusura, esercizioCorrente, true);

                db.CommitTransaction();
                result.MessageList.Add(new MessageItem("Ricalcolo Saldi in divisa per l'esercizio {0} eseguito", -1, MessageType.Info, esercizioRicalcoloSaldi.ToString()));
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

        /// <summary>
        /// Recomputes the depreciation quotas of one exercise, optionally for a single category. It
        /// finds the asset movements dated in the exercise, reverses each one, zeroes the quota
        /// amounts, and reapplies each movement. It then recalculates the fiscal percentage and the
        /// civil percentage or useful-life days for every quota row and writes the rows back.
        /// </summary>
        public void RicalcolaQuoteCespiti(Int16 esercizioRicalcolo, String categoria, ResultEntity result)
        {
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor, esercizioRicalcolo);

            if (!esercizio.IsValid)
            {
                // An invalid exercise adds a message with no explicit type and returns before any
                // query or database change.
                result.MessageList.Add(new MessageItem("L'esercizio indicato non è valido", -1));
                return;
            }

            StringBuilder query = new StringBuilder();
            query.Append("SELECT CSPCespitiMovTesta.IdMovCespite ");
            query.Append("FROM CSPCespitiMovTesta ");
            query.Append("INNER JOIN CSPCespitiMovRighe ON CSPCespitiMovTesta.IdMovCespite = CSPCespitiMovRighe.IdMovCespite ");
            query.Append("INNER JOIN CspCespitiInAmmortamento ON CSPCespitiMovRighe.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
            query.Append("WHERE DataReg >= @dataInizioEsercizio AND DataReg <= @dataFineEsercizio ");
            // The category filter is added only for a non-blank categoria. The @codCategoria
            // parameter is still always supplied, so with no filter it is simply unreferenced.
            if (!String.IsNullOrWhiteSpace(categoria))
            {
                query.Append("AND CSPCespitiInAmmortamento.CodCategoria = @codCategoria ");
            }
            // Grouping on the header id returns each movement once, even when it has several lines
            // for assets in amortization.
            query.Append("GROUP BY CSPCespitiMovTesta.IdMovCespite ");


            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@dataInizioEsercizio", DataType.Date, esercizio.DataInizio));
            parms.Add(new DataParameter("@dataFineEsercizio", DataType.Date, esercizio.DataFine));
            parms.Add(new DataParameter("@codCategoria", DataType.String, categoria));
            // This read runs before db.Open and the transaction, so the list of movements is taken
            // outside the transaction.
            db.ExecuteRead(dt, query.ToString(), parms);

            try
            {
                db.Open();
                db.BeginTransaction();

                // With no movements, clearing uses the one-argument PulisciQuoteCorrenti. That
                // overload creates its own DataDB, so it does not go through the transaction
                // opened above, and it zeroes the quotas of every category, not only categoria.
                if (dt.Rows.Count == 0)
                {
                    // Se non trova nessun movimento cespiti sull'esercizio da analizzare, effettua la pulizia di tutti le quote dell'esercizio e termina
                    PulisciQuoteCorrenti(esercizioRicalcolo);
                    result.MessageList.Add(new MessageItem("Ricalcolo Quote da Movimenti cespiti per l'esercizio {0} eseguito", -1, MessageType.Info, esercizioRicalcolo.ToString()));
                    return;
                }

                foreach (DataRow row in dt.Rows)
                {
                    // First pass: each movement goes to CSPCespitiQuote with Segno.Storno and
                    // SoloParteAnagrafica true. This must run before the clearing below and before
                    // the AutoMax pass.
                    this.AggiornaQuote(db, Segno.Storno, row.GetField<Int32>("IdMovCespite"), true);
                }

                // Pulizia delle quote dell'esercizio dopo aver stornato
                PulisciQuoteCorrenti(esercizioRicalcolo, db);

                // Third pass, after the quotas were zeroed: each movement is applied again with
                // Segno.AutoMax and SoloParteAnagrafica false, so the quotas are rebuilt from zero
                // rather than added to stale values.
                foreach (DataRow row in dt.Rows)
                {
                    this.AggiornaQuote(db, Segno.AutoMax, row.GetField<Int32>("IdMovCespite"), false);
                }

                // The builder is reused for a second query over the quota rows of the exercise.
                // Ordering by category lets the loop below read the category's useful-life flag
                // only when the category changes.
                query.Clear();
                query.Append("SELECT CSPCespitiQuote.CodCespite, CspCespitiInAmmortamento.CodCategoria, CSPCespitiInAmmortamento.DurataVitaUtile, CSPCategorieCespiti.AmmCivileAVitaUtile , ");
                query.Append("TipoAcquisizione ");
                query.Append("FROM CSPCespitiQuote ");
                query.Append("INNER JOIN CspCespitiInAmmortamento ON CSPCespitiQuote.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
                query.Append("INNER JOIN CSPCategorieCespiti ON CSPCespitiInAmmortamento.CodCategoria = CSPCategorieCespiti.CodCategoria ");
                query.Append("WHERE Esercizio = @esercizioAnalisi ");
                if (!String.IsNullOrWhiteSpace(categoria))
                {
                    query.Append("AND CSPCespitiInAmmortamento.CodCategoria = @codCategoria ");
                }
                query.Append("ORDER BY CspCespitiInAmmortamento.CodCategoria");

                dt = new DataTable();
                parms = new DataParameters();
                parms.Add(new DataParameter("@esercizioAnalisi", DataType.Int, esercizioRicalcolo));
                parms.Add(new DataParameter("@codCategoria", DataType.String, categoria));
                db.ExecuteRead(dt, query.ToString(), parms);

                CespitiDataLayer cdl = CreateDataLayer<Pellarex.Cespiti.CespitiDataLayer>("CespitiDataLayer");
                String codiceCategoria = String.Empty;
                bool vitaUtile = false;

                foreach (DataRow row in dt.Rows)
                {
                    // Both objects start fresh for every row. On a row that is not Fiscale,
                    // quoteAmmFiscali stays this new instance, and its CostoStorico is what the
                    // civil cost computation below receives.
                    QuoteAmmortamentoFiscali quoteAmmFiscali = new QuoteAmmortamentoFiscali();
                    QuoteAmmortamentoFinanziarie quoteAmmFinanziarie = new QuoteAmmortamentoFinanziarie();
                    // Historical data are read per asset and exercise, and are combined below with
                    // the year's quota values to obtain the current historical cost.
                    DatiStoriciCespite datiStorici = cdl.GetDatiStorici(row.GetField<String>("CodCespite"), esercizioRicalcolo);

                    // TipoAcquisizione decides whether the fiscal or the financial quota is read
                    // here and which of the two objects is written back to CSPCespitiQuote.
                    if (row.GetField<TipoAmmortamentoFiscaleFinanziario>("TipoAcquisizione") == TipoAmmortamentoFiscaleFinanziario.Fiscale)
                    {
                        quoteAmmFiscali = cdl.ReadFiscali(row.GetField<String>("CodCespite"), esercizioRicalcolo);

                        Decimal costoStoricoCorrenteFiscale = Pellarex.Cespiti.UtilityCespiti.CalcolaCostoStoricoCorrenteFiscale(quoteAmmFiscali.CostoStorico, quoteAmmFiscali.CostoStoricoNonAmmortizzabile,
                                datiStorici.CostoStorico, datiStorici.CostoStoricoNonAmmortizzabile);
                        // The fiscal percentage is derived from the ordinary depreciation quota
                        // against the current fiscal historical cost, which includes the
                        // non-depreciable parts from both sources.
                        quoteAmmFiscali.PercentualeFiscale = Pellarex.Cespiti.UtilityCespiti.CalcolaPercentuale(quoteAmmFiscali.QuotaAmmortamentoOrdinario, costoStoricoCorrenteFiscale);
                    }
                    else
                    {
                        quoteAmmFinanziarie = cdl.ReadFinanziarie(row.GetField<String>("CodCespite"), esercizioRicalcolo);
                    }

                    QuoteAmmortamentoCivilistiche quoteAmmCivilistiche = new QuoteAmmortamentoCivilistiche();
                    // Civil quotas are read and rewritten for every row, whatever TipoAcquisizione
                    // is.
                    quoteAmmCivilistiche = cdl.ReadCivilistiche(row.GetField<String>("CodCespite"), esercizioRicalcolo);

                    Decimal costoStoricoCorrenteCivilistico = Pellarex.Cespiti.UtilityCespiti.CalcolaCostoStoricoCorrenteCivilistico(quoteAmmFiscali.CostoStorico, datiStorici.CostoStorico);

                    // codiceCategoria starts empty, so the first row always loads the flag. After
                    // that, it is reloaded only when the category changes, which is correct
                    // because rows arrive ordered by CodCategoria.
                    if (codiceCategoria != row.GetField<String>("CodCategoria"))
                    {
                        vitaUtile = row.GetField<Boolean>("AmmCivileAVitaUtile");
                        codiceCategoria = row.GetField<String>("CodCategoria");
                    }

                    // Categories with civil depreciation over useful life get a number of days and
                    // an end date; the other categories get a percentage of the current civil cost
                    // instead.
                    if (vitaUtile)
                    {
                        quoteAmmCivilistiche.NrGGEsercizio = Pellarex.Cespiti.UtilityCespiti.CalcolaGiorniVitaUtile(quoteAmmCivilistiche.QuotaAmmortamentoCivilistica, costoStoricoCorrenteCivilistico, row.GetField<Int16>("DurataVitaUtile"));
                        // A day count above the number of days in the exercise is still saved; the
                        // code only adds a warning naming the asset.
                        if (quoteAmmCivilistiche.NrGGEsercizio > esercizio.NumeroGiorniEsercizio())
                        {
                            result.MessageList.Add(new MessageItem("Per il cespite {0} sono stati calcolati più giorni esercizio dei giorni effettivi. Si consiglia di sistemare il movimento di ammortamento", -1, MessageType.Warning, quoteAmmCivilistiche.Cespite));
                        }
                        // The end of useful life is computed from the exercise, the asset and the
                        // day count just obtained, so it must come after NrGGEsercizio is set.
                        quoteAmmCivilistiche.DataFineVitaUtileCorrente = cdl.CalcolaDataFineVitaUtile(esercizioRicalcolo, quoteAmmCivilistiche.Cespite, quoteAmmCivilistiche.NrGGEsercizio);
                    }
                    else
                    {
                        quoteAmmCivilistiche.PercentualeCivilistica = UtilityCespiti.CalcolaPercentuale(quoteAmmCivilistiche.QuotaAmmortamentoCivilistica, costoStoricoCorrenteCivilistico);
                    }

                    if (row.GetField<TipoAmmortamentoFiscaleFinanziario>("TipoAcquisizione") == TipoAmmortamentoFiscaleFinanziario.Fiscale)
                    {
                        // ExecuteUpdate is given a SELECT on the target table; it writes the
                        // fiscal or financial object back to CSPCespitiQuote, inside the
                        // transaction.
                        db.ExecuteUpdate(quoteAmmFiscali, "SELECT * FROM CSPCespitiQuote");
                    }
                    else
                    {
                        db.ExecuteUpdate(quoteAmmFinanziarie, "SELECT * FROM CSPCespitiQuote");
                    }

                    // The civil object always goes to the separate CSPCespitiQuoteBil table.
                    db.ExecuteUpdate(quoteAmmCivilistiche, "SELECT * FROM CSPCespitiQuoteBil");
                }

                // Commits the reversals, the clearing, the reapplication and all row updates
                // together; any exception in the loop rolls back all of them.
                db.CommitTransaction();
                result.MessageList.Add(new MessageItem("Ricalcolo Quote da Movimenti cespiti per l'esercizio {0} eseguito", -1, MessageType.Info, esercizioRicalcolo.ToString()));
            }
            catch (Exception)
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Ricalcola i dati necessari a produrre il Libro Inventari
        /// </summary>
        public void RicalcolaDatiLibroInventari(Int16 esercizioRicalcoloLibroInventari, ResultEntity result)
        {
            // The exercise is loaded before the transaction; the two temporary tables are emptied
            // and refilled on the same DataDB, so a failure restores their previous content.
            Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(this.AlbeTor, esercizioRicalcoloLibroInventari);

            DataDB db = DataDBFactory.DBCreate();

            try
            {
                db.Open();
                db.BeginTransaction();

                // Emptying must come first, since both stored procedures fill the same tables that
                // this step clears.
                EffettuaCancellazioneDatiEsistenti(db);

                AggiornaDatiAnagrafiche(db, esercizioCorrente);

                AggiornaDatiCespiti(db, esercizioCorrente);

                db.CommitTransaction();
                result.MessageList.Add(new MessageItem("Ricalcolo Dati Libro Inventario per l'esercizio {0} eseguito", -1, MessageType.Info, esercizioRicalcoloLibroInventari.ToString()));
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

        /// <summary>
        /// Thin wrapper over the stored procedure CSPAggiornaQuote: the movement id, the Segno
        /// value (passed as an Int) and the SoloParteAnagrafica flag go to it on the caller's
        /// DataDB and transaction.
        /// </summary>
        private void AggiornaQuote(DataDB db, Segno segno, Int32 idMovCespite, bool soloAnagrafica)
        {
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@IdMovCespite", DataType.Int, idMovCespite));
            parms.Add(new DataParameter("@Segno", DataType.Int, segno));
            parms.Add(new DataParameter("@SoloParteAnagrafica", DataType.Boolean, soloAnagrafica));

            db.ExecuteStoredProc("CSPAggiornaQuote", parms);
        }

        /// <summary>
        /// Convenience overload that runs the clearing on a newly created DataDB, outside any
        /// transaction the caller may hold.
        /// </summary>
        private void PulisciQuoteCorrenti(Int16 esercizioRicalcolo)
        {
            PulisciQuoteCorrenti(esercizioRicalcolo, DataDBFactory.DBCreate());
        }

        /// <summary>
        /// Sets the amount, quantity and percentage columns to zero for every asset in the
        /// exercise, in both CSPCespitiQuote and CSPCespitiQuoteBil. The rows remain, so the later
        /// AutoMax pass and row updates have records to work on.
        /// </summary>
        private void PulisciQuoteCorrenti(Int16 esercizioRicalcolo, DataDB db)
        {
            StringBuilder query = new StringBuilder();
            query.Append("UPDATE CSPCespitiQuote ");
            query.Append("SET Qta = 0, QuotaAmmortamento = 0, QuotaPersaPost2003 = 0, Rivalutazioni = 0, Svalutazioni = 0, ManutenzioneStraordinaria = 0, ");
            query.Append("AmmodernamentoTrasformazione = 0, FondoDismesso = 0, ValoreDismesso = 0, Plusvalenza = 0, Minusvalenza = 0, Insussistenza = 0, ");
            query.Append("CostoStorico = 0, RicavoVendita = 0, VariazioneFondo = 0, PercAmmtoEs = 0, CSNonAmmortizzabile = 0, QuotaAmmortamentoFin = 0, ");
            query.Append("DurataConcessione = 0, ContributoConcedente = 0 ");
            query.Append("FROM CSPCespitiQuote WHERE (Esercizio = @esercizio)");

            db.ExecuteCommand(query.ToString(), new DataParameter("@esercizio", DataType.Int, esercizioRicalcolo));

            query.Clear();
            query.Append("UPDATE CSPCespitiQuoteBil ");
            query.Append("SET QuotaAmmortamentoBil = 0, FondoDismessoBil = 0, PlusvalenzaBil = 0, MinusvalenzaBil = 0, InsussistenzaBil = 0, VariazioneFondoBil = 0, ");
            query.Append("PercAmmtoBil = 0, DurataAmmtoBil = 0 ");
            query.Append("FROM CSPCespitiQuoteBil WHERE (Esercizio = @esercizio)");

            db.ExecuteCommand(query.ToString(), new DataParameter("@esercizio", DataType.Int, esercizioRicalcolo));
        }

        /// <summary>
        /// Inserts one row per customer/supplier type, customer/supplier id and account (and per
        /// currency in foreign-currency mode), holding the summed debit and credit of
        /// non-provisional entries whose DataCompetenza lies within the exercise.
        /// </summary>
        private void AggiornaSaldiClientiFornitori(DataDB db, Int16 esercizioRicalcoloSaldi, TipoSaldoContabile tipoSaldoContabile, Esercizio esercizio, bool inDivisa)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            if (inDivisa)
            {
                sb.Append("INSERT INTO COGAnagSaldiDivisa (CodEsercizio, TipoAnagrafica, IdAnagrafica, TipoSaldo, SaldoDare, SaldoAvere, CodConto, CodDivisa ) ");
                // Foreign-currency mode sums ImportoDare/ImportoAvere; base mode sums the VB
                // columns. A NULL CodDivisa is stored as an empty string.
                sb.Append("SELECT @Esercizio, COGPrimeNoteRCont.TipoCliFor, COGPrimeNoteRCont.IdCliFor, @TipoSaldo, SUM(ImportoDare), SUM(ImportoAvere), COGPrimeNoteRCont.CodConto");
                sb.Append(", IsNull(COGPrimeNoteRCont.CodDivisa,'') as CodDivisa ");
            }
            else
            {
                sb.Append("INSERT INTO COGAnagSaldi (CodEsercizio, TipoAnagrafica, IdAnagrafica, TipoSaldo, SaldoDare, SaldoAvere, CodConto) ");
                sb.Append("SELECT @Esercizio, COGPrimeNoteRCont.TipoCliFor, COGPrimeNoteRCont.IdCliFor, @TipoSaldo, SUM(ImportoDareVb), SUM(ImportoAvereVB), COGPrimeNoteRCont.CodConto ");
            }
            sb.Append("FROM COGPrimeNoteRCont INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRCont.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            sb.Append("INNER JOIN COGCausaliContabili ON COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale ");
            if (inDivisa)
            {
                // The plan-of-accounts join is needed only in foreign-currency mode, to read the
                // account's currency for the filter below.
                sb.Append("INNER JOIN STDPianoDeiConti pdc ON COGPrimeNoteRCont.CodConto = pdc.CodConto ");
            }
            sb.Append("WHERE COGPrimeNoteTeste.DataCompetenza BETWEEN @DataInizio AND @DataFine ");
            // The three balance types split the movements. Apertura takes only opening movements,
            // Chiusura only closing ones, Attuale everything else; a line typed as opening
            // therefore lands only in the Apertura row. Any other value appends no type filter and
            // sums every movement type.
            switch (tipoSaldoContabile)
            {
                case TipoSaldoContabile.Apertura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoApertura ");
                    break;
                case TipoSaldoContabile.Attuale:
                    sb.Append("AND IdTipoMovimento <> @TipoMovimentoApertura AND  IdTipoMovimento <> @TipoMovimentoChiusura ");
                    break;
                case TipoSaldoContabile.Chiusura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoChiusura ");
                    break;
            }
            // Provisional entries never count. TipoCliFor <> 0 keeps only lines posted against a
            // customer or supplier.
            sb.Append("AND COGPrimeNoteTeste.Provvisoria = 0 AND COGPrimeNoteRCont.TipoCliFor <> 0 ");
            if (inDivisa)
            {
                // Keeps accounts whose currency is set and differs from the base currency. With
                // base EUR, an account in USD is kept, while an account in EUR or with no currency
                // is skipped.
                sb.Append("AND(ISNULL(pdc.CodDivisa, '') <> '' and  ISNULL(pdc.CodDivisa, '') <> @DivisaBase) ");
            }

            sb.Append(" GROUP BY COGPrimeNoteRCont.TipoCliFor, COGPrimeNoteRCont.IdCliFor,  COGPrimeNoteRCont.CodConto");
            if (inDivisa)
            {
                // Groups on the same IsNull expression used in the SELECT, so lines with a NULL
                // currency merge with those having an empty one.
                sb.Append(", IsNull(COGPrimeNoteRCont.CodDivisa,'')");
            }

            dataParameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizioRicalcoloSaldi));
            dataParameters.Add(new DataParameter("@TipoSaldo", DataType.Int, tipoSaldoContabile));
            dataParameters.Add(new DataParameter("@DataInizio", DataType.Date, esercizio.DataInizio));
            dataParameters.Add(new DataParameter("@DataFine", DataType.Date, esercizio.DataFine));
            dataParameters.Add(new DataParameter("@TipoMovimentoApertura", DataType.Int, TipoMovimentoContabile.Aperture));
            dataParameters.Add(new DataParameter("@TipoMovimentoChiusura", DataType.Int, TipoMovimentoContabile.Chiusure));
            // @DivisaBase is supplied in both modes, but only the foreign-currency filter uses it.
            dataParameters.Add(new DataParameter("@DivisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));
            db.ExecuteCommand(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Same scheme as AggiornaSaldiClientiFornitori, but grouped per account only and with no
        /// TipoCliFor filter, so every ledger line of the exercise counts, whether or not it
        /// carries a customer or supplier.
        /// </summary>
        private void AggiornaSaldiContabili(DataDB db, Int16 esercizioRicalcoloSaldi, TipoSaldoContabile tipoSaldoContabile, Esercizio esercizio, bool inDivisa)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            sb.Append("INSERT INTO  ");
            if (inDivisa)
            {
                sb.Append("COGContiSaldiDivisa  ");
                sb.Append("(CodEsercizio, COGPrimeNoteRCont.CodConto, TipoSaldo, SaldoDare, SaldoAvere, CodDivisa ) ");
                sb.Append("SELECT @Esercizio, COGPrimeNoteRCont.CodConto, @TipoSaldo, SUM(ImportoDare), SUM(ImportoAvere), IsNull(COGPrimeNoteRCont.CodDivisa, '') as CodDivisa ");
            }
            else
            {
                sb.Append("COGContiSaldi  ");
                sb.Append("(CodEsercizio, COGPrimeNoteRCont.CodConto, TipoSaldo, SaldoDare, SaldoAvere) ");
                sb.Append("SELECT @Esercizio, CodConto, @TipoSaldo, SUM(ImportoDareVb), SUM(ImportoAvereVB) ");
            }
            sb.Append("FROM COGPrimeNoteRCont INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRCont.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            sb.Append("INNER JOIN COGCausaliContabili ON COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale ");
            if (inDivisa)
            {
                sb.Append("INNER JOIN STDPianoDeiConti pdc ON COGPrimeNoteRCont.CodConto = pdc.CodConto ");
            }
            sb.Append("WHERE COGPrimeNoteTeste.DataCompetenza BETWEEN @DataInizio AND @DataFine ");
            switch (tipoSaldoContabile)
            {
                case TipoSaldoContabile.Apertura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoApertura ");
                    break;
                case TipoSaldoContabile.Attuale:
                    sb.Append("AND IdTipoMovimento <> @TipoMovimentoApertura AND  IdTipoMovimento <> @TipoMovimentoChiusura ");
                    break;
                case TipoSaldoContabile.Chiusura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoChiusura ");
                    break;
            }
            sb.Append("AND COGPrimeNoteTeste.Provvisoria = 0 ");
            if (inDivisa)
            {
                sb.Append("AND(ISNULL(pdc.CodDivisa, '') <> '' and  ISNULL(pdc.CodDivisa, '') <> @DivisaBase) ");
            }
            sb.Append("GROUP BY COGPrimeNoteRCont.CodConto");
            if (inDivisa)
            {
                sb.Append(", IsNull(COGPrimeNoteRCont.CodDivisa,'')");
            }

            dataParameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizioRicalcoloSaldi));
            dataParameters.Add(new DataParameter("@TipoSaldo", DataType.Int, tipoSaldoContabile));
            dataParameters.Add(new DataParameter("@DataInizio", DataType.Date, esercizio.DataInizio));
            dataParameters.Add(new DataParameter("@DataFine", DataType.Date, esercizio.DataFine));
            dataParameters.Add(new DataParameter("@TipoMovimentoApertura", DataType.Int, TipoMovimentoContabile.Aperture));
            dataParameters.Add(new DataParameter("@TipoMovimentoChiusura", DataType.Int, TipoMovimentoContabile.Chiusure));
            dataParameters.Add(new DataParameter("@DivisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));

            db.ExecuteCommand(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Intercompany version of the account balances, restricted to entries flagged Infragruppo
        /// = 1. In base mode it groups by CodAzienda as well as account; in foreign-currency mode
        /// it groups by currency instead.
        /// </summary>
        private void AggiornaSaldiContabiliInfragruppo(DataDB db, Int16 esercizioRicalcoloSaldi, TipoSaldoContabile tipoSaldoContabile, Esercizio esercizio, bool inDivisa)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            sb.Append("INSERT INTO  ");
            if (inDivisa)
            {
                sb.Append("CNSContiSaldiInfragruppoDivisa  ");
                sb.Append("(CodEsercizio, COGPrimeNoteRCont.CodConto, TipoSaldo, SaldoDare, SaldoAvere, CodDivisa ) ");
                // Here a NULL currency or company becomes a single space, while the other helpers
                // use an empty string.
                sb.Append("SELECT @Esercizio, COGPrimeNoteRCont.CodConto, @TipoSaldo, SUM(ImportoDare), SUM(ImportoAvere), IsNull(COGPrimeNoteRCont.CodDivisa, ' ') as CodDivisa ");

            }
            else
            {
                sb.Append("CNSContiSaldiInfragruppo  ");
                sb.Append("(CodEsercizio, COGPrimeNoteRCont.CodConto, TipoSaldo, SaldoDare, SaldoAvere, CodAzienda) ");
                sb.Append("SELECT @Esercizio, CodConto, @TipoSaldo, SUM(ImportoDareVb), SUM(ImportoAvereVB), IsNull(COGPrimeNoteRCont.CodAzienda, ' ') as CodAzienda ");
            }
            sb.Append("FROM COGPrimeNoteRCont INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRCont.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            sb.Append("INNER JOIN COGCausaliContabili ON COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale ");
            if (inDivisa)
            {
                sb.Append("INNER JOIN STDPianoDeiConti pdc ON COGPrimeNoteRCont.CodConto = pdc.CodConto ");
            }
            sb.Append("WHERE COGPrimeNoteTeste.DataCompetenza BETWEEN @DataInizio AND @DataFine ");
            switch (tipoSaldoContabile)
            {
                case TipoSaldoContabile.Apertura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoApertura ");
                    break;
                case TipoSaldoContabile.Attuale:
                    sb.Append("AND IdTipoMovimento <> @TipoMovimentoApertura AND  IdTipoMovimento <> @TipoMovimentoChiusura ");
                    break;
                case TipoSaldoContabile.Chiusura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoChiusura ");
                    break;
            }
            // Besides excluding provisional entries, only intercompany entries are summed; the
            // plain helpers sum these same entries too, so they appear in both tables.
            sb.Append("AND COGPrimeNoteTeste.Provvisoria = 0  AND COGPrimeNoteTeste.Infragruppo = 1 ");
            if (inDivisa)
            {
                sb.Append("AND(ISNULL(pdc.CodDivisa, '') <> '' and  ISNULL(pdc.CodDivisa, '') <> @DivisaBase) ");
            }
            sb.Append("GROUP BY COGPrimeNoteRCont.CodConto");
            if (inDivisa)
            {
                sb.Append(", IsNull(COGPrimeNoteRCont.CodDivisa, ' ')");
            }
            else
            {
                sb.Append(", IsNull(COGPrimeNoteRCont.CodAzienda, ' ')");
            }

            dataParameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizioRicalcoloSaldi));
            dataParameters.Add(new DataParameter("@TipoSaldo", DataType.Int, tipoSaldoContabile));
            dataParameters.Add(new DataParameter("@DataInizio", DataType.Date, esercizio.DataInizio));
            dataParameters.Add(new DataParameter("@DataFine", DataType.Date, esercizio.DataFine));
            dataParameters.Add(new DataParameter("@TipoMovimentoApertura", DataType.Int, TipoMovimentoContabile.Aperture));
            dataParameters.Add(new DataParameter("@TipoMovimentoChiusura", DataType.Int, TipoMovimentoContabile.Chiusure));
            dataParameters.Add(new DataParameter("@DivisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));

            db.ExecuteCommand(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Intercompany version of the customer/supplier balances: the same grouping and filters as
        /// AggiornaSaldiClientiFornitori, plus Infragruppo = 1.
        /// </summary>
        private void AggiornaSaldiClientiFornitoriInfragruppo(DataDB db, Int16 esercizioRicalcoloSaldi, TipoSaldoContabile tipoSaldoContabile, Esercizio esercizio, bool inDivisa)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            if (inDivisa)
            {
                sb.Append("INSERT INTO CNSAnagSaldiInfragruppoDivisa (CodEsercizio, TipoAnagrafica, IdAnagrafica, TipoSaldo, SaldoDare, SaldoAvere, CodConto, CodDivisa ) ");
                sb.Append("SELECT @Esercizio, COGPrimeNoteRCont.TipoCliFor, COGPrimeNoteRCont.IdCliFor, @TipoSaldo, SUM(ImportoDare), SUM(ImportoAvere), COGPrimeNoteRCont.CodConto ");
                sb.Append(", IsNull(COGPrimeNoteRCont.CodDivisa,'') as CodDivisa ");
            }
            else
            {
                sb.Append("INSERT INTO CNSAnagSaldiInfragruppo (CodEsercizio, TipoAnagrafica, IdAnagrafica, TipoSaldo, SaldoDare, SaldoAvere, CodConto) ");
                sb.Append("SELECT @Esercizio, COGPrimeNoteRCont.TipoCliFor, COGPrimeNoteRCont.IdCliFor, @TipoSaldo, SUM(ImportoDareVb), SUM(ImportoAvereVB), COGPrimeNoteRCont.CodConto ");
            }
            sb.Append("FROM COGPrimeNoteRCont INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteRCont.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
            sb.Append("INNER JOIN COGCausaliContabili ON COGPrimeNoteTeste.CodCausale = COGCausaliContabili.CodCausale ");
            if (inDivisa)
            {
                sb.Append("INNER JOIN STDPianoDeiConti pdc ON COGPrimeNoteRCont.CodConto = pdc.CodConto ");
            }
            sb.Append("WHERE COGPrimeNoteTeste.DataCompetenza BETWEEN @DataInizio AND @DataFine ");
            switch (tipoSaldoContabile)
            {
                case TipoSaldoContabile.Apertura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoApertura ");
                    break;
                case TipoSaldoContabile.Attuale:
                    sb.Append("AND IdTipoMovimento <> @TipoMovimentoApertura AND  IdTipoMovimento <> @TipoMovimentoChiusura ");
                    break;
                case TipoSaldoContabile.Chiusura:
                    sb.Append("AND IdTipoMovimento = @TipoMovimentoChiusura ");
                    break;
            }
            sb.Append("AND COGPrimeNoteTeste.Provvisoria = 0 AND COGPrimeNoteRCont.TipoCliFor <> 0 AND COGPrimeNoteTeste.Infragruppo = 1 ");
            if (inDivisa)
            {
                sb.Append("AND(ISNULL(pdc.CodDivisa, '') <> '' and  ISNULL(pdc.CodDivisa, '') <> @DivisaBase) ");
            }

            sb.Append(" GROUP BY COGPrimeNoteRCont.TipoCliFor, COGPrimeNoteRCont.IdCliFor,  COGPrimeNoteRCont.CodConto");
            if (inDivisa)
            {
                sb.Append(", IsNull(COGPrimeNoteRCont.CodDivisa,'') ");
            }

            dataParameters.Add(new DataParameter("@Esercizio", DataType.Int, esercizioRicalcoloSaldi));
            dataParameters.Add(new DataParameter("@TipoSaldo", DataType.Int, tipoSaldoContabile));
            dataParameters.Add(new DataParameter("@DataInizio", DataType.Date, esercizio.DataInizio));
            dataParameters.Add(new DataParameter("@DataFine", DataType.Date, esercizio.DataFine));
            dataParameters.Add(new DataParameter("@TipoMovimentoApertura", DataType.Int, TipoMovimentoContabile.Aperture));
            dataParameters.Add(new DataParameter("@TipoMovimentoChiusura", DataType.Int, TipoMovimentoContabile.Chiusure));
            dataParameters.Add(new DataParameter("@DivisaBase", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));

            db.ExecuteCommand(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Deletes the target exercise's rows from the named table. The table name is concatenated
        /// into the SQL, and the callers here pass only fixed literals.
        /// </summary>
        private void SvuotaSaldi(DataDB db, bool cancellaSaldiApertura, String nomeaTabella, Int16 esercizio)
        {
            StringBuilder command = new StringBuilder();
            DataParameters parms = new DataParameters();
            command.Append("DELETE FROM ");
            command.Append(nomeaTabella);
            command.Append(" WHERE CodEsercizio = @Esercizio");
            // When openings are to be kept, Apertura rows survive the delete; the rebuild then
            // skips the Apertura inserts, so those rows are not duplicated.
            if (!cancellaSaldiApertura)
            {
                command.Append(" AND TipoSaldo <> @TipoSaldo");
            }
            parms.Add(new DataParameter("@Esercizio", DataType.Int, esercizio));
            // Supplied in both cases; it is referenced only when the TipoSaldo condition was
            // appended.
            parms.Add(new DataParameter("@TipoSaldo", DataType.Int, TipoSaldoContabile.Apertura));
            db.ExecuteCommand(command.ToString(), parms);
        }

        /// <summary>
        /// Empties both inventory-book temporary tables with no filter, so rows from any earlier
        /// run, for any exercise, are removed.
        /// </summary>
        private void EffettuaCancellazioneDatiEsistenti(DataDB db)
        {
            StringBuilder command = new StringBuilder();
            DataParameters parms = new DataParameters();
            command.Append("DELETE FROM ");
            command.Append("_RPTTMPLibroInventari ");
            db.ExecuteCommand(command.ToString(), parms);

            command.Clear();
            command.Append("DELETE FROM ");
            command.Append("_RPTTMPLibroInventariCespiti ");
            db.ExecuteCommand(command.ToString(), parms);
        }

        /// <summary>
        /// Splits the plan of accounts into customer and supplier accounts. The accounts go to
        /// COGLibroInventariCliFor as two comma-separated lists, together with the exercise range,
        /// a Personalizzato balance type, the opening flag, the user and a fixed item name.
        /// </summary>
        private void AggiornaDatiAnagrafiche(DataDB db, Esercizio esercizio)
        {
            List<string> contiClienti = new List<string>();
            List<string> contiFornitori = new List<string>();

            // The list is requested with the Cliente type, yet both customer and supplier accounts
            // are taken from it through their TipoAnagrafica.
            List<PianoDeiContiSemplificato> pianoDeiConti = AlbeTorCommon.GetPianoDeiContiCompleto(this.AlbeTor, TipoAnagraficaClienteFornitoreLeads.Cliente);

            foreach (PianoDeiContiSemplificato item in pianoDeiConti.Where(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente))
            {
                contiClienti.Add(item.Conto);
            }

            foreach (PianoDeiContiSemplificato item in pianoDeiConti.Where(a => a.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore))
            {
                contiFornitori.Add(item.Conto);
            }

            DataParameters parametriStored = new DataParameters();
            // An empty list joins to an empty string, so the procedure receives an empty list
            // rather than NULL.
            parametriStored.Add(new DataParameter("@ContiClienti", DataType.String, String.Join(",", contiClienti)));
            parametriStored.Add(new DataParameter("@ContiFornitori", DataType.String, String.Join(",", contiFornitori)));
            parametriStored.Add(new DataParameter("@DataCompetenzaDal", DataType.Date, esercizio.DataInizio));
            parametriStored.Add(new DataParameter("@DataCompetenzaAl", DataType.Date, esercizio.DataFine));
            parametriStored.Add(new DataParameter("@TipoBilancio", DataType.Int, TipoBilancio.Personalizzato));
            // The boxed boolean returned by IncludiAperture decides whether opening movements are
            // included.
            parametriStored.Add(new DataParameter("@IncludiAperture", DataType.Boolean, this.IncludiAperture(esercizio)));
            parametriStored.Add(new DataParameter("Esercizio", DataType.Int, esercizio.CodiceEsercizio));
            parametriStored.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parametriStored.Add(new DataParameter("@ItemName", DataType.String, "RptLibroInventari"));

            db.ExecuteStoredProc("COGLibroInventariCliFor", parametriStored);
        }

        /// <summary>
        /// Fills the asset part of the inventory book through COGLibroInventariCespiti, with only
        /// the exercise code, the current user and the same item name as the customer/supplier
        /// part.
        /// </summary>
        private void AggiornaDatiCespiti(DataDB db, Esercizio esercizio)
        {
            DataParameters parametriStored = new DataParameters();
            parametriStored.Add(new DataParameter("Esercizio", DataType.Int, esercizio.CodiceEsercizio));
            parametriStored.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            parametriStored.Add(new DataParameter("@ItemName", DataType.String, "RptLibroInventari"));

            db.ExecuteStoredProc("COGLibroInventariCespiti", parametriStored);
        }

        /// <summary>
        /// Returns a boxed bool that is true only when a previous exercise is defined, the current
        /// one is temporary and the previous one's accounting is not closed. For example, a
        /// temporary exercise whose previous exercise is still open gives true; if the previous
        /// exercise is closed, or the current one is not temporary, it gives false.
        /// </summary>
        private object IncludiAperture(Esercizio esercizio)
        {
            if (esercizio.EsercizioPrecedenteDefinito)
            {
                if (esercizio.EsercizioTemporaneo && !esercizio.EsercizioPrecedente.ContabilitaChiusa)
                    return true;
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
