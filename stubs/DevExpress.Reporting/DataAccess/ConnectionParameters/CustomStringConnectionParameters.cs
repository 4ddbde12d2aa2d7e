// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// connection settings given as a whole connection string.
namespace DevExpress.DataAccess.ConnectionParameters
{
    public class CustomStringConnectionParameters : DataConnectionParametersBase
    {
        public CustomStringConnectionParameters(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public override string GetConnectionString()
        {
            return ConnectionString;
        }
    }
}
