// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the default handler: the message is the exception's own.
using System;

namespace DevExpress.XtraReports.Web.QueryBuilder.Services
{
    public class QueryBuilderExceptionHandler : IQueryBuilderExceptionHandler
    {
        public virtual string GetExceptionMessage(Exception ex)
        {
            return ex.Message;
        }
    }
}
