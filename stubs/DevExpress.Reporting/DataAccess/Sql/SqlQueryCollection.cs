// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the queries of a SQL data source.
using System.Collections.ObjectModel;

namespace DevExpress.DataAccess.Sql
{
    public class SqlQueryCollection : Collection<SqlQuery>
    {
    }
}
