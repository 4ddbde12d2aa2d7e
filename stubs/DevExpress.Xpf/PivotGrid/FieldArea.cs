// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// Area of the pivot grid a field is placed in.
    /// </summary>
    public enum FieldArea
    {
        RowArea = 0,
        ColumnArea = 1,
        FilterArea = 2,
        DataArea = 3
    }
}
