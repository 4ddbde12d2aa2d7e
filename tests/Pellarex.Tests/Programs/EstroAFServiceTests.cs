/*
 * Runs one scheduling pass of the agent's ScheduleTimer in process, with the AppConfig connection
 * string pointed at a local listener that accepts and drops every connection, so reading the jobs
 * fails. Private members are reached by reflection: mTimer to check its state and mTimer_Elapsed
 * to run the pass without waiting for the timer. Mono's event log is redirected to a temporary
 * folder for the test and restored afterwards, and the test checks that the failure was written
 * there and that the timer is enabled after the pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Pellarex.Agent.Schedule;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class EstroAFServiceTests
    {
        [Fact]
        public void ScheduleTimer_logs_a_pass_that_cannot_read_the_jobs_and_keeps_its_timer()
        {
            // Plays the SQL Server of the AppConfig connection string: it counts the connections and closes them at once.
            var database = new TcpListener(IPAddress.Loopback, 0);
            database.Start();
            int connections = 0;
            new Thread(() =>
            {
                // AcceptTcpClient throws once the listener is stopped in finally, which ends the
                // loop; the catch keeps that exception off the background thread.
                try { while (true) { TcpClient client = database.AcceptTcpClient(); Interlocked.Increment(ref connections); client.Close(); } }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            // Mono's event log, where ServiceUtil.LogError writes, kept in files of this folder.
            string eventLog = Path.Combine(Path.GetTempPath(), "pellarex-eventlog-" + Guid.NewGuid().ToString("N"));
            // The previous value is kept so finally can restore it, as environment variables are
            // shared by the whole process.
            string eventLogType = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
            System.Timers.Timer timer = null;
            try
            {
                // Connect Timeout=5 bounds how long each attempt waits on the listener that drops
                // it.
                Pellarex.EstroAF.ConfigurationManager.ConnectionStrings.SetOverride("AppConfig",
                    "Server=127.0.0.1," + ((IPEndPoint)database.LocalEndpoint).Port + ";Integrated Security=False;Database=AppConfig;User ID=pellarex;Password=pellarex;Connect Timeout=5");

                var scheduleTimer = new ScheduleTimer();
                scheduleTimer.Start();
                timer = (System.Timers.Timer)typeof(ScheduleTimer).GetField("mTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scheduleTimer);
                // Start leaves the timer disabled; the pass below is what enables it.
                Assert.False(timer.Enabled);

                // One scheduling pass, as the timer runs it every minute.
                typeof(ScheduleTimer).GetMethod("mTimer_Elapsed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scheduleTimer, new object[] { timer, null });

                Assert.True(timer.Enabled);
                Assert.True(connections > 0);
                // Reads every .log file under the folder, at any depth.
                string entries = string.Join(Environment.NewLine, Directory.GetFiles(eventLog, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
                Assert.Contains("Source: EstroAF Agent", entries);
                Assert.Contains("ReadJobs", entries);
            }
            finally
            {
                // The timer is still null if the test failed before the reflection read.
                timer?.Dispose();
                database.Stop();
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", eventLogType);
                try { Directory.Delete(eventLog, true); } catch (Exception) { }
            }
        }
    }
}
