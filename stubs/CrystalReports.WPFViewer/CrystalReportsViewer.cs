// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Windows;
using System.Windows.Controls;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// The viewer control: its content is the ViewerCore that holds the report. ViewChange is
    /// raised whenever the page or the zoom shown changes.
    /// </summary>
    public class CrystalReportsViewer : ContentControl
    {
        public CrystalReportsViewer()
        {
            ViewerCore = new ViewerCore();
            ViewerCore.ViewChanged += (s, e) => ViewChange?.Invoke(this, new RoutedEventArgs());
            Content = ViewerCore;
        }

        public ViewerCore ViewerCore { get; private set; }

        public bool ShowRefreshButton { get; set; }

        public bool ShowToolbar { get; set; }

        /// <summary>
        /// Window that owns the viewer's dialogs.
        /// </summary>
        public Window Owner { get; set; }

        public event RoutedEventHandler ViewChange;
    }
}
