// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// Raised before appointments are deleted; setting Cancel keeps them.
    /// </summary>
    public class AppointmentRemovingEventArgs : CancelEventArgs
    {
        public AppointmentRemovingEventArgs(IReadOnlyList<AppointmentItem> appointments)
        {
            Appointments = appointments;
        }

        public IReadOnlyList<AppointmentItem> Appointments { get; private set; }
    }
}
