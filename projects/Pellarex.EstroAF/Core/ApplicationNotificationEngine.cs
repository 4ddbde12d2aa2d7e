/*
 * Runs due SQL-based notifications for every active tenant and records when each one should run
 * next. Run walks the tenants, logs in as the job user, and loads the enabled notification configs
 * and their saved statuses. For each due notification it runs the condition query once per
 * configured DB source. When the condition returns rows, CreateNotificationMessage fills the
 * template from a detail query, and SaveNotificationForUser and SendMailIfAny deliver it. A
 * failure on one source is logged and mailed internally without stopping the others, and the
 * status is rescheduled and saved only after every source has been tried.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using Pellarex.EstroAF.Engines.Jobs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Core
{
    public class ApplicationNotificationEngine : SchedulerCommonEngine
    {
        /// <summary>
        /// Returns the warnings gathered during the pass. Errors are collected into the MessageList
        /// rather than thrown, so the caller sees them only there.
        /// </summary>
        public override MessageList Run()
        {
            var messageList = new MessageList();
            try
            {
                // One timestamp is taken for the whole pass, so every due check and every
                // LastCheck value of that pass agree.
                DateTime now =  DateTime.UtcNow.ToIt();
                CoreEngine engine = new CoreEngine();

                foreach(TenantDeploymentEntity activeTenant in AppConfig.GetAllActiveTenants())
                {
                    try
                    {
                        // Tenant 1 is always processed, while other tenants need the SCHPROCESSI
                        // module. A failing license check is logged and skips only that tenant.
                        if(activeTenant.IDTenant>1 && !activeTenant.HasModule("SCHPROCESSI"))
                            continue; //Se il tenant non ha la licenza per i processi
                    }
                    catch(Exception exLic)
                    {
                        AppConfig.SaveServerError("ApplicationNotificationEngine", "Run/Licenza", exLic);
                        continue;
                    }

                    List<ApplicationNotificationConfig> notifications = null;
                    try
                    {
                        // The job user logs in for this tenant before GetNotifications, which
                        // takes no tenant id. A context flagged InvalidLicense skips the tenant
                        // without adding a warning, while an exception here does add one.
                        UserContext entity = engine.ConfiguratorLogin(activeTenant.IDTenant, ContextProviderJob.JOB_USER, ContextProviderJob.JOB_CRYPTED_PWD, "AppConfig");
                        if(entity.ExistData("InvalidLicense"))
                            continue;

                        notifications = AppConfig.GetNotifications();
                    }
                    catch (Exception exNot)
                    {
                        exNot.AddDebugData(string.Format("SchedulerDataLayer.GetNotifications fallita per IDTenant {0}", activeTenant.IDTenant));
                        AppConfig.SaveServerError("ApplicationNotificationEngine", "Run", exNot);
                        messageList.Add(new MessageItem("Fallito recupero elenco notifiche per IDTenant {0}", -1, MessageType.Warning, activeTenant.IDTenant.ToString()));
                        continue;
                    }

                    List<ApplicationNotificationStatus> statuss = null;
                    try
                    {
                        // Statuses are read once per tenant. A failure skips the tenant and,
                        // unlike a config failure, adds no warning to the result.
                        statuss= AppConfig.GetApplicationNotificationStatus(activeTenant.IDTenant);
                    }
                    catch (Exception exNotStatus)
                    {
                        exNotStatus.AddDebugData(string.Format("AppConfig.GetApplicationNotificationStatus fallita per IDTenant {0}", activeTenant.IDTenant));
                        AppConfig.SaveServerError("ApplicationNotificationEngine", "Run", exNotStatus);
                        continue;
                    }

                    // Disabled notifications are filtered out here, so they are neither run nor
                    // rescheduled.
                    foreach (ApplicationNotificationConfig notification in from n in notifications where n.Enabled select n)
                    {
                        // A notification with no saved status gets a new one marked Added, with
                        // null dates. It reaches the database only when the notification actually
                        // runs, because the save below sits inside the due branch.
                        ApplicationNotificationStatus notificationStatus = statuss.Find(status => status.IDTenant == activeTenant.IDTenant && status.Name == notification.Name);
                        if (notificationStatus == null)
                        {
                            notificationStatus = new ApplicationNotificationStatus();
                            notificationStatus.IDTenant = activeTenant.IDTenant;
                            notificationStatus.Name = notification.Name;
                            notificationStatus.LastCheck = DBHelper.NullDateValue;
                            notificationStatus.ScheduledRun = DBHelper.NullDateValue;
                            notificationStatus.State = EntityState.Added;
                        }

                        // The first run time is today's date from now plus StartTime seconds. For
                        // example, StartTime 3600 gives 01:00 today, so at 09:00 the notification
                        // is already due and runs in this pass.
                        if (notificationStatus.ScheduledRun == DBHelper.NullDateValue)
                            notificationStatus.ScheduledRun = now.Date.AddSeconds(notification.StartTime);

                        //Se la data pianificata è minore della data attuale
                        if (DateTime.Compare(notificationStatus.ScheduledRun, now) < 0)
                        {
                            // Each security entry names a DB source, and the condition, message
                            // and delivery are repeated for each one. A notification with two
                            // sources can therefore produce two user notifications and two mail
                            // batches.
                            foreach(ApplicationNotificationSecurityConfig securityConfig in notification.Security)
                            {
                                try
                                {
                                    //Apre la connessione al database
                                    using(DataDB appDb = DataDBFactory.DBCreate(AppConfig.GetDBSource(securityConfig.DBSource, activeTenant.IDTenant)))
                                    {
                                        // Nothing is delivered unless the condition query returns
                                        // at least one row. Its first row also supplies the
                                        // parameters of the detail query.
                                        DataTable conditionDt = ExecuteConditionSql(appDb, notification);
                                        if (conditionDt.Rows.Count > 0)
                                        {
                                            string message = CreateNotificationMessage(appDb, notification, conditionDt);
                                            //Salva la notifica per l'utente, ove indicato
                                            SaveNotificationForUser(activeTenant.IDTenant, notification, message);
                                            //Invia notifica via mail, ove indicato
                                            SendMailIfAny(message, activeTenant.IDTenant, securityConfig, notification);
                                        }
                                    }
                                }
                                catch (Exception exEsecuzione)
                                {
                                    // The label is the quoted DB source, followed by the tenant id
                                    // for tenants above 1, for example "'DB1' - Tenant 3".
                                    string aziendaExMessage = "'" + securityConfig.DBSource + "'";
                                    if (activeTenant.IDTenant > 1)
                                        aziendaExMessage += " - Tenant " + activeTenant.IDTenant;

                                    messageList.Add(new MessageItem("Esecuzione Notifica '{0}' - Azienda {1}: {2}", -1, MessageType.Warning, notification.Name, aziendaExMessage, ExceptionHelper.ToString(exEsecuzione)));
                                    AppConfig.SaveServerError("ApplicationNotificationEngine", string.Concat("Run[", activeTenant.IDTenant.ToString(), ",", notification.Name, "]"), exEsecuzione);
                                    // Reporting the failure is guarded as well, so a failing
                                    // notification insert or system mail is only logged and the
                                    // loop moves on to the next source.
                                    try
                                    {
                                        AppConfig.InsertNotification(NotificationCategory.Application, new TextItem("Notifica '{0}' fallita", -1, notification.Name), exEsecuzione);
                                        //Se notifica fallita, invia notifica interna
                                        SendSystemErrorMail(activeTenant.IDTenant, new TextItem("Servizio Notifiche SQL: Notifica fallita per Azienda {0}", -1, securityConfig.DBSource),
                                            GetSystemMailBody(notification.Name, activeTenant.IDTenant, securityConfig.DBSource, exEsecuzione));
                                    }
                                    catch(Exception ex)
                                    {
                                        AppConfig.SaveServerError("ApplicationNotificationEngine", string.Concat("Run[", activeTenant.IDTenant.ToString(), ",", notification.Name, "]/SendSystemErrorMail"), ex);
                                    }
                                }
                            }

                            // Rescheduling happens after all sources, even when every one failed,
                            // so a failing notification is retried at its next slot. The next time
                            // comes from GetNextExecutionTime, with FrequencyHour cast to int.
                            notificationStatus.LastCheck = now;
                            notificationStatus.ScheduledRun = GetNextExecutionTime(now, (int)notification.FrequencyHour);
                            // A new status keeps Added so that the save inserts it, and an
                            // existing one is marked Modified.
                            if (notificationStatus.State != EntityState.Added)
                                notificationStatus.State = EntityState.Modified;

                            AppConfig.SetApplicationNotificationStatus(notificationStatus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached by errors outside the per-tenant guards, for example from
                // GetAllActiveTenants or SetApplicationNotificationStatus. It ends the whole pass,
                // so the remaining tenants are skipped.
                AppConfig.SaveServerError("ApplicationNotificationEngine", "Run", ex);
                AppConfig.InsertNotification(NotificationCategory.System, new TextItem("Il servizio di notifiche è andato in errore", -1), ex);
                messageList.Add(new MessageItem("Esecuzione fallita, consultare il log su server per i dettagli dell'errore", -1, MessageType.Warning));

                try
                {
                    // The mail goes to tenant 1 because no single tenant applies here, and the
                    // null name selects the generic body text. Any error from this last attempt is
                    // discarded.
                    AppConfig.InsertNotification(NotificationCategory.Application, new TextItem("Servizio Notifiche SQL in errore", -1), ex);
                    //Se fallisce il metodo, invia una mail alla prima azienda
                    SendSystemErrorMail(1, new TextItem("Servizio Notifiche SQL in errore", -1), GetSystemMailBody(null, -1, null, ex));
                }
                catch(Exception)
                {
                }
            }

            return messageList;
        }

        protected override string GetSystemMailBody(string objectName, int idTenant, string dbSource, Exception ex)
        {
            var sb = new StringBuilder();
            // A null or empty objectName selects the generic sentence; otherwise the notification
            // is named. The exception text follows inside a pre block.
            if (string.IsNullOrEmpty(objectName))
                sb.AppendLine("L'esecuzione del Servizio Notifiche SQL è andato in errore.<br/><br/>");
            else
                sb.AppendLine(string.Format("L'esecuzione del Servizio Notifiche SQL per la notifica '{0}' è andata in errore.<br/><br/>", objectName));

            sb.AppendLine(string.Format("<pre>{0}</pre>", ExceptionHelper.ToString(ex)));
            return sb.ToString();
        }

        private DataTable ExecuteConditionSql(DataDB appDb, ApplicationNotificationConfig config)
        {
            DataTable dt = new DataTable();
            // Text that starts with "exec " (in any case, after trimming) is treated as a stored
            // procedure. For example, "EXEC dbo.CheckStock" runs the procedure dbo.CheckStock
            // through ExecuteStoredProc, and anything else runs as a plain query. A null
            // ConditionSql throws here, and the caller's per-source catch reports it.
            if (config.ConditionSql.Trim().ToLower().StartsWith("exec "))
            {
                string storedProcedureName = Regex.Replace(config.ConditionSql, @"^exec\s+", string.Empty, RegexOptions.IgnoreCase);
                appDb.ExecuteStoredProc(dt, storedProcedureName);
            }
            else
            {
                appDb.ExecuteRead(dt, config.ConditionSql);
            }
            return dt;
        }

        private string CreateNotificationMessage(DataDB appDb, ApplicationNotificationConfig config, DataTable conditionDt)
        {
            // An empty template yields an empty message, which the caller still saves and mails.
            if (string.IsNullOrEmpty(config.NotificationMessage))
                return string.Empty;

            string message = config.NotificationMessage;
            // Without DetailSql the template is returned as written, with any @placeholders left
            // in place.
            if (string.IsNullOrEmpty(config.DetailSql))
                return message;

            //Aggiungi tutti i parametri contenuti nel risultato
            DataRow conditionRow = conditionDt.Rows[0];
            // Every column of the first condition row becomes a parameter of the same name for
            // DetailSql. DBNull values are replaced by the default of the column's type, so every
            // parameter carries a value.
            var pars = new DataParameters();
            foreach (DataColumn dc in conditionDt.Columns)
            {
                string name = dc.ColumnName;
                DataType type = ConvertHelper.ToDataType(dc.DataType);
                object value = conditionRow[dc];
                if (value is DBNull)
                    value = DBHelper.GetDefaultValue(type);

                pars.Add(new DataParameter(name, type, value));
            }

            var detailDt = new DataTable();
            appDb.ExecuteRead(detailDt, config.DetailSql, pars);
            // Only the first detail row is used. With no rows the template comes back with its
            // placeholders untouched.
            if (detailDt.Rows.Count > 0)
            {
                DataRow detailRow = detailDt.Rows[0];
                // Each @name token is replaced by the detail column of that name. For example,
                // "Open orders: @Tot" with Tot = 5 becomes "Open orders: 5", while tokens with no
                // matching column stay as they are. The negative lookahead stops @Id from
                // replacing the start of @IdTenant, and one Replace covers every occurrence of a
                // token.
                foreach(Match parMatch in Regex.Matches(message, @"\@[a-zA-Z_][a-zA-Z0-9_]*", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    if (parMatch.Success && detailDt.Columns.Contains(parMatch.Value.Substring(1)))
                        message = Regex.Replace(message, Regex.Escape(parMatch.Value) + @"(?![a-zA-Z0-9_])", m => Convert.ToString(detailRow[parMatch.Value.Substring(1)]));
                }
            }

            return message;
        }

        /// <summary>
        /// Mails the message to each configured address, using the mail settings looked up for this
        /// DB source. Nothing is sent or reported when the settings are missing or invalid or no
        /// addresses are set.
        /// </summary>
        private void SendMailIfAny(string message, int idTenant, ApplicationNotificationSecurityConfig securityConfig, ApplicationNotificationConfig config)
        {
            var epars = new DataParameters
            {
                new DataParameter("IDTenant", DataType.Int, idTenant),
                new DataParameter("DBSource", DataType.String, securityConfig.DBSource),
                new DataParameter("EmailType", DataType.Int, MailType.Normal)
            };

            string title = string.Format("Azienda {0}: {1}", securityConfig.DBSource, config.Description);

            var factory = new MinoTroFactory();
            MailSettingsEDI emailSettings = factory.GetEntityDataInfo<MailSettingsEDI>("DBSourceMailSettings", epars);
            if (emailSettings != null && emailSettings.IsValid && !string.IsNullOrEmpty(config.MailAddresses))
            {
                // Addresses are separated by ';'. Empty entries are dropped and blank ones
                // skipped, so "one;;two;" sends to "one" and "two".
                var mailAddresses = config.MailAddresses.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                var sendErrors = new List<Tuple<string, Exception>>();
                foreach (var mailAddress in mailAddresses)
                {
                    try
                    {
                        if(!string.IsNullOrWhiteSpace(mailAddress.Trim()))
                        {
                            // Line breaks of any style become <br /> so the text reads as HTML;
                            // for example, "A\r\nB" becomes "A<br />B". After the first address no
                            // breaks remain, so repeating the step changes nothing.
                            message = Regex.Replace(message, @"\r\n?|\n", "<br />");
                            SendAlertMail(title, message, mailAddress, emailSettings);
                        }
                    }
                    catch(Exception ex)
                    {
                        // A failing address is recorded and the loop continues, so one bad address
                        // does not block delivery to the others.
                        sendErrors.Add(new Tuple<string, Exception>(mailAddress, ex));
                    }
                }

                if(sendErrors.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach(var errore in sendErrors)
                    {
                        sb.AppendLine(string.Format("Invio fallito per indirizzo: {0}<br/>", errore.Item1));
                        sb.AppendLine("Errore:<br/><pre>");
                        sb.AppendLine(ExceptionHelper.ToString(errore.Item2));
                        sb.AppendLine("</pre><br/><br/>");
                    }

                    try
                    {
                        // The collected errors go to an application notification, with the HTML
                        // tags turned into plain text, and to an internal mail in HTML. Failures
                        // while reporting are ignored.
                        AppConfig.InsertNotification(NotificationType.Error, NotificationCategory.Application,
                            new TextItem("Servizio Notifiche: invio mail di notifica fallito", -1),
                            new TextItem("{0}", -1, sb.ToString().Replace("<br/>", "\n").Replace("<pre>", "").Replace("</pre>", "")));

                        //Se comando fallito, invia notifica interna
                        SendSystemErrorMail(idTenant, new TextItem("Servizio Notifiche SQL: Notifica mail fallita per Azienda {0}", -1, securityConfig.DBSource), sb.ToString());
                    }
                    catch (Exception)
                    {
                    }

                    sb.Clear();
                }
            }
        }

        private void SendAlertMail(string title, string message, string mailAddress, MailSettingsEDI settings)
        {
            // The recipient is trimmed here because the split keeps surrounding spaces. The layout
            // comes from the DB source of the mail settings.
            EMailEntity eMailEntity = new EMailEntity();
            eMailEntity.To = mailAddress.Trim();
            eMailEntity.Subject = title;
            eMailEntity.Html = message;
            eMailEntity.EmailLayout = GetEmailLayout(settings.DBSource);
            SMTPClientFacade.SendMessage(eMailEntity, settings);

        }

        private void SaveNotificationForUser(int idTenant, ApplicationNotificationConfig config, string message)
        {
            // Stores an Info notification for every user listed in Receivers under this tenant,
            // titled with the config's Description and carrying the built message.
            AppConfig.InsertNotification(NotificationType.Info, NotificationCategory.UserDefined,
                new TextItem("{0}", -1, config.Description), new TextItem("{0}", -1, message), idTenant, config.Receivers.Select(a => a.UserName).ToList());
        }

        private string GetEmailLayout(string dbsource)
        {
            // Reads the mail layout of a DB source from the AppConfig database. The tenant comes
            // from UserContextCore.Current rather than from a parameter, so the result depends on
            // whichever context is current at call time.
            string query = "SELECT EmailLayout FROM DBSources WHERE idtenant = @IdTenant AND DBSource = @DBSource";

            var pars = new DataParameters()
            {
                new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant),
                new DataParameter("@DBSource", DataType.String, dbsource)
            };

            using (var appDb = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString()))
            {
                return appDb.ExecuteScalar<string>(query, pars);
            }
        }
    }
}
