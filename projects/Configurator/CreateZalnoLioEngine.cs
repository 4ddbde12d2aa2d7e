/*
 * Backs a modal that creates a demo company database by downloading and restoring it, with clients
 * polling for progress by ticket. "CreateDBSource" opens a log event, queues SafeCreateDBSource on
 * the thread pool and returns the event ticket at once. "ReadFeedback" and "GetFeedbackLog" open a
 * fresh UpdateStructureLog for the same DBSource and read the entries or the whole log file for
 * the ticket the client sends in Entity.Ticket. SafeCreateDBSource fills and checks a DBSources
 * card, saves it, then drives the "DownloadAndRestoreZalnolio" modal until it reports that it has
 * ended, and closes the log event with the outcome.
 */
using Pellarex.Configurator.Log;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Configurator
{
    /// <summary>
    /// Engine per la modale di creazione Zalnolio
    /// </summary>
    public class CreateZalnoLioEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName"></param>
        private CreateZalnoLioEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Entità del businessobject
        /// </summary>
        private CreateZalnoLioEntity Entity { get { return mEntity as CreateZalnoLioEntity; } }

        /// <summary>
        /// Action
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();

            // A log bound to the entity's DBSource is built for every action. Unknown action names
            // fall through the switch and return an empty result.
            var log = new UpdateStructureLog(Entity.DBSource);

            switch (actionName)
            {
                case "CreateDBSource":
                    // The ticket identifies this run's log. Later ReadFeedback and GetFeedbackLog
                    // calls pass it back through Entity.Ticket.
                    var ticket = log.StartEvent(null) as string;
                    // The creation runs on a pool thread, so this request returns immediately with
                    // only the ticket. The worker shares this log instance and must catch its own
                    // exceptions, because no caller is waiting on it.
                    ThreadPoolHelper.QueueUserWorkItem(_ => SafeCreateDBSource(log), null);
                    result.Data.Add("Ticket", ticket);
                    break;
                case "ReadFeedback":
                    // The read actions use a new log instance. Progress written by the worker is
                    // reached through the ticket, not through the instance that started the event.
                    log = new UpdateStructureLog(Entity.DBSource);
                    var logItems = log.ReadFeedback(Entity.Ticket);
                    result.Data.Add("LogItems", logItems);
                    break;
                case "GetFeedbackLog":
                    log = new UpdateStructureLog(Entity.DBSource);
                    var content = log.ReadLogFile(Entity.Ticket);
                    // The log text is returned as UTF-8 bytes under "FeedbackLog", so the client
                    // receives file content rather than a string.
                    var bytes = Encoding.UTF8.GetBytes(content);
                    result.Data.Add("FeedbackLog", bytes);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Operazione creazione azienda
        /// </summary>
        /// <param name="log"></param>
        private void SafeCreateDBSource(UpdateStructureLog log)
        {
            try
            {
                log.Info("Avvio procedura creazione azienda " + Entity.DBSource + "...");
                // A new DBSources card is read and filled in. The database password is decrypted
                // from the current user's stored connection info.
                var dbSourceBusObj = EngineFactory.CreateCardEngine("DBSources", null);
                var dbSourceEntity = (DBSourcesEntity)dbSourceBusObj.ExecuteRead();
                dbSourceEntity.DBSource = Entity.DBSource;
                dbSourceEntity.Description = "Dimostrativo";
                dbSourceEntity.Database = Entity.Database;
                dbSourceEntity.Password = Base64Helper.Decrypt(UserContext.Current.DatabaseInfo.Password);
                dbSourceEntity.SkipUpdateToLatestFix = true;

                log.Info("Verifica dati di creazione azienda " + Entity.DBSource + "...");
                // The card is checked before anything is saved. Only an empty message list lets
                // the save and the restore go ahead; otherwise the check messages become the
                // outcome.
                var checkEntity = dbSourceBusObj.ExecuteCheckEntity();
                var result = false;
                var errorOccurred = false;
                if (checkEntity.IsEmpty)
                {
                    log.Info("Ripristino azienda " + Entity.DBSource + " dal cloud. L'operazione può richiedere diverso tempo, attendere...");
                    // Saving the card comes first. If the save returns messages, the restore is
                    // skipped and those messages decide the outcome.
                    var rs = dbSourceBusObj.ExecuteUpdate();
                    if (!rs.HasMessages)
                    {
                        log.Info("L'operazione è ancora in corso, si prega di attendere...");
                        // The restore modal receives the server, database and user of the card
                        // just saved, with DownloadZalnolio set to true.
                        var engine = EngineFactory.CreateModal("DownloadAndRestoreZalnolio", null);
                        var entity = (RestoreZalnolioEntity)engine.ExecuteRead(null);
                        entity.DBSource = dbSourceEntity.DBSource;
                        entity.Server = dbSourceEntity.Server;
                        entity.Database = dbSourceEntity.Database;
                        entity.UserName = dbSourceEntity.User;
                        entity.Password = Base64Helper.Decrypt(UserContext.Current.DatabaseInfo.Password);
                        entity.DownloadZalnolio = true;
                        rs = engine.ExecuteAction("Execute");
                        if (!rs.HasMessages)
                        {
                            // "Execute" returns the RestoreZalnolioTable value. It is stored on
                            // the entity before polling starts, so that the following CheckStatus
                            // calls run against it.
                            entity.RestoreZalnolioTable = rs.Data.Get<string>("RestoreZalnolioTable");
                            var timer = Stopwatch.StartNew();
                            // The loop ends only when CheckStatus reports OperationEnded or
                            // ErrorOccurred. An exception thrown inside it goes to the catch
                            // below.
                            while (true)
                            {
                                // Each status check waits 30 seconds, so the two-minute reminder
                                // below is written after roughly four or five checks.
                                Thread.Sleep(30000);
                                rs = engine.ExecuteAction("CheckStatus");
                                if (rs.Data.Get<bool>("OperationEnded") || rs.Data.Get<bool>("ErrorOccurred"))
                                {
                                    log.Info(rs.Data.Get<string>("LogContent"));
                                    errorOccurred = rs.Data.Get<bool>("ErrorOccurred");
                                    break;
                                }

                                // Restarting the timer means the "still running" message is
                                // repeated about every two minutes rather than on every check.
                                if (timer.Elapsed > TimeSpan.FromMinutes(2))
                                {
                                    log.Info("L'operazione è ancora in corso, si prega di attendere...");
                                    timer.Restart();
                                }
                            }
                        }
                    }
                    // From here the outcome rests on the messages of the last result
                    // received and on the reported error flag.
                    checkEntity = rs.MessageList;
                }

                // Whatever messages remain, from the check, the save or the last restore result,
                // are copied into the log as plain info lines.
                foreach (var message in checkEntity)
                {
                    log.Info(message.Text);
                }

                // Success means the final message list is empty and no error was reported.
                result = checkEntity.IsEmpty && !errorOccurred;
                // Uses the Info overload with format arguments, so {0} is replaced by the company
                // code.
                log.Info("Creazione azienda {0} terminata", Entity.DBSource);
                // Both the completion flag and the end of the log event receive the same result,
                // so pollers see the run as finished.
                log.OperationCompleted(result);
                log.EndEvent(result);

            }
            catch (Exception ex)
            {
                // Any exception ends the run as failed, after logging a generic line followed by
                // the full exception text.
                log.Error("Errore generico");
                log.Error(ExceptionHelper.ToString(ex));
                log.OperationCompleted(false);
                log.EndEvent(false);
            }
        }

        /// <summary>
        /// Read
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base class creates the entity. Feedbacks starts empty and is filled only from
            // the log entries that are read later.
            var entity = base.Read(param) as CreateZalnoLioEntity;
            entity.Feedbacks = new ObservableList<UpdateStructureLogItemEntity>();
            // A new card defaults both the company code and the database name to ZalnoLio.
            entity.DBSource = "ZalnoLio";
            entity.Database = "ZalnoLio";

            return entity;
        }
    }
}
