/*
 * Receives a database package from a client in parts and imports it into the tenant's existing
 * database in the background. CheckIdDatabase warns when the target database carries a different
 * id than the source. SendFile writes each uploaded part into a GUID-named folder under the system
 * temp directory and returns that folder so later parts reuse it. StartImportData creates a log
 * table and queues the import, and the client then polls CheckStatus against that table. While the
 * import runs, the tenant's updating flag is set; afterwards the flag is cleared and the upload
 * folder deleted, whatever the outcome.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Engines;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class CloudImportDataEngine : ActionViewEngineBase
    {
        private CloudImportDataEngine(string itemName)
            : base(itemName)
        {
        }

        private CloudImportDataEntity Entity
        {
            get { return (CloudImportDataEntity)mEntity; }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = new ResultEntity();
            switch (actionName)
            {
                case "CheckIdDatabase":
                    // The id is read from the target database itself. The flag is added only when
                    // that id is non-empty and differs from SourceIdDatabase, so a database with
                    // no id, or with the same id, yields an empty result.
                    string tenantIdDb = DatabaseHelper.GetIdDatabase(DataDBFactory.DBCreate(AppConfig.GetDBSource(Entity.ExistingDBSource, UserContextCore.Current.IdTenant)));
                    if (!string.IsNullOrEmpty(tenantIdDb) && tenantIdDb != Entity.SourceIdDatabase)
                    {
                        res.Data.Add("DifferentIdDatabase", true);
                    }
                    break;
                case "SendFile":
                    // If any step fails, the stored folder is cleared before the exception is
                    // rethrown, so the next upload starts with a new folder.
                    try
                    {
                        string tmpDirectory = Entity.ServerTMPDirectory;
                        string fullName = string.Empty;

                        // The first upload has no folder yet, so a fresh GUID-named folder is
                        // made. Later parts send back the folder returned earlier, and it must
                        // resolve inside the temp directory.
                        if (string.IsNullOrEmpty(tmpDirectory))
                        {
                            tmpDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                            if (!Directory.Exists(tmpDirectory))
                            {
                                Directory.CreateDirectory(tmpDirectory);
                            }
                        }
                        else
                        {
                            tmpDirectory = GetPathInTempFolder(tmpDirectory);
                        }

                        fullName = Path.Combine(tmpDirectory, Path.GetFileName(Entity.ZippedApplicationDB));
                        // A file left from an earlier attempt is removed only when part 1 arrives,
                        // so the parts that follow are written to the file that part 1 started.
                        if (File.Exists(fullName) && Entity.FilePart.Part == 1)
                            File.Delete(fullName);

                        // The folder is returned with every part so the client can send it along
                        // with the next one.
                        res.Data.Add("ServerTMPDirectory", tmpDirectory);
                        Entity.FilePart.SaveToDisk(fullName);
                    }
                    catch (Exception) { Entity.ServerTMPDirectory = string.Empty; throw; }
                    break;

                case "StartImportData":
                    {
                        // The folder and the file name both come from the client. The folder must
                        // lie inside temp, and only the name part of FileName is kept, so the file
                        // that is read and the later deletes stay in that folder.
                        string serverTmpDirectory = GetPathInTempFolder(Entity.ServerTMPDirectory);
                        string fullName = Path.Combine(serverTmpDirectory, Path.GetFileName(Entity.FileName));

                        // SELECT ... INTO with WHERE 1=0 creates an empty table with a Log column
                        // and a Success column and copies no rows.
                        string query = string.Format("SELECT CONVERT(varchar(max), '') as Log, convert(bit, 0) as Success INTO {0} WHERE 1=0", TempTableEngine.TablePlaceHolder);
                        var logTable = TempTableEngine.Create<CloudImportDBLogItemEntity>(
                                        mItemName, query, "CloudImportLogTable", null, true);

                        // The Log column is set to VARCHAR(MAX) so a full exception log fits in
                        // one row.
                        TempDBExt.ExecuteCommandOnTempdb(DataDBFactory.DBCreate(), "ALTER TABLE " + logTable.TableName + " ALTER COLUMN [LOG] VARCHAR(MAX)");

                        // Everything below runs on a pool thread, so the request returns as soon
                        // as the work is queued.
                        ThreadPoolHelper.QueueUserWorkItem((object a) =>
                        {
                            // Timeout is multiplied by 60 for both the command and connection
                            // timeouts, so a Timeout of 15 becomes 900.
                            int timeOut = Entity.Timeout * 60;

                            ImportDataOptions options = new ImportDataOptions()
                            {
                                CommandTimeout = timeOut,
                                ConnectionTimeout = timeOut,
                                Log = new StringLog(true)
                            };


                            var derivationDbInfo = AppConfig.GetDBSource(Entity.ExistingDBSource, UserContextCore.Current.IdTenant);
                            DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());
                            DataDBFactory.DBCreate(DataDBType.SqlServer, derivationDbInfo.Server, "master", derivationDbInfo.User, derivationDbInfo.Password);

                              
                            try
                            {
                                // The updating flag for the tenant's data source is raised before
                                // the import and lowered in the finally block, so it is cleared
                                // even when ImportData throws.
                                AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.ExistingDBSource, true, true);
                                DatabaseUpdaterFacade.ImportData(fullName, derivationDbInfo.Server, derivationDbInfo.User, derivationDbInfo.Password,
                                                                derivationDbInfo.DatabaseName, options);

                                // A success row has an empty log and is reported by CheckStatus as
                                // OperationEnded true.
                                LogTableWrite(logTable.TableName, "", true);
                            }
                            catch (Exception ex)
                            {
                                // The exception text is added to the collected log, and the whole
                                // log is stored with Success false so CheckStatus reports an
                                // error.
                                options.Log.Error(Pellarex.EstroAF.ExceptionHelper.ToString(ex));
                                LogTableWrite(logTable.TableName, ((StringLog)options.Log).GetAll(), false);
                            }
                            finally
                            {
                                AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.ExistingDBSource, false, true);

                                // The uploaded file and its folder are deleted after both success
                                // and failure, so a failed import needs a new upload.
                                if (File.Exists(fullName))
                                    File.Delete(fullName);

                                if (Directory.Exists(serverTmpDirectory))
                                    Directory.Delete(serverTmpDirectory, true);
                            }
                        }, null);

                        // An empty ServerTMPDirectory is returned because the folder is removed
                        // once the import ends.
                        res.Data.Add("ServerTMPDirectory", string.Empty);
                        res.Data.Add("CloudImportLogTable", logTable.TableName);
                    }
                    break;

                case "CheckStatus":
                    {
                        // The client-supplied table name is written straight into the SQL text. It
                        // may contain only word characters, '#', '.', brackets and '-', and a null
                        // name fails the match.
                        if (!Regex.IsMatch(Entity.CloudImportLogTable ?? string.Empty, @"^[\w#.\[\]\-]+$"))
                            throw new ArgumentException("Invalid log table name.");

                        StringBuilder sql = new StringBuilder();
                        sql.Append("SELECT TOP 1 * ");
                        sql.AppendFormat("FROM {0} ", Entity.CloudImportLogTable);
                        // Sorting by IdColumn descending makes TOP 1 return the latest row
                        // written.
                        sql.Append("ORDER BY IdColumn DESC ");

                        var item = DataDBFactory.DBCreate().ExecuteRead<CloudImportDBLogItemEntity>(sql.ToString());

                        // With no row the import is still running. A row with Success false means
                        // it ended with an error, so OperationEnded stays false and ErrorOccurred
                        // is true.
                        if (item != null)
                        {
                            res.Data.Add("OperationEnded", item.Success);
                            res.Data.Add("ErrorOccurred", !item.Success);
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
        /// Accepts the path only if its resolved absolute form lies strictly below the temp root,
        /// with '..' collapsed first. The appended separator stops C:\Temp2 from matching C:\Temp,
        /// and the temp root itself is rejected because its length is not greater than the root's.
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
        /// Adds one status row. Log and Success are parameters, while the table name is formatted
        /// into the command text.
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
