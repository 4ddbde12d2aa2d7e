// Stand-in for the DevExpress scheduler core (assembly DevExpress.XtraScheduler.Core, namespace
// DevExpress.XtraScheduler), which no package registry serves. Only the members the CRM parts call
// are here, written from those calls.

namespace DevExpress.XtraScheduler
{
    /// <summary>
    /// Kind of appointment; a Pattern holds the recurrence rule of a series.
    /// </summary>
    public enum AppointmentType
    {
        Normal = 0,
        Pattern = 1,
        Occurrence = 2,
        ChangedOccurrence = 3,
        DeletedOccurrence = 4
    }
}
