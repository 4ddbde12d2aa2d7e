/*
 * Modal engine that configures tables for online synchronisation of one database source. Read
 * copies the tenant, source and online source from the parameter entity, then fills the rows with
 * import tables fetched over HTTP from the online service. The HTTP client it uses carries a
 * time-based encrypted header. Action either validates one table the user adds against the local
 * schema, or analyses the whole source. For the analysis, CheckDBSource collects columns with
 * unaccepted types, identity columns whose names start with NCP, and script errors reported
 * through an updater library loaded by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Online;
using System.Net.Http;
using System;
using System.Text;

namespace Configurator
{
    public class OnlineCustomSyncTableEngine : ModalEngineBase
    {
        private OnlineCustomSyncTableEntity Entity
        {
            get { return (OnlineCustomSyncTableEntity)mEntity; }
        }

        private OnlineCustomSyncTableEngine(string itemName)
            : base(itemName)
        {
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // Both casts use as, so a parameter or base result of another type leaves a null that
            // fails on the next member access.
            OnlineCustomSyncTableParamEntity paramEntity = param as OnlineCustomSyncTableParamEntity;

            OnlineCustomSyncTableEntity entity = base.Read(param) as OnlineCustomSyncTableEntity;

            // The tenant id from the parameter becomes IDOnline, which is also the id segment of
            // the remote table request below.
            entity.IDOnline = paramEntity.IDTenant;
            entity.DBSource = paramEntity.DBSource;
            entity.OnlineDBSource = paramEntity.OnlineDBSource;

            // Rows are fetched for the online source, not DBSource, and this call blocks until the
            // HTTP response arrives.
            entity.Righe = new ObservableList<ImportTableEntity>(GetSOImportTables(entity.IDOnline, entity.OnlineDBSource));

            return entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // Starts from whatever the base action returned, or a fresh result when that is null,
            // so the messages below are appended to any base messages.
            ResultEntity result = base.Action(actionName) ?? new ResultEntity();

            switch (actionName)
            {
                case "CheckTableInsert":
                    // Connects to the tenant's copy of the entity's database source; the one
                    // parameter set is reused by every query of this branch.
                    DataDB dbs = DataDBFactory.DBCreate(AppConfig.GetDBSource(Entity.DBSource, UserContextCore.Current.IdTenant));
                    var dp = new DataParameters();
                    dp.Add(new DataParameter("pTABLE_NAME", DataType.String, Entity.TableNameAdd));
                    string sql = "select TABLE_NAME from INFORMATION_SCHEMA.TABLES where TABLE_NAME = @pTABLE_NAME";
                    // ExecuteScalar yields the first column of the first row; a null or empty name
                    // means the table is absent, and the check stops with an error.
                    var tableName = dbs.ExecuteScalar<string>(sql, dp);
                    if (String.IsNullOrEmpty(tableName))
                    {
                        result.MessageList.Add(new MessageItem("La tabella {0} aggiunta non esiste nel database {1}", -1, MessageType.Error, Entity.TableNameAdd, Entity.DBSource));
                        return result;
                    }

                    // Only the presence of a foreign key constraint matters here: it decides which
                    // of the two rules below the table must meet.
                    sql = "select CONSTRAINT_NAME from INFORMATION_SCHEMA.TABLE_CONSTRAINTS where CONSTRAINT_TYPE = 'FOREIGN KEY' and TABLE_NAME = @pTABLE_NAME";
                    var constraintName = dbs.ExecuteScalar<string>(sql, dp);
                    if (String.IsNullOrEmpty(constraintName))
                    {
                        // Any matching row yields a catalog name, so null or empty means a table
                        // without foreign keys lacks the required UltimaModifica column.
                        sql = "select TABLE_CATALOG from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @pTABLE_NAME AND COLUMN_NAME = 'UltimaModifica'";
                        var ultimaModifica = dbs.ExecuteScalar<string>(sql, dp);
                        if (String.IsNullOrEmpty(ultimaModifica))
                        {
                            result.MessageList.Add(new MessageItem("La tabella {0} non contiene il campo UltimaModifica", -1, MessageType.Error, Entity.TableNameAdd));
                        }
                    }
                    else
                    {
                        // Reached only for tables that have a foreign key; such a table passes
                        // only if a primary key constraint exists.
                        sql = "select CONSTRAINT_NAME from INFORMATION_SCHEMA.TABLE_CONSTRAINTS where CONSTRAINT_TYPE = 'PRIMARY KEY' and TABLE_NAME = @pTABLE_NAME";
                        var primaryKey = dbs.ExecuteScalar<string>(sql, dp);
                        if (string.IsNullOrEmpty(primaryKey))
                        {
                            result.MessageList.Add(new MessageItem("La tabella {0} deve avere una chiave primaria", -1, MessageType.Error, Entity.TableNameAdd));
                        }
                    }
                    // A missing column or key only adds an error message; the result is still
                    // returned normally after the switch.
                    break;
                case "AnalizeDBSource":

                    var checkTablesResult = CheckDBSource(Entity.DBSource);

                    // Either an unaccepted column or a script error marks the source incompatible;
                    // the second message lists table names from CheckTables only, once per
                    // offending column, so script errors are not named in it.
                    if (checkTablesResult.CheckTables.Count > 0 || checkTablesResult.CheckScript.Count > 0)
                    {
                        result.MessageList.Add(new MessageItem("Attenzione il DataBase non è compatibili: {0}", -1, MessageType.Error, checkTablesResult.DBSource));
                        result.MessageList.Add(new MessageItem("Tabelle non compatibili: {0}", -1, MessageType.Error, string.Join(", ", checkTablesResult.CheckTables.Select(a => a.TableName))));
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Fetches the import tables for an online id and source; the path is appended to the base
        /// address, e.g. id 12 and source Main give so/tables/12/Main after it. Error responses are
        /// thrown before the body is deserialised.
        /// </summary>
        private List<ImportTableEntity> GetSOImportTables(int idOnline, string dbSource)
        {
            var client = CreateHttpClient();
            var url = string.Format("{0}so/tables/{1}/{2}", GetOnlineUrl(), idOnline, dbSource);
            // Result blocks the calling thread until the response arrives, for up to the
            // 900-second timeout set on the client.
            var response = client.GetAsync(url).Result;
            HttpClientHelper.ThrowRestExceptionIfAny(response);
            return HttpClientHelper.Get<List<ImportTableEntity>>(response);
        }

        /// <summary>
        /// Builds a new client on each call and makes the base address end with a slash so relative
        /// paths resolve beneath it.
        /// </summary>
        private HttpClient CreateHttpClient()
        {
            string baseUrl = GetOnlineUrl();
            if (!baseUrl.EndsWith("/")) baseUrl += "/";

            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri(baseUrl);
            client.Timeout = TimeSpan.FromSeconds(900);
            // Header value: the current UTC time in round-trip format, encrypted with CryptHelper,
            // then its UTF-8 bytes Base64-encoded; it differs for every client created.
            var date = DateTime.UtcNow.ToString("O");
            date = CryptHelper.EncryptStringAES(date, "{SO-AUTH-KEY-PLACEHOLDER}");
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(date));
            client.DefaultRequestHeaders.Add("X-AUTH-SO", base64);

            return client;
        }

        /// <summary>
        /// Supplies the service base address used both for the client and for the request URL built
        /// in GetSOImportTables.
        /// </summary>
        private string GetOnlineUrl()
        {
            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["OnlineUrl"]))
                return "https://online-services.example/";

            return "https://online-services.example/";
        }

        /// <summary>
        /// Gathers the incompatibilities of a tenant's database source into a DBCheckResult:
        /// columns of base tables whose type is outside the accepted list, identity columns named
        /// with NCP, and errors from the updater's script check. Each column found is flagged when
        /// its table is one of the product tables.
        /// </summary>
        private DBCheckResult CheckDBSource(string dbSource)
        {
            var db = DataDBFactory.DBCreate(AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant));

            /*tabelle prodotto*/
            List<string> productTables = GetProductTables();

            /*scan database*/
            List<DBCheckTableResult> typeNotValidList = db.ExecuteRead<List<DBCheckTableResult>>(@"
                SELECT c.[table_name] as TableName, c.[column_name] as ColumnName, c.[data_type] as DataType 
                FROM [INFORMATION_SCHEMA].[TABLES] t 
	                INNER JOIN [INFORMATION_SCHEMA].[COLUMNS] c ON t.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND t.[TABLE_NAME] = c.[TABLE_NAME]
                WHERE 
                    t.[TABLE_TYPE] = 'BASE TABLE' AND
                    c.[DATA_TYPE] NOT IN (
                    'varchar', 
                    'nvarchar', 
                    'char',
                    'nchar',
                    'text',
                    'ntext',
                    'image',
                    'uniqueidentifier',
                    'int',
                    'smallint',
                    'bigint',
                    'bit',
                    'int identity',
                    'smallint identity',
                    'bigint identity',
                    'decimal',
                    'money',
                    'numeric',
                    'float',
                    'real',
                    'tinyint',
                    'datetime',
                    'date',
                    'binary',
                    'varbinary',
                    'sql_variant',      
                    'xml',
                    'sysname',
                    'smalldatetime',
                    
                    'datetimeoffset'
                    )
                ORDER BY c.[table_name], c.[column_name]");
            // Table names are lowercased because GetProductTables returns lowercased names, so the
            // match ignores case.
            typeNotValidList.ForEach(a => a.IsProductTable = productTables.Contains(a.TableName.ToLower()));


            /*campi autoincrementali funzionano, come campi autoincrementali sbagliati, con chiave NCP*/
            var autoIncrementalWithNcpList = db.ExecuteRead<List<DBCheckTableResult>>(@"
                SELECT [COLUMN_NAME] as ColumnName, [TABLE_NAME] as TableName, [DATA_TYPE] as DataType
                FROM [INFORMATION_SCHEMA].[COLUMNS]
                WHERE [COLUMN_NAME] LIKE 'NCP%' AND COLUMNPROPERTY(object_id([TABLE_SCHEMA] +'.' + [TABLE_NAME]), [COLUMN_NAME], 'IsIdentity') = 1 
            ");
            // Flags product tables the same way before this list is merged with the type list.
            autoIncrementalWithNcpList.ForEach(a => a.IsProductTable = productTables.Contains(a.TableName.ToLower()));

            //rimuovo NCP PK-FK corretti
            autoIncrementalWithNcpList.RemoveAll(a => typeNotValidList.FirstOrDefault(b => a.TableName == b.TableName && a.ColumnName == b.ColumnName) != null);
            if (autoIncrementalWithNcpList.Count > 0)
                typeNotValidList.AddRange(autoIncrementalWithNcpList);



            /*Check Script (referring to tables deleted, etc.)*/

            var checkScript = new List<DBCheckScript>();
            // The log is passed into the updater call and read in the catch block, so the errors
            // it recorded are still available after the exception.
            CheckScriptLog log = new CheckScriptLog();
            try
            {
                // Type.GetType returns null when the assembly cannot be found; the GetMethod call
                // then throws, the general catch swallows it, and checkScript stays empty.
                var reflection = Type.GetType("Pellarex.Engines.DataDBExt, DatabaseUpdaterFacade");
                var cacheKey = (string)reflection.GetMethod("GetCacheKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { db, "GetAllScripts", null });
                // Clears the cache entry keyed for GetAllScripts on this database before the call,
                // when a key is returned.
                if (!String.IsNullOrEmpty(cacheKey))
                    CacheManager.Remove(reflection, cacheKey);

                reflection.GetMethod("GetAllScripts", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                    .Invoke(null, new object[] { db, log });
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Reflection wraps exceptions thrown inside the invoked method; only an
                // InvalidObjectInsideDatabaseException turns logged errors into script entries,
                // and other inner exceptions are ignored.
                if (ex.InnerException is InvalidObjectInsideDatabaseException)
                {
                    foreach (var r in log.GetErrors().Where(a => a.Contains(":")))
                    {
                        // Each error is split at colons: the first part becomes the script name
                        // and the second the description, so in "S1: missing X: detail" the text
                        // after the second colon is lost.
                        var tmp = r.Split(':');
                        checkScript.Add(new DBCheckScript()
                        {
                            ScriptName = tmp[0],
                            ErrorDescription = tmp[1]
                        });
                    }
                }
            }
            catch (Exception)
            {
                //we don't care if it was not possible to invoke the DatabaseUpdaterFacade. Maybe the deployment is 2018 and doesn't have this library.
            }


            // Empty CheckTables and CheckScript lists mean the source passed every check.
            return new DBCheckResult()
            {
                DBSource = dbSource,
                CheckTables = new ObservableList<DBCheckTableResult>(typeNotValidList),
                CheckScript = new ObservableList<DBCheckScript>(checkScript)
            };
        }

        /// <summary>
        /// Product tables are the data files inside AppDBNew.zip on the configured backup network
        /// path; an entry such as /Data/Customers.dat yields customers.
        /// </summary>
        private List<string> GetProductTables()
        {
            return ZipHelper.List(Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBNew.zip"))
                .Where(a => a.StartsWith("/Data/") && a.EndsWith(".dat"))
                .Select(a => a.Replace("/Data/", "").Replace(".dat", "").ToLower())
                .ToList();
        }


    }
}
