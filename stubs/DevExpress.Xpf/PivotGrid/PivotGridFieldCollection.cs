// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

using System.Collections.ObjectModel;

namespace DevExpress.Xpf.PivotGrid
{
    public class PivotGridFieldCollection : Collection<PivotGridField>
    {
    }
}
