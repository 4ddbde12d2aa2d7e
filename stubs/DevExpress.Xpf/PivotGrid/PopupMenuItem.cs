// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// One entry of a context menu the grid is about to show; a hidden entry is left out.
    /// </summary>
    public class PopupMenuItem
    {
        public PopupMenuItem()
        {
            IsVisible = true;
        }

        public string Content { get; set; }

        public bool IsVisible { get; set; }
    }
}
