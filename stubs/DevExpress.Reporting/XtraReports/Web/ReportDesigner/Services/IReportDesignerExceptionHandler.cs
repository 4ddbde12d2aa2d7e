// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// turns a report designer error into the message the browser shows.
using System;

namespace DevExpress.XtraReports.Web.ReportDesigner.Services
{
    public interface IReportDesignerExceptionHandler
    {
        string GetExceptionMessage(Exception ex);
    }
}
