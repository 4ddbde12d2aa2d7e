using System.Diagnostics;
using Pellarex.EstroAF;

namespace Configurator
{
	/// <summary>
	/// Manages the Windows Task Scheduler entry that starts UpdateManager automatically, through
	/// schtasks.exe. The schedule switches (/SC, /MO, ...) come ready-made from the caller.
	/// </summary>
	public static class SchTasksHelper
	{
		/// <summary>
		/// True when schtasks finds a task with this name.
		/// </summary>
		public static bool TaskAlreadyExist(string taskName)
		{
			return RunSchTasks(string.Format("/Query /TN \"{0}\"", taskName)) == 0;
		}

		public static void DeleteTask(string taskName)
		{
			RunSchTasks(string.Format("/Delete /TN \"{0}\" /F", taskName));
		}

		/// <summary>
		/// Creates the task that runs appPath with args at startTime (HH:mm), on the schedule given
		/// by schedulerParameter, which the caller builds from frequency.
		/// </summary>
		public static void CreateTaskInScheduler(FrequencyUpdateType frequency, string taskName, string appPath, string startTime, string args, string schedulerParameter)
		{
			string command = string.Format("/Create /TN \"{0}\" /TR \"\\\"{1}\\\"{2}\" {3} /ST {4} /F", taskName, appPath, args, schedulerParameter, startTime);
			RunSchTasks(command);
		}

		private static int RunSchTasks(string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("schtasks.exe", arguments)
			{
				UseShellExecute = false,
				CreateNoWindow = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			using (Process process = Process.Start(info))
			{
				process.StandardOutput.ReadToEnd();
				process.StandardError.ReadToEnd();
				process.WaitForExit();
				return process.ExitCode;
			}
		}
	}
}
