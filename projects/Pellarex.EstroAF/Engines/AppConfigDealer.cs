/*
 * Builds a DataDB from the parsed AppConfig connection string, with the database name replaced by
 * "AppConfigDealer" before the connection is created.
 */
namespace Pellarex.EstroAF.Engines
{
    using Pellarex.EstroAF.Core;
    using System.Configuration;

    public static class AppConfigDealer
    {
        public static DataDB GetDataDB()
        {
            DatabaseInfo databaseInfo = ConnectionStringHelper.GetDatabaseInfo(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            databaseInfo.DatabaseName = "AppConfigDealer";
            return DataDBFactory.DBCreate(databaseInfo);
        }
    }
}
