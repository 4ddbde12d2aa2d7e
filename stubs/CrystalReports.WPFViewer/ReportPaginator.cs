// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Paginator over the pages of a report document, each page sized to the printable area.
    /// </summary>
    public class ReportPaginator : DocumentPaginator
    {
        private Size mPageSize;

        public ReportPaginator(DocumentControl document, Size pageSize)
        {
            Document = document;
            mPageSize = pageSize;
        }

        protected DocumentControl Document { get; private set; }

        public override bool IsPageCountValid { get { return true; } }

        public override int PageCount { get { return Document == null ? 0 : Document.Pages.Count; } }

        public override Size PageSize
        {
            get { return mPageSize; }
            set { mPageSize = value; }
        }

        public override IDocumentPaginatorSource Source { get { return null; } }

        public override DocumentPage GetPage(int pageNumber)
        {
            return new DocumentPage(new DrawingVisual(), PageSize, new Rect(PageSize), new Rect(PageSize));
        }
    }
}
