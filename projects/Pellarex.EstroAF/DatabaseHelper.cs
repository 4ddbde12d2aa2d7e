/*
 * Administers SQL Server databases through a DataDB usually connected to the server's master
 * database, covering backup, restore, existence checks, access mode switches, drop, rename and
 * server property queries. Database names are bracket-quoted by QuoteName and literal text has its
 * single quotes doubled by QuoteText before being spliced into T-SQL, while ExistDB and
 * IsSingleUser pass the name as a parameter. When backup or data folders are not given they are
 * read from the server's registry through xp_regread, finding the instance's subkey from
 * @@SERVERNAME. Several operations are skipped when IsSqlAzureDB recognises the connection string
 * as an Azure one.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;

namespace Pellarex.EstroAF
{
    public static class DatabaseHelper
    {
        /* BACKUP */
        public static void RestoreDB(string database, string server, string user, string cryptedPassword, string mdfPath, string ldfPath, string sqlBackupPath, string sqlDataPath, string backupFile, int commandTimeout, bool overwrite)
        {
            // Connects to master so that the connection does not itself hold the database being
            // restored.
            DataDB dbMaster = DataDBFactory.DBCreate(DataDBType.SqlServer, server, "master", user, cryptedPassword, commandTimeout);

            DataTable result = new DataTable();

            // Empty folders fall back to the server's registry defaults; those lookups throw when
            // no folder can be found.
            if (string.IsNullOrEmpty(sqlBackupPath))
            {
                sqlBackupPath = GetSQLBackupPath(dbMaster);
            }

            if (string.IsNullOrEmpty(sqlDataPath))
            {
                sqlDataPath = GetSQLDataPath(dbMaster);
            }

            string fromDiskFileName = Path.Combine(sqlBackupPath, backupFile);

            // RESTORE FILELISTONLY returns one row per file in the backup; Type D marks the data
            // file and L the log file, whose logical names the MOVE clauses need. With several
            // files of one type, the last row read wins.
            dbMaster.ExecuteRead(result, string.Format("RESTORE FILELISTONLY FROM DISK = '{0}' ", QuoteText(fromDiskFileName)));

            string db_Data = string.Empty;
            string db_Log = string.Empty;

            foreach (DataRow row in result.Rows)
            {
                if (DataTableHelper.GetField<string>(row, "Type").Equals("D"))
                {
                    db_Data = DataTableHelper.GetField<string>(row, "LogicalName");
                }
                if (DataTableHelper.GetField<string>(row, "Type").Equals("L"))
                {
                    db_Log = DataTableHelper.GetField<string>(row, "LogicalName");
                }
            }

            string to_mdfDiskFileName = "";
            string to_ldfDiskFileName = "";

            // Unless both explicit paths are given, both files go under sqlDataPath named after
            // the target database, e.g. database Sales gives Sales.mdf and Sales.ldf.
            if (string.IsNullOrEmpty(mdfPath) || string.IsNullOrEmpty(ldfPath))
            {
                to_mdfDiskFileName = Path.Combine(sqlDataPath, database + ".mdf");
                to_ldfDiskFileName = Path.Combine(sqlDataPath, database + ".ldf");
            }
            else
            {
                to_mdfDiskFileName = mdfPath;
                to_ldfDiskFileName = ldfPath;
            }

            //RESTORE

            StringBuilder cmd = new StringBuilder();
            cmd.Append("RESTORE DATABASE " + QuoteName(database) + " ");
            cmd.Append("FROM DISK = N'" + QuoteText(fromDiskFileName) + "' ");
            cmd.Append("WITH FILE = 1, ");
            cmd.Append("MOVE N'" + QuoteText(db_Data) + "' TO N'" + QuoteText(to_mdfDiskFileName) + "', ");
            cmd.Append("MOVE N'" + QuoteText(db_Log) + "' TO N'" + QuoteText(to_ldfDiskFileName) + "', ");
            cmd.Append("REPLACE, NOUNLOAD, STATS = 10 ");

            bool singleUser = false;

            // An existing database is set to single user with immediate rollback first so open
            // connections do not block the restore; the finally block restores multi user even
            // when the restore throws, but only if SetSingleUser itself succeeded.
            bool existDB = ExistDB(dbMaster, database);
            try
            {
                if (existDB)
                {
                    SetSingleUser(dbMaster, database);
                    singleUser = true;
                }

                dbMaster.ExecuteCommand(cmd.ToString());
                dbMaster.ExecuteCommand("ALTER DATABASE " + QuoteName(database) + " SET AUTO_CLOSE OFF");
            }
            finally
            {
                if (existDB & singleUser)
                {
                    SetMultiUser(dbMaster, database);
                }
            }
        }

        public static void BackupDB(string database, string server, string user, string cryptedPassword, string sqlBackupPath, string backupFile, int commandTimeout)
        {
            DataDB dbMaster = DataDBFactory.DBCreate(DataDBType.SqlServer, server, "master", user, cryptedPassword, commandTimeout);
            DataTable result = new DataTable();

            // A folder that does not exist, not just an empty value, falls back to the server
            // default; Directory.Exists checks the file system of the machine running this code.
            if (string.IsNullOrEmpty(sqlBackupPath) || !Directory.Exists(sqlBackupPath))
            {
                sqlBackupPath = GetSQLBackupPath(dbMaster);
            }

            if (string.IsNullOrEmpty(backupFile))
            {
                backupFile = database;
            }

            // The comparison is case-sensitive, so "x.BAK" becomes "x.BAK.bak", and an empty
            // backupFile becomes the database name plus ".bak".
            if (!Path.GetExtension(backupFile).Equals(".bak"))
            {
                backupFile += ".bak";
            }

            string toDiskFileName = Path.Combine(sqlBackupPath, backupFile);

            //BACKUP
            string description = "DatabaseHelper";
            StringBuilder cmd = new StringBuilder();
            cmd.AppendFormat("BACKUP DATABASE {0} ", QuoteName(database));
            cmd.AppendFormat("TO  DISK = N'{0}' ", QuoteText(toDiskFileName));
            // INIT overwrites existing backup sets in the target file, so the file holds only this
            // backup afterwards.
            cmd.AppendFormat("WITH  DESCRIPTION = N'{0}', NOFORMAT, INIT,  ", description);
            cmd.AppendFormat("NAME = N'{0} - Full Database Backup', SKIP, NOREWIND, NOUNLOAD,  STATS = 10 ", QuoteText(database));

            dbMaster.ExecuteCommand(cmd.ToString());
            dbMaster.Close();
        }

        public static bool ExistDB(string database, string server, string user, string cryptedPassword)
        {
            // This overload builds a master connection whose timeout comes from
            // UserContext.Current when available.
            return ExistDB(DataDBFactory.DBCreate(DataDBType.SqlServer, server, "master", user, cryptedPassword), database);
        }

        /// <summary>
        /// Indica se uno specifico databse esiste
        /// </summary>
        /// <param name="dbMaster"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        public static bool ExistDB(DataDB dbMaster, string database)
        {
            // The name travels as a parameter, and casting to bit lets the scalar map onto bool.
            return dbMaster.ExecuteScalar<bool>("if exists(SELECT * FROM SYS.DATABASEs WHERE NAME = @DbName) select CAST(1 as bit) else select cast(0 as bit)",
                new DataParameter("DbName", DataType.String, database));
        }

        /// <summary>
        /// Imposta il DB Single User con rollback immediato di eventuali transazioni.
        /// </summary>
        /// <param name="dbMaster"></param>
        /// <param name="database"></param>
        public static void SetSingleUser(DataDB dbMaster, string database)
        {
            // Skipped for Azure connection strings, so the matching SetMultiUser call is a no-op
            // there too.
            if (!dbMaster.ConnectionString.IsSqlAzureDB())
            {
                dbMaster.ExecuteCommand(string.Format("ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE", QuoteName(database)));
            }
        }

        /// <summary>
        /// Imposta il DB Multi User.
        /// </summary>
        /// <param name="dbMaster"></param>
        /// <param name="database"></param>
        public static void SetMultiUser(DataDB dbMaster, string database)
        {
            if (!dbMaster.ConnectionString.IsSqlAzureDB())
            {
                dbMaster.ExecuteCommand(string.Format("ALTER DATABASE {0} SET MULTI_USER", QuoteName(database)));
            }
        }

        public static bool IsSingleUser(DataDB dbMaster, string database)
        {
            if (!dbMaster.ConnectionString.IsSqlAzureDB())
            {
                // Compared after ToUpper, so the match ignores case; Azure connections always
                // report false.
                string singleUser = dbMaster.ExecuteScalar<string>("SELECT user_access_desc FROM sys.databases WHERE name = @DbName",
                    new DataParameter("DbName", DataType.String, database));
                return singleUser.ToUpper() == "SINGLE_USER";
            }
            else
            {
                return false;
            }                
        }

        public static ServerDatabaseEdition GetDatabaseEdition(DataDB dbMaster, string database)
        {
            string sql = "select Edition = ServerProperty('EngineEdition')";

            DataTable result = new DataTable();
            // EngineEdition is a server-wide integer property that GetField converts to
            // ServerDatabaseEdition; an empty result gives Sconosciuto.
            dbMaster.ExecuteRead(result, sql);

            if (result.Rows.Count > 0)
            {
                return DataTableHelper.GetField<ServerDatabaseEdition>(result.Rows[0], "Edition");
            }
            else
            {
                return ServerDatabaseEdition.Sconosciuto;
            }
        }

        /// <summary>
        /// DropDataBase
        /// </summary>
        /// <param name="dbMaster"></param>
        /// <param name="database"></param>
        public static void DropDatabase(DataDB dbMaster, string database)
        {
            // Does nothing on Azure connections; DropAzureDatabase issues the same statement
            // without that check.
            if (!dbMaster.ConnectionString.IsSqlAzureDB())
            {
                dbMaster.ExecuteCommand(string.Format("DROP DATABASE {0}", QuoteName(database)));
            }
            
        }

        public static void DropAzureDatabase(DataDB dbMaster, string database)
        {
            dbMaster.ExecuteCommand(string.Format("DROP DATABASE {0}", QuoteName(database)));
        }

        /// <summary>
        /// Path BackupDB
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private static string GetSQLBackupPath(DataDB db)
        {
            // @@SERVERNAME has the form machine\instance for a named instance, e.g. HOST\SQL01
            // leaves SQL01; without a backslash IndexOf gives -1, so Substring(0) keeps the whole
            // name.
            string serverName = db.ExecuteScalar("select @@SERVERNAME") as string;
            serverName = serverName.Substring(serverName.IndexOf('\\') + 1);
            string backupDirectory = string.Empty;

            // Instance Names\SQL maps an instance name to its registry folder; when the name is
            // not found the default instance entry MSSQLSERVER is tried.
            string subKey = GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE", @"Software\Microsoft\Microsoft SQL Server\Instance Names\SQL", serverName);
            if (string.IsNullOrEmpty(subKey))
            {
                subKey = GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE", @"Software\Microsoft\Microsoft SQL Server\Instance Names\SQL", "MSSQLSERVER");
            }

            string backupPath = GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE", string.Format(@"Software\Microsoft\Microsoft SQL Server\{0}\MSSQLServer", subKey), "BackupDirectory");

            // Without a BackupDirectory value, the Backup folder under the instance's SQLDataRoot
            // is used.
            if (string.IsNullOrEmpty(backupPath))
            {
                backupDirectory = Path.Combine(GetRegistryKeyValue(db,
                    "HKEY_LOCAL_MACHINE", string.Format(@"Software\Microsoft\Microsoft SQL Server\{0}\Setup", subKey), "SQLDataRoot"), "Backup");
            }
            else
            {
                backupDirectory = backupPath;
            }

            if (string.IsNullOrEmpty(backupDirectory))
            {
                throw new Exception(new TextItem("Percorso salvataggio backup SQLServer non trovato !", -1).Text);
            }

            return backupDirectory;
        }

        private static string GetSQLDataPath(DataDB db)
        {
            string serverName = db.ExecuteScalar("select @@SERVERNAME") as string;

            // Same instance lookup as GetSQLBackupPath: the part after the backslash, or the whole
            // name when there is none.
            serverName = serverName.Substring(serverName.IndexOf('\\') + 1);

            string dataDirectory = string.Empty;

            string subKey = GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE",
                @"Software\Microsoft\Microsoft SQL Server\Instance Names\SQL", serverName);


            if (string.IsNullOrEmpty(subKey))
            {
                subKey = GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE",
                    @"Software\Microsoft\Microsoft SQL Server\Instance Names\SQL", "MSSQLSERVER");
            }

            string dataPath = GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE",
                        string.Format(@"Software\Microsoft\Microsoft SQL Server\{0}\MSSQLServer", subKey), "DefaultData");
            // HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Microsoft SQL Server\MSSQL10.MSSQLSERVER\MSSQLServer

            if (string.IsNullOrEmpty(dataPath)) //non c'è vai di root
            {
                dataDirectory = Path.Combine(GetRegistryKeyValue(db, "HKEY_LOCAL_MACHINE",
                    string.Format(@"Software\Microsoft\Microsoft SQL Server\{0}\Setup", subKey), "SQLDataRoot"), "Data");
            }
            else
            {
                dataDirectory = dataPath;
            }


            if (string.IsNullOrEmpty(dataDirectory))
            {
                throw new Exception(new TextItem("Percorso dati SQLServer non trovato !", -1).Text);
            }

            return dataDirectory;
        }

        private static string GetRegistryKeyValue(DataDB db, string hkey, string path, string key)
        {
            StringBuilder cmd = new StringBuilder();

            cmd.Append("DECLARE @value NVARCHAR(260) ");
            cmd.Append("EXEC master.dbo.xp_regread ");
            cmd.AppendFormat("N'{0}', ", QuoteText(hkey));
            cmd.AppendFormat("N'{0}', ", QuoteText(path));
            cmd.AppendFormat("N'{0}', ", QuoteText(key));
            cmd.Append("@value output, 'no_output'   ");
            cmd.Append("SELECT @value as 'Your value' ");

            return db.ExecuteScalar(cmd.ToString()) as string;
        }

        public static SQLServerPaths GetSQLServerPaths(string database, string server, string user, string cryptedPassword)
        {
            SQLServerPaths paths = new SQLServerPaths();

            // Connects to the given database rather than master; the registry paths read are
            // server-wide either way.
            DataDB dbMaster = DataDBFactory.DBCreate(DataDBType.SqlServer, server, database, user, cryptedPassword);

            paths.Backup = GetSQLBackupPath(dbMaster);
            paths.Data = GetSQLDataPath(dbMaster);

            return paths;
        }


        public static bool ExistTable(DataDB dbTarget, string table)
        {
            DataTable result = new DataTable();

            // sp_tables matches the name across all schemas in the target database; exactly one
            // row counts as existing, so the same table name in two schemas yields false.
            dbTarget.ExecuteStoredProc(result, "sp_tables", new DataParameter("table_name", DataType.String, table));
            return (result.Rows.Count == 1);
        }

        public static bool IsFullTextInstalled(DataDB db)
        {
            return db.ExecuteScalar<bool>("SELECT cast(SERVERPROPERTY('IsFullTextInstalled') as bit)");
        }

        public static void RenameLogicalNameDataBase(DataDB dbMaster, string oldName, string newName)
        {
            StringBuilder cmd = new StringBuilder();
            // Both statements run in one batch against a database already named newName, e.g.
            // after RenameDatabase; the log file's logical name is expected to be oldName followed
            // by _log.
            cmd.AppendLine("ALTER DATABASE " + QuoteName(newName) + 
                " MODIFY FILE(NAME = '" + QuoteText(oldName) + "', NEWNAME = '" + QuoteText(newName) + "')");

            cmd.AppendLine("ALTER DATABASE " + QuoteName(newName) + 
                " MODIFY FILE(NAME = '" + QuoteText(oldName) + "_log', NEWNAME = '" + QuoteText(newName) + "_log')");
            
            dbMaster.ExecuteCommand(cmd.ToString()); 
        }

        public static void RenamePhysicalNameDataBase(DataDB dbMaster, string newName, string mdfPath, string ldfPath)
        {
            StringBuilder cmd = new StringBuilder();
            // Changes only the file locations recorded by the server; the new paths take effect
            // when the database is next brought online, e.g. through SetOffline then SetOnline.
            cmd.AppendLine("ALTER DATABASE " + QuoteName(newName) +
                " MODIFY FILE(NAME = '" + QuoteText(newName) + "', FILENAME = '" + QuoteText(mdfPath) + "')");

            cmd.AppendLine("ALTER DATABASE " + QuoteName(newName) +
                " MODIFY FILE(NAME = '" + QuoteText(newName) + "_log', FILENAME = '" + QuoteText(ldfPath) + "')");

            dbMaster.ExecuteCommand(cmd.ToString()); 
        }

        public static bool IsMinimumVersion(this DataDB db)
        {
            // Azure counts as meeting the minimum without querying the server.
            if (db.ConnectionString.IsSqlAzureDB())
            {
                return true;
            }

            string version = db.ExecuteScalar<string>("SELECT SERVERPROPERTY('productversion')");
            int versionMayor = 0;

            bool result = true;
            // The major part of productversion must be at least 13, e.g. "13.0.5026.0" passes and
            // "12.0.2000.8" fails; an empty, dotless or unparsable version counts as passing.
            if (!string.IsNullOrEmpty(version) && version.Contains("."))
            {
                if (int.TryParse(version.Split('.')[0], out versionMayor))
                {
                    result = (versionMayor >= 13);
                }
            }

            return result;
        }

        public static void RenameDatabase(DataDB dbMaster, string oldName, string newName)
        {
            // MODIFY NAME needs exclusive use of the database, so other connections must be closed
            // first, e.g. with SetSingleUser.
            dbMaster.ExecuteCommand("ALTER DATABASE " + QuoteName(oldName) + " MODIFY NAME = " + QuoteName(newName));
        }

        public static string GetIdDatabase(DataDB db)
        {
            // TOP 1 without ORDER BY returns whichever row the server reads first.
            return db.ExecuteScalar<string>("SELECT TOP 1 [IdDataBase] FROM [SysRelease]");
        }

        public static void SetOffline(DataDB dbMaster, string database)
        {
            if (!dbMaster.ConnectionString.IsSqlAzureDB())
            {
                dbMaster.ExecuteCommand("ALTER DATABASE " + QuoteName(database) + " SET OFFLINE");
            }
        }

        public static void SetOnline(DataDB dbMaster, string database)
        {
            if (!dbMaster.ConnectionString.IsSqlAzureDB())
            {
                dbMaster.ExecuteCommand("ALTER DATABASE " + QuoteName(database) + " SET ONLINE");
            }
        }

        private static string QuoteName(string name)
        {
            // Brackets the name and doubles any closing bracket, e.g. a]b becomes [a]]b]; null
            // becomes [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        private static string QuoteText(string text)
        {
            // Doubles single quotes for use inside a T-SQL string literal, e.g. it's becomes
            // it''s; null becomes an empty string.
            return (text ?? string.Empty).Replace("'", "''");
        }
		
    }

    /// <summary>
    /// path di salvataggio backup del SQLServer e percorso dei dati
    /// </summary>
    public class SQLServerPaths
    {
        /// <summary>
        /// Folders filled by GetSQLServerPaths from GetSQLBackupPath and GetSQLDataPath.
        /// </summary>
        public string Backup { get; set; }
        public string Data { get; set; }
    }
}
