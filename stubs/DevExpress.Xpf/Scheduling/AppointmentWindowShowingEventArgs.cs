// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// Raised before the scheduler opens its edit window for an appointment; a new appointment
    /// has no Id. Setting Cancel stops the window.
    /// </summary>
    public class AppointmentWindowShowingEventArgs : CancelEventArgs
    {
        public AppointmentWindowShowingEventArgs(AppointmentItem appointment)
        {
            Appointment = appointment;
        }

        public AppointmentItem Appointment { get; private set; }
    }
}
