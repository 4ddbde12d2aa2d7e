/*
 * Starts job workers through WPLauncher and turns their outcome into stored job state. Run creates
 * a launcher, starts it with a completion callback and keeps it in a list until that callback
 * removes it. KillExpired finds a tracked launcher by the job's Pid and kills it, and Shutdown
 * kills every tracked launcher. Completion callbacks arrive on other threads, so additions and
 * removals go through mSyncObj. UpdateJob is the common step that saves a job once its run has
 * ended.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Agent.Schedule
{
    public class JobLauncher
    {
        /// <summary>
        /// Holds launchers whose worker is still running; an entry leaves when its completion
        /// callback runs or on Shutdown.
        /// </summary>
        readonly List<WPLauncher> mLaunchers = new List<WPLauncher>();
        readonly object mSyncObj = new object();

        public JobLauncher()
        {
        }

        public Int32 Run(JobEntity jobEntity)
        {
            // Each run gets its own launcher, so output buffers and callbacks are never shared
            // between jobs.
            WPLauncher launcher = new WPLauncher();
            // The callback fires on another thread when the worker ends, possibly long after Run
            // returns; it drops the launcher before saving, so a failing save does not leave the
            // launcher tracked.
            var result = launcher.ExecuteAsync(jobEntity, (e, m) =>
            {
                try
                {
                    lock (mSyncObj)
                    {
                        mLaunchers.Remove(launcher);
                    }

                    UpdateJob(e, m);
                }
                catch (Exception ex)
                {
                    ServiceUtil.LogError(ex);
                    // The job id and description are attached to the exception before it is
                    // stored, so the saved error names the job.
                    ex.AddInfo("Job", "id=" + jobEntity.Id + " " + jobEntity.Description);
                    AppConfig.SaveServerError("JobLauncher", "Run", ex);
                }
            });

            lock (mSyncObj)
            {
                mLaunchers.Add(launcher);
            }

            // This is the worker's process id, or -1 when jobs run in-process; ScheduleTimer
            // stores it in job.Pid, and KillExpired matches on it later.
            return result;
        }

        public void KillExpired(JobEntity job)
        {
            try
            {
                var messages = new MessageList();
                // The timeout error is saved to the job before the kill, so the job ends up
                // Waiting with this error even when no matching launcher is found.
                messages.Add(new MessageItem("il job {0} è stato terminato perchè ha raggiunto il timeout", -1, MessageType.Error, new string[] { job.Description }));
                UpdateJob(job, messages);

                WPLauncher expired = null;

                lock (mSyncObj)
                {
                    mLaunchers.RemoveAll(a => a == null);
                    // Matching is by process id alone, so only a launcher whose Pid equals the
                    // stored job.Pid is killed.
                    expired = mLaunchers.FirstOrDefault(a => a.Pid == job.Pid);
                }

                if (expired != null)
                    expired.KillProcess();
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                if (job != null)
                    ex.AddInfo("Job", "id=" + job.Id + " " + job.Description);
                else
                    ex.AddInfo("Job", "n.a.");
                if (mLaunchers != null)
                    ex.AddInfo("mlaunchers", mLaunchers.Count + " istanze");
                else
                    ex.AddInfo("mlaunchers", "null");
                AppConfig.SaveServerError("JobLauncher", "KillExpired", ex);
            }
        }

        public void Shutdown()
        {
            if (mLaunchers != null)
            {
                // Iterates over a copy so removals by callbacks during the loop cannot break the
                // enumeration.
                foreach (var process in mLaunchers.ToList())
                {
                    process.Shutdown();
                }
                lock (mSyncObj)
                {
                    mLaunchers.Clear();
                }
            }
        }

        /// <summary>
        /// The run length in whole minutes is derived from LastExecution, with a floor of 1: a run
        /// of 20 seconds gives 1, and a run of 7.5 minutes gives 8 because Convert.ToInt32 rounds.
        /// </summary>
        private void UpdateJob(JobEntity job, MessageList messageList)
        {
            try
            {
                job.LastExecutionMin = Convert.ToInt32(Math.Max(1, (DateTime.Now - job.LastExecution).TotalMinutes));
                job.CalculateNextExecution();

                // On errors, the texts of Error-type messages are joined one per line into
                // LastError and an alert is sent; Pid is left unchanged.
                if (messageList.HasErrors)
                {
                    job.JobState = JobState.Waiting;
                    StringBuilder sb = new StringBuilder();
                    messageList.Where(a => a.Type == MessageType.Error).ToList().ForEach(b => { sb.AppendLine(b.Text); });
                    job.LastError = sb.ToString();

                    AgentHelper.SendAgentError(job, messageList);
                }
                else
                {
                    job.State = EntityState.Modified;
                    job.JobState = JobState.Waiting;
                    // In this branch the length is recomputed without the floor, so a 20-second
                    // run stores 0 (0.33 rounds to 0).
                    job.LastExecutionMin = Convert.ToInt32((DateTime.Now - job.LastExecution).TotalMinutes);
                    job.LastError = String.Empty;
                    job.Pid = 0;
                }

                AppConfig.UpdateJob(job);
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("JobLauncher", "UpdateJob", ex);
            }
        }
    }
}
