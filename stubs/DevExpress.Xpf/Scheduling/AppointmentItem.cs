// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

using System;

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// One appointment shown by the scheduler; Id is the value of the mapped id member.
    /// </summary>
    public class AppointmentItem
    {
        public object Id { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string Subject { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The source object the appointment was built from.
        /// </summary>
        public object SourceObject { get; set; }
    }
}
