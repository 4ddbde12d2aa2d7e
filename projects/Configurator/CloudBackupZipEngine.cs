/*
 * Serves a three-step export of the tenant's existing database to a client. StartExportData
 * creates a log table, queues a background export into a zip inside a new GUID-named folder under
 * the system temp directory, and returns the zip path and the log table name at once. The client
 * then polls CheckStatus, which reads the newest row of that log table to tell whether the export
 * has finished or failed. GetFile returns the zip one part at a time and deletes the zip and its
 * folder after the last part. Client-supplied paths go through GetPathInTempFolder before any file
 * access, and the log table name must match a character pattern before it is put into SQL.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Engines;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Configurator
{
    public class CloudBackupZipEngine : ActionViewEngineBase
    {
        private CloudBackupZipEngine(string itemName) 
            : base(itemName)
        {
        }

        private CloudBackupZipEntity Entity
        {
            get { return (CloudBackupZipEntity)mEntity; }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = new ResultEntity();
            switch (actionName)
            {
                case "GetFile":
                    // On any failure the stored zip path is cleared before the exception is
                    // rethrown, so later requests do not keep using it.
                    try
                    {
                        // The zip path comes back from the client as StartExportData returned it.
                        // It is resolved and must lie inside the temp folder before any read or
                        // delete. Its containing folder is checked the same way, so the recursive
                        // delete below also stays inside temp.
                        string zippedApplicationDB = GetPathInTempFolder(Entity.ZippedApplicationDB);
                        string tempFolder = GetPathInTempFolder(Path.GetDirectoryName(zippedApplicationDB));

                        var file = BinaryFileEntity.GetFilePart(zippedApplicationDB, Entity.FilePart.Part);
                        res.Data.Add("FileContent", SerializeHelper.DataContractSerialize(file, false));

                        // The part whose number equals the total part count is the last one, and
                        // only then are the zip and its folder removed. For a 3-part zip, requests
                        // for parts 1 and 2 leave the file in place and part 3 deletes it.
                        if (Entity.FilePart.Part == BinaryFileEntity.GetTotalParts(zippedApplicationDB))
                        {
                            if (File.Exists(zippedApplicationDB))
                                File.Delete(zippedApplicationDB);

                            if (Directory.Exists(tempFolder))
                                Directory.Delete(tempFolder, true);
                        }
                    }
                    catch (Exception) { Entity.ZippedApplicationDB = string.Empty; throw; }
                    break;

                case "StartExportData":
                    {
                        // Each export gets its own GUID-named folder. Path.GetFileName keeps only
                        // the name part of Entity.FileName, so the zip lands directly in that
                        // folder.
                        string tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                        string tempFileZipped = Path.Combine(tempFolder, Path.GetFileName(Entity.FileName));

                        // SELECT ... INTO with WHERE 1=0 copies no rows, so it only creates an
                        // empty table with a Log text column and a Success bit column.
                        string query = string.Format("SELECT CONVERT(varchar(max), '') as Log, convert(bit, 0) as Success INTO {0} WHERE 1=0 ", TempTableEngine.TablePlaceHolder);
                        var logTable = TempTableEngine.Create<CloudImportDBLogItemEntity>(
                                        mItemName, query, "CloudImportLogTable", null, true);

                            // The Log column is set to VARCHAR(MAX) so a full exception log fits
                            // in one row.
                            TempDBExt.ExecuteCommandOnTempdb(DataDBFactory.DBCreate(), "ALTER TABLE " + logTable.TableName +" ALTER COLUMN [LOG] VARCHAR(MAX)");


                        ExportOptions options = new ExportOptions();

                        // The export runs on a pool thread so the request returns at once. Its
                        // outcome is reported only through rows written to the log table, which
                        // CheckStatus reads.
                        ThreadPoolHelper.QueueUserWorkItem((object a) =>
                        {
                            try
                            {
                                if (!Directory.Exists(tempFolder))
                                    SetupHelper.FolderCreate(tempFolder, FolderCreateEnum.SkipIfExists | FolderCreateEnum.SkipIfExists);

                                var dbInfo = AppConfig.GetDBSource(Entity.ExistingDBSource, UserContextCore.Current.IdTenant);

                                // Entity.Timeout is multiplied by 60 for both timeouts, so a
                                // Timeout of 10 gives 600.
                                options.CommandTimeout = Entity.Timeout * 60;
                                options.ConnectionTimeout = Entity.Timeout * 60;
                                options.Log = new StringLog(true);
                                DatabaseUpdaterFacade.Export(dbInfo.Server, dbInfo.User, dbInfo.Password, dbInfo.DatabaseName,
                                                    tempFileZipped, options);

                                // A success row carries an empty log, which CheckStatus turns into
                                // OperationEnded true.
                                LogTableWrite(logTable.TableName, "", true);
                            }
                            catch (Exception ex)
                            {
                                // The exception text is added to the collected log, and the whole
                                // log is written as a row with Success false, which CheckStatus
                                // reports as an error.
                                options.Log.Error(Pellarex.EstroAF.ExceptionHelper.ToString(ex));
                                LogTableWrite(logTable.TableName, ((StringLog)options.Log).GetAll(), false);
                            }
                        }, null);

                        // Both values are returned before the background export has finished. The
                        // client passes the table name to CheckStatus and the zip path to GetFile.
                        res.Data.Add("ZippedApplicationDB", tempFileZipped);
                        res.Data.Add("CloudImportLogTable", logTable.TableName);
                    }
                    break;

                case "CheckStatus":
                    {
                        // The table name arrives from the client and is placed directly into the
                        // SQL text, so it may contain only word characters, '#', '.', brackets and
                        // '-'. A null name is treated as empty and fails the match.
                        if (!Regex.IsMatch(Entity.CloudImportLogTable ?? string.Empty, @"^[\w#.\[\]\-]+$"))
                            throw new ArgumentException("Invalid log table name.");

                        StringBuilder sql = new StringBuilder();
                        sql.Append("SELECT TOP 1 * ");
                        sql.AppendFormat("FROM {0} ", Entity.CloudImportLogTable);
                        // Sorting by IdColumn descending picks the most recently written row.
                        sql.Append("ORDER BY IdColumn DESC ");

                        var item = DataDBFactory.DBCreate().ExecuteRead<CloudImportDBLogItemEntity>(sql.ToString());

                        // No row yet means the export is still running, so both flags are false. A
                        // row with Success false gives OperationEnded false and ErrorOccurred
                        // true.
                        if (item != null)
                        {
                            res.Data.Add("OperationEnded", item.Success);
                            res.Data.Add("ErrorOccurred", !item.Success);
                            // Newlines are replaced by the [@rn] token in the returned log text.
                            res.Data.Add("LogContent", item.Log.Replace(Environment.NewLine, "[@rn]"));
                        }
                        else
                        {
                            res.Data.Add("OperationEnded", false);
                            res.Data.Add("ErrorOccurred", false);
                        }

                    }
                    break;
            }
            return res;
        }

        /// <summary>
        /// Resolves the path to an absolute form, which also collapses '..' segments, and accepts
        /// it only if it lies strictly below the temp root. The separator is appended so that a
        /// sibling such as C:\Temp2 does not pass a prefix check against C:\Temp, and the length
        /// check rejects the temp root itself. With the root C:\Temp\, the path C:\Temp\ab\x.zip is
        /// returned, while C:\Temp\..\x.zip resolves to C:\x.zip and throws.
        /// </summary>
        private static string GetPathInTempFolder(string path)
        {
            string tempRoot = Path.GetFullPath(Path.GetTempPath());
            if (!tempRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                tempRoot += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= tempRoot.Length)
                throw new ArgumentException("Invalid path.");
            return fullPath;
        }

        /// <summary>
        /// Appends one status row to the log table. Log and Success are passed as parameters, while
        /// the table name is formatted into the command text.
        /// </summary>
        private void LogTableWrite(string tableName, string log, bool success)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Log", DataType.String, log));
            parameters.Add(new DataParameter("Success", DataType.Boolean, success));
            DataDBFactory.DBCreate().ExecuteCommand(string.Format("INSERT INTO {0}(Log, Success) VALUES(@Log, @Success)", tableName), parameters);
        }
    }
}
