// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// how a SQL Server connection authenticates.
namespace DevExpress.DataAccess.ConnectionParameters
{
    public enum MsSqlAuthorizationType
    {
        Windows,
        SqlServer
    }
}
