/*
 * Report designer and query builder exception handlers that record each exception through
 * AppConfig.SaveServerError, tagged with the handler and method name, and then return the base
 * DevExpress handler's message unchanged.
 */
using DevExpress.XtraReports.Web.ReportDesigner.Services;
using DevExpress.XtraReports.Web.QueryBuilder.Services;
using System;
using System.Web;

namespace Pellarex.EstroAF.Core
{
    class DEReportDesignerExceptionHandler : ReportDesignerExceptionHandler
    {
        public override string GetExceptionMessage(Exception ex)
        {
            // Logging comes before the base call, so the error is recorded whatever message the
            // client receives.
            AppConfig.SaveServerError("DEReportDesignerExceptionHandler", "GetExceptionMessage", ex);
            return base.GetExceptionMessage(ex);
        }
    }
    class DEQueryBuilderExceptionHandler : QueryBuilderExceptionHandler
    {
        public override string GetExceptionMessage(Exception ex)
        {
            AppConfig.SaveServerError("DEQueryBuilderExceptionHandler", "GetExceptionMessage", ex);
            return base.GetExceptionMessage(ex);
        }
    }
}
