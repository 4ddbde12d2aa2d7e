// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// Names of the source members the appointments are read from.
    /// </summary>
    public class AppointmentMappings
    {
        public string Id { get; set; }

        public string Start { get; set; }

        public string End { get; set; }

        public string Subject { get; set; }

        public string Description { get; set; }
    }
}
