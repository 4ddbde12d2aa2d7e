/*
 * Groups the inputs for a sync run: an app config connection string plus two per-source lists, one
 * of tables to import and one of sync parameters. Each entry in both lists carries an IdTenant and
 * a DBSource.
 */
using System.Collections.Generic;
namespace OnlineGateway
{
    public class SyncThreadExecutionParameters
    {
        public ApplicationConfig ApplicationConfig { get; set; }
        public SyncConfig SyncConfig { get; set; }
    }

    public class ApplicationConfig
    {
        public string AppConfigCnnString { get; set; }
    }

    public class SyncConfig
    {
        /// <summary>
        /// Nothing here links entries across the two lists except their shared IdTenant and
        /// DBSource values.
        /// </summary>
        public List<DBSourceImportTables> ImportTables { get; set; }
        public List<DBSourceSyncParam> DBSourceSyncParams { get; set; }
    }

    public class DBSourceImportTables
    {
        public int IdTenant { get; set; }
        public string DBSource { get; set; }
        public List<string> ImportTables { get; set; }
    }

    public class DBSourceSyncParam
    {
        public string DBSource { get; set; }
        public int IdTenant { get; set; }
        public int Frequency { get; set; }
        public int ConnectionTimeout { get; set; }
    }
}
