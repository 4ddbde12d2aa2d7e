// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Windows.Media;

namespace CrystalDecisions.CrystalReports.ViewerObjectModel
{
    /// <summary>
    /// Handler of the viewer's Error event; the arguments carry the exception met.
    /// </summary>
    public delegate void ExceptionEventHandler(object source, ExceptionEventArgs e);
}
