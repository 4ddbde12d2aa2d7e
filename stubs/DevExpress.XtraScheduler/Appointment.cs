// Stand-in for the DevExpress scheduler core (assembly DevExpress.XtraScheduler.Core, namespace
// DevExpress.XtraScheduler), which no package registry serves. Only the members the CRM parts call
// are here, written from those calls.

using System.Runtime.Serialization;

namespace DevExpress.XtraScheduler
{
    /// <summary>
    /// A scheduler appointment: its kind and, for a pattern, its recurrence rule.
    /// </summary>
    [DataContract]
    public class Appointment
    {
        public Appointment(AppointmentType type)
        {
            Type = type;
            RecurrenceInfo = new RecurrenceInfo();
        }

        [DataMember]
        public AppointmentType Type { get; set; }

        [DataMember]
        public RecurrenceInfo RecurrenceInfo { get; set; }
    }
}
