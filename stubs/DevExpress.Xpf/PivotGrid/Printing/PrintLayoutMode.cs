// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

namespace DevExpress.Xpf.PivotGrid.Printing
{
    /// <summary>
    /// How a printed pivot grid is split into pages.
    /// </summary>
    public enum PrintLayoutMode
    {
        Auto = 0,
        SinglePageLayout = 1,
        MultiplePagesLayout = 2
    }
}
