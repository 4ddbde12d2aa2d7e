// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// Raised before a context menu opens: the handler may hide entries of Items.
    /// </summary>
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(PivotGridMenuType menuType, IList<PopupMenuItem> items)
        {
            MenuType = menuType;
            Items = items ?? new List<PopupMenuItem>();
        }

        public PivotGridMenuType MenuType { get; private set; }

        public IList<PopupMenuItem> Items { get; private set; }
    }
}
