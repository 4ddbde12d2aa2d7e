// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Collections.Generic;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// The pages of a report opened in the viewer; pages are numbered from 1.
    /// </summary>
    public class DocumentControl
    {
        public DocumentControl(string reportSource)
        {
            ReportSource = reportSource;
            Pages = new List<PageObject>();
        }

        public string ReportSource { get; private set; }

        public List<PageObject> Pages { get; private set; }

        /// <summary>
        /// Null for a number outside 1..Pages.Count.
        /// </summary>
        public PageObject GetPage(int pageNumber)
        {
            return pageNumber >= 1 && pageNumber <= Pages.Count ? Pages[pageNumber - 1] : null;
        }
    }
}
