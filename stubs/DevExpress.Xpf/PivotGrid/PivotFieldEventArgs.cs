// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

using System;

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// Names the field whose area or filter changed.
    /// </summary>
    public class PivotFieldEventArgs : EventArgs
    {
        public PivotFieldEventArgs(PivotGridField field)
        {
            Field = field;
        }

        public PivotGridField Field { get; private set; }
    }
}
