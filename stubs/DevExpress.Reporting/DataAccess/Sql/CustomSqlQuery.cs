// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a query given as SQL text.
namespace DevExpress.DataAccess.Sql
{
    public class CustomSqlQuery : SqlQuery
    {
        public string Sql { get; set; }
    }
}
