/*
 * Stores, per tenant, an executable's last check time and next scheduled run, together with an
 * EntityState for the update path.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class ExecutableStatus : IUpdatableEntity
    {
        [Column()]
        public String ExecutableName { get; set; }

        [Column()]
        public Int32 IDTenant { get; set; }

        [Column()]
        public DateTime LastCheck { get; set; }

        [Column()]
        public DateTime ScheduledRun { get; set; }

        /// <summary>
        /// State has no Column attribute, unlike every other property here.
        /// </summary>
        public EntityState State { get; set; }
    }

}
