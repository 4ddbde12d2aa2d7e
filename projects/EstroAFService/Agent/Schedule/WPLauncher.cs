/*
 * Runs one job and reports its outcome through a callback. Normally ExecuteAsync starts a worker
 * executable with the job name as its argument and writes a JSON settings dictionary to its
 * standard input. It collects stdout and stderr asynchronously and, when the process exits, builds
 * a MessageList for the callback. In debug mode it creates the worker type in-process on a pool
 * thread and calls its Go method instead. KillProcess and Shutdown detach the event handlers
 * before killing, so a killed worker never raises the callback.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Pellarex.Agent.Schedule
{
    /// <summary>
    /// Rappresenta il processo che esegue il singolo comando
    /// </summary>
    public class WPLauncher
    {
        JobEntity mJobEntity;
        /// <summary>
        /// Invoked once, either from Process_Exited or from the debug work item, and then cleared.
        /// </summary>
        Action<JobEntity, MessageList> mCallback;
        Process mProcess;
        /// <summary>
        /// Process_Exited and Dispose set the buffers to null, so a launcher serves a single run.
        /// </summary>
        StringBuilder mErrorStrem;
        StringBuilder mOutputStrem;
        bool mProcessKilled;

        /// <summary>
        /// Stays -1 until a process starts, and remains -1 in debug mode.
        /// </summary>
        public Int32 Pid { get; private set; }
        public DateTime Started { get; private set; }

        public WPLauncher()
        {
            this.Pid = -1;
            this.mErrorStrem = new StringBuilder();
            this.mOutputStrem = new StringBuilder();
        }

        public Int32 ExecuteAsync(JobEntity entity, Action<JobEntity, MessageList> callback)
        {
            this.mJobEntity = entity;
            this.mCallback = callback;

            if (ScheduleTimer.InProcDebug)
            {
                // Debug mode returns -1 at once and runs the job on a pool thread after a 300 ms
                // pause.
                ThreadPool.QueueUserWorkItem(x =>
                {
                    Thread.Sleep(300);
                    object h = TypeHelper.Create("EstroAFWP.RunInSync, EstroAFWP.exe");

                    try
                    {
                        // Go is called by reflection with the job name and XML command; its
                        // MessageList result goes straight to the callback.
                        var messageList = (MessageList) h.GetType().GetMethod("Go").Invoke(h, new object[] { entity.JobQualifiedName, entity.XmlCommand });
                        callback(entity, messageList);
                    }
                    catch (Exception ex)
                    {
                        // On failure only a notification is recorded; the callback is not invoked.
                        AppConfig.InsertNotification(NotificationCategory.System, new TextItem(String.Format("Si è verificato un errore in creazione del: {0}", entity.Description), -1), ex);
                    }
                    finally
                    {
                        this.mJobEntity = null;
                        this.mCallback = null;
                        this.mProcess = null;
                    }
                });
            }
            else
            { 
                // Settings and the XML command go as JSON on standard input; only the job name
                // goes on the command line.
                var jsonParams = PrepareInputForWP(entity);

                var executableName = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "EstroAFWP.exe");

                var startInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    FileName = executableName,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    Arguments = entity.JobQualifiedName
                };
                this.mProcess = Process.Start(startInfo);
                // Exited is raised only when EnableRaisingEvents is true.
                this.mProcess.EnableRaisingEvents = true;
                this.mProcess.Exited += this.Process_Exited;
                this.mProcess.OutputDataReceived += this.Process_OutputDataReceived;
                this.mProcess.ErrorDataReceived += this.Process_ErrorDataReceived;

                // Asynchronous reading starts before input is written, so a worker that writes
                // output while still reading input cannot block on a full pipe.
                this.mProcess.BeginOutputReadLine();
                this.mProcess.BeginErrorReadLine();
                this.mProcess.StandardInput.Write(jsonParams);
                this.mProcess.StandardInput.Flush();
                // Closing standard input tells the worker that the JSON has ended.
                this.mProcess.StandardInput.Close();

                this.Pid = this.mProcess.Id;
                this.Started = DateTime.Now;
            }

            return this.Pid;
        }

        /// <summary>
        /// Builds the string dictionary the worker reads from stdin: paths and the IsMultiTenant
        /// flag from app settings, the job's XML command and the AppConfig connection string.
        /// </summary>
        private static string PrepareInputForWP(JobEntity entity)
        {
            return JsonHelper.Serialize(new Dictionary<String, String>
            {
                {"ContextProviderAssembly", ConfigurationManager.AppSettings["ContextProviderAssembly"]},
                {"SearchEstroDllPath", ConfigurationManager.AppSettings["SearchEstroDllPath"]},
                {"SearchAppDllPath", ConfigurationManager.AppSettings["SearchAppDllPath"]},
                {"ServerFilesPath", ConfigurationManager.AppSettings["ServerFilesPath"]},
                {"ExtensionPath", ConfigurationManager.AppSettings["ExtensionPath"]},
                {"IsMultiTenant", ConfigurationManager.AppSettings["IsMultiTenant"]},
                {"JobXmlCommand", entity.XmlCommand},
                {"AppConfig", (String)ConfigurationManager.ConnectionStrings["AppConfig"]},
            });
        }

        public void KillProcess()
        {
            try
            {
                var process = this.mProcess;
                if (process != null)
                {
                    this.RemoveProcessHandlers(process);
                    this.mProcessKilled = true;
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("WPLauncher", "KillProcess", ex);
            }
        }
        /// <summary>
        /// Does the same as KillProcess without setting the killed flag; JobLauncher.Shutdown calls
        /// it while the service stops.
        /// </summary>
        public void Shutdown()
        {
            try
            {
                var process = this.mProcess;
                if (process != null)
                {
                    this.RemoveProcessHandlers(process);
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("WPLauncher", "Shutdown", ex);
            }
        }

        private void RemoveProcessHandlers(Process process)
        {
            if (process != null)
            {
                process.Exited -= this.Process_Exited;
                process.OutputDataReceived -= this.Process_OutputDataReceived;
                process.ErrorDataReceived -= this.Process_ErrorDataReceived;
            }
        }

        private void Process_OutputDataReceived(Object sender, DataReceivedEventArgs e)
        {
            try
            {
                // A null Data value marks the end of the stream and is skipped.
                if (e.Data != null)
                    this.mOutputStrem.AppendLine(e.Data);
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("WPLauncher", "mProcess_OutputDataReceived", ex);
            }
        }
        private void Process_ErrorDataReceived(Object sender, DataReceivedEventArgs e)
        {
            try
            {
                if (e.Data != null)
                    this.mErrorStrem.AppendLine(e.Data);
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("WPLauncher", "mProcess_ErrorDataReceived", ex);
            }
        }

        private void Process_Exited(Object sender, EventArgs e)
        {
            try
            {
                MessageList messageList = new MessageList();

                // Waits until the asynchronous readers have drained stdout and stderr.
                this.mProcess.WaitForExit();

                RemoveProcessHandlers(this.mProcess);

                if (this.mProcessKilled)
                {
                    messageList.Add(new MessageItem("Timeout raggiunto", -1, MessageType.Error));
                }
                else
                {
                    // Exit code 1 and negative codes add error messages; other codes add none, so
                    // exit code 0 yields no error unless stderr has text.
                    if (this.mProcess.ExitCode == 1)
                        messageList.Add(new MessageItem("Il processo stato terminato forzatamente", -1, MessageType.Error));

                    // For example, exit code -5 adds an error whose argument is "-5".
                    if (this.mProcess.ExitCode < 0)
                        messageList.Add(new MessageItem("Codice Errore: {0}", -1, MessageType.Error, new string[] { this.mProcess.ExitCode.ToString() }));
                }

                // Stdout text is added as Info and stderr text as Error, each trimmed and skipped
                // when empty.
                var outputDataReceived = this.mOutputStrem.ToString().Trim();
                if (outputDataReceived.Length > 0)
                    messageList.Add(new MessageItem("OutputDataReceived: {0}", -1, MessageType.Info, new string[] { outputDataReceived }));

                outputDataReceived = this.mErrorStrem.ToString().Trim();
                if (outputDataReceived.Length > 0)
                    messageList.Add(new MessageItem("ErrorDataReceived: {0}", -1, MessageType.Error, new string[] { outputDataReceived }));

                // The buffers are released before the callback, so this launcher cannot report a
                // second time.
                this.mOutputStrem.Clear();
                this.mOutputStrem = null;
                this.mErrorStrem.Clear();
                this.mErrorStrem = null;

                // Runs on the thread that raised Exited; JobLauncher uses it to untrack this
                // launcher and save the job.
                this.mCallback(this.mJobEntity, messageList);

                this.mJobEntity = null;
                this.mCallback = null;
                this.mProcess = null;
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("WPLauncher", "mProcess_Exited", ex);
            }
        }

        /// <summary>
        /// Detaches the handlers and drops the buffers; afterward the launcher cannot run again
        /// because its buffers are null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.RemoveProcessHandlers(this.mProcess);
                this.mErrorStrem.Clear();
                this.mErrorStrem = null;
                this.mOutputStrem.Clear();
                this.mOutputStrem = null;
                this.mProcess = null;
            }
            catch (Exception ex)
            {
                ServiceUtil.LogError(ex);
                AppConfig.SaveServerError("WPLauncher", "Dispose", ex);
            }
        }
    }
}
