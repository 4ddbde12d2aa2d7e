// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the connection strings of the application's configuration file, offered to the report designer.
using System.Collections.Generic;
using System.Configuration;
using DevExpress.DataAccess.ConnectionParameters;

namespace DevExpress.DataAccess.Native
{
    public static class AppConfigHelper
    {
        public static Dictionary<string, string> GetConnections()
        {
            var result = new Dictionary<string, string>();
            foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
            {
                result[settings.Name] = settings.ConnectionString;
            }
            return result;
        }

        public static DataConnectionParametersBase LoadConnectionParameters(string name)
        {
            var settings = ConfigurationManager.ConnectionStrings[name];
            return settings == null ? null : new CustomStringConnectionParameters(settings.ConnectionString);
        }
    }
}
