// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// start-up settings of the web document viewer.
using System.Web.SessionState;

namespace DevExpress.XtraReports.Web.WebDocumentViewer
{
    public static class WebDocumentViewerBootstrapper
    {
        public static SessionStateBehavior SessionState { get; set; }
    }
}
