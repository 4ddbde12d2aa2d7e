// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// turns a query builder error into the message the browser shows.
using System;

namespace DevExpress.XtraReports.Web.QueryBuilder.Services
{
    public interface IQueryBuilderExceptionHandler
    {
        string GetExceptionMessage(Exception ex);
    }
}
