// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

using System.Windows.Controls;

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Set of the documents open in the viewer, one tab each; MainDoc is the report itself and
    /// stays null until it has been loaded.
    /// </summary>
    public class ReportAlbum : Control
    {
        private readonly TabControl tabViews = new TabControl();

        public DocumentControl MainDoc { get; private set; }

        internal void SetMainDoc(DocumentControl doc)
        {
            MainDoc = doc;
            tabViews.Items.Clear();
            if (doc != null)
            {
                tabViews.Items.Add(new DocumentView(doc));
                tabViews.SelectedIndex = 0;
            }
        }
    }
}
