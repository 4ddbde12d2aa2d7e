/*
 * Scheduler job that launches external connector executables for each active tenant's enabled
 * SCHAccountProc rows. Run walks the tenants and checks their module, and ExecuteSchedules reads
 * the schedules. ExecuteSchedule builds a quoted command line and starts the process only if
 * IsRunning finds no live process for that tenant and schedule. Started PIDs are stored in
 * SCHAccountProcPids, which IsRunning reads back on later runs. Rows for dead processes are
 * deleted, and rows older than seven days are purged after every schedule.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using Pellarex.EstroAF.Engines.Jobs;
using System.Diagnostics;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.Engines
{
    public class SCHAccountProcJobEngine : SchedulerCommonEngine
    {
        public override MessageList Run()
        {
            var result = new MessageList();

            try
            {
                var now = DateTime.UtcNow.ToIt();
                var coreEngine = new CoreEngine();

                foreach (var tenant in AppConfig.GetAllActiveTenants())
                {
                    try
                    {
                        // Tenant 1 and lower are always processed; higher tenants need the
                        // SCHPROCESSI module. A failing check is logged and only that tenant is
                        // skipped.
                        if (tenant.IDTenant > 1)
                        {
                            if (!tenant.HasModule("SCHPROCESSI"))
                                continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        AppConfig.SaveServerError("SCHAccountProcJobEngine", "Run/Licenza", ex);
                        continue;
                    }

                    // A failure here stops the remaining schedules of this tenant. It adds an
                    // error message naming the tenant, and the loop goes on with the next tenant.
                    try
                    {
                        var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                        this.ExecuteSchedules(result, dbConfig, tenant.IDTenant);
                    }
                    catch (Exception ex)
                    {
                        ex.AddDebugData(ExceptionHelper.ToString(ex));
                        AppConfig.SaveServerError("SCHAccountProcJobEngine", "Run", ex);
                        result.Add(new MessageItem("Errore nell'esecuzione eseguibile per IDTenant: {0} ", -1, MessageType.Error, new string[] { tenant.IDTenant.ToString() }));

                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the per-tenant handlers get here, such as reading the
                // tenant list. They raise a system notification as well as the log entry.
                AppConfig.SaveServerError("SCHAccountProcJobEngine", "Run", ex);
                AppConfig.InsertNotification(NotificationCategory.System,
                    new TextItem("Il servizio di schedulazione dei Processi Gestionali è andato in errore", -1),
                    ex);
                result.Add(new MessageItem("Esecuzione fallita, consultare il log su server per i dettagli dell'errore", -1, MessageType.Error));
            }

            return result;
        }

        private void ExecuteSchedules(MessageList messages, DataDB db, int IDTenant)
        {
            var param = new DataParameters
            {
                new DataParameter("@IDTenant", DataType.Int, IDTenant)
            };

            var sql = @"select * from SCHAccountProc where IDTenant = @IDTenant";
            var schedules = db.ExecuteRead<List<SCHAccountProcJobEntity>>(sql, param);

            // All rows of the tenant are read, and disabled ones are filtered in memory. An
            // exception from one schedule propagates to Run and skips the rest.
            foreach (var schedule in schedules.Where(x => x.Enabled == true))
            {
                this.ExecuteSchedule(schedule, db);
            }
        }

        private void ExecuteSchedule(SCHAccountProcJobEntity schedule, DataDB db)
        {
            string exe = "";
            switch (schedule.SchAccountProcType)
            {
                case SchAccountProcType.ProductionConnector:
                    exe = "ConnettoreProduzione.exe"; break;
                case SchAccountProcType.TilbyConnector:
                    exe = "ConnettoreTilby.exe"; break;
                default:
                    break;
            }

            // The executable is resolved against the SearchEstroDllPath app setting.
            string fileName = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], exe);

            // GetUser throws before anything is started when the schedule's user does not exist in
            // its tenant.
            UserEntity User = GetUser(schedule, db);
            string OndaVisionUrl = this.GetOndaVisionUrl(schedule.IDTenant);
            string LogPath = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Log");

            // Positional arguments, in order: tenant id, server URL, DB source, user name,
            // encrypted password, timeout and log folder. The string values are quoted with
            // QuoteArgument so spaces or quotes cannot shift the positions.
            string arguments = string.Format("{0} {1} {2} {3} {4} {5} {6}",
                schedule.IDTenant,
                OndaVisionUrl,
                QuoteArgument(schedule.DBSource),
                QuoteArgument(User.UserName),
                QuoteArgument(User.CryptedPassword),
                schedule.TimeOut,
                QuoteArgument(LogPath));

            // The process name passed to IsRunning is the executable name without .exe. This lets
            // a recorded PID reused by an unrelated process not count as running.
            if (!this.IsRunning(db, schedule.IDTenant, schedule.IDSchAccountProc, Path.GetFileNameWithoutExtension(exe)))
            {
                var processInfo = new ProcessStartInfo()
                {
                    CreateNoWindow = true,
                    FileName = fileName,
                    UseShellExecute = false,
                    RedirectStandardError = false,
                    RedirectStandardOutput = false,
                    RedirectStandardInput = true,
                    Arguments = arguments
                };
                var process = Process.Start(processInfo);
                // The host's configuration file path is sent on standard input, and the stream is
                // closed so the child sees end of input after it.
                process.StandardInput.Write(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                process.StandardInput.Flush();
                process.StandardInput.Close();
                this.ProcessStarted(db, schedule.IDTenant, schedule.IDSchAccountProc, process.Id);
            }

            // Runs after every schedule, whether or not a process was started.
            this.CleanOldSCHAccountProcPids(db);
        }

        /// <summary>
        /// Wraps value in double quotes using the Windows argument-parsing rules. Backslashes are
        /// counted and held back. Before a quote they are doubled plus one escaping backslash;
        /// before other characters they are written as they are. At the end they are doubled so the
        /// closing quote is not escaped. For example, a\"b gives "a\\\"b", C:\Log\ gives
        /// "C:\Log\\", and null gives "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var sb = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var ch in value ?? string.Empty)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(ch);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2).Append('"');
            return sb.ToString();
        }

        private static UserEntity GetUser(SCHAccountProcJobEntity schedule, DataDB db)
        {
            var parametersUser = new DataParameters
            {
                new DataParameter("IDTenant", DataType.Int, schedule.IDTenant),
                new DataParameter("UserName", DataType.String, schedule.UserName)
            };
            var user = db.ExecuteRead<UserEntity>(@"select * from Users where IDTenant = @IDTenant AND UserName = @UserName", parametersUser);
            if (user == null)
            {
                throw new Exception("Utente non autorizzato");
            }

            return user;
        }

        private string GetOndaVisionUrl(int idTenant)
        {
            // Chooses by the number of digits in the tenant id. A five-digit id such as 10234 gets
            // the fixed remote URL, and every other id gets the local AppServer URL.
            var tenantLen = idTenant.ToString().Length;
            if (tenantLen == 5)
            {
                return "https://vision-server.example/";
            }
            else
            {
                return @"http://localhost/AppServer/";
            }
        }

        private bool IsRunning(DataDB db, int idTenant, int idSchAccountProc, string processNameWithoutExtension)
        {
            var parametersProcId = new DataParameters
            {
                new DataParameter("IDTenant", DataType.Int, idTenant),
                new DataParameter("IDSchAccountProc", DataType.Int, idSchAccountProc)
            };
            // At most one PID row is expected per tenant and schedule, because ExecuteSchedule
            // deletes a dead one here before inserting a new one.
            var SCHAccountProcPids = db.ExecuteRead<SCHAccountProcPids>(
                @"SELECT * FROM [SCHAccountProcPids] WHERE [IDTenant] = @IdTenant AND [IDSchAccountProc] = @IDSchAccountProc", parametersProcId);
            if (SCHAccountProcPids != null)
            {
                if (ProcessHelper.IsRunning(processNameWithoutExtension, SCHAccountProcPids.PID))
                {
                    return true;
                }
                else
                {
                    // A stale row, whose process is gone or whose PID now belongs to another
                    // program, is deleted so the schedule can be launched and recorded again.
                    SCHAccountProcPids.State = EntityState.Deleted;
                    db.ExecuteUpdate(SCHAccountProcPids, "SELECT * FROM [SCHAccountProcPids]");
                }
            }

            return false;
        }

        private void ProcessStarted(DataDB dbConfig, int idTenant, int IDSchAccountProc, int pid)
        {
            // The row records the host name, since a PID only means something on the server that
            // started it.
            var SCHAccountProcPids = new SCHAccountProcPids
            {
                IDSchAccountProcPids = this.GetNextCounter(dbConfig, "SCHAccountProcPids"),
                IDSchAccountProc = IDSchAccountProc,
                IDTenant = idTenant,
                PID = pid,
                Server = System.Net.Dns.GetHostName(),
                StartDate = DateTime.UtcNow.ToIt(),
                State = EntityState.Added
            };
            dbConfig.ExecuteUpdate(SCHAccountProcPids, "SELECT * FROM [SCHAccountProcPids]");
        }

        private void CleanOldSCHAccountProcPids(DataDB db)
        {
            // Uses the same ToIt time as ProcessStarted's StartDate, so the seven-day cutoff
            // compares like with like.
            var now = DateTime.UtcNow.ToIt();
            var parameters = new DataParameters
            {
                new DataParameter("dt1", DataType.Date, now.AddDays(-7))
            };
            db.ExecuteCommand(@"DELETE FROM [SCHAccountProcPids] WHERE [StartDate] < @dt1", parameters);
        }

        /// <summary>
        /// Builds an HTML mail body. Without an object name it reports a general service failure;
        /// otherwise it names the executable. Either way the full exception text is added inside a
        /// pre block.
        /// </summary>
        protected override string GetSystemMailBody(string objectName, int idTenant, string dbSource, Exception ex)
        {
            var sb = new StringBuilder();

            if (string.IsNullOrEmpty(objectName))
            {
                sb.AppendLine(string.Format("Il Servizio lancio Eseguibili è andato in errore.<br/><br/>"));
            }
            else
            {
                sb.AppendLine(string.Format("L'esecuzione del Servizio lancio Eseguibili è andata in errore per l'eseguible '{0}'<br/><br/>", objectName));
            }

            sb.AppendLine(string.Format("<pre>{0}</pre>", ExceptionHelper.ToString(ex)));

            return sb.ToString();
        }
    }
}
