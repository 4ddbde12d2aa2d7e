// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the default handler: the message is the exception's own.
using System;

namespace DevExpress.XtraReports.Web.WebDocumentViewer
{
    public class WebDocumentViewerExceptionHandler : IWebDocumentViewerExceptionHandler
    {
        public virtual string GetExceptionMessage(Exception ex)
        {
            return ex.Message;
        }
    }
}
