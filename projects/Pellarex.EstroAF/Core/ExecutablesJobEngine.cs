/*
 * Launches external programs on a schedule for each active tenant and records when each one should
 * run next. Run walks the tenants and checks each one's module or license. It logs in as the job
 * user, loads the enabled program configs and reads each program's status row. Due items get a
 * resolved path and working folder, and ProcessArguments builds a quoted argument string from
 * them. After each launch attempt the status is saved with a next run time from
 * GetNextExecutionTime. Failures become messages in the returned list, server errors and
 * notifications. The shared base also sends the error mail, whose body comes from the
 * GetSystemMailBody override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using Pellarex.EstroAF.Engines.Jobs;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Shared base for scheduler engines: each subclass implements Run and may override
    /// GetSystemMailBody to give the error mail a body.
    /// </summary>
    public abstract class SchedulerCommonEngine
    {
        /// <summary>
        /// Returns the messages gathered during one pass; errors are reported through this list
        /// rather than thrown.
        /// </summary>
        public abstract MessageList Run();

        /// <summary>
        /// The SMTP settings and the recipient are read from the tenant's parameters on every call,
        /// so a change to them applies to the next mail.
        /// </summary>
        protected virtual void SendSystemErrorMail(int idTenant, TextItem subject, string body)
        {
            // Mail goes out only when the tenant has agent error mail enabled and an address set;
            // otherwise nothing is sent.
            ParameterEntity applicationConfiguration = AppConfig.GetParameter(idTenant);

            if (applicationConfiguration != null && applicationConfiguration.EnableAgentErrorMail
                                                 && !string.IsNullOrEmpty(applicationConfiguration.AgentErrorMail))
            {
                var smtpConfig = new MailSettingsEDI
                {
                    EmailType = MailType.Normal,
                    SmtpServer = applicationConfiguration.SMTP,
                    SmtpPort = applicationConfiguration.Port,
                    SmtpTimeout = applicationConfiguration.SMTPTimeout,
                    SmtpEncryptionType = applicationConfiguration.SMTPEncryptionType,
                    SmtpUser = applicationConfiguration.SMTPUser,
                    SmtpPassword = applicationConfiguration.SMTPPassword,
                    SenderEmail = applicationConfiguration.From,
                    SenderDisplayName = applicationConfiguration.FromDisplayName
                };

                // The body goes out as HTML and the subject uses only the Text of the TextItem.
                SMTPClientFacade.SendMessage(new EMailEntity
                {
                    To = applicationConfiguration.AgentErrorMail,
                    Subject = subject.Text,
                    Html = body
                }, smtpConfig);
            }
        }

        /// <summary>
        /// The base body is empty, so an engine that does not override this sends mails with an
        /// empty body.
        /// </summary>
        protected virtual string GetSystemMailBody(string objectName, int idTenant, string dbSource, Exception ex)
        {
            return string.Empty;
        }
        
        /// <summary>
        /// Opens and closes db itself. The value comes back through the output parameter at index
        /// 1, so the order of the two Adds matters.
        /// </summary>
        protected int GetNextCounter(DataDB db, string tableName)
        {
            db.Open();
            
            int retval = 0;

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@TableName", DataType.String, tableName));
            // retval is 0 when passed; the stored procedure replaces it through the output
            // direction.
            dataParameters.Add(new DataParameter("@RetValue", DataType.Int, retval, StoredProcedureDirection.Output));

            db.ExecuteStoredProc("SYSGetNextCounter", dataParameters);
            retval = (int)dataParameters[1].Value;

            db.Close();
            return retval;
        }

        /// <summary>
        /// The range of frequencyAsInt picks the unit. 30001 and up counts months (30002 gives +2
        /// months). 20001..30000 counts weeks (20003 gives +21 days). 10001..20000 counts minutes
        /// (10015 gives +15 minutes). Anything lower counts hours (6 gives +6 hours).
        /// </summary>
        protected static DateTime GetNextExecutionTime(DateTime time, int frequencyAsInt)
        {
            // The bounds are exclusive: 30000 falls in the week range and gives 70000 days, and
            // 20000 falls in the minute range and gives 10000 minutes.
            if (frequencyAsInt > 30000)
            {
                return time.AddMonths(frequencyAsInt - 30000);
            }
            else if (frequencyAsInt > 20000)
            {
                return time.AddDays(7 * (frequencyAsInt - 20000));
            }
            else if (frequencyAsInt > 10000)
            {
                return time.AddMinutes(frequencyAsInt - 10000);
            }
            else
            {
                // 0 returns time unchanged, so the item is due again on the next pass; a negative
                // value moves the time backwards.
                return time.AddHours(frequencyAsInt);
            }
        }
        
    }

    /// <summary>
    /// Each call to Run makes one pass over all tenants and launches only the items that are due at
    /// that moment.
    /// </summary>
    public class ExecutablesJobEngine : SchedulerCommonEngine
    {
        public override MessageList Run()
        {
            // Stays valid after the outer catch, so messages from tenants handled before a general
            // failure are still returned.
            MessageList messages = new MessageList();

            try
            {
                // Taken once per pass, so every tenant and item is compared against the same
                // instant and LastCheck holds that same value.
                DateTime currentTime = DateTime.UtcNow.ToIt();
                // One CoreEngine is reused for the login of every tenant.
                CoreEngine coreEngine = new CoreEngine();

                // Despite its name, the loop variable is the whole deployment entity; the number
                // is its IDTenant.
                foreach (TenantDeploymentEntity idTenant in AppConfig.GetAllActiveTenants())
                {
                    try
                    {
                        // Tenant 1 always runs. Other tenants need the SCHPROCESSI module. A
                        // failed license check skips the tenant without adding a message.
                        if (idTenant.IDTenant > 1 && !idTenant.HasModule("SCHPROCESSI"))
                            continue;
                    }
                    catch (Exception ex)
                    {
                         // A failing module check is logged as a server error only; no message
                         // reaches the returned list.
                         AppConfig.SaveServerError("ExecutablesJobEngine", $"Run/Licenza", ex);
                         continue;
                    }
    
                    List<ExecutableConfig> executableConfig = new List<ExecutableConfig>();

                    try
                    {
                        // Logs in under the fixed job account for this tenant. The context is used
                        // here only to check the InvalidLicense flag.
                        UserContext userContextBase =
                            coreEngine.ConfiguratorLogin(idTenant.IDTenant, ContextProviderJob.JOB_USER,
                                ContextProviderJob.JOB_CRYPTED_PWD, "AppConfig");

                        if (userContextBase.ExistData("InvalidLicense"))
                            continue;

                        int iddeployment = Convert.ToInt32(userContextBase.GetData("IdDeployment"));

                        // Only enabled configs are kept.
                        executableConfig = 
                            AppConfig.GetExecutables()
                            .Where(a => a.Enabled)
                            .ToList();
                    }
                    catch (Exception ex)
                    {
                        // A login or list failure adds one message per tenant, is logged, and
                        // skips the whole tenant.
                        ex.AddDebugData($@"AppConfig.GetExecutables fallita per IDTenant {idTenant.IDTenant}");
                        messages.Add(new MessageItem("Recupero Elenco degli Eseguibili per il Tenant {0}: {1}", -1, MessageType.Error, idTenant.IDTenant.ToString(), ExceptionHelper.ToString(ex)));
                        AppConfig.SaveServerError("ExecutablesEngine", $"Run[{idTenant.IDTenant}]", ex);
                        continue;
                    }

                    // Each item has its own try, so one failing program does not stop the others
                    // or later tenants.
                    foreach (ExecutableConfig item in executableConfig)
                    {
                        ExecutableStatus executableStatus = null;

                        try
                        {
                            // The status row is looked up by tenant number and executable name.
                            executableStatus = AppConfig.GetExecutableStatus(idTenant.IDTenant, item.ExecutableName);

                            // An item with no status row is skipped with no message.
                            if (executableStatus != null)
                            {
                                // A status with no run yet is scheduled for today at StartTime
                                // seconds past midnight. If that time has already passed, it runs
                                // in this same pass.
                                if (executableStatus.ScheduledRun == DBHelper.NullDateValue)
                                {
                                    // StartTime counts seconds, so 3600 schedules the first run
                                    // for 01:00 on today's date.
                                    executableStatus.ScheduledRun = currentTime.Date.AddSeconds(item.StartTime);
                                }

                                // Due when the scheduled time is at or before the current instant.
                                if (DateTime.Compare(executableStatus.ScheduledRun, currentTime) <= 0)
                                {
                                    string realPath;
                                    
                                    if (File.Exists(item.ServerPath))
                                    {
                                        realPath = item.ServerPath;
                                    }
                                    else
                                    {
                                        // Used when ServerPath is not an existing file. If
                                        // ServerPath is absolute, Path.Combine returns it
                                        // unchanged.
                                        realPath = Path.Combine(ConfigurationManager.AppSettings["SearchAppDllPath"], item.ServerPath);
                                    }
                                    
                                    // FileInfo does not need the file to exist, so the working
                                    // directory is the folder part of realPath even if the program
                                    // is missing there.
                                    FileInfo fileInfo = new FileInfo(realPath);
                                    string workingDirecotry = fileInfo.Directory.FullName;

                                    // Stays empty when the config has no Arguments, so the program
                                    // starts with no arguments.
                                    string args = string.Empty;
                                    if (!string.IsNullOrEmpty(item.Arguments))
                                    {
                                        // Runs before the try below. An argument error therefore
                                        // skips saving the status, and the item is tried again on
                                        // every pass until its config is fixed.
                                        args = this.ProcessArguments(item);                                         
                                    }
                                    
                                    Process proc = null;
                                    try
                                    {
                                        // A launch error is rethrown to the item-level catch
                                        // below, after the finally block has saved the status.
                                        proc = ProcessHelper.RunProcess(realPath, workingDirecotry, args);
                                    }
                                    catch (Exception ex)
                                    {
                                        if (proc != null)
                                        {
                                            ex.AddInfo("HasExited", proc.HasExited);
                                            if (proc.HasExited)
                                                ex.AddInfo("ExitCode", proc.ExitCode);
                                        }
                                        throw;
                                    }
                                    finally
                                    {
                                        // Saved even when the launch throws, so a failing program
                                        // waits a full interval before the next try. The next run
                                        // is counted from now, not from the missed slot, so missed
                                        // slots never pile up.
                                        executableStatus.LastCheck = currentTime;
                                        // FrequencyHour is cast to int and its range picks the
                                        // unit; 10030, for example, gives now plus 30 minutes.
                                        executableStatus.ScheduledRun = GetNextExecutionTime(currentTime, (int)item.FrequencyHour);

                                        // A row still in the Added state keeps it, so the save
                                        // inserts it instead of updating it.
                                        if (executableStatus.State != EntityState.Added)
                                        {
                                            executableStatus.State = EntityState.Modified;
                                        }

                                        AppConfig.SetExecutableStatus(executableStatus);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed item produces both a message in the returned list and a
                            // server error entry.
                            messages.Add(new MessageItem("Lancio file eseguibile '{0}': {1}", -1, MessageType.Error, item.ExecutableName,  ExceptionHelper.ToString(ex)));
                            AppConfig.SaveServerError("ExecutablesEngine", $"Run[{idTenant.IDTenant},{item.ExecutableName}]", ex);
                            
                            // Notification and mail failures are swallowed so that the remaining
                            // items and tenants still run.
                            try
                            {
                                // The notification goes out first; if it throws, the mail is not
                                // sent.
                                AppConfig.InsertNotification(NotificationCategory.System, new TextItem("Eseguibile '{0}' fallito", -1, item.ExecutableName), ex);
                                // The mail body is built from the executable name, with an empty
                                // dbSource.
                                this.SendSystemErrorMail(idTenant.IDTenant,
                                    new TextItem("Servizio Eseguibili: esecuzione eseguibile fallito", -1), 
                                    this.GetSystemMailBody(item.ExecutableName, idTenant.IDTenant, "", ex)); 
                            }
                            catch (Exception )
                            {
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Reached only by errors outside the per-tenant and per-item handlers; the pass
                // ends and one general message is added.
                AppConfig.SaveServerError("ExecutablesJobEngine", "Run", ex);
                AppConfig.InsertNotification(NotificationCategory.System, new TextItem("Il servizio di schedulazione degli eseguibili è andato in errore", -1), ex);
                messages.Add(new MessageItem("Esecuzione fallita, consultare il log su server per i dettagli dell'errore", -1, MessageType.Error));
            }

            return messages;
        }

        /// <summary>
        /// Splits the configured Arguments into tokens, replaces placeholder tokens with values,
        /// and returns all tokens quoted and joined by spaces.
        /// </summary>
        private string ProcessArguments(ExecutableConfig config)
        {
            var str = config.Arguments;
            var splitArgs = CommandLineParser.SplitCommandLine(str);

            // Placeholders match only whole tokens, ignoring case.
            var hasPassword = splitArgs.Contains("$password", StringComparer.InvariantCultureIgnoreCase);
            var hasUser = splitArgs.Contains("$user", StringComparer.InvariantCultureIgnoreCase);
            var hasAzienda = splitArgs.Contains("$azienda", StringComparer.InvariantCultureIgnoreCase);

            // $user and $password both need config.User; $azienda needs config.DBSource.
            if (string.IsNullOrEmpty(config.User))
            {
                if (hasUser)
                {
                    // Thrown before any token is built, so no partial argument string is produced.
                    throw new ArgumentException("Tra gli argomenti dell'eseguibile è richiesto l'utente, ma non è stato specificato.");
                }

                if (hasPassword)
                {
                    throw new ArgumentException("Tra gli argomenti dell'eseguibile è richiesta la password, ma non è stato specificato l'utente.");
                }
            }

            if (hasAzienda && string.IsNullOrEmpty(config.DBSource))
            {
                // Same check for $azienda, which is replaced by config.DBSource.
                throw new ArgumentException("Tra gli argomenti dell'eseguibile è richiesta l'azienda, ma non è stata specificata.");
            }

            // Lazy. GetUser and Decrypt run only when string.Join enumerates the tokens, and their
            // errors still leave through ProcessArguments.
            IEnumerable<string> BuildArguments()
            {
                foreach (var a in splitArgs)
                {
                    // Lowercased so placeholders match in any case, the same way the checks above
                    // do.
                    switch (a.ToLower())
                    {
                        case "$user":
                            yield return QuoteArgument(config.User);
                            break;
                        case "$password":
                            // The user is read by config.User and the decrypted password is put
                            // into the command line as a quoted token.
                            var user = AppConfig.GetUser(config.User);
                            var decryptedPwd = Base64Helper.Decrypt(user.CryptedPassword);
                            yield return QuoteArgument(decryptedPwd);
                            break;
                        // $idcloud is not checked above. Its value comes from
                        // UserContextCore.Current, not from the tenant being processed in Run.
                        case "$idcloud":
                            // Written without quotes, because it is a number.
                            yield return UserContextCore.Current.IdTenant.ToString();
                            break;
                        case "$azienda":
                            yield return QuoteArgument(config.DBSource);
                            break;
                        default:
                            // Every other token is quoted as well, so foo becomes "foo" even
                            // without spaces.
                            yield return QuoteArgument(a);
                            break;
                    }
                }
            }

            // For example, Arguments -u $user with User bob gives "-u" "bob".
            return string.Join(" ", BuildArguments());
        }

        internal static string Quote(string str) => "\"" + str + "\"";
        internal static string EscapeQuotes(string str) => str.Replace("\"", "\"\"");
        /// <summary>
        /// Only runs of backslashes followed by a quote or by the end are doubled: c:\dir\ becomes
        /// c:\dir\\, and after wrapping, "c:\dir\\".
        /// </summary>
        internal static string EscapeBackslashes(string str) => Regex.Replace(str, @"(\\+)(?=""|\z)", "$1$1");
        /// <summary>
        /// Backslashes before a quote or at the end are doubled, then quotes are doubled, then the result is wrapped in quotes.
        /// For example, a"b\c becomes "a""b\c".
        /// </summary>
        internal static string QuoteArgument(string str) => Quote(EscapeQuotes(EscapeBackslashes(str)));

        /// <summary>
        /// Builds an HTML body of a heading line followed by the exception text inside a pre block.
        /// </summary>
        protected override string GetSystemMailBody(string objectName, int idTenant, string dbSource, Exception ex)
        {
            var str = new StringBuilder();

            // Run always passes ExecutableName, so the generic heading appears only when that name
            // is empty.
            if (string.IsNullOrEmpty(objectName))
            {
                str.AppendLine($@"Il Servizio lancio Eseguibili è andato in errore.<br/><br/>");
            }
            else
            {
                str.AppendLine(string.Format(@"L'esecuzione del Servizio lancio Eseguibili è andata in errore per l'eseguible '{0}'<br/><br/>", objectName));
            }
            str.AppendLine(string.Format(@"<pre>{0}</pre>", ExceptionHelper.ToString(ex)));

            return str.ToString();
        }
    }
}
