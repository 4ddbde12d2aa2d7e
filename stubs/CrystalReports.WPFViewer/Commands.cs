// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Windows.Input;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Commands of the viewer. WorkingDone is executed by the viewer itself when it has finished
    /// loading or moving, so a container can follow the current page.
    /// </summary>
    public static class Commands
    {
        public static readonly RoutedCommand WorkingDone = new RoutedCommand("WorkingDone", typeof(Commands));

        public static readonly RoutedCommand FitToWidthCommand = new RoutedCommand("FitToWidthCommand", typeof(Commands));
    }
}
