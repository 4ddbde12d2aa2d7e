/*
 * Drives job scheduling on a fixed one-minute timer. Start runs on a pool thread and sets jobs
 * left in Running back to Waiting, retrying up to ten times 30 seconds apart. Only after that
 * succeeds does it start the timer. Each tick stops the timer and runs DoWork, which refreshes the
 * watchdog, launches due jobs through the shared JobLauncher and kills timed-out ones. The tick
 * then restarts the timer unless Stop was requested. Stop and the tick share mStopPending and
 * mIsScheduling, so DoStop runs either at once or at the end of the current tick; it kills the
 * workers and resets the stored job states.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.Agent.Schedule
{
    public class ScheduleTimer
    {
        /// <summary>
        /// Tick interval in milliseconds (60 seconds); the watchdog update receives the same value.
        /// </summary>
        private const int TIMER_DELAY = 60000;
        private System.Timers.Timer mTimer;
        /// <summary>
        /// Set by Stop and read by the tick handler, which runs on a timer thread.
        /// </summary>
        private bool mStopPending;
        /// <summary>
        /// True while DoWork is launching jobs; while it is set, Stop leaves the call to DoStop to
        /// the tick handler.
        /// </summary>
        private bool mIsScheduling = false;
        private readonly JobLauncher mJobLauncher;

        public ScheduleTimer()
        {
            this.mJobLauncher = new JobLauncher();
        }

        /// <summary>
        /// Static so that WPLauncher can read it without a reference; when true, jobs run inside
        /// this process instead of as a separate worker executable.
        /// </summary>
        public static Boolean InProcDebug
        {
            get;
            set;
        }

        /// <summary>
        /// Turns on in-process mode and replaces the \Bin\ segment of SearchAppDllPath to find the
        /// overrides: C:\app\Bin\ yields C:\app\Directory.Build.props, where the connection string
        /// is read, and C:\app\ServerFiles\ for ServerFilesPath.
        /// </summary>
        public void StartDebug()
        {
            InProcDebug = true;

            var a = XDocument.Load(ConfigurationManager.AppSettings["SearchAppDllPath"].Replace(@"\Bin\", @"\Directory.Build.props"));
            ConfigurationManager.ConnectionStrings.SetOverride("AppConfig", a.XPathSelectElement("//AppConfigConnectionString").Value);
            ConfigurationManager.AppSettings.SetOverride("ServerFilesPath", ConfigurationManager.AppSettings["SearchAppDllPath"].Replace(@"\Bin\", @"\ServerFiles\"));
            Start();
        }

        public void Start()
        {
            // A new timer is created on each Start; the timer repeats by default, which is why the
            // tick handler stops it before working.
            mTimer = new System.Timers.Timer(TIMER_DELAY);
            mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);

            // The reset runs on a pool thread, so OnStart returns at once even while the job store
            // is unreachable.
            ThreadPoolHelper.QueueUserWorkItem(() =>
                                                    {
                                                        int tryCount = 10;
                                                        Exception localException = null;
                                                        // Up to 10 attempts 30 seconds apart, about five
                                                        // minutes in all; the timer starts only after a
                                                        // successful reset, so if every attempt fails, no
                                                        // scheduling happens.
                                                        while (tryCount > 0)
                                                        {
                                                            try
                                                            {
                                                                var jobs = AppConfig.ReadJobs();

                                                                // Jobs still marked Running at startup have no live
                                                                // worker in this process and are set back to
                                                                // Waiting.
                                                                foreach (var job in jobs.Where(a => a.JobState == JobState.Running))
                                                                {
                                                                    job.JobState = JobState.Waiting;
                                                                    job.State = EntityState.Modified;
                                                                }

                                                                AppConfig.UpdateJobs(jobs);

                                                                mTimer.Start();
                                                            }
                                                            catch (Exception x)
                                                            {
                                                                localException = x;
                                                                --tryCount;
                                                                Thread.Sleep(30 * 1000);
                                                                continue;
                                                            }

                                                            break;
                                                        }
                                                        // tryCount reaches 0 only after ten failures,
                                                        // because a success breaks out of the loop first.
                                                        if (tryCount == 0 && localException != null)
                                                        {
                                                            ServiceUtil.LogError(localException);
                                                            AppConfig.SaveServerError("EstroAFAgent", "Start", localException);
                                                            AgentHelper.SendEstroAFAgentError();
                                                        }
                                                    });
        }

        /// <summary>
        /// If a tick is running, only the flag is set, and the tick handler calls DoStop once
        /// DoWork returns.
        /// </summary>
        public void Stop()
        {
            mStopPending = true;
            if (!mIsScheduling)
                DoStop();
        }

        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps a second tick from starting while this one is still launching
            // jobs.
            mTimer.Stop();
            DoWork();
            if (!mStopPending)
            {
                mTimer.Start();
            }
            else
            {
                DoStop();
            }
        }

        private void DoWork()
        {
            mIsScheduling = true;

            try
            {
                var jobList = ReadJobs();
                // The watchdog is refreshed once per tick, after the job read and before any
                // launch.
                UpdateWatchDog(ScheduleTimer.TIMER_DELAY);

                // Both lists come from the same snapshot read at the start of the tick.
                var jobQueue = jobList.Where(a => a.HasToRun).ToList();
                var jobsKO = jobList.Where(a => a.HasTimeout).ToList();

                foreach (var job in jobQueue)
                {
                    try
                    {
                        // These fields are set before Run, so a failure inside Run still leaves a
                        // record of the attempt; Pid receives the worker's process id.
                        job.JobState = JobState.Running;
                        job.LastExecution = DateTime.Now;
                        job.LastError = String.Empty;
                        job.ExecuteASAP = false;
                        job.Pid = mJobLauncher.Run(job);
                    }
                    catch (Exception ex)
                    {
                        job.JobState = JobState.Waiting;
                        job.LastError = ExceptionHelper.ToString(ex);
                        job.ExecuteASAP = false;

                        AgentHelper.SendAgentError(job, null, ex);
                        ex.AddInfo("Job", "id=" + job.Id + " " + job.Description);
                        AppConfig.SaveServerError("EstroAFAgent", "DoWork_Run", ex);
                    }

                    // The job is saved whether Run succeeded or not; on failure the catch has
                    // already put it back to Waiting with the error text.
                    UpdateJob(job);
                }

                mIsScheduling = false;

                foreach (var job in jobsKO)
                {
                    try
                    {
                        mJobLauncher.KillExpired(job);
                    }
                    catch (Exception ex)
                    {
                        ex.AddInfo("Job", "id=" + job.Id + " " + job.Description);
                        AppConfig.SaveServerError("EstroAFAgent", "DoWork_Kill", ex);
                        AgentHelper.SendAgentError(job, null, ex);
                    }
                }

            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("EstroAFAgent", "DoWork", ex);
                AgentHelper.SendEstroAFAgentError();
            }
        }

        private void UpdateJob(JobEntity job)
        {
            job.State = EntityState.Modified;
            AppConfig.UpdateJob(job);
        }

        private void UpdateWatchDog(int timerDelayMilliSec)
        {
            AppConfig.UpdateWatchDog(timerDelayMilliSec);
        }

        /// <summary>
        /// Halts the timer and kills every tracked worker, then reads all jobs; those that were
        /// Running lose their Pid, every job that is not Disabled is set to Waiting and Modified,
        /// and the whole list is saved.
        /// </summary>
        private void DoStop()
        {
            mTimer.Stop();
            mJobLauncher.Shutdown();

            var jobList = ReadJobs();
            foreach (var job in jobList)
            {
                if (job.JobState == JobState.Running)
                {
                    job.JobState = JobState.Waiting;
                    job.Pid = 0;
                }
                // Disabled jobs keep their state and are not flagged Modified.
                if (job.JobState != JobState.Disabled)
                {
                    job.State = EntityState.Modified;
                    job.JobState = JobState.Waiting;
                }
            }
            SaveJobList(jobList);
        }

        private List<JobEntity> ReadJobs()
        {
            return AppConfig.ReadJobs();
        }

        private void SaveJobList(List<JobEntity> jobList)
        {
            AppConfig.UpdateJobs(jobList);
        }
    }
}
