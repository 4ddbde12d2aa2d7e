// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Printing;
using System.Windows.Controls;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Print dialog and print run for the document of an album. The dialog the user confirmed is
    /// kept in m_printDlg for the print that follows.
    /// </summary>
    public class PrintControl
    {
        private PrintDialog m_printDlg;

        public ReportAlbum Owner { get; set; }

        public DocumentControl CurrentDoc { get; set; }

        /// <summary>
        /// True when the user confirmed the dialog; the page range is limited to the document's
        /// pages.
        /// </summary>
        public bool? ShowPrintDialog()
        {
            m_printDlg = new PrintDialog();
            m_printDlg.UserPageRangeEnabled = true;
            if (CurrentDoc != null && CurrentDoc.Pages.Count > 0)
            {
                m_printDlg.MinPage = 1;
                m_printDlg.MaxPage = (uint)CurrentDoc.Pages.Count;
            }
            return m_printDlg.ShowDialog();
        }

        /// <summary>
        /// Prints the current document in landscape through the confirmed dialog.
        /// </summary>
        private void PrintToLandscapeXPS()
        {
            if (m_printDlg == null)
            {
                throw new PrintingCanceledException();
            }
            m_printDlg.PrintTicket.PageOrientation = PageOrientation.Landscape;
            m_printDlg.PrintDocument(new LandscapeReportPaginator(m_printDlg, CurrentDoc), "WPFCRViewerReport");
        }
    }
}
