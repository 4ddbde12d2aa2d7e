// Stand-in for the DevExpress scheduler core (assembly DevExpress.XtraScheduler.Core, namespace
// DevExpress.XtraScheduler), which no package registry serves. Only the members the CRM parts call
// are here, written from those calls.

namespace DevExpress.XtraScheduler
{
    /// <summary>
    /// How a recurrence ends: never, after a number of occurrences, or on a date.
    /// </summary>
    public enum RecurrenceRange
    {
        NoEndDate = 0,
        OccurrenceCount = 1,
        EndByDate = 2
    }
}
