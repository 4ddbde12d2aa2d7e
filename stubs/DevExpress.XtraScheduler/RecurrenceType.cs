// Stand-in for the DevExpress scheduler core (assembly DevExpress.XtraScheduler.Core, namespace
// DevExpress.XtraScheduler), which no package registry serves. Only the members the CRM parts call
// are here, written from those calls.

namespace DevExpress.XtraScheduler
{
    /// <summary>
    /// How often a recurring appointment repeats.
    /// </summary>
    public enum RecurrenceType
    {
        Daily = 0,
        Weekly = 1,
        Monthly = 2,
        Yearly = 3,
        Minutely = 4,
        Hourly = 5
    }
}
