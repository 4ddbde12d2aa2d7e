// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// Base of the views a scheduler offers; ViewType tells which one.
    /// </summary>
    public abstract class SchedulerViewBase
    {
        public abstract ViewType ViewType { get; }
    }
}
