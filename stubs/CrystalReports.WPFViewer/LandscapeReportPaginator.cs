// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Windows;
using System.Windows.Controls;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Paginator for landscape reports: the page takes the printable area of the chosen printer
    /// turned sideways, the longer side across.
    /// </summary>
    public class LandscapeReportPaginator : ReportPaginator
    {
        public LandscapeReportPaginator(PrintDialog printDialog, DocumentControl document)
            : base(document, new Size(System.Math.Max(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight), System.Math.Min(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight)))
        {
        }
    }
}
