// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// Source of the appointments (any enumerable of objects) with the mappings that read them.
    /// </summary>
    public class DataSource
    {
        public AppointmentMappings AppointmentMappings { get; set; }

        public object AppointmentsSource { get; set; }
    }
}
