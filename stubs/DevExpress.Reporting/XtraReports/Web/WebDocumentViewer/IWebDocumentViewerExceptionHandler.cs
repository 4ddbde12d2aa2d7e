// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// turns a document viewer error into the message the browser shows.
using System;

namespace DevExpress.XtraReports.Web.WebDocumentViewer
{
    public interface IWebDocumentViewerExceptionHandler
    {
        string GetExceptionMessage(Exception ex);
    }
}
