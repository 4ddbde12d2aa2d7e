// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// One page of a loaded report.
    /// </summary>
    public class PageObject
    {
        public PageObject(int pageNumber, PaperOrientation pageOrientation)
        {
            PageNumber = pageNumber;
            PageOrientation = pageOrientation;
        }

        public int PageNumber { get; private set; }

        public PaperOrientation PageOrientation { get; private set; }
    }
}
