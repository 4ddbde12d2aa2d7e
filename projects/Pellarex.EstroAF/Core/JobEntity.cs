/*
 * Represents a scheduled job row and decides, from its state and times, whether it is due to run
 * or has timed out. HasToRun and HasTimeout are computed on each read from the mapped columns and
 * store nothing. CalculateNextExecution derives NextExecution from LastExecution and Freq through
 * JobFrequencyExt.Add.
 */
using Pellarex.Agent.Schedule;
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class JobEntity : IUpdatableEntity
    {
        [Column("Id")]
        public int Id { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("JobQualifiedName")]
        public string JobQualifiedName { get; set; }

        [Column("XmlCommand")]
        public string XmlCommand { get; set; }

        [Column("Freq")]
        public JobFrequency Freq { get; set; }

        [Column("JobState")]
        public JobState JobState { get; set; }

        [Column("NextExecution")]
        public DateTime NextExecution { get; set; }

        [Column("LastExecution")]
        public DateTime LastExecution { get; set; }

        [Column("LastExecutionMin")]
        public int LastExecutionMin { get; set; }

        [Column("LastError")]
        public string LastError { get; set; }

        [Column("PID")]
        public Int32 Pid { get; set; }

        /// <summary>
        /// State has no Column attribute and is not read from the database.
        /// </summary>
        public EntityState State { get; set; }

        /// <summary>
        /// Indica se il job è in stato "Accodato", infatti è corretto rieseguirlo anche senza controllare se è il "momento".
        /// </summary>
        public bool HasToRun
        {
            get
            {
                // ForceRunning, or the ExecuteASAP flag in any state, makes the job due at once,
                // whatever the schedule says.
                if (JobState == JobState.ForceRunning || this.ExecuteASAP)
                    return true;

                if (JobState == JobState.Waiting)
                {
                    // A waiting job that has never run, with LastExecution still equal to
                    // DBHelper.NullDateValue, is due immediately.
                    if (LastExecution == DBHelper.NullDateValue)
                    {
                        return true;
                    }

                    // Otherwise it is due only once now is strictly past NextExecution; for
                    // example, NextExecution 10:00 and now 10:01 gives +1 minute, so true, while
                    // exactly 10:00 gives 0, so false.
                    return ((DateTime.Now - this.NextExecution).TotalMinutes > 0);
                }
                else
                    return false;
            }
        }

        [Column("Timeout")]
        public Int32 Timeout { get; set; }

        /// <summary>
        /// Indica che il job è in esecuzione ma ha superato il periodo di Timeout.
        /// </summary>
        public bool HasTimeout
        {
            get
            {
                // A Timeout of zero turns the check off.
                if (Timeout == 0)
                    return false;

                // Only a running job with a positive Pid can time out; for example, LastExecution
                // 9:00 with Timeout 30 times out from 9:30 on, since the comparison is >=.
                if ((JobState == JobState.Running) && (Pid > 0))
                {
                    if (DateTime.Now >= LastExecution.AddMinutes(Timeout))
                        return true;
                }
                return false;
            }
        }

        [Column("ExecuteASAP ")]
        public bool ExecuteASAP { get; set; }

        /// <summary>
        /// Calcola la prossima esecuzione del job sulla base della frequenza
        /// </summary>
        public void CalculateNextExecution()
        {
            // The base is LastExecution, not the current time, so set LastExecution before
            // calling.
            NextExecution = JobFrequencyExt.Add(LastExecution, Freq);
        }
    }
}
