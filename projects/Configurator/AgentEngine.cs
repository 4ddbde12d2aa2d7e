/*
 * Lists the scheduled jobs stored in the SCHJobs table and reports whether the agent Windows
 * service is running. It also lets the caller refresh the list, save edited jobs, and start or
 * stop that service. Read builds the first entity, and Action answers each named request with a
 * ResultEntity whose Data and MessageList the caller reads back. Every job listing goes through
 * CollectJobList, so reading and saving use the same SELECT_JOBS text. Service control runs the
 * system net command synchronously through ExecProcess and turns its error output into messages.
 */
using Pellarex.Agent;
using Pellarex.Agent.Schedule;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace Configurator
{
    public class AgentEngine : ActionViewEngineBase
    {
        /// <summary>
        /// The same column list is used to read jobs and is also passed to ExecuteUpdate when
        /// saving, so a change here affects both paths.
        /// </summary>
        private const string SELECT_JOBS = "SELECT [Id], [Description], [XmlCommand], [JobState], [LastExecution], [LastExecutionMin], [LastError] FROM [SCHJobs]";
        #region Constructor
        protected AgentEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Methods

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The as cast yields null when the base returns another entity type, and the next line
            // would then throw; this engine depends on the base producing an AgentEntity.
            var entity = base.Read(param) as AgentEntity;
            entity.Jobs = new ObservableList<JobEntity>(ReadJobList());
            entity.AgentState = ReadAgentState();
            return entity;

        }

        /// <summary>
        /// Unknown action names throw NotImplementedException rather than returning an empty
        /// result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();
            switch (actionName)
            {
                case "RefreshData":
                    ReadJobs(result);
                    break;
                case "Save":
                    // Only jobs edited in the bound entity are candidates for saving. The database
                    // rows are then read again, so the running check uses the live state rather
                    // than the state from when the page was loaded.
                    var toUpdate = ((AgentEntity)mEntity).Jobs.Where(a => a.State != EntityState.Unchanged && a.State != EntityState.Unchanged).ToList();
                    var dbJobs = CollectJobList();
                    var runningJobs = dbJobs.Where(a => a.JobState == JobState.Running).ToList();
                    if (runningJobs.Count > 0)
                    {
                        // A job is held back when a running job has the same Id. For example,
                        // edited Ids 1, 2 and 3 with job 2 running give one error message naming
                        // job 2, and only jobs 1 and 3 are written.
                        var cannotUpdate = toUpdate.Where(job => runningJobs.Find(running => job.Id == running.Id) != null).ToList();
                        if (cannotUpdate.Count > 0)
                        {
                            cannotUpdate.ForEach(a => result.MessageList.Add(new MessageItem("L'attività <{0}> è in esecuzione quindi non può essere aggioranta riprovare più tardi", -1, MessageType.Error, a.Description)));
                            toUpdate.RemoveAll(a => cannotUpdate.Contains(a));
                        }
                    }
                    
                    foreach (var item in toUpdate)
                    {
                        // Jobs set back to Waiting lose their stored LastError, so the next
                        // listing does not show a failure from an earlier run.
                        if (item.JobState == JobState.Waiting)
                        {
                            item.LastError = null;
                        }
                    }

                    DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString).ExecuteUpdate(toUpdate, SELECT_JOBS);
                    // After saving, the job list is read again so the caller gets the database
                    // values, including the rows that were held back.
                    ReadJobs(result);
                    break;
                case "Activate":
                    var resultStart = ExecProcess("net", "start \"EstroAFAgent\"");
                    result.MessageList.AddRange(resultStart.ToList());
                    ReadJobs(result);
                    // The indexer is used because ReadJobs has already stored an AgentState entry.
                    // On success that entry is overwritten with Active; otherwise the value read
                    // from the service stays.
                    if (!resultStart.HasErrors)
                        result.Data["AgentState"] = (int)AgentState.Active;
                    break;
                case "Stop":
                    var resultStop = ExecProcess("net", "stop \"EstroAFAgent\"");
                    result.MessageList.AddRange(resultStop.ToList());
                    // Stop does not reread jobs, so AgentState is present only when net stop wrote
                    // nothing to standard error.
                    if (!resultStop.HasErrors)
                        result.Data.Add("AgentState", (int)AgentState.NotActive);
                    break;
                default:
                    throw new NotImplementedException(actionName);
            }
            return result;
        }

        /// <summary>
        /// Starts a process, collects every non-empty standard-error line, and blocks until the
        /// Exited handler signals the wait handle. All error output becomes one Error message. An
        /// exit code alone produces no message, so success here means no stderr text.
        /// </summary>
        MessageList ExecProcess(string exe, string arguments)
        {
            var messages = new MessageList();
            StringBuilder sbError = new StringBuilder();

            DataReceivedEventHandler process_ErrorDataReceived = null;
            EventHandler process_Exited = null;
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
            process_ErrorDataReceived = new DataReceivedEventHandler((o, e) =>
            {
                if (string.IsNullOrEmpty(e.Data))
                    return;

                sbError.AppendLine(e.Data);
            });

            // Declared before the handler so the lambda can detach itself from the same Process
            // instance once Start has assigned it.
            Process process = null;
            process_Exited = new EventHandler((o, e) =>
            {
                process.ErrorDataReceived -= process_ErrorDataReceived;
                process.Exited -= process_Exited;
                if (sbError.Length > 0)
                {
                    messages.Add(new MessageItem("{0}", -1, MessageType.Error, sbError.ToString()));
                }
                // Signalled only after the error text has become a message, so WaitOne returns
                // with the message list complete.
                ewh.Set();
            });

            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                FileName = exe,
                Arguments = arguments,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true,
                Verb = "runas"
            };

            process = Process.Start(startInfo);
            process.EnableRaisingEvents = true;
            process.Exited += process_Exited;
            process.ErrorDataReceived += process_ErrorDataReceived;

            // Asynchronous reading starts only after the handler is attached, so no early line is
            // raised without a subscriber.
            process.BeginErrorReadLine();
            ewh.WaitOne();

            return messages;
        }

        void ReadJobs(ResultEntity result)
        {
            // The caller reads JobList, AgentState as an int, and two timestamps taken from the
            // local clock.
            result.Data.Add("JobList", ReadJobList());
            result.Data.Add("LastReadDateTime", DateTime.Now);
            result.Data.Add("AgentState", (int)ReadAgentState());
            result.Data.Add("TimestampReadJobs", DateTime.Now);
        }

        private List<JobEntity> ReadJobList()
        {
            var entities = CollectJobList();

            entities.ForEach(a =>
            {
                // NullDateValue marks a job that has never run; it is shown as an empty string
                // instead of that placeholder date.
                if (a.LastExecution == DBHelper.NullDateValue)
                {
                    a.LastExecutionString = string.Empty;
                }
                else
                {
                    // Built from the current culture's short date and long time, joined by a
                    // single space.
                    a.LastExecutionString = string.Concat(a.LastExecution.ToShortDateString(), " ", a.LastExecution.ToLongTimeString());
                }
            });

            return entities;
        }

        private AgentState ReadAgentState()
        {
            // Maps the base class's boolean check onto the two-value AgentState enum.
            if (!base.IsAgentActive())
                return AgentState.NotActive;

            return AgentState.Active;
        }

        private static List<JobEntity> CollectJobList()
        {
            var query = SELECT_JOBS;
            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString).ExecuteRead<List<JobEntity>>(query);
        }
        #endregion
    }
}
