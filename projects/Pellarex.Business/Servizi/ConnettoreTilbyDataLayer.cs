/*
 * Synchronizes local master data and receipts with the Tilby REST API. Each ExecuteAction call
 * handles one kind of data, chosen by the configuration row passed in its parameters. Articles and
 * merchandise categories go outward: rows are read from SQL Server and sent one by one, with PUT
 * for rows already linked and POST for new ones, and the id Tilby returns is stored locally. VAT
 * rates, departments, customers and receipts come inward: they are fetched with GET and then
 * written to local tables or saved through business engines. Every HTTP call runs on a thread-pool
 * work item while the calling thread waits on a handle, and all outcomes collect in three shared
 * message lists. ExecuteAction must start each cycle, because it loads the parameters and token
 * the other methods read, and it finishes by logging errors and storing the last and next
 * execution times.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using System.Threading;
using System.Runtime.Remoting.Messaging;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Contabilita;
using Pellarex.Distinte;
using Pellarex.Servizi;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Listini;
using Pellarex.Cespiti;
using Pellarex.Vendite;
using Pellarex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Classe per la gestione dei dati del connettore Tilby
	/// </summary>
	public class ConnettoreTilbyDataLayer : DataLayerBase
	{
		#region Constructor

		/// <summary>
		/// Company parameters, loaded by ExecuteAction. ScontrinoImportabile reads their
		/// TipoScontoListino to decide which discount order on a receipt row is rejected.
		/// </summary>
		private Common.ParametriAzienda mParametriAzienda;
		/// <summary>
		/// Integration parameters, loaded by ExecuteAction before either parameter reader runs.
		/// Both readers copy the bearer token from here, so they must not be called while this
		/// field is still null.
		/// </summary>
		private ParametriAziendaIntegrazioni mParametriAziendaIntegrazioni;
		/// <summary>
		/// Settings of the configuration row being run: endpoint override, frequency, row id and
		/// bearer token. Each parameter reader replaces the whole object instead of updating it, so
		/// whichever reader ran last decides the URI, frequency and row id used by later steps.
		/// </summary>
		private ParametriConnettoreTilby mParametriConnettoreTilby;

		/// <summary>
		/// Default endpoints, one per kind of data. Each *_Sincronizza method uses its constant
		/// only when UriDaConfiguratore is blank. PUT requests append "/" and the Tilby id to
		/// whichever base was chosen.
		/// </summary>
		private const string URI_ALIQUOTEIVA = "https://api.tilby.com/v2/vat";
		private const string URI_ANAGRAFICHEARTICOLI = "https://api.tilby.com/v2/items";
		private const string URI_ANAGRAFICHECLIENTI = "https://api.tilby.com/v2/customers";
		private const string URI_CATEGORIEMERCEOLOGICHE = "https://api.tilby.com/v2/categories";
		private const string URI_REPARTI = "https://api.tilby.com/v2/departments";
        private const string URI_SCONTRINI = "https://api.tilby.com/v2/sales";

        /// <summary>
        /// Outcome lists shared by every method of the instance, including code running on
        /// thread-pool work items. Ok holds info messages, Errori holds per-record failures and
        /// ErroriBloccanti holds failures that aborted the pass. ExecuteAction copies their texts
        /// into the result, and IserisciErroriConnettoreTilby stores the two error lists.
        /// ExecuteAction does not empty them, so a second call on the same instance reports the
        /// earlier messages again.
        /// </summary>
        MessageList mMessageListOk = new MessageList();
        MessageList mMessageListErrori = new MessageList();
        MessageList mMessageListErroriBloccanti = new MessageList();
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="itemName"></param>
		protected ConnettoreTilbyDataLayer(string itemName)
			: base(itemName)
		{
            MessageList messageListOk = new MessageList();
            MessageList messageListErrori = new MessageList();
            MessageList messageListErroriBloccanti = new MessageList();
        }
		#endregion

        /// <summary>
        /// Runs one synchronization pass and returns its outcome. It loads company and integration
        /// parameters, reads the configuration row from parameters and dispatches on
        /// TipoSincronizzazione. It then logs the collected errors and writes LastExecution and
        /// NextExecution back to the configuration row. A TipoSincronizzazione with no case sends
        /// nothing but is still recorded as executed.
        /// </summary>
        public DTOConnettoreTilbyResult ExecuteAction(DataParameters parameters)
        {
            // One DataDB serves every step of the pass: the sync methods, the error logging and
            // the schedule update all write through it.
            var dbOp = DataDBFactory.DBCreate();

            // These must be loaded before the parameter reader that follows, because that reader
            // copies the bearer token out of mParametriAziendaIntegrazioni.
            mParametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            mParametriAziendaIntegrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);

            // Legge i parametri e la data-ora dell'ultima esecuzione
            DateTime lastExecution = LeggiParametriDaConnettoreTilbyExe(parameters);
            DTOConnettoreTilbyResult dtoResult = new DTOConnettoreTilbyResult();
            // Local clock time, not UTC. The GET methods later format a value derived from it with
            // a literal Z suffix, after subtracting two hours.
            DateTime inizioEsecuzione = DateTime.Now;

            // Parameter reading happens before this try. A cast failure there leaves the method
            // without updating the schedule or building a result.
            try
            {
                // With no bearer token, no request is sent. The pass still falls through to the
                // logging and schedule update below, so the missing-token error is stored and
                // NextExecution moves forward as it would after a normal run.
                if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.Bearer))
                {
                    switch (mParametriConnettoreTilby.TipoSincronizzazione)
                    {
                        case TipoSincronizzazioneConnettoreTilby.AliquoteIva:
                            AliquoteIva_Sincronizza(dbOp, lastExecution);
                            break;

                        case TipoSincronizzazioneConnettoreTilby.AnagraficheArticoli:
                            AnagraficheArticoli_Sincronizza(dbOp, lastExecution);
                            break;

                        case TipoSincronizzazioneConnettoreTilby.AnagraficheClienti:
                            AnagraficheClienti_Sincronizza(dbOp, lastExecution);
                            break;

                        case TipoSincronizzazioneConnettoreTilby.CategorieMerceologiche:
                            CategorieMerceologiche_Sincronizza(dbOp, lastExecution);
                            break;

                        case TipoSincronizzazioneConnettoreTilby.Reparti:
                            Reparti_Sincronizza(dbOp, lastExecution);
                            break;

                        case TipoSincronizzazioneConnettoreTilby.Scontrini:
                            // Modifica per importare prima i clienti
                            lastExecution = LeggiConfigurazioneConnettoreTilbyClienti();
                            // LeggiConfigurazioneConnettoreTilbyClienti has just replaced
                            // mParametriConnettoreTilby with the customers row, so this call uses
                            // that row's URI override and its own LastExecution. When no customers
                            // row exists, the field keeps the receipts settings and lastExecution
                            // falls back to DBHelper.MinValidDate.
                            AnagraficheClienti_Sincronizza(dbOp, lastExecution);
                            // Per il riordino devo riselezionare la configurazione dei parametri degli scontrini
                            lastExecution = LeggiParametriDaConnettoreTilbyExe(parameters);
                            Scontrini_Sincronizza(dbOp, lastExecution);
                            break;
                    }
                }
                else
                {
                    MessageItem msgItem = new MessageItem("Impossibile eseguire la sincronizione con Tilby, non è stato compilato il Bearer Statico nei Parametri Integrazione.", -1, MessageType.Error);
                    mMessageListErrori.Add(msgItem);
                }

                // Inserisce i messaggi di errore nella tabella STDConnettoreTilbyErrori
                lastExecution = inizioEsecuzione;
                // The time is taken before the sync starts, so the error rows, LastExecution
                // and the next run time all count from the start of this run.
                // The next run's change window therefore begins there.
                IserisciErroriConnettoreTilby(dbOp, lastExecution);

                // Recupero orario da prossima esecuzione
                DateTime nextExecution = GetNextExecution(lastExecution, mParametriConnettoreTilby.Frequency);

                // Aggiornamento campi di esecuzione connettoreTilby
                AggiornaUltimaEsecuzioneConfigurazione(dbOp, mParametriConnettoreTilby.IdRigaConfigurazione, lastExecution, nextExecution);

                // The result reports the start time of the run, not its completion time. With
                // frequency Minuti15 and a start at 10:00:00, NextExecution is 10:15:00 however
                // long the pass took.
                dtoResult.LastExecution = lastExecution;
                dtoResult.NextExecution = nextExecution;
                // Only the message texts are copied; the type and numeric code of each MessageItem
                // are not carried into the DTO.
                foreach (MessageItem mesg in mMessageListOk)
                {
                    dtoResult.MessageListOk.Add(mesg.Text);
                }
                foreach (MessageItem mesg in mMessageListErrori)
                {
                    dtoResult.MessageListErrori.Add(mesg.Text);
                }
                foreach (MessageItem mesg in mMessageListErroriBloccanti)
                {
                    dtoResult.MessageListErroriBloccanti.Add(mesg.Text);
                }

                return dtoResult;
            }
            catch (Exception exception)
            {
                // A failed run advances only NextExecution. LastExecution keeps its previous
                // value, so the next run repeats this change window.
                DateTime nextExecution = GetNextExecution(DateTime.Now, mParametriConnettoreTilby.Frequency);
                // Whatever lastExecution holds at the moment of the throw is written back. That is
                // the value read from the row when a sync step failed, or the run start when
                // logging failed after the reassignment above. NextExecution here is counted from
                // the time of the failure, not from the run start.
                AggiornaUltimaEsecuzioneConfigurazione(dbOp, mParametriConnettoreTilby.IdRigaConfigurazione, lastExecution, nextExecution);
                dtoResult.LastExecution = lastExecution;
                dtoResult.NextExecution = nextExecution;

                // The whole exception text becomes a single blocking message. On this path the
                // per-record lists are not copied into the result, and nothing is written to
                // STDConnettoreTilbyErrori.
                MessageItem msgItem = new MessageItem("{0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                mMessageListErroriBloccanti.Add(msgItem);
                foreach (MessageItem mesg in mMessageListErroriBloccanti)
                {
                    dtoResult.MessageListErroriBloccanti.Add(mesg.Text);
                }

                return dtoResult;
            }
        }

        #region public Sincronizza

        /// <summary>
        /// Builds mParametriConnettoreTilby from the named entries IdRiga, TipoSincronizzazione,
        /// OrdinamentoEsecuzione, URI, Frequency and LastExecution, and returns the start of the
        /// change window. Each entry is unboxed with a direct cast, so its boxed value must be
        /// exactly an int, an int the enum accepts, a string or a DateTime. A LastExecution that
        /// DBHelper.IsNullDate judges empty yields DBHelper.MinValidDate, so filters on that date
        /// select everything changed after that minimum.
        /// </summary>
        protected virtual DateTime LeggiParametriDaConnettoreTilbyExe(DataParameters parameters)
		{
            DateTime lastExecution = DBHelper.MinValidDate;

            mParametriConnettoreTilby = new ParametriConnettoreTilby();
            mParametriConnettoreTilby.IdRigaConfigurazione = (int)(parameters.FindByName("IdRiga").Value);
            mParametriConnettoreTilby.TipoSincronizzazione = (TipoSincronizzazioneConnettoreTilby)(parameters.FindByName("TipoSincronizzazione").Value);
            mParametriConnettoreTilby.OrdinamentoEsecuzione = (int)(parameters.FindByName("OrdinamentoEsecuzione").Value);
            mParametriConnettoreTilby.UriDaConfiguratore = (string)(parameters.FindByName("URI").Value);
            mParametriConnettoreTilby.Frequency = (FrequenzaConnettoreTilby)(parameters.FindByName("Frequency").Value);
            if (!DBHelper.IsNullDate((DateTime)(parameters.FindByName("LastExecution").Value)))
            {
                lastExecution = (DateTime)(parameters.FindByName("LastExecution").Value);
            }

            // Prendo il Bearer statico dai Parametri Integrazione
            mParametriConnettoreTilby.Bearer = mParametriAziendaIntegrazioni.BearerTokenTilby;

            return lastExecution;
        }

        /// <summary>
        /// Reads the first STDConfigurazioneConnettoreTilbyRighe row whose TipoSincronizzazione
        /// column is 3, using its own DataDB rather than the caller's. Only when such a row exists
        /// does it replace mParametriConnettoreTilby and return that row's LastExecution. After
        /// calling it, callers must re-read their own parameters.
        /// </summary>
        protected virtual DateTime LeggiConfigurazioneConnettoreTilbyClienti()
        {
            DateTime lastExecution = DBHelper.MinValidDate;

            // Prende configurazione per i Clienti
            var db = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();
            DataTable dtConfigurazione = new DataTable();
            sqlCmd.Clear();
            sqlCmd.Append("SELECT * FROM STDConfigurazioneConnettoreTilbyRighe ");
            sqlCmd.Append("WHERE TipoSincronizzazione = 3 ");
            db.ExecuteRead(dtConfigurazione, sqlCmd.ToString());
            // When no row matches, mParametriConnettoreTilby is left untouched and
            // DBHelper.MinValidDate is returned.
            if (dtConfigurazione.Rows.Count > 0)
            {
                mParametriConnettoreTilby = new ParametriConnettoreTilby();
                // Several rows may match. Only Rows[0] is used, in whatever order the database
                // returns them, since the query has no ORDER BY.
                mParametriConnettoreTilby.IdRigaConfigurazione = dtConfigurazione.Rows[0].GetField<int>("IdRiga");
                mParametriConnettoreTilby.TipoSincronizzazione = (TipoSincronizzazioneConnettoreTilby)dtConfigurazione.Rows[0].GetField<int>("TipoSincronizzazione");
                mParametriConnettoreTilby.OrdinamentoEsecuzione = dtConfigurazione.Rows[0].GetField<int>("OrdinamentoEsecuzione");
                mParametriConnettoreTilby.UriDaConfiguratore = dtConfigurazione.Rows[0].GetField<string>("URI");
                mParametriConnettoreTilby.Frequency = (FrequenzaConnettoreTilby)dtConfigurazione.Rows[0].GetField<int>("Frequency");
                if (!DBHelper.IsNullDate(dtConfigurazione.Rows[0].GetField<DateTime>("LastExecution")))
                {
                    lastExecution = dtConfigurazione.Rows[0].GetField<DateTime>("LastExecution");
                }

                // Prendo il Bearer statico dai Parametri Integrazione
                mParametriConnettoreTilby.Bearer = mParametriAziendaIntegrazioni.BearerTokenTilby;
            }

            return lastExecution;
        }

        #region public AnagraficheArticoli

        /// <summary>
        /// Pushes local articles to Tilby in two passes. First, PUT sends linked articles (IdTilby
        /// not 0) modified after lastExecution; then POST sends unlinked articles still valid at
        /// the application date. Each pass reads its rows with one query, then sends one request
        /// per row and handles that response before moving on, so requests are sequential even
        /// though each runs on a work item.
        /// </summary>
        protected virtual void AnagraficheArticoli_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = URI_ANAGRAFICHEARTICOLI;
            if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.UriDaConfiguratore))
            {
                uri = mParametriConnettoreTilby.UriDaConfiguratore;
            }

            // Situazione per Aggiornamenti
            StringBuilder sqlRowsLimitata = new StringBuilder();
            StringBuilder sqlCmdPivot = new StringBuilder();
            StringBuilder sqlCmdUpdate = new StringBuilder();
            StringBuilder sqlCmdInsert = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            // LastExecution bounds only the update pass. DataApplicazione selects the valid
            // price-list period and sets the on-sale flag, and in the insert pass it also decides
            // which articles are still valid.
            pars.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));
            pars.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));

            sqlRowsLimitata.Clear();
            // Common CTE of every article eligible for Tilby. The inner joins and the WHERE keep
            // only articles whose category is flagged for Tilby and whose category, department and
            // department VAT rate all have a Tilby id. An article therefore waits until those
            // records are linked. Articles managed by lot, serial number or variant are excluded.
            sqlRowsLimitata.Append(";WITH CTE AS ( ");
            sqlRowsLimitata.Append("  SELECT AA.*, IdTilbyCategoriaMerceologica = CM.IdTilby, IdTilbyReparto = R.IdTilby, IdTilbyAliquotaIva = I.IdTilby, ");
            // Price comes from the list named in STDParametriAziendaExt.IdListinoTilby, for the
            // period that covers the application date. The left joins give 0 when the list, the
            // period or the article row is missing, and RiempiJsonTilby then falls back to
            // PrezzoVendita.
            sqlRowsLimitata.Append(" ValoreUnitaioListino = ISNULL(LR.ValoreUnitario, CAST(0 AS decimal(19,8))),  ");
            // On-sale flag sent to Tilby. An article whose FineValidita, or its ISNULL fallback,
            // is on or after the application date counts as on sale.
            sqlRowsLimitata.Append(" InVendita = CASE WHEN (ISNULL(AA.FineValidita, '31001231') >= @DataApplicazione) THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END ");
            sqlRowsLimitata.Append("  FROM MAGAnagraficaArticoli AA ");
            sqlRowsLimitata.Append("    INNER JOIN MAGCategorieMerceologiche CM ON AA.CodMerc = CM.CodCatMerc ");
            sqlRowsLimitata.Append("    INNER JOIN MAGReparti R ON AA.CodReparto = R.CodReparto ");
            sqlRowsLimitata.Append("    INNER JOIN STDIva I ON R.CodIva = I.CodIva ");
            // Joins every article to the parameters table that supplies the price list id used by
            // the next joins.
            sqlRowsLimitata.Append("    CROSS APPLY STDParametriAziendaExt PAE ");
            sqlRowsLimitata.Append("    LEFT JOIN STDListinoTesta LT ON PAE.IdListinoTilby = LT.IdListino ");
            sqlRowsLimitata.Append("    LEFT JOIN STDListinoValidita LV ON LT.IdListino = LV.IdListino AND LV.DataInizioValidita <= @DataApplicazione AND LV.DataFineValidita >= @DataApplicazione ");
            sqlRowsLimitata.Append("    LEFT JOIN STDListinoRighe LR ON LV.IdListino = LR.IdListino AND LV.IdValidita = LR.IdValidita AND AA.CodArt = LR.CodArt ");
            // The text ends inside the CTE's WHERE clause. Each pass appends its own condition
            // starting with AND, and sqlCmdPivot then closes the parenthesis, so the pivot text
            // must always come last.
            sqlRowsLimitata.Append("  WHERE CM.FlagTilby = 1 AND CM.IdTilby <> 0 AND R.IdTilby <> 0 AND I.IdTilby <> 0 ");
            sqlRowsLimitata.Append("  AND AA.GestitoLotti = 0 AND AA.GestitoMatricole = 0 AND AA.GestitoVarianti = 0 ");

            // Situazione per Aggiornamenti
            sqlCmdPivot.Clear();
            // Turns barcode rows into columns TextCode1 to TextCode10, numbered per article in
            // MAGArticoliBarCode.IdRiga order. A barcode numbered 11 or higher gets a PivotColumn
            // outside the IN list and is not sent. An article with no barcodes still appears once,
            // with every TextCode null, because of the left join.
            sqlCmdPivot.Append(") ");
            sqlCmdPivot.Append("SELECT * ");
            sqlCmdPivot.Append("FROM (SELECT CTE.*, AB.TextCode, PivotColumn = 'TextCode' + CAST(ROW_NUMBER() OVER (PARTITION BY CTE.CodArt ORDER BY AB.IdRiga) AS VARCHAR(2)) FROM  CTE LEFT JOIN MAGArticoliBarCode AB ON CTE.CodArt = AB.CodArt) AS SourceTable ");
            sqlCmdPivot.Append("PIVOT (MAX(TextCode) FOR PivotColumn IN (TextCode1, TextCode2, TextCode3, TextCode4, TextCode5, TextCode6, TextCode7, TextCode8, TextCode9, TextCode10)) AS PivotTable ");

            sqlCmdUpdate.Clear();
            sqlCmdUpdate.Append(sqlRowsLimitata.ToString());
            // Update pass: only articles already linked to Tilby and changed since the previous
            // run.
            sqlCmdUpdate.Append("AND (AA.UltimaModifica > @LastExecution AND AA.IdTilby <> 0) ");
            sqlCmdUpdate.Append(sqlCmdPivot.ToString());


            try
            {
                db.ExecuteRead(dt, sqlCmdUpdate.ToString(), pars);
            }
            catch (Exception exception)
            {
                MessageItem msgItem = new MessageItem("Articoli - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                mMessageListErrori.Add(msgItem);
            }


            // Each row's request runs on a thread-pool work item while this thread blocks on ewh.
            // A fresh result and handle are created per row and captured, together with the row,
            // by the lambda.
            foreach (DataRow row in dt.Rows)
            {
                TilbyResult result = new TilbyResult();
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await AnagraficheArticoli_Put(db, row, uri);
                    }
                    catch (Exception exception)
                    {
                        // A thrown request is logged against the article code. result keeps its
                        // empty default, and the response handler below still runs for this row
                        // because the handle is set in finally.
                        MessageItem msgItem = new MessageItem("Articolo '{0}' - {1}",
                                -1, MessageType.Error, row["CodArt"].ToString(), ExceptionHelper.ToString(exception));
                        mMessageListErrori.Add(msgItem);
                        return;

                    }
                    finally
                    {
                        // Setting the handle in finally releases WaitOne whether the request
                        // succeeded, failed or threw. Without it, the loop would block on this row
                        // forever.
                        ewh.Set();
                    }

                });
                // WaitOne without a timeout returns only after Set, so the response handler runs
                // on this thread once the request has finished.
                if (ewh.WaitOne())
                {
                    AnagraficheArticoli_GestioneResponse(db, row, result, TipoComandoREST.Put);
                }
            }


            // Situazione per Inserimenti
            sqlCmdInsert.Clear();
            sqlCmdInsert.Append(sqlRowsLimitata.ToString());
            // Insert pass: unlinked articles still valid at the application date. Modification
            // time is not checked, so an article whose POST did not succeed is sent again on every
            // run.
            sqlCmdInsert.Append(" AND (ISNULL(AA.FineValidita, '31001231') >= @DataApplicazione AND AA.IdTilby = 0) ");
            sqlCmdInsert.Append(sqlCmdPivot.ToString());

            try
            {
                db.ExecuteRead(dt, sqlCmdInsert.ToString(), pars);
            }
            catch (Exception exception)
            {
                MessageItem msgItem = new MessageItem("Articoli - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                mMessageListErrori.Add(msgItem);
            }

            foreach (DataRow row in dt.Rows)
            {
                TilbyResult result = new TilbyResult();
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await AnagraficheArticoli_Post(db, row, uri);
                    }
                    catch (Exception exception)
                    {
                        MessageItem msgItem = new MessageItem("Articolo '{0}' - {1}",
                                -1, MessageType.Error, row["CodArt"].ToString(), ExceptionHelper.ToString(exception));
                        mMessageListErrori.Add(msgItem);
                        return;
                    }
                    finally
                    {
                        ewh.Set();
                    }

                });
                if (ewh.WaitOne())
                {
                    // A successful POST stores Tilby's id on the article. In later runs this moves
                    // the article from the insert pass to the update pass.
                    AnagraficheArticoli_GestioneResponse(db, row, result, TipoComandoREST.Post);
                }
            }

        }

        /// <summary>
        /// Sends the article JSON with PUT to the base URI followed by /IdTilby, and returns the
        /// status, reason and body. The status is not checked here, so HTTP failures reach
        /// AnagraficheArticoli_GestioneResponse as IsSuccessStatusCode false rather than as
        /// exceptions. The bearer token is read from mParametriConnettoreTilby at call time.
        /// </summary>
        protected virtual async Task<TilbyResult> AnagraficheArticoli_Put(DataDB db, DataRow row, string uri)
        {
            string jsonTilby;
            string idTilby = row["IdTilby"].ToString();
            jsonTilby = AnagraficheArticoli_RiempiJsonTilby(row);
            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Put,
                    RequestUri = new Uri(uri + "/" + idTilby),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer}
                    },
                    Content = new StringContent(jsonTilby)
                    {
                        Headers =
                        {
                            ContentType = new MediaTypeHeaderValue("application/json")
                        }
                    }
                };
                // ConfigureAwait(false) lets the continuation run on any pool thread. The caller
                // waits on its handle, not on this task.
                using (var response = await httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    TilbyResult result = new TilbyResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase
                    };
                    return result;
                }
            }
        }


        /// <summary>
        /// Sends the article JSON with POST to the base URI; RiempiJsonTilby leaves id at its
        /// default because IdTilby is 0 in the insert pass. EnsureSuccessStatusCode throws for any
        /// non-2xx status. A rejected insert therefore shows up in the caller's catch with the
        /// exception text, not with Tilby's error body.
        /// </summary>
        protected virtual async Task<TilbyResult> AnagraficheArticoli_Post(DataDB db, DataRow row, string uri)
        {
            int idTilby = DataTableHelper.GetField<int>(row, "IdTilby");

            string jsonTilby;
            jsonTilby = AnagraficheArticoli_RiempiJsonTilby(row);
            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(uri),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer}
                    },
                    Content = new StringContent(jsonTilby)
                    {
                        Headers =
                        {
                            ContentType = new MediaTypeHeaderValue("application/json")
                        }
                    }
                };
                using (var response = await httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    TilbyResult result = new TilbyResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase
                    };
                    return result;
                }
            }
        }


        /// <summary>
        /// Maps one query row to an ItemTilby and serializes it with JsonHelper. Category and
        /// department ids go through Convert.ToInt16, so they must fit in -32768..32767 or that row
        /// throws an OverflowException. The price is the price-list value when it is non-zero,
        /// otherwise PrezzoVendita. For example, ValoreUnitaioListino 0 and PrezzoVendita 12.50
        /// give price1 12.50.
        /// </summary>
        protected virtual string AnagraficheArticoli_RiempiJsonTilby(DataRow row)
        {
            int idTilby = Convert.ToInt32(row["IdTilby"].ToString());
            string codArticolo = row["CodArt"].ToString();
            string descrizione = row["Descrizione"].ToString();
            int idTilbyCategoriaMerceologica = Convert.ToInt16(row["IdTilbyCategoriaMerceologica"].ToString());
            
            // Numeric columns are converted through their string form in the current culture. A
            // NULL becomes an empty string, Convert.ToDecimal then throws a FormatException, and
            // the caller reports it as an error for this article.
            decimal costoStandard = Convert.ToDecimal(row["CostoStandard"].ToString());
            decimal prezzoVendita;
            if (DataTableHelper.GetField<decimal>(row, "ValoreUnitaioListino") != 0)
            {
                prezzoVendita = Convert.ToDecimal(row["ValoreUnitaioListino"].ToString());
            }
            else
            {
                prezzoVendita = Convert.ToDecimal(row["PrezzoVendita"].ToString());
            }
            int idTilbyReparto = Convert.ToInt16(row["IdTilbyReparto"].ToString());
            string codIVA = row["IdTilbyAliquotaIva"].ToString();
            decimal pesoNetto = Convert.ToDecimal(row["PesoNetto"].ToString());
            // InVendita is a SQL bit, so its string form is True or False, which Convert.ToBoolean
            // accepts.
            bool inVendita = Convert.ToBoolean(row["InVendita"].ToString());
            string textCode1 = row["TextCode1"].ToString();
            string textCode2 = row["TextCode2"].ToString();
            string textCode3 = row["TextCode3"].ToString();
            string textCode4 = row["TextCode4"].ToString();
            string textCode5 = row["TextCode5"].ToString();
            string textCode6 = row["TextCode6"].ToString();
            string textCode7 = row["TextCode7"].ToString();
            string textCode8 = row["TextCode8"].ToString();
            string textCode9 = row["TextCode9"].ToString();
            string textCode10 = row["TextCode10"].ToString();

            ItemTilby item = new ItemTilby();
            // id is assigned only for linked articles; in the insert pass it stays at 0.
            if (idTilby != 0)
            {
                item.id = idTilby;
            }
            item.on_sale = inVendita;
            item.sku = codArticolo;
            item.name = descrizione;
            item.department_id = idTilbyReparto;
            item.category_id = idTilbyCategoriaMerceologica;
            item.price1 = prezzoVendita;
            item.cost = costoStandard;
            item.weight = pesoNetto;
            // The pivot fills the columns from TextCode1 upward, so an empty TextCode1 skips the
            // whole list. Non-empty codes are added in column order, which keeps the
            // MAGArticoliBarCode.IdRiga order.
            if (!string.IsNullOrEmpty(textCode1))
            {
                List<BarcodeTilby> listBarcodeTilby = new List<BarcodeTilby>();
                if (!string.IsNullOrEmpty(textCode1))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode1 });
                }
                if (!string.IsNullOrEmpty(textCode2))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode2 });
                }
                if (!string.IsNullOrEmpty(textCode3))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode3 });
                }
                if (!string.IsNullOrEmpty(textCode4))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode4 });
                }
                if (!string.IsNullOrEmpty(textCode5))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode5 });
                }
                if (!string.IsNullOrEmpty(textCode6))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode6 });
                }
                if (!string.IsNullOrEmpty(textCode7))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode7 });
                }
                if (!string.IsNullOrEmpty(textCode8))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode8 });
                }
                if (!string.IsNullOrEmpty(textCode9))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode9 });
                }
                if (!string.IsNullOrEmpty(textCode10))
                {
                    listBarcodeTilby.Add(new BarcodeTilby() { barcode = textCode10 });
                }

                // AddRange relies on the list created in the ItemTilby constructor.
                item.barcodes.AddRange(listBarcodeTilby);
            }

            return JsonHelper.Serialize(item);
        }


        /// <summary>
        /// Turns one request outcome into a message and, for a successful POST, stores the Tilby id
        /// returned in the body. On failure, the message gets the text extracted by
        /// EstraiErroreTilby, or the raw body when that text cannot be parsed.
        /// </summary>
        protected virtual void AnagraficheArticoli_GestioneResponse(DataDB db, DataRow row, TilbyResult result, TipoComandoREST tipoComandoREST)
        {
            string articolo = row.GetField<string>("CodArt");

            if (tipoComandoREST == TipoComandoREST.Post)
            {
                if (result.IsSuccessStatusCode)
                {
                    //201 Created OK
                    // Bisogna caricare id arriva da Tilby
                    AnagraficheArticoli_AggiornaIdTilby(db, articolo, result.Body);
                    MessageItem msgItemOK = new MessageItem("E' stato inserito l'articolo {0}.",
                                        -1, MessageType.Info, articolo);
                    mMessageListOk.Add(msgItemOK);
                }
                else
                {
                    string errore = EstraiErroreTilby(result.Body);
                    MessageItem msgItemErrori = new MessageItem("Si è verificato un errore durante l'inserimento dell'articolo {0}: " + Environment.NewLine + errore,
                                        -1, MessageType.Error, articolo);
                    mMessageListErrori.Add(msgItemErrori);
                }
            }

            if (tipoComandoREST == TipoComandoREST.Put)
            {
                if (result.IsSuccessStatusCode)
                {
                    //200 OK
                    MessageItem msgItemOK = new MessageItem("E' stato modificato l'articolo {0}.",
                                        -1, MessageType.Info, articolo);
                    mMessageListOk.Add(msgItemOK);
                }
                else
                {
                    string errore = EstraiErroreTilby(result.Body);
                    MessageItem msgItemErrori = new MessageItem("Si è verificato un errore durante la modificata dell'articolo {0}: " + Environment.NewLine + errore,
                                        -1, MessageType.Error, articolo);
                    mMessageListErrori.Add(msgItemErrori);
                }
            }
        }

        /// <summary>
        /// Writes the id from a successful POST response to every MAGAnagraficaArticoli row with
        /// that CodArt, so later runs send the article with PUT.
        /// </summary>
        protected virtual void AnagraficheArticoli_AggiornaIdTilby(DataDB db, string articolo, string body)
        {
            // EstraiIdTilby throws if the body is not a JSON object with an integer id. No caller
            // between here and ExecuteAction catches it, so the pass stops and the error is
            // reported as blocking.
            int idTilby = EstraiIdTilby(body);

            StringBuilder sqlCmd = new StringBuilder();
            sqlCmd.Clear();
            sqlCmd.Append("UPDATE MAGAnagraficaArticoli ");
            sqlCmd.Append("SET IdTilby = @IdTilby ");
            sqlCmd.Append("WHERE CodArt = @CodArt ");

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, idTilby));
            pars.Add(new DataParameter("CodArt", DataType.String, articolo));

            db.ExecuteCommand(sqlCmd.ToString(), pars);
        }

        #endregion

        #region protected AliquoteIva

        /// <summary>
        /// Refreshes STDIvaTilby, the local copy of Tilby's VAT rates: it downloads the full list,
        /// empties the table, then inserts every rate received. The table is emptied even when the
        /// download threw or returned 404, and then stays empty until a later successful run.
        /// STDIva itself is not modified here.
        /// </summary>
        protected virtual void AliquoteIva_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = URI_ALIQUOTEIVA;
            if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.UriDaConfiguratore))
            {
                uri = mParametriConnettoreTilby.UriDaConfiguratore;
            }

            TilbyResult result = new TilbyResult();
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    result = await AliquoteIva_GetAll(db, lastExecution, uri);
                }
                catch (Exception exception)
                {
                    MessageItem msgItem = new MessageItem("Aliquote Iva - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                    mMessageListErrori.Add(msgItem);
                    return;
                }
                finally
                {
                    ewh.Set();
                }
            });
            // Blocks until the GET work item has finished. If the call threw, result is the empty
            // default.
            bool risultato = ewh.WaitOne();

            // L'associazione fra Aliquota Iva è bidirezionale e una volta associata non viene più modificata
            // Aggiorno prima di scaricare ed aggiornare per essere sicuro di non prendere elementi con possibili Id errati
            AliquoteIva_CancellaSTDIvaTilby(db);

            // jArray is set only by a 200 response. After a 404 or an error status, the freshly
            // emptied table stays empty.
            if (risultato && (result.jArray != null))
            {
                AliquoteIva_ToOndaVision(db, result);
            }

        }

        /// <summary>
        /// GETs the whole VAT list. lastExecution is not applied to the request, so every run
        /// downloads all rates. A 200 response fills jArray. A 404 adds an info message and any
        /// other status adds an error message; both return the status with jArray null.
        /// </summary>
        protected virtual async Task<TilbyResult> AliquoteIva_GetAll(DataDB db, DateTime lastExecution, string uri)
        {
            TilbyResult result = new TilbyResult();
            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(uri),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer}
                    }
                };
                using (var response = await httpClient.SendAsync(request))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The status is already 200 at this point, so this call does not throw.
                        response.EnsureSuccessStatusCode();
                        var responseBody = await response.Content.ReadAsStringAsync();
                        // Accepts either a bare array or an object holding results. A bare array
                        // such as [{"id":1}] is wrapped into {"results": [{"id":1}]}, so one
                        // parsing path handles both.
                        if (responseBody.StartsWith("["))
                        {
                            responseBody = "{\"results\": " + responseBody + "}";
                        }
                        try
                        {
                            // Reading results as a JArray throws if the property is missing or is
                            // not an array. The rethrow below sends that exception to the work
                            // item's catch in AliquoteIva_Sincronizza.
                            var aliquoteIva = (JArray)JObject.Parse(responseBody).Property("results").Value;
                            result.jArray = aliquoteIva;
                            result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                            result.Body = await response.Content.ReadAsStringAsync();
                            result.StatusCode = response.StatusCode;
                            result.ReasonPhrase = response.ReasonPhrase;
                            return result;
                        }
                        catch (Exception exception)
                        {
                            throw exception;
                        }
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Non presenti nuove aliquote Iva
                        MessageItem msgItem = new MessageItem("Nessuna Aliquota Iva da importare.",
                                            -1, MessageType.Info);
                        mMessageListOk.Add(msgItem);
                    }
                    else
                    {
                        MessageItem msgItem = new MessageItem("Aliquote Iva - " + response.ReasonPhrase,
                                            -1, MessageType.Error);
                        mMessageListErrori.Add(msgItem);
                    }

                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }
            }
            return result;
        }


        /// <summary>
        /// Deletes every row of STDIvaTilby. No history is kept, so the table mirrors only the
        /// latest download.
        /// </summary>
        protected virtual void AliquoteIva_CancellaSTDIvaTilby(DataDB db)
        {
            StringBuilder sqlCmd = new StringBuilder();

            sqlCmd.Clear();
            sqlCmd.Append("DELETE STDIvaTilby ");

            db.ExecuteCommand(sqlCmd.ToString());
        }


        /// <summary>
        /// Inserts one STDIvaTilby row per downloaded rate. id and value are formatted into the SQL
        /// with the invariant culture, so a rate of 4.5 is written 4.5 rather than 4,5, which would
        /// split the VALUES list. code goes through a parameter, with null stored as empty. A
        /// missing id or value makes its cast throw; AliquoteIva_Sincronizza does not catch this,
        /// so the pass ends in ExecuteAction's catch with the table partly filled.
        /// </summary>
        protected virtual void AliquoteIva_ToOndaVision(DataDB db, TilbyResult result)
        {
            StringBuilder sqlCmd = new StringBuilder();

            foreach (JToken item in result.jArray)
            {
                int idTilby = (int)item["id"];
                string code = (string)item["code"];
                decimal value = (decimal)item["value"];

                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("Code", DataType.String, code ?? string.Empty));

                sqlCmd.Clear();
                sqlCmd.Append("INSERT INTO STDIvaTilby ");
                sqlCmd.Append("(IdTilby,Code,[Value]) ");
                sqlCmd.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "VALUES ({0},@Code,{1}) ", idTilby, value));
                db.ExecuteCommand(sqlCmd.ToString(), pars);
            }
        }

        /// <summary>
        /// Sets IdTilby to 0 on every STDIva row whose IdTilby no longer appears in STDIvaTilby,
        /// detected as a left-join miss. Rows already at 0 are left alone.
        /// </summary>
        protected virtual void AliquoteIva_DisassociaIdTilby(DataDB db)
        {
            StringBuilder sqlCmd = new StringBuilder();

            sqlCmd.Clear();
            sqlCmd.Append("UPDATE I ");
            sqlCmd.Append("SET I.IdTilby = 0 ");
            sqlCmd.Append("FROM STDIva I ");
            sqlCmd.Append("LEFT JOIN STDIvaTilby IT ");
            sqlCmd.Append("    ON I.IdTilby = IT.IdTilby ");
            sqlCmd.Append("WHERE I.IdTilby <> 0 AND ISNULL(IT.IdTilby, 0) = 0 ");

            db.ExecuteCommand(sqlCmd.ToString());
        }

        #endregion

        #region public AnagraficheClienti

        /// <summary>
        /// Imports Tilby customers changed since lastExecution. The GET runs on a work item while
        /// this thread waits, and any list received is merged into the local registry by
        /// AnagraficheClienti_ToOndaVision. Unlike VAT rates and departments, no local table is
        /// emptied first.
        /// </summary>
        protected virtual void AnagraficheClienti_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = URI_ANAGRAFICHECLIENTI;
            if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.UriDaConfiguratore))
            {
                uri = mParametriConnettoreTilby.UriDaConfiguratore;
            }

            TilbyResult result = new TilbyResult();
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    result = await AnagraficheClienti_GetAll(db, lastExecution, uri);
                }
                catch (Exception exception)
                {
                    MessageItem msgItem = new MessageItem("Clienti - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                    mMessageListErrori.Add(msgItem);
                    return;
                }
                finally
                {
                    ewh.Set();
                }
            });
            bool risultato = ewh.WaitOne();

            if (risultato && (result.jArray != null))
            {
                AnagraficheClienti_ToOndaVision(db, result);
            }
        }

        /// <summary>
        /// Creates or updates one local customer per Tilby customer. Name, tax data, contacts and
        /// Tilby id are overwritten each time, and notes and addresses that came from Tilby are
        /// rebuilt. Each customer is validated and saved in its own transaction, so one failed save
        /// does not undo the others.
        /// </summary>
        protected virtual void AnagraficheClienti_ToOndaVision(DataDB db, TilbyResult result)
        {
            AnagraficaClientiEntity entity = new AnagraficaClientiEntity();
            try
            {
                foreach (JToken cliente in result.jArray)
                {
                    int idTilby = (int)cliente["id"];
                    // Matching tries the Tilby id first, then the VAT number and tax code. A
                    // result of 0 means no match, and the engine then supplies a new entity.
                    int idCliente = this.GetIdAnagraficaCliente(idTilby, (string)cliente["vat_code"], (string)cliente["tax_code"]);

                    // A new engine is created per customer. The check and update below run through
                    // the same engine that produced entity.
                    AnagraficaClientiEngine engine = CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");

                    // Cliente nuovo
                    if (idCliente == 0)
                    {
                        entity = engine.ExecuteRead<AnagraficaClientiEntity>();
                    }
                    else
                    {
                        entity = engine.ExecuteRead<AnagraficaClientiEntity>(idCliente);
                    }

                    // Persona Fisica
                    string ragioneSociale = string.Empty;
                    // A blank company_name marks a natural person. The name is built last name
                    // first: last_name X and first_name Y give "X Y".
                    bool isPersonaFisica = string.IsNullOrWhiteSpace((string)cliente["company_name"]);
                    if (isPersonaFisica)
                    {
                        ragioneSociale = (((string)cliente["last_name"]) + " " + ((string)cliente["first_name"]));
                        entity.AltriDati.PersonaFisica = isPersonaFisica;
                        entity.AltriDati.Nome = (string)cliente["first_name"];
                        entity.AltriDati.Cognome = (string)cliente["last_name"];
                        if (!string.IsNullOrWhiteSpace((string)cliente["birthdate"]))
                        {
                            entity.AltriDati.DataDiNascita = ((DateTime)cliente["birthdate"]);
                        }
                        // discount_perc is tested in string form, so a missing or empty value
                        // leaves Sconto1 unchanged. A value that is present but cannot be read as
                        // a decimal throws, and the outer catch then stops the whole import.
                        if (!string.IsNullOrEmpty((string)cliente["discount_perc"]))
                        {
                            entity.AltriDati.Sconto1 = ((decimal)cliente["discount_perc"]);
                        }
                    }
                    else // Società
                    {
                        ragioneSociale = (((string)cliente["company_name"]));
                    }
                    // Truncated to 80 characters: a 95-character name keeps its first 80, and a
                    // shorter name is kept whole.
                    entity.RagioneSociale = ragioneSociale.Substring(0, Math.Min(ragioneSociale.Length, 80));
                    entity.RagioneSociale2 = null;

                    entity.CodiceFiscale = (string)cliente["tax_code"];
                    entity.PartitaIva = (string)cliente["vat_code"];
                    // Street and number are joined with a space, so when both are missing the
                    // address is a single space.
                    entity.Indirizzo = (((string)cliente["billing_street"]) + " " + ((string)cliente["billing_number"]));
                    entity.Citta = (string)cliente["billing_city"];
                    entity.Cap = (string)cliente["billing_zip"];
                    entity.Telefono = (string)cliente["phone"];
                    entity.Portatile = (string)cliente["mobile"];
                    entity.E_mail = (string)cliente["email"];
                    entity.E_mailPecFatturazioneEl = (string)cliente["email_pec"];
                    entity.AltriDati.CodiceDestinatario = (string)cliente["sdi_code"];
                    entity.AltriDati.IdTilby = (int)cliente["id"];

                    // Only rows with IdTilby greater than 0 are removed. This drops what earlier
                    // imports added from Tilby while keeping notes entered locally. The list is
                    // copied with ToList so rows can be removed during the loop.
                    foreach (var itRigaNote in entity.RigheNote.Where(a => a.IdTilby > 0).ToList())
                    {
                        entity.RigheNote.Remove(itRigaNote);
                    }
                    // Ciclo notes
                    if (!string.IsNullOrWhiteSpace((string)cliente["notes"]))
                    {
                        RigaNote riNote = entity.RigheNote.CreateRow();
                        riNote.DescrizioneNota = (string)cliente["notes"];
                        riNote.IdTilby = (int)cliente["id"];
                        entity.RigheNote.Add(riNote);
                    }

                    // The cash payment code from the receipt parameters overwrites the customer's
                    // payment condition on every import, including for existing customers.
                    ParametriScontrini par = AlbeTorCommon.GetParametriScontrini(AlbeTor);
                    entity.AltriDati.CondizionePagamento = par.CodPagamentoContanti;
                    // The default price list is attached only when the receipt parameters are
                    // valid, name a list, and the customer does not already have it. Repeated
                    // imports therefore add it once.
                    if ((par.IsValid) && (par.ListinoDefault != 0) && ((entity.RigheListini.Where(a => a.IdListino == par.ListinoDefault).ToList().Count == 0)))
                    {
                        Listino listino = AlbeTorListini.GetListino(AlbeTor, par.ListinoDefault, TipoListino.Vendita, true);
                        if (listino.IsValid)
                        {
                            RigaListinoAnagrafica listinoDefault = entity.RigheListini.CreateRow();
                            entity.RigheListini.Add(listinoDefault);
                            listinoDefault.IdAnagrafica = entity.IdAnagrafica;
                            listinoDefault.TipoAnagrafica = TipoAnagrafica.Cliente;
                            listinoDefault.TipoListino = TipoListino.Vendita;
                            listinoDefault.IdListino = par.ListinoDefault;
                            listinoDefault.DescrizioneListino = listino.Descrizione;
                        }
                    }

                    // Same rule as for notes: only addresses that came from Tilby are replaced,
                    // and locally entered ones stay.
                    foreach (var itRigaIndirizzo in entity.RigheIndirizzi.Where(a => a.IdTilby > 0).ToList())
                    {
                        entity.RigheIndirizzi.Remove(itRigaIndirizzo);
                    }
                    // Indirizzo
                    if (!string.IsNullOrWhiteSpace((string)cliente["billing_street"]))
                    {
                        // For a new customer idCliente is 0, so the address rows built here carry
                        // IdAnagrafica 0.
                        RigaIndirizzi riInd = new RigaIndirizzi();
                        riInd.IdAnagrafica = idCliente;
                        riInd.TipoIndirizzo = TipoIndirizzo.Fatturazione;
                        riInd.Indirizzo = (((string)cliente["billing_street"]) + " " + ((string)cliente["billing_number"]));
                        riInd.Citta = (string)cliente["billing_city"];
                        riInd.Cap = (string)cliente["billing_zip"];
                        riInd.Provincia = (string)cliente["billing_prov"];
                        riInd.Nazione = (string)cliente["billing_country"];
                        riInd.IdTilby = (int)cliente["id"];
                        entity.RigheIndirizzi.Add(riInd);
                    }
                    // Indirizzi di consegna: shipping_ senza suffisso e da _1 a _9
                    for (int tipoIndirizzo = 0; tipoIndirizzo <= 9; tipoIndirizzo++)
                    {
                        // post is empty for the first slot and _1 to _9 for the rest, so up to ten
                        // shipping addresses are read, from shipping_street through
                        // shipping_street_9. A slot with a blank street is skipped.
                        string post = string.Empty;
                        if (tipoIndirizzo > 0)
                        {
                            post = "_" + tipoIndirizzo.ToString();
                        }
                        if (!string.IsNullOrWhiteSpace((string)cliente["shipping_street" + post]))
                        {
                            RigaIndirizzi riInd = new RigaIndirizzi();
                            riInd.IdAnagrafica = idCliente;
                            riInd.TipoIndirizzo = TipoIndirizzo.SpedizioneMerce;
                            riInd.Indirizzo = (((string)cliente["shipping_street" + post]) + " " + ((string)cliente["shipping_number" + post]));
                            riInd.Citta = (string)cliente["shipping_city" + post];
                            riInd.Cap = (string)cliente["shipping_zip" + post];
                            riInd.Provincia = (string)cliente["shipping_prov" + post];
                            riInd.Nazione = (string)cliente["shipping_country" + post];
                            riInd.IdTilby = (int)cliente["id"];
                            entity.RigheIndirizzi.Add(riInd);
                        }
                    }

                    // WarningOff is set before the check. entity.IsValidated decides whether to
                    // save; the returned list is used only to report why validation failed.
                    entity.WarningOff = true;
                    MessageList checkResult = engine.ExecuteCheckEntity();
                    if (entity.IsValidated)
                    {
                        try
                        {
                            // Each customer opens, saves and closes the shared connection on its
                            // own, so a rollback affects only the current customer.
                            db.Open();
                            db.BeginTransaction();

                            engine.ExecuteUpdate(db);

                            db.CommitTransaction();

                            // The same "inserted" message is written for both new and existing
                            // customers.
                            MessageItem msgItemOK = new MessageItem("E' stato inserito il Cliente {0}",
                                                -1, MessageType.Info, entity.RagioneSociale);
                            mMessageListOk.Add(msgItemOK);
                        }
                        catch (Exception exception)
                        {
                            if (db.IsTranctionActive)
                            {
                                db.RollbackTransaction();
                            }

                            MessageItem msgItem = new MessageItem("Cliente '{0}' - {1}",
                                                -1, MessageType.Error, entity.RagioneSociale, ExceptionHelper.ToString(exception));
                            mMessageListErrori.Add(msgItem);
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                    else
                    {
                        foreach (MessageItem msg in checkResult)
                        {
                            MessageItem msgItem = new MessageItem("Cliente '{0}' - {1}",
                                                -1, MessageType.Error, entity.RagioneSociale, msg.Text);
                            mMessageListErrori.Add(msgItem);
                        }

                    }
                }
            }
            catch (Exception exception)
            {
                // Reached when building an entity throws, for example on a missing id or a date
                // that fails its cast. The loop stops there, and the message names the last entity
                // assigned, which may belong to the previous customer.
                MessageItem msgItem = new MessageItem("Cliente '{0}' - {1}",
                                    -1, MessageType.Error, entity.RagioneSociale, ExceptionHelper.ToString(exception));
                mMessageListErrori.Add(msgItem);
            }
        }


        /// <summary>
        /// GETs customers updated since two hours before lastExecution. The time gets a literal Z
        /// and colons are escaped as %3A, but the value is not converted to UTC: a lastExecution at
        /// 14:05:09.000 ends the query in T12%3A05%3A09.000Z. Unlike the VAT and department calls,
        /// the body must be an object with a results array. A 404 means there is nothing to import.
        /// </summary>
        protected virtual async Task<TilbyResult> AnagraficheClienti_GetAll(DataDB db, DateTime lastExecution, string uri)
        {
            TilbyResult result = new TilbyResult();
            // The two-hour shift makes consecutive windows overlap. A customer seen twice is
            // matched by its IdTilby on the second import and updated rather than duplicated.
            string updated_at_since = lastExecution.AddHours(-2).ToString("yyyy-MM-ddTHH:mm:ss.fffZ").Replace(":", "%3A");
            string querystring = "?updated_at_since=" + updated_at_since;

            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(uri + querystring),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer }
                    }
                };
                using (var response = await httpClient.SendAsync(request))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        response.EnsureSuccessStatusCode();
                        var clienti = (JArray)JObject.Parse(await response.Content.ReadAsStringAsync()).Property("results").Value;
                        result.jArray = clienti;
                        result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                        result.Body = await response.Content.ReadAsStringAsync();
                        result.StatusCode = response.StatusCode;
                        result.ReasonPhrase = response.ReasonPhrase;
                        return result;
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Non presenti nuove clientii
                        MessageItem msgItem = new MessageItem("Nessuno Cliente da importare.",
                                            -1, MessageType.Info);
                        mMessageListOk.Add(msgItem);
                    }
                    else
                    {
                        MessageItem msgItem = new MessageItem("Clienti - " + response.ReasonPhrase,
                                            -1, MessageType.Error);
                        mMessageListErrori.Add(msgItem);
                    }

                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }
            }
            return result;
        }

        #endregion

        #region public CategorieMerceologiche

        /// <summary>
        /// Pushes merchandise categories flagged for Tilby: PUT for linked categories changed since
        /// lastExecution, then POST for unlinked ones. The category code is the name sent to Tilby.
        /// The per-row flow of work item, wait handle and response handler is the same as in
        /// AnagraficheArticoli_Sincronizza.
        /// </summary>
        protected virtual void CategorieMerceologiche_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = URI_CATEGORIEMERCEOLOGICHE;
            if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.UriDaConfiguratore))
            {
                uri = mParametriConnettoreTilby.UriDaConfiguratore;
            }


            // Situazione per Aggiornamenti
            StringBuilder sqlRowsLimitata = new StringBuilder();
            StringBuilder sqlCmdUpdate = new StringBuilder();
            StringBuilder sqlCmdInsert = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));

            sqlRowsLimitata.Clear();
            sqlRowsLimitata.Append("SELECT CM.* FROM MAGCategorieMerceologiche CM ");
            sqlRowsLimitata.Append("WHERE CM.FlagTilby = 1 ");

            // Situazione per Aggiornamenti
            sqlCmdUpdate.Clear();
            sqlCmdUpdate.Append(sqlRowsLimitata.ToString());
            sqlCmdUpdate.Append("AND (CM.UltimaModifica > @LastExecution AND CM.IdTilby <> 0) ");

            // Situazione per Inserimenti
            sqlCmdInsert.Clear();
            sqlCmdInsert.Append(sqlRowsLimitata.ToString());
            // The insert pass ignores modification time. Every flagged, unlinked category is sent,
            // including one whose earlier POST did not succeed.
            sqlCmdInsert.Append("AND CM.IdTilby = 0 ");

            try
            {
                db.ExecuteRead(dt, sqlCmdUpdate.ToString(), pars);
            }
            catch (Exception exception)
            {
                MessageItem msgItem = new MessageItem("Categorie Merceologiche - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                mMessageListErrori.Add(msgItem);
            }

            // Each row waits for its own request before the next one starts, so categories are
            // sent strictly one at a time.
            foreach (DataRow row in dt.Rows)
            {
                TilbyResult result = new TilbyResult();
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await CategorieMerceologiche_Put(db, row, uri);
                    }
                    catch (Exception exception)
                    {
                        MessageItem msgItem = new MessageItem("Categoria Merceologica '{0}' - {1}",
                                -1, MessageType.Error, row["CodCatMerc"].ToString(), ExceptionHelper.ToString(exception));
                        mMessageListErrori.Add(msgItem);
                        return;

                    }
                    finally
                    {
                        ewh.Set();
                    }

                });
                if (ewh.WaitOne())
                {
                    CategorieMerceologiche_GestioneResponse(db, row, result, TipoComandoREST.Put);
                }
            }

            try
            {
                db.ExecuteRead(dt, sqlCmdInsert.ToString(), pars);
            }
            catch (Exception exception)
            {
                MessageItem msgItem = new MessageItem("Categorie Merceologiche - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                mMessageListErrori.Add(msgItem);
            }

            foreach (DataRow row in dt.Rows)
            {
                TilbyResult result = new TilbyResult();
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await CategorieMerceologiche_Post(db, row, uri);
                    }
                    catch (Exception exception)
                    {
                        MessageItem msgItem = new MessageItem("Categoria Merceologica '{0}' - {1}",
                                -1, MessageType.Error, row["CodCatMerc"].ToString(), ExceptionHelper.ToString(exception));
                        mMessageListErrori.Add(msgItem);
                        return;
                    }
                    finally
                    {
                        ewh.Set();
                    }

                });
                if (ewh.WaitOne())
                {
                    CategorieMerceologiche_GestioneResponse(db, row, result, TipoComandoREST.Post);
                }
            }

        }

        /// <summary>
        /// Sends {"id":IdTilby,"name":CodCatMerc} with PUT to the base URI plus /IdTilby. The JSON
        /// is assembled as text, with the code placed between quotes. Status and body are returned
        /// without throwing on HTTP errors.
        /// </summary>
        protected virtual async Task<TilbyResult> CategorieMerceologiche_Put(DataDB db, DataRow row, string uri)
        {
            string idTilby = row["IdTilby"].ToString();
            string name = row["CodCatMerc"].ToString();
            var httpClient = new HttpClient();
            HttpRequestMessage request = new HttpRequestMessage();
            request.Method = HttpMethod.Put;
            request.RequestUri = new Uri(uri + "/" + idTilby);
            request.Headers.Add("accept", "application/json");
            request.Headers.Add("authorization", "Bearer " + mParametriConnettoreTilby.Bearer);
            request.Content = new StringContent("{\"id\":" + idTilby + ",\"name\":\"" + name + "\"}")
            {
                Headers =
                    {
                        ContentType = new MediaTypeHeaderValue("application/json")
                    }
            };

            using (var response = await httpClient.SendAsync(request).ConfigureAwait(false))
            {
                TilbyResult result = new TilbyResult
                {
                    IsSuccessStatusCode = response.IsSuccessStatusCode,
                    Body = await response.Content.ReadAsStringAsync(),
                    StatusCode = response.StatusCode,
                    ReasonPhrase = response.ReasonPhrase
                };
                return result;
            }
        }

        /// <summary>
        /// POSTs {"name":CodCatMerc} to the base URI. Unlike AnagraficheArticoli_Post, it does not
        /// call EnsureSuccessStatusCode, so a rejected insert comes back as IsSuccessStatusCode
        /// false and is reported by CategorieMerceologiche_GestioneResponse.
        /// </summary>
        protected virtual async Task<TilbyResult> CategorieMerceologiche_Post(DataDB db, DataRow row, string uri)
        {
            int idTilby = DataTableHelper.GetField<int>(row, "IdTilby");
            string name = row["CodCatMerc"].ToString();
            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(uri),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer}
                    },
                    Content = new StringContent("{\"name\":\"" + name + "\"}")
                    {
                        Headers =
                        {
                            ContentType = new MediaTypeHeaderValue("application/json")
                        }
                    }
                };
                using (var response = await httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    TilbyResult result = new TilbyResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase
                    };
                    return result;
                }
            }
        }

        /// <summary>
        /// Same outcome handling as for articles, except that error messages carry only the
        /// category code, not Tilby's error body. A successful POST stores the returned id; if
        /// EstraiIdTilby fails there, the pass ends as a blocking error.
        /// </summary>
        protected virtual void CategorieMerceologiche_GestioneResponse(DataDB db, DataRow row, TilbyResult result, TipoComandoREST tipoComandoREST)
        {
            string codMerce = row.GetField<string>("CodCatMerc");

            if (tipoComandoREST == TipoComandoREST.Post)
            {
                if (result.IsSuccessStatusCode)
                {
                    //201 Created OK
                    // Bisogna caricare id arrivato da Tilby
                    CategorieMerceologiche_AggiornaIdTilby(db, codMerce, result.Body);
                    MessageItem msgItemOK = new MessageItem("E' stata inserita la Categoria Merceologia {0}.",
                                        -1, MessageType.Info, codMerce);
                    mMessageListOk.Add(msgItemOK);
                }
                else
                {
                    MessageItem msgItemErrori = new MessageItem("Si è verificato un errore durante l'inserimento della Categoria Merceologia {0}.",
                                        -1, MessageType.Error, codMerce);
                    mMessageListErrori.Add(msgItemErrori);
                }
            }

            if (tipoComandoREST == TipoComandoREST.Put)
            {
                if (result.IsSuccessStatusCode)
                {
                    //200 OK
                    MessageItem msgItemOK = new MessageItem("E' stata modificata la Categoria Merceologia {0}.",
                                        -1, MessageType.Info, codMerce);
                    mMessageListOk.Add(msgItemOK);
                }
                else
                {
                    MessageItem msgItemErrori = new MessageItem("Si è verificato un errore durante la modificata della Categoria Merceologia {0}.",
                                        -1, MessageType.Error, codMerce);
                    mMessageListErrori.Add(msgItemErrori);
                }
            }
        }

        /// <summary>
        /// Updates only flagged categories with that code, the same condition the insert pass used
        /// to select the row.
        /// </summary>
        protected virtual void CategorieMerceologiche_AggiornaIdTilby(DataDB db, string categoriaMerceologica, string body)
        {
            int idTilby = EstraiIdTilby(body);

            StringBuilder sqlCmd = new StringBuilder();
            sqlCmd.Clear();
            sqlCmd.Append("UPDATE MAGCategorieMerceologiche ");
            sqlCmd.Append("SET IdTilby = @IdTilby ");
            sqlCmd.Append("WHERE FlagTilby = 1 AND CodCatMerc = @CodMerc ");

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, idTilby));
            pars.Add(new DataParameter("CodMerc", DataType.String, categoriaMerceologica));

            db.ExecuteCommand(sqlCmd.ToString(), pars);
        }

        #endregion

        #region public Reparti

        /// <summary>
        /// Refreshes MAGRepartiTilby with Tilby's departments, the same way AliquoteIva_Sincronizza
        /// refreshes STDIvaTilby. It does a full GET, empties the table whatever the outcome, and
        /// refills it only from a 200 response. MAGReparti is not touched.
        /// </summary>
        protected virtual void Reparti_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = URI_REPARTI;
            if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.UriDaConfiguratore))
            {
                uri = mParametriConnettoreTilby.UriDaConfiguratore;
            }

            TilbyResult result = new TilbyResult();
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    result = await Reparti_GetAll(db, lastExecution, uri);
                }
                catch (Exception exception)
                {
                    MessageItem msgItem = new MessageItem("Reparti - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                    mMessageListErrori.Add(msgItem);
                    return;
                }
                finally
                {
                    ewh.Set();
                }
            });
            // Blocks until the GET work item has finished. If the call threw, result keeps its
            // empty default and jArray stays null.
            bool risultato = ewh.WaitOne();

            // L'associazione fra Reparti è bidirezionale e una volta associata non viene più modificata
            // Aggiorno prima di scaricare ed aggiornare per essere sicuro di non prendere elementi con possibili Id errati
            Reparti_CancellaMAGRepartiTilby(db);

            if (risultato && (result.jArray != null))
            {
                Reparti_ToOndaVision(db, result);
            }

        }

        /// <summary>
        /// Downloads the full department list with no date filter. A bare array is wrapped into a
        /// results object, as in AliquoteIva_GetAll. A 404 adds an info message and any other
        /// non-200 status adds an error message.
        /// </summary>
        protected virtual async Task<TilbyResult> Reparti_GetAll(DataDB db, DateTime lastExecution, string uri)
        {
            TilbyResult result = new TilbyResult();
            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(uri),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer}
                    }
                };
                using (var response = await httpClient.SendAsync(request))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        response.EnsureSuccessStatusCode();
                        var responseBody = await response.Content.ReadAsStringAsync();
                        if (responseBody.StartsWith("["))
                        {
                            responseBody = "{\"results\": " + responseBody + "}";
                        }
                        var reparti = (JArray)JObject.Parse(responseBody).Property("results").Value;
                        result.jArray = reparti;

                        result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                        result.Body = await response.Content.ReadAsStringAsync();
                        result.StatusCode = response.StatusCode;
                        result.ReasonPhrase = response.ReasonPhrase;
                        return result;
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Non presenti nuovi reparti
                        MessageItem msgItem = new MessageItem("Nessun Reparto importare.",
                                            -1, MessageType.Info);
                        mMessageListOk.Add(msgItem);
                    }
                    else
                    {
                        MessageItem msgItem = new MessageItem("Reparti - " + response.ReasonPhrase,
                                            -1, MessageType.Error);
                        mMessageListErrori.Add(msgItem);
                    }

                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }
            }
            return result;
        }


        /// <summary>
        /// Deletes every MAGRepartiTilby row before the refill.
        /// </summary>
        protected virtual void Reparti_CancellaMAGRepartiTilby(DataDB db)
        {
            StringBuilder sqlCmd = new StringBuilder();

            sqlCmd.Clear();
            sqlCmd.Append("DELETE MAGRepartiTilby ");

            db.ExecuteCommand(sqlCmd.ToString());
        }


        /// <summary>
        /// Inserts one MAGRepartiTilby row per department. id, vat_id and display are formatted
        /// into the SQL, with display written as 1 or 0 through Convert.ToInt32. Texts go through
        /// parameters, with null stored as empty. A department missing id, display or vat_id throws
        /// on its cast; Reparti_Sincronizza does not catch this, so the pass ends in
        /// ExecuteAction's catch with the table partly filled.
        /// </summary>
        protected virtual void Reparti_ToOndaVision(DataDB db, TilbyResult result)
        {
            StringBuilder sqlCmd = new StringBuilder();

            foreach (JToken item in result.jArray)
            {
                int idTilby = (int)item["id"];
                string name = (string)item["name"];
                bool display = (bool)item["display"];
                string sales_type = (string)item["sales_type"];
                int idVat = (int)item["vat_id"];
                string activity_code = (string)item["activity_code"];

                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("Name", DataType.String, name ?? string.Empty));
                pars.Add(new DataParameter("SalesType", DataType.String, sales_type ?? string.Empty));
                pars.Add(new DataParameter("ActivityCode", DataType.String, activity_code ?? string.Empty));

                sqlCmd.Clear();
                sqlCmd.Append("INSERT INTO MAGRepartiTilby ");
                sqlCmd.Append("(IdTilby,Name,Display,Sales_type,IdVat,activity_code) ");
                sqlCmd.Append(string.Format("VALUES ({0},@Name,{1},@SalesType,{2},@ActivityCode) ", idTilby, Convert.ToInt32(display), idVat));
                db.ExecuteCommand(sqlCmd.ToString(), pars);
            }
        }

        /// <summary>
        /// Clears IdTilby on MAGReparti rows whose Tilby department is no longer in
        /// MAGRepartiTilby, detected as a left-join miss. Rows already at 0 are skipped.
        /// </summary>
        protected virtual void Reparti_DisassociaIdTilby(DataDB db)
        {
            StringBuilder sqlCmd = new StringBuilder();

            sqlCmd.Clear();
            sqlCmd.Append("UPDATE R ");
            sqlCmd.Append("SET R.IdTilby = 0 ");
            sqlCmd.Append("FROM MAGReparti R ");
            sqlCmd.Append("LEFT JOIN MAGRepartiTilby RT ");
            sqlCmd.Append("    ON R.IdTilby = RT.IdTilby ");
            sqlCmd.Append("WHERE R.IdTilby <> 0 AND ISNULL(RT.IdTilby, 0) = 0 ");

            db.ExecuteCommand(sqlCmd.ToString());
        }

        #endregion

        #region public Scontrini

        /// <summary>
        /// Same GET-and-wait pattern as for customers. Scontrini_ToOndaVision is called only when a
        /// 200 response produced a list.
        /// </summary>
        protected virtual void Scontrini_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = URI_SCONTRINI;
            if (!string.IsNullOrWhiteSpace(mParametriConnettoreTilby.UriDaConfiguratore))
            {
                uri = mParametriConnettoreTilby.UriDaConfiguratore;
            }

            TilbyResult result = new TilbyResult();
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    result = await Scontrini_GetAll(db, lastExecution, uri);
                }
                catch (Exception exception)
                {
                    MessageItem msgItem = new MessageItem("Scontrini - {0}", -1, MessageType.Error, ExceptionHelper.ToString(exception));
                    mMessageListErrori.Add(msgItem);
                    return;
                }
                finally
                {
                    ewh.Set();
                }
            });
            bool risultato = ewh.WaitOne();

            if (risultato && (result.jArray != null))
            {
                Scontrini_ToOndaVision(db, result);
            }

        }

        /// <summary>
        /// GETs receipts with closed_at_since set two hours before lastExecution, formatted as in
        /// AnagraficheClienti_GetAll with a literal Z and %3A for colons. The body must be an
        /// object with a results array, and a 404 adds an info message.
        /// </summary>
        protected virtual async Task<TilbyResult> Scontrini_GetAll(DataDB db, DateTime lastExecution, string uri)
        {
            TilbyResult result = new TilbyResult();
            // The two-hour overlap can return receipts already imported. Scontrini_ToOndaVision
            // skips those through ScontrinoPresente.
            string updated_at_since = lastExecution.AddHours(-2).ToString("yyyy-MM-ddTHH:mm:ss.fffZ").Replace(":", "%3A");
            string querystring = "?closed_at_since=" + updated_at_since;

            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(uri + querystring),
                    Headers =
                    {
                        { "accept", "application/json" },
                        { "authorization", "Bearer " + mParametriConnettoreTilby.Bearer }
                    }
                };
                using (var response = await httpClient.SendAsync(request))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        response.EnsureSuccessStatusCode();
                        var scontrini = (JArray)JObject.Parse(await response.Content.ReadAsStringAsync()).Property("results").Value;
                        result.jArray = scontrini;
                        result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                        result.Body = await response.Content.ReadAsStringAsync();
                        result.StatusCode = response.StatusCode;
                        result.ReasonPhrase = response.ReasonPhrase;
                        return result;
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Non presenti nuovi scontrini
                        MessageItem msgItem = new MessageItem("Nessuno scontrino da importare.",
                                            -1, MessageType.Info);
                        mMessageListOk.Add(msgItem);
                    }
                    else
                    {
                        MessageItem msgItem = new MessageItem("Scontrini - " + response.ReasonPhrase,
                                            -1, MessageType.Error);
                        mMessageListErrori.Add(msgItem);
                    }

                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }
            }
            return result;
        }

        /// <summary>
        /// Saves each importable Tilby receipt that is not yet present. Each JSON item is
        /// deserialized into ScontrinoTilby, checked by ScontrinoImportabile and looked up by Tilby
        /// id. It is then filled into a new entity by ScontrinoPrepare, validated and saved in its
        /// own transaction.
        /// </summary>
        protected virtual void Scontrini_ToOndaVision(DataDB db, TilbyResult result)
        {
            ScontrinoTilby scontrinoTilby = new ScontrinoTilby();
            ScontrinoEntity entity = new ScontrinoEntity();
            try
            {
                foreach (JToken item in result.jArray)
                {
                    // Read before deserialization. A receipt without an id throws here, and the
                    // outer catch stops the loop.
                    int idTilby = (int)item["id"];

                    //Verifica se lo scontrino è importabile
                    scontrinoTilby = JsonHelper.Deserialize<ScontrinoTilby>(item.ToString());
                    if (this.ScontrinoImportabile(scontrinoTilby))
                    {
                        // non devo importare uno scontrino che già esiste
                        if (!ScontrinoPresente(idTilby))
                        {
                            // Creazione entità scontrino per salvataggio
                            ScontrinoEngine engine = CreateEngine<ScontrinoEngine>("Scontrini");
                            // ExecuteRead without an id is used for every receipt, as for new
                            // customers, and ScontrinoPrepare fills that entity from the Tilby
                            // data.
                            entity = engine.ExecuteRead<ScontrinoEntity>();
                            ScontrinoPrepare scontrinoPrepare = CreateDataLayer<ScontrinoPrepare>("ScontrinoPrepare");
                            scontrinoPrepare.FillScontriniEntity(scontrinoTilby, entity);

                            // As for customers, IsValidated decides whether to save, and the check
                            // list is used only for the error messages.
                            entity.WarningOff = true;
                            MessageList checkResult = engine.ExecuteCheckEntity();
                            if (entity.IsValidated)
                            {
                                try
                                {
                                    db.Open();
                                    db.BeginTransaction();

                                    engine.ExecuteUpdate(db);

                                    db.CommitTransaction();

                                    MessageItem msgItemOK = new MessageItem("E' stato inserito lo scontrino {0} '{1}' del {2}",
                                                        -1, MessageType.Info, entity.NumeroDocumento, scontrinoTilby.name, entity.DataDocumento.Date.ToString());
                                    mMessageListOk.Add(msgItemOK);
                                }
                                catch (Exception exception)
                                {
                                    if (db.IsTranctionActive)
                                    {
                                        db.RollbackTransaction();
                                    }

                                    // Error messages show created_at from Tilby, whereas the
                                    // success message shows the document date set by
                                    // ScontrinoPrepare.
                                    MessageItem msgItem = new MessageItem("Scontrino {0} '{1}' del {2} - {3}",
                                                        -1, MessageType.Error, entity.NumeroDocumento, scontrinoTilby.name, scontrinoTilby.created_at.ToString(), ExceptionHelper.ToString(exception));
                                    mMessageListErrori.Add(msgItem);
                                }
                                finally
                                {
                                    db.Close();
                                }
                            }
                            else
                            {
                                foreach (MessageItem msg in checkResult)
                                {
                                    MessageItem msgItem = new MessageItem("Scontrino {0} '{1}' del {2} - {3}",
                                                        -1, MessageType.Error, entity.NumeroDocumento, scontrinoTilby.name, scontrinoTilby.created_at.ToString(), msg.Text);
                                    mMessageListErrori.Add(msgItem);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception outside the save, for example during deserialization, ends the
                // loop. The message shows the last receipt assigned, which may be the previous
                // one.
                MessageItem msgItem = new MessageItem("Scontrino {0} '{1}' del {2} - {3}",
                                    -1, MessageType.Error, entity.NumeroDocumento, scontrinoTilby.name, scontrinoTilby.created_at.ToString(), ExceptionHelper.ToString(exception));
                mMessageListErrori.Add(msgItem);
            }
        }

        #endregion

        #endregion public

        #region Metodi di appoggio

        /// <summary>
        /// Stores the run's error messages in STDConnettoreTilbyErrori under one new
        /// IdSincronizzazione: blocking messages first, then ordinary errors. Rows are numbered 1,
        /// 2, 3 and so on in that order, with NrRiga equal to IdRiga. Info messages are not stored.
        /// Values are written straight into the SQL text, and single quotes in the message are
        /// doubled so it stays inside its literal.
        /// </summary>
        protected virtual void IserisciErroriConnettoreTilby(DataDB db, DateTime lastExecution)
        {
            StringBuilder sqlCmd = new StringBuilder();

            // The new id is the current maximum plus one, so 41 becomes 42, and the first run on
            // an empty table gets 1.
            int idSincronizzazione = GetNewId(db, "STDConnettoreTilbyErrori", "IdSincronizzazione");
            // lastexecution is DateTime data-ora inizio sincronizzazione

            int idRiga = 1;
            TimeSpan oraSincronizz = lastExecution.TimeOfDay;
            // Time of day as seconds since midnight: 14:05:09 gives 14*3600 + 5*60 + 9 = 50709.
            int oraSincronizzazione = (oraSincronizz.Hours * 3600) + (oraSincronizz.Minutes * 60) + oraSincronizz.Seconds;

            foreach (MessageItem mesg in mMessageListErroriBloccanti)
            {
                sqlCmd.Clear();
                sqlCmd.Append("INSERT INTO STDConnettoreTilbyErrori ");
                sqlCmd.Append("(IdSincronizzazione,IdRiga,NrRiga,TipoSincronizzazione,DataEsecuzione,OraEsecuzione,TipoErrore,Errore) ");
                // TipoErrore receives the name of the message type through string formatting, and
                // the date is written as yyyyMMdd by FormatDateToString.
                sqlCmd.Append(string.Format("VALUES ({0},{1},{2},{3},'{4}',{5},'{6}','{7}') ",
                                            idSincronizzazione,
                                            idRiga,
                                            idRiga,
                                            (int)mParametriConnettoreTilby.TipoSincronizzazione,
                                            FormatDateToString(lastExecution.Date),
                                            oraSincronizzazione,
                                            mesg.Type,
                                            mesg.Text.Replace("'", "''")));
                db.ExecuteCommand(sqlCmd.ToString());
                idRiga = idRiga + 1;
            }

            foreach (MessageItem mesg in mMessageListErrori)
            {
                sqlCmd.Clear();
                sqlCmd.Append("INSERT INTO STDConnettoreTilbyErrori ");
                sqlCmd.Append("(IdSincronizzazione,IdRiga,NrRiga,TipoSincronizzazione,DataEsecuzione,OraEsecuzione,TipoErrore,Errore) ");
                sqlCmd.Append(string.Format("VALUES ({0},{1},{2},{3},'{4}',{5},'{6}','{7}') ",
                                            idSincronizzazione,
                                            idRiga,
                                            idRiga,
                                            (int)mParametriConnettoreTilby.TipoSincronizzazione,
                                            FormatDateToString(lastExecution.Date),
                                            oraSincronizzazione,
                                            mesg.Type,
                                            mesg.Text.Replace("'", "''")));
                db.ExecuteCommand(sqlCmd.ToString());
                idRiga = idRiga + 1;
            }
        }

        /// <summary>
        /// Returns MAX(nomeCampo) + 1 over nomeTabella, or 1 when the table is empty, because
        /// ISNULL turns the missing maximum into 0. Table and column names are concatenated into
        /// the SQL; the call in this class passes fixed names.
        /// </summary>
        protected virtual int GetNewId(DataDB db, string nomeTabella, string nomeCampo)
        {
            int maxId = 0;

            StringBuilder sqlcmd = new StringBuilder();
            DataTable dtTMP = new DataTable();
            sqlcmd.Clear();
                sqlcmd.Append("SELECT MaxId = ISNULL(MAX(" + nomeCampo + "),0) FROM " + nomeTabella + " ");
            db.ExecuteRead(dtTMP, sqlcmd.ToString());
            if (dtTMP.Rows.Count == 0)
            {
                maxId = 1;
            }
            else
            {
                maxId = dtTMP.Rows[0].GetField<int>("MaxId") + 1;
            }

            // Only the empty-table case is shifted: with an existing maximum of 3 the result is 4,
            // not 8.
            if ((nomeTabella == "STDIva") && (maxId == 1))
            {
                // i primi 7 id potrebbero essere utilizzati nel caso di STDIva
                maxId = 8;
            }

            return maxId;
        }

        /// <summary>
        /// Reads the integer id property of a JSON object response. A body that is not an object,
        /// lacks id, or has a non-numeric id throws.
        /// </summary>
        protected virtual int EstraiIdTilby(string body)
        {
            return (int)JObject.Parse((body)).Property("id").Value;
        }

        /// <summary>
        /// Expects an error object whose message is an array and returns its first element. Any
        /// other shape, or a body that is not JSON, returns the raw body; a null body returns an
        /// empty string.
        /// </summary>
        private string EstraiErroreTilby(string body)
        {
            try
            {
                return (string)JObject.Parse(body)["error"]["message"][0];
            }
            catch (Exception)
            {
                return body ?? string.Empty;
            }
        }

        /// <summary>
        /// Writes LastExecution and NextExecution to the configuration row with the given IdRiga.
        /// The WHERE also requires IdConfigurazione 1, so a row under any other configuration is
        /// not updated.
        /// </summary>
        protected virtual void AggiornaUltimaEsecuzioneConfigurazione(DataDB db, int idRigaConfigurazione, DateTime lastExecution, DateTime nextExecution)
        {
            StringBuilder sqlCmd = new StringBuilder();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));
            pars.Add(new DataParameter("NextExecution", DataType.Date, nextExecution));
            pars.Add(new DataParameter("IdRiga", DataType.Int, idRigaConfigurazione));

            sqlCmd.Append("UPDATE STDConfigurazioneConnettoretilbyRighe ");
            sqlCmd.Append("SET LastExecution = @LastExecution, ");
            sqlCmd.Append("NextExecution = @NextExecution ");
            sqlCmd.Append("WHERE IdConfigurazione = 1 AND IdRiga = @IdRiga ");

            db.ExecuteCommand(sqlCmd.ToString(), pars);

        }

        /// <summary>
        /// Adds the interval named by frequency to lastExecution: from 10:00, Minuti15 gives 10:15,
        /// Ore2 gives 12:00 and Giorno adds 24 hours. Nessuno, or any value with no case, returns
        /// lastExecution unchanged, so the next execution time equals the last one.
        /// </summary>
        protected virtual DateTime GetNextExecution(DateTime lastExecution, FrequenzaConnettoreTilby frequency)
        {
            DateTime nextExecution = lastExecution;
            switch (frequency)
            {
                case FrequenzaConnettoreTilby.Minuto1:
                    nextExecution = lastExecution.AddMinutes(1);
                    break;

                case FrequenzaConnettoreTilby.Minuti2:
                    nextExecution = lastExecution.AddMinutes(2);
                    break;

                case FrequenzaConnettoreTilby.Minuti3:
                    nextExecution = lastExecution.AddMinutes(3);
                    break;

                case FrequenzaConnettoreTilby.Minuti4:
                    nextExecution = lastExecution.AddMinutes(4);
                    break;

                case FrequenzaConnettoreTilby.Minuto5:
                    nextExecution = lastExecution.AddMinutes(5);
                    break;

                case FrequenzaConnettoreTilby.Minuti10:
                    nextExecution = lastExecution.AddMinutes(10);
                    break;

                case FrequenzaConnettoreTilby.Minuti15:
                    nextExecution = lastExecution.AddMinutes(15);
                    break;

                case FrequenzaConnettoreTilby.Minuti20:
                    nextExecution = lastExecution.AddMinutes(20);
                    break;

                case FrequenzaConnettoreTilby.Minuti30:
                    nextExecution = lastExecution.AddMinutes(30);
                    break;

                case FrequenzaConnettoreTilby.Minuti45:
                    nextExecution = lastExecution.AddMinutes(45);
                    break;

                case FrequenzaConnettoreTilby.Minuti60:
                    nextExecution = lastExecution.AddMinutes(60);
                    break;

                case FrequenzaConnettoreTilby.Minuti90:
                    nextExecution = lastExecution.AddMinutes(90);
                    break;

                case FrequenzaConnettoreTilby.Ore2:
                    nextExecution = lastExecution.AddHours(2);
                    break;

                case FrequenzaConnettoreTilby.Ore3:
                    nextExecution = lastExecution.AddHours(3);
                    break;

                case FrequenzaConnettoreTilby.Ore4:
                    nextExecution = lastExecution.AddHours(4);
                    break;

                case FrequenzaConnettoreTilby.Ore6:
                    nextExecution = lastExecution.AddHours(6);
                    break;

                case FrequenzaConnettoreTilby.Ore8:
                    nextExecution = lastExecution.AddHours(8);
                    break;

                case FrequenzaConnettoreTilby.Ore12:
                    nextExecution = lastExecution.AddHours(12);
                    break;

                case FrequenzaConnettoreTilby.Giorno:
                    nextExecution = lastExecution.AddHours(24);
                    break;
            
                case FrequenzaConnettoreTilby.Nessuno:
                    // Non deve essere mai eseguito il Connettore Tilby
                    break;
            }
            return nextExecution;
        }

        /// <summary>
        /// Builds a client with a base address and an X-Api-Key header, not the bearer header the
        /// request methods add. The caller receives the client and is responsible for disposing it.
        /// </summary>
        protected virtual HttpClient GetClienteTilby(string apiKey)
        {
            string tilbyUri = "https://api.tilby.com/";
            return new HttpClient() { BaseAddress = new Uri(tilbyUri), DefaultRequestHeaders = { { "X-Api-Key", apiKey } } };
        }

        /// <summary>
        /// Pads day and month to two digits and places them after the year: a day of 7 becomes 07
        /// and a month of 11 stays 11, giving yyyyMMdd. The year is not padded.
        /// </summary>
        private string FormatDateToString(DateTime data)
        {
            string day = data.Day.ToString().Length == 2 ? data.Day.ToString() : "0" + data.Day.ToString();
            string month = data.Month.ToString().Length == 2 ? data.Month.ToString() : "0" + data.Month.ToString();
            string year = data.Year.ToString();
            return year + month + day;
        }

        #endregion Metodi di appoggio

        #region Metodi di verifica

        /// <summary>
        /// Returns false when the receipt's discounts break a rule, after logging one error that
        /// names the receipt and the first rule broken. Receipt-level rules: at most one percentage
        /// discount, and not both percentage and value discounts. Row-level rules: at most four
        /// percentage discounts, plus an order rule that depends on the company's
        /// TipoScontoListino.
        /// </summary>
        protected virtual bool ScontrinoImportabile(ScontrinoTilby scontrinoTilby)
        {
            // Non importabile se presenti più di uno sconto totale
            if (scontrinoTilby.price_changes.Where(a => a.type == "discount_perc").Count() > 1)
            {
                MessageItem msgItem = new MessageItem("Scontrino '{0}' del {1} - Non Importabile perché ha definito più sconti percentuali di coda.",
                                    -1, MessageType.Error, scontrinoTilby.name, scontrinoTilby.created_at.ToString());
                mMessageListErrori.Add(msgItem);
                return false;
            }

            // Non importabile se presenti sia sconto percentuale che sconto a valore di coda
            if ((scontrinoTilby.price_changes.Where(a => a.type == "discount_fix").Count() > 0) &&
                (scontrinoTilby.price_changes.Where(a => a.type == "discount_perc").Count() > 0))
            {
                MessageItem msgItem = new MessageItem("Scontrino '{0}' del {1} - Non Importabile perché ha definito sia sconta percentuali che sconto a valore di coda.",
                                    -1, MessageType.Error, scontrinoTilby.name, scontrinoTilby.created_at.ToString());
                mMessageListErrori.Add(msgItem);
                return false;
            }

            // Non importabile se in una riga sono presenti più di 4 sconti
            foreach (sale_item saleItem in scontrinoTilby.sale_items)
            {
                // Four is the limit per row; five discount_perc entries on one item reject the
                // whole receipt.
                if (saleItem.price_changes.Where(a => a.type == "discount_perc").Count() > 4)
                {
                    MessageItem msgItem = new MessageItem("Scontrino '{0}' del {1} - Non Importabile perché la riga dell'articolo '{2}' ha definito più di 4 sconti percentuali.",
                                    -1, MessageType.Error, scontrinoTilby.name, scontrinoTilby.created_at.ToString(), saleItem.sku);
                    mMessageListErrori.Add(msgItem);
                    return false;
                }

                List<price_change> perc = saleItem.price_changes.Where(a => a.type == "discount_perc").ToList();
                List<price_change> valore = saleItem.price_changes.Where(a => a.type == "discount_fix").ToList();
                // With discounts on the row total, the row is rejected when the highest percentage
                // index is above the highest value index. Percentages at 1 and 3 with a value at 2
                // give 3 > 2 and are rejected; percentages at 1 and 2 with a value at 3 pass.
                if ((mParametriAzienda.TipoScontoListino == TipoScontoListino.SconttoSuTotaleRiga)&&
                    (perc.Count > 0) && (valore.Count > 0))
                {
                    if (perc.Max(a => a.index) > valore.Max(a => a.index))
                    {
                        MessageItem msgItem = new MessageItem("Scontrino '{0}' del {1} - Non Importabile perché la riga dell'articolo '{2}' ha definito uno sconto a valore prima di almeno uno sconto percentuale.",
                                    -1, MessageType.Error, scontrinoTilby.name, scontrinoTilby.created_at.ToString(), saleItem.sku);
                        mMessageListErrori.Add(msgItem);
                        return false;
                    }
                }

                // With discounts on the unit price the test is reversed: a value at index 2 after
                // a percentage at 1 gives 2 > 1 and is rejected. Any other TipoScontoListino skips
                // both order checks.
                if ((mParametriAzienda.TipoScontoListino == TipoScontoListino.ScontoSuPrezzoUnitario) &&
                    (perc.Count > 0) && (valore.Count > 0))
                {
                    if (valore.Max(a => a.index) > perc.Max(a => a.index))
                    {
                        MessageItem msgItem = new MessageItem("Scontrino '{0}' del {1} - Non Importabile perché la riga dell'articolo '{2}' ha definito almeno uno sconto percentuale prima dello sconto a valore.",
                                    -1, MessageType.Error, scontrinoTilby.name, scontrinoTilby.created_at.ToString(), saleItem.sku);
                        mMessageListErrori.Add(msgItem);
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Metodi di lettura

        /// <summary>
        /// True only when MAGScontriniTeste has a row with this IdTilby and an IdDoc that is
        /// neither null nor zero; only the first matching row is checked. It uses its own DataDB,
        /// not the one of the current pass.
        /// </summary>
        protected virtual bool ScontrinoPresente(int idTilby)
        {
            // Prende lo scontrino in base a IdTilby
            var db = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();
            DataTable dtScontrinoPresente = new DataTable();
            int idDoc = 0;

            sqlCmd.Clear();
            sqlCmd.Append(string.Format("SELECT IdDoc = ISNULL(IdDoc,0) FROM MAGScontriniTeste WHERE IdTilby = {0} ", idTilby));
            db.ExecuteRead(dtScontrinoPresente, sqlCmd.ToString());
            if (dtScontrinoPresente.Rows.Count != 0)
            {
                idDoc = dtScontrinoPresente.Rows[0].GetField<int>("IdDoc");
            }

            return (idDoc != 0);
        }

        /// <summary>
        /// Same lookup as ScontrinoPresente, on STDAnagraficaClienti: true when a customer linked
        /// to idTilby has a non-zero IdAnagrafica.
        /// </summary>
        protected virtual bool GetClientePresente(int idTilby)
        {
            // Prende il cliente in base a IdTilby
            var db = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();
            DataTable dtClientePresente = new DataTable();
            int idAnagrafica = 0;

            sqlCmd.Clear();
            sqlCmd.Append(string.Format("SELECT IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagraficaClienti WHERE IdTilby = {0} ", idTilby));
            db.ExecuteRead(dtClientePresente, sqlCmd.ToString());
            if (dtClientePresente.Rows.Count != 0)
            {
                idAnagrafica = dtClientePresente.Rows[0].GetField<int>("IdAnagrafica");
            }

            return (idAnagrafica != 0);
        }

        /// <summary>
        /// Finds the local customer for a Tilby customer, or returns 0 when none matches. The Tilby
        /// id is tried first. Without a link, it searches STDAnagrafiche for a record valid at the
        /// application date: by VAT number and tax code together when both are given, otherwise by
        /// whichever one is given. Among several matches, the lowest IdAnagrafica wins.
        /// </summary>
        protected virtual int GetIdAnagraficaCliente(int idTilby, string partitaIva, string codiceFiscale)
        {
            // Prende il cliente 
            var db = DataDBFactory.DBCreate();
            StringBuilder domandaTesta = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataTable dtClientePresente = new DataTable();

            pars.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            pars.Add(new DataParameter("PartitaIva", DataType.String, partitaIva ?? string.Empty));
            pars.Add(new DataParameter("CodiceFiscale", DataType.String, codiceFiscale ?? string.Empty));
            int idAnagrafica = 0;

            domandaTesta.Clear();
            domandaTesta.Append(string.Format("SELECT IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagraficaClienti WHERE IdTilby = {0} ", idTilby));
            db.ExecuteRead(dtClientePresente, domandaTesta.ToString());
            if (dtClientePresente.Rows.Count != 0)
            {
                idAnagrafica = dtClientePresente.Rows[0].GetField<int>("IdAnagrafica");
            }
            else if (!string.IsNullOrWhiteSpace(partitaIva) && !string.IsNullOrWhiteSpace(codiceFiscale))
            {
                // With both codes present, a record must match both; a record that matches only
                // one of them is not found.
                domandaTesta.Clear();
                domandaTesta.Append("SELECT TOP 1 IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagrafiche WHERE " +
                                    "ISNULL(FineValidita, '31001231') >= @DataApplicazione " +
                                    "AND PartitaIva = @PartitaIva " +
                                    "AND CodiceFiscale = @CodiceFiscale " +
                                    "ORDER BY IdAnagrafica ");

                db.ExecuteRead(dtClientePresente, domandaTesta.ToString(), pars);
                if (dtClientePresente.Rows.Count != 0)
                {
                    idAnagrafica = dtClientePresente.Rows[0].GetField<int>("IdAnagrafica");
                }
            }
            else
            {
                // In this branch at most one of the two codes is non-blank, so only one of the
                // following queries runs. With both blank, the result is 0.
                if (!string.IsNullOrWhiteSpace(partitaIva))
                {
                    domandaTesta.Clear();
                    domandaTesta.Append("SELECT TOP 1 IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagrafiche WHERE " +
                                        "ISNULL(FineValidita, '31001231') >= @DataApplicazione " +
                                        "AND PartitaIva = @PartitaIva " +
                                        "ORDER BY IdAnagrafica ");

                    db.ExecuteRead(dtClientePresente, domandaTesta.ToString(), pars);
                    if (dtClientePresente.Rows.Count != 0)
                    {
                        idAnagrafica = dtClientePresente.Rows[0].GetField<int>("IdAnagrafica");
                    }
                }

                if (!string.IsNullOrWhiteSpace(codiceFiscale))
                {
                    domandaTesta.Clear();
                    domandaTesta.Append("SELECT TOP 1 IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagrafiche WHERE " +
                                        "ISNULL(FineValidita, '31001231') >= @DataApplicazione " +
                                        "AND CodiceFiscale = @CodiceFiscale " +
                                        "ORDER BY IdAnagrafica ");

                    db.ExecuteRead(dtClientePresente, domandaTesta.ToString(), pars);
                    if (dtClientePresente.Rows.Count != 0)
                    {
                        idAnagrafica = dtClientePresente.Rows[0].GetField<int>("IdAnagrafica");
                    }
                }
            }

            return idAnagrafica;
        }


        /// <summary>
        /// Formats with the it-IT culture, so the decimal separator is a comma, and drops trailing
        /// zeros: 12.500 gives 12,5 and 3.000 gives 3.
        /// </summary>
        protected virtual string DecimalToString(decimal value)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("it-IT");
            return value.ToString("0.###############################", ci);
        }

        /// <summary>
        /// Body of an item request, built and serialized by AnagraficheArticoli_RiempiJsonTilby.
        /// Its lowercase property names are the keys of the JSON sent.
        /// </summary>
        public class ItemTilby
        {
            public ItemTilby()
            {
                // barcodes starts as an empty list. RiempiJsonTilby can therefore call AddRange
                // directly, and an article without barcodes sends an empty array.
                barcodes = new List<BarcodeTilby>();
            }

            public int id { get; set; }
            public bool on_sale { get; set; }
            public string code { get; set; }
            public string sku { get; set; }
            public string name { get; set; }
            public string description { get; set; }
            public int department_id { get; set; }
            public int category_id { get; set; }
            public decimal price1 { get; set; }
            public decimal cost { get; set; }
            public decimal weight { get; set; }
            public List<BarcodeTilby> barcodes { get; set; }
        }

        /// <summary>
        /// One entry of the barcodes array in ItemTilby.
        /// </summary>
        public class BarcodeTilby
        {
            public string barcode { get; set; }

        }

        #endregion Metodi di lettura

    }
}
