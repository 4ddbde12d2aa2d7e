// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the settings of a SQL Server connection.
using System.Data.SqlClient;

namespace DevExpress.DataAccess.ConnectionParameters
{
    /// <summary>
    /// Builds a SQL Server connection string: integrated security for Windows authorization, else
    /// user name and password.
    /// </summary>
    public class MsSqlConnectionParameters : DataConnectionParametersBase
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public MsSqlAuthorizationType AuthorizationType { get; set; }

        public override string GetConnectionString()
        {
            var builder = new SqlConnectionStringBuilder { DataSource = ServerName, InitialCatalog = DatabaseName };
            if (AuthorizationType == MsSqlAuthorizationType.Windows)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = UserName;
                builder.Password = Password;
            }
            return builder.ConnectionString;
        }
    }
}
