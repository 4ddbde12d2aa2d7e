// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

namespace DevExpress.Xpf.Scheduling
{
    public class MonthView : SchedulerViewBase
    {
        public override ViewType ViewType { get { return ViewType.Month; } }
    }
}
