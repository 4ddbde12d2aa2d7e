using Pellarex.EstroAF;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    /// <summary>
    /// Static entry point whose methods only build connections and defaults before handing off to
    /// DatabaseUpdaterEngine. Every password argument must already be encrypted, never plain text.
    /// </summary>
    public class DatabaseUpdaterFacade
    {
        /// <summary>
        /// Crea un nuovo database partendo da un template in formato zip (export effettuato da Studio)
        /// </summary>
        /// <param name="sqlServer">Server SQL</param>
        /// <param name="userID">User</param>
        /// <param name="cryptedPassword">Password CRIPTATA</param>
        /// <param name="database">Database da creare</param>
        /// <param name="zipTemplate">Percorso completo del file zip con le info del template</param>
        /// <param name="options">Opzioni di processo</param>
        /// <exception cref="Exception">La creazione del database non va a buon fine</exception>
        /// <remarks>La passowrd deve tassativamente essere criptata come fa l'applicazione Deposito Editor</remarks>
        public static void Create(string sqlServer, string userID, string cryptedPassword, string database, string zipTemplate, CreateOptions options = null)
        {
            // A null options argument is replaced by defaults, so callers may omit it.
            if (options == null) options = new CreateOptions();
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.ImportDB(sqlServer, userID, cryptedPassword, database, zipTemplate, options);
        }


        /// <summary>
        /// Esporta il database sorgente su file Zip
        /// </summary>
        /// <param name="sqlServer">SQL source server</param>
        /// <param name="userID">User</param>
        /// <param name="cryptedPassword">Password CRIPTATA</param>
        /// <param name="database">Database sorgente</param>
        /// <param name="zipTemplateOutput">File zip di destinazione del template</param>
        /// <exception cref="Exception">Eccezione scatenatasi durante l'erogazione dei servizi</exception>
        /// <remarks>La passowrd deve tassativamente essere criptata come fa l'applicazione Deposito Editor</remarks>
        public static void Export(string sqlServer, string userID, string cryptedPassword, string database, string zipTemplateOutput, ExportOptions options)
        {
            // The engine takes the output name and folder separately, so the full path is split
            // here. For "C:\out\db.zip" it passes "db.zip" and "C:\out". A bare "db.zip" gives an
            // empty folder part. Unlike the other methods, options is passed through without a
            // default.
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.ExportDB(sqlServer, userID, cryptedPassword, database, Path.GetFileName(zipTemplateOutput), Path.GetDirectoryName(zipTemplateOutput), options);
        }

        /// <summary>
        /// Metodo Update pensato per essere invocato dalle applicazione installate a cliente
        /// </summary>
        /// <param name="sqlServer">Server SQL Principale (sync e destinazione agg.)</param>
        /// <param name="userID">User principale</param>
        /// <param name="cryptedPassword">Password CRIPTATA</param>
        /// <param name="databaseTarget">Database</param>
        /// <param name="databaseTemplate">Database temporaneo dove si materializza il contenuto dello ZIP (sqlServerTemplate sarà l'SqlServer principale)</param>
        /// <param name="zipTemplate">File ZIP con il nuovo template</param>
        public static void Update(string sqlServer, string userID, string cryptedPassword, string databaseTarget, string databaseTemplate, string zipTemplate, UpdateOptions options = null)
        {

            // Default options also supply the command timeout used by both connections below.
            if (options == null) options = new UpdateOptions();
            // The template and target databases share one server and one set of credentials. They
            // differ only by database name.
            DataDB dbTemplate = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, databaseTemplate, userID, cryptedPassword, options.CommandTimeout);
            DataDB dbTarget = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, databaseTarget, userID, cryptedPassword, options.CommandTimeout);
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.UpdateDB(dbTemplate, dbTarget, zipTemplate, options);
        }

        /// <summary>
        /// Metodo generico
        /// </summary>
        /// <param name="sqlServer">SqlServer di destinazione</param>
        /// <param name="userID">User</param>
        /// <param name="cryptedPassword">Password CRIPTATA</param>
        /// <param name="databaseTarget">Database di destinazione</param>
        /// <param name="sqlServerTemplate">SQlserver del database template</param>
        /// <param name="userIDTemplate">Utente del database template</param>
        /// <param name="cryptedPasswordTemplate">Password CRIPTATA dell'utente del database template</param>
        /// <param name="databaseTemplate">Database du appoggio temporaneo</param>
        /// <param name="zipTemplate">File Zip con le specifiche dell'aggiornamento</param>
        /// <param name="options">Opzioni di update</param>
        public static void Update(string sqlServer, string userID, string cryptedPassword, string databaseTarget, string sqlServerTemplate, string userIDTemplate, string cryptedPasswordTemplate, string databaseTemplate, string zipTemplate, UpdateOptions options = null)
        {
            if (options == null) options = new UpdateOptions();
            // Unlike the overload above, the template database may sit on a different server with
            // its own user and password.
            Pellarex.EstroAF.DataDB dbTemplate = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServerTemplate, databaseTemplate, userIDTemplate, cryptedPasswordTemplate, options.CommandTimeout);
            DataDB dbTarget = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, databaseTarget, userID, cryptedPassword, options.CommandTimeout);
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.UpdateDB(dbTemplate, dbTarget, zipTemplate, options);
        }

        /// <summary>
        /// Importa contenuto Zip in una tabella del database di destinazione
        /// </summary>
        /// <param name="zipFile">File Zip che contiene i dati secondo le specifiche di formattazione del DatabaseUpdaterFacade</param>
        /// <param name="sqlServer">Server SQL verso il quale effettuare l'importazione </param>
        /// <param name="userID">User</param>
        /// <param name="cryptedPassword">Password CRIPTATA</param>
        /// <param name="database">Database verso il quale effettuare l'importazione</param>
        public static void ImportData(string zipFile, string sqlServer, string userID, string cryptedPassword, string database, ImportDataOptions options = null)
        {
            if (options == null) options = new ImportDataOptions();
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.ImportData(zipFile, sqlServer, userID, cryptedPassword, database, options);
        }

        /// <summary>
        /// Applica un set di script partendo da un file zip compresso
        /// </summary>
        /// <param name="sqlServer">Server SQL</param>
        /// <param name="userID">User</param>
        /// <param name="cryptedPassword">Password CRIPTATA</param>
        /// <param name="databaseTarget">Database verso il quale effettuare l'importazione</param>
        /// <param name="zippedScript">File Zip contenente degli script .sql saranno eseguiti in ordine alfabetico. Inoltre per ogni .sql viene cercato una file con lo stesso nome .json che può contenere 3 parametri: [order] (numero dello script), [db] il nome di una variabile predefinita che viene cambiata nel nome del database precedentemente controllato, [skipIf] e [executeIf] condizioni sotto le quali ignorare o eseguire lo script</param>
        public static void ApplyZippedScript(string sqlServer, string userID, string cryptedPassword, string databaseTarget, string zippedScript, ApplyZippedScriptOptions options = null)
        {
            if (options == null) options = new ApplyZippedScriptOptions();
            // The connection gets its command timeout from the options, not from any existing
            // connection.
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, databaseTarget, userID, cryptedPassword, options.CommandTimeout);
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.ApplyZippedScript(db, zippedScript, options);
        }
        /// <summary>
        /// Applica un set di script partendo da un file zip compresso
        /// </summary>
        /// <param name="dbTarget">Database verso il quale effettuare l'importazione</param>
        /// <param name="zippedScript">File Zip contenente degli script .sql saranno eseguiti in ordine alfabetico. Inoltre per ogni .sql viene cercato una file con lo stesso nome .json che può contenere 3 parametri: [order] (numero dello script), [db] il nome di una variabile predefinita che viene cambiata nel nome del database precedentemente controllato, [skipIf] e [executeIf] condizioni sotto le quali ignorare o eseguire lo script</param>
        public static void ApplyZippedScript(DataDB dbTarget, string zippedScript, ApplyZippedScriptOptions options = null)
        {
            if (options == null) options = new ApplyZippedScriptOptions();
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.ApplyZippedScript(dbTarget, zippedScript, options);
        }

        /// <summary>
        /// Applica una cartella di script .sql nidificata
        /// </summary>
        /// <param name="dbTarget">Database verso il quale effettuare l'importazione</param>
        /// <param name="folderScript">Cartella contenente degli script .sql eseguiti in ordine alfabetico. Per ogni .sql viene cercato una file con lo stesso nome .json che può contenere 3 parametri: [order] (numero dello script), [db] il nome di una variabile predefinita che viene cambiata nel nome del database precedentemente controllato, [skipIf] e [executeIf] condizioni sotto le quali ignorare o eseguire lo script</param>
        public static void ApplyFolderScript(DataDB dbTarget, string folderScript, ApplyZippedScriptOptions options = null)
        {
            if (options == null) options = new ApplyZippedScriptOptions();
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.ApplyFolderScript(dbTarget, folderScript, options);
        }

        /// <summary>
        /// Sincronizza due Database sul alcune tabelle
        /// </summary>
        /// <param name="dbSource">Database sorgente</param>
        /// <param name="dbTarget">Database di destinazione</param>
        /// <param name="options">Opzioni di sincronizzazione</param>
        /// <exception cref="Exception">In caso di errori nella sincronizzazione</exception>
        public static void SyncData(DataDB dbSource, DataDB dbTarget, SyncDataOptions options)
        {
            // The caller's connections are not used directly. New ones are built from their
            // connection strings with a timeout added, so options must not be null.
            DataDB dbSourceDB = DataDBFactory.DBCreate(SetCommandTimeout(dbSource, options.CommandTimeout));
            DataDB dbTargetDB = DataDBFactory.DBCreate(SetCommandTimeout(dbTarget, options.CommandTimeout));
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.SyncData(dbSourceDB, dbTargetDB, options);
        }

        /// <summary>
        /// Appends a commandtimeout key unless the connection string already mentions one in any
        /// letter case. An existing value is always kept. For example, "Server=s;Database=d" with
        /// 120 becomes "Server=s;Database=d; commandtimeout=120".
        /// </summary>
        private static string SetCommandTimeout(DataDB dbSource, int commandTimeout)
        {
            string str = dbSource.ConnectionString;
            try
            {
                if (!str.ToLower().Contains("commandtimeout"))
                {
                    // Adds a separator so the new key is not glued onto the last value.
                    if (!str.EndsWith(";")) str += ";";
                    str = $"{str} commandtimeout={commandTimeout}";
                }
                return str;
            }
            catch (Exception)
            {
                // Any failure, such as a null connection string reaching ToLower, returns the
                // string unchanged instead of throwing. The caller then runs without the added
                // timeout.
                return str;
            }
        }

        /// <summary>
        /// Versione modificata SyncData per lo sync tra DMSSOURCE e DMSTARGET
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SyncDMSData(DataDB dbSource, DataDB dbSourceContenutoFile, DataDB dbTarget, SyncDataOptions options, int syncYear)
        {
            // Same hand-off as SyncData, but the caller's connections are passed as given and no
            // timeout is added. It is hidden from editor completion.
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.SyncDMSData(dbSource, dbSourceContenutoFile, dbTarget, options, syncYear);
        }

        private static void ExecuteScript(DataDB db, string databaseName, bool decryptScript, string scriptSqlFolder, IDatabaseUpdaterLog log)
        {
            Pellarex.Engines.DatabaseUpdater.Facade.DatabaseUpdaterEngine.RunScripts(db, databaseName, decryptScript, scriptSqlFolder, log);
        }

        /// <summary>
        /// Crea la cache che verrà utilizzata dal metodo UpdateDB
        /// </summary>
        /// <param name="cachedTemplateFullFileName">File cache</param>
        /// <exception cref="Exception">Se l'operazione va male</exception>
        public static void CreateStructTemplateCache(string cachedTemplateFullFileName, string sqlServer, string userID, string cryptedPassword, string database, int commandTimeOut = 120)
        {
            // The template structure is read from the given database, serialised to JSON and
            // written out. File.WriteAllText replaces any existing cache file at that path.
            var template = DataDBExt.CreateStructTemplateCache(EstroAF.DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, database, userID, cryptedPassword, commandTimeOut));
            string json = JsonHelper.Serialize(template, null);
            File.WriteAllText(cachedTemplateFullFileName, json);
        }

    }
}
