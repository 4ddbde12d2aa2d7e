/*
 * Runs an .exe that sits next to the test assembly as a child process in a fresh working folder.
 * It feeds optional standard input, collects output and error, and returns the exit code. HOME,
 * the data folders and TMPDIR all point inside WorkDir, so files the program writes to those
 * places land in WorkDir. ReadFile reads them back, and Dispose deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Pellarex.Tests.Helpers
{
    /// <summary>Starts a built program of the solution as its own process (under Mono where the tests run under Mono) in a scratch folder.</summary>
    public sealed class ProgramRunner : IDisposable
    {
        public string WorkDir { get; } = Path.Combine(Path.GetTempPath(), "pellarex-test-" + Guid.NewGuid().ToString("N"));

        public ProgramRunner()
        {
            Directory.CreateDirectory(WorkDir);
        }

        /// <summary>
        /// The Mono.Runtime type exists only when running under Mono.
        /// </summary>
        public static bool OnMono => Type.GetType("Mono.Runtime") != null;

        /// <summary>The exit code as the operating system reports it (Unix keeps its low byte).</summary>
        public static int ExitCode(int code) => Environment.OSVersion.Platform == PlatformID.Unix ? code & 0xFF : code;

        public int Run(string program, string input, params string[] args)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ProgramRunner).Assembly.Location), program + ".exe");
            // Each argument is wrapped in double quotes, so one containing spaces stays a single
            // argument.
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var info = new ProcessStartInfo
            {
                FileName = OnMono ? "mono" : exe,
                Arguments = OnMono ? "\"" + exe + "\" " + quoted : quoted,
                WorkingDirectory = WorkDir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["HOME"] = WorkDir;
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(WorkDir, "data");
            info.EnvironmentVariables["LOCALAPPDATA"] = Path.Combine(WorkDir, "data");
            info.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(WorkDir, "tmp")).FullName;
            using (Process process = Process.Start(info))
            {
                if (input != null)
                {
                    process.StandardInput.Write(input);
                }
                // Closed even when there is no input, so a program reading to the end of input
                // sees it end instead of waiting.
                process.StandardInput.Close();
                // Both streams are read before the wait, so neither pipe can fill and stall the
                // child. The text stays available on Output and Error after Run returns.
                Output = process.StandardOutput.ReadToEndAsync();
                Error = process.StandardError.ReadToEndAsync();
                // After 120 seconds the process is killed before TimeoutException is thrown.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException(program + " did not end");
                }
                return process.ExitCode;
            }
        }

        public System.Threading.Tasks.Task<string> Output { get; private set; }
        public System.Threading.Tasks.Task<string> Error { get; private set; }

        public string ReadFile(params string[] relative) => File.ReadAllText(Path.Combine(new[] { WorkDir }.Concat(relative).ToArray()));

        public void Dispose()
        {
            // Failures to delete are ignored.
            try { Directory.Delete(WorkDir, true); } catch (Exception) { }
        }
    }
}
