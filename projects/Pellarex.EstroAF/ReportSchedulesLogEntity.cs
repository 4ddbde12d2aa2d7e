/*
 * Log row for a report schedule run, with each property mapped to a column. These are plain
 * auto-properties with no change notifications and no DataMember, so none of these five is in the
 * data contract.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://schemas.entities.example/entity")]
    public class ReportSchedulesLogEntity : AbstractUpdatableEntity
    {

        public ReportSchedulesLogEntity()
        {


        }

        [Column("IdLog")]
        public int IdLog { get; set; }
        [Column("ScheduleName")]
        public string ScheduleName { get; set; }
        [Column("ScheduleState")]
        public ReportScheduleExecutionState ScheduleState { get; set; }
        [Column("Reason")]
        public string Reason { get; set; }
        [Column("LastExecutionTime")]
        public DateTime LastExecutionTime { get; set; }

    }
}
