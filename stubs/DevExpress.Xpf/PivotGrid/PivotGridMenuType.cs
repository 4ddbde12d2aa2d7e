// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// The part of the grid whose context menu is opening.
    /// </summary>
    public enum PivotGridMenuType
    {
        Header,
        HeaderArea,
        FieldValue,
        Cell,
        Background
    }
}
