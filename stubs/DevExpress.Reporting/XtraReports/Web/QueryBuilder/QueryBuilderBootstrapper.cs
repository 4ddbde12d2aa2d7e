// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// start-up settings of the query builder.
using System.Web.SessionState;

namespace DevExpress.XtraReports.Web.QueryBuilder
{
    public static class QueryBuilderBootstrapper
    {
        public static SessionStateBehavior SessionState { get; set; }
    }
}
