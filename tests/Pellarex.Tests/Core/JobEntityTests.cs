/*
 * Checks JobEntity's scheduling rules. CalculateNextExecution adds the frequency's interval to
 * LastExecution, HasToRun decides whether a job is due given its state, its times and ExecuteASAP,
 * and HasTimeout whether a running job with a process has overrun its minutes.
 */
using System;
using Pellarex.Agent.Schedule;
using Pellarex.EstroAF.Core;
using Xunit;

namespace Pellarex.Tests.Core
{
    public class JobEntityTests
    {
        private static DateTime Next(DateTime last, JobFrequency freq)
        {
            var job = new JobEntity { LastExecution = last, Freq = freq };
            job.CalculateNextExecution();
            return job.NextExecution;
        }

        [Fact]
        public void Next_execution_follows_the_frequency_from_the_last_execution()
        {
            // With 31 January 2024 at 10:00 as the base, the monthly step lands on 29 February, so
            // the day is clamped to that month's end.
            var last = new DateTime(2024, 1, 31, 10, 0, 0);

            Assert.Equal(new DateTime(2024, 1, 31, 10, 15, 0), Next(last, JobFrequency.FifteenMinutes));
            Assert.Equal(new DateTime(2024, 1, 31, 11, 30, 0), Next(last, JobFrequency.OneHourAndHalf));
            Assert.Equal(new DateTime(2024, 1, 31, 22, 0, 0), Next(last, JobFrequency.HalfDay));
            Assert.Equal(new DateTime(2024, 2, 7, 10, 0, 0), Next(last, JobFrequency.OneAtWeek));
            Assert.Equal(new DateTime(2024, 2, 29, 10, 0, 0), Next(last, JobFrequency.OneAtMonth));
            // Unknown has no interval and throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => Next(last, JobFrequency.Unknown));
        }

        [Fact]
        public void A_job_runs_when_forced_asap_never_run_or_due_and_only_while_waiting()
        {
            DateTime now = DateTime.Now;
            Func<JobState, DateTime, DateTime, bool, bool> hasToRun = (state, last, next, asap) =>
                new JobEntity { JobState = state, LastExecution = last, NextExecution = next, ExecuteASAP = asap }.HasToRun;

            // ForceRunning runs whatever the next time is, and ExecuteASAP runs even a Disabled
            // job.
            Assert.True(hasToRun(JobState.ForceRunning, now, now.AddHours(1), false));
            Assert.True(hasToRun(JobState.Disabled, now, now.AddHours(1), true));
            // A Waiting job whose LastExecution is MinValue has never run and is due at once.
            Assert.True(hasToRun(JobState.Waiting, DateTime.MinValue, now.AddHours(1), false));
            Assert.True(hasToRun(JobState.Waiting, now.AddHours(-1), now.AddMinutes(-1), false));
            Assert.False(hasToRun(JobState.Waiting, now.AddHours(-1), now.AddMinutes(5), false));
            // A Running job is not started again even when due, and a Disabled one is not run even
            // if it has never run.
            Assert.False(hasToRun(JobState.Running, now.AddHours(-1), now.AddMinutes(-1), false));
            Assert.False(hasToRun(JobState.Disabled, DateTime.MinValue, now.AddMinutes(-1), false));
        }

        [Fact]
        public void A_running_job_with_a_process_times_out_after_its_minutes()
        {
            DateTime now = DateTime.Now;
            Func<JobState, int, int, DateTime, bool> hasTimeout = (state, pid, timeout, last) =>
                new JobEntity { JobState = state, Pid = pid, Timeout = timeout, LastExecution = last }.HasTimeout;

            // With Timeout 30 and a last run 31 minutes ago the job times out. A zero Timeout, a
            // zero Pid or a state other than Running gives no timeout, even a day later.
            Assert.True(hasTimeout(JobState.Running, 42, 30, now.AddMinutes(-31)));
            Assert.False(hasTimeout(JobState.Running, 42, 30, now.AddMinutes(-10)));
            Assert.False(hasTimeout(JobState.Running, 42, 0, now.AddDays(-1)));
            Assert.False(hasTimeout(JobState.Running, 0, 30, now.AddDays(-1)));
            Assert.False(hasTimeout(JobState.Waiting, 42, 30, now.AddDays(-1)));
        }
    }
}
