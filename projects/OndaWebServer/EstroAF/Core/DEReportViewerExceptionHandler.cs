/*
 * Document viewer exception handler that logs each exception via AppConfig.SaveServerError, then
 * returns the base handler's message unchanged.
 */
using DevExpress.XtraReports.Web.WebDocumentViewer;
using System;
using System.Web;

namespace Pellarex.EstroAF.Core
{
    class DEReportViewerExceptionHandler : WebDocumentViewerExceptionHandler
    {
        public override string GetExceptionMessage(Exception ex)
        {
            AppConfig.SaveServerError("DEReportViewerExceptionHandler", "GetExceptionMessage", ex);
            return base.GetExceptionMessage(ex);
        }
    }
}
