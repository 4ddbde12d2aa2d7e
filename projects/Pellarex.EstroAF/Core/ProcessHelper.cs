/*
 * Starts external processes in several ways: plain, with a request for elevation, through cmd.exe
 * with a delay or a captured output log, or hidden with its output read. It also kills processes
 * by executable name and checks whether a given process id is still running. The cmd.exe methods
 * always run in the temp folder and write the command line and exit code through LogHelper.
 * Methods that capture output return a ProcessHelperResult with the exit code and the text from
 * standard output.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System;

namespace Pellarex.EstroAF.Core
{

    #region Helper
    public static class ProcessHelper
    {
        /// <summary>
        /// Run something as admin from a process that is NOT running as admin
        /// </summary>
        /// <param name="pathFileName">Name of process or path to process executable</param>
        /// <param name="args">Arguments</param>
        public static void RunWithElevation(string pathFileName, string args = "")
        {
            // Only starts the process and returns; the caller gets no handle to wait on.
            Process proc = new Process();

            // Always UseShelllExecute for elevation
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.FileName = pathFileName;

            // RunAs if not already Admin
            if (!SystemHelper.IsAdmin)
                proc.StartInfo.Verb = "runas";

            proc.StartInfo.Arguments = args;

            proc.Start();
        }

        /// <summary>
        /// Run something as admin from a process that is NOT running as admin
        /// </summary>
        /// <param name="pathFileName">Name of process or path to process executable</param>
        /// <param name="args">Arguments</param>
        public static Process RunWithElevation(string pathFileName, string workingFolder, string args = "")
        {
            Process proc = new Process();

            // Always UseShelllExecute for elevation
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.FileName = pathFileName;
            proc.StartInfo.WorkingDirectory = workingFolder;
            // RunAs if not already Admin
            if (!SystemHelper.IsAdmin)
                proc.StartInfo.Verb = "runas";

            proc.StartInfo.Arguments = args;

            proc.Start();
            return proc;
        }

        /// <summary>
        /// UseShellExecute is left at its default here, so whether a bare name or a document path
        /// resolves depends on the runtime's default for that property.
        /// </summary>
        public static Process RunProcess(string pathFileName)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = pathFileName;
            proc.Start();
            return proc;
        }

        public static Process RunProcess(string pathFileName, string workingFolder, string arguments)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = pathFileName;
            proc.StartInfo.WorkingDirectory = workingFolder;
            proc.StartInfo.Arguments = arguments;

            proc.Start();
            return proc;
        }

        /// <summary>
        /// Runs a command line through "cmd.exe /c". With no delay it waits and returns the exit
        /// code; with a delay it returns 0 at once without waiting.
        /// </summary>
        public static int ExecuteCmd(string cmdline, int startAfterSeconds = 0)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.CreateNoWindow = false;
            procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            string args = "/c";
            procStartInfo.ErrorDialog = true;

            procStartInfo.FileName = "cmd.exe";
            procStartInfo.WorkingDirectory = Path.GetTempPath();
            LogHelper.Write("cmd.exe " + cmdline);
            if (startAfterSeconds > 0)
            {
                procStartInfo.Arguments = string.Format("{0} ping -n {1} 127.0.0.1 > nul & {2}", args, startAfterSeconds, cmdline);
                Process.Start(procStartInfo);
                return 0;
            }
            else
            {
                procStartInfo.Arguments = string.Format("{0} {1}", args, cmdline);
                Process process = Process.Start(procStartInfo);
                process.WaitForExit();
                LogHelper.Write("Il processo è terminato con codice " + process.ExitCode);
                return process.ExitCode;
            }

        }

        /// <summary>
        /// Reads the whole of standard output before waiting, so the child cannot block on a full
        /// output pipe. The checkExitCode parameter is not read in this method.
        /// </summary>
        public static ProcessHelperResult ExecuteWithElevationCmdWithOutputLog(string cmdline, bool checkExitCode = false)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.CreateNoWindow = true;
            string args = "/c";
            procStartInfo.ErrorDialog = true;

            procStartInfo.FileName = "cmd.exe";
            procStartInfo.WorkingDirectory = Path.GetTempPath();
            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.Arguments = string.Format("{0} {1}", args, cmdline);
            if (!SystemHelper.IsAdmin)
                procStartInfo.Verb = "runas";


            Process process = Process.Start(procStartInfo);
            process.StartInfo.Verb = "runas";
            LogHelper.Write("cmd.exe " + procStartInfo.Arguments);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Removes one trailing line break from the logged and returned text. For "done\r\n",
            // which has length 6, Remove(4) leaves "done".
            if (output.EndsWith(Environment.NewLine))
                output = output.Remove(output.Length - 2);
            LogHelper.Write(output, LogLevel.Detail);

            LogHelper.Write(string.Format("Il processo è terminato con codice {0}\r\n", process.ExitCode));
            return new ProcessHelperResult()
            {
                ExitCode = process.ExitCode,
                Output = output,
            };

        }

        /// <summary>
        /// Captures standard output, logs it at detail level, and, when checkExitCode is set,
        /// throws on any non-zero exit code. timeOut is in milliseconds, and 0 means wait without
        /// limit.
        /// </summary>
        public static ProcessHelperResult ExecuteCmdWithOutputLog(string cmdline, bool checkExitCode = false, int timeOut = 0)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.CreateNoWindow = true;
            string args = "/c";
            procStartInfo.ErrorDialog = true;

            procStartInfo.FileName = "cmd.exe";
            procStartInfo.WorkingDirectory = Path.GetTempPath();
            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.Arguments = string.Format("{0} {1}", args, cmdline);
            Process process = Process.Start(procStartInfo);
            LogHelper.Write("cmd.exe " + procStartInfo.Arguments);
            // Reading starts before the wait, so output that fills the pipe buffer is drained
            // while the process runs and the wait cannot stall on it.
            var outputTask = process.StandardOutput.ReadToEndAsync();
            if (timeOut == 0)
            {
                process.WaitForExit();
            }
            else
            {
                process.WaitForExit(timeOut);
            }
            // Result blocks until the child closes its standard output, so this line can still
            // wait after a timed-out WaitForExit.
            string output = outputTask.Result;
            if (output.EndsWith(Environment.NewLine))
                output = output.Remove(output.Length - 2);
            LogHelper.Write(output, LogLevel.Detail);
            LogHelper.Write(string.Format("Il processo è terminato con codice {0}\r\n", process.ExitCode));
            if (checkExitCode && process.ExitCode != 0)
            {
                throw new Exception(string.Format("Il processo è terminato con exit code diverso da zero (code: {0})", process.ExitCode));
            }
            return new ProcessHelperResult()
            {
                ExitCode = process.ExitCode,
                Output = output,
            };

        }

        /// <summary>
        /// Metodo per uccidere un processo
        /// </summary>
        /// <param name="exe">file exe del processo</param>
        /// <returns></returns>
        public static bool KillProcess(string exe)
        {
            bool retVal = false;
            // Process names omit the extension, so "tool.exe" becomes "tool". Every process with
            // that name is killed, not only one instance.
            var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe));
            if (processes != null)
            {
                foreach (var item in processes)
                {
                    item.Kill();
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Metodo per eseguire un processo nascosto e leggerne l'output
        /// </summary>
        /// <param name="processName">file exe del processo</param>
        /// <param name="arguments">Argomenti del processo</param>
        /// <returns></returns>
        public static ProcessHelperResult RunHiddenProcess(string processName, string arguments)
        {
            string output = "";
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                FileName = processName,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            if (!string.IsNullOrEmpty(arguments))
                startInfo.Arguments = arguments;

            var proc = Process.Start(startInfo);

            // and read output and error output streams:
            proc.BeginErrorReadLine();
            output = proc.StandardOutput.ReadToEnd();
            // ... and wait for exit
            proc.WaitForExit();

            return new ProcessHelperResult() { ExitCode = proc.ExitCode, Output = output };

        }


        /// <summary>
        /// With error set to true, any call to this overload fails at compile time; callers must
        /// use the pid overload.
        /// </summary>
        [Obsolete("utilizzare overload con pid", true)]
        public static bool IsRunning(string processName, string args = null)
        {
            Process[] processes = Process.GetProcesses();
            if (string.IsNullOrEmpty(args))
            {
                return
                    (processes.FirstOrDefault(a => a.ProcessName.ToLower() == processName.ToLower()) != null);
            }
            return (processes.FirstOrDefault(a => ((a.ProcessName.ToLower() == processName.ToLower()) && (a.StartInfo != null) && !string.IsNullOrEmpty(a.StartInfo.Arguments) && (a.StartInfo.Arguments.ToLower() == args.ToLower()))) != null);
        }

        /// <summary>
        /// Metodo che verifica se un processo in esecuzione
        /// </summary>
        /// <param name="processName">Nome del processo</param>
        /// <param name="pid">Id del processo</param>
        /// <returns></returns>
        public static bool IsRunning(string processName, int pid)
        {
            Process process = Process.GetProcesses().FirstOrDefault(p => p.Id == pid);
            return (process != null && process.ProcessName.ToLower() == processName.ToLower());
        }
    }
    #endregion

    #region Viste
    /// <summary>
    /// Carries the exit code and the captured standard output text returned by the methods of
    /// ProcessHelper.
    /// </summary>
    public class ProcessHelperResult
    {
        public int ExitCode { get; set; }
        public string Output { get; set; }
    }
    #endregion
}
