// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Tab of the album that shows one document: the main report or a drilled-down part.
    /// </summary>
    public class DocumentView
    {
        public DocumentView(DocumentControl doc)
        {
            Doc = doc;
        }

        public DocumentControl Doc { get; private set; }
    }
}
