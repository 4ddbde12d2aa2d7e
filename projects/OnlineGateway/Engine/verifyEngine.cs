using Pellarex.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using OnlineGateway.Entity;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace OnlineGateway.Engine
{
    /// <summary>
    /// Engine di gestione sincronizzazione database cloud
    /// </summary>
    public class CloudConfigDBSyncEngine
    {

        /// <summary>
        /// Each request builds its own HttpClient with this timeout and disposes it when the call
        /// ends.
        /// </summary>
        private string mUrlOnlineService;
        private IDatabaseUpdaterLog mLog;
        private int mTimeout;
        /// <summary>
        /// costruzione dell'engin della sincronizzazione
        /// </summary>
        /// <param name="urlOnlineService">l'indirizzo di connessione</param>
        /// <param name="timeoutInSeconds">Timeout</param>
        /// <param name="log">Opzionale, logger se non specificato non gli viene fatto nessun log</param>
        public CloudConfigDBSyncEngine(string urlOnlineService,  int timeoutInSeconds, IDatabaseUpdaterLog log)
        {
            // An empty string is rejected too, and it also raises ArgumentNullException.
            if (string.IsNullOrEmpty(urlOnlineService))
            {
                throw new ArgumentNullException(nameof(urlOnlineService));
            }

            mUrlOnlineService = urlOnlineService;
            // May be null. Every logging call uses ?. so a null logger makes logging a no-op.
            mLog = log;
            // Must be positive. HttpClient rejects a zero or negative Timeout when it is assigned,
            // so every request method would throw.
            mTimeout = timeoutInSeconds;
        }
        /// <summary>
        /// Richiesta Facade del servizio Online per avere l'elenco dei database da importare
        /// </summary>
        /// <param name="idTenant">id Tenant</param>
        /// <param name="dbSource">dbSource</param>
        /// <returns></returns>
        public async Task<List<ImportTable>> GetImportTable(int idTenant, string dbSource)
        {
            DateTime start = DateTime.UtcNow;
            mLog?.Info("REST richiesta elenco tabelle da importare", true);
            using (var client = new System.Net.Http.HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(mTimeout);
                var content = HttpClientHelper.CreateJsonContent(new
                {
                    signature = "<SIGNATURE_SYNCTABLES>",
                    idTenant = idTenant,
                    dbSource = dbSource,
                });

                // Endpoint paths are appended starting with '/', so urlOnlineService is expected
                // without a trailing slash.
                var response = await client.PostAsync($"{mUrlOnlineService}/onlinegateway/config-synctables", content);
                // The duration is logged before the status check, so failed calls also get their
                // timing recorded.
                mLog?.Info($"Response status code: {response.StatusCode} tempo esecuzione: {(DateTime.UtcNow - start).TotalMilliseconds}ms", true);
                // Throws on an error status before the body is read, so Get is reached only for
                // accepted responses.
                HttpClientHelper.ThrowRestExceptionIfAny(response);



                return HttpClientHelper.Get<List<ImportTable>>(response);
            }
        }
        /// <summary>
        /// Metodo di aggiornamento che salva le informazioni di sincronizzazione
        /// </summary>
        /// <param name="cloudSyncInfo">informazioni di sincronizzazione</param>
        /// <returns></returns>
        public async Task UpdateSyncData(SyncDataDBSource cloudSyncInfo)
        {
            DateTime start = DateTime.UtcNow;
            mLog?.Info("REST aggiornamento informazioni di sincronizzazione", true);
            using (var client = new System.Net.Http.HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(mTimeout);
                // cloudSyncInfo must not be null, because its properties are read directly.
                var content = HttpClientHelper.CreateJsonContent(new
                {
                    signature = "<SIGNATURE_UPDSYNCDATA>",
                    forceSync = cloudSyncInfo.ForceSync,
                    lastSync = cloudSyncInfo.LastSync,
                    syncId = cloudSyncInfo.SyncId,
                    idTenant = cloudSyncInfo.IDTenant,
                    dbSource = cloudSyncInfo.DBSource,
                    forceUpdateStructure = cloudSyncInfo.ForceUpdateStructure
                });

                var response = await client.PostAsync($"{mUrlOnlineService}/onlinegateway/config-updsyncdatainfo", content);
                mLog?.Info($"Response status code: {response.StatusCode} tempo esecuzione: {(DateTime.UtcNow - start).TotalMilliseconds}ms", true);
                HttpClientHelper.ThrowRestExceptionIfAny(response);
            }
        }
        /// <summary>
        /// Richiesta Informazioni Connessioen al DB di sorgente
        /// </summary>
        /// <param name="idTenant">id tenant</param>
        /// <param name="dbSource"> dbSource</param>
        /// <returns></returns>
        public async Task<DatabaseInfo> GetDBSourceInfo(int idTenant, string dbSource)
        {
            DateTime start = DateTime.UtcNow;
            mLog?.Info("REST get parametri connessione db cloud", true);
            using (var client = new System.Net.Http.HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(mTimeout);
                var content = HttpClientHelper.CreateJsonContent(new
                {
                    signature = "<SIGNATURE_DBINFO>",
                    idTenant = idTenant,
                    dbSource = dbSource,
                });

                var response = await client.PostAsync($"{mUrlOnlineService}/onlinegateway/config-dbinfoget", content);
                mLog?.Info($"Response status code: {response.StatusCode} tempo esecuzione: {(DateTime.UtcNow - start).TotalMilliseconds}ms", true);
                HttpClientHelper.ThrowRestExceptionIfAny(response);


                return HttpClientHelper.Get<DatabaseInfo>(response);
            }
        }
        /// <summary>
        /// Richiesta info BIScript
        /// </summary>
        /// <param name="idTenant">id tenant</param>
        /// <param name="dbSource"> dbSource</param>
        /// <returns></returns>
        public async Task<PowerBIScript> GetBIScript(int idTenant, string dbSource)
        {
            DateTime start = DateTime.UtcNow;
            mLog?.Info("REST get script BI", true);
            using (var client = new System.Net.Http.HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(mTimeout);
                var content = HttpClientHelper.CreateJsonContent(new
                {
                    signature = "<SIGNATURE_DBINFO>",
                    idTenant = idTenant,
                    dbSource = dbSource,
                    request = "READ",
                });

                var response = await client.PostAsync($"{mUrlOnlineService}/onlinegateway/biscript", content);
                mLog?.Info($"Response status code: {response.StatusCode} tempo esecuzione: {(DateTime.UtcNow - start).TotalMilliseconds}ms", true);
                HttpClientHelper.ThrowRestExceptionIfAny(response);

                // The body is UTF-8 JSON wrapped in base64. It is decoded in two steps before
                // deserializing.
                string resp = HttpClientHelper.GetResponseContent(response);
                // Throws FormatException if the body is not valid base64.
                byte[] byteArray = Convert.FromBase64String(resp);
                string scriptResp = System.Text.Encoding.UTF8.GetString(byteArray); // tolgo da base64
                return JsonHelper.Deserialize<PowerBIScript>(scriptResp);
            }
        }
        /// <summary>
        /// Aggiorna la versione del BIScript
        /// </summary>
        /// <param name="idTenant">id tenant</param>
        /// <param name="dbSource">DBSource</param>
        /// <param name="biScriptVersion">versione</param>
        /// <returns></returns>
        public async Task SetBIScriptVersion(int idTenant, string dbSource, int biScriptVersion)
        {
            DateTime start = DateTime.UtcNow;
            mLog?.Info("REST get script BI", true);
            using (var client = new System.Net.Http.HttpClient())
            {
                client.Timeout = TimeSpan.FromSeconds(mTimeout);
                var content = HttpClientHelper.CreateJsonContent(new
                {
                    signature = "<SIGNATURE_DBINFO>",
                    idTenant = idTenant,
                    dbSource = dbSource,
                    request = "VERSION",
                    version = biScriptVersion
                });

                var response = await client.PostAsync($"{mUrlOnlineService}/onlinegateway/biscript", content);
                mLog?.Info($"Response status code: {response.StatusCode} tempo esecuzione: {(DateTime.UtcNow - start).TotalMilliseconds}ms", true);
                HttpClientHelper.ThrowRestExceptionIfAny(response);
            }
        }
    }
    /// <summary>
    /// Engine Sincronizzazione su Cloud
    /// </summary>
    public class CloudDBSyncEngine
    {
        private DataDB mAppDB;
        private IDatabaseUpdaterLog mLog;
        /// <summary>
        /// Creazione CloudDBSyncEngin
        /// </summary>
        /// <param name="appDB">dbconnection</param>
        /// <param name="log">logger</param>
        public CloudDBSyncEngine(DataDB appDB, IDatabaseUpdaterLog log)
        {
            // Only appDB is required. log may be null, and then nothing is logged.
            if ( appDB is null)
            {
                throw new ArgumentNullException(nameof(appDB));
            }

            mAppDB = appDB;
            mLog = log;
        }
        /// <summary>
        /// test connessione
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            // Up to 6 attempts, 5 seconds apart, giving about 25 seconds of sleeping before it
            // reports false.
            return mAppDB.TestOpenConnetion(5, 5000);
        }
        /// <summary>
        /// Ottiene la versione del database
        /// </summary>
        /// <returns>la versione del database</returns>
        public string GetVersion()
        {
            // Checks that the table exists first, so a freshly created, empty cloud database
            // yields "0.0.000" instead of a failing query.
            bool esisteSysRele = mAppDB.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'sysrelease') " +
                                                  "select cast(1 as bit) else select cast(0 as bit)");
            if (esisteSysRele)
            {
                var result = mAppDB.ExecuteScalar<string>("SELECT TOP 1 ReleaseDataBase FROM SysRelease");
                // A null or empty value counts the same as a missing table.
                if (!string.IsNullOrEmpty(result))
                {
                    return result; /* in questo caso il database esiste già nella sua struttura base v1 */
                }
                else
                {
                    return "0.0.000";
                }
            }
            else
            {
                return "0.0.000";
            }

        }

        /// <summary>
        /// Cancella e ricrea agnosticamente su qualsiasi database azure;
        /// le informazioni di server, user e password vengono prese dal parametro di dbSourceInSync
        /// </summary>
        /// <param name="dbSourceInSync">Entità per questo servizio che ha le informazioni per la creazione del database di sincronizzazione su cloud.</param>
        public void DropOldAndCreateNewDB(SyncDataDBSource dbSourceInSync)
        {
            // dbSourceInSync must not be null; its DBSource is read at once for this message.
            this.Log($"Creazione copia del DB del dbsource {dbSourceInSync.DBSource} in cloud e generazione del nuovo db", true);

            // determino il server / database /user / password per accedere alla base dati in cloud 
            var cloudConfigParam = new
            {
                server = dbSourceInSync.Server,
                user = dbSourceInSync.UserID,
                pwd = dbSourceInSync.CryptedPwd,
                commandTimeout=  dbSourceInSync.CommandTimeout,
                newDBName = dbSourceInSync.Db,
            };
            // Connects to "master" because a database cannot be dropped or created while connected
            // to that same database.
            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, cloudConfigParam.server, "master", cloudConfigParam.user, cloudConfigParam.pwd, cloudConfigParam.commandTimeout);
            var name = db.ExecuteScalar<string>("SELECT [name] FROM Sys.Databases WHERE [name] = @Name",
                new DataParameter("Name", DataType.String, cloudConfigParam.newDBName));
            // The existing copy is dropped first because CREATE DATABASE fails if the name is
            // already taken. If the lookup finds nothing, only the create runs.
            if (!string.IsNullOrEmpty(name))
            {
                DatabaseHelper.DropAzureDatabase(db, name);
                this.Log($"Richiesto drop database in cloud", true);
            }

            // The pool name is the first dot-separated part of the server plus "Pool". For
            // example, server "srv1.x.y" gives pool "srv1Pool". A pool with that name must exist
            // on the server, or the CREATE fails.
            string elasticPoolName = cloudConfigParam.server.Split('.')[0] + "Pool";
            // Each closing bracket is doubled so the name stays a single bracketed identifier
            // inside the CREATE DATABASE text. It is built by concatenation, not passed as a
            // parameter.
            string createDBCommand = $"CREATE DATABASE [{cloudConfigParam.newDBName?.Replace("]", "]]")}] (SERVICE_OBJECTIVE = ELASTIC_POOL(name = [{elasticPoolName.Replace("]", "]]")}]) )";
            db.ExecuteCommand(createDBCommand);
            this.Log($"Verifica possibilità di collegarsi a nuovo database", true);
            // Retries opening mAppDB up to 10 more times, 30 seconds apart, so this can block for
            // about five minutes. A failure is only logged and never thrown to the caller.
            if (mAppDB.TestOpenConnetion(10, 30000))
            {
                this.Log($"Il nuovo database è disponibile", true);
            }
            else
            {
                this.Log($"Non è stato possibile collegarsi nuovo database", false, LogLevel.Error);

            }
        }
        /// <summary>
        /// Ritorna il database
        /// </summary>
        /// <returns></returns>
        internal DataDB GetDataDB()
        {
            return mAppDB;
        }

        /// <summary>
        /// Routes all messages through the optional logger. With no logger they are dropped.
        /// </summary>
        private void Log(string message, bool verbose, LogLevel logLevel = LogLevel.Info)
        {
            mLog?.Info(message, verbose, logLevel);
        }
    }
    /// <summary>
    /// Engine Sincronizzazione su database on-premise
    /// </summary>
    public class PremiseDBSyncEngine
    {
        /// <summary>
        /// Holds a connection to the on-premise database. Unlike the cloud engine, it does a single
        /// connection test and reads the version without a fallback.
        /// </summary>
        private DataDB mAppDB;
        private IDatabaseUpdaterLog mLog;
        /// <summary>
        /// Creazione PremiseDBSyncEngine
        /// </summary>
        /// <param name="appDB">dbconnection</param>
        /// <param name="log">logger</param>
        public PremiseDBSyncEngine(DataDB appDB, IDatabaseUpdaterLog log)
        {
            if ( appDB is null)
            {
                throw new ArgumentNullException(nameof(appDB));
            }

            mAppDB = appDB;
            mLog = log;
        }
        /// <summary>
        /// test connessione
        /// </summary>
        /// <returns></returns>
        public bool TestConnection()
        {
            // reTry is 0, so this is a single attempt and the 1000 ms interval is never used.
            return mAppDB.TestOpenConnetion(0, 1000);
        }
        /// <summary>
        /// Ottiene la versione del database
        /// </summary>
        /// <returns>la versione del database</returns>
        public string GetVersion()
        {
            // There is no existence check here. If SysRelease is absent, the query itself errors.
            return mAppDB.ExecuteScalar<string>("SELECT TOP 1 [ReleaseDataBase] FROM [SysRelease]");

        }

        /// <summary>
        /// Ritorna il database
        /// </summary>
        /// <returns></returns>
        internal DataDB GetDataDB()
        {
            return mAppDB;
        }
    }

    /// <summary>
    /// Entità PremiseUserDBSourceEntity
    /// </summary>
    public class PremiseUserDBSourceEntity
    {
        /// <summary>
        /// IDTenant
        /// </summary>
        [Column("IDTenant")]
        public int IDTenant { get; set; }

        /// <summary>
        /// UserName
        /// </summary>
        [Column("UserName")]
        public string UserName
        {
            get; set;
        }

        /// <summary>
        /// DBSource
        /// </summary>
        [Column("DBSource")]
        public string DBSource
        {
            get; set;
        }

    }
    /// <summary>
    /// Entità PremiseUserGroupEntity
    /// </summary>
    public class PremiseUserGroupEntity
    {
        /// <summary>
        /// IDTenant
        /// </summary>
        [Column("IDTenant")]
        public int IDTenant { get; set; }

        /// <summary>
        /// Username
        /// </summary>
        [Column("UserName")]
        public string UserName
        {
            get; set;
        }

        /// <summary>
        /// Codice del gruppo
        /// </summary>
        [Column("CodGroup")]
        public string CodGroup
        {
            get; set;
        }

    }
    /// <summary>
    /// Estensioni Sincronizzazione Database
    /// </summary>
    public static class SyncDataDBExtensions
    {
        /// <summary>
        /// Testa l'apertura del database e poi chiude la connessione
        /// </summary>
        /// <param name="db">db</param>
        /// <param name="reTry">reTry</param>
        /// <param name="reTryMilliseconds">reTryMilliseconds</param>
        /// <returns></returns>
        public static bool TestOpenConnetion(this DataDB db, int reTry = 0, int reTryMilliseconds = 1000)
        {
            int currReTry = reTry;
            try
            {
                db.Open();
                return true;
            }
            catch (Exception)
            {
                if (currReTry > 0) // rimane tempo per un altro retry 
                {
                    // Thread.Sleep blocks the calling thread for the whole wait.
                    System.Threading.Thread.Sleep(reTryMilliseconds);
                    // The retry is recursive, so reTry = N allows up to N + 1 open attempts with N
                    // sleeps between them. A negative reTry behaves like zero.
                    return TestOpenConnetion(db, --currReTry, reTryMilliseconds);
                }
                else // l'ultimo retry è fallito 
                {
                    return false;
                }
            }
            finally
            {
                // Runs at every recursion level, so the connection is closed even after a
                // successful open. A true result therefore means "opened once", not "left open".
                if (db.IsConnectionOpened)
                {
                    db.Close();
                }
            }
        }
    }
}
