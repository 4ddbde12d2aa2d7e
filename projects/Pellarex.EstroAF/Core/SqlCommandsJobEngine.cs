/*
 * Runs scheduled SQL commands against the DB sources configured for each tenant and reschedules
 * them. For each active, licensed tenant it logs in as the job user, loads the commands and reads
 * each command's saved status. When the scheduled time has passed, it runs the command once per DB
 * source listed in the command's security entries. A failure on one source is logged, notified and
 * mailed internally, and the status then moves to its next run and is saved. Problems come back as
 * warnings in the MessageList rather than as exceptions.
 */
using Pellarex.EstroAF.Engines.Jobs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    public class SqlCommandsJobEngine : SchedulerCommonEngine
    {
        public override MessageList Run()
        {
            var messageList = new MessageList();
            try
            {
                // One timestamp is shared by every due check and LastCheck value of the pass.
                DateTime now = DateTime.UtcNow.ToIt();
                CoreEngine engine = new CoreEngine();
                foreach (TenantDeploymentEntity tenant in AppConfig.GetAllActiveTenants())
                {
                    try
                    {
                        // Tenant 1 always runs, while other tenants need the SCHPROCESSI module. A
                        // failing check only skips that tenant.
                        if(tenant.IDTenant>1 && !tenant.HasModule("SCHPROCESSI"))
                            continue; //Se il tenant non ha la licenza per i processi
                    }
                    catch(Exception exLic)
                    {
                        AppConfig.SaveServerError("SqlCommandsJobEngine", "Run/Licenza", exLic);
                        continue;
                    }


                    List<SqlCommandConfig> sqlCommands;
                    try
                    {
                        // The job login comes before GetSqlCommands. A context flagged
                        // InvalidLicense skips the tenant without a warning, whereas an exception
                        // adds one.
                        UserContext entity = engine.ConfiguratorLogin(tenant.IDTenant, ContextProviderJob.JOB_USER, ContextProviderJob.JOB_CRYPTED_PWD, "AppConfig");
                        if (entity.ExistData("InvalidLicense"))
                            continue;

                        sqlCommands = AppConfig.GetSqlCommands(true);
                    }
                    catch (Exception ex)
                    {
                        messageList.Add(new MessageItem("Recupero Elenco dei SqlCommands per il Tenant {0}: {1}", -1, MessageType.Warning, tenant.IDTenant.ToString(), ExceptionHelper.ToString(ex)));
                        AppConfig.SaveServerError("SqlCommandsJobEngine", string.Concat("Run[", tenant.IDTenant.ToString(), "]"), ex);
                        continue;
                    }

                    foreach (SqlCommandConfig scheduledSqlcommand in sqlCommands)
                    {
                        // The status is read outside the command's try, so a failure here ends the
                        // whole pass through the outer catch. A command with no saved status is
                        // skipped entirely, and no status is created for it.
                        SqlCommandStatusConfig sqlCommandStatus = AppConfig.GetSqlCommandStatus(tenant.IDTenant, scheduledSqlcommand.CommandName);
                        try
                        {
                            if (sqlCommandStatus != null)
                            {
                                // The first run time is today's date plus StartTime seconds. For
                                // example, StartTime 7200 gives 02:00, so at 01:30 the command is
                                // not due yet. Because the continue below comes before the save,
                                // this computed time is not stored and is worked out again on each
                                // pass.
                                if (sqlCommandStatus.ScheduledRun == DBHelper.NullDateValue)
                                    sqlCommandStatus.ScheduledRun = now.Date.AddSeconds(scheduledSqlcommand.StartTime);

                                //Se la data pianificata è minore della data attuale
                                if (DateTime.Compare(sqlCommandStatus.ScheduledRun, now) >= 0)
                                    continue;

                                // Each security entry contributes one DB source, and the same Sql
                                // runs once on each. A failure on one source does not stop the
                                // others.
                                foreach (string sqlCommands1 in from security in scheduledSqlcommand.Security select security.DBSource)
                                {
                                    try
                                    {
                                        using (DataDB appDb = DataDBFactory.DBCreate(AppConfig.GetDBSource(sqlCommands1, sqlCommandStatus.IDTenant)))
                                        {
                                            // The command text is executed as written, with no
                                            // parameters.
                                            appDb.ExecuteCommand(scheduledSqlcommand.Sql);
                                        }
                                    }
                                    catch (Exception exEsecuzione)
                                    {
                                        // The tenant id is appended for every tenant other than 1,
                                        // for example "'DB1' - Tenant 3".
                                        string aziendaExMessage = "'" + sqlCommands1 + "'";
                                        if (sqlCommandStatus.IDTenant != 1)
                                            aziendaExMessage += " - Tenant " + sqlCommandStatus.IDTenant;

                                        messageList.Add(new MessageItem("Esecuzione SqlCommand '{0}' - Azienda {1}: {2}", -1, MessageType.Warning, sqlCommandStatus.CommandName, aziendaExMessage, ExceptionHelper.ToString(exEsecuzione)));
                                        AppConfig.SaveServerError("SqlCommandsJobEngine", string.Concat("Run[", sqlCommandStatus.IDTenant.ToString(), ",", sqlCommandStatus.CommandName, "]"), exEsecuzione);
                                        // Errors while notifying or mailing are discarded so that
                                        // the remaining sources still run.
                                        try
                                        {
                                            AppConfig.InsertNotification(NotificationCategory.Application, new TextItem("Comando SQL '{0}' fallito", -1, sqlCommandStatus.CommandName), exEsecuzione);
                                            //Se comando fallito, invia notifica interna
                                            SendSystemErrorMail(tenant.IDTenant, new TextItem("Servizio Comandi SQL: comando database (SQL) fallito per Azienda {0}", -1, sqlCommands1),
                                                GetSystemMailBody(sqlCommandStatus.CommandName, tenant.IDTenant, sqlCommands1, exEsecuzione));
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }

                                // The command is rescheduled after all sources, even if each one
                                // failed, using GetNextExecutionTime with FrequencyHour cast to
                                // int. An Added status stays Added so that the save inserts it.
                                sqlCommandStatus.LastCheck = now;
                                sqlCommandStatus.ScheduledRun = GetNextExecutionTime(now, (int)scheduledSqlcommand.FrequencyHour);
                                if (sqlCommandStatus.State != EntityState.Added)
                                    sqlCommandStatus.State = EntityState.Modified;

                                AppConfig.SetSqlCommandStatus(sqlCommandStatus);
                            }
                        }
                        catch (Exception exCommand)
                        {
                            // Reached by failures in scheduling or saving the status rather than
                            // in execution. The new schedule is not saved, so the command stays
                            // due. The mail body gets an empty dbSource and therefore the text
                            // without a company.
                            messageList.Add(new MessageItem("Esecuzione  SqlCommand '{0}': {1}", -1, MessageType.Warning, sqlCommandStatus.CommandName, ExceptionHelper.ToString(exCommand)));
                            AppConfig.SaveServerError("SqlCommandsJobEngine", string.Concat("Run[", sqlCommandStatus.IDTenant.ToString(), ",", sqlCommandStatus.CommandName, "]"), exCommand);
                            try
                            {
                                AppConfig.InsertNotification(NotificationCategory.Application, new TextItem("Comando SQL '{0}' fallito", -1, sqlCommandStatus.CommandName), exCommand);
                                //Se comando fallito, invia notifica interna
                                SendSystemErrorMail(tenant.IDTenant, new TextItem("Servizio Comandi SQL: comando database (SQL) {0} non è stato eseguito a causa di unu errore", -1, sqlCommandStatus.CommandName), GetSystemMailBody(sqlCommandStatus.CommandName, tenant.IDTenant, "", exCommand));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Ends the whole pass. Only the server log, an application notification and a
                // warning are produced here, and no internal mail is sent.
                AppConfig.SaveServerError("SqlCommandsJobEngine", "Run", ex);
                AppConfig.InsertNotification(NotificationCategory.Application, new TextItem("Il servizio di schedulazione dei comandi SQL è andato in errore", -1), ex);
                messageList.Add(new MessageItem("Esecuzione fallita, consultare il log su server per i dettagli dell'errore", -1, MessageType.Warning));
            }

            return messageList;
        }

        protected override string GetSystemMailBody(string objectName, int idTenant, string dbSource, Exception ex)
        {
            var sb = new StringBuilder();
            // Chooses one of three texts: a generic one when objectName is empty, one naming the
            // command and company when dbSource is set, and one naming only the command otherwise.
            // The exception text follows inside a pre block.
            if (string.IsNullOrEmpty(objectName))
                sb.AppendLine("Servizio Comandi SQL è andato in errore.<br/><br/>");
            else if (!string.IsNullOrEmpty(dbSource))
                sb.AppendLine(string.Format("L'esecuzione del Servizio Comandi SQL per il comando '{0}' è andato in errore per l'azienda {1}.<br/><br/>", objectName, dbSource));
            else
                sb.AppendLine(string.Format("L'esecuzione del Servizio Comandi SQL per il comando '{0}' è andato in errore <br/><br/>", objectName));

            sb.AppendLine(string.Format("<pre>{0}</pre>", ExceptionHelper.ToString(ex)));
            return sb.ToString();
        }
    }
}
