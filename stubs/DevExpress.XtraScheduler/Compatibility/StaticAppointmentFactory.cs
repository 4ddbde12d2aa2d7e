// Stand-in for the DevExpress scheduler core (assembly DevExpress.XtraScheduler.Core, namespace
// DevExpress.XtraScheduler.Compatibility), which no package registry serves. Only the members the
// CRM parts call are here, written from those calls.

namespace DevExpress.XtraScheduler.Compatibility
{
    /// <summary>
    /// Creates appointments outside a scheduler storage.
    /// </summary>
    public static class StaticAppointmentFactory
    {
        public static Appointment CreateAppointment(AppointmentType type)
        {
            return new Appointment(type);
        }
    }
}
