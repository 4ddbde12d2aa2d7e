/*
 * Keeps local customers, orders, articles, staff and timesheets in step with a remote REST API,
 * using HttpClient and an app-key header. Customers, orders and article-based activity types are
 * pushed: rows that already hold a remote IdFluida are sent by PUT, and valid unlinked rows by
 * POST, whose returned id is saved back. Staff contracts and reported activities are pulled by GET
 * into FLDContracts and monthly timesheets. ExecuteAction reads the settings, dispatches on
 * TipoSincronizzazione, logs the collected messages to STDConnettoreFluidaErrori and stores the
 * new sync time. Each remote call runs on a pool thread while the caller blocks, so rows go one at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.TimeSheet;

namespace Pellarex.Servizi
{
    /// <summary>
    /// One instance carries the state of a run. ExecuteAction reloads the settings and takes a new
    /// sync id on every call. The message lists live on between calls and are emptied only by
    /// IserisciErroriConnettoreFluida, which never touches mMessageListOk.
    /// </summary>
    public class ConnettoreFluidaDataLayer : DataLayerBase
    {
        #region Constants

        /// <summary>
        /// Request header that carries ApiKeyFluida. Each Put and Post helper adds it, and so do
        /// the staff and timesheet GET helpers.
        /// </summary>
        private const string AUTENTICATION_KEY_FLUIDA = "x-fluida-app-uuid";
        /// <summary>
        /// These relative paths are appended to IndirizzoURLFluida with no separator, so a base of
        /// B/ gives B/api/v1/activities/customers. The configured base must therefore end with its
        /// own slash.
        /// </summary>
        private const string URI_ANAGRAFICHECLIENTI = "api/v1/activities/customers";
        private const string URI_COMMESSE = "api/v1/activities/orders";
        private const string URI_LAVORAZIONIINTERNE = "api/v1/activities/activity_types";
        /// <summary>
        /// Personale_GetAll swaps the placeholder in this template for CompanyIdFluida and then
        /// prefixes the base URL. A non-blank UriDaConfiguratore replaces this template but still
        /// gets the base prefix.
        /// </summary>
        private const string URI_PERSONALE = "api/v1/contracts/company/{company_id}";
        /// <summary>
        /// Reparti_Sincronizza takes this path when no UriDaConfiguratore is set and passes it
        /// unchanged to Reparti_GetAll.
        /// </summary>
        private const string URI_REPARTI = "api/v1/teams";
        /// <summary>
        /// The three placeholders are filled in two stages. TimeSheet_Sincronizza replaces the date
        /// and contract for each day and operaio, then TimeSheet_GetAll replaces the company. For
        /// company C1 and contract K7 the path ends in reported/C1/K7/ followed by the day in
        /// yyyy-MM-dd form.
        /// </summary>
        private const string URI_ATTIVITATIMESHEET = "api/v1/activities/activity/reported/{company_id}/{contract_id}/{date}";
        /// <summary>
        /// string.Replace is literal and case-sensitive, so these tokens must match the braces in
        /// the templates exactly. A token that does not match leaves its braces in the request
        /// path.
        /// </summary>
        private const string TAG_COMPANYID = "{company_id}";
        private const string TAG_CONTRACTID = "{contract_id}";
        private const string TAG_DATE = "{date}";

        #endregion

        #region Private field

        private ParametriAzienda mParametriAzienda;
        /// <summary>
        /// LeggiParametriDaConnettoreFluidaExe builds this at the start of ExecuteAction. Every
        /// sync, URL and lookup method reads it afterwards, so it must be set before any of them
        /// runs.
        /// </summary>
        private ParametriConnettoreFluida mParametriConnettoreFluida;
        /// <summary>
        /// Collects success and nothing-to-import notices. IserisciErroriConnettoreFluida neither
        /// writes this list to the database nor clears it.
        /// </summary>
        private MessageList mMessageListOk = new MessageList();
        /// <summary>
        /// Holds errors, plus diagnostic and success notices from the timesheet import. Each
        /// IserisciErroriConnettoreFluida call writes the list to STDConnettoreFluidaErrori and
        /// replaces it with an empty one. Worker lambdas add to it only while the calling thread is
        /// blocked in WaitOne.
        /// </summary>
        private MessageList mMessageListErrori = new MessageList();
        /// <summary>
        /// Each flush writes this list before mMessageListErrori. ExecuteAction's catch copies its
        /// texts into the result before the final flush empties it.
        /// </summary>
        private MessageList mMessageListErroriBloccanti = new MessageList();
        /// <summary>
        /// Identifies one run in STDConnettoreFluidaErrori. Every row a flush writes carries this
        /// value, and IdRiga numbering restarts for each value.
        /// </summary>
        private int mIdSincronizzazione = 0;

        #endregion

        #region Constructors

        /// <summary>
        /// Being protected, this constructor can only be reached through a derived class; itemName
        /// is handed straight to DataLayerBase.
        /// </summary>
        protected ConnettoreFluidaDataLayer(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Entry point for one run. It returns the time to store as the next starting point, plus
        /// the blocking messages when an exception occurs; all other messages go to
        /// STDConnettoreFluidaErrori. Exceptions thrown before the try block, while reading ids and
        /// settings, propagate to the caller.
        /// </summary>
        public ConnettoreFluidaResult ExecuteAction(DataParameters parameters)
        {
            // This connection is passed to every sync step and used for the log and timestamp
            // writes. The small lookup helpers further down create their own DataDB instead.
            DataDB db = DataDBFactory.DBCreate();

            // No key filter is given, so this is the highest IdSincronizzazione so far plus one.
            // With 41 stored the run becomes 42; with an empty table ISNULL yields 0 and the run
            // becomes 1. It must come before any flush, because flushes tag their rows with it.
            mIdSincronizzazione = GetNewId(db, "STDConnettoreFluidaErrori", "IdSincronizzazione");
            mParametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // This call also fills mParametriConnettoreFluida, which the checks below read. It
            // returns the stored UltimaSincronizzazioneFluida, which every step uses as its lower
            // bound.
            DateTime lastExecution = LeggiParametriDaConnettoreFluidaExe(parameters);

            ConnettoreFluidaResult result = new ConnettoreFluidaResult();
            // Kept so the catch block can write back the old bound unchanged.
            DateTime previousExecution = lastExecution;
            DateTime inizioEsecuzione = DateTime.Now;

            try
            {
                // All three settings are needed to build URLs and the auth header. When one is
                // blank nothing is synchronised, yet the code below still flushes the message and
                // moves the stored time to the start of this run.
                if (!string.IsNullOrWhiteSpace(mParametriConnettoreFluida.IndirizzoURLFluida) && !string.IsNullOrWhiteSpace(mParametriConnettoreFluida.CompanyIdFluida) && !string.IsNullOrWhiteSpace(mParametriConnettoreFluida.ApiKeyFluida))
                {
                    // LavorazioniInterne_Sincronizza and GetCodLavorazioneInterna pick the article
                    // type from this setting, which is why it is checked here. NessunoDei stops
                    // every kind of sync, not only the activity ones.
                    if (mParametriConnettoreFluida.TipoAttivitaFluida != TipoAttivitaFluida.NessunoDei)
                    {
                        // A value with no case here, such as Reparti, runs no step and falls
                        // through to the flush and the timestamp update.
                        switch (mParametriConnettoreFluida.TipoSincronizzazione)
                        {
                            case TipoSincronizzazioneConnettoreFluida.Completa:

                                // Order matters in a full run. Personale sets PRDOperai.IdFluida,
                                // which GetPersonaleFluida needs. Customers are posted before
                                // orders, whose query requires the customer's IdFluida. Timesheets
                                // come last because their import resolves operai, orders and
                                // articles by the ids the earlier steps store.
                                Personale_Sincronizza(db, lastExecution);
                                AnagraficheClienti_Sincronizza(db, lastExecution);
                                Commesse_Sincronizza(db, lastExecution);
                                LavorazioniInterne_Sincronizza(db, lastExecution);
                                TimeSheet_Sincronizza(db, lastExecution);

                                break;
                            // This mode runs only the staff import, whose own flush logs under
                            // UpdateProgressivi, the same type ExecuteAction uses afterwards.
                            case TipoSincronizzazioneConnettoreFluida.UpdateProgressivi:

                                Personale_Sincronizza(db, lastExecution);

                                break;
                            case TipoSincronizzazioneConnettoreFluida.AnagraficheClienti:

                                AnagraficheClienti_Sincronizza(db, lastExecution);

                                break;
                            case TipoSincronizzazioneConnettoreFluida.Commesse:

                                Commesse_Sincronizza(db, lastExecution);

                                break;
                            case TipoSincronizzazioneConnettoreFluida.LavorazionaInterna:

                                LavorazioniInterne_Sincronizza(db, lastExecution);

                                break;

                            case TipoSincronizzazioneConnettoreFluida.Attivita:

                                TimeSheet_Sincronizza(db, lastExecution);

                                break;
                        }
                    }
                    else
                    {
                        MessageItem new_item = new MessageItem("Impossibile eseguire la sincronizione con Fluida, non è stato definito il Tipo Attivita nei Parametri Integrazione.", -1, MessageType.Error);
                        mMessageListErrori.Add(new_item);
                    }
                }
                else
                {
                    MessageItem new_item = new MessageItem("Impossibile eseguire la sincronizione con Fluida, non sono stati compilati L'Indirizzo URL o il CompanyId o l'ApiKey nei Parametri Integrazione.", -1, MessageType.Error);
                    mMessageListErrori.Add(new_item);
                }

                // The new time is the start of this run, so records changed while it ran are sent
                // next time. The next run uses it as the UltimaModifica bound and as the first
                // timesheet day.
                lastExecution = inizioEsecuzione;

                // Writes whatever the steps did not flush themselves, such as the validation
                // messages above, tagged with the requested sync type.
                IserisciErroriConnettoreFluida(db, mParametriConnettoreFluida.TipoSincronizzazione);
                // Runs after the final flush, so the stored time moves forward even when steps
                // logged errors.
                AggiornaUltimaSincronizzazioneFluida(db, lastExecution);

                // On success only LastExecution is filled in; the blocking list is copied only on
                // the exception path.
                result.LastExecution = lastExecution;

                return result;
            }
            catch (Exception ex)
            {
                // On failure the previous time is kept, so the next run starts again from there.
                lastExecution = previousExecution;

                // Writes the previous value again, so the stored bound matches what result
                // reports.
                AggiornaUltimaSincronizzazioneFluida(db, lastExecution);

                result.LastExecution = lastExecution;

                // The format string holds only the placeholder, so the message text is the full
                // exception description.
                MessageItem new_item = new MessageItem("{0}", -1, MessageType.Error, ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(new_item);

                // Copied before the flush below, which replaces mMessageListErroriBloccanti with
                // an empty list.
                foreach (MessageItem item in mMessageListErroriBloccanti)
                {
                    result.MessageListErroriBloccanti.Add(item.Text);
                }

                // An exception thrown by this flush is not caught and leaves ExecuteAction.
                IserisciErroriConnettoreFluida(db, mParametriConnettoreFluida.TipoSincronizzazione);


                return result;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Rebuilds the settings from the company integration parameters plus the caller's
        /// TipoSincronizzazione entry, and returns the last stored sync time.
        /// </summary>
        protected virtual DateTime LeggiParametriDaConnettoreFluidaExe(DataParameters parameters)
        {
            DateTime minDate = DBHelper.MinValidDate;

            ParametriAziendaIntegrazioni parametriAziendaExt = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);

            mParametriConnettoreFluida = new ParametriConnettoreFluida();

            // Unboxing to the enum works when the boxed value is the enum itself or its underlying
            // integer type. Any other type throws InvalidCastException here, outside
            // ExecuteAction's try block.
            mParametriConnettoreFluida.TipoSincronizzazione = (TipoSincronizzazioneConnettoreFluida)parameters.FindByName("TipoSincronizzazione").Value;
            mParametriConnettoreFluida.IndirizzoURLFluida = parametriAziendaExt.IndirizzoURLFluida;
            mParametriConnettoreFluida.CompanyIdFluida = parametriAziendaExt.CompanyIdFluida;
            mParametriConnettoreFluida.ApiKeyFluida = parametriAziendaExt.ApiKeyFluida;
            mParametriConnettoreFluida.TipoAttivitaFluida = parametriAziendaExt.TipoAttivitaFluida;

            // ExecuteAction uses this value as lastExecution. If DBHelper.IsNullDate treats it as
            // empty, GetDateFluida starts from the first day of the current month.
            return parametriAziendaExt.UltimaSincronizzazioneFluida;
        }

        /// <summary>
        /// Pushes flagged customers in two passes. First a PUT for linked customers that changed
        /// since lastExecution or have expired, then a POST for valid customers not yet linked.
        /// Because the PUT query runs first, customers created in this run stay out of the PUT
        /// pass; their ids are saved only during the POST pass.
        /// </summary>
        protected virtual void AnagraficheClienti_Sincronizza(DataDB db, DateTime lastExecution)
        {
            // A non-blank UriDaConfiguratore replaces the whole URL, base included. Otherwise the
            // base URL is joined with the customers path.
            string uri = string.IsNullOrWhiteSpace(mParametriConnettoreFluida.UriDaConfiguratore) ? mParametriConnettoreFluida.IndirizzoURLFluida + URI_ANAGRAFICHECLIENTI : mParametriConnettoreFluida.UriDaConfiguratore;
            StringBuilder sb = new StringBuilder();
            StringBuilder additionalWhere = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));

            sb.Clear();
            // Disabled is produced as the text false or true because it is pasted unquoted into
            // the PUT body as a JSON boolean. A missing FineValidita falls back to a far-future
            // date, so a customer with no end date counts as active.
            sb.Append("SELECT A.IdAnagrafica, A.RagioneSociale, AC.IdFluida, Disabled = CASE WHEN ISNULL(AC.FineValidita, '31001231') >= @DataApplicazione THEN 'false' ELSE 'true' END FROM STDAnagrafiche A ");
            sb.Append("INNER JOIN STDAnagraficaClienti AC ON A.IdAnagrafica = AC.IdAnagrafica ");
            sb.Append("WHERE AC.FlagFluida = 1 ");

            additionalWhere.Clear();
            additionalWhere.Append(sb.ToString());
            // PUT selection: linked customers that changed after the last run or have already
            // expired. The expiry test ignores lastExecution, so a linked customer whose
            // FineValidita lies before DataApplicazione is sent again with disabled true on every
            // run.
            additionalWhere.Append("AND ((A.UltimaModifica > @LastExecution OR ISNULL(AC.FineValidita, '31001231') < @DataApplicazione) AND ISNULL(AC.IdFluida, '') <> '') ");

            try
            {
                // A failed read is logged, and the method carries on with whatever rows the table
                // holds.
                db.ExecuteRead(table, additionalWhere.ToString(), parameters);
            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Clienti - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }

            foreach (DataRow row in table.Rows)
            {
                // The worker lambda assigns this, and it is read only after WaitOne returns. If
                // the call throws, it keeps the instance created here.
                FluidaResult result = new FluidaResult();
                // Each row gets its own event, created unsignalled. The worker sets it and WaitOne
                // consumes the signal.
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                // The lambda runs the HTTP call through ThreadPoolHelper while this thread blocks,
                // so rows are sent strictly one after another. Errors are logged with the business
                // name, and the row still reaches the response handler carrying the FluidaResult
                // created above.
                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await AnagraficheClienti_Put(db, row, uri);
                    }
                    catch (Exception ex)
                    {
                        MessageItem message = new MessageItem("Cliente '{0}' - {1}", -1, MessageType.Error, row["RagioneSociale"].ToString(), EstroAF.ExceptionHelper.ToString(ex));
                        mMessageListErrori.Add(message);
                    }
                    finally
                    {
                        // Set in finally so the waiting thread is released even when the request
                        // throws; without it the WaitOne below would never return.
                        ewh.Set();
                    }
                });

                // WaitOne with no timeout blocks until the event is set and then returns true.
                bool ok = ewh.WaitOne();

                if (ok)
                {
                    // Runs back on this thread with the shared connection. Exceptions from it are
                    // not caught in this method; they end the whole step in ExecuteAction's catch.
                    AnagraficheClienti_GestioneResponse(db, row, result, TipoComandoREST.Put);
                }

                // Flushing after each row writes its messages under the same run id with rising
                // IdRiga values, so the log fills in as the loop progresses.
                IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.AnagraficheClienti);
            }

            sbWhere.Clear();
            sbWhere.Append(sb.ToString());
            // POST selection: customers still valid and without IdFluida. Expired customers that
            // were never linked are not sent.
            sbWhere.Append("AND ISNULL(AC.FineValidita, '31001231') >= @DataApplicazione AND ISNULL(AC.IdFluida, '') = '' ");

            // A fresh table, so the PUT rows are not carried into the POST loop.
            table = new DataTable();
            try
            {
                db.ExecuteRead(table, sbWhere.ToString(), parameters);
            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Clienti - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }

            foreach (DataRow row in table.Rows)
            {
                FluidaResult result = new FluidaResult();
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        // On success AnagraficheClienti_GestioneResponse stores the id the service
                        // returns, which moves this customer into the PUT pass from the next run
                        // on.
                        result = await AnagraficheClienti_Post(db, row, uri);
                    }
                    catch (Exception ex)
                    {
                        MessageItem message = new MessageItem("Cliente '{0}' - {1}", -1, MessageType.Error, row["RagioneSociale"].ToString(), EstroAF.ExceptionHelper.ToString(ex));
                        mMessageListErrori.Add(message);
                    }
                    finally
                    {
                        ewh.Set();
                    }
                });

                bool ok = ewh.WaitOne();
                if (ok)
                {
                    AnagraficheClienti_GestioneResponse(db, row, result, TipoComandoREST.Post);
                }

                IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.AnagraficheClienti);
            }
        }

        /// <summary>
        /// Sends one customer update to uri/IdFluida with a fresh HttpClient that is disposed at
        /// the end. A non-success status comes back as a FluidaResult with IsSuccessStatusCode
        /// false. Network failures throw out to the caller's lambda, which logs them.
        /// </summary>
        protected virtual async Task<FluidaResult> AnagraficheClienti_Put(DataDB db, DataRow row, string uri)
        {
            // The id is appended as the last path segment, so an id of 57 targets uri/57.
            string id_fluida = DataTableHelper.GetField<string>(row, "IdFluida");
            string json_fluida = AnagraficheClienti_RiempiJsonFluida(row, TipoComandoREST.Put);

            using (HttpClient client = new HttpClient())
            {
                // Headers added to DefaultRequestHeaders go on every request this client sends,
                // which here is just one.
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                // Sends the hand-built JSON as UTF-8 with an application/json content type.
                HttpContent content = new StringContent(json_fluida, Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await client.PutAsync(uri + "/" + id_fluida, content))
                {
                    HttpContent responseContent = response.Content;
                    string result = await response.Content.ReadAsStringAsync();

                    return new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
            }
        }

        /// <summary>
        /// Creates one customer with a POST to the collection URL. The body of a success response
        /// must hold the new id, which AnagraficheClienti_AggiornaIdFluida reads.
        /// </summary>
        protected virtual async Task<FluidaResult> AnagraficheClienti_Post(DataDB db, DataRow row, string uri)
        {
            string id_fluida = DataTableHelper.GetField<string>(row, "IdFluida");
            string json_fluida = AnagraficheClienti_RiempiJsonFluida(row, TipoComandoREST.Post);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpContent content = new StringContent(json_fluida, Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    HttpContent responseContent = response.Content;
                    string result = await response.Content.ReadAsStringAsync();

                    return new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
            }
        }

        /// <summary>
        /// Builds the request body by string concatenation. Only the name is escaped, through
        /// JsonTesto; the codes, ids and company id go in as they are, and disabled is inserted
        /// without quotes. The POST body omits id and disabled, while the PUT body adds both.
        /// </summary>
        protected virtual string AnagraficheClienti_RiempiJsonFluida(DataRow row, TipoComandoREST tipoComandoREST)
        {
            string id_fluida = row["IdFluida"].ToString();
            // Escaping keeps quotes, backslashes and control characters in the business name
            // inside the JSON string. The name sent is the business name, the id in brackets and a
            // trailing space: Alfa with id 15 becomes Alfa (15) followed by a space.
            string ragione_sociale = JsonTesto(row["RagioneSociale"].ToString());
            string id_anagrafica = row["IdAnagrafica"].ToString();
            // Holds the text true or false from the SQL CASE, which becomes a JSON boolean once
            // written unquoted.
            string disabled = row["Disabled"].ToString();
            string company_id = mParametriConnettoreFluida.CompanyIdFluida;
            string jsonFluida = string.Empty;

            // A TipoComandoREST value other than Post or Put leaves the empty string.
            switch (tipoComandoREST)
            {
                case TipoComandoREST.Post:

                    jsonFluida = "{\r\n" +
                                 "             \"customer\": {\r\n" +
                                 "             \"ref_code\": \"" + id_anagrafica + "\",\r\n" +
                                 "             \"name\": \"" + ragione_sociale + " (" + id_anagrafica + ") " + "\",\r\n" +
                                 "             \"company_id\": \"" + company_id + "\"\r\n" +
                                 "             }\r\n" +
                                "            }";
                    break;
                case TipoComandoREST.Put:

                    jsonFluida = "{\r\n" +
                                 "             \"customer\": {\r\n" +
                                 "             \"id\": \"" + id_fluida + "\", \r\n" +
                                 "             \"ref_code\": \"" + id_anagrafica + "\", \r\n" +
                                 "             \"name\": \"" + ragione_sociale + " (" + id_anagrafica + ") " + "\", \r\n" +
                                 "             \"company_id\": \"" + company_id + "\", \r\n" +
                                 "             \"disabled\": " + disabled + "                                     \r\n" +
                                 "             }\r\n" +
                                "            }";
                    break;
            }

            return jsonFluida;
        }

        /// <summary>
        /// Turns the outcome into messages and, for a successful POST, saves the returned id.
        /// Successes go to mMessageListOk as Warning items. Failures go to mMessageListErrori
        /// without the status code or body.
        /// </summary>
        protected virtual void AnagraficheClienti_GestioneResponse(DataDB db, DataRow row, FluidaResult result, TipoComandoREST tipoComandoREST)
        {
            int id_anagrafica = DataTableHelper.GetField<int>(row, "IdAnagrafica");
            string ragione_sociale = DataTableHelper.GetField<string>(row, "RagioneSociale");

            if (tipoComandoREST == TipoComandoREST.Post)
            {
                if (result.IsSuccessStatusCode)
                {
                    // EstraiIdFluida parses the body here, so a body without a top-level id throws
                    // out of the sync method.
                    AnagraficheClienti_AggiornaIdFluida(db, id_anagrafica, result.Body);

                    MessageItem messaggio = new MessageItem("E' stata inserito il Cliente {0}.", -1, MessageType.Warning, ragione_sociale);
                    mMessageListOk.Add(messaggio);
                }
                else
                {
                    MessageItem messaggio = new MessageItem("Si è verificato un errore durante l'inserimento del cliente {0}.", -1, MessageType.Error, ragione_sociale);
                    mMessageListErrori.Add(messaggio);
                }
            }

            // The two checks are separate, but the values are distinct, so at most one branch
            // runs.
            if (tipoComandoREST == TipoComandoREST.Put)
            {
                if (result.IsSuccessStatusCode)
                {
                    MessageItem messaggio = new MessageItem("E' stata modificato il Cliente {0}.", -1, MessageType.Warning, ragione_sociale);
                    mMessageListOk.Add(messaggio);
                }
                else
                {
                    MessageItem messaggio = new MessageItem("Si è verificato un errore durante la modifica del Cliente {0}.", -1, MessageType.Error, ragione_sociale);
                    mMessageListErrori.Add(messaggio);
                }
            }
        }

        /// <summary>
        /// Stores the remote id, so in later runs the record falls into the PUT set instead of the
        /// POST set.
        /// </summary>
        protected virtual void AnagraficheClienti_AggiornaIdFluida(DataDB db, int idAnagrafica, string body)
        {
            string id_fluida = EstraiIdFluida(body);

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("UPDATE STDAnagraficaClienti ");
            sb.Append("SET IdFluida = @IdFluida ");
            // The FlagFluida test means a customer that was unflagged in the meantime is not
            // updated.
            sb.Append("WHERE FlagFluida = 1 AND IdAnagrafica = @IdAnagrafica ");

            DataParameters parametri = new DataParameters();

            parametri.Add(new DataParameter("IdFluida", DataType.String, id_fluida));
            parametri.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));

            db.ExecuteCommand(sb.ToString(), parametri);
        }

        /// <summary>
        /// The same two-pass push as customers, for orders in ANACommesse. Only orders whose
        /// customer is flagged and already linked are read. In a full run customers go first, so
        /// orders of a customer posted earlier in the same run are picked up.
        /// </summary>
        protected virtual void Commesse_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = string.IsNullOrWhiteSpace(mParametriConnettoreFluida.UriDaConfiguratore) ? mParametriConnettoreFluida.IndirizzoURLFluida + URI_COMMESSE : mParametriConnettoreFluida.UriDaConfiguratore;
            StringBuilder sb = new StringBuilder();
            StringBuilder additionalWhere = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));

            sb.Clear();
            // An order is enabled only while DataApplicazione lies inside its own validity window
            // and before its customer's end date. Missing dates fall back to a very early start
            // and a far-future end, so an order starting after DataApplicazione gets Disabled
            // true.
            sb.Append("SELECT C.CodCommessa, C.Descrizione, C.IdFluida, customer_id = AC.IdFluida, Disabled = CASE WHEN (ISNULL(C.InizioValidita, '19000101') <= @DataApplicazione AND ISNULL(C.FineValidita, '31001231') >= @DataApplicazione AND ISNULL(AC.FineValidita, '31001231') >= @DataApplicazione) THEN 'false' ELSE 'true' END FROM ANACommesse C ");
            sb.Append("INNER JOIN STDAnagraficaClienti AC ON C.IdCliente = AC.IdAnagrafica ");
            sb.Append("WHERE C.FlagFluida = 1 ");
            // customer_id, the customer's remote id, goes into the order body, so orders of
            // unlinked customers are left out entirely.
            sb.Append("AND AC.FlagFluida = 1 AND ISNULL(AC.IdFluida, '') <> '' ");

            additionalWhere.Clear();
            additionalWhere.Append(sb.ToString());
            // PUT selection: linked orders that changed since the last run or are currently
            // outside any of the three validity bounds. As with customers, disabled orders are
            // resent on every run.
            additionalWhere.Append("AND ((C.UltimaModifica > @LastExecution OR (ISNULL(C.InizioValidita, '19000101') > @DataApplicazione OR ISNULL(C.FineValidita, '31001231') < @DataApplicazione OR ISNULL(AC.FineValidita, '31001231') < @DataApplicazione)) AND ISNULL(C.IdFluida, '') <> '') ");

            try
            {
                db.ExecuteRead(table, additionalWhere.ToString(), parameters);
            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Commesse - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }

            // This PUT loop does not flush per row. Its messages are written by the first flush in
            // the POST loop or, if that loop has no rows, by ExecuteAction.
            foreach (DataRow row in table.Rows)
            {
                FluidaResult result = new FluidaResult();
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await Commesse_Put(db, row, uri);
                    }
                    catch (Exception ex)
                    {
                        MessageItem message = new MessageItem("Commessa '{0}' - {1}", -1, MessageType.Error, row["CodCommessa"].ToString(), EstroAF.ExceptionHelper.ToString(ex));
                        mMessageListErrori.Add(message);
                    }
                    finally
                    {
                        ewh.Set();
                    }
                });

                bool ok = ewh.WaitOne();
                if (ok)
                {
                    Commesse_GestioneResponse(db, row, result, TipoComandoREST.Put);
                }
            }

            sbWhere.Clear();
            sbWhere.Append(sb.ToString());
            // POST selection: unlinked orders that are valid today, the same condition under which
            // Disabled is false.
            sbWhere.Append("AND ISNULL(C.IdFluida, '') = '' ");
            sbWhere.Append("AND (ISNULL(C.InizioValidita, '19000101') <= @DataApplicazione AND ISNULL(C.FineValidita, '31001231') >= @DataApplicazione AND ISNULL(AC.FineValidita, '31001231') >= @DataApplicazione) ");

            table = new DataTable();
            try
            {
                db.ExecuteRead(table, sbWhere.ToString(), parameters);
            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Commesse - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }

            foreach (DataRow row in table.Rows)
            {
                FluidaResult result = new FluidaResult();
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await Commesse_Post(db, row, uri);
                    }
                    catch (Exception ex)
                    {
                        MessageItem message = new MessageItem("Commessa '{0}' - {1}", -1, MessageType.Error, row["CodCommessa"].ToString(), EstroAF.ExceptionHelper.ToString(ex));
                        mMessageListErrori.Add(message);
                    }
                    finally
                    {
                        ewh.Set();
                    }
                });

                bool ok = ewh.WaitOne();
                if (ok)
                {
                    Commesse_GestioneResponse(db, row, result, TipoComandoREST.Post);
                }

                IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.Commesse);
            }
        }

        protected virtual async Task<FluidaResult> Commesse_Put(DataDB db, DataRow row, string uri)
        {
            string id_fluida = DataTableHelper.GetField<string>(row, "IdFluida");
            string json_fluida = Commesse_RiempiJsonFluida(row, TipoComandoREST.Put);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpContent content = new StringContent(json_fluida, Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await client.PutAsync(uri + "/" + id_fluida, content))
                {
                    HttpContent responseContent = response.Content;
                    string result = await response.Content.ReadAsStringAsync();

                    return new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
            }
        }

        protected virtual async Task<FluidaResult> Commesse_Post(DataDB db, DataRow row, string uri)
        {
            string id_fluida = DataTableHelper.GetField<string>(row, "IdFluida");
            string json_fluida = Commesse_RiempiJsonFluida(row, TipoComandoREST.Post);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpContent content = new StringContent(json_fluida, Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    HttpContent responseContent = response.Content;
                    string result = await response.Content.ReadAsStringAsync();

                    return new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
            }
        }

        /// <summary>
        /// The name is the escaped description followed by the code in brackets, and ref_code is
        /// the order code. customer_id is the customer's remote id read by the query. The PUT
        /// variant adds id and the unquoted disabled flag.
        /// </summary>
        protected virtual string Commesse_RiempiJsonFluida(DataRow row, TipoComandoREST tipoComandoREST)
        {
            string id_fluida = row["IdFluida"].ToString();
            string descrizione = JsonTesto(row["Descrizione"].ToString());
            string cod_commessa = row["CodCommessa"].ToString();
            string customer_id = row["customer_id"].ToString();
            string disabled = row["Disabled"].ToString();
            string company_id = mParametriConnettoreFluida.CompanyIdFluida;
            string jsonFluida = string.Empty;

            switch (tipoComandoREST)
            {
                case TipoComandoREST.Post:

                    jsonFluida = "{\r\n" +
                                 "             \"order\": {\r\n" +
                                 "             \"name\": \"" + descrizione + " (" + cod_commessa + ") " + "\",\r\n" +
                                 "             \"ref_code\": \"" + cod_commessa + "\",\r\n" +
                                 "             \"customer_id\": \"" + customer_id + "\",\r\n" +
                                 "             \"company_id\": \"" + company_id + "\"\r\n" +
                                 "             }\r\n" +
                                "            }";
                    break;
                case TipoComandoREST.Put:

                    jsonFluida = "{\r\n" +
                                 "             \"order\": {\r\n" +
                                 "             \"id\": \"" + id_fluida + "\", \r\n" +
                                 "             \"name\": \"" + descrizione + " (" + cod_commessa + ") " + "\",\r\n" +
                                 "             \"ref_code\": \"" + cod_commessa + "\", \r\n" +
                                 "             \"customer_id\": \"" + customer_id + "\", \r\n" +
                                 "             \"company_id\": \"" + company_id + "\", \r\n" +
                                 "             \"disabled\": " + disabled + "         \r\n" +
                                 "             }\r\n" +
                                "            }";
                    break;
            }

            return jsonFluida;
        }

        /// <summary>
        /// Mirrors AnagraficheClienti_GestioneResponse, keyed by CodCommessa.
        /// </summary>
        protected virtual void Commesse_GestioneResponse(DataDB db, DataRow row, FluidaResult result, TipoComandoREST tipoComandoREST)
        {
            string cod_commessa = DataTableHelper.GetField<string>(row, "CodCommessa");

            if (tipoComandoREST == TipoComandoREST.Post)
            {
                if (result.IsSuccessStatusCode)
                {
                    Commesse_AggiornaIdFluida(db, cod_commessa, result.Body);

                    MessageItem messaggio = new MessageItem("E' stata inserita la Commessa {0}.", -1, MessageType.Warning, cod_commessa);
                    mMessageListOk.Add(messaggio);
                }
                else
                {
                    MessageItem messaggio = new MessageItem("Si è verificato un errore durante l'inserimento della Commessa {0}.", -1, MessageType.Error, cod_commessa);
                    mMessageListErrori.Add(messaggio);
                }
            }

            if (tipoComandoREST == TipoComandoREST.Put)
            {
                if (result.IsSuccessStatusCode)
                {
                    MessageItem messaggio = new MessageItem("E' stata modificata la Commessa {0}.", -1, MessageType.Warning, cod_commessa);
                    mMessageListOk.Add(messaggio);
                }
                else
                {
                    MessageItem messaggio = new MessageItem("Si è verificato un errore durante la modifica della Commessa {0}.", -1, MessageType.Error, cod_commessa);
                    mMessageListErrori.Add(messaggio);
                }
            }
        }

        /// <summary>
        /// Saves the returned id on the order, matched by CodCommessa and limited to flagged rows.
        /// </summary>
        protected virtual void Commesse_AggiornaIdFluida(DataDB db, string commessa, string body)
        {
            string id_fluida = EstraiIdFluida(body);

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("UPDATE ANACommesse ");
            sb.Append("SET IdFluida = @IdFluida ");
            sb.Append("WHERE FlagFluida = 1 AND CodCommessa = @CodCommessa ");

            DataParameters parametri = new DataParameters();

            parametri.Add(new DataParameter("IdFluida", DataType.String, id_fluida));
            parametri.Add(new DataParameter("CodCommessa", DataType.String, commessa));

            db.ExecuteCommand(sb.ToString(), parametri);
        }

        /// <summary>
        /// Pushes articles as remote activity types in the same two passes. TipoAttivitaFluida
        /// chooses the article type, so changing that setting switches which articles are
        /// synchronised. Links already saved for the other type stay in place.
        /// </summary>
        protected virtual void LavorazioniInterne_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = string.IsNullOrWhiteSpace(mParametriConnettoreFluida.UriDaConfiguratore) ? mParametriConnettoreFluida.IndirizzoURLFluida + URI_LAVORAZIONIINTERNE : mParametriConnettoreFluida.UriDaConfiguratore;
            StringBuilder sb = new StringBuilder();
            StringBuilder additionalWhere = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));

            sb.Clear();
            sb.Append("SELECT AA.CodArt, AA.Descrizione, AA.IdFluida, Disabled = CASE WHEN ISNULL(AA.FineValidita, '31001231') >= @DataApplicazione THEN 'false' ELSE 'true' END FROM MAGAnagraficaArticoli AA ");
            // When called from ExecuteAction, any setting other than LavorazioniInterne selects
            // type 5, because NessunoDei was already stopped there.
            if (mParametriConnettoreFluida.TipoAttivitaFluida == TipoAttivitaFluida.LavorazioniInterne)
            {
                sb.Append("WHERE AA.TipoArticolo = 4 ");  //Lavorazioni Interne
            }
            else
            {
                sb.Append("WHERE AA.TipoArticolo = 5 ");  //Categoria Lavorazioni
            }
            sb.Append("AND AA.FlagFluida = 1 ");

            additionalWhere.Clear();
            additionalWhere.Append(sb.ToString());
            // PUT selection: linked articles that changed since the last run or have expired.
            additionalWhere.Append("AND ((AA.UltimaModifica > @LastExecution OR ISNULL(AA.FineValidita, '31001231') < @DataApplicazione) AND ISNULL(AA.IdFluida, '') <> '') ");

            try
            {
                db.ExecuteRead(table, additionalWhere.ToString(), parameters);
            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Lavorazioni Interne - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }

            foreach (DataRow row in table.Rows)
            {
                FluidaResult result = new FluidaResult();
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await LavorazioniInterne_Put(db, row, uri);
                    }
                    catch (Exception ex)
                    {
                        MessageItem message = new MessageItem("Lavorazione Interna '{0}' - {1}", -1, MessageType.Error, row["CodArt"].ToString(), EstroAF.ExceptionHelper.ToString(ex));
                        mMessageListErrori.Add(message);
                    }
                    finally
                    {
                        ewh.Set();
                    }
                });

                bool ok = ewh.WaitOne();
                if (ok)
                {
                    LavorazioniInterne_GestioneResponse(db, row, result, TipoComandoREST.Put);
                }
            }

            sbWhere.Clear();
            sbWhere.Append(sb.ToString());
            // POST selection: valid articles not yet linked.
            sbWhere.Append("AND ISNULL(AA.FineValidita, '31001231') >= @DataApplicazione AND ISNULL(AA.IdFluida, '') = '' ");

            table = new DataTable();
            try
            {
                db.ExecuteRead(table, sbWhere.ToString(), parameters);
            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Lavorazioni Interne - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }

            foreach (DataRow row in table.Rows)
            {
                FluidaResult result = new FluidaResult();
                var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                ThreadPoolHelper.QueueUserWorkItem(async () =>
                {
                    try
                    {
                        result = await LavorazioniInterne_Post(db, row, uri);
                    }
                    catch (Exception ex)
                    {
                        MessageItem message = new MessageItem("Lavorazionie Interna '{0}' - {1}", -1, MessageType.Error, row["CodArt"].ToString(), EstroAF.ExceptionHelper.ToString(ex));
                        mMessageListErrori.Add(message);
                    }
                    finally
                    {
                        ewh.Set();
                    }
                });

                bool ok = ewh.WaitOne();

                if (ok)
                {
                    LavorazioniInterne_GestioneResponse(db, row, result, TipoComandoREST.Post);
                }

                IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.LavorazionaInterna);
            }
        }

        protected virtual async Task<FluidaResult> LavorazioniInterne_Put(DataDB db, DataRow row, string uri)
        {
            string id_fluida = DataTableHelper.GetField<string>(row, "IdFluida");
            string json_fluida = LavorazioniInterne_RiempiJsonFluida(row, TipoComandoREST.Put);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpContent content = new StringContent(json_fluida, Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await client.PutAsync(uri + "/" + id_fluida, content))
                {
                    HttpContent responseContent = response.Content;
                    string result = await response.Content.ReadAsStringAsync();

                    return new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
            }
        }

        protected virtual async Task<FluidaResult> LavorazioniInterne_Post(DataDB db, DataRow row, string uri)
        {
            string id_fluida = DataTableHelper.GetField<string>(row, "IdFluida");
            string json_fluida = LavorazioniInterne_RiempiJsonFluida(row, TipoComandoREST.Post);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpContent content = new StringContent(json_fluida, Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    HttpContent responseContent = response.Content;
                    string result = await response.Content.ReadAsStringAsync();

                    return new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = await response.Content.ReadAsStringAsync(),
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
            }
        }

        /// <summary>
        /// The body is nested under activity_type. The name pairs the escaped description with
        /// CodArt, and the PUT variant adds id and the unquoted disabled flag.
        /// </summary>
        protected virtual string LavorazioniInterne_RiempiJsonFluida(DataRow row, TipoComandoREST tipoComandoREST)
        {
            string id_fluida = row["IdFluida"].ToString();
            string descrizione = JsonTesto(row["Descrizione"].ToString());
            string cod_art = row["CodArt"].ToString();
            string company_id = mParametriConnettoreFluida.CompanyIdFluida;
            string disabled = row["Disabled"].ToString();
            string jsonFluida = string.Empty;

            switch (tipoComandoREST)
            {
                case TipoComandoREST.Post:

                    jsonFluida = "{\r\n" +
                                 "             \"activity_type\": {\r\n" +
                                 "             \"name\": \"" + descrizione + " (" + cod_art + ") " + "\",\r\n" +
                                 "             \"ref_code\": \"" + cod_art + "\",\r\n" +
                                 "             \"company_id\": \"" + company_id + "\"\r\n" +
                                 "             }\r\n" +
                                "            }";

                    break;
                case TipoComandoREST.Put:

                    jsonFluida = "{\r\n" +
                                 "             \"activity_type\": {\r\n" +
                                 "             \"id\": \"" + id_fluida + "\", \r\n" +
                                 "             \"name\": \"" + descrizione + " (" + cod_art + ") " + "\",\r\n" +
                                 "             \"ref_code\": \"" + cod_art + "\",\r\n" +
                                 "             \"company_id\": \"" + company_id + "\",\r\n" +
                                 "             \"disabled\": " + disabled + "\r\n" +
                                 "             }\r\n" +
                                "            }";


                    break;
            }

            return jsonFluida;
        }

        /// <summary>
        /// Mirrors the customer handler, keyed by CodArt.
        /// </summary>
        protected virtual void LavorazioniInterne_GestioneResponse(DataDB db, DataRow row, FluidaResult result, TipoComandoREST tipoComandoREST)
        {
            string cod_art = DataTableHelper.GetField<string>(row, "CodArt");

            if (tipoComandoREST == TipoComandoREST.Post)
            {
                if (result.IsSuccessStatusCode)
                {
                    LavorazioniInterne_AggiornaIdFluida(db, cod_art, result.Body);

                    MessageItem messaggio = new MessageItem("E' stata inserita la Lavoraziona Interna {0}.", -1, MessageType.Warning, cod_art);
                    mMessageListOk.Add(messaggio);
                }
                else
                {
                    MessageItem messaggio = new MessageItem("Si è verificato un errore durante l'inserimento della Lavorazione Interna {0}.", -1, MessageType.Error, cod_art);
                    mMessageListErrori.Add(messaggio);
                }
            }

            if (tipoComandoREST == TipoComandoREST.Put)
            {
                if (result.IsSuccessStatusCode)
                {
                    MessageItem messaggio = new MessageItem("E' stata modificata la Lavoraziona Interna {0}.", -1, MessageType.Warning, cod_art);
                    mMessageListOk.Add(messaggio);
                }
                else
                {
                    MessageItem messaggio = new MessageItem("Si è verificato un errore durante la modifica della Lavoraziona Interna {0}.", -1, MessageType.Error, cod_art);
                    mMessageListErrori.Add(messaggio);
                }
            }
        }

        /// <summary>
        /// Saves the returned id on the article. The update filters by CodArt and FlagFluida, not
        /// by TipoArticolo.
        /// </summary>
        protected virtual void LavorazioniInterne_AggiornaIdFluida(DataDB db, string lavorazioniInterna, string body)
        {
            string id_fluida = EstraiIdFluida(body);

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("UPDATE MAGAnagraficaArticoli ");
            sb.Append("SET IdFluida = @IdFluida ");
            sb.Append("WHERE FlagFluida = 1 AND CodArt = @CodArt ");

            DataParameters parametri = new DataParameters();

            parametri.Add(new DataParameter("IdFluida", DataType.String, id_fluida));
            parametri.Add(new DataParameter("CodArt", DataType.String, lavorazioniInterna));

            db.ExecuteCommand(sb.ToString(), parametri);
        }

        /// <summary>
        /// Pulls the remote teams into the MAGRepartiFluida staging table: fetch, empty the table,
        /// then insert the received rows. The table is emptied whatever the fetch returned, so
        /// after a 404 or a failed fetch it stays empty until a later successful run.
        /// </summary>
        protected virtual void Reparti_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = string.IsNullOrWhiteSpace(mParametriConnettoreFluida.UriDaConfiguratore) ? URI_REPARTI : mParametriConnettoreFluida.UriDaConfiguratore;
            FluidaResult result = new FluidaResult();
            var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    result = await Reparti_GetAll(db, lastExecution, uri);
                }
                catch (Exception ex)
                {
                    MessageItem message = new MessageItem("Reparti - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                    mMessageListErrori.Add(message);
                }
                finally
                {
                    ewh.Set();
                }
            });

            bool ok = ewh.WaitOne();

            Reparti_CancellaMAGRepartiFluida(db);

            // jArray is set only on a 200 response whose body parsed.
            if (ok && result.jArray != null)
            {
                Reparti_ToOndaVision(db, result);
            }
            // Flushes the collected messages under the Reparti type.
            IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.Reparti);
        }

        /// <summary>
        /// Sends a GET with an accept header and builds a FluidaResult. A 200 body is parsed into
        /// jArray, a 404 becomes a nothing-to-import notice, and any other status becomes an error
        /// message. In both non-200 cases jArray stays null, which makes Reparti_Sincronizza skip
        /// the insert.
        /// </summary>
        protected virtual async Task<FluidaResult> Reparti_GetAll(DataDB db, DateTime lastExecution, string uri)
        {
            FluidaResult result = new FluidaResult();

            HttpClient client = new HttpClient();
            HttpRequestMessage request = new HttpRequestMessage()
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(uri),
                Headers = { { "accept", "application/json" } }
            };

            using (HttpResponseMessage response = await client.SendAsync(request))
            {
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    response.EnsureSuccessStatusCode();

                    string responseBody = await response.Content.ReadAsStringAsync();

                    // Wrapping a bare array lets one parse path handle both body shapes. A body [
                    // ... ] becomes {"results": [ ... ]}, and an object that already has results
                    // passes through unchanged.
                    if (responseBody.StartsWith("["))
                    {
                        responseBody = "{\"results\": " + responseBody + "}";
                    }
                    // On an object without a results property, Property returns null and the Value
                    // access throws. The caller's lambda catches and logs that exception.
                    JArray jArray = JObject.Parse(responseBody).Property("results").Value.Value<JArray>();

                    result.jArray = jArray;
                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    MessageItem message = new MessageItem("Nessun Reparto importare.", -1, MessageType.Warning);
                    mMessageListOk.Add(message);

                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }
                else
                {
                    MessageItem message = new MessageItem("Reparti - " + response.ReasonPhrase, -1, MessageType.Error);
                    mMessageListErrori.Add(message);

                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.Body = await response.Content.ReadAsStringAsync();
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                }

                return result;
            }
        }

        /// <summary>
        /// Empties the staging table completely before each refill.
        /// </summary>
        protected virtual void Reparti_CancellaMAGRepartiFluida(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("DELETE MAGRepartiFluida ");

            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Inserts one staging row per team. Missing string fields are stored as empty text,
        /// display as 0 or 1, and the remote id and VAT id as integers.
        /// </summary>
        protected virtual void Reparti_ToOndaVision(DataDB db, FluidaResult result)
        {
            StringBuilder sb = new StringBuilder();

            #region Riempimento tabella MAGRepartiFluida dei reparti di Fluida

            foreach (JToken teamFluida in result.jArray)
            {
                int id = teamFluida["id"].Value<int>();
                string name = teamFluida["name"].Value<string>();
                bool display = teamFluida["display"].Value<bool>();
                string sales_type = teamFluida["sales_type"].Value<string>();
                int vat_id = teamFluida["vat_id"].Value<int>();
                string activity_code = teamFluida["activity_code"].Value<string>();

                DataParameters parametri = new DataParameters();

                parametri.Add(new DataParameter("IdFluida", DataType.Int, id));
                parametri.Add(new DataParameter("Name", DataType.String, name ?? string.Empty));
                parametri.Add(new DataParameter("Display", DataType.Int, Convert.ToInt32(display)));
                parametri.Add(new DataParameter("SalesType", DataType.String, sales_type ?? string.Empty));
                parametri.Add(new DataParameter("IdVat", DataType.Int, vat_id));
                parametri.Add(new DataParameter("ActivityCode", DataType.String, activity_code ?? string.Empty));

                sb.Clear();
                sb.Append("INSERT INTO MAGRepartiFluida ");
                sb.Append("(IdFluida,Name,Display,Sales_type,IdVat,activity_code) ");
                sb.Append("VALUES (@IdFluida,@Name,@Display,@SalesType,@IdVat,@ActivityCode) ");

                db.ExecuteCommand(sb.ToString(), parametri);
            }

            #endregion
        }

        /// <summary>
        /// Clears MAGReparti.IdFluida for departments whose remote id no longer appears in
        /// MAGRepartiFluida. The LEFT JOIN leaves RT.IdFluida null for those rows and ISNULL turns
        /// it into 0, so a department linked to 12 with no staging row 12 is reset to 0. On an
        /// empty staging table every linked department is reset.
        /// </summary>
        protected virtual void Reparti_DisassociaIdFluida(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            sb.Clear();
            sb.Append("UPDATE R ");
            sb.Append("SET R.IdFluida = 0 ");
            sb.Append("FROM MAGReparti R ");
            sb.Append("LEFT JOIN MAGRepartiFluida RT ");
            sb.Append("    ON R.IdFluida = RT.IdFluida ");
            sb.Append("WHERE R.IdFluida <> 0 AND ISNULL(RT.IdFluida, 0) = 0 ");

            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Pulls the company's staff contracts, upserts them into FLDContracts, then pairs unpaired
        /// contracts with local operai by name. Personale_GetAll adds the base URL later, so this
        /// uri is the relative template or the override.
        /// </summary>
        protected virtual void Personale_Sincronizza(DataDB db, DateTime lastExecution)
        {
            string uri = string.IsNullOrWhiteSpace(mParametriConnettoreFluida.UriDaConfiguratore) ? URI_PERSONALE : mParametriConnettoreFluida.UriDaConfiguratore;
            FluidaResult result = new FluidaResult();

            var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

            ThreadPoolHelper.QueueUserWorkItem(async () =>
            {
                try
                {
                    result = await Personale_GetAll(db, lastExecution, uri);
                }
                catch (Exception ex)
                {
                    MessageItem message = new MessageItem("Personale - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                    mMessageListErrori.Add(message);
                }
                finally
                {
                    ewh.Set();
                }
            });

            bool ok = ewh.WaitOne();

            // Contracts are stored only when the GET succeeded and the data array parsed.
            if (ok && result.jArray != null)
            {
                Personale_ToOndaVision(db, result);
            }
            IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.UpdateProgressivi);
        }

        /// <summary>
        /// Builds the full URL as base plus the path with the company id filled in: base B/ and
        /// company C1 give B/api/v1/contracts/company/C1. A success body must be an object with a
        /// data array. A 404 gives a notice and other statuses give an error, neither with jArray.
        /// </summary>
        protected virtual async Task<FluidaResult> Personale_GetAll(DataDB db, DateTime lastExecution, string uri)
        {
            FluidaResult result = new FluidaResult();

            string url = mParametriConnettoreFluida.IndirizzoURLFluida + uri.Replace(TAG_COMPANYID, mParametriConnettoreFluida.CompanyIdFluida);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpResponseMessage response = await client.GetAsync(url);
                HttpContent responseContent = response.Content;
                string responseBody = await response.Content.ReadAsStringAsync();

                // Any 2xx status counts as success here, whereas Reparti_GetAll accepts only 200.
                if (response.IsSuccessStatusCode)
                {
                    // Any other body shape throws here, and the caller's lambda logs the
                    // exception.
                    JArray jArray = JObject.Parse(responseBody).Property("data").Value.Value<JArray>();

                    result = new FluidaResult
                    {
                        jArray = jArray,
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = responseBody,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };


                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    MessageItem message = new MessageItem("Nessuno personale da importare.", -1, MessageType.Warning);
                    mMessageListOk.Add(message);

                    result = new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = responseBody,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
                else
                {
                    MessageItem message = new MessageItem("Personale - " + response.ReasonPhrase, -1, MessageType.Error);
                    mMessageListErrori.Add(message);

                    result = new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = responseBody,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }

                return result;
            }
        }

        /// <summary>
        /// Upserts every received contract, then runs the name pairing. One try covers the whole
        /// loop, so the first failing contract stops the rest and the pairing. The error message
        /// names the last contract that deserialised.
        /// </summary>
        protected virtual void Personale_ToOndaVision(DataDB db, FluidaResult result)
        {
            ContractFluida contractFluida = new ContractFluida();
            PersonaleEntity personale = new PersonaleEntity();

            try
            {
                #region Riempimento Tabella Representativa Contratti Fluida

                foreach (JToken contractFluida_Json in result.jArray)
                {
                    string id = contractFluida_Json["id"].Value<string>();

                    // Deserialises the JSON object into ContractFluida, whose fields then feed the
                    // FLDContracts columns.
                    contractFluida = JsonHelper.Deserialize<ContractFluida>(contractFluida_Json.ToString());

                    Personale_IserisciContractFluida(db, contractFluida);
                }

                #endregion

                #region Accoppiamento Fluida - Onda Vision

                // Runs after all upserts, so contracts inserted in this run are already
                // candidates.
                Personale_AccoppiamentoContracts(db);

                #endregion

            }
            catch (Exception ex)
            {
                MessageItem message = new MessageItem("Personale - {0} {1} ({2})", -1, MessageType.Error, contractFluida.firstname, contractFluida.lastname, contractFluida.role, EstroAF.ExceptionHelper.ToString(ex));
                mMessageListErrori.Add(message);
            }
        }

        /// <summary>
        /// Upsert by id: the UPDATE always runs, and the INSERT follows only when the contract is
        /// not yet stored. A new contract gets a zero-row UPDATE and then an INSERT; a known one is
        /// overwritten and skips the INSERT. CodOperaio is not among the columns, so an existing
        /// pairing survives the update.
        /// </summary>
        protected virtual void Personale_IserisciContractFluida(DataDB db, ContractFluida contractFluida)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters parametri = new DataParameters();

            // TestoParametro turns a null field into empty text before it reaches the parameter.
            parametri.Add(new DataParameter("Id", DataType.String, TestoParametro(contractFluida.id)));
            parametri.Add(new DataParameter("Firstname", DataType.String, TestoParametro(contractFluida.firstname)));
            parametri.Add(new DataParameter("Lastname", DataType.String, TestoParametro(contractFluida.lastname)));
            parametri.Add(new DataParameter("MainTeamId", DataType.String, TestoParametro(contractFluida.main_team_id)));
            parametri.Add(new DataParameter("Role", DataType.String, TestoParametro(contractFluida.role)));
            parametri.Add(new DataParameter("JobTitle", DataType.String, TestoParametro(contractFluida.job_title)));
            parametri.Add(new DataParameter("CompanyId", DataType.String, TestoParametro(contractFluida.company_id)));
            // Convert.ToInt32 maps true to 1 and false to 0 for the active column.
            parametri.Add(new DataParameter("Active", DataType.Int, Convert.ToInt32(contractFluida.active)));

            sb.Clear();
            sb.Append("UPDATE FLDContracts ");
            sb.Append("SET firstname = @Firstname, lastname = @Lastname, main_team_id = @MainTeamId, ");
            sb.Append("role = @Role, job_title = @JobTitle, company_id = @CompanyId, active = @Active ");
            sb.Append("WHERE [id] = @Id ");

            db.ExecuteCommand(sb.ToString(), parametri);

            // PersonaleContractPresente creates its own DataDB, so this check does not go through
            // the connection that ran the UPDATE.
            if (!PersonaleContractPresente(contractFluida.id))
            {
                sb.Clear();
                sb.Append("INSERT INTO FLDContracts ");
                sb.Append("(Id, firstname, lastname, main_team_id, role, job_title, company_id, active) ");
                sb.Append("VALUES (@Id, @Firstname, @Lastname, @MainTeamId, ");
                sb.Append("@Role, @JobTitle, @CompanyId, @Active) ");
                db.ExecuteCommand(sb.ToString(), parametri);
            }
        }

        /// <summary>
        /// Pairs contracts without CodOperaio with active operai that have no IdFluida and a valid
        /// inquadramento. A pair is written only when exactly one operaio matches, and then on both
        /// sides: CodOperaio into FLDContracts and the contract id into PRDOperai.IdFluida.
        /// </summary>
        protected virtual void Personale_AccoppiamentoContracts(DataDB db)
        {
            DataTable contractFluidaNoToOnda = new DataTable();

            string query = "SELECT id, firstname, lastname FROM FLDContracts WHERE CodOperaio IS NULL";
            db.ExecuteRead(contractFluidaNoToOnda, query);

            foreach (DataRow row in contractFluidaNoToOnda.Rows)
            {
                // Both names are lowercased, and so is Descrizione below, so the match ignores
                // case but not extra spaces or accents.
                string firstname_c_f = row["firstname"].ToString().ToLower();
                string lastname_c_f = row["lastname"].ToString().ToLower();
                string id = row["id"].ToString();

                List<string> ristretto = new List<string>();

                DataParameters parameters = new DataParameters();
                DataTable personaleNoFluida = new DataTable();
                // Re-read for every contract: an operaio paired in an earlier iteration now has
                // IdFluida and drops out, so it cannot be paired twice. An operaio with several
                // qualifying inquadramento rows appears more than once and so counts as several
                // matches.
                string queryOperai = "SELECT O.CodOperaio, O.Descrizione \r\n" +
                                "                          FROM PRDOperai O \r\n" +
                                "                            INNER JOIN PRDOperaiInquadramento OI \r\n" +
                                "                                ON O.CodOperaio = OI.CodOperaio \r\n" +
                                "                          WHERE O.IdFluida IS NULL AND O.Disattivo = 0 AND ISNULL(OI.FineValidita, '31001231') >= @DataApplicazione ";
                parameters.Add(new DataParameter("DataApplicazione", DataType.Date, EstroAF.UserContext.Current.DataApplicazione));

                db.ExecuteRead(personaleNoFluida, queryOperai, parameters);
                foreach (DataRow rigaOperaio in personaleNoFluida.Rows)
                {
                    string descrizione = rigaOperaio["Descrizione"].ToString().ToLower();
                    string cod_operaio = rigaOperaio["CodOperaio"].ToString();

                    if (Personale_VerificaCorrispondenza(firstname_c_f, lastname_c_f, descrizione) == true)
                    {
                        ristretto.Add(cod_operaio);
                    }
                }

                // Zero or several matches leave the contract unpaired. Its CodOperaio stays null,
                // so the next run tries it again.
                if (ristretto.Count == 1)   //Solo corrispondenza 1-to-1
                {
                    string cod_operaio_primo = ristretto[0];

                    DataParameters parametriAggiornamento = new DataParameters();
                    parametriAggiornamento.Add(new DataParameter("CodOperaio", DataType.String, cod_operaio_primo));
                    parametriAggiornamento.Add(new DataParameter("Id", DataType.String, id));

                    StringBuilder sb = new StringBuilder();
                    sb.Append("UPDATE FLDContracts SET CodOperaio = @CodOperaio WHERE id = @Id");

                    StringBuilder sb2 = new StringBuilder();
                    sb2.Append("UPDATE PRDOperai SET IdFluida = @Id WHERE CodOperaio = @CodOperaio");

                    // Both updates use the same parameter set, CodOperaio and the contract Id.
                    db.ExecuteCommand(sb.ToString(), parametriAggiornamento);
                    db.ExecuteCommand(sb2.ToString(), parametriAggiornamento);
                }
            }
        }

        /// <summary>
        /// Compares a lowercased Descrizione against seven name layouts. With first name ab and
        /// last name cd the accepted forms are ab cd, cd ab, a cd, a. cd, a.cd, cd a. and cd a.
        /// Comparison is exact, so an extra space prevents a match.
        /// </summary>
        protected virtual bool Personale_VerificaCorrispondenza(string firstname, string lastname, string descrizione)
        {
            string desc_1 = string.Empty;
            string desc_2 = string.Empty;
            string desc_3 = string.Empty;
            string desc_4 = string.Empty;
            string desc_5 = string.Empty;
            string desc_6 = string.Empty;
            string desc_7 = string.Empty;

            // If either name is blank every form stays empty, and then only an empty Descrizione
            // matches.
            if (!string.IsNullOrWhiteSpace(firstname) && !string.IsNullOrWhiteSpace(lastname))
            {
                desc_1 = firstname + " " + lastname;
                desc_2 = lastname + " " + firstname;
                // firstname[0] is the first character, which exists because the blank check above
                // rules out an empty string.
                desc_3 = string.Format("{0} {1}", firstname[0], lastname);
                desc_4 = string.Format("{0}. {1}", firstname[0], lastname);
                desc_5 = string.Format("{0}.{1}", firstname[0], lastname);
                desc_6 = string.Format("{0} {1}.", lastname, firstname[0]);
                desc_7 = string.Format("{0} {1}", lastname, firstname[0]);
            }

            if (descrizione == desc_1 || descrizione == desc_2 || descrizione == desc_3 || descrizione == desc_4 || descrizione == desc_5 || descrizione == desc_6 || descrizione == desc_7)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fetches reported activities for every linked operaio on every day from the last run's
        /// date up to today, and imports each response. One GET is made per day and operaio: a last
        /// run three days ago with 10 operai gives 4 days, today included, and 40 requests.
        /// </summary>
        protected virtual void TimeSheet_Sincronizza(DataDB db, DateTime lastExecution)
        {
            List<Personale> personale = GetPersonaleFluida(db);

            List<string> date = GetDateFluida(lastExecution);

            foreach (string date_item in date)
            {
                //Personale per id e Date -> FluidaResult
                foreach (Personale personale_item in personale)
                {
                    // Rebuilt from the template on each pass, so placeholders replaced for one
                    // operaio and day do not carry over to the next.
                    string uri = string.IsNullOrWhiteSpace(mParametriConnettoreFluida.UriDaConfiguratore) ? URI_ATTIVITATIMESHEET : mParametriConnettoreFluida.UriDaConfiguratore;
                    uri = uri.Replace(TAG_DATE, date_item);
                    // The remote contract id stored on PRDOperai, which
                    // Personale_AccoppiamentoContracts writes.
                    uri = uri.Replace(TAG_CONTRACTID, personale_item.IdFluida);
                    FluidaResult result = new FluidaResult();
                    var ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

                    ThreadPoolHelper.QueueUserWorkItem(async () =>
                    {
                        try
                        {
                            // uri is declared inside the loop, so each lambda captures its own
                            // value.
                            result = await TimeSheet_GetAll(db, lastExecution, uri);
                        }
                        catch (Exception ex)
                        {
                            MessageItem message = new MessageItem("TimeSheet - {0}", -1, MessageType.Error, EstroAF.ExceptionHelper.ToString(ex));
                            mMessageListErrori.Add(message);
                        }
                        finally
                        {
                            ewh.Set();
                        }
                    });

                    bool ok = ewh.WaitOne();

                    // A response is imported only when the GET succeeded and carried a data array.
                    if (ok && result.jArray != null)
                    {
                        TimeSheet_ToOndaVision(db, result);
                    }
                }
            }
            // A single flush after all days and operai, so a run's timesheet messages are written
            // together at the end.
            IserisciErroriConnettoreFluida(db, TipoSincronizzazioneConnettoreFluida.Attivita);
        }

        /// <summary>
        /// Loads every operaio with a non-blank IdFluida; these are the contracts whose activities
        /// are requested.
        /// </summary>
        protected virtual List<Personale> GetPersonaleFluida(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT PRDOperai.* \r\n" +
                      "                      FROM PRDOperai \r\n" +
                      "                      WHERE ISNULL(PRDOperai.IdFluida, '') <> '' ");

            return db.ExecuteRead<List<Personale>>(sb.ToString());
        }

        /// <summary>
        /// Returns yyyy-MM-dd strings for each day from the start date through today. The start is
        /// the date part of lastExecution, or the first of the current month when
        /// DBHelper.IsNullDate reports it empty, so a first run on the 15th yields 15 days. A
        /// lastExecution later than now yields an empty list.
        /// </summary>
        protected virtual List<string> GetDateFluida(DateTime lastExecution)
        {
            List<string> result = new List<string>();

            DateTime inizio;
            DateTime oggi = DateTime.Now;

            if (!DBHelper.IsNullDate(lastExecution))
            {
                inizio = lastExecution.Date;
            }
            else
            {
                inizio = new DateTime(oggi.Year, oggi.Month, 1);    //il giorno 1 del mese corrente
            }

            // currentDate starts at midnight while oggi holds the current time, so today is
            // included whenever the start is not in the future.
            for (DateTime currentDate = inizio; currentDate <= oggi; currentDate = currentDate.AddDays(1)) //Scorre tutte le date nell'intervallo scelto
            {
                result.Add(currentDate.ToString("yyyy-MM-dd"));
            }
            return result;
        }

        /// <summary>
        /// Same request and result shape as Personale_GetAll: base plus the path with the company
        /// id filled in, a data array on success, a notice on 404 and an error otherwise.
        /// </summary>
        protected virtual async Task<FluidaResult> TimeSheet_GetAll(DataDB db, DateTime lastExecution, string uri)
        {

            FluidaResult result = new FluidaResult();

            string url = mParametriConnettoreFluida.IndirizzoURLFluida + uri.Replace(TAG_COMPANYID, mParametriConnettoreFluida.CompanyIdFluida);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add(AUTENTICATION_KEY_FLUIDA, mParametriConnettoreFluida.ApiKeyFluida);

                HttpResponseMessage response = await client.GetAsync(url);
                HttpContent responseContent = response.Content;
                string responseBody = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    JArray jArray = JObject.Parse(responseBody).Property("data").Value.Value<JArray>();

                    result = new FluidaResult
                    {
                        jArray = jArray,
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = responseBody,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    MessageItem message = new MessageItem("Nessuna Activity da importare.", -1, MessageType.Warning);
                    mMessageListOk.Add(message);

                    result = new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = responseBody,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }
                else
                {
                    MessageItem message = new MessageItem("Activity - " + response.ReasonPhrase, -1, MessageType.Error);
                    mMessageListErrori.Add(message);

                    result = new FluidaResult
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        Body = responseBody,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                    };
                }

                return result;
            }
        }

        /// <summary>
        /// Imports one day's activities for one contract. Each activity has its operaio, order and
        /// article resolved from remote ids and is skipped if already imported. It needs all four
        /// links and a date, and is then added to that operaio's timesheet for the month, validated
        /// and saved in a transaction.
        /// </summary>
        protected virtual void TimeSheet_ToOndaVision(DataDB db, FluidaResult result)
        {
            ActivityFluida activityFluida = new ActivityFluida();
            TimeSheetEntity timeSheetEntity = new TimeSheetEntity();
            string activity = string.Empty;

            try
            {

                foreach (JToken activity_Json in result.jArray)
                {
                    // Declared outside the loop so the catch below can name the activity that
                    // failed.
                    activity = activity_Json["id"].Value<string>();

                    activityFluida = JsonHelper.Deserialize<ActivityFluida>(activity_Json.ToString());

                    // An empty result from any of these lookups sends the activity to the
                    // missing-links branch below.
                    activityFluida.CodOperaio = GetPersonale(activityFluida.contract_id);
                    activityFluida.CodCommessa = GetCommessa(activityFluida.order_id);
                    activityFluida.TipoAttivitaFluida = mParametriConnettoreFluida.TipoAttivitaFluida;
                    activityFluida.CodLavorazioneInterna = GetCodLavorazioneInterna(activityFluida.activity_type_id);
                    // A date not in yyyy-MM-dd form throws here, and the outer catch then ends
                    // processing of the remaining activities in this response.
                    activityFluida.DataAttivita = StringToDateTime(activityFluida.date);

                    // This diagnostic is added to the error list for every activity, so it is
                    // written to STDConnettoreFluidaErrori as a Warning row.
                    MessageItem test_message = new MessageItem("Activity ({0}) del {1} - DIAGNOSTICA - Ogni attività processata: Personale '{2}' (5), Commessa '{3}' (6), Cat.Lavorazione {4} (7)", -1, MessageType.Warning, activity, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodOperaio, activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activityFluida.contract_id, activityFluida.order_id, activityFluida.activity_type_id);
                    mMessageListErrori.Add(test_message);

                    // Duplicates are detected through the activity id stored as IdFluida on
                    // TSHTimesheetRigheOre, so fetching the same day twice imports each activity
                    // once.
                    if (!AttivitaTimeSheetPresente(activity))
                    {

                        if (!string.IsNullOrWhiteSpace(activityFluida.CodOperaio) && !string.IsNullOrWhiteSpace(activityFluida.CodCommessa) && !string.IsNullOrWhiteSpace(activityFluida.CodLavorazioneInterna) && !DBHelper.IsNullDate(activityFluida.DataAttivita))
                        {
                            /*Crea Nuovo TS*/
                            TimeSheetEngine timeSheetEngine = CreateEngine<TimeSheetEngine>("TimeSheet");

                            // Timesheets are kept one per operaio and month. An id of 0 means none
                            // exists for that month and a new entity is read; otherwise the
                            // existing one is loaded and the line is added to it.
                            int timeSheetEsistente = GetTimeSheetEsistente(GetPersonale(activityFluida.contract_id), activityFluida.DataAttivita);
                            if (timeSheetEsistente == 0) // NON ESISTE TIMESHEET
                            {
                                timeSheetEntity = timeSheetEngine.ExecuteRead<TimeSheetEntity>();
                            }
                            else //SE ESISTE IL TIMESHEET -> PRENDILO
                            {
                                timeSheetEntity = timeSheetEngine.ExecuteRead<TimeSheetEntity>(timeSheetEsistente);
                            }
                            TimeSheetPrepare timeSheetPreapre = CreateDataLayer<TimeSheetPrepare>("TimeSheetPrepare");
                            // creo record in tabella Timesheet riga ore
                            timeSheetPreapre.FillTimeSheetEntity(activityFluida, timeSheetEntity);

                            //Non mostrare all'utente le date applicazioni
                            timeSheetEntity.WarningOff = true;

                            // The check returns the validation messages and sets IsValidated,
                            // which decides between saving and reporting.
                            MessageList messageList = timeSheetEngine.ExecuteCheckEntity();

                            if (timeSheetEntity.IsValidated)
                            {
                                try
                                {
                                    // The transaction covers only this timesheet, so a failure
                                    // rolls back just this activity and the loop moves on to the
                                    // next one.
                                    db.Open();
                                    db.BeginTransaction();
                                    timeSheetEngine.ExecuteUpdate(db);

                                    db.CommitTransaction();

                                    MessageItem messaggio = new MessageItem("E' stato inserito il TimeSheet per '{0}' del {1}", -1, MessageType.Warning, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString());
                                    // The success message also goes to the error list, so imports
                                    // appear in the log table.
                                    mMessageListErrori.Add(messaggio);
                                }
                                catch (Exception ex)
                                {
                                    // Rolls back only while a transaction is open, since the
                                    // failure may come from Open or BeginTransaction before one
                                    // exists.
                                    if (db.IsTranctionActive)
                                    {
                                        db.RollbackTransaction();
                                    }
                                    MessageItem message;
                                    if (mParametriConnettoreFluida.TipoAttivitaFluida == TipoAttivitaFluida.LavorazioniInterne)
                                    {
                                        message = new MessageItem("TimeSheet '{0}' del {1} - Commessa '{2}' Lavorazione '{3}' ({4}) - {5}", -1, MessageType.Error, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activity, EstroAF.ExceptionHelper.ToString(ex));
                                    }
                                    else
                                    {
                                        message = new MessageItem("TimeSheet '{0}' del {1} - Commessa '{2}' Cat.Lavorazione '{3}' ({4}) - {5}", -1, MessageType.Error, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activity, EstroAF.ExceptionHelper.ToString(ex));
                                    }
                                    mMessageListErrori.Add(message);
                                }
                                finally
                                {
                                    db.Close();
                                }
                            }
                            else
                            {
                                // Each validation message is reported with the operaio, date,
                                // order, article and activity id. The article label depends on
                                // TipoAttivitaFluida.
                                foreach (MessageItem item in messageList)
                                {

                                    MessageItem message;
                                    if (mParametriConnettoreFluida.TipoAttivitaFluida == TipoAttivitaFluida.LavorazioniInterne)
                                    {
                                        message = new MessageItem("TimeSheet '{0}' del {1} - Commessa '{2}' Lavorazione '{3}' ({4}) - {5}", -1, MessageType.Error, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activity, item.Text);
                                    }
                                    else
                                    {
                                        message = new MessageItem("TimeSheet '{0}' del {1} - Commessa '{2}' Cat.Lavorazione '{3}' ({4}) - {5}", -1, MessageType.Error, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activity, item.Text);
                                    }
                                    mMessageListErrori.Add(message);
                                }
                                continue;
                            }
                        }
                        else
                        {
                            MessageItem message;
                            if (mParametriConnettoreFluida.TipoAttivitaFluida == TipoAttivitaFluida.LavorazioniInterne)
                            {
                                message = new MessageItem("Activity ({0}) del {1} - Mancano informazioni di collegamento essenziali: Personale '{2}', Commessa '{3}', Lavorazione {4}", -1, MessageType.Error, activity, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodOperaio, activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna);
                            }
                            else
                            {
                                message = new MessageItem("Activity ({0}) del {1} - Mancano informazioni di collegamento essenziali: Personale '{2}', Commessa '{3}', Cat.Lavorazione {4}", -1, MessageType.Error, activity, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodOperaio, activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna);
                            }
                            mMessageListErrori.Add(message);
                            continue;
                        }
                    }
                    else
                    {
                        // An activity that was already imported is only noted, as a Warning in the
                        // error list.
                        MessageItem message = new MessageItem("Activity ({0}) del {1} - DIAGNOSTICA - L'attività risulta già stata importata: Personale '{2}' (5), Commessa '{3}' (6), Cat.Lavorazione {4} (7)", -1, MessageType.Warning, activity, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodOperaio, activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activityFluida.contract_id, activityFluida.order_id, activityFluida.activity_type_id);
                        mMessageListErrori.Add(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure not caught inside the loop, such as a bad date or a lookup error,
                // ends it; the rest of this response is not imported in this call.
                MessageItem message;
                if (mParametriConnettoreFluida.TipoAttivitaFluida == TipoAttivitaFluida.LavorazioniInterne)
                {
                    message = new MessageItem("TimeSheet '{0}' del {1} - Commessa '{2}' Lavorazione '{3}' ({4}) - {5}", -1, MessageType.Error, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activity, EstroAF.ExceptionHelper.ToString(ex));
                }
                else
                {
                    message = new MessageItem("TimeSheet '{0}' del {1} - Commessa '{2}' Cat.Lavorazione '{3}' ({4}) - {5}", -1, MessageType.Error, activityFluida.CodOperaio, activityFluida.DataAttivita.ToShortDateString(), activityFluida.CodCommessa, activityFluida.CodLavorazioneInterna, activity, EstroAF.ExceptionHelper.ToString(ex));
                }
                mMessageListErrori.Add(message);
            }
        }

        /// <summary>
        /// Writes the blocking list and then the error list as rows of the current run, tagged with
        /// the given sync type, the date and the time of day. It then replaces both lists with
        /// empty ones, so the next flush does not write them again.
        /// </summary>
        protected virtual void IserisciErroriConnettoreFluida(DataDB db, TipoSincronizzazioneConnettoreFluida tipoSincronizzazione)
        {
            StringBuilder strCommand = new StringBuilder();

            // In questa tabella memorizzo ogni tipo di Sincronizzazione
            // che eseguo nel momento in cui eseguo tale sincronizzazione
            // mi recupero il massimo IdRiga della tabella e incremento di uno

            int idRigaErrore = GetNewId(db, "STDConnettoreFluidaErrori", "IdRiga", "IdSincronizzazione", mIdSincronizzazione);
            // One timestamp serves the whole flush, so every row of a batch shares the same date
            // and time.
            DateTime dateTimeNow = DateTime.Now;
            TimeSpan timeSpan = dateTimeNow.TimeOfDay;
            // Seconds since midnight: 14:05:09 gives 14*3600 + 5*60 + 9 = 50709.
            int secondiJob = timeSpan.Hours * 3600 + timeSpan.Minutes * 60 + timeSpan.Seconds;

            foreach (MessageItem item in mMessageListErroriBloccanti)
            {
                strCommand.Clear();
                strCommand.Append("INSERT INTO STDConnettoreFluidaErrori ");
                strCommand.Append("(IdSincronizzazione,IdRiga,NrRiga,TipoSincronizzazione,DataEsecuzione,OraEsecuzione,TipoErrore,Errore) ");
                // Values are formatted straight into the SQL text, and single quotes in the
                // message are doubled so it stays a valid literal. IdRiga and NrRiga receive the
                // same number. FormatDateToString writes the date as yyyyMMdd.
                strCommand.Append(string.Format("VALUES ({0},{1},{2},{3},'{4}',{5},'{6}','{7}') ", mIdSincronizzazione, idRigaErrore, idRigaErrore, (int)tipoSincronizzazione, FormatDateToString(dateTimeNow.Date), secondiJob, item.Type, item.Text.Replace("'", "''")));

                db.ExecuteCommand(strCommand.ToString());

                // Numbering continues across both loops, so the error rows follow the blocking
                // rows.
                idRigaErrore++;
            }

            foreach (MessageItem item in mMessageListErrori)
            {
                strCommand.Clear();
                strCommand.Append("INSERT INTO STDConnettoreFluidaErrori ");
                strCommand.Append("(IdSincronizzazione,IdRiga,NrRiga,TipoSincronizzazione,DataEsecuzione,OraEsecuzione,TipoErrore,Errore) ");
                strCommand.Append(string.Format("VALUES ({0},{1},{2},{3},'{4}',{5},'{6}','{7}') ", mIdSincronizzazione, idRigaErrore, idRigaErrore, (int)tipoSincronizzazione, FormatDateToString(dateTimeNow.Date), secondiJob, item.Type, item.Text.Replace("'", "''")));

                db.ExecuteCommand(strCommand.ToString());

                idRigaErrore++;
            }

            // mMessageListOk is not reset here.
            mMessageListErroriBloccanti = new MessageList();
            mMessageListErrori = new MessageList();
        }

        /// <summary>
        /// Returns the highest value of nomeCampo plus one, optionally limited to rows where
        /// nomeCampoPK equals valorePK. The filter applies only when the name is non-blank and the
        /// value is above 0. For example, with IdRiga values 1 to 6 under run 42 the next IdRiga is
        /// 7.
        /// </summary>
        protected virtual int GetNewId(DataDB db, string nomeTabella, string nomeCampo, string nomeCampoPK = null, int valorePK = 0)
        {
            int newId = 0;

            StringBuilder strQuery = new StringBuilder();
            DataTable table = new DataTable();

            strQuery.Clear();
            // Table and column names are concatenated into the SQL, so callers here pass fixed
            // identifiers. ISNULL turns an empty table into 0, which yields 1.
            strQuery.Append("SELECT MaxId = ISNULL(MAX(" + nomeCampo + "),0) FROM " + nomeTabella + " ");
            if (!string.IsNullOrWhiteSpace(nomeCampoPK) && valorePK > 0)
                strQuery.Append(string.Format("WHERE {0} = {1} ", nomeCampoPK, valorePK));

            db.ExecuteRead(table, strQuery.ToString());

            if (table.Rows.Count == 0)
            {
                newId = 1;
            }
            else
            {
                newId = DataTableHelper.GetField<int>(table.Rows[0], "MaxId") + 1;
            }

            if (nomeTabella == "STDIva" && newId == 1)
            {
                newId = 8;
            }

            return newId;
        }

        /// <summary>
        /// Reads the top-level id of a JSON object as a string, so both {"id": 123} and {"id":
        /// "123"} give 123. A body that is not an object, or that lacks id, throws.
        /// </summary>
        protected virtual string EstraiIdFluida(string body)
        {
            string id_fluida;

            JObject jsonProperty = JObject.Parse(body);

            id_fluida = jsonProperty.Property("id").Value.Value<string>();

            return id_fluida;
        }

        /// <summary>
        /// Stores the bound the next run starts from. The UPDATE has no WHERE clause, so it writes
        /// every row of STDParametriAziendaExt.
        /// </summary>
        protected virtual void AggiornaUltimaSincronizzazioneFluida(DataDB db, DateTime lastExecution)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters parametri = new DataParameters();

            parametri.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));

            sb.Clear();
            sb.Append("UPDATE STDParametriAziendaExt ");
            sb.Append("SET UltimaSincronizzazioneFluida = @LastExecution ");

            db.ExecuteCommand(sb.ToString(), parametri);
        }

        /// <summary>
        /// Builds a yyyyMMdd string by zero-padding day and month: day 5 of month 3 gives 03 and 05
        /// after the year. SQL Server reads this unseparated form the same way whatever its
        /// language setting.
        /// </summary>
        private string FormatDateToString(DateTime data)
        {
            string newDay = data.Day.ToString().Length == 2 ? data.Day.ToString() : "0" + data.Day.ToString();
            string newMonth = data.Month.ToString().Length == 2 ? data.Month.ToString() : "0" + data.Month.ToString();

            return data.Year.ToString() + newMonth + newDay;
        }

        /// <summary>
        /// Null becomes empty text; any other value goes through ToString.
        /// </summary>
        private static string TestoParametro(object valore)
        {
            return valore == null ? string.Empty : valore.ToString();
        }

        /// <summary>
        /// Text escaped for use inside a quoted JSON string, without the surrounding quotes.
        /// </summary>
        private static string JsonTesto(string valore)
        {
            // JsonConvert.ToString returns a quoted, escaped JSON string, and Substring drops its
            // first and last characters, the quotes. Input a"b yields "a\"b" and then a\"b. Null
            // is treated as empty and yields empty text.
            string json = JsonConvert.ToString(valore ?? string.Empty);
            return json.Substring(1, json.Length - 2);
        }

        /// <summary>
        /// True when FLDContracts already has a row with this id. A null id is searched as empty
        /// text, through a separate DataDB.
        /// </summary>
        protected virtual bool PersonaleContractPresente(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            string contractid = string.Empty;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT id = ISNULL(id,'') FROM FLDContracts WHERE id = @IdFluida ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                contractid = DataTableHelper.GetField<string>(table.Rows[0], "id");
            }

            return !string.IsNullOrWhiteSpace(contractid);
        }

        /// <summary>
        /// Returns the CodOperaio whose IdFluida equals the contract id and whose PRDOperaiElenco
        /// row has InquadramentoEsistente set, or empty text when there is none. With several rows,
        /// the first one returned wins.
        /// </summary>
        protected virtual string GetPersonale(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            string codOperaio = string.Empty;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT CodOperaio = ISNULL(O.CodOperaio,'') FROM PRDOperai O ");
            sb.Append("INNER JOIN PRDOperaiElenco OE ON O.CodOperaio = OE.CodOperaio ");
            sb.Append("WHERE O.IdFluida = @IdFluida AND OE.InquadramentoEsistente = 1 ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                codOperaio = DataTableHelper.GetField<string>(table.Rows[0], "CodOperaio");
            }

            return codOperaio;
        }

        /// <summary>
        /// Maps a remote order id back to CodCommessa, or to empty text when no order carries it.
        /// </summary>
        protected virtual string GetCommessa(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            string codCommessa = string.Empty;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT CodCommessa = ISNULL(CodCommessa,'') FROM ANACommesse WHERE IdFluida = @IdFluida ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                codCommessa = DataTableHelper.GetField<string>(table.Rows[0], "CodCommessa");
            }

            return codCommessa;
        }

        /// <summary>
        /// Maps a remote activity type id back to CodArt. It applies the same TipoArticolo rule as
        /// LavorazioniInterne_Sincronizza, so the id is looked up among the kind of article that
        /// was pushed.
        /// </summary>
        protected virtual string GetCodLavorazioneInterna(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            string codLavorazioneInterna = string.Empty;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT CodArt = ISNULL(CodArt,'') FROM MAGAnagraficaArticoli ");
            if (mParametriConnettoreFluida.TipoAttivitaFluida == TipoAttivitaFluida.LavorazioniInterne)
            {
                sb.Append("WHERE TipoArticolo = 4 ");
            }
            else
            {
                sb.Append("WHERE TipoArticolo = 5 ");
            }
            sb.Append("AND IdFluida = @IdFluida ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                codLavorazioneInterna = DataTableHelper.GetField<string>(table.Rows[0], "CodArt");
            }

            return codLavorazioneInterna;
        }

        /// <summary>
        /// True when an operaio carries this remote id and has a non-blank CodOperaio.
        /// </summary>
        protected virtual bool PersonalePresente(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            string codOperaio = string.Empty;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT CodOperaio = ISNULL(CodOperaio,'') FROM PRDOperai WHERE IdFluida = @IdFluida ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                codOperaio = DataTableHelper.GetField<string>(table.Rows[0], "CodOperaio");
            }

            return !string.IsNullOrWhiteSpace(codOperaio);
        }

        protected virtual bool TimeSheetContractPresente(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            string codOperaio = string.Empty;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT CodOperaio = ISNULL(id,'') FROM FLDContracts WHERE id = @IdFluida ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                codOperaio = DataTableHelper.GetField<string>(table.Rows[0], "id");
            }

            return !string.IsNullOrWhiteSpace(codOperaio);
        }

        /// <summary>
        /// True when a timesheet hour line carries this activity id with a non-zero IdTimesheet.
        /// </summary>
        protected virtual bool AttivitaTimeSheetPresente(string idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            int idTimesheet = 0;

            parameters.Add(new DataParameter("IdFluida", DataType.String, idFluida ?? string.Empty));

            sb.Clear();
            sb.Append("SELECT IdTimesheet = ISNULL(IdTimesheet, 0) FROM TSHTimesheetRigheOre WHERE IdFluida = @IdFluida ");

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                idTimesheet = DataTableHelper.GetField<int>(table.Rows[0], "IdTimesheet");
            }

            return idTimesheet != 0;
        }

        /// <summary>
        /// Finds the operaio's timesheet header for the activity's year and month, or returns 0
        /// when there is none. Year and month go into the SQL as integers.
        /// </summary>
        protected virtual int GetTimeSheetEsistente(string codOperaio, DateTime dataActivity)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            int idTimesheet = 0;

            parameters.Add(new DataParameter("CodOperaio", DataType.String, codOperaio ?? string.Empty));

            sb.Clear();
            sb.Append(string.Format("SELECT IdTimesheet = ISNULL(IdTimesheet, 0) FROM TSHTimesheetTeste WHERE CodOperaio = @CodOperaio AND Anno = {0} AND Mese = {1} ", dataActivity.Year, dataActivity.Month));

            db.ExecuteRead(table, sb.ToString(), parameters);

            if (table.Rows.Count != 0)
            {
                idTimesheet = DataTableHelper.GetField<int>(table.Rows[0], "IdTimesheet");
            }

            return idTimesheet;
        }

        /// <summary>
        /// Parses exactly yyyy-MM-dd with the invariant culture; any other form throws
        /// ArgumentException.
        /// </summary>
        public DateTime StringToDateTime(string dateString)
        {
            DateTime parsedDate;
            if (DateTime.TryParseExact(dateString, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDate))
            {
                return parsedDate;
            }
            else
            {
                throw new ArgumentException("La stringa non è in un formato valido di data (yyyy-mm-dd).");
            }
        }

        /// <summary>
        /// True when a customer carries this integer remote id with a non-zero IdAnagrafica. The id
        /// is formatted into the SQL.
        /// </summary>
        protected virtual bool GetClientePresente(int idFluida)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            int idAnagrafica = 0;

            sb.Clear();
            sb.Append(string.Format("SELECT IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagraficaClienti WHERE IdFluida = {0} ", idFluida));

            db.ExecuteRead(table, sb.ToString());

            if (table.Rows.Count != 0)
            {
                idAnagrafica = DataTableHelper.GetField<int>(table.Rows[0], "IdAnagrafica");
            }

            return idAnagrafica != 0;
        }

        /// <summary>
        /// Finds a customer id: first by remote id, then among still-valid anagrafiche by both VAT
        /// number and fiscal code, or by whichever of the two is given. TOP 1 with ORDER BY picks
        /// the lowest IdAnagrafica, and 0 means no match.
        /// </summary>
        protected virtual int GetIdAnagraficaCliente(int idFluida, string partitaIva, string codiceFiscale)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("PartitaIva", DataType.String, partitaIva ?? string.Empty));
            parameters.Add(new DataParameter("CodiceFiscale", DataType.String, codiceFiscale ?? string.Empty));
            int idAnagrafica = 0;

            sb.Clear();
            sb.Append(string.Format("SELECT IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagraficaClienti WHERE IdFluida = {0} ", idFluida));

            db.ExecuteRead(table, sb.ToString());

            if (table.Rows.Count != 0)
            {
                idAnagrafica = DataTableHelper.GetField<int>(table.Rows[0], "IdAnagrafica");
            }
            else
            {
                // This branch needs both codes. The else branch runs with at most one of them
                // non-blank, so at most one of its two lookups applies.
                if (!string.IsNullOrWhiteSpace(partitaIva) && !string.IsNullOrWhiteSpace(codiceFiscale))
                {
                    sb.Clear();
                    sb.Append("SELECT TOP 1 IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagrafiche WHERE ISNULL(FineValidita, '31001231') >= @DataApplicazione AND PartitaIva = @PartitaIva AND CodiceFiscale = @CodiceFiscale ORDER BY IdAnagrafica ");

                    db.ExecuteRead(table, sb.ToString(), parameters);

                    if (table.Rows.Count != 0)
                    {
                        idAnagrafica = DataTableHelper.GetField<int>(table.Rows[0], "IdAnagrafica");
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(partitaIva))
                    {
                        sb.Clear();
                        sb.Append("SELECT TOP 1 IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagrafiche WHERE ISNULL(FineValidita, '31001231') >= @DataApplicazione AND PartitaIva = @PartitaIva ORDER BY IdAnagrafica ");
                        db.ExecuteRead(table, sb.ToString(), parameters);

                        if (table.Rows.Count != 0)
                        {
                            idAnagrafica = DataTableHelper.GetField<int>(table.Rows[0], "IdAnagrafica");
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(codiceFiscale))
                    {
                        sb.Clear();
                        sb.Append("SELECT TOP 1 IdAnagrafica = ISNULL(IdAnagrafica,0) FROM STDAnagrafiche WHERE ISNULL(FineValidita, '31001231') >= @DataApplicazione AND CodiceFiscale = @CodiceFiscale ORDER BY IdAnagrafica ");
                        db.ExecuteRead(table, sb.ToString(), parameters);

                        if (table.Rows.Count != 0)
                        {
                            idAnagrafica = DataTableHelper.GetField<int>(table.Rows[0], "IdAnagrafica");
                        }
                    }
                }
            }

            return idAnagrafica;
        }

        /// <summary>
        /// Formats with the Italian culture: a comma as decimal separator and no grouping. Decimals
        /// are shown only up to the number of # signs in the pattern, with trailing zeros dropped,
        /// so 1234.50 gives 1234,5.
        /// </summary>
        protected virtual string DecimalToString(decimal value)
        {
            var italianCulture = new System.Globalization.CultureInfo("it-IT");

            return value.ToString("0.###############################", italianCulture);
        }

        #endregion
    }
}
