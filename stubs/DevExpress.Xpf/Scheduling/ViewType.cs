// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

namespace DevExpress.Xpf.Scheduling
{
    public enum ViewType
    {
        Day = 0,
        WorkWeek = 1,
        Week = 2,
        Month = 3,
        Timeline = 4,
        Agenda = 5,
        List = 6
    }
}
