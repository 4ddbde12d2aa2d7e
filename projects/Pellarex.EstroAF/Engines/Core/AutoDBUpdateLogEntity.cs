/*
 * A record of one automatic database upgrade run: which tenant and database source it touched,
 * when it started and ended, its full text log, whether it succeeded, and a Sent flag.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Engines.Core
{
    public class AutoDBUpdateLogEntity : AbstractUpdatableEntity
    {
        [Column]
        public int IDLog { get; set; }

        [Column]
        public int IDTenant { get; set; }

        [Column]
        public string DBSource { get; set; }

        [Column]
        public DateTime StartTime { get; set; }

        [Column]
        public DateTime EndTime { get; set; }

        [Column]
        public string LogContent { get; set; }

        [Column]
        public bool ExecutionResult { get; set; }

        /// <summary>
        /// CloudUpgradeDBEngine.SaveLog always writes this as false.
        /// </summary>
        [Column]
        public bool Sent { get; set; }
    }
}
