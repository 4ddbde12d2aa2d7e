/*
 * Static entry points that create, export, import, synchronize and upgrade SQL Server databases.
 * ImportDB and ExportDB share one zip layout: tables.sql, indexes_constraint.sql, a Sql folder of
 * scripts, a Data folder of bcp files (or a legacy XmlData folder) and a ZipIni descriptor. Table
 * data moves through SqlBulkCopy or a bcp.exe extracted from embedded resources. SyncData,
 * SyncDMSData, CopyPredefinedData and ImportData stage rows in a work table and then merge them
 * into the real table by primary key. UpdateDB runs the Compare* steps in a fixed order over two
 * InspectDatabaseResult snapshots, which the steps edit as they drop and recreate objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

using System.Threading;
using Pellarex.Engines.Core;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Engines.DatabaseUpdater.Facade
{
  /// <summary>
  /// The class has no fields; connections, logs and options come in as parameters, and each entry
  /// point creates and deletes its own temporary folders and work tables.
  /// </summary>
  internal static class DatabaseUpdaterEngine
  {
    #region *** Import DB ***

    /// <summary>
    /// Importa un database da un file zip generato da un export
    /// </summary>
    /// <param name="serverName">Server sql</param>
    /// <param name="user">Utenza di accesso</param>
    /// <param name="cryptedPassword">password di accesso crittata in Base64</param>
    /// <param name="databaseName">Nome del database sul quale vengono importati i dati</param>
    /// <param name="zipFile">Package zip che contiene i dati di struttura e backup preceduamente esportati da un database</param>
    /// <param name="options">Opzione di creazione database</param>
    public static void ImportDB(string serverName, string user, string cryptedPassword, string databaseName, string zipFile, CreateOptions options = null)
    {
      // The package check comes before the try block, so a missing file throws before anything is
      // logged, extracted or created on the server.
      if (!File.Exists(zipFile))
        throw new Exception(String.Format("il file di backup {0} non esiste", zipFile));

      // Holds the name of the current step ("TempDir", "Unzip", "Check", "CreateDB", "Tables",
      // "BulkCopy", "Idx&Fk", "Code", "IdDatabase"); the catch block passes it to log.Error so the
      // failing step can be identified.
      string phase = "";
      // A fresh GUID under the system temp path gives each import its own extraction folder, so
      // concurrent imports do not share files; the finally block deletes it recursively.
      string tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
      // Set only after CREATE DATABASE succeeds, and the rollback in the catch block drops the
      // database only when it is true, so a database that already existed under the same name is
      // never dropped here.
      bool databaseCreated = false;
      // Describes the XML file or table being bulk copied; the catch block logs it before the
      // exception, and it is reset to empty once the data step ends without error.
      string lastCustomMessage = string.Empty;

      // log stays null when options is null and is replaced by an EmptyLog inside the try block.
      IDatabaseUpdaterLog log = options == null ? null : options.Log;
      // Zero when no options are given; SqlBulkCopy treats a BulkCopyTimeout of 0 as no time
      // limit, so the XML bulk copy below can then run for as long as needed.
      int commandTimeout = options == null ? 0 : options.CommandTimeout;
      // bcp.exe is extracted even for XML packages that never call it; the finally block deletes
      // its folder in every case.
      string bcpLocation = GetBcpLocation();

      try
      {
        // The connection goes to master, because the target database does not exist yet and both
        // the existence check and CREATE DATABASE must run outside it.
        DataDB serverDB = options == null
                            ? DataDBFactory.DBCreate(DataDBType.SqlServer, serverName, "master", user, cryptedPassword)
                            : DataDBFactory.DBCreate(DataDBType.SqlServer, serverName, "master", user, cryptedPassword, options.CommandTimeout);

        // A null log becomes an EmptyLog, so the rest of the method calls log without null checks.
        if (log == null)
          log = new EmptyLog();

        log.Section("Import DB");

        phase = "Init";

        log.Info("Creazione directory temporanea di estrazione in {0}", tempFolder);
        phase = "TempDir";
        Directory.CreateDirectory(tempFolder);
        log.Info("Creazione directory temporanea di estrazione in {0} -Eseguito", tempFolder);

        log.Info("Estrazione dello zip {0} nella directory temporanea", tempFolder);
        phase = "Unzip";
        // Every later path (tables.sql, indexes_constraint.sql, Data or XmlData, Sql) is resolved
        // inside the folder filled here.
        ZipHelper.Unzip(zipFile, tempFolder);
        log.Info("Estrazione dello zip {0} nella directory temporanea -Eseguito", tempFolder);

        ZipIni zipIni = ZipIni.Load(tempFolder);
        // A package without a readable ini is treated as encrypted, so ExecFile decrypts its
        // scripts; packages written by ExportDB save Crypted = false.
        bool crypted = zipIni == null ? true : zipIni.Crypted;
        phase = "Check";
        log.Info("Check integrità del contenuto dello zip");
        // tables.sql creates the bare tables before the data load, and indexes_constraint.sql adds
        // indexes and foreign keys after it, so rows can be loaded in any table order without
        // foreign keys being checked.
        String sqlStruct = Path.Combine(tempFolder, "tables.sql");
        if (!File.Exists(sqlStruct)) throw new Exception("File di struttura assente");

        String sqlStructIndexes = Path.Combine(tempFolder, "indexes_constraint.sql");
        if (!File.Exists(sqlStructIndexes)) throw new Exception("File di struttura assente");


        // The format is chosen by folder: Data gives ZipVersion.Last with the *.dat files, XmlData
        // alone gives ZipVersion.XmlData with every file, and neither gives Unknown with an empty
        // array.
        BackupZipData backupzipData = RetreiveBackupZipData(tempFolder);
        if (backupzipData.Version == ZipVersion.Unknown)
          throw new Exception("Non è possibile determinare il tipo di formato dei dati");
        // An unknown format or an empty data folder stops the import before the database exists,
        // so nothing has to be rolled back.
        if (backupzipData.DataFiles.Length == 0)
          throw new Exception("Non sono presenti file dati da importare");

        String sqlCode = Path.Combine(tempFolder, "Sql");
        // RunScripts later reads every *.sql file under this folder recursively.
        if (!Directory.Exists(sqlCode)) throw new Exception("directory Sql non presente");

        log.Info("Check integrità del contenuto dello zip, -Eseguito");


        phase = "CreateDB";
        log.Info("Creazione del database {0}", databaseName);

        // Throwing here leaves databaseCreated false, so the rollback in the catch block does not
        // drop the database that was found.
        if (ExistDatabase(serverDB, databaseName))
          throw new Exception(string.Format("Esiste già un database con nome {0}", databaseName));
        // SqlCreateDatabase picks the statement from options.DatabaseEdition, or a plain CREATE
        // DATABASE when options is null.
        serverDB.ExecuteCommand(SqlCreateDatabase(databaseName, options));
        databaseCreated = true;
        log.Info("Creazione del database {0} -Eseguito", databaseName);

        DataDB db;
        // A timeout of 0 selects the DBCreate overload without a timeout, so the factory's own
        // default applies instead of 0.
        if (commandTimeout == 0)
          db = DataDBFactory.DBCreate(DataDBType.SqlServer, serverName, databaseName, user, cryptedPassword);
        else
          db = DataDBFactory.DBCreate(DataDBType.SqlServer, serverName, databaseName, user, cryptedPassword, commandTimeout);

        // WaitUntilReady only logs a warning when all attempts fail, so the import goes on and a
        // connection failure would surface in the next step.
        if (options != null && options.ConnectionTestRetryNumber > 0)
          WaitUntilReady(db, options, log);


        phase = "Tables";
        log.Info("Definizione tabelle");
        // The crypted flag read from ZipIni tells ExecFile whether the script text must be
        // decrypted before it runs.
        db.ExecFile(null, sqlStruct, crypted);
        log.Info("Definizione tabelle, -Eseguita");

        phase = "BulkCopy";
        log.Info("Lettura e inserimento dati tabelle");
        switch (backupzipData.Version)
        {
          case ZipVersion.Unknown:
            break;
          case ZipVersion.XmlData:
            // One SqlBulkCopy serves every XML file; its destination and mappings are reset per
            // file.
            var bcpx = new SqlBulkCopy(db.ConnectionString);
            bcpx.BulkCopyTimeout = commandTimeout;
            foreach (string file in backupzipData.DataFiles)
            {
              // The destination table is named after the file: ".../XmlData/Clienti.xml" gives a
              // DataTable named "Clienti".
              DataTable dt = new DataTable(new FileInfo(file).Name.Replace(".xml", ""));
              lastCustomMessage = string.Format("Lettura dati di {0}.xml", dt.TableName);
              dt.ReadXml(file);

              // Mappings left from the previous table would name columns that the new table lacks,
              // so they are cleared before the new ones are added.
              bcpx.ColumnMappings.Clear();
              foreach (DataColumn col in dt.Columns)
              {
                // Mapping each XML column to the destination column with the same name lets the
                // column order differ, but every XML column must exist in the destination table.
                bcpx.ColumnMappings.Add(col.ColumnName, col.ColumnName);
              }

              bcpx.DestinationTableName = dt.TableName;
              lastCustomMessage = string.Format("Inserimento dati in {0}", dt.TableName);
              bcpx.WriteToServer(dt);
            }
            lastCustomMessage = string.Empty;
            bcpx.Close();
            break;
          default:
            {
              // VersionNumber is set by SafeReadZipIni only to "4.1" or "3.0"; any other ini
              // version leaves it null, and the default branch throws.
              switch (backupzipData.VersionNumber)
              {
                case "4.1":
                  // ImportDBWithBcp returns an empty string, which clears the message logged by
                  // the catch block.
                  lastCustomMessage = ImportDBWithBcp(serverName, databaseName, user, cryptedPassword, log, bcpLocation, zipIni, backupzipData);
                  break;
                case "3.0":
                  lastCustomMessage = ImportDBWithBcp(serverName, databaseName, user, cryptedPassword, log, bcpLocation, zipIni, backupzipData);
                  // Packages of version 3.0 also get SetUnderscoreToEuro after the load; 4.1
                  // packages do not.
                  SetUnderscoreToEuro(db, log);
                  break;
                default:
                  throw new NotSupportedException("Importazione pacchetto ZIP con versione " + backupzipData.VersionNumber + " non supportata");
              }

            }
            break;
        }

        log.Info("Lettura e inserimento dati tabelle - Eseguito");


        phase = "Idx&Fk";
        log.Info("Definizione indici e foreign key");
        // Indexes and foreign keys are created after the data is in place, so the bulk load does
        // not have to maintain them and rows need no particular table order.
        db.ExecFile(null, sqlStructIndexes, crypted);
        log.Info("Definizione indici e foreign key -Eseguito");

        phase = "Code";
        // RunScripts runs after the structure is complete, so views and procedures can reference
        // every table and index.
        RunScripts(db, databaseName, crypted, sqlCode, log);

        phase = "IdDatabase";
        // Runs last, so the GUID is written into SysRelease as loaded from the package.
        SetIdDatabase(db, log);

        log.Info("Esecuzione script -Eseguito");

        log.Info("Import DB terminato");
      }
      catch (Exception ex)
      {
        // The context message is logged first, then the exception together with the step name held
        // in phase.
        if (!string.IsNullOrEmpty(lastCustomMessage))
          log.Error(lastCustomMessage);
        log.Error("ImportDB", phase, ex);

        if (databaseCreated)
        {
          // The rollback opens its own master connection, because the database being dropped
          // cannot be the one the command runs in.
          DataDB serverDbRollback = options == null
                                      ? DataDBFactory.DBCreate(DataDBType.SqlServer, serverName, "master", user, cryptedPassword)
                                      : DataDBFactory.DBCreate(DataDBType.SqlServer, serverName, "master", user, cryptedPassword, options.CommandTimeout);
          try
          {
            log.Info("Rimozione database creato per importazione");
            // Single-user mode is requested before DROP DATABASE, since SQL Server refuses to drop
            // a database that other sessions still use.
            DatabaseHelper.SetSingleUser(serverDbRollback, databaseName);
            serverDbRollback.ExecuteCommand(string.Format("DROP DATABASE [{0}]", databaseName));
            log.Info("Rimozione database creato per importazione -Eseguito");
          }
          catch (Exception ex2)
          {
            // A failed rollback is only logged; the throw below rethrows the original import
            // exception, not this one.
            log.Error("Non è stato possibile rimuovere il db creato");
            log.Error("ImportDB", "RimoveDB", ex2);
          }
        }
        // throw without an argument keeps the original stack trace.
        throw;
      }
      finally
      {
        // Cleanup errors are only logged, so they never replace an exception already propagating
        // from the try block.
        try
        {
          Directory.Delete(tempFolder, true);
          // bcpLocation is the path of bcp.exe, so its parent, the random folder made by
          // GetBcpLocation, is the one deleted.
          if (!string.IsNullOrEmpty(bcpLocation))
            Directory.Delete(Path.GetDirectoryName(bcpLocation), true);
        }
        catch (Exception ex)
        {
          if (log != null)
          {
            log.Warning("Non è stato possibile ripulire le directory temporanee.");
            log.Error(ExceptionHelper.ToString(ex));
          }
        }
      }
    }

    /// <summary>
    /// Loads each .dat file into the table named after it by running bcp once per file. Char-mode
    /// packages use -c with a code page chosen by ZipIni.Version (4.1 uses ACP, 3.0 uses OEM) and
    /// the same -t field and -r row terminators that ExportDB writes, so export and import must
    /// agree on the version. Native-mode packages need a format file beside each data file. Returns
    /// an empty string.
    /// </summary>
    private static string ImportDBWithBcp(string serverName, string databaseName, string user, string cryptedPassword, IDatabaseUpdaterLog log, string bcpLocation, ZipIni zipIni, BackupZipData backupzipData)
    {
      string fullTableNameToBcp = null;
      string fileFmtName = null;

      foreach (string file in backupzipData.DataFiles)
      {
        // The file name gives the destination table: ".../Data/Clienti.dat" loads into Clienti.
        fullTableNameToBcp = Path.GetFileNameWithoutExtension(file);
        string bcpCommandLine = null;

        if (zipIni.BcpCharMode)
        {
          switch (zipIni.Version)
          {
            case "4.1":
              bcpCommandLine = string.Format("{0} in {1} -c -C ACP -t \"0xB1\" -r \"0xB2\" -S {2} -d {3} -U {4} -P {5}",
                                            QuoteArgument(fullTableNameToBcp), QuoteArgument(file), QuoteArgument(serverName), QuoteArgument(databaseName), QuoteArgument(user), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
              break;
            case "3.0":
              bcpCommandLine = string.Format("{0} in {1} -c -C OEM -t \"0xB1\" -r \"0xB2\" -S {2} -d {3} -U {4} -P {5}",
                                            QuoteArgument(fullTableNameToBcp), QuoteArgument(file), QuoteArgument(serverName), QuoteArgument(databaseName), QuoteArgument(user), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
              break;
            default:
              throw new NotSupportedException("Importazione pacchetto ZIP con versione " + zipIni.Version + " non supportata");
          }
        }
        else
        {
          // The format file sits beside the data file: ".../Data/Clienti.dat" needs
          // ".../Data/Clienti-n.fmt".
          fileFmtName = Path.Combine(Path.GetDirectoryName(file), fullTableNameToBcp + "-n.fmt");
          if (!File.Exists(fileFmtName))
            throw new Exception("Nello backup non è presente il file di formato per la tabella " + fullTableNameToBcp);

          bcpCommandLine = string.Format("{0} in {1} -f {2} -n -S {3} -d {4} -U {5} -P {6}",
                                          QuoteArgument(fullTableNameToBcp), QuoteArgument(file), QuoteArgument(fileFmtName), QuoteArgument(serverName), QuoteArgument(databaseName), QuoteArgument(user), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
        }

        // ExecuteBcpCore throws on any failure it does not retry, so the loop ends at the first
        // table bcp cannot load.
        ExecuteBcpCore(log, bcpLocation, fullTableNameToBcp, bcpCommandLine);
      }

      return string.Empty;

    }

    /// <summary>
    /// Runs every .sql file under scriptSqlFolder, in sorted order, against db. Returns an empty
    /// string on success; on failure it logs the last script it was running and rethrows.
    /// </summary>
    internal static string RunScripts(DataDB db, string databaseName, bool decryptScript, string scriptSqlFolder, IDatabaseUpdaterLog log)
    {
      string lastCustomMessage = null;
      try
      {
        List<string> files = Directory.GetFiles(scriptSqlFolder, "*.sql", System.IO.SearchOption.AllDirectories).ToList();
        // string.CompareTo sorts full paths with a culture-aware comparison; numbered folder names
        // such as "01_userTypes" to "08_StoredProcedures", written by
        // ExportScriptFromDatabaseCore, make user types run before functions, views and
        // procedures.
        files.Sort((string a, string b) =>
        {
          return a.CompareTo(b);
        });

        // The full-text script is found by a case-insensitive suffix match on the path; only the
        // first match is handled separately.
        string sysAttivaFullText = files.FirstOrDefault(a => a.ToLower().EndsWith("sysattivafulltext.sql"));

        // per attivazione Full Text
        if (!string.IsNullOrEmpty(sysAttivaFullText))
        {
          // The script and the SYSAttivaFullText procedure run only when full text is installed on
          // the server; in both cases the file is removed from the list so the main loop does not
          // run it.
          if (DatabaseHelper.IsFullTextInstalled(db))
          {
            log.Info("Esecuzione procedure SysAttivaFullText");
            db.ExecFile(null, sysAttivaFullText, decryptScript);
            // The procedure receives the name of the database being built in @DBName.
            db.ExecuteStoredProc("SYSAttivaFullText", new DataParameter("@DBName", DataType.String, databaseName));
            log.Info("Esecuzione procedure SysAttivaFullText -Eseguito");
          }
          files.Remove(sysAttivaFullText);
        }

        log.Info("Esecuzione script");
        List<string> errorInScripts = new List<string>();
        // A first pass records failing scripts instead of stopping; the second pass below runs
        // each of them once more, now throwing on error. If view A sorts before view B but selects
        // from B, A fails in the first pass, B is created, and A succeeds on the retry; a chain of
        // three objects in reverse order can still fail.
        foreach (string file in files)
        {
          try
          {
            // Only the last four path segments are kept for the message:
            // "C:\Temp\g\Sql\07_Views\V1.sql" gives "g\Sql\07_Views\V1.sql".
            string relativeScriptFileName = string.Join(Path.DirectorySeparatorChar.ToString(), file.Split(Path.DirectorySeparatorChar).Reverse().Take(4).Reverse().ToArray());
            lastCustomMessage = string.Format("Esecuzione script {0}", relativeScriptFileName);
            db.ExecFile(null, file, decryptScript);
          }
          catch (Exception)
          {
            // in caso di errore lo script viene rieseguito dopo gli altri
            errorInScripts.Add(file);
          }
        }

        foreach (string file in errorInScripts)
        {
          string relativeScriptFileName = string.Join(Path.DirectorySeparatorChar.ToString(), file.Split(Path.DirectorySeparatorChar).Reverse().Take(4).Reverse().ToArray());
          lastCustomMessage = string.Format("Esecuzione script {0}", relativeScriptFileName);
          // An error here is not caught locally, so the outer catch logs this script's name and
          // rethrows.
          db.ExecFile(null, file, decryptScript);
        }

        lastCustomMessage = string.Empty;
      }
      catch (Exception)
      {
        if (!string.IsNullOrEmpty(lastCustomMessage))
          log.Error(lastCustomMessage);
        throw;
      }

      return lastCustomMessage;
    }
    /// <summary>
    /// Wraps one value in double quotes for a Windows command line, following the usual backslash
    /// rules: backslashes stay literal unless a quote follows them. Before an embedded quote, n
    /// pending backslashes become 2n+1 followed by the quote, and trailing backslashes are doubled
    /// because the closing quote follows. Example: a\"b becomes "a\\\"b", C:\dir\ becomes
    /// "C:\dir\\", and null becomes "".
    /// </summary>
    private static string QuoteArgument(string value)
    {
      if (value == null)
        value = string.Empty;
      StringBuilder sb = new StringBuilder("\"");
      int backslashes = 0;
      foreach (char c in value)
      {
        if (c == '\\')
        {
          // Backslashes are only counted here; how many to write is decided by the next character
          // or by the end of the value.
          backslashes++;
          continue;
        }
        if (c == '"')
        {
          sb.Append('\\', backslashes * 2 + 1);
          sb.Append('"');
        }
        else
        {
          sb.Append('\\', backslashes);
          sb.Append(c);
        }
        backslashes = 0;
      }
      // Trailing backslashes are doubled so the closing quote is not read as escaped.
      sb.Append('\\', backslashes * 2);
      sb.Append('"');
      return sb.ToString();
    }
    /// <summary>
    /// Runs bcp up to four times (i from 0 to 3) and returns only after an exit code of 0. A
    /// failure whose output contains "NativeError = 40197" on the first three attempts waits 30
    /// seconds, runs beforeRetry and tries again. Any other failure, or a 40197 on the fourth
    /// attempt, logs the output and throws with it attached. Three retries add at most 90 seconds
    /// of waiting.
    /// </summary>
    private static void ExecuteBcpCore(IDatabaseUpdaterLog log, string bcpLocation, string tableName, string bcpCommandLine, Action beforeRetry = null)
    {
      for (int i = 0; i <= 3; i++)
      {
        var processResult = ProcessHelper.RunHiddenProcess(bcpLocation, bcpCommandLine);

        if (processResult.ExitCode == 0)
          break;

        // Gestione errore 40197, si riprova ogni 30 secondi per un max 3 volte ( 1 min e mezzo circa)
        if (processResult.Output.Contains("NativeError = 40197") && i <= 2)
        {
          log.Info("Errore 40197: eseguo nuovo tentativo tra 30 secondi");
          Thread.Sleep(30 * 1000);
          // ExportDB passes an action that deletes a partly written .dat file, so the retried bcp
          // out starts from an empty file.
          if (beforeRetry != null)
          {
            try
            {
              beforeRetry.Invoke();
            }
            catch (Exception ex)
            {
              // An error in beforeRetry is logged and the retry still runs.
              log.Error("L'azione before retry ha generato errore, il tentativo verrà comunque ripertuto. Dettaglio errore: " + ExceptionHelper.ToString(ex));
            }
          }
        }
        else
        {
          log.Error("Importazione tabella " + tableName + " terminata con errore " + processResult.ExitCode.ToString());
          log.Error("OUTPUT: " + processResult.Output);
          Exception exce = new Exception("Importazione tabella " + tableName + " terminata con errore");
          // AddInfo attaches the full bcp output to the exception, so the caller sees it even
          // where the log is not kept.
          exce.AddInfo("BCP Output", processResult.Output);
          throw exce;
        }
      }
    }

    #endregion

    #region *** Sync DB ***

    /// <summary>
    /// Copies table data from dbSource to dbTarget one table at a time. The list comes from
    /// OverrideTables or from every source table, is lowercased and deduplicated, and is ordered by
    /// OrderByRelations using the source relations. PreSyncOperation and PostSyncOperation receive
    /// that final list before the first and after the last table. SyncTableData returning false
    /// means a retryable 40197 failure; exceptions are not retried.
    /// </summary>
    public static void SyncData(DataDB dbSource,
                               DataDB dbTarget,
                               SyncDataOptions options)
    {
      List<string> tableNames = null;
      List<RelationEntity> relations = dbSource.GetRelations();
      if (options.OverrideTables != null)
      {
        // Lowercasing makes "Clienti" and "clienti" collapse in Distinct and matches the lowercase
        // LName values used elsewhere.
        tableNames = options.OverrideTables.Select(a => a.ToLower()).ToList();
      }
      else
      {
        tableNames = dbSource.GetTables().Select(a => a.LName).ToList();
      }
      tableNames = tableNames.Distinct().ToList();

      tableNames = dbSource.OrderByRelations(tableNames, relations);

      // Primary-key indexes are read once here and reused for every table instead of being queried
      // per table.
      List<IndexEntity> pkIndexes = dbSource.GetAllIndexes().Where(a => a.IsPrimaryKey).ToList();

      if (options.PreSyncOperation != null)
        options.PreSyncOperation(tableNames);

      int retryTime = 0;
      foreach (string table in tableNames)
      {
        options.Log.Info("Inizio sincronizzazione tabella " + table);
        retryTime = 0;
        // Up to three attempts with 3 seconds between them: after the third false result retryTime
        // is 3, the loop ends and the check below throws.
        while (retryTime < 3)
        {
          if (SyncTableData(table, dbSource, dbTarget, pkIndexes, options))
          {
            options.Log.Info("Tabella " + table + " sincronizzata");
            break;
          }
          retryTime++;
          Thread.Sleep(3 * 1000);
          options.Log.Info("Sincronizzazione " + table + " tentativo " + (retryTime + 1).ToString());
        }

        if (retryTime >= 3)
          throw new Exception("Errore di connessione, non è stato possibile sincronizzare il contenuto della tabella " + table);
      }

      if (options.PostSyncOperation != null)
        options.PostSyncOperation(tableNames);
    }
    /// <summary>
    /// Computed columns are left out of every read and write, because SQL Server derives their
    /// values and rejects inserts into them.
    /// </summary>
    static bool IsUpdatableField(FieldEntity field)
    {
      return !field.IsComputed;
    }
    /// <summary>
    /// Builds the SELECT for one table and hands it to SyncTableDataCore. Parameters from
    /// FilterDataCallback replace the empty collection and become WHERE conditions. A table without
    /// a primary key is skipped and reported as done, since the merge joins on the key. A date
    /// window is applied directly when the table has UltimaModifica, otherwise through a parent
    /// table found by AddLastUpdateFilter.
    /// </summary>
    static bool SyncTableData(string table,
                              DataDB dbSource,
                              DataDB dbTarget,
                              List<IndexEntity> pkIndexes,
                              SyncDataOptions options)
    {
      try
      {
        DataParameters pars = new DataParameters();

        if (options.FilterDataCallback != null)
        {
          // The callback's collection is the same object that the date parameters below are added
          // to.
          pars = options.FilterDataCallback(table);
        }

        IndexEntity tablePKIndex = pkIndexes.FirstOrDefault(a => a.LTableName == table.ToLower());
        if (tablePKIndex == null)
        {
          options.Log.Warning("La tabella " + table + " è priva di chiave primaria quindi non verrà sincronizzata.");
          return true;
        }

        // The overload without options is used, so ExcludedFields does not shrink the SELECT;
        // excluded columns are still read and inserted.
        IEnumerable<FieldEntity> fields = GetUpdatableFields(table, dbSource);

        string columns = string.Join(", ", fields.Select(a => string.Format("[{0}].[{1}]", a.TableName, a.Name)));

        // Outside direct mode a leading null [rowid] fills the identity column of the TMP_ table:
        // bulk copy without mappings matches by position, and SqlBulkCopy lets the destination
        // generate identity values. Clienti with Id and Nome gives "SELECT null as [rowid],
        // [Clienti].[Id], [Clienti].[Nome] FROM [Clienti]".
        string sql = string.Format("SELECT {0} {1} FROM [{2}]", options.DirectToTable ? "" : "null as [rowid], ", columns, table);

        // Either StartDate or StopDate alone is enough to apply a date filter here.
        if (!DBHelper.IsNullDate(options.StartDate) || !DBHelper.IsNullDate(options.StopDate))
        {
          // Field names are compared through LName, so "ultimamodifica" matches UltimaModifica in
          // any letter case.
          if (dbSource.GetFields(table).FirstOrDefault(a => a.LName == "ultimamodifica") == null)
          {
            sql = AddLastUpdateFilter(table, dbSource, pkIndexes, options, pars, sql);
          }
          else
          {
            if (!DBHelper.IsNullDate(options.StartDate))
            {
              // The parameters name UltimaModifica with an empty table qualifier, so the column
              // resolves against the single table in the query.
              pars.Add(new DataParameter("um", "UltimaModifica", "", DataType.Date, Operator.GreatEqual, options.StartDate));
            }
            if (!DBHelper.IsNullDate(options.StopDate))
            {
              pars.Add(new DataParameter("um1", "UltimaModifica", "", DataType.Date, Operator.LessEqual, options.StopDate));
            }
          }
        }


        if (pars.Count > 0)
        {
          // The WHERE follows any INNER JOIN added by AddLastUpdateFilter, so parent-table
          // conditions are valid at this point.
          sql += " WHERE " + DataParametersConverter.ToDbWhereStatement(pars);
        }

        return SyncTableDataCore(dbSource, dbTarget, table, sql, pars, options);
      }
      catch (Exception)
      {
        throw;
      }

    }

    /// <summary>
    /// Used only for the UPDATE list in InsertOrUpdateTableData: outside direct mode, columns
    /// listed in ExcludedFields for the table are not overwritten on existing rows, though new rows
    /// still receive them.
    /// </summary>
    private static IEnumerable<FieldEntity> GetUpdatableFields(string table, DataDB dbSource, SyncDataOptions options)
    {
      return dbSource.GetFields(table).Where(a => IsUpdatableField(a))
                                      .Where(a => options.DirectToTable || !options.ExcludedFields.TryGetValue(table, out var v) || !v.Contains(a.Name));
    }
    private static IEnumerable<FieldEntity> GetUpdatableFields(string table, DataDB dbSource)
    {
      return dbSource.GetFields(table)
                     .Where(a => IsUpdatableField(a));
    }
    /// <summary>
    /// Streams the source rows through a dedicated SqlConnection and SqlDataReader. With
    /// DirectToTable they are bulk copied straight into the table; otherwise they go into a new
    /// TMP_&lt;table&gt; that InsertOrUpdateTableData merges and drops. An empty result returns
    /// true without touching the target. SqlException 40197 during the copy returns false so the
    /// caller can retry; other errors are rethrown with the table name and mode attached.
    /// </summary>
    static bool SyncTableDataCore(DataDB dbSource,
                                  DataDB dbTarget,
                                  string table,
                                  string sql,
                                  DataParameters pars,
                                  SyncDataOptions options)
    {
      string targetTable = table;
      try
      {
        // ConnectTimeout is set from the source's CommandTimeout, so a slow source gets the same
        // allowance to connect as to run a command.
        SqlConnection dbConnection = new SqlConnection(new SqlConnectionStringBuilder(dbSource.ConnectionString) { ConnectTimeout = dbSource.CommandTimeout }.ConnectionString);
        dbConnection.Open();
        SqlCommand dbCommand = new SqlCommand(sql, dbConnection);
        dbSource.AddDataParameters(dbCommand, pars);

        SqlDataReader dbReader = dbCommand.ExecuteReader();
        // With no rows nothing is created on the target, not even the TMP_ table.
        if (!dbReader.HasRows)
        {
          // non è presente nessun dato da copiare
          dbReader.Close();
          dbConnection.Close();
          return true;
        }

        if (!options.DirectToTable)
        {
          // si crea la tabella temporanea con la medesima struttura della tabella in lettura
          DataTable schema = dbReader.GetSchemaTable();

          // A TMP_ table left by an earlier failed run is dropped first, ignoring errors.
          SafeDropTempTable(dbTarget, table);

          StringBuilder sb = new StringBuilder();
          // The work table starts with an identity primary key [rowid], and every column after it
          // is nullable.
          sb.AppendFormat("create table [{0}]( [rowid] int identity primary key, ", "TMP_" + table);
          for (int i = 0; i < schema.Rows.Count; i++)
          {
            DataRow row = schema.Rows[i];
            string typeName = DataTableHelper.GetField<string>(row, "DataTypeName");

            // The placeholder rowid column from the SELECT is skipped because the identity column
            // already stands for it.
            if (DataTableHelper.GetField<string>(row, "ColumnName") != "rowid")
            {
              sb.AppendFormat("[{0}] {1}", row["ColumnName"], typeName);
              switch (typeName)
              {
                case "varchar":
                case "nvarchar":
                case "binary":
                case "varbinary":
                  // A ColumnSize of int.MaxValue becomes "max": nvarchar with size 50 gives
                  // nvarchar(50), with int.MaxValue gives nvarchar(max).
                  sb.AppendFormat("({0})", DataTableHelper.GetField<int>(row, "ColumnSize") == int.MaxValue ? "max" : Convert.ToString(row["ColumnSize"]));
                  break;
                case "char":
                case "nchar":
                  // A length is written only above 1; a bare char is length 1 in SQL Server, so
                  // char(1) is still reproduced.
                  if (DataTableHelper.GetField<int>(row, "ColumnSize") > 1)
                    sb.AppendFormat("({0})", DataTableHelper.GetField<int>(row, "ColumnSize"));
                  break;
                case "decimal":
                case "numeric":
                  // Precision and scale are copied as given: a decimal of precision 18 and scale 2
                  // gives decimal(18,2).
                  sb.AppendFormat("({0},{1})", row["NumericPrecision"], row["NumericScale"]);
                  break;
                case "datetimeoffset":
                  // For datetimeoffset the schema's NumericScale is the fractional seconds
                  // precision.
                  sb.AppendFormat("({0})", row["NumericScale"]);
                  break;
              }
              sb.Append(" null");
              // The comma test uses the row index, which works because the skipped rowid row is
              // the first one.
              if (i < (schema.Rows.Count - 1))
                sb.Append(",");
            }
          }
          sb.Append(")");

          dbTarget.ExecuteCommand(string.Format("if exists(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[{0}]') AND type in (N'U')) drop table {0}", "TMP_" + table));
          dbTarget.ExecuteCommand(sb.ToString());
          targetTable = "TMP_" + table;
        }

        // The using block disposes the bulk copy even when the catch below returns false.
        using (SqlBulkCopy bulk = new SqlBulkCopy(dbTarget.ConnectionString))
        {
          bulk.BulkCopyTimeout = dbTarget.CommandTimeout;
          bulk.DestinationTableName = targetTable;
          try
          {
            if (options.DirectToTable)
            {
              // In direct mode the SELECT has no rowid placeholder and columns are mapped by name,
              // so the target table may list them in another order.
              IEnumerable<FieldEntity> fields = dbSource.GetFields(table).Where(a => IsUpdatableField(a));

              foreach (FieldEntity field in fields)
                bulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(field.Name, field.Name));
              bulk.WriteToServer(dbReader);
            }
            else
            {
              bulk.WriteToServer(dbReader);

              // The merge runs only after the whole reader has been copied into TMP_<table>.
              InsertOrUpdateTableData(table, dbSource, dbTarget, options);
            }
          }
          catch (Exception ex)
          {
            Console.WriteLine(ex.Message + "Nella tabella " + targetTable);
            try
            {
              // Outside direct mode the TMP_ table is dropped; in direct mode every row of the
              // target table is deleted, so a failed copy leaves it empty rather than partly
              // filled.
              if (!options.DirectToTable)
              {
                dbTarget.ExecuteCommand(string.Format("if exists(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[{0}]') AND type in (N'U')) drop table {0}", bulk.DestinationTableName));
              }
              else
                dbTarget.ExecuteCommand(string.Format("DELETE FROM {0}", targetTable));
            }
            catch (Exception) { }

            SqlException sqlException = ex as SqlException;
            // Returning false tells SyncData or SyncDMSTableData to wait and run the whole table
            // again; the finally block still closes the reader and connection before the return
            // completes.
            if (sqlException != null && sqlException.Number == 40197)
            {
              // interrompo il bulk copy all'errore 40197 (per provare a sincronizzare nuovamente)
              return false;
            }

            throw;
          }
          finally
          {
            // The reader is closed before its connection, in success and failure alike.
            dbReader.Close();
            dbConnection.Close();
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        // The outer catch only adds context and rethrows; the inner catch has already cleaned up
        // the target.
        ex.AddInfo("Table", table);
        ex.AddInfo("options.DirectToTable", options.DirectToTable);
        ex.AddInfo("targetTable", targetTable ?? "null");
        throw;
      }
    }
    /// <summary>
    /// Drops TMP_&lt;table&gt; when sys.objects shows a user table of that name (type U), ignoring
    /// any error.
    /// </summary>
    private static void SafeDropTempTable(DataDB dbTarget, string table)
    {
      try
      {
        dbTarget.ExecuteCommand(string.Format("if exists(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[{0}]') AND type in (N'U')) drop table {0}", "TMP_" + table));
      }
      catch
      {
      }
    }

    #region SYNC DMS

    /// <summary>
    /// Copies the document tables in a fixed order: DMSCategorie, DMSClassi, DMSClassiSicurezza,
    /// DMSItemClasse, DMSTag, DMSClassiTag, DMSDocInfo, DMSDocInfoMetadati,
    /// DMSDocInfoContenutoFile, DMSContenutoFile, DMSDocInfoFullText. Rows tied to classes are
    /// limited to classes with FlagAzure = 1, and the date window is tested on the owning class or
    /// document. File contents are read from dbSourceContenutoFile, which may be another database.
    /// </summary>
    public static void SyncDMSData(DataDB dbSource, DataDB dbSourceContenutoFile, DataDB dbTarget, SyncDataOptions options, int syncYears)
    {
      options.Log.Section("DMS");

      // Verifica che DMSClassi sia di nuova generazione - se manca FlagAzure non sincronizziamo DMS
      int flagAzureCount = dbSource.ExecuteScalar<int>("select isnull(max(1), 0) from INFORMATION_SCHEMA.COLUMNS WHERE COLUMN_NAME = 'FlagAzure' AND TABLE_NAME = 'DMSClassi'", (DataParameters)null);
      if (flagAzureCount == 0)
      {
        options.Log.Error("Non è presente la colonna FlagAzure sulla tabella DMSClassi, verificare la struttura del database locale");
        throw new Exception("DMSClassi non ha la colonna FlagAzure");
      }

      DataParameters pars = new DataParameters();
      options.Log.Info(" StartDate {0} - StopDate {1} ", options.StartDate, options.StopDate);
      options.Log.Info(" SyncYears: {0} ", syncYears);

      // The stop date is applied only together with a start date: StartDate unset and StopDate set
      // gives no date filter at all.
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      // DMSCategorie
      string dmsCSourceColumnList = SyncDMSGetColumnList("DMSCategorie", dbSource, options);

      options.Log.Info("Inizio sincronizzazione tabella DMSCategorie");
      string sqlQueryForEsportazione = string.Format("SELECT {0} FROM [DMSCategorie]", dmsCSourceColumnList);
      // The DMSCategorie query has no WHERE, so every category row is read whatever its FlagAzure
      // or date.
      SyncDMSTableData(dbSource, dbTarget, "DMSCategorie", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSCategorie sincronizzata");

      // DMSClassi
      options.Log.Info("Inizio sincronizzazione tabella DMSClassi");

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSClassi", dbSource, options);

      // DMSClassi is the only table in this query, so the unqualified UltimaModifica of the first
      // parameter set resolves to it.
      sqlQueryForEsportazione = string.Format("SELECT {0} FROM [DMSClassi] WHERE [FlagAzure] = 1", dmsCSourceColumnList);
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSClassi", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSClassi sincronizzata");

      // DMSClassiSicurezza + FK su Classi
      options.Log.Info("Inizio sincronizzazione tabella DMSClassiSicurezza");
      // A new set is built with the "DMSClassi" qualifier, because the join makes UltimaModifica
      // ambiguous; the window tests the parent class's date, not the security row's.
      pars = new DataParameters();

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSClassiSicurezza", dbSource, options);


      sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + @"
                        FROM [DMSClassiSicurezza]  
                            INNER JOIN [DMSClassi] ON [DMSClassiSicurezza].[IDClasse] = [DMSClassi].[IDClasse] 
                        WHERE [DMSClassi].[FlagAzure] = 1";

      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSClassi", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSClassi", DataType.Date, Operator.LessEqual, options.StopDate));
      }
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSClassiSicurezza", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSClassiSicurezza sincronizzata");

      // DMSItemClasse + FK su DMSClassi
      options.Log.Info("Inizio sincronizzazione tabella DMSItemClasse");
      pars = new DataParameters();

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSItemClasse", dbSource, options);


      sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + @"
                        FROM [DMSItemClasse]  
                            INNER JOIN [DMSClassi] ON [DMSItemClasse].[IDClasse] = [DMSClassi].[IDClasse] 
                        WHERE [DMSClassi].[FlagAzure] = 1";

      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSClassi", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSClassi", DataType.Date, Operator.LessEqual, options.StopDate));
      }
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSItemClasse", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSItemClasse sincronizzata");


      // DMSTag
      options.Log.Info("Inizio sincronizzazione tabella DMSTag");
      pars = new DataParameters();
      // Tags are filtered on their own UltimaModifica and are not restricted by FlagAzure.
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSTag", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSTag", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSTag", dbSource, options);

      sqlQueryForEsportazione = string.Format("SELECT {0} FROM [DMSTag]", dmsCSourceColumnList);
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " WHERE " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSTag", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSTag sincronizzata");

      // DMSClassiTag
      options.Log.Info("Inizio sincronizzazione tabella DMSClassiTag");
      // Class-tag links use the class's date, and the join on DMSTag keeps only links whose tag
      // exists.
      pars = new DataParameters();
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSClassi", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSClassi", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSClassiTag", dbSource, options);

      sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + @"  
                        FROM [DMSClassiTag]
                            INNER JOIN [DMSClassi] ON [DMSClassiTag].[IDClasse] = [DMSClassi].[IDClasse]
                            INNER JOIN [DMSTag] ON [DMSClassiTag].[IDTag] = [DMSTag].[IDTag]
                        WHERE [DMSClassi].[FlagAzure] = 1";
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSClassiTag", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSClassiTag sincronizzata");

      // DMSDocInfo (con join su DMSClassi)
      options.Log.Info("Inizio sincronizzazione tabella DMSDocInfo");
      pars = new DataParameters();
      // From here on the document tables are filtered on DMSDocInfo.UltimaModifica, so a
      // document's metadata, links, files and full text follow the document's date.
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSDocInfo", dbSource, options);

      sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + @" 
                        FROM [DMSDocInfo]  
                            INNER JOIN [DMSClassi] ON [DMSClassi].[IDClasse] = [DMSDocInfo].[IDClasse] 
                        WHERE [DMSClassi].[FlagAzure] = 1";
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSDocInfo", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSDocInfo sincronizzata");

      // DMSDocInfoMetadati
      options.Log.Info("Inizio sincronizzazione tabella DMSDocInfoMetadati");
      pars = new DataParameters();
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSDocInfoMetadati", dbSource, options);

      sqlQueryForEsportazione = $@"SELECT {dmsCSourceColumnList}
                        FROM [DMSDocInfoMetadati] 
                            INNER JOIN [DMSDocInfo] ON [DMSDocInfoMetadati].[IDDoc] = [DMSDocInfo].[IDDoc]
                            INNER JOIN [DMSClassi] ON [DMSClassi].[IDClasse] = [DMSDocInfo].[IDClasse] 
                        WHERE [DMSClassi].[FlagAzure] = 1";

      // filtro date
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSDocInfoMetadati", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSDocInfoMetadati sincronizzata");

      // DMSDocInfoContenutoFile
      options.Log.Info("Inizio sincronizzazione tabella DMSDocInfoContenutoFile");
      pars = new DataParameters();
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSDocInfoContenutoFile", dbSource, options);

      sqlQueryForEsportazione = $@"SELECT {dmsCSourceColumnList}
                        FROM [DMSDocInfoContenutoFile] 
                            INNER JOIN [DMSDocInfo] ON [DMSDocInfoContenutoFile].[IDDoc] = [DMSDocInfo].[IDDoc]
                            INNER JOIN [DMSClassi] ON [DMSClassi].[IDClasse] = [DMSDocInfo].[IDClasse] 
                        WHERE [DMSClassi].[FlagAzure] = 1";

      // filtro date
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSDocInfoContenutoFile", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSDocInfoContenutoFile sincronizzata");

      // DMSContenutoFile
      options.Log.Info("Inizio sincronizzazione tabella DMSContenutoFile");
      pars = new DataParameters();
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      // The column list is read from the database that holds the file contents, which may differ
      // from dbSource.
      dmsCSourceColumnList = SyncDMSGetColumnList("DMSContenutoFile", dbSourceContenutoFile, options);

      // Connection strings are compared ignoring case; two strings that differ in any other way
      // are treated as separate databases.
      bool sameDbSource = dbSourceContenutoFile.ConnectionString.ToLower() == dbSource.ConnectionString.ToLower();
      if (sameDbSource)
      {
        sqlQueryForEsportazione = $@"SELECT {dmsCSourceColumnList} 
                        FROM [DMSContenutoFile] 
                            INNER JOIN [DMSDocInfoContenutoFile] ON [DMSContenutoFile].[IDFile] = [DMSDocInfoContenutoFile].[IDFile]
                            INNER JOIN [DMSDocInfo] ON [DMSDocInfoContenutoFile].[IDDoc] = [DMSDocInfo].[IDDoc]
                            INNER JOIN [DMSClassi] ON [DMSClassi].[IDClasse] = [DMSDocInfo].[IDClasse] 
                        WHERE [DMSClassi].[FlagAzure] = 1";

        // filtro date
        if (pars.Count > 0)
        {
          sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
        }
      }
      else
      {
        // scollegamento sincronizzazione: il file non si trova sul database sorgente dei documenti

        sqlQueryForEsportazione = $@"SELECT [DMSDocInfoContenutoFile].[IDFile]
                            FROM [DMSDocInfoContenutoFile]
                                INNER JOIN [DMSDocInfo] ON [DMSDocInfoContenutoFile].[IDDoc] = [DMSDocInfo].[IDDoc]
                                INNER JOIN [DMSClassi] ON [DMSClassi].[IDClasse] = [DMSDocInfo].[IDClasse]
                            WHERE [DMSClassi].[FlagAzure] = 1";
        // filtro date
        if (pars.Count > 0)
        {
          sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
        }
        DataTable dtIdFiles = new DataTable();
        dbSource.ExecuteRead(dtIdFiles, sqlQueryForEsportazione, pars);
        int[] idFiles = dtIdFiles.Rows.OfType<DataRow>().Select(a => DataTableHelper.GetField<int>(a, "IDFile")).ToArray();
        if (idFiles.Length > 0)
          sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + " FROM [DMSContenutoFile] WHERE [IDFIle] IN (" + string.Join(", ", idFiles) + ")";
        else
        {
          // With no IDs, WHERE 1=0 returns no rows, and SyncTableDataCore returns true without
          // touching the target.
          sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + " FROM [DMSContenutoFile] WHERE 1=0";
        }
        // The rebuilt query has no parameters, so the collection is emptied.
        pars = new DataParameters();
      }

      // With direct copy from a separate file database, a missing target DMSContenutoFile is first
      // created from the file database's fields, defaults and primary key; First throws if that
      // table has no primary key.
      if (options.DirectToTable && !sameDbSource)
      {
        // sono in direct to table, e le tabelle dello storico non esistono nello storico
        // mi copio la struttura della tabella storico
        string lowerDMSContenutoFile = "DMSContenutoFile".ToLower();
        bool tableExists = dbTarget.GetTables().Any(a => a.LName == lowerDMSContenutoFile);
        if (!tableExists)
        {
          IndexEntity pkEntity = dbSourceContenutoFile.GetAllIndexes().First(a => a.LTableName == lowerDMSContenutoFile && a.IsPrimaryKey);
          List<DefaultValueEntity> fieldDFs = dbSourceContenutoFile.GetDefaultValues().Where(a => a.LTableName == lowerDMSContenutoFile).ToList();
          List<FieldEntity> fields = dbSourceContenutoFile.GetFields("DMSContenutoFile");

          CreateTargetTable(options.Log, dbSourceContenutoFile, dbTarget, pkEntity, fieldDFs, new List<DefaultValueEntity>(), fields, "DMSContenutoFile");
        }
      }
      // The reader is opened on dbSourceContenutoFile, the database the query was built for.
      SyncDMSTableData(dbSourceContenutoFile, dbTarget, "DMSContenutoFile", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSContenutoFile sincronizzata");

      // DMSDocInfoFullText
      options.Log.Info("Inizio sincronizzazione tabella DMSDocInfoFullText");
      pars = new DataParameters();
      if (!DBHelper.IsNullDate(options.StartDate))
      {
        pars.Add(new DataParameter("um", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.GreatEqual, options.StartDate));
      }
      if (!DBHelper.IsNullDate(options.StartDate) && !DBHelper.IsNullDate(options.StopDate))
      {
        pars.Add(new DataParameter("um1", "UltimaModifica", "DMSDocInfo", DataType.Date, Operator.LessEqual, options.StopDate));
      }

      dmsCSourceColumnList = SyncDMSGetColumnList("DMSDocInfoFullText", dbSource, options);

      // The DMSDocInfo alias repeats the table name, so the qualified column names in the list
      // still resolve.
      sqlQueryForEsportazione = "SELECT " + dmsCSourceColumnList + @" FROM [DMSDocInfoFullText] 
INNER JOIN [DMSDocInfo] DMSDocInfo ON DMSDocInfoFullText.IDDoc = [DMSDocInfo].[IDDoc]
INNER JOIN [DMSClassi] ON [DMSClassi].[IDClasse] = [DMSDocInfo].[IDClasse]
WHERE [DMSClassi].[FlagAzure] = 1";

      // filtro date
      if (pars.Count > 0)
      {
        sqlQueryForEsportazione += " AND " + DataParametersConverter.ToDbWhereStatement(pars);
      }

      SyncDMSTableData(dbSource, dbTarget, "DMSDocInfoFullText", sqlQueryForEsportazione, pars, options);
      options.Log.Info("Tabella DMSDocInfoFullText sincronizzata");
    }

    /// <summary>
    /// Produces the table's non-computed columns qualified as [table].[column], needed because the
    /// DMS queries join several tables; outside direct mode it adds the null rowid placeholder.
    /// ExcludedFields is not applied here.
    /// </summary>
    private static string SyncDMSGetColumnList(string table, DataDB dbSource, SyncDataOptions options)
    {
      string dmsSourceColumnList = string.Join(", ", dbSource.GetFields(table)
                                                    .Where(a => IsUpdatableField(a))
                                                    .Select(a => string.Format("[{0}].[{1}]", a.TableName, a.Name)).ToArray());
      dmsSourceColumnList = (options.DirectToTable ? "" : "null as [rowid], ") + dmsSourceColumnList;
      return dmsSourceColumnList;
    }

    /// <summary>
    /// Calls SyncTableDataCore until it returns true, at most three times: two false results add
    /// two 3-second waits, and a third throws; exceptions are not retried.
    /// </summary>
    private static void SyncDMSTableData(DataDB dbSource, DataDB dbTarget, string table, string sql, DataParameters pars, SyncDataOptions options)
    {
      int retryTime = 0;
      while (!SyncTableDataCore(dbSource, dbTarget, table, sql, pars, options))
      {
        retryTime++;
        if (retryTime >= 3)
          throw new Exception("Errore di connessione, non è stato possibile sincronizzare il contenuto della tabella " + table);
        Thread.Sleep(3 * 1000);
        options.Log.Info("Sincronizzazione " + table + " tentativo " + (retryTime + 1).ToString());
      }
    }

    #endregion

    /// <summary>
    /// For a table without UltimaModifica, finds a relation in which the table is the foreign side
    /// and whose foreign column string contains the first primary-key column, then appends an INNER
    /// JOIN to the referenced table. If that parent has UltimaModifica, the date parameters are
    /// qualified with it; otherwise the method recurses on the parent. FilterDataCallback is
    /// applied to each parent visited. With no such relation, sql returns unchanged and no date
    /// filter applies.
    /// </summary>
    private static string AddLastUpdateFilter(string table, DataDB dbSource, List<IndexEntity> pkIndexes, SyncDataOptions options, DataParameters pars, string sql)
    {
      // First throws when the table has no primary key; SyncTableData returns before this for such
      // tables.
      IndexEntity pkIndex = pkIndexes.First(a => a.LTableName == table.ToLower());
      string[] pkColumns = pkIndex.Columns.Split(new char[] { ',' });

      // si cerca la tabella padre collegata tramite la prima colonna della chiave primaria
      RelationEntity relation = dbSource.GetRelations()
                                        .Where(a => a.LForeignTable == table.ToLower())
                                        .FirstOrDefault(a => a.ForeingColumns.Contains(pkColumns[0]));
      if (relation != null)
      {
        sql += " INNER JOIN " + relation.ReferencedTable + " ON ";
        string[] foreignColumns = relation.ForeingColumns.Split(new char[] { ',' });
        string[] referencedColumns = relation.ReferencedColumns.Split(new char[] { ',' });
        for (int i = 0; i < foreignColumns.Length; i++)
        {
          if (i > 0)
            sql += " AND ";
          // Righe with foreign key IdDoc to Testate gives "INNER JOIN Testate ON righe.IdDoc =
          // Testate.IdDoc"; composite keys add " AND " between column pairs.
          sql += table + "." + foreignColumns[i] + " = " + relation.ReferencedTable + "." + referencedColumns[i];
        }

        if (dbSource.GetFields(relation.ReferencedTable).FirstOrDefault(a => a.LName == "ultimamodifica") != null)
        {
          if (!DBHelper.IsNullDate(options.StartDate))
          {
            // The names um and um1 are reused, so a SELECT adds at most one pair of date
            // parameters, from the first ancestor that has UltimaModifica.
            pars.Add(new DataParameter("um", "UltimaModifica", relation.ReferencedTable, DataType.Date, Operator.GreatEqual, options.StartDate));
          }
          if (!DBHelper.IsNullDate(options.StopDate))
          {
            pars.Add(new DataParameter("um1", "UltimaModifica", relation.ReferencedTable, DataType.Date, Operator.LessEqual, options.StopDate));
          }
          if (options.FilterDataCallback != null)
          {
            foreach (DataParameter par in options.FilterDataCallback(relation.LReferencedTable))
              pars.Add(par);
          }
        }
        else
        {
          if (options.FilterDataCallback != null)
          {
            foreach (DataParameter par in options.FilterDataCallback(relation.LReferencedTable))
              pars.Add(par);
          }
          // Each level passes the parent's lowercase name as the table, so the next join is
          // written against that parent.
          return AddLastUpdateFilter(relation.LReferencedTable, dbSource, pkIndexes, options, pars, sql);
        }
      }
      return sql;
    }

    /// <summary>
    /// Merges TMP_&lt;table&gt; into &lt;table&gt; on the target: first an UPDATE of rows matched
    /// by primary key, then an INSERT of TMP_ rows with no match, then a drop of the TMP_ table.
    /// Updating first means freshly inserted rows are not updated again. The primary key is looked
    /// up on dbSource, and a table without one throws.
    /// </summary>
    private static void InsertOrUpdateTableData(string table, DataDB dbSource, DataDB dbTarget, SyncDataOptions options)
    {
      IndexEntity pkIndex = dbSource.GetAllIndexes().Where(a => a.LTableName == table.ToLower()).ToList().FirstOrDefault(a => a.IsPrimaryKey);
      if (pkIndex == null)
        throw new Exception(string.Format("Chiave primaria non trovata per la tabella {0}", table));

      // Brackets are stripped and names lowercased to compare with LName: "[IdDoc],[Riga]" gives
      // {"iddoc", "riga"}.
      string[] pkColumns = pkIndex.Columns.Replace("[", "").Replace("]", "").ToLower().Split(new char[] { ',' });
      StringBuilder sbInsertFields = new StringBuilder();
      StringBuilder sbInsertFieldsAs = new StringBuilder();
      StringBuilder sbUpdatetFields = new StringBuilder();

      foreach (string fieldName in GetUpdatableFields(table, dbSource).Select(a => a.LName))
      {
        sbInsertFields.AppendFormat("[{0}]", fieldName);
        sbInsertFieldsAs.AppendFormat("b.[{0}]", fieldName);
        sbInsertFields.Append(", ");
        sbInsertFieldsAs.Append(", ");
      }
      // Only the comma of the last ", " is removed: "[a], [b], " becomes "[a], [b] ".
      sbInsertFields.Remove(sbInsertFields.Length - 2, 1);
      sbInsertFieldsAs.Remove(sbInsertFieldsAs.Length - 2, 1);

      // This list uses the options overload, so excluded fields drop out of the SET list but stay
      // in the INSERT list.
      foreach (string fieldName in GetUpdatableFields(table, dbSource, options).Select(a => a.LName))
      {
        if (!pkColumns.Contains(fieldName))
        {
          sbUpdatetFields.AppendFormat("a.[{0}] = b.[{0}], ", fieldName);
        }
      }
      // When every remaining column is part of the key the SET list is empty, and no UPDATE is
      // run.
      if (sbUpdatetFields.Length > 2)
      {
        sbUpdatetFields.Remove(sbUpdatetFields.Length - 2, 1);
      }

      StringBuilder sbOnStatement = new StringBuilder();
      StringBuilder sbWhereStatement = new StringBuilder();
      foreach (string fieldName in pkColumns)
      {
        sbOnStatement.AppendFormat("a.[{0}] = b.[{0}]", fieldName);
        // In the right join "a" is the target table, so "a.key is null" selects TMP_ rows whose
        // key is not yet in the target.
        sbWhereStatement.AppendFormat("a.[{0}] is null", fieldName);
        if (fieldName != pkColumns.Last())
        {
          sbOnStatement.Append(" and ");
          sbWhereStatement.Append(" and ");
        }
      }

      string sqlInsert = null;
      if (sbInsertFields.Length > 0)
      {
        // For Clienti with key id this gives "insert into [Clienti](...) select b.[id], ... from
        // [Clienti] a right join [TMP_Clienti] b on a.[id] = b.[id] where a.[id] is null".
        sqlInsert = string.Format(@"insert into [{0}]({1}) select {2} from [{0}] a right join [{5}] b on {3} where {4}",
                                      table,
                                      sbInsertFields.ToString(),
                                      sbInsertFieldsAs,
                                      sbOnStatement.ToString(),
                                      sbWhereStatement.ToString(),
                                      "TMP_" + table);
      }

      string sqlUpdate = null;
      if (sbUpdatetFields.Length > 0)
      {
        sqlUpdate = string.Format(@"update a set {0} from [{1}] a inner join [{2}] b on {3}",
                                  sbUpdatetFields.ToString(),
                                  table,
                                  "TMP_" + table,
                                  sbOnStatement.ToString());
      }

      if (!string.IsNullOrEmpty(sqlUpdate))
        dbTarget.ExecuteCommand(sqlUpdate);
      if (!string.IsNullOrEmpty(sqlInsert))
        dbTarget.ExecuteCommand(sqlInsert);

      // The TMP_ table is dropped only when both statements succeed; after a failure
      // SyncTableDataCore's catch drops it.
      dbTarget.ExecuteCommand(string.Format("drop table {0}", "TMP_" + table));
    }

    /// <summary>
    /// Writes bcp.exe and bcp.rll from the embedded resources of the assembly that defines
    /// DatabaseUpdaterFacade into a new random folder under the temp path, and returns the
    /// executable's path. Callers delete the folder through Path.GetDirectoryName of that path. A
    /// missing resource or a failed write throws, naming the assembly or the file.
    /// </summary>
    private static string GetBcpLocation()
    {
      string destinationFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      string destinationFileName = Path.Combine(destinationFolder, "bcp.exe");
      Directory.CreateDirectory(destinationFolder);

      System.IO.Stream stream = typeof(DatabaseUpdaterFacade).Assembly.GetManifestResourceStream("DatabaseUpdaterFacade.Dependencies.bcp.exe");
      if (stream == null)
        throw new Exception("Non è stato possibile estrarre bcp.exe dall'assembly " + typeof(DatabaseUpdaterFacade).Assembly.FullName);
      try
      {
        // The folder was just created with a random name, so OpenOrCreate writes a new file here.
        FileStream fileStream = new FileStream(destinationFileName, FileMode.OpenOrCreate);
        stream.CopyTo(fileStream);
        fileStream.Flush();
        fileStream.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Non è stato possibile salvare bcp.exe nella directory temporanea", ex);
      }

      stream = typeof(DatabaseUpdaterFacade).Assembly.GetManifestResourceStream("DatabaseUpdaterFacade.Dependencies.bcp.rll");
      if (stream == null)
        throw new Exception("Non è stato possibile estrarre bcp.rll dall'assembly " + typeof(DatabaseUpdaterFacade).Assembly.FullName);
      try
      {
        // The resource file is written into the same folder as the executable.
        FileStream fileStream = new FileStream(Path.Combine(destinationFolder, "bcp.rll"), FileMode.OpenOrCreate);
        stream.CopyTo(fileStream);
        fileStream.Flush();
        fileStream.Close();
      }
      catch (Exception ex)
      {
        throw new Exception("Non è stato possibile salvare bcp.rll nella directory temporanea", ex);
      }

      return destinationFileName;
    }
    /// <summary>
    /// Data takes precedence: XmlData is looked at only when no Data folder exists. In Data only
    /// *.dat files count, so the "-n.fmt" format files next to them are not taken for data.
    /// </summary>
    private static BackupZipData RetreiveBackupZipData(string tempFolder)
    {

      BackupZipData result = new BackupZipData { Version = ZipVersion.Unknown, DataFiles = new string[0] };
      string dataFolder = Path.Combine(tempFolder, "Data");
      if (!Directory.Exists(dataFolder))
      {
        string oldDataFolder = Path.Combine(tempFolder, "XmlData");
        if (Directory.Exists(oldDataFolder))
        {
          result.Version = ZipVersion.XmlData;
          result.DataFiles = Directory.GetFiles(oldDataFolder);
        }
      }
      else
      {
        // The ini is read before Version is set, so its version string reaches VersionNumber while
        // Version is fixed to ZipVersion.Last.
        result = SafeReadZipIni(result, tempFolder);
        result.Version = ZipVersion.Last;
        result.DataFiles = Directory.GetFiles(dataFolder, "*.dat");
      }

      return result;
    }
    /// <summary>
    /// Copies the ini version into VersionNumber only when it is "4.1" or "3.0"; a missing or
    /// unreadable ini is ignored and zipData comes back unchanged, with VersionNumber unset.
    /// </summary>
    static BackupZipData SafeReadZipIni(BackupZipData zipData, string tempFolder)
    {
      try
      {
        ZipIni zipIni = ZipIni.Load(tempFolder);
        if (zipIni != null)
        {
          if (zipIni.Version == "4.1" || zipIni.Version == "3.0")
          {
            zipData.VersionNumber = zipIni.Version;
          }
        }
        return zipData;
      }
      catch
      {
        return zipData;
      }
    }
    /// <summary>
    /// Genera lo script sql della CREATE TABLE per la tabella identificata dal nome
    /// </summary>
    /// <param name="tableName">Nome della tabella</param>
    /// <returns>Statement Sql</returns>
    private static string SqlCreateTable(string tableName, IndexEntity pkEntity, List<FieldEntity> fields, List<DefaultValueEntity> fieldDFs)
    {
      string result = null;

      // Target defaults are given as an empty list, so column definitions depend only on the
      // source defaults passed in.
      string stringedTablefields = string.Join(",", fields.Select(a => a.ToSqlColumnDefinitionWithConstraint(fieldDFs, new List<DefaultValueEntity>())).ToArray());

      if (pkEntity == null)
      {
        result = string.Format("CREATE TABLE [{0}] ({1})", tableName, stringedTablefields);
      }
      else
      {
        // A key gives, for example, "CREATE TABLE [Clienti] (<columns>, CONSTRAINT [PK_Clienti]
        // Primary Key ([Id]))".
        result = string.Format("CREATE TABLE [{0}] ({1}, CONSTRAINT [{2}] Primary Key ({3}))", tableName, stringedTablefields, pkEntity.Name, pkEntity.Columns);
      }

      return result;
    }
    /// <summary>
    /// Builds CREATE [UNIQUE] [CLUSTERED] INDEX. A columnstore index takes its plain column list
    /// from IncludedColumns and gets NONCLUSTERED when not clustered; any other index uses
    /// IndexDefinition plus optional INCLUDE and filter WHERE. A unique filtered index IX on table
    /// T gives "CREATE UNIQUE INDEX [IX] ON [T](&lt;definition&gt;) INCLUDE(&lt;columns&gt;) WHERE
    /// &lt;filter&gt;".
    /// </summary>
    private static string SqlCreateIndex(IndexEntity idxEntity)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("CREATE");
      if (idxEntity.IsUnique)
        sb.Append(" UNIQUE");
      if (idxEntity.IsClustered)
        sb.Append(" CLUSTERED");
      if (idxEntity.IsColumnStore)
      {
        if (!idxEntity.IsClustered)
          sb.Append(" NONCLUSTERED");
        sb.Append(" COLUMNSTORE");
        sb.AppendFormat(" INDEX [" + idxEntity.Name + "] ON [" + idxEntity.TableName + "](" + idxEntity.IncludedColumns + ")");
      }
      else
      {
        sb.AppendFormat(" INDEX [{0}] ON [{1}]({2})", idxEntity.Name, idxEntity.TableName, idxEntity.IndexDefinition);
        if (!string.IsNullOrEmpty(idxEntity.IncludedColumns))
          sb.Append(" INCLUDE(" + idxEntity.IncludedColumns + ")");
        if (idxEntity.HasFilter)
          sb.AppendFormat(" WHERE {0}", idxEntity.FilterDefinition);
      }


      string result = sb.ToString();
      sb.Clear();
      return result;
    }
    /// <summary>
    /// DeleteRule and UpdateRule are flags that add ON DELETE CASCADE and ON UPDATE CASCADE; when
    /// false, SQL Server's default NO ACTION applies.
    /// </summary>
    private static string SqlCreateForeignKey(RelationEntity fkEntity)
    {
      StringBuilder sb = new StringBuilder();

      sb.AppendFormat("ALTER TABLE [{0}] ADD CONSTRAINT [{1}] FOREIGN KEY ({2}) REFERENCES [{3}] ({4})", fkEntity.ForeignTable, fkEntity.Name, fkEntity.ForeingColumns, fkEntity.ReferencedTable, fkEntity.ReferencedColumns);

      if (fkEntity.DeleteRule)
        sb.Append(" ON DELETE CASCADE");
      if (fkEntity.UpdateRule)
        sb.Append(" ON UPDATE CASCADE");

      string result = sb.ToString();
      sb.Clear();

      return result;
    }

    #endregion

    #region *** Export DB ***
    /// <summary>
    /// Does nothing when destinationFolder does not exist. Writes tables.sql and
    /// indexes_constraint.sql into Wrk and copies them to Pkg, then puts the object scripts in
    /// Pkg\Sql, the table data from bcp out in Pkg\Data, and a ZipIni in Pkg, and zips Pkg into
    /// destinationFolder. These are the names and folders ImportDB checks for. The temporary
    /// folders and bcp copy are deleted in the finally block.
    /// </summary>
    public static void ExportDB(string sqlServer,
                                string userID,
                                string cryptedPassword,
                                string database,
                                string zipfileName,
                                string destinationFolder,
                                ExportOptions options)
    {
      if (Directory.Exists(destinationFolder))
      {
        DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, database, userID, cryptedPassword);

        IDatabaseUpdaterLog log = options.Log;

        log.Section("Inizio lettura dati da esportare");

        log.Info("Lettura tabelle");
        // Tables whose lowercase name starts with "_0" are left out, which covers the "_0_TEMP"
        // work table used by CopyPredefinedData and ImportData.
        List<TableEntity> tables = db.GetTables().Where(a => !a.LName.StartsWith("_0")).ToList();

        log.Info("Lettura indici");
        List<IndexEntity> idxs = db.GetAllIndexes();

        log.Info("Lettura chiavi primarie");
        List<IndexEntity> pKs = idxs.Where(a => a.IsPrimaryKey).ToList();
        // Primary keys are taken out of the index list because they are written inline in CREATE
        // TABLE; the index script holds only secondary indexes.
        idxs.RemoveAll(a => pKs.Contains(a));

        log.Info("Lettura relation");
        List<RelationEntity> fKs = db.GetRelations();

        log.Info("Lettura default");
        List<DefaultValueEntity> defauts = db.GetDefaultValues();

        string internalTemp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        string bcpLocation = GetBcpLocation();

        string pkgFolder = Path.Combine(internalTemp,"Pkg");
        string wrkFolder = Path.Combine(internalTemp,"Wrk");


        
        System.IO.Directory.CreateDirectory(internalTemp);
        System.IO.Directory.CreateDirectory(pkgFolder);
        System.IO.Directory.CreateDirectory(wrkFolder);

        try
        {
          StreamWriter sw = File.CreateText(Path.Combine(wrkFolder, "tables.sql"));

          log.Section("Inizio generazione script");
          foreach (TableEntity tEntity in tables)
          {
            try
            {
              log.Section("Generazione tabella con vincoli: " + tEntity.Name);
              IndexEntity pkEntity = pKs.Where(a => a.LTableName == tEntity.LName).FirstOrDefault();
              List<FieldEntity> fields = db.GetFields(tEntity.Name);
              List<DefaultValueEntity> fieldDFs = defauts.Where(a => a.LTableName == tEntity.LName).ToList();

              sw.WriteLine(SqlCreateTable(tEntity.Name, pkEntity, fields, fieldDFs));

              // Each statement is followed by GO, which separates the batches in the script.
              sw.WriteLine("GO");
              sw.WriteLine();
            }
            catch (Exception ex)
            {
              // The table name is wrapped around the inner exception, so a failing column
              // definition can be traced to its table.
              throw new Exception("Tabella: " + tEntity.Name, ex);
            }
          }
          sw.Flush();
          sw.Close();

          sw = File.CreateText(Path.Combine(wrkFolder, "indexes_constraint.sql"));
          foreach (TableEntity tEntity in tables)
          {
            log.Section("Generazione indici per tabella: " + tEntity.Name);
            foreach (IndexEntity iEntity in idxs.Where(a => a.LTableName == tEntity.LName).ToList())
            {
              sw.WriteLine(SqlCreateIndex(iEntity));
              sw.WriteLine("GO");
              sw.WriteLine();
            }
          }

          // Foreign keys go in the same file after all indexes, so ImportDB creates them once
          // every table and index exists.
          foreach (RelationEntity fkEntity in fKs)
          {
            log.Section("Generazione relation per tabella: " + fkEntity.ForeignTable);
            sw.WriteLine(SqlCreateForeignKey(fkEntity));
            sw.WriteLine("GO");
            sw.WriteLine();
          }

          sw.Flush();
          sw.Close();

          //copio dalla wrk alla pkg
          foreach (var file in Directory.GetFiles(wrkFolder))
            File.Copy(file, Path.Combine(pkgFolder, Path.GetFileName(file)));

          // A replacement routine receives both folders and must put its scripts in Pkg\Sql
          // itself, since ImportDB refuses packages without that folder.
          if (options.OverrideDownloadScript != null)
            options.OverrideDownloadScript(pkgFolder, wrkFolder, log);
          else
            ExportScriptFromDatabase(db, pkgFolder, wrkFolder, log);


          log.Section("Inizio Esportazione Dati Tabellari");

          string folderOfData = Path.Combine(pkgFolder, "Data");
          Directory.CreateDirectory(folderOfData);
          // 4.1 uses the ANSI code page (-C ACP); an override of "3.0" uses OEM; any other value
          // throws at the first exported table.
          string zipFileVersion = "4.1";

          if (!string.IsNullOrWhiteSpace(options.ZipVersionOverride))
          {
            log.Info("Specificato override versione ZIP da " + zipFileVersion + " a " + options.ZipVersionOverride);
            zipFileVersion = options.ZipVersionOverride;
          }

          foreach (TableEntity tEntity in tables)
          {
            log.Info("Esportazione tabella: " + tEntity.Name);

            // VISTE ESCLUSE
            if (tEntity.Name.ToLower() == "sysdatalistviews" || 
                tEntity.Name.ToLower()=="sysdataqueryviews" ||
                tEntity.Name.ToLower()=="syscustomviews") continue;

            // The file is named after the table, which ImportDBWithBcp reads back as the
            // destination table name.
            string targetFileName = Path.Combine(folderOfData, tEntity.Name + ".dat");

            string bcpCommandLine;
            switch (zipFileVersion)
            {
              case "4.1":
                // non si usa BCP con parametro -w perchè opera con dati unicode, vecchie versioni di sql non lo supportavano
                bcpCommandLine = string.Format("{0} out {1} -c -C ACP -t \"0xB1\" -r \"0xB2\" -S {2} -d {3} -U {4} -P {5}",
                                               QuoteArgument(tEntity.Name), QuoteArgument(targetFileName), QuoteArgument(sqlServer), QuoteArgument(database), QuoteArgument(userID), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
                break;
              case "3.0":
                // non si usa BCP con parametro -w perchè opera con dati unicode, vecchie versioni di sql non lo supportavano
                bcpCommandLine = string.Format("{0} out {1} -c -C OEM -t \"0xB1\" -r \"0xB2\" -S {2} -d {3} -U {4} -P {5}",
                                               QuoteArgument(tEntity.Name), QuoteArgument(targetFileName), QuoteArgument(sqlServer), QuoteArgument(database), QuoteArgument(userID), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
                break;
              default:
                throw new NotSupportedException("Esportazione pacchetto ZIP con versione " + zipFileVersion + " non supportata");
            }

            // Deleting a partly written file before a retry keeps bcp out from running against
            // leftover output.
            ExecuteBcpCore(log, bcpLocation, tEntity.Name, bcpCommandLine, () =>
            {
              if (File.Exists(targetFileName))
                File.Delete(targetFileName);
            });
          }

          // Crypted = false lets ImportDB run the scripts without decrypting, and BcpCharMode =
          // true selects the -c import with the code page for this version.
          ZipIni zipini = new ZipIni { Version = zipFileVersion, Crypted = false, BcpCharMode = true };
          zipini.Save(pkgFolder);

          ZipHelper.Zip(pkgFolder, Path.Combine(destinationFolder, zipfileName), true);
        }
        catch (Exception)
        {
          throw;
        }
        finally
        {
          try
          {
            Directory.Delete(internalTemp, true);
            if (!string.IsNullOrEmpty(bcpLocation))
              Directory.Delete(Path.GetDirectoryName(bcpLocation), true);
          }
          catch (Exception ex)
          {
            if (log != null)
            {
              log.Warning("Non è stato possibile ripulire le directory temporanee.");
              log.Error(ExceptionHelper.ToString(ex));
            }
          }
        }
      }
    }

    /// <summary>
    /// Scripts are generated into Wrk\tfs and then copied to Pkg\Sql, the folder ImportDB runs with
    /// RunScripts.
    /// </summary>
    private static void ExportScriptFromDatabase(DataDB db, string packageFolder, string workingFolder, IDatabaseUpdaterLog log)
    {
      string tfsPackageFolder = Path.Combine(workingFolder, "tfs");

      ExportScriptFromDatabaseCore(db, tfsPackageFolder, log);

      Pellarex.EstroAF.Core.SetupHelper.FolderCopy(tfsPackageFolder, Path.Combine(packageFolder, "Sql"), null);
    }

    /// <summary>
    /// The numbered folder prefixes fix the run order under RunScripts' sorting: user types (01),
    /// functions (05 and 06), views (07), then stored procedures (08).
    /// </summary>
    internal static void ExportScriptFromDatabaseCore(DataDB db, string workingFolder, IDatabaseUpdaterLog log)
    {
      List<String> errors = new List<string>();

      // userTypes
      string folderForUT = Path.Combine(workingFolder, "01_userTypes");
      Directory.CreateDirectory(folderForUT);

      // Funzioni scrivono su Esterno.dat
      string folderForFUN1 = Path.Combine(workingFolder, "05_Functions");
      Directory.CreateDirectory(folderForFUN1);

      // Funzioni esterne non scrivono su Esterno.dat
      string folderForFUN2 = Path.Combine(workingFolder, "06_Functions");
      Directory.CreateDirectory(folderForFUN2);

      string folderForViews = Path.Combine(workingFolder, "07_Views");
      Directory.CreateDirectory(folderForViews);

      string folderForSP = Path.Combine(workingFolder, "08_StoredProcedures");
      Directory.CreateDirectory(folderForSP);

      // GetAllScripts reads every programmable object once; CreateScript then picks the entries of
      // one TipoScript per folder.
      Dictionary<string, ScriptStatement> dict = db.GetAllScripts(log);


      CreateScript(log, folderForUT, dict, TipoScript.UserType);
      CreateScript(log, folderForFUN1, dict, TipoScript.Function);
      CreateScript(log, folderForFUN2, dict, TipoScript.ScalarFunction);
      CreateScript(log, folderForViews, dict, TipoScript.View);
      CreateScript(log, folderForSP, dict, TipoScript.Procedure);

      if (errors.Count > 0)
      {
        log.Error("Il database da esportare contiente oggetti non validi.");
        foreach (string err in errors)
        {
          log.Error(err);
        }

        throw new InvalidObjectInsideDatabaseException("Il database da esportare contiente oggetti non validi. Vedere log per dettagli.");
      }
    }

    /// <summary>
    /// Writes one &lt;Name&gt;.sql per matching entry: the drop statement, GO, a blank line, the
    /// create statement, and a final GO. The drop statement is joined directly to the first GO.
    /// </summary>
    private static void CreateScript(IDatabaseUpdaterLog log, string workingFolder, Dictionary<string, ScriptStatement> scriptDictionary, TipoScript tipoScript)
    {
      log.Section(string.Format("Sezione {0}", tipoScript));
      foreach (var kv in scriptDictionary.Where(x => x.Value.TipoScript == tipoScript))
      {
        log.Section("Creazione script " + kv.Key);

        ScriptStatement value = kv.Value;

        string script = value.DropStatement + "GO" + Environment.NewLine + Environment.NewLine + value.CreateStatement + Environment.NewLine + "GO";
        File.WriteAllText(Path.Combine(workingFolder, kv.Value.Name + ".sql"), script);
      }
    }

    /// <summary>
    /// Strips ".sql" and lowercases the name ("MyView.sql" gives "myview"), then calls
    /// sys.sp_refreshsqlmodule on it; any error is recorded as "name: message" instead of thrown.
    /// </summary>
    static private void CheckScriptItem(string name, DataDB db, List<string> errors)
    {
      try
      {
        string objectName = name.ToLower();
        if (objectName.EndsWith(".sql"))
        {
          objectName = objectName.Substring(0, objectName.Length - 4);
        }

        db.ExecuteStoredProc("sys.sp_refreshsqlmodule", new DataParameter("name", DataType.String, objectName));
      }
      catch (Exception ex)
      {
        errors.Add(name + ": " + ex.Message);
      }
    }
    // Costruisce la definizione del tipo in sql server. ATT: la definizione deve essere nello script che viene eseguito succesivamente
    static private string RetriveUserTypeDefintion(DataRow row)
    {
      // Field<T> needs the column's exact type: precision must be Int16 and scale a byte, or an
      // InvalidCastException is thrown.
      FieldEntity column = new FieldEntity
      {
        IsNullable = row.Field<bool>("is_nullable"),
        Name = row.Field<string>("name"),
        Precision = row.Field<Int16>("precision"),
        Scale = row.Field<byte>("scale"),
        SqlType = row.Field<string>("type")
      };
      return column.ToSqlColumnDefinition();
    }
    static private string RetrieveUserTypeName(string objectName)
    {
      // Returns the second '_' segment: "UT_Importo_x" gives "Importo"; a name without '_' throws
      // IndexOutOfRangeException.
      string[] splittedName = objectName.Split(new char[] { '_' });
      return splittedName[1];
    }
    #endregion

    #region *** Apply update ***
    public static void ApplyZippedScript(DataDB dbTarget, string zippedScript, ApplyZippedScriptOptions options)
    {
      // Hands the zip path and options straight to DataDB.ApplyZippedScript.
      dbTarget.ApplyZippedScript(zippedScript, options.Log, options.IncludeFolders, options.UpdateRelease, options.UpdateToRelease);
    }
    public static void ApplyFolderScript(DataDB dbTarget, string folderScript, ApplyZippedScriptOptions options)
    {
      dbTarget.ApplyFolderScript(folderScript, options.Log, options.IncludeFolders, options.UpdateRelease, options.UpdateToRelease);
    }
    #endregion

    #region *** Update database ***

    /// <summary>
    /// Aligns dbTarget's structure with dbSource and then copies predefined data. The fixed order
    /// is tables, defaults, primary keys, indexes, relations, object scripts, SysRelease, data, and
    /// triggers re-enabled; columns exist before constraints refer to them, and keys exist before
    /// foreign keys. CustomizeStepCallback runs after each step. The two InspectDatabaseResult
    /// snapshots are edited as objects are dropped, so later steps see what earlier ones removed.
    /// The log event ends with the success flag.
    /// </summary>
    public static void UpdateDB(DataDB dbSource, DataDB dbTarget, string zipFile, UpdateOptions options)
    {
      IDatabaseUpdaterLog log = options == null ? null : options.Log;
      if (log == null)
        log = new EmptyLog();
      // The database name is used for the single-user and multi-user commands and for log
      // messages.
      string targetDatabase = dbTarget.GetDatabaseInfo().DatabaseName;

      bool needToResetMultiUser = false;
      bool result = true;
      try
      {
        log.StartEvent(null);
        dbTarget.Open();

        log.Section("Inizio aggiornamento struttura");

        if (!options.IsSqlAzure && options.SetSingleUser)
        {
          log.Info("Impostazione temporanea database {0} in single user", targetDatabase);
          DatabaseHelper.SetSingleUser(dbTarget, targetDatabase);
          // needToResetMultiUser stays true if SetMultiUser throws, so the finally block tries
          // again to return the database to multi-user mode.
          needToResetMultiUser = true;

          DatabaseHelper.SetMultiUser(dbTarget, targetDatabase);
          needToResetMultiUser = false;
        }

        options.CustomizeStepCallback(UpdateSteps.a_Start, dbTarget, log);

        log.Section("Recupero struttura db sorgente");
        InspectDatabaseResult sourceInspectResult = null;
        // Without a cached template the cache is cleared and the live source is inspected; with
        // one, the deserialized StructTemplateCache is given to dbSource first, and dbSource is
        // not opened here.
        if (string.IsNullOrEmpty(options.CachedTemplateFullFileName))
        {
          CacheManager.Clear();
          dbSource.Open();
          sourceInspectResult = InspectDatabase(dbSource);
        }
        else
        {
          StructTemplateCache cache = JsonHelper.Deserialize<StructTemplateCache>(File.ReadAllText(options.CachedTemplateFullFileName));
          dbSource.SetStructTemplateCache(cache);
          sourceInspectResult = InspectDatabase(dbSource);
        }

        log.Section("Recupero struttura db destinazione");
        // The target is inspected once; later steps update these lists instead of reading the
        // database again.
        InspectDatabaseResult targetInspectResult = InspectDatabase(dbTarget);

        // Optional bulk drops and trigger disabling happen before any comparison, so the Compare*
        // steps see the pruned lists and recreate the dropped objects from the source.
        PrepareForUpdate(dbTarget, targetInspectResult, log, options);
        options.CustomizeStepCallback(UpdateSteps.b_PrepareForUpdate, dbTarget, log);


        CompareAndUpdateTables(dbSource, dbTarget, sourceInspectResult, targetInspectResult, log, options);
        options.CustomizeStepCallback(UpdateSteps.c_Tables, dbTarget, log);

        CompareAndUpdateDefaultValues(dbTarget, sourceInspectResult, targetInspectResult, log);
        options.CustomizeStepCallback(UpdateSteps.d_Defaults, dbTarget, log);

        CompareAndUpdatePrimaryKeys(dbSource, dbTarget, sourceInspectResult, targetInspectResult, log, options);
        options.CustomizeStepCallback(UpdateSteps.e_PrimaryKeys, dbTarget, log);

        CompareAndUpdateIndexes(dbTarget, sourceInspectResult, targetInspectResult, log);
        options.CustomizeStepCallback(UpdateSteps.f_Indexes, dbTarget, log);

        CompareAndUpdateRelations(dbTarget, sourceInspectResult, targetInspectResult, log);
        options.CustomizeStepCallback(UpdateSteps.g_Relations, dbTarget, log);

        // Object scripts come either from the "Sql" folder of the zip or straight from the source
        // database.
        if (!options.ExtractScriptFromSource)
        {
          UpdateCryptedLogic(dbTarget, zipFile, log);
          options.CustomizeStepCallback(UpdateSteps.h_CryptedLogic, dbTarget, log);
        }
        else
        {
          UpdateScriptFromSource(dbSource, dbTarget, log);
          options.CustomizeStepCallback(UpdateSteps.h_ScriptLogic, dbTarget, log);
        }

        if (options.UpdateSysReleaseValue)
        {
          UpdateSysRelease(dbSource, dbTarget, log, options);
          options.CustomizeStepCallback(UpdateSteps.i_UpdateSysRelease, dbTarget, log);
        }

        log.Info("Aggiornamento struttura -Eseguito");

        CopyPredefinedData(dbSource, dbTarget, log, options);
        options.CustomizeStepCallback(UpdateSteps.l_CopyPredefinedData, dbTarget, log);

        // Triggers are re-enabled from the list taken before the update, and only when every
        // earlier step succeeded.
        EnableTriggers(dbTarget, targetInspectResult, options);

        // The field cache is cleared so later GetFields calls on dbTarget see the new structure.
        dbTarget.ClearFieldsCache();

      }
      catch (Exception ex)
      {
        log.Error("Struttura", "", ex);
        // result goes to log.EndEvent in the finally block.
        result = false;
        throw;
      }
      finally
      {
        if (needToResetMultiUser && !options.IsSqlAzure)
        {
          log.Info("Da impostare database {0} in multi user", targetDatabase);
          DatabaseHelper.SetMultiUser(dbTarget, targetDatabase);
          log.Info("Database {0} impostato in multi user", targetDatabase);
          needToResetMultiUser = false;
        }
        if (dbSource.IsConnectionOpened)
          dbSource.Close();
        if (dbTarget.IsConnectionOpened)
          dbTarget.Close();

        log.EndEvent(result);
      }
    }

    /// <summary>
    /// Runs each source object's drop statement (when present) and then its create statement on the
    /// target, in dictionary order. A failing object is logged as a warning and skipped, so the
    /// data copy can still go ahead.
    /// </summary>
    static void UpdateScriptFromSource(DataDB dbSource, DataDB dbTarget, IDatabaseUpdaterLog log)
    {
      Dictionary<string, ScriptStatement> dict = dbSource.GetAllScripts(log);
      foreach (var kv in dict)
      {
        try
        {
          ScriptStatement script = kv.Value;
          if (!string.IsNullOrEmpty(script.DropStatement))
            dbTarget.ExecuteCommand(script.DropStatement);
          dbTarget.ExecuteCommand(script.CreateStatement);
        }
        catch (Exception ex)
        {
          log.Warning("Esecuzione dello script '" + kv.Key + "' ha generato un errore. L'errore viene ignorato per consentire inserimento dati.\n" + ExceptionHelper.ToString(ex));
        }
      }
    }

    /// <summary>
    /// Uses the trigger list of the snapshot taken before the update, the same list
    /// PrepareForUpdate disabled.
    /// </summary>
    private static void EnableTriggers(DataDB dbTarget, InspectDatabaseResult targetInspectResult, UpdateOptions options)
    {
      if (options.DisableAllTrigersBeforeUpdate)
      {
        foreach (TriggerEntity trigger in targetInspectResult.Triggres)
        {
          string commandText = string.Format("ENABLE TRIGGER {0} ON {1}", trigger.TriggerName, trigger.TableName);
          dbTarget.ExecuteCommand(commandText);
        }
      }
    }

    /// <summary>
    /// For each target table, when the options ask for it, drops its indexes, then relations, then
    /// defaults, and removes them from the snapshot so the Compare* steps recreate them from the
    /// source. Triggers are disabled afterwards when requested.
    /// </summary>
    private static void PrepareForUpdate(DataDB dbTarget, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log, UpdateOptions options)
    {
      if (options.DropAllIndexesBeforeUpdate || options.DropAllDefaultsBeforeUpdate || options.DropAllReleationsBeforeUpdate)
      {
        foreach (TableEntity tEntity in targetInspectResult.Tables)
        {
          if (options.DropAllIndexesBeforeUpdate)
            DropAllIndexes(dbTarget, tEntity, targetInspectResult, log);

          if (options.DropAllReleationsBeforeUpdate)
            DropAllRelations(dbTarget, tEntity, targetInspectResult, log);

          if (options.DropAllDefaultsBeforeUpdate)
            DropAllDefaults(dbTarget, tEntity, targetInspectResult, log);
        }
      }

      if (options.DisableAllTrigersBeforeUpdate)
      {
        foreach (TriggerEntity trigger in targetInspectResult.Triggres)
        {
          string commandText = string.Format("DISABLE TRIGGER {0} ON {1}", trigger.TriggerName, trigger.TableName);
          dbTarget.ExecuteCommand(commandText);
        }
      }
    }

    /// <summary>
    /// Snapshot of one database's structure; PKs is kept apart from Indexes, and the Processed and
    /// IsProcessed flags on entities mark objects that a compare step has already dropped or
    /// matched.
    /// </summary>
    private class InspectDatabaseResult
    {
      public List<TableEntity> Tables { get; set; }
      public List<IndexEntity> Indexes { get; set; }
      public List<IndexEntity> PKs { get; set; }
      public List<RelationEntity> Relations { get; set; }
      public List<DefaultValueEntity> Defaults { get; set; }
      public List<TriggerEntity> Triggres { get; set; }
    }

    static InspectDatabaseResult InspectDatabase(DataDB dbMaster)
    {
      InspectDatabaseResult result = new InspectDatabaseResult();
      result.Tables = dbMaster.GetTables();
      result.Indexes = dbMaster.GetAllIndexes();
      // Primary keys are copied out of the index list and then removed from it; both lists hold
      // the same objects, so Contains finds them whatever equality IndexEntity defines.
      result.PKs = result.Indexes.Where(a => a.IsPrimaryKey).ToList();
      result.Indexes.RemoveAll(a => result.PKs.Contains(a));
      result.Relations = dbMaster.GetRelations();
      result.Defaults = dbMaster.GetDefaultValues();
      result.Triggres = dbMaster.GetTriggers();

      return result;
    }
    /// <summary>
    /// Copies the source's first ReleaseDatabase value. Count(ReleaseDatabase) counts non-null
    /// values only, so a target whose SysRelease rows all hold NULL gets an INSERT, not an UPDATE;
    /// otherwise every row is updated.
    /// </summary>
    private static void UpdateSysRelease(DataDB dbSource, DataDB dbTarget, IDatabaseUpdaterLog log, UpdateOptions options)
    {
      log.Section("Aggiornamento versione database (tabella SysRelease)");
      string sourceRelease = dbSource.ExecuteScalar<string>(log, "SELECT TOP 1 ReleaseDatabase FROM SysRelease");
      if (dbTarget.ExecuteScalar<int>(log, "SELECT Count(ReleaseDatabase) FROM SysRelease") == 0)
      {
        dbTarget.ExecuteCommand(log, "INSERT INTO SysRelease(ReleaseDatabase) VALUES(@Release)",
                                          new DataParameter("Release", DataType.String, sourceRelease));
      }
      else
      {
        dbTarget.ExecuteCommand(log, "UPDATE SysRelease SET ReleaseDatabase = @Release",
                                          new DataParameter("Release", DataType.String, sourceRelease));
      }
    }

    private static void UpdateCryptedLogic(DataDB dbTarget, string zipFile, IDatabaseUpdaterLog log)
    {
      log.Section("Aggiornamento functions, storedprocedures, views");
      // Only the "Sql" folder of the zip is applied, with false and null for the release
      // arguments.
      dbTarget.ApplyZippedScript(zipFile, log, "Sql", false, null);
    }

    /// <summary>
    /// For each source default, looks for the target default on the same table and column. A
    /// different name or value string drops it; a missing one is added. If another target default
    /// already uses the name, every default of that table is dropped and every source default of
    /// the table is recreated with IF EXISTS and IF NOT EXISTS guards. The target list is kept in
    /// step with each drop and add.
    /// </summary>
    private static void CompareAndUpdateDefaultValues(DataDB dbTarget, InspectDatabaseResult sourceInspectResult, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      log.Section("Valori di default per i campi non NULL");
      string processedDefault = "";
      StringBuilder sb = new StringBuilder();
      try
      {
        foreach (DefaultValueEntity sourceDefaultValue in sourceInspectResult.Defaults)
        {
          processedDefault = sourceDefaultValue.TableName + "." + sourceDefaultValue.ColumnName;
          log.Section(string.Format("{0}/{1}", sourceDefaultValue.TableName, sourceDefaultValue.Name));
          bool bFlagDefaultDropped = false;

          DefaultValueEntity targetDefaultValue = targetInspectResult.Defaults.FirstOrDefault(a => a.LColumnName == sourceDefaultValue.LColumnName && a.LTableName == sourceDefaultValue.LTableName);
          if (targetDefaultValue != null)
          {
            // Values are compared as exact strings, so "((0))" and "(0)" differ and the default is
            // regenerated.
            if (sourceDefaultValue.LName != targetDefaultValue.LName ||
                sourceDefaultValue.Value != targetDefaultValue.Value)
            {
              log.Info("Default {0} della tabella {1} diverso dal template. Il Default verrà rigenerato.", sourceDefaultValue.Name, sourceDefaultValue.TableName);

              dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", targetDefaultValue.TableName, targetDefaultValue.Name));
              targetInspectResult.Defaults.Remove(targetDefaultValue);

              bFlagDefaultDropped = true;
              targetDefaultValue = null;
            }
          }

          if (targetDefaultValue == null)
          {
            if (!bFlagDefaultDropped)
            {
              log.Info("Da creare default {0} tabella {1}", sourceDefaultValue.Name, sourceDefaultValue.TableName);
            }

            // Constraint names are unique within a schema, so a target default with the same name
            // on another column would make ADD CONSTRAINT fail.
            DefaultValueEntity droppedDefaultValue = targetInspectResult.Defaults.FirstOrDefault(a => a.LName == sourceDefaultValue.LName);
            if (droppedDefaultValue != null)
            {
              log.Info("Esiste già un default con nome {0} nel db destinazione, quindi rigenero tutti i vincoli della tabella con i nuovi nomi", droppedDefaultValue.Name);

              foreach (DefaultValueEntity tgtDefaultValue in targetInspectResult.Defaults.Where(a => a.LTableName == sourceDefaultValue.LTableName).ToList())
              {
                dbTarget.ExecuteCommand(log, string.Format("IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[{1}]') AND type = 'D') ALTER TABLE {0} DROP CONSTRAINT {1}", tgtDefaultValue.TableName, tgtDefaultValue.Name));
                targetInspectResult.Defaults.Remove(tgtDefaultValue);
              }

              foreach (DefaultValueEntity srcDefaultValue in sourceInspectResult.Defaults.Where(a => a.LTableName == sourceDefaultValue.LTableName).ToList())
              {
                string commandText = (string.Format("IF NOT EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[dbo].[{1}]') AND type = 'D') ALTER TABLE {0} ADD CONSTRAINT {1} DEFAULT {2} FOR {3}",
                                                            srcDefaultValue.TableName, srcDefaultValue.Name, srcDefaultValue.Value, srcDefaultValue.ColumnName));
                dbTarget.ExecuteCommand(log, commandText);
                // A clone is added so the target list records the recreated default without
                // sharing the source object.
                targetInspectResult.Defaults.Add((DefaultValueEntity)srcDefaultValue.Clone());
              }
            }
            else
            {
              sb.Clear();
              sb.AppendFormat("ALTER TABLE {0} ADD CONSTRAINT {1} DEFAULT {2} FOR {3}",
                                            sourceDefaultValue.TableName, sourceDefaultValue.Name, sourceDefaultValue.Value, sourceDefaultValue.ColumnName);

              targetInspectResult.Defaults.Add((DefaultValueEntity)sourceDefaultValue.Clone());
              dbTarget.ExecuteCommand(log, sb.ToString());
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The table and column last handled become the message around the original exception.
        throw new Exception("Ultimo default value processato: " + processedDefault, ex);
      }
    }
    /// <summary>
    /// Matches relations by foreign table, referenced table and both column lists, compared
    /// lowercase. A match under another name is dropped and recreated with the source name; no
    /// match is created. Cascade rules are not compared, and relations found only on the target are
    /// left in place.
    /// </summary>
    private static void CompareAndUpdateRelations(DataDB dbTarget, InspectDatabaseResult sourceInspectResult, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      log.Section("Definizione delle relazioni tra tabelle");
      StringBuilder sb = new StringBuilder();
      string processedRelation = "";
      try
      {
        foreach (RelationEntity sourceRelation in sourceInspectResult.Relations)
        {
          processedRelation = sourceRelation.Name + " (ReferencedTable: " + sourceRelation.ReferencedTable + " ForeignTable: " + sourceRelation.ForeignTable + ")";
          log.Section(string.Format("{0}/{1}", sourceRelation.ForeignTable, sourceRelation.Name));
          bool bFlagRelationDropped = false;

          RelationEntity targetRelation = targetInspectResult.Relations.FirstOrDefault(a => a.LForeignTable == sourceRelation.LForeignTable &&
                                                                                 a.LReferencedTable == sourceRelation.LReferencedTable &&
                                                                                 a.LForeignTable == sourceRelation.LForeignTable &&
                                                                                 a.LForeingColumns == sourceRelation.LForeingColumns &&
                                                                                 a.LReferencedColumns == sourceRelation.LReferencedColumns);
          // The dropped relation is marked Processed, and nulling targetRelation sends it through
          // the create branch below.
          if ((targetRelation != null) && (targetRelation.LName != sourceRelation.LName))
          {
            log.Info("Da modificare relazione {0} tabelle (PK->FK) ({1}->{2})", targetRelation.Name, targetRelation.ReferencedTable, targetRelation.ForeignTable);
            dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", targetRelation.ForeignTable, targetRelation.Name));
            targetRelation.Processed = true;
            bFlagRelationDropped = true;
            targetRelation = null;
          }

          if (targetRelation == null)
          {
            sb.Clear();
            if (!bFlagRelationDropped)
            {
              log.Info("Da create relazione {0} tabelle (PK->FK) ({1}->{2})", sourceRelation.Name, sourceRelation.ReferencedTable, sourceRelation.ForeignTable);
            }
            sb.AppendFormat("ALTER TABLE {0} ADD CONSTRAINT {1} FOREIGN KEY ({2}) REFERENCES {3} ({4})", sourceRelation.ForeignTable, sourceRelation.Name, sourceRelation.ForeingColumns, sourceRelation.ReferencedTable, sourceRelation.ReferencedColumns);

            if (sourceRelation.DeleteRule)
              sb.Append(" ON DELETE CASCADE");
            if (sourceRelation.UpdateRule)
              sb.Append(" ON UPDATE CASCADE");

            dbTarget.ExecuteCommand(log, sb.ToString());

          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Ultima relazione processata: " + processedRelation, ex);
      }
    }

    /// <summary>
    /// Matches indexes by IndexDefinition and table. A match that differs in name, uniqueness,
    /// clustering, filter, columnstore flag, columns or included columns is dropped and recreated.
    /// With no match, an unprocessed target index with the same name on that table is dropped
    /// first, so the new index can take the name. Indexes found only on the target are kept.
    /// </summary>
    private static void CompareAndUpdateIndexes(DataDB dbTarget, InspectDatabaseResult sourceInspectResult, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      log.Section("Definizione indici");
      string processedIndex = "";
      try
      {
        foreach (IndexEntity sourceIndex in sourceInspectResult.Indexes)
        {
          processedIndex = sourceIndex.TableName + "." + sourceIndex.Name;
          log.Section(string.Format("{0}/{1}", sourceIndex.TableName, sourceIndex.Name));
          bool bFlagIndexDropped = false;

          IndexEntity targetIndex = targetInspectResult.Indexes.FirstOrDefault(a => a.IndexDefinition == sourceIndex.IndexDefinition && a.LTableName == sourceIndex.LTableName);
          if (targetIndex != null)
          {
            if ((targetIndex.LName != sourceIndex.LName) ||
                (targetIndex.IsUnique) != (sourceIndex.IsUnique) ||
                (targetIndex.IsClustered) != (sourceIndex.IsClustered) ||
                (targetIndex.FilterDefinition) != (sourceIndex.FilterDefinition) ||
                (targetIndex.IsColumnStore != sourceIndex.IsColumnStore) ||
                !AreColumnListEqual(targetIndex.Columns, sourceIndex.Columns) ||
                !AreColumnListEqual(targetIndex.IncludedColumns, sourceIndex.IncludedColumns))
            {
              log.Info("Da modificare indice {0} tabella {1}", targetIndex.Name, targetIndex.TableName);
              dbTarget.ExecuteCommand(log, string.Format("DROP INDEX [{0}] ON [{1}]", targetIndex.Name, targetIndex.TableName));

              // Processed keeps the name check below from trying to drop this index a second time.
              targetIndex.Processed = true;
              bFlagIndexDropped = true;
              targetIndex = null;
            }
          }

          if (targetIndex == null)
          {
            if (targetInspectResult.Indexes.FirstOrDefault(a => !a.Processed && a.LName == sourceIndex.LName && a.LTableName == sourceIndex.LTableName) != null)
            {
              log.Info("Da modificare indice {0} tabella {1}", sourceIndex.Name, sourceIndex.TableName);
              dbTarget.ExecuteCommand(log, string.Format("DROP INDEX [{0}] ON [{1}]", sourceIndex.Name, sourceIndex.TableName));
            }

            if (!bFlagIndexDropped)
            {
              log.Info("Da create indice {0} tabella {1}", sourceIndex.Name, sourceIndex.TableName);
            }

            string commandText = SqlCreateIndex(sourceIndex);
            dbTarget.ExecuteCommand(log, commandText);
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Ultimo indice processato: " + processedIndex, ex);
      }
    }

    /// <summary>
    /// Null and empty count as equal; otherwise the lists are compared ignoring case only, so
    /// "[A],[B]" and "[B],[A]" differ.
    /// </summary>
    private static bool AreColumnListEqual(string columnList1, string columnList2)
    {
      if (string.IsNullOrEmpty(columnList1) && string.IsNullOrEmpty(columnList2))
        return true;
      if ((string.IsNullOrEmpty(columnList1) && !string.IsNullOrEmpty(columnList2)) ||
          (!string.IsNullOrEmpty(columnList1) && string.IsNullOrEmpty(columnList2)))
        return false;
      return columnList1.ToLower() == columnList2.ToLower();

    }

    /// <summary>
    /// Finds the target key with the same name or on the same table. Missing keys are added. When
    /// the column string or the name differs, every target relation that references the table is
    /// dropped and removed from the snapshot, then the key is dropped and recreated;
    /// CompareAndUpdateRelations, which runs later, recreates those relations from the source.
    /// </summary>
    private static void CompareAndUpdatePrimaryKeys(DataDB dbSource, DataDB dbTarget, InspectDatabaseResult sourceInspectResult, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log, UpdateOptions options)
    {
      log.Section("Chiavi primarie");
      string processedPk = "";
      try
      {
        foreach (IndexEntity sourcePk in sourceInspectResult.PKs)
        {
          processedPk = sourcePk.TableName + "." + sourcePk.Name;
          log.Section(string.Format("{0}/{1}", sourcePk.TableName, sourcePk.Name));
          IndexEntity targetPk = targetInspectResult.PKs.FirstOrDefault(a => a.LName == sourcePk.LName || a.LTableName == sourcePk.LTableName);
          if (targetPk == null)
          {
            log.Info("Da creare chiave primaria {0}, tabella {1}", sourcePk.Name, sourcePk.TableName);
            string commandText = string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY ({2})", sourcePk.TableName, sourcePk.Name, sourcePk.Columns);
            dbTarget.ExecuteCommand(log, commandText);
          }
          else if (targetPk.Columns != sourcePk.Columns ||
                   targetPk.LName != sourcePk.LName)
          {
            log.Info("Da modificare chiave primaria {0} tabella {1}", sourcePk.Name, sourcePk.TableName);
            List<FieldEntity> sourceTableFields = dbSource.GetFields(sourcePk.TableName);

            // elimino eventuali relazioni sulla pk che non ha le stesse colonne master
            foreach (RelationEntity relation in targetInspectResult.Relations.Where(a => a.LReferencedTable == targetPk.LTableName).ToList())
            {
              log.Info("Da rimuovere default {0} dalla tabella target", relation.Name);
              dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", relation.LForeignTable, relation.Name));
              log.Info("Rimozione default {0} dalla tabella target -Eseguita", relation.Name);
              targetInspectResult.Relations.Remove(relation);
            }

            dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", targetPk.TableName, targetPk.Name));

            dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} PRIMARY KEY ({2})", sourcePk.TableName, sourcePk.Name, sourcePk.Columns));

            targetPk.Processed = true;
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Ultima PK processata: " + processedPk, ex);
      }

    }

    /// <summary>
    /// Walks the source tables. Missing tables are created with their key and defaults. Existing
    /// tables are changed only when the source has a primary key: type, nullability or default
    /// differences go through AlterColumn when the type category is unchanged; longer sizes are
    /// applied; missing columns are added. Columns found only on the target are kept, and most
    /// shorter sizes are only warned about.
    /// </summary>
    private static void CompareAndUpdateTables(DataDB dbSource, DataDB dbTarget, InspectDatabaseResult sourceInspectResult, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log, UpdateOptions options)
    {
      log.Section("Aggiornamento struttura tabelle");

      string processedTable = "";
      try
      {
        foreach (TableEntity table in sourceInspectResult.Tables)
        {
          processedTable = table.Name;
          log.Section(table.Name);

          var sourceTableFields = dbSource.GetFields(table.Name);
          // Runs before the NULL cleanup below, so columns that ForceOnAll turns into NOT NULL
          // with a ((0)) default are also cleaned.
          AddFakeDefaultValue(options, sourceTableFields, sourceInspectResult.Defaults);
          // NULLs are replaced before AlterColumn makes columns NOT NULL; for a table not yet on
          // the target there are no target fields and nothing happens.
          UpdateNullValueToDefaultValues(table.Name, dbTarget, sourceTableFields, dbTarget.GetFields(table.Name), log);

          if (targetInspectResult.Tables.FirstOrDefault(a => a.LName == table.LName) == null)
          {
            // da creare tabella
            log.Info("Tabella da creare in quanto non esistente");

            if (sourceInspectResult.PKs.FirstOrDefault(a => a.LTableName == table.LName) == null)
            {
              log.Warning("Tabella {0} senza chiave primaria. Gestione non supportata, è necessaria sempre la presenza di una chiave primaria", table.Name);
            }

            IndexEntity pkEntity = sourceInspectResult.PKs.FirstOrDefault(a => a.LTableName == table.LName);

            // The source defaults list is passed so the new table gets its default constraints
            // inline.
            CreateTargetTable(log, dbSource, dbTarget, pkEntity, sourceInspectResult.Defaults, targetInspectResult.Defaults, sourceTableFields, table.Name);

            // rimuovo il pk
            sourceInspectResult.PKs.Remove(pkEntity);
          }
          else
          {
            // confronto la struttura della tabella tra master e target
            targetInspectResult.Tables.First(a => a.Name.ToLower() == table.Name.ToLower()).IsProcessed = true;
            var targetTableFields = dbTarget.GetFields(table.Name);

            IndexEntity sourcePk = sourceInspectResult.PKs.FirstOrDefault(a => a.LTableName == table.LName);

            // verifico necessità di aggiornare la struttura delle tabelle tra modello master ed il database corrente
            if (sourcePk != null)
            {
              foreach (FieldEntity sourceField in sourceTableFields)
              {
                FieldEntity targetField = targetTableFields.FirstOrDefault(a => a.Name.ToLower() == sourceField.Name.ToLower());
                if (targetField != null)
                {
                  if ((sourceField.SqlType != targetField.SqlType) || (sourceField.IsNullable != targetField.IsNullable) || (sourceField.DefaultValue != targetField.DefaultValue))
                  {
                    // Only changes within one type category are applied; int to bigint passes, int
                    // to varchar is only logged as a warning.
                    if (IsConversionSupported(sourceField, targetField))
                    {
                      AlterColumn(log, dbTarget, targetInspectResult.Indexes, targetInspectResult.Relations, targetInspectResult.PKs, sourceInspectResult.Defaults, targetInspectResult.Defaults, sourceField, targetField);
                    }
                    else
                    {
                      log.Warning("Aggiornamento tabella non supportato. Tipologia campo ({1}) diversa. Vecchio Tipo {2} - Nuovo Tipo {3}", sourceField.TableName, sourceField.Name, targetField.SqlType, sourceField.SqlType);
                    }
                  }
                  else if (sourceField.Size != targetField.Size)
                  {
                    log.Info("Dimensione campo ({0}.{1}) non congruente. - Vecchio valore ({2}) - Nuovo valore ({3})", table.Name, sourceField.Name, targetField.Size, sourceField.Size);
                    if (sourceField.Size > targetField.Size)
                    {
                      // Target varchar(50) against source varchar(100) widens the column; a target
                      // size of 0 on varchar or varbinary passes the target field as the
                      // definition, so the column keeps its target definition while its
                      // constraints are rebuilt.
                      if (targetField.Size == 0 && (targetField.SqlType.ToLower() == "varchar" || targetField.SqlType.ToLower() == "varbinary"))
                      {
                        AlterColumn(log, dbTarget, targetInspectResult.Indexes, targetInspectResult.Relations, targetInspectResult.PKs, sourceInspectResult.Defaults, targetInspectResult.Defaults, targetField, sourceField);
                      }
                      else
                      {
                        AlterColumn(log, dbTarget, targetInspectResult.Indexes, targetInspectResult.Relations, targetInspectResult.PKs, sourceInspectResult.Defaults, targetInspectResult.Defaults, sourceField, targetField);
                      }
                    }
                    else
                    {
                      // A shorter source size is applied only when it is 0 on varchar or
                      // varbinary; target varchar(100) against source varchar(50) is left as is
                      // with a warning.
                      if (sourceField.Size == 0 && (sourceField.SqlType.ToLower() == "varchar" || sourceField.SqlType.ToLower() == "varbinary"))
                      {
                        AlterColumn(log, dbTarget, targetInspectResult.Indexes, targetInspectResult.Relations, targetInspectResult.PKs, sourceInspectResult.Defaults, targetInspectResult.Defaults, sourceField, targetField);
                      }
                      else
                      {
                        log.Warning("{0}.{1} - NON aggiornato (dim > rispetto al master)", table.Name, sourceField.Name);
                      }
                    }
                  }
                }
                else
                {
                  log.Info("Aggiunto campo: Tabella {0}, Nome campo {1}", table.Name, sourceField.Name);
                  AddColumn(log, dbTarget, sourceField, sourceInspectResult.Defaults, targetInspectResult.Defaults);
                }
              }
            }
            else
            {
              log.Warning("Aggiornamento Tabella {0} non supportato causa mancanza di chiave primaria", table.Name);
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Ultima tabella processata: " + processedTable, ex);
      }
    }
    /// <summary>
    /// Finds source columns that are NOT NULL, numeric, not identity and have a default, and whose
    /// target column is still nullable. It sets their NULLs to 0 so the later ALTER COLUMN to NOT
    /// NULL does not fail on existing rows. The value is 0 whatever the default is, e.g. "UPDATE
    /// [Ordini] SET [Sconto] = ISNULL([Sconto], 0)".
    /// </summary>
    private static void UpdateNullValueToDefaultValues(string tableName, DataDB targetDB, List<FieldEntity> sourceTableFields, List<FieldEntity> targetTableFields, IDatabaseUpdaterLog log)
    {
      List<FieldEntity> updatesFields = new List<FieldEntity>();
      foreach (FieldEntity sourceField in sourceTableFields.Where(a => !a.IsNullable &&
                                                                  GetCategoryType(a.SqlType) == CategoryType.Numeric &&
                                                                  !a.SqlType.ToLower().Contains("identity") &&
                                                                  !a.SqlType.ToLower().Contains("uniqueidentifier") &&
                                                                  !string.IsNullOrEmpty(a.DefaultValue)))
      {
        FieldEntity targetField = targetTableFields.FirstOrDefault(a => a.LName == sourceField.LName);
        if (targetField != null && targetField.IsNullable)
        {
          updatesFields.Add(targetField);
        }
      }
      if (updatesFields.Count > 0)
      {
        log.Info("Aggiornamento tabella target per i valore default delle colonne " + string.Join(", ", updatesFields.Select(a => a.Name).ToArray()) + " della tabella " + tableName);
        string[] updatesStatement = updatesFields.Select(a => string.Format("[{0}] = ISNULL([{0}], 0)", a.Name)).ToArray();
        string commandText = "UPDATE [" + tableName + "] SET " + string.Join(", ", updatesStatement.ToArray());
        log.Sql(commandText);
        targetDB.ExecuteCommand(commandText);
      }
    }
    private static bool ExistDatabase(DataDB db, string database)
    {
      // The name is passed as the @DbName parameter, and the bit result maps to bool.
      string sql = string.Format(@"if exists(select * from sys.databases where name = @DbName) select cast(1 as bit) else select cast(0 as bit)");

      return db.ExecuteScalar<bool>(sql, new DataParameter("DbName", DataType.String, database));
    }
    /// <summary>
    /// Null options or an edition outside the Azure cases gives a plain CREATE DATABASE. AzureS2
    /// gives "(EDITION = 'standard', SERVICE_OBJECTIVE = 'S2')", AzureP11 gives premium 'P11', and
    /// an elastic pool requires ElasticPoolName and throws without it.
    /// </summary>
    private static string SqlCreateDatabase(string database, CreateOptions options = null)
    {
      if (options == null)
        return string.Format("CREATE DATABASE [{0}]", database);
      switch (options.DatabaseEdition)
      {
        case DatabaseEdition.AzureBasic:
          return string.Format("CREATE DATABASE [{0}] (EDITION = 'basic', SERVICE_OBJECTIVE = 'basic')", database);
        case DatabaseEdition.AzureS0:
        case DatabaseEdition.AzureS1:
        case DatabaseEdition.AzureS2:
        case DatabaseEdition.AzureS3:
          string serviceObj = "S0";
          if (options.DatabaseEdition == DatabaseEdition.AzureS1) serviceObj = "S1";
          if (options.DatabaseEdition == DatabaseEdition.AzureS2) serviceObj = "S2";
          if (options.DatabaseEdition == DatabaseEdition.AzureS3) serviceObj = "S3";
          return string.Format("CREATE DATABASE [{0}] (EDITION = 'standard', SERVICE_OBJECTIVE = '{1}')", database, serviceObj);
        case DatabaseEdition.AzureP1:
        case DatabaseEdition.AzureP2:
        case DatabaseEdition.AzureP3:
        case DatabaseEdition.AzureP4:
        case DatabaseEdition.AzureP6:
        case DatabaseEdition.AzureP11:
          string pserviceObj = "P1";
          if (options.DatabaseEdition == DatabaseEdition.AzureP2) pserviceObj = "P2";
          if (options.DatabaseEdition == DatabaseEdition.AzureP3) pserviceObj = "P3";
          if (options.DatabaseEdition == DatabaseEdition.AzureP4) pserviceObj = "P4";
          if (options.DatabaseEdition == DatabaseEdition.AzureP6) pserviceObj = "P6";
          if (options.DatabaseEdition == DatabaseEdition.AzureP11) pserviceObj = "P11";
          return string.Format("CREATE DATABASE [{0}] (EDITION = 'premium', SERVICE_OBJECTIVE = '{1}')", database, pserviceObj);
        case DatabaseEdition.AzureElasticPool:
          if (string.IsNullOrEmpty(options.ElasticPoolName))
            throw new Exception("Per creare un database in elastic pool è necessario definirne il nome");
          return string.Format("CREATE DATABASE [{0}] (SERVICE_OBJECTIVE = ELASTIC_POOL (name = [{1}]) )", database, options.ElasticPoolName);
        default:
          return string.Format("CREATE DATABASE [{0}]", database);
      }
    }
    /// <summary>
    /// With DefaultValueSource.ForceOnAll, each numeric non-identity source column without a
    /// default gets an in-memory default "((0))" named DF_&lt;table&gt;_&lt;column&gt; and is
    /// marked NOT NULL. Ordini.Sconto gives DF_Ordini_Sconto. The list changed is
    /// sourceInspectResult.Defaults, so table creation, AddColumn, AlterColumn and
    /// CompareAndUpdateDefaultValues all apply it.
    /// </summary>
    private static void AddFakeDefaultValue(UpdateOptions options, List<FieldEntity> masterFields, List<DefaultValueEntity> masterDefaults)
    {
      if (options.DefaultValueSource == DefaultValueSource.ForceOnAll)
      {
        // per assecondare la richiesta specificata in assistenza numero 1127222
        foreach (FieldEntity field in masterFields)
        {
          if (string.IsNullOrWhiteSpace(field.DefaultValue) && GetCategoryType(field.SqlType) == CategoryType.Numeric && !field.SqlType.ToLower().Contains("identity"))
          {
            masterDefaults.Add(new DefaultValueEntity
            {
              ColumnName = field.Name,
              LColumnName = field.LName,
              TableName = field.TableName,
              LTableName = field.LTableName,
              Value = "((0))",
              Name = string.Format("DF_{0}_{1}", field.TableName, field.Name),
              LName = string.Format("df_{0}_{1}", field.LTableName, field.LName)
            });
            field.DefaultValue = "((0))";
            field.IsNullable = false;
          }
        }
      }
    }

    /// <summary>
    /// Builds CREATE TABLE with column definitions that take both default lists into account, adds
    /// the primary key constraint when one is given, and runs it on the target.
    /// </summary>
    static void CreateTargetTable(IDatabaseUpdaterLog log, DataDB dbMaster, DataDB dbTarget, IndexEntity primaryKeyEntity, List<DefaultValueEntity> masterDefaults, List<DefaultValueEntity> targetDefaults, List<FieldEntity> fields, string itemName)
    {
      string sql = null;

      string defaultFields = string.Join(",", fields.Select(a => a.ToSqlColumnDefinitionWithConstraint(masterDefaults, targetDefaults)).ToArray());
      if (primaryKeyEntity == null)
      {
        sql = string.Format("CREATE TABLE [{0}] ({1})", itemName, defaultFields);
      }
      else
      {
        sql = string.Format("CREATE TABLE [{0}] ({1}, CONSTRAINT [{2}] Primary Key ({3}))", itemName, defaultFields, primaryKeyEntity.Name, primaryKeyEntity.Columns);
      }

      dbTarget.ExecuteCommand(log, sql);
    }

    /// <summary>
    /// A computed and a stored column never convert into each other; otherwise both types must fall
    /// in the same GetCategoryType category.
    /// </summary>
    private static bool IsConversionSupported(FieldEntity sourceField, FieldEntity targetField)
    {
      if (sourceField.IsComputed != targetField.IsComputed)
        return false;
      CategoryType sourceType = GetCategoryType(sourceField.SqlType);
      CategoryType targetType = GetCategoryType(targetField.SqlType);
      // Per ora è previsto solo la conversione nel proprio tipo di categoria, da verificare se convertire da numero a testo
      return sourceType == targetType;
    }
    /// <summary>
    /// Matches exact lowercase type names, including identity variants such as "int identity". Any
    /// other name, for example "datetime2" or "xml", throws NotSupportedException, which stops
    /// UpdateNullValueToDefaultValues, AddFakeDefaultValue and IsConversionSupported for that
    /// table.
    /// </summary>
    private static CategoryType GetCategoryType(string sqlTypeName)
    {
      switch (sqlTypeName)
      {
        case "varchar":
        case "nvarchar":
        case "char":
        case "text":
        case "nchar":
        case "ntext":
        case "uniqueidentifier":
          return CategoryType.Text;
        case "decimal":
        case "tinyint":
        case "numeric":
        case "smallint":
        case "real":
        case "money":
        case "float":
        case "int":
        case "bit":
        case "bigint":
        case "double":
        case "single":
        case "int identity":
        case "smallint identity":
        case "bigint identity":
          return CategoryType.Numeric;
        case "datetime":
        case "date":
          return CategoryType.Date;
        case "image":
        case "binary":
        case "varbinary":
          return CategoryType.Binary;
        case "sql_variant":
          return CategoryType.Variant;
        default:
          throw new NotSupportedException(sqlTypeName);
      }
    }
    /// <summary>
    /// Same order as PrepareForUpdate: indexes, then relations, then defaults.
    /// </summary>
    private static void DropAllIndexesAndContraints(DataDB dbTarget, TableEntity sourceTable, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      DropAllIndexes(dbTarget, sourceTable, targetInspectResult, log);
      DropAllRelations(dbTarget, sourceTable, targetInspectResult, log);
      DropAllDefaults(dbTarget, sourceTable, targetInspectResult, log);
    }

    private static void DropAllDefaults(DataDB dbTarget, TableEntity sourceTable, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      log.Info("Controllo default alla tabella {0}", sourceTable.Name);
      // The query is copied with ToList, so the snapshot can be changed while the loop runs.
      foreach (DefaultValueEntity targetDefault in targetInspectResult.Defaults.Where(a => a.LTableName == sourceTable.LName).ToList())
      {
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", sourceTable.LName, targetDefault.Name));
        targetInspectResult.Defaults.Remove(targetDefault);
      }
    }

    private static void DropAllRelations(DataDB dbTarget, TableEntity sourceTable, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      // Relations on both sides of the table are dropped, whether the table holds the foreign key
      // or is referenced by it.
      foreach (RelationEntity relation in targetInspectResult.Relations.Where(a => a.LForeignTable == sourceTable.LName || a.LReferencedTable == sourceTable.LName).ToList())
      {
        log.Info("Da rimuovere default {0} dalla tabella target", relation.Name);
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", relation.LForeignTable, relation.Name));
        log.Info("Rimozione default {0} dalla tabella target -Eseguita", relation.Name);
        targetInspectResult.Relations.Remove(relation);
      }
    }

    private static void DropAllIndexes(DataDB dbTarget, TableEntity sourceTable, InspectDatabaseResult targetInspectResult, IDatabaseUpdaterLog log)
    {
      log.Info("Controllo indici e relazioni associate alla tabella {0}", sourceTable.Name);
      // Dropped indexes leave the snapshot, so CompareAndUpdateIndexes finds no match and
      // recreates them from the source.
      foreach (IndexEntity targetIndex in targetInspectResult.Indexes.Where(a => a.LTableName == sourceTable.LName).ToList())
      {
        log.Info("Da rimuovere indice {0} dalla tabella target", targetIndex.Name);

        dbTarget.ExecuteCommand(log, string.Format("DROP INDEX [{0}] ON {1}", targetIndex.Name, targetIndex.TableName));

        log.Info("Rimozione indice {0} dalla tabella target -Eseguita", targetIndex.Name);
        targetInspectResult.Indexes.Remove(targetIndex);
      }
    }


    private static void AddColumn(IDatabaseUpdaterLog log, DataDB dbTarget, FieldEntity sourceField, List<DefaultValueEntity> masterDefaults, List<DefaultValueEntity> targetDefaults)
    {
      // The column definition includes its default constraint, so the new column and its default
      // are created in one statement.
      dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] ADD {1}", sourceField.TableName, sourceField.ToSqlColumnDefinitionWithConstraint(masterDefaults, targetDefaults)));
    }
    /// <summary>
    /// Before changing a column, drops every target object that could block the change: foreign
    /// keys on either side, a primary key, indexes holding the column, and its default. Each is
    /// removed from the snapshot so later steps recreate it. Column lists are tested with Contains,
    /// a substring match, so "cod" also matches a list holding "codcliente". Computed columns are
    /// dropped and re-added; others get ALTER COLUMN and their default added back.
    /// </summary>
    private static void AlterColumn(IDatabaseUpdaterLog log, DataDB dbTarget, List<IndexEntity> targetIndexes, List<RelationEntity> targetRelations, List<IndexEntity> targetPKs, List<DefaultValueEntity> masterDefaults, List<DefaultValueEntity> targetDefaults, FieldEntity sourceField, FieldEntity targetField)
    {
      // drop fk
      foreach (RelationEntity relation in targetRelations.Where(a => (a.LForeignTable == sourceField.LTableName || a.LReferencedTable == sourceField.LTableName) &&
                                                               (a.LReferencedColumns.Contains(sourceField.LName) || a.LForeingColumns.Contains(sourceField.LName))).ToList())
      {
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", relation.ForeignTable, relation.Name));
        targetRelations.Remove(relation);
      }

      if (targetPKs != null)
      {
        IndexEntity targetPk = targetPKs.FirstOrDefault(a => a.LTableName == sourceField.LTableName && a.Columns.ToLower().Contains(sourceField.LName));
        if (targetPk != null)
        {
          dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", targetPk.TableName, targetPk.Name));
          targetPKs.Remove(targetPk);
        }
      }

      // drop index
      foreach (IndexEntity targetIndex in targetIndexes.Where(a => a.LTableName == sourceField.LTableName && a.Columns.ToLower().Contains(sourceField.LName)).ToList())
      {
        dbTarget.ExecuteCommand(log, string.Format("DROP INDEX [{0}] ON [{1}]", targetIndex.Name, sourceField.TableName));
        targetIndexes.Remove(targetIndex);
      }

      // drop default value
      DefaultValueEntity targetDefault = targetDefaults.FirstOrDefault(a => a.LTableName == sourceField.LTableName && a.LColumnName == sourceField.LName && a.LColumnName == sourceField.LName);
      if (targetDefault != null)
      {
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", sourceField.TableName, targetDefault.Name));
        targetDefaults.Remove(targetDefault);
      }

      if (sourceField.IsComputed)
      {
        // Colonne di tipo Computed
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", sourceField.TableName, sourceField.Name));
        // A computed column cannot be changed with ALTER COLUMN, so it is recreated from its
        // definition.
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] ADD [{1}] {2}", sourceField.TableName, sourceField.Name, sourceField.ToSqlColumnDefinitionWithConstraint(masterDefaults, targetDefaults)));
      }
      else
      {
        dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] ALTER COLUMN {1}", sourceField.TableName, sourceField.ToSqlColumnDefinition()));

        string defaultFields = sourceField.ToSqlAddConstraint(masterDefaults, targetDefaults);

        if (!string.IsNullOrWhiteSpace(defaultFields))
        {
          // Groups the table's target defaults by lowercase name; a group of two means one name is
          // held by two entries, and the one on another column is dropped before the new
          // constraint is added.
          var dd = targetDefaults
                       .Where(a => a.LTableName == sourceField.LTableName)
                       .GroupBy(b => b.LName)
                       .Select(c => new { DFName = c.Key, Count = c.Count() });

          if (dd.FirstOrDefault(b => b.Count == 2) != null)
          {
            var defDel = targetDefaults.Join(dd.Where(c => c.Count == 2), a => a.LName, b => b.DFName, (c, d) => c).Where(e => e.LColumnName != sourceField.LName).First();
            log.Info("Nel db target esiste già un vincolo con nome {0} sulla tabella {1} colonna {2}, lo elimino dal database target verrà inserito dopo se presente in db master", defDel.Name, defDel.TableName, defDel.ColumnName);
            dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", defDel.TableName, defDel.Name));
            targetDefaults.Remove(defDel);
          }

          dbTarget.ExecuteCommand(log, string.Format("ALTER TABLE [{0}] {1}", sourceField.TableName, defaultFields));
        }
      }
    }

    /// <summary>
    /// Copies reference data into the target. When the target has SysExcludeTables, every source
    /// table except sysrelease, parametri and users is copied, and target rows missing from the
    /// source are deleted afterwards. Otherwise only tables with a predefinito column are copied,
    /// limited to rows flagged 1. Tables go in OrderByRelations order through the _0_TEMP table,
    /// with an update followed by an insert.
    /// </summary>
    private static void CopyPredefinedData(DataDB dbSource, DataDB dbTarget, IDatabaseUpdaterLog log, UpdateOptions options)
    {
      if (options.DoNotCopyPredefinedData)
      {
        return;
      }
      log.Section("Dati");
      bool isAppConfig = DatabaseHelper.ExistTable(dbTarget, "SysExcludeTables");

      string database = dbTarget.GetDatabaseInfo().DatabaseName;
      List<string> sourceTables = null;


      if (isAppConfig)
      {
        sourceTables = dbSource.GetTables().Select(a => a.LName).ToList();
        // Removes work on the lowercase names returned by LName.
        sourceTables.Remove("sysrelease");
        sourceTables.Remove("parametri");
        sourceTables.Remove("users");
      }
      else
      {
        DataTable dt = new DataTable();
        // LIKE without wildcards works as equality here; names are lowercased to match the
        // lowercase comparisons used later.
        dbSource.ExecuteRead(dt, "select distinct t.name from sys.tables t inner join sys.columns c on t.object_id = c.object_id where c.name like 'predefinito' and t.[type] = 'U' order by t.name");
        sourceTables = dt.Rows.Cast<DataRow>().Select(a => DataTableHelper.GetField<string>(a, "name").ToLower()).ToList();
      }

      List<RelationEntity> sourceRelations = dbSource.GetRelations();
      sourceTables = dbSource.OrderByRelations(sourceTables, sourceRelations);

      List<IndexEntity> sourceIndexes = dbSource.GetAllIndexes();

      string tempTable = null;
      try
      {

        foreach (string table in sourceTables)
        {
          log.Info("Allineamento dati tabella {0}", table);
          List<FieldEntity> fields = dbSource.GetFields(table);
          List<IndexEntity> tableIndexes = sourceIndexes.Where(a => a.LTableName == table.ToLower()).ToList();

          // The primary key is required for the merge joins and for cloning the key in
          // CreateAndFillTempTable.
          if (tableIndexes.FirstOrDefault(a => a.IsPrimaryKey) == null)
            throw new Exception(string.Format("Chiave primaria non trovata per la tabella {0}", table));

          // Brackets and commas are split away, keeping the case: "[IdDoc],[Riga]" gives {"IdDoc",
          // "Riga"}, which Contains below compares with field names exactly.
          string[] pkColumns = tableIndexes.First(a => a.IsPrimaryKey).Columns.Split(new char[] { ',', ']', '[' }, StringSplitOptions.RemoveEmptyEntries);
          // Identity columns, those whose type contains " identity", are left out, so inserted
          // rows get identity values generated by the target.
          string[] columns = fields.Where(a => !a.IsComputed && !a.SqlType.Contains(" identity")).Select(b => b.Name).ToArray();

          tempTable = CreateAndFillTempTable(dbSource, dbTarget, table, fields, tableIndexes, log, options, isAppConfig);

          StringBuilder sbInsertFields = new StringBuilder();
          StringBuilder sbInsertFieldsAs = new StringBuilder();
          StringBuilder sbUpdatetFields = new StringBuilder();
          for (int i = 0; i < columns.Length; i++)
          {
            sbInsertFields.AppendFormat("[{0}]", columns[i]);
            sbInsertFieldsAs.AppendFormat("a.[{0}]", columns[i]);

            // Each non-key column gets a comma except the last, so a list ending in a key column
            // leaves a trailing comma: columns Id (key), Nome, Cod (key) give "a.[Nome] =
            // b.[Nome], ", which is trimmed at the update step.
            if (!pkColumns.Contains(columns[i]))
            {
              sbUpdatetFields.AppendFormat("a.[{0}] = b.[{0}]", columns[i]);
            }
            if (i < (columns.Length - 1))
            {
              sbInsertFields.Append(", ");
              sbInsertFieldsAs.Append(", ");
              if (!pkColumns.Contains(columns[i]))
                sbUpdatetFields.Append(", ");
            }
          }

          StringBuilder sbOnStatement = new StringBuilder();
          StringBuilder sbWhereStatement = new StringBuilder();
          foreach (string col in pkColumns)
          {
            sbOnStatement.AppendFormat("a.[{0}] = b.[{0}]", col);
            sbWhereStatement.AppendFormat("b.[{0}] is null", col);
            if (col != pkColumns.Last())
            {
              sbOnStatement.Append(" and ");
              sbWhereStatement.Append(" and ");
            }
          }

          // The same condition goes into the ON and WHERE clauses; in the INSERT "a" is _0_TEMP,
          // so the source row's flag is tested, while in the UPDATE "a" is the target table, so
          // the target row's flag is tested.
          if (!isAppConfig)
          {
            sbWhereStatement.Append(" and a.predefinito = 1");
            sbOnStatement.Append(" and a.predefinito = 1");
          }
          else if (fields.Any(f => f.LName == "predefined"))
          {
            sbWhereStatement.Append(" and a.predefined = 1");
            sbOnStatement.Append(" and a.predefined = 1");
          }

          string sqlInsert = null;
          if (sbInsertFields.Length > 0)
          {
            // Rows of _0_TEMP whose key has no match in the target are inserted: "insert into
            // [dbo].[T](...) select a.[...] from _0_TEMP a left join [dbo].[T] b on a.[Id] =
            // b.[Id] where b.[Id] is null".
            sqlInsert = string.Format(@"insert into [dbo].[{0}]({1}) select {2} from {5} a left join [dbo].[{0}] b on {3} where {4}",
                                                         table,
                                                         sbInsertFields.ToString(),
                                                         sbInsertFieldsAs,
                                                         sbOnStatement.ToString(),
                                                         sbWhereStatement.ToString(), tempTable);
          }

          string sqlUpdate = null;
          if (sbUpdatetFields.Length > 0)
          {
            // Drops the trailing comma left when the last column is a key column.
            string finalUpdateStatement = sbUpdatetFields.ToString().TrimEnd();
            if (finalUpdateStatement.EndsWith(","))
              finalUpdateStatement = finalUpdateStatement.Remove(finalUpdateStatement.Length - 1, 1);
            sqlUpdate = string.Format(@"update a set {0} from [dbo].[{1}] a inner join {3} b on {2}",
                                      finalUpdateStatement,
                                      table,
                                      sbOnStatement.ToString(),
                                      tempTable);
          }



          // The update runs before the insert, so freshly inserted rows are not updated again.
          if (!string.IsNullOrEmpty(sqlUpdate))
            dbTarget.ExecuteCommand(log, sqlUpdate);
          if (!string.IsNullOrEmpty(sqlInsert))
            dbTarget.ExecuteCommand(log, sqlInsert);

          dbTarget.ExecuteCommand(string.Format("drop table {0}", tempTable));


          log.Info("Allineamento dati tabella {0} -Eseguito", table);
        }

        if (isAppConfig)
        {
          log.Info("Pulizia delle tabelle di sistema");
          DataTable tableDataTable = new DataTable();
          // The list of tables to keep comes from the source database's SysExcludeTables, not the
          // target's.
          dbSource.ExecuteRead(tableDataTable, "SELECT [TableName] FROM SysExcludeTables");
          List<string> tableToKeep = tableDataTable.Rows.OfType<DataRow>().Select(a => DataTableHelper.GetField<string>(a, "TableName").ToLower()).ToList();
          sourceTables.RemoveAll(a => tableToKeep.Contains(a.ToLower()));

          foreach (string table in sourceTables)
          {
            log.Info("Pulizia tabella {0}", table);
            List<FieldEntity> fields = dbSource.GetFields(table);
            List<IndexEntity> tableIndexes = sourceIndexes.Where(a => a.LTableName == table.ToLower()).ToList();

            string[] pkColumns = tableIndexes.First(a => a.IsPrimaryKey).Columns.Split(new char[] { ',', ']', '[' }, StringSplitOptions.RemoveEmptyEntries);
            string joinStatement = string.Join(" AND ", pkColumns.Select(a => string.Format("t.[{0}] = x.[{0}]", a)).ToArray());

            // The source rows are copied again because _0_TEMP was dropped after the merge; the
            // next CreateAndFillTempTable drops the copy this pass leaves behind.
            tempTable = CreateAndFillTempTable(dbSource, dbTarget, table, fields, tableIndexes, log, options, isAppConfig);

            // Target rows whose first key column has no match in the freshly copied source are
            // deleted: "delete t from [dbo].[T] t left join _0_TEMP x on t.[Id] = x.[Id] where
            // x.[Id] is null".
            string sqlDelete = string.Format(@"delete t from [dbo].[{0}] t left join {3} x on {1} where x.[{2}] is null", table, joinStatement, pkColumns.First(), tempTable);

            dbTarget.ExecuteCommand(sqlDelete);

            log.Info("Pulizia tabella {0} -Eseguito", table);
          }
          log.Info("Pulizia delle tabelle di sistema -Eseguito");
        }
      }
      catch
      {
        // On failure the work table is dropped if it still exists, and the error is rethrown.
        if (!string.IsNullOrEmpty(tempTable) && DatabaseHelper.ExistTable(dbTarget, tempTable))
          dbTarget.ExecuteCommand("drop table " + tempTable);
        throw;
      }
    }

    /// <summary>
    /// Recreates _0_TEMP on the target with the table's fields and a copy of its primary key
    /// renamed PK__0_TEMP, since constraint names must be unique in the schema. Then it streams the
    /// rows from SqlTempTableFillData into it. No column mappings are set, so SqlBulkCopy matches
    /// by position and the SELECT must return columns in the order of fields. The table must have a
    /// primary key. A failed copy drops _0_TEMP; reader and connection are closed in both cases.
    /// </summary>
    private static string CreateAndFillTempTable(DataDB dbSource, DataDB dbTarget, string table, List<FieldEntity> fields, List<IndexEntity> tableIndexes, IDatabaseUpdaterLog log, UpdateOptions options, bool isAppConfig)
    {
      if (DatabaseHelper.ExistTable(dbTarget, "_0_TEMP"))
      {
        dbTarget.ExecuteCommand("drop table _0_TEMP");
      }
      // Clone keeps the shared index entity's name unchanged when the copy is renamed.
      IndexEntity pkIndexEntity = tableIndexes.FirstOrDefault(a => a.IsPrimaryKey).Clone() as IndexEntity;
      pkIndexEntity.Name = "PK__0_TEMP";
      string commandText = SqlCreateTable("_0_TEMP", pkIndexEntity, fields, new List<DefaultValueEntity>());

      dbTarget.ExecuteCommand(log, commandText);

      SqlConnection connection = new SqlConnection(dbSource.ConnectionString);
      connection.Open();
      SqlCommand command = new SqlCommand(SqlTempTableFillData(dbTarget, table, fields, isAppConfig), connection);
      command.CommandTimeout = options.CommandTimeout;
      SqlDataReader dreader = command.ExecuteReader();

      using (SqlBulkCopy bulk = new SqlBulkCopy(dbTarget.ConnectionString))
      {
        bulk.BulkCopyTimeout = options.CommandTimeout;
        bulk.DestinationTableName = "_0_TEMP";
        try
        {
          bulk.WriteToServer(dreader);
        }
        catch (Exception)
        {
          dbTarget.ExecuteCommand(string.Format("drop table {0}", "_0_TEMP"));
          throw;
        }
        finally
        {
          dreader.Close();
          connection.Close();
        }
      }

      return "_0_TEMP";
    }

    /// <summary>
    /// Returns "select t.* from &lt;table&gt; t", except in the SysExcludeTables mode for tables
    /// that have idtenant and also predefined or locked. Those repeat each tenant 1 row once per
    /// IDTenant in the target's TenantDeployment: IDs 1, 4 and 7 become '1;4;7', and string_split
    /// yields three copies of each row. The function requires database compatibility level 130 or
    /// higher. IDTenant comes first in that SELECT, so bulk copy by position matches _0_TEMP only
    /// when idtenant is the table's first field.
    /// </summary>
    private static string SqlTempTableFillData(DataDB dbTarget, string table, List<FieldEntity> fields, bool isAppConfig)
    {
      if (isAppConfig)
      {

        if (fields.Any(f => f.LName == "idtenant"))
        {
          if (fields.Any(f => f.LName == "predefined" || f.LName == "locked"))
          {
            string selectFields = string.Join(", ", fields.Where(f => f.LName != "idtenant").Select(f => "t." + f.Name));
            var ids = dbTarget.ExecuteRead<List<TenantDeployment>>("select IDTenant from TenantDeployment");
            string idTenants = string.Join(";", ids.Select(t => t.IDTenant));

            // per tabelle tenant
            return $@"
                    select d.value IDTenant, {selectFields} 
                    from {table} t
                    cross apply string_split('{idTenants}', ';') d
                    where t.IDTenant = 1
                    order by d.value";
          }
        }
      }

      return "select t.* from " + table + " t";
    }

    #endregion
    #region *** Import Data Method ***
    /// <summary>
    /// Merges a package's data into an existing database without creating it or running its
    /// scripts. Tables are walked in OrderByRelations order; for each, the matching XML or .dat
    /// file is loaded into _0_TEMP and merged by ImportTableData. Tables without a file are
    /// skipped, and tables without indexes throw. Errors are logged and rethrown.
    /// </summary>
    public static void ImportData(string zipFile, string sqlServer, string userID, string cryptedPassword, string database, ImportDataOptions option)
    {
      if (!File.Exists(zipFile))
        throw new Exception(String.Format("il file di backup {0} non esiste", zipFile));

      string tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

      IDatabaseUpdaterLog log = option.Log;
      try
      {
        if (log == null)
          log = new EmptyLog();

        log.Section("Import Data");

        log.Info("Creazione directory temporanea di estrazione in {0}", tempFolder);
        Directory.CreateDirectory(tempFolder);

        log.Info("Estrazione dello zip {0} nella directory temporanea", tempFolder);
        ZipHelper.Unzip(zipFile, tempFolder);

        // zipIni is read in the bcp branch for BcpCharMode and Version.
        ZipIni zipIni = ZipIni.Load(tempFolder);

        BackupZipData backupzipData = RetreiveBackupZipData(tempFolder);
        if (backupzipData.Version == ZipVersion.Unknown)
          throw new Exception("Non è possibile determinare il tipo di formato dei dati");
        if (backupzipData.DataFiles.Length == 0)
          throw new Exception("Non sono presenti file dati da importare");

        DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, sqlServer, database, userID, cryptedPassword, option.ConnectionTimeout);

        var indexes = db.GetAllIndexes();
        List<RelationEntity> relations = db.GetRelations();
        // Table names are lowercase LName values, matched below against lowercased file names.
        var tableNames = db.OrderByRelations(db.GetTables().Select(a => a.LName).ToList(), relations);

        log.Info("Lettura e inserimento dati tabelle");
        switch (backupzipData.Version)
        {
          case ZipVersion.Unknown:
            break;
          case ZipVersion.XmlData:
            var bcpx = new SqlBulkCopy(db.ConnectionString);
            bcpx.BulkCopyTimeout = option.CommandTimeout;
            foreach (string tableName in tableNames)
            {
              string xmlDataFileName = tableName + ".xml";
              // The file name is lowercased before comparing: "Clienti.xml" matches table
              // "clienti".
              string file = backupzipData.DataFiles.FirstOrDefault(f => Path.GetFileName(f.ToLower()) == xmlDataFileName);

              if (file != null)
              {
                FileInfo fileInfo = new FileInfo(file);
                DataTable dt = new DataTable(fileInfo.Name.Replace(".xml", ""));
                dt.ReadXml(file);
                // Empty XML files are skipped, so no _0_TEMP is created for them.
                if (dt.Rows.Count > 0)
                {
                  log.Info("Inizio importazione dati tabella: " + dt.TableName);

                  bcpx.ColumnMappings.Clear();
                  foreach (DataColumn col in dt.Columns)
                  {
                    bcpx.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                  }

                  List<FieldEntity> fields = db.GetFields(dt.TableName);
                  List<IndexEntity> tableIndexes = indexes.Where(t => t.LTableName == dt.TableName.ToLower()).ToList();

                  if (tableIndexes.Count == 0)
                    throw new Exception(string.Format("La tabella {0} è priva di chiave primaria", dt.TableName));

                  if (DatabaseHelper.ExistTable(db, "_0_TEMP"))
                    db.ExecuteCommand("drop table _0_TEMP");

                  // FirstOrDefault returns null when the table has indexes but no primary key, and
                  // Clone then throws.
                  IndexEntity pkIndexEntity = tableIndexes.FirstOrDefault(a => a.IsPrimaryKey).Clone() as IndexEntity;
                  pkIndexEntity.Name = "PK__0_TEMP";
                  string commandText = SqlCreateTable("_0_TEMP", pkIndexEntity, fields, new List<DefaultValueEntity>());

                  db.ExecuteCommand(log, commandText);

                  bcpx.DestinationTableName = "_0_TEMP";
                  bcpx.WriteToServer(dt);

                  ImportTableData(dt.TableName, "_0_TEMP", db, tableIndexes, fields, log);

                  db.ExecuteCommand(string.Format("drop table {0}", "_0_TEMP"));
                }
              }
            }
            bcpx.Close();
            break;

          default:
            {
              string targetFileNameBcp = null;
              string targetFileNameFmt = null;
              string bcpLocation = GetBcpLocation();

              foreach (string tableName in tableNames)
              {
                log.Info("Importazione tabella: " + tableName);

                // The .dat file is found by its name without extension, ignoring case.
                targetFileNameBcp = backupzipData.DataFiles.FirstOrDefault(a => Path.GetFileNameWithoutExtension(a).ToLower() == tableName);
                if (string.IsNullOrEmpty(targetFileNameBcp))
                {
                  log.Info("Nessun file .dat da importare la tabella: " + tableName);
                  continue;
                }

                List<FieldEntity> fields = db.GetFields(tableName);
                List<IndexEntity> tableIndexes = indexes.Where(t => t.LTableName == tableName.ToLower()).ToList();

                if (tableIndexes.Count == 0)
                  throw new Exception(string.Format("La tabella {0} è priva di chiave primaria", tableName));

                if (DatabaseHelper.ExistTable(db, "_0_TEMP"))
                  db.ExecuteCommand("drop table _0_TEMP");

                IndexEntity pkIndexEntity = tableIndexes.FirstOrDefault(a => a.IsPrimaryKey).Clone() as IndexEntity;
                pkIndexEntity.Name = "PK__0_TEMP";
                string commandText = SqlCreateTable("_0_TEMP", pkIndexEntity, fields, new List<DefaultValueEntity>());

                db.ExecuteCommand(log, commandText);

                string bcpCommandLine = null;
                if (zipIni.BcpCharMode)
                {
                  switch (zipIni.Version)
                  {
                    case "4.1":
                      // The destination is _0_TEMP, not the real table, so ImportTableData can
                      // update existing rows before inserting new ones.
                      bcpCommandLine = string.Format("{0} in {1} -c -C ACP -t \"0xB1\" -r \"0xB2\" -S {2} -d {3} -U {4} -P {5}",
                                                                             "_0_TEMP", QuoteArgument(targetFileNameBcp), QuoteArgument(sqlServer), QuoteArgument(database), QuoteArgument(userID), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
                      break;
                    case "3.0":
                      bcpCommandLine = string.Format("{0} in {1} -c -C OEM -t \"0xB1\" -r \"0xB2\" -S {2} -d {3} -U {4} -P {5}",
                                                                             "_0_TEMP", QuoteArgument(targetFileNameBcp), QuoteArgument(sqlServer), QuoteArgument(database), QuoteArgument(userID), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
                      break;
                    default:
                      throw new NotSupportedException("Importazione pacchetto ZIP con versione " + zipIni.Version + " non supportata");
                  }
                }
                else
                {
                  targetFileNameFmt = Path.Combine(Path.GetDirectoryName(targetFileNameBcp), tableName + "-n.fmt");
                  if (!File.Exists(targetFileNameFmt))
                    throw new Exception("Nello backup non è presente il file di formato per la tabella " + tableName);

                  // The format file given with -f describes the native data layout for bcp.
                  bcpCommandLine = string.Format("{0} in {1} -f {2} -S {3} -d {4} -U {5} -P {6}",
                                                                       "_0_TEMP", QuoteArgument(targetFileNameBcp), QuoteArgument(targetFileNameFmt), QuoteArgument(sqlServer), QuoteArgument(database), QuoteArgument(userID), QuoteArgument(Base64Helper.Decrypt(cryptedPassword)));
                }

                ExecuteBcpCore(log, bcpLocation, tableName, bcpCommandLine);

                ImportTableData(tableName, "_0_TEMP", db, tableIndexes, fields, log);

                // _0_TEMP is dropped after each table, so the next table finds the name free.
                db.ExecuteCommand(string.Format("drop table {0}", "_0_TEMP"));
              }
            }
            break;
        }

        log.Info("Lettura e inserimento dati tabelle - Eseguito");
      }
      catch (Exception ex)
      {
        log.Error("Importazione terminata con errori: ");
        log.Error(ExceptionHelper.ToString(ex));
        throw;
      }
    }
    /// <summary>
    /// Merges sourceTable into targetTable in [dbo]: matching keys update the non-key columns, then
    /// missing keys are inserted, following the same column and key rules as CopyPredefinedData
    /// without the predefined filter. Identity and computed columns are left out of both
    /// statements.
    /// </summary>
    private static void ImportTableData(string targetTable, string sourceTable, DataDB dbTarget, List<IndexEntity> tableIndexes, List<FieldEntity> fields, IDatabaseUpdaterLog log)
    {
      string[] pkColumns = tableIndexes.First(a => a.IsPrimaryKey).Columns.Split(new char[] { ',', ']', '[' }, StringSplitOptions.RemoveEmptyEntries);
      string[] columns = fields.Where(a => !a.IsComputed && !a.SqlType.Contains(" identity")).Select(b => b.Name).ToArray();

      StringBuilder sbInsertFields = new StringBuilder();
      StringBuilder sbInsertFieldsAs = new StringBuilder();
      StringBuilder sbUpdatetFields = new StringBuilder();
      for (int i = 0; i < columns.Length; i++)
      {
        sbInsertFields.AppendFormat("[{0}]", columns[i]);
        sbInsertFieldsAs.AppendFormat("a.[{0}]", columns[i]);

        if (!pkColumns.Contains(columns[i]))
        {
          sbUpdatetFields.AppendFormat("a.[{0}] = b.[{0}]", columns[i]);
        }
        if (i < (columns.Length - 1))
        {
          sbInsertFields.Append(", ");
          sbInsertFieldsAs.Append(", ");
          if (!pkColumns.Contains(columns[i]))
            sbUpdatetFields.Append(", ");
        }
      }

      StringBuilder sbOnStatement = new StringBuilder();
      StringBuilder sbWhereStatement = new StringBuilder();
      foreach (string col in pkColumns)
      {
        sbOnStatement.AppendFormat("a.[{0}] = b.[{0}]", col);
        // In the insert "b" is the target, so "b.key is null" keeps the staged rows with no
        // counterpart.
        sbWhereStatement.AppendFormat("b.[{0}] is null", col);
        if (col != pkColumns.Last())
        {
          sbOnStatement.Append(" and ");
          sbWhereStatement.Append(" and ");
        }
      }

      string sqlInsert = null;
      if (sbInsertFields.Length > 0)
      {
        sqlInsert = string.Format(@"insert into [dbo].[{0}]({1}) select {2} from {5} a left join [dbo].[{0}] b on {3} where {4}",
                                                     targetTable,
                                                     sbInsertFields.ToString(),
                                                     sbInsertFieldsAs,
                                                     sbOnStatement.ToString(),
                                                     sbWhereStatement.ToString(),
                                                     sourceTable);
      }
      string sqlUpdate = null;
      if (sbUpdatetFields.Length > 0)
      {
        // Drops the trailing comma left when the last column is a key column.
        string finalUpdateStatement = sbUpdatetFields.ToString().TrimEnd();
        if (finalUpdateStatement.EndsWith(","))
          finalUpdateStatement = finalUpdateStatement.Remove(finalUpdateStatement.Length - 1, 1);
        sqlUpdate = string.Format(@"update a set {0} from [dbo].[{1}] a inner join {3} b on {2}",
                                  finalUpdateStatement,
                                  targetTable,
                                  sbOnStatement.ToString(),
                                  sourceTable);
      }

      if (!string.IsNullOrEmpty(sqlUpdate))
        dbTarget.ExecuteCommand(log, sqlUpdate);
      if (!string.IsNullOrEmpty(sqlInsert))
        dbTarget.ExecuteCommand(log, sqlInsert);

      log.Info("Allineamento dati tabella {0} -Eseguito", targetTable);
    }
    #endregion

    /// <summary>
    /// Opens and closes db up to ConnectionTestRetryNumber times, sleeping ConnectionTestRetryDelay
    /// seconds after each failure. Five attempts with a delay of 10 take up to about 50 seconds.
    /// When all fail it only logs a warning and returns.
    /// </summary>
    private static void WaitUntilReady(DataDB db, CreateOptions options, IDatabaseUpdaterLog log)
    {
      if (options.ConnectionTestRetryNumber > 0)
      {
        log.Info("Test di connestione");
        for (int i = 0; i < options.ConnectionTestRetryNumber; i++)
        {
          log.Info("Tentativo " + (1 + i).ToString());
          if (ConnectionTest(db) == true)
          {
            log.Info("connessione ok");
            return;
          }
          log.Info("Tentativo " + (1 + i).ToString() + " fallito");
          System.Threading.Thread.Sleep(1000 * options.ConnectionTestRetryDelay);
        }
        log.Warning("Dopo " + options.ConnectionTestRetryNumber.ToString() + " non è stato possibile collegarsi al database");
      }
    }
    /// <summary>
    /// True when Open succeeds; any exception gives false, and the finally block closes an open
    /// connection either way.
    /// </summary>
    static bool ConnectionTest(DataDB db)
    {
      try
      {
        db.Open();
        return true;
      }
      catch (Exception)
      {
        return false;
      }
      finally
      {
        if (db.IsConnectionOpened)
          db.Close();
      }
    }

    /// <summary>
    /// Gives the database a GUID in SysRelease.IdDataBase when that column exists and the first
    /// value is empty. Convert.ToString turns DBNull and null into an empty string, so a NULL value
    /// also gets a GUID. The UPDATE sets every row and changes nothing when SysRelease is empty.
    /// </summary>
    private static void SetIdDatabase(DataDB db, IDatabaseUpdaterLog log)
    {
      int? iTableFieldExist = db.ExecuteScalar<int?>("SELECT 1 FROM [sys].[columns] WHERE OBJECT_NAME(object_id) = 'SysRelease' AND [name] = 'IdDataBase'", (DataParameters)null);
      if (iTableFieldExist != null && iTableFieldExist.Value == 1)
      {
        string iddatabase = Convert.ToString(db.ExecuteScalar<object>("SELECT TOP 1 [IdDataBase] FROM [SysRelease]", (DataParameters)null));
        if (string.IsNullOrEmpty(iddatabase))
        {
          iddatabase = Guid.NewGuid().ToString();
          log.Info("Imposto nuovo idDatabase " + iddatabase);
          db.ExecuteCommand("UPDATE [SysRelease] SET [IdDataBase] = @Id", new DataParameter("Id", DataType.String, iddatabase));
        }
        else
        {
          log.Info("Id univo del database già presente: " + iddatabase);
        }
      }
      else
      {
        log.Info("Il database è privo di Id univoco");
      }
    }

    /// <summary>
    /// Called for 3.0 packages after the bcp load: when STDDivise has an EUR row whose symbol is
    /// '_', the symbol is set to '€' through a parameter.
    /// </summary>
    static void SetUnderscoreToEuro(DataDB db, IDatabaseUpdaterLog log)
    {
      if (DatabaseHelper.ExistTable(db, "STDDivise"))
      {
        int? exist = db.ExecuteScalar<int?>("SELECT 1 FROM [STDDivise] WHERE [CodDivisa] = 'EUR' AND Simbolo = '_'", (DataParameters)null);
        if (exist != null && exist.Value == 1)
        {
          log.Info("Trovato il carattere '_' nella tabella STDDivise");
          db.ExecuteCommand("UPDATE [STDDivise] SET [Simbolo] = @Simbolo WHERE [CodDivisa] = 'EUR'", new DataParameter("Simbolo", DataType.String, "€"));
          log.Info("Sostituito il carattere '_' con il simbolo '€' nella tabella STDDivise");
        }
      }
    }
  }
}
