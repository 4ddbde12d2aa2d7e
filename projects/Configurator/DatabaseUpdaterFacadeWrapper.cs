/*
 * Gives the configurator its database operations. Export and import go through
 * DatabaseUpdaterFacade with minute timeouts turned into seconds. Release checks read the
 * sysrelease table and compare it with VersionHelper. Existence and connection checks run against
 * master. A requirement check gathers unsupported column types, identity columns and untrusted
 * foreign keys into one sorted list of failed items. Most methods pass the given password through
 * Base64Helper.Encrypt before connecting; the export, import and requirement methods pass
 * cryptedPassword on as is.
 */
using Pellarex.Configurator.Log;
using Pellarex.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Pellarex
{
    /// <summary>
    /// Classe per wrappare le funzionalità della classe DatabaseUpdaterFacade
    /// </summary>
    public class DatabaseUpdaterFacadeWrapper
    {
        /// <summary>
        /// Implementa la funzionalità di export del database selezionato
        /// </summary>
        public void ExportLocalDatabase(string sqlServer, string userID, string cryptedPassword, string database, string zipTemplateOutput, object timeout, string logFilePath = null)
        {
            // Unboxes the timeout, so it must hold a boxed int; for example 5 minutes becomes 300
            // seconds for both the command and connection timeouts.
            int timeoutMinutes = (int)timeout;

            ExportOptions expOpts = new ExportOptions();
            expOpts.CommandTimeout = timeoutMinutes * 60;
            expOpts.ConnectionTimeout = timeoutMinutes * 60;
            // Without a path, no log is set on the export options.
            if (!string.IsNullOrEmpty(logFilePath))
                expOpts.Log = new DatabaseOperationLog(logFilePath);

            DatabaseUpdaterFacade.Export(sqlServer, userID, cryptedPassword, database, zipTemplateOutput, expOpts);
        }

        /// <summary>
        /// Implementa la funzionalità di import del database selezionato
        /// </summary>
        public string ImportDatabaseLocal(string sqlServer, string userID, string cryptedPassword, string database, string zipTemplateInput, object timeout)
        {
            int timeoutMinutes = (int)timeout;

            CreateOptions crOpts = new CreateOptions();
            crOpts.CommandTimeout = timeoutMinutes * 60;
            crOpts.ConnectionTimeout = timeoutMinutes * 60;
            // A StringLog gathers the import messages so that they can be returned as text.
            crOpts.Log = new StringLog();

            try
            {
                DatabaseUpdaterFacade.Create(sqlServer, userID, cryptedPassword, database, zipTemplateInput, crOpts);
            }
            catch (Exception ex)
            {
                // Import errors are logged rather than thrown, so the caller sees a failure only
                // in the returned text.
                crOpts.Log.Error(ExceptionHelper.ToString(ex));
            }
            return ((StringLog)crOpts.Log).GetAll();
        }

        /// <summary>
        /// Questo metodo interroga il database di destinazione per vedere qual'è la sua versione e controllare se e possibile eseguire l'aggiornamento
        /// </summary>
        /// <param name="targetRelease">Rilascio a cui si vuole aggiornare il database</param>
        /// <param name="compareDatabase">Database da cui reperire la release in termini di sys_Release corrente</param>
        /// <returns>True se il database è allineato alla release targetRelease, False altrimenti</returns>
        public bool CheckSysRelease(string targetRelease, string compareSqlServer, string compareUserID, string comparePassword, string compareDatabase)
        {
            DataDB dbSyRel = DataDBFactory.DBCreate(DataDBType.SqlServer, compareSqlServer, compareDatabase, compareUserID, Base64Helper.Encrypt(comparePassword));

            DataTable dt = new DataTable();
            string databaseRelease = string.Empty;
            try
            {
                // Only the first row's ReleaseDataBase is used; an empty table leaves the release
                // as an empty string for the comparison.
                dbSyRel.ExecuteRead(dt, @"select * from sysrelease");

                if (dt.Rows.Count != 0)
                    databaseRelease = dt.Rows[0].Field<string>("ReleaseDataBase");
            }
            catch (Exception ex)
            {
                // Any read failure, including a missing sysrelease table, is rethrown as this
                // connection message with the original as inner exception.
                throw new Exception(string.Format("Impossibile connettersi al database: {0} sul server: {1}, controllare le credenziali di accesso inserite.", compareDatabase, compareSqlServer), ex);
            }

            // Returns true only when CheckVersions reports VersionEnum.Nothing for the target
            // against the database release.
            if (VersionHelper.CheckVersions(targetRelease, databaseRelease, true) != VersionEnum.Nothing)
                return false;

            return true;
        }

        /// <summary>
        /// Questo metodo interroga il database di destinazione per vedere qual'è la sua versione e controllare se e possibile eseguire l'aggiornamento ma ignorando
        /// la release del fix del database che se non in sintonia con quello di destinazione non fa fallire il check
        /// </summary>
        /// <param name="targetRelease">Rilascio a cui si vuole aggiornare il database</param>
        /// <param name="compareDatabase">Database da cui reperire la release in termini di sys_Release corrente</param>
        /// <returns>True se il database è allineato alla release targetRelease, False altrimenti</returns>
        public bool CheckSysReleaseNoFix(string targetRelease, string compareSqlServer, string compareUserID, string comparePassword, string compareDatabase)
        {
            DataDB dbSyRel = DataDBFactory.DBCreate(DataDBType.SqlServer, compareSqlServer, compareDatabase, compareUserID, Base64Helper.Encrypt(comparePassword));

            DataTable dt = new DataTable();
            string databaseRelease = string.Empty;
            try
            {
                dbSyRel.ExecuteRead(dt, @"select * from sysrelease");

                if (dt.Rows.Count != 0)
                    databaseRelease = dt.Rows[0].Field<string>("ReleaseDataBase");
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Impossibile connettersi al database: {0} sul server: {1}, controllare le credenziali di accesso inserite.", compareDatabase, compareSqlServer), ex);
            }

            // Both sides keep only what GetMajorAndMinor returns, with ".000" appended, so
            // anything past that part plays no role in the comparison.
            string targetReleaseNoFix = VersionHelper.GetMajorAndMinor(targetRelease) + ".000";
            string databaseReleaseNoFix = VersionHelper.GetMajorAndMinor(databaseRelease) + ".000";

            if (VersionHelper.CheckVersions(targetReleaseNoFix, databaseReleaseNoFix, true) != VersionEnum.Nothing)
                return false;

            return true;
        }

        /// <summary>
        /// Ritorna se un database esiste o meno
        /// </summary>
        /// <param name="sqlServer">Server a cui connettersi per eseguire la verifica</param>
        /// <param name="userID">Utente da usare per la connessione</param>
        /// <param name="password">Password da usare per la connessione</param>
        /// <param name="database">Nome del database da verificare</param>
        /// <returns>True se il database esiste sul Sql dichiarato, False se non esiste</returns>
        public bool CheckExistDatabase(string sqlServer, string userID, string password, string database)
        {
            DataDB dbSyRel = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, "master", userID, Base64Helper.Encrypt(password));

            DataTable dt = new DataTable();
            // The database name is passed as a parameter; any matching row in sys.databases counts
            // as existing.
            string sql = $@"select * from sys.databases where name = @Name ";
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@Name", DataType.String, database));
            dbSyRel.ExecuteRead(dt, sql, pars);

            if (dt.Rows.Count > 0)
                return true;

            return false;
        }
        
        /// <summary>
        /// Ritorna se la connessione funziona
        /// </summary>
        public bool CheckConnection(string sqlServer, string userID, string password)
        {
            DataDB dbSyRel = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, "master", userID, Base64Helper.Encrypt(password));
            try
            {
                // Any exception from Open counts as a failed connection, and the method returns
                // false instead of throwing.
                dbSyRel.Open();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Codifica del risultato della query di verifica DatabaseCheckRequirement
        /// </summary>
        public global::Configurator.DatabaseCheckRequirement CheckDatabaseRequirementResult(string sqlServer, string database, string userID, string cryptedPassword, List<string> tableList, int timeout)
        {
            // The timeout passed on is never below 300: 60 becomes 300, and 600 stays 600.
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, database, userID, cryptedPassword, Math.Max(timeout, 300));

            var productTables = tableList;

            // Lists every column of a base table whose data type is not in the allowed list,
            // ordered by table and column.
            var typeNotValidList = db.ExecuteRead<List<global::Configurator.DatabaseCheckItem>>($@"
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
                    'uniqueidentifier',
                    'int',
                    'smallint',
                    'bigint',
                    'bit',
                    'decimal',
                    'money',
                    'numeric',
                    'float',
                    'real',
                    'double',
                    'single',
                    'tinyint',
                    'datetime',
                    'date',
                    'binary',
                    'varbinary',
                    'image',
                    'sql_variant'
                    )
                ORDER BY c.[table_name], c.[column_name]");

            // The product flag matches the lower-cased table name, so tableList entries must be
            // lower case to match.
            typeNotValidList.ForEach(a => a.IsProductTable = productTables.Contains(a.TableName.ToLower()));

            // Identity columns whose names start with NCP, from any table or view, are also
            // reported.
            var identityList = db.ExecuteRead<List<global::Configurator.DatabaseCheckItem>>($@"
                SELECT [COLUMN_NAME] as ColumnName, [TABLE_NAME] as TableName, [DATA_TYPE] as DataType
                FROM [INFORMATION_SCHEMA].[COLUMNS]
                WHERE [COLUMN_NAME] LIKE 'NCP%' AND COLUMNPROPERTY(object_id([TABLE_SCHEMA] +'.' + [TABLE_NAME]), [COLUMN_NAME], 'IsIdentity') = 1 
            ");

            identityList.ForEach(a => a.IsProductTable = productTables.Contains(a.TableName.ToLower()));

            // Drops identity columns already listed for their type, so a column appears at most
            // once.
            identityList.RemoveAll(a => typeNotValidList.FirstOrDefault(b => a.TableName == b.TableName && a.ColumnName == b.ColumnName) != null);

            if (identityList.Count > 0)
                typeNotValidList.AddRange(identityList);

            // Foreign keys marked is_not_trusted are reported as constraints created without
            // checking existing data.
            var constraintList = db.ExecuteRead<List<global::Configurator.DatabaseCheckConstraint>>("SELECT [name], object_name([parent_object_id]) as [tablename], object_name([referenced_object_id]) as [referencedtable] FROM [sys].[foreign_keys] WHERE [is_not_trusted] = 1 ORDER BY [name]");

            List<global::Configurator.FailedDatabaseCheckItem> failedItemList = new List<global::Configurator.FailedDatabaseCheckItem>();

            failedItemList.AddRange(typeNotValidList.Select(a => new global::Configurator.FailedDatabaseCheckItem { TableName = a.TableName, Name = a.ColumnName, Description = "tipo di dato " + a.DataType + " non consentito" }).ToList());

            failedItemList.AddRange(constraintList.Select(a => new global::Configurator.FailedDatabaseCheckItem { TableName = a.TableName, Name = a.Name, Description = "vincolo generato senza verifica del dato" }).ToList());

            // Sorting by TableName + "_" + Name groups items by table and then by name within it.
            return new global::Configurator.DatabaseCheckRequirement { DatabaseName = database, DbServerName = sqlServer, FailedCheckList = failedItemList.OrderBy(a => a.TableName + "_" + a.Name).ToList() };
        }
    }
}
