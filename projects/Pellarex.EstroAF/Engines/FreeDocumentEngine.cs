/*
 * Manages a tree of free documents (folders and files) kept in database tables, where each row's
 * Parent column holds the parent folder's DocumentName rather than an ID. Uploads arrive in chunks
 * that SaveToDisk writes to a disk file, and that file's path goes back to the caller between
 * parts. Only the final chunk opens a transaction, stores the metadata and file bytes, and deletes
 * the disk file. Downloads read stored bytes in fixed-size slices. Folder create, rename and
 * delete share one DataDB and one transaction across helpers such as CheckUpdate, InsertGruops and
 * DeleteFreeDocument, while listing and ID allocation create their own DataDB instances.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.Engines
{
    public class FreeDocumentEngine
    {
        public FreeDocumentEngine() { }
        /// <summary>
        /// Handles one chunk of an upload. For the first chunk the caller passes no chunkFilePath;
        /// for each later chunk it passes the ChunkFilePath returned in result.Data. When Part
        /// equals TotalParts, the file is stored and the refreshed listing of the parent folder is
        /// returned under Documents.
        /// </summary>
        public ResultEntity UploadLargeFile(Pellarex.EstroAF.Core.FreeDocumentUpdateEntity entity, Pellarex.EstroAF.Core.BinaryFileEntity binaryFile, string chunkFilePath = null)
        {
            DataDB DB = null;
            DB = DataDBFactory.DBCreate();
            var filename = chunkFilePath;
            var result = new ResultEntity();
            try
            {
                // DocumentType is forced to File before CheckUpdate, so the duplicate check
                // compares only against files, never folders with the same name and parent.
                entity.DocumentType = Pellarex.EstroAF.Core.FreeDocumentType.File;
                var message = CheckUpdate(entity, DB);
                // The duplicate check runs on every chunk, before anything is written to disk.
                if (message.Count() > 0)
                {
                    result.MessageList.AddRange(message);
                    return result;
                }

                if (string.IsNullOrEmpty(chunkFilePath))
                {
                    // First chunk: the name comes from GetTempFileName. If UploadLargeFilePath is
                    // set, only that file name is kept and combined with the configured folder.
                    filename = Path.GetTempFileName();
                    //controlla se è indicato un path specifico
                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["UploadLargeFilePath"]))
                    {
                        filename = Path.Combine(ConfigurationManager.AppSettings["UploadLargeFilePath"], Path.GetFileName(filename));
                    }
                 
                }
                else
                {
                    // Later chunks: only the file-name part of the caller's path is kept, and an
                    // empty name, "." or ".." is rejected. The file therefore always resolves
                    // inside the configured folder or the temp folder. For example, a path ending
                    // in tmp123.tmp becomes Path.Combine(folder, "tmp123.tmp").
                    var chunkName = Path.GetFileName(chunkFilePath);
                    if (string.IsNullOrEmpty(chunkName) || chunkName == "." || chunkName == "..")
                    {
                        throw new ArgumentException("Invalid chunk file path", nameof(chunkFilePath));
                    }
                    var chunkFolder = ConfigurationManager.AppSettings["UploadLargeFilePath"];
                    if (string.IsNullOrEmpty(chunkFolder))
                    {
                        // Falls back to the same temp folder that GetTempFileName uses for the
                        // first chunk when no setting exists.
                        chunkFolder = Path.GetTempPath();
                    }
                    filename = Path.Combine(chunkFolder, chunkName);
                }
                binaryFile.SaveToDisk(filename);

                // Part equal to TotalParts marks the last chunk, so a one-part upload (1 of 1) is
                // stored immediately.
                if (binaryFile.Part == binaryFile.TotalParts)
                {
                    DB.Open();
                    DB.BeginTransaction();
                    // The ID comes from GetNextCounter, which uses a separate DataDB from the one
                    // holding this transaction.
                    int id = GetNextCounter("DMSFreeDocument");
                    entity.IDFreeDoc = id;
                    entity.DataInserimento = DateTime.Now.ToIt();
                    entity.UltimaModifica = DateTime.Now.ToIt();
                    entity.UtenteInserimento = Pellarex.EstroAF.Core.UserContextCore.Current.User;
                    entity.Utente = Pellarex.EstroAF.Core.UserContextCore.Current.User;
                    // State is set to Added before the entity is handed to ExecuteUpdate along
                    // with the table's SELECT.
                    entity.State = EntityState.Added;

                    var sql = "SELECT * FROM DMSFreeDocument";

                    DB.ExecuteUpdate(entity,sql);

                    // The completed file is read fully into memory for the insert. FileSize is the
                    // FileInfo length in bytes.
                    var dataP = new DataParameters
                    {
                        new DataParameter("pIDFreeDoc", DataType.Int, id),
                        new DataParameter("pFileContent", DataType.Binary, File.ReadAllBytes(filename)),
                        new DataParameter("pFileSize", DataType.Int, new FileInfo(filename).Length),
                        new DataParameter("pDataInserimento", DataType.Date, DateTime.Now.ToIt()),
                        new DataParameter("pUltimaModifica", DataType.Date, DateTime.Now.ToIt()),
                        new DataParameter("pUtenteInserimento", DataType.String, Pellarex.EstroAF.Core.UserContextCore.Current.User),
                        new DataParameter("pUtente", DataType.String, Pellarex.EstroAF.Core.UserContextCore.Current.User)
                    };

                    sql = @"INSERT INTO DMSFreeDocumentFile (IDFreeDoc, FileContent, FileSize, DataInserimento, UltimaModifica, UtenteInserimento, Utente)
    VALUES (@pIDFreeDoc, @pFileContent, @pFileSize, @pDataInserimento, @pUltimaModifica, @pUtenteInserimento, @pUtente)";

                    DB.ExecuteCommand(sql, dataP);

                    DB.CommitTransaction();

					// The disk file is deleted only after commit; on failure the catch block
					// deletes it instead.
					File.Delete(filename);

					//creo il result data per tornare sulla griglia

					var param = new FreeDocumentParamsEntity();
                    param.parent = entity.Parent;


                    result.Data.Add("Documents", GetFreeDocuments(param));
                }
                else
                {
                    // Intermediate chunk: the resolved path must be sent back as chunkFilePath
                    // with the next part.
                    result.Data.Add("ChunkFilePath", filename);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Attaches the chunk number to the exception before rethrowing.
                ex.AddInfo("part", binaryFile.Part);
                // The file is removed only when a transaction is active, which happens only while
                // storing the final part. A failure while writing an intermediate chunk leaves the
                // chunk file in place.
                if (DB.IsTranctionActive)
                {
                    DB.RollbackTransaction();
                    if ((!string.IsNullOrEmpty(filename)) && (File.Exists(filename)))
                    {
                        File.Delete(filename);
                    }
                }
                throw;
            }
            finally
            {
                if (DB.IsConnectionOpened)
                {
                    DB.Close();
                }
            }
        }
        /// <summary>
        /// Returns slice number part (1-based), at most chuckSize bytes long, or null when no row
        /// exists for Id. TotalParts is filled only when part is 1, so callers read the part count
        /// from the first response.
        /// </summary>
        public Pellarex.EstroAF.Core.BinaryFileEntity DownloadLargeFile(int Id, int part, int chuckSize)
        {
            var result = new Pellarex.EstroAF.Core.BinaryFileEntity();

            var buffer = new byte[chuckSize];
            var DB = DataDBFactory.DBCreate();
            // A SqlConnection is opened directly with DB's connection string, so the reader's
            // GetBytes can copy a byte range starting at an offset.
            var conn = new SqlConnection(DB.ConnectionString);
            try
            {
                // Command timeout is 120 seconds.
                var cmd = new SqlCommand("SELECT FileContent,FileSize FROM DMSFreeDocumentFile WHERE IDFreeDoc = @pIDFreeDoc", conn) { CommandTimeout = 120 };

                SqlParameter prm = new SqlParameter("pIDFreeDoc", System.Data.SqlDbType.VarChar, Id);
                prm.Value = Id;
                cmd.Parameters.Add(prm);

                conn.Open();
                var reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    if (reader.Read())
                    {
                        if (part == 1)
                        {
                            // Ceiling division of FileSize by chuckSize. For example, 2500 bytes
                            // with chuckSize 1000 gives 2 whole parts plus a remainder of 500, so
                            // 3 parts.
                            var parts = reader.GetInt32(1) / chuckSize;
                            //controllo se contiene resto
                            if (reader.GetInt32(1) % chuckSize > 0)
                            {
                                parts++;
                            }
                            result.TotalParts = parts;
                        }

                        // Zero-based byte offset of the slice: part 3 with chuckSize 1000 starts
                        // at byte 2000.
                        var index = Convert.ToInt64((part - 1) * chuckSize);
                        // GetBytes returns the number of bytes actually copied, which is smaller
                        // than the buffer on the last slice. In the 2500-byte example, part 3
                        // copies 500 bytes, and tmp trims the buffer to that length.
                        int c = (int)reader.GetBytes(0, index, buffer, 0, buffer.Length);
                        if (c <= buffer.Length)
                        {
                            var tmp = new byte[c];
                            Array.Copy(buffer, 0, tmp, 0, c);
                            result.Bytes = tmp;
                            result.Part = part;
                            return result;
                        }
                    }
                }
                // No row for Id, or no row read, gives null.
                return null;
            }
            finally
            {
                // The connection is closed in finally on every path, including the early return
                // and exceptions.
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Lists the direct children of param.parent, with their security groups and file size,
        /// ordered by DocumentType. A folder is flagged IsLocked when its group list shares no
        /// group with the current user's GroupList, compared in lowercase. Files and folders with
        /// no Groups are never locked. For example, user "a;b" and folder "C;B" intersect on "b",
        /// so the folder stays unlocked.
        /// </summary>
        public List<Pellarex.EstroAF.Core.FreeDocumentBaseEntity> GetFreeDocuments(FreeDocumentParamsEntity param)
        {
            // Requires the user context to hold GroupList as a ';'-separated string.
            string[] groups = (Pellarex.EstroAF.Core.UserContextCore.Current.GetData("GroupList") as string).ToLower().Split(';');

            var dataP = new DataParameters
            {
                new DataParameter("pParent", DataType.String, param.parent),
            };

            var sql = @"SELECT D.IDFreeDoc,D.DocumentType,D.Parent,D.DocumentName,S.Groups, F.FileSize, D.Predefined FROM DMSFreeDocument D 
LEFT JOIN[dbo].[DMSFreeDocumentSecurity] S ON D.IDFreeDoc = S.IDFreeDoc
LEFT JOIN[dbo].[DMSFreeDocumentFile] F ON D.IDFreeDoc = F.IDFreeDoc
WHERE D.Parent = @pParent ORDER BY DocumentType";
            var result = DataDBFactory.DBCreate().ExecuteRead<List<Pellarex.EstroAF.Core.FreeDocumentBaseEntity>>(sql, dataP);

            foreach (var item in result.Where(x=> string.IsNullOrEmpty(x.Groups) == false && x.DocumentType == Pellarex.EstroAF.Core.FreeDocumentType.Folder))
            {
                if (item.Groups.ToLower().Split(';').Intersect(groups).Count() == 0)
                {
                    item.IsLocked = true;
                }
            }

            return result;
        }

        /// <summary>
        /// A recursive CTE walks the tree from Parent = 'ROOT', joining each child to the row whose
        /// DocumentName equals its Parent. Each row takes its own Groups, or inherits the nearest
        /// ancestor's through ISNULL; root-level rows start from an empty string. Rows whose
        /// DocumentName contains the filter are returned, shallowest level first, and IsLocked is
        /// not computed here.
        /// </summary>
        public List<Pellarex.EstroAF.Core.FreeDocumentBaseEntity> GetSearchFreeDocument(FreeDocumentParamsEntity param)
        {
            // The filter is a parameter wrapped in % inside the SQL, so any LIKE wildcards in the
            // filter still act as wildcards.
            var dataP = new DataParameter("pFilter", DataType.String, param.Filter);
            string sql = @";WITH Menu_Subtree(parent, IDFreeDoc, idParent, DocumentName, livello, groups, DocumentType)
AS
( 
    -- Anchor Member (AM)
    SELECT a.Parent, a.IDFreeDoc, -1, a.DocumentName, 0, CAST('' as varchar(MAX)), a.DocumentType
    FROM DMSViewFreeDocumentSecurity a 
    WHERE parent = 'ROOT'

    UNION all
    
    -- Recursive Member (RM)
    SELECT a.Parent, a.IDFreeDoc, es.IDFreeDoc, a.DocumentName, es.livello+1, CAST(Isnull(a.Groups, es.Groups) as varchar(MAX)), a.DocumentType
    FROM DMSViewFreeDocumentSecurity a 
	INNER JOIN Menu_Subtree AS es ON a.parent = es.DocumentName
)

SELECT IDFreeDoc,DocumentName,DocumentType,Parent,Groups FROM Menu_Subtree WHERE DocumentName LIKE '%'+@pFilter+'%' order by livello, DocumentType";

            return DataDBFactory.DBCreate().ExecuteRead<List<Pellarex.EstroAF.Core.FreeDocumentBaseEntity>>(sql, dataP);
        }

        /// <summary>
        /// Builds an unsaved folder under parent with FreeAccess true and one disabled entry per
        /// group of the current user. Nothing is written to the database.
        /// </summary>
        public Pellarex.EstroAF.Core.FreeDocumentUpdateEntity NewFolder(string parent)
        {           
            string[] groups = (Pellarex.EstroAF.Core.UserContextCore.Current.GetData("GroupList") as string).ToLower().Split(';');
            var entity = new Pellarex.EstroAF.Core.FreeDocumentUpdateEntity { Parent = parent, FreeAccess = true, State = EntityState.Added };
            foreach (var item in groups)
            {
                entity.Groups.Add(new Pellarex.EstroAF.Core.FreeDocumentGroups { Group = item, Enabled = false });
            }
            return entity;
        }


        /// <summary>
        /// Loads one folder and marks each of the current user's groups Enabled if the folder's
        /// stored list contains it. Stored groups the user does not belong to are not returned. For
        /// example, stored "x;y" with user "y;z" gives y enabled and z disabled.
        /// </summary>
        public Pellarex.EstroAF.Core.FreeDocumentUpdateEntity ReadFolderPK(int id)
        {
            DataDB DB = null;
            DB = DataDBFactory.DBCreate();

            var dataP = new DataParameters
            {
                new DataParameter("pIDFreeDoc", DataType.Int, id)
            };

            var sql = @"SELECT D.IDFreeDoc,D.DocumentType,D.Parent,D.DocumentName,S.Groups, D.FreeAccess FROM DMSFreeDocument D 
LEFT JOIN[dbo].[DMSFreeDocumentSecurity] S ON D.IDFreeDoc = S.IDFreeDoc 
WHERE D.IDFreeDoc = @pIDFreeDoc ORDER BY DocumentType";
            var singleRes = DB.ExecuteRead<Pellarex.EstroAF.Core.FreeDocumentBaseEntity>(sql, dataP);

            var entity = new Pellarex.EstroAF.Core.FreeDocumentUpdateEntity { IDFreeDoc = singleRes.IDFreeDoc, DocumentName = singleRes.DocumentName, Parent = singleRes.Parent, FreeAccess = singleRes.FreeAccess };

            // A missing security row gives null Groups, which becomes an empty string, so every
            // group is disabled.
            string[] singleGroups = (singleRes.Groups ?? string.Empty).ToLower().Split(';');
            string[] groups = (Pellarex.EstroAF.Core.UserContextCore.Current.GetData("GroupList") as string).ToLower().Split(';');
            foreach (var item in groups)
            {
                var enabled = singleGroups.Contains(item);
                entity.Groups.Add(new Pellarex.EstroAF.Core.FreeDocumentGroups { Group = item, Enabled = enabled });
            }
            return entity;
        }
        /// <summary>
        /// Dispatches on entity.State inside one transaction. Deleted removes the folder
        /// recursively. Modified renames the folder, repoints its children and rewrites its
        /// security row. Any other state creates a new folder after a duplicate check. On success,
        /// the refreshed listing of entity.Parent is returned under Documents.
        /// </summary>
        public ResultEntity UpdateNewFolder(Pellarex.EstroAF.Core.FreeDocumentUpdateEntity entity)
        {

            var DB = DataDBFactory.DBCreate();
            var result = new ResultEntity();
            try
            {
                DB.Open();
                DB.BeginTransaction();
                if (entity.State == EntityState.Deleted)
                {

                    DeleteFreeDocument(entity, DB);

                }
                else if (entity.State == EntityState.Modified)
                {

                    var dataP = new DataParameters
                    {
                        new DataParameter("pIDFreeDoc", DataType.Int, entity.IDFreeDoc),
                    };

                    var sql = "SELECT DocumentName FROM DMSFreeDocument WHERE IDFreeDoc=@pIDFreeDoc";
                    // The old name must be read before the update, because children reference
                    // their folder by name.
                    var nameOld = DB.ExecuteScalar<string>(sql, dataP);

                    entity.UltimaModifica = DateTime.Now.ToIt();
                    entity.Utente = Pellarex.EstroAF.Core.UserContextCore.Current.User;

                    DB.ExecuteUpdate(entity,"SELECT * FROM DMSFreeDocument");
                    

                    // The comparison ignores case, so a case-only rename leaves children
                    // untouched. Only direct children change, because deeper rows point to child
                    // names, which stay the same.
                    if (nameOld.ToLower() != entity.DocumentName.ToLower())                    
                    {
                        dataP = new DataParameters
                        {
                            new DataParameter("pParent", DataType.String, entity.DocumentName),
                            new DataParameter("pDocumentNameOld", DataType.String, nameOld),
                        };

                        // Update children
                        sql = "UPDATE DMSFreeDocument SET Parent=@pParent WHERE Parent=@pDocumentNameOld";
                        DB.ExecuteCommand(sql, dataP);
                    }
                    
                    // The security row is replaced by deleting it and then inserting through
                    // InsertGruops. That insert may write nothing, which leaves the folder without
                    // a security row.
                    dataP = new DataParameters
                    {
                        new DataParameter("pIDFreeDoc", DataType.Int, entity.IDFreeDoc),
                    };
                    sql = "DELETE FROM DMSFreeDocumentSecurity WHERE IDFreeDoc = @pIDFreeDoc";
                    DB.ExecuteCommand(sql, dataP);
                    
                    InsertGruops(entity, DB, entity.IDFreeDoc);
                }
                else
                {
                    // The duplicate check runs only for new folders.
                    var message = CheckUpdate(entity, DB);
                    if (message.Count() > 0)
                    {
                        result.MessageList.AddRange(message);
                        return result;
                    }

                    int id = GetNextCounter("DMSFreeDocument");
                    entity.IDFreeDoc = id;
                    entity.DocumentType = Pellarex.EstroAF.Core.FreeDocumentType.Folder;
                    entity.DataInserimento = DateTime.Now.ToIt();
                    entity.UltimaModifica = DateTime.Now.ToIt();
                    entity.UtenteInserimento = Pellarex.EstroAF.Core.UserContextCore.Current.User;
                    entity.Utente = Pellarex.EstroAF.Core.UserContextCore.Current.User;

                    var sql = "SELECT * FROM DMSFreeDocument";
                    DB.ExecuteUpdate(entity, sql);

                    

                    InsertGruops(entity, DB, id);
                }

                DB.CommitTransaction();
                var param = new FreeDocumentParamsEntity();
                param.parent = entity.Parent;
                // The listing is built after commit through its own DataDB, so it reflects the
                // committed changes.
                result.Data.Add("Documents", GetFreeDocuments(param));

            }
            catch (Exception)
            {
                if (DB.IsTranctionActive)
                {
                    DB.RollbackTransaction();
                }
                throw;
            }
            finally
            {
                if (DB.IsConnectionOpened)
                {
                    DB.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Reads DMSMaxFileSize from the DBSources table, using the AppConfig connection string and
        /// the current user's DBSource and tenant. An AppConfig connection string must be
        /// configured.
        /// </summary>
        public FreeDocumentConfigEntity GetConfig()
        {
            FreeDocumentConfigEntity singleRes = new FreeDocumentConfigEntity();
            DataDB appDB = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

            var sql = @"SELECT [DMSMaxFileSize] FROM [DBSources] WHERE [DBSource] = @DBSource and IDTenant = @IDTenant ";

            var dataP = new DataParameters
            {
                new DataParameter("DBSource", DataType.String, Pellarex.EstroAF.Core.UserContextCore.Current.DatabaseInfo.DBSource),
                new DataParameter("IDTenant", DataType.Int, Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant),
            };

            singleRes.MaxFileSize = appDB.ExecuteScalar<int>(sql, dataP);            
            return singleRes;
        }

        /// <summary>
        /// Writes a security row only when the group selection is mixed. When every group is
        /// enabled, every group is disabled, or the list is empty, nothing is inserted, since All
        /// is true for an empty list. For example, a on, b off and c on stores "a;c".
        /// </summary>
        private void InsertGruops(Pellarex.EstroAF.Core.FreeDocumentUpdateEntity entity, DataDB dataDB, int id)
        {
            string groups = string.Empty;
            if (!entity.Groups.All(x=> x.Enabled == true) && !entity.Groups.All(x=> x.Enabled == false)){ //non sono necessari inserimenti isempre tutti a true = tutti
                groups = string.Join(";", entity.Groups.Where(x => x.Enabled == true).Select(x => x.Group).ToArray());

                var dataP = new DataParameters
                    {
                        new DataParameter("pIDFreeDoc", DataType.Int, id),
                        new DataParameter("pgroups", DataType.String, groups),
                        new DataParameter("pDataInserimento", DataType.Date,DateTime.Now.ToIt()),
                        new DataParameter("pUltimaModifica", DataType.Date, DateTime.Now.ToIt()),
                        new DataParameter("pUtenteInserimento", DataType.String, Pellarex.EstroAF.Core.UserContextCore.Current.User),
                        new DataParameter("pUtente", DataType.String, Pellarex.EstroAF.Core.UserContextCore.Current.User)
                    };

                var sql = @"INSERT INTO DMSFreeDocumentSecurity (IDFreeDoc, Groups, DataInserimento, UltimaModifica, UtenteInserimento, Utente)
    VALUES (@pIDFreeDoc, @pgroups, @pDataInserimento, @pUltimaModifica, @pUtenteInserimento, @pUtente)";

                dataDB.ExecuteCommand(sql, dataP);
            }

        }


        /// <summary>
        /// Deletes the row for IDFreeDoc, then finds its children by Parent equal to
        /// entity.DocumentName. Subfolders are deleted recursively; files have their rows removed
        /// from all three tables. Finally the file content and security rows for this ID are
        /// removed. DocumentName must be set, because children are located by name, and the
        /// recursive call passes each child's name.
        /// </summary>
        private void DeleteFreeDocument(Pellarex.EstroAF.Core.FreeDocumentUpdateEntity entity, DataDB dataDB)
        {
            // delete documents
            var dataP = new DataParameters
            {
                new DataParameter("pIDFreeDoc", DataType.Int, entity.IDFreeDoc),
            };
            var sql = "DELETE FROM DMSFreeDocument WHERE IDFreeDoc = @pIDFreeDoc";
            dataDB.ExecuteCommand(sql, dataP);

            dataP = new DataParameters
            {
                new DataParameter("pDocumentName", DataType.String, entity.DocumentName),
            };
            sql = "SELECT IDFreeDoc, DocumentType, DocumentName FROM DMSFreeDocument WHERE Parent = @pDocumentName";
            var children = dataDB.ExecuteRead<List<Pellarex.EstroAF.Core.FreeDocumentBaseEntity>>(sql, dataP);
            foreach (var child in children)
            {
                if (child.DocumentType == Pellarex.EstroAF.Core.FreeDocumentType.Folder)
                {
                    DeleteFreeDocument(new Pellarex.EstroAF.Core.FreeDocumentUpdateEntity { IDFreeDoc = child.IDFreeDoc, DocumentName = child.DocumentName }, dataDB);
                }
                else
                {
                    DeleteFreeDocumentRows(child.IDFreeDoc, dataDB);
                }
            }

            dataP = new DataParameters
            {
                new DataParameter("pDocumentName", DataType.String, entity.DocumentName),
            };

            sql = "DELETE FROM DMSFreeDocument WHERE Parent = @pDocumentName";
            dataDB.ExecuteCommand(sql, dataP);

            //delete filecontent
            dataP = new DataParameters
            {
                new DataParameter("pIDFreeDoc", DataType.Int, entity.IDFreeDoc),
            };

            sql = "DELETE FROM DMSFreeDocumentFile WHERE IDFreeDoc = @pIDFreeDoc";
            dataDB.ExecuteCommand(sql, dataP);

            dataP = new DataParameters
            {
                new DataParameter("pIDFreeDoc", DataType.Int, entity.IDFreeDoc),
            };
            sql = "DELETE FROM DMSFreeDocumentSecurity WHERE IDFreeDoc = @pIDFreeDoc";
            dataDB.ExecuteCommand(sql, dataP);

        }

        /// <summary>
        /// Deletes one document's rows from the main, file and security tables. The table names
        /// come only from the fixed array.
        /// </summary>
        private void DeleteFreeDocumentRows(int id, DataDB dataDB)
        {
            foreach (var table in new[] { "DMSFreeDocument", "DMSFreeDocumentFile", "DMSFreeDocumentSecurity" })
            {
                var dataP = new DataParameters
                {
                    new DataParameter("pIDFreeDoc", DataType.Int, id),
                };
                dataDB.ExecuteCommand("DELETE FROM " + table + " WHERE IDFreeDoc = @pIDFreeDoc", dataP);
            }
        }

        /// <summary>
        /// Returns an empty list when no row has the same DocumentName, DocumentType and Parent.
        /// Otherwise it returns one message with code -1, whose text says a folder or a file
        /// already exists depending on DocumentType.
        /// </summary>
        private MessageList CheckUpdate(Pellarex.EstroAF.Core.FreeDocumentUpdateEntity entity, DataDB dataDB)
        {
            var result = new MessageList();
            var dataP = new DataParameters
                    {
                        new DataParameter("pDocumentName",DataType.String, entity.DocumentName),
                        new DataParameter("pDocumentType",DataType.Int, entity.DocumentType),
                        new DataParameter("pParent", DataType.String,entity.Parent),
                    };

            //controllo se esiste nuovamente un free documet con gli stessi dati
            var IDFreeDoc = dataDB.ExecuteScalar<int?>("SELECT TOP 1 IDFreeDoc FROM DMSFreeDocument WHERE DocumentName = @pDocumentName AND DocumentType = @pDocumentType AND Parent = @pParent", dataP);
            if (IDFreeDoc != null)
            {
                if (entity.DocumentType == Pellarex.EstroAF.Core.FreeDocumentType.Folder)
                {
                    result.Add(new MessageItem("Cartella già esistente", -1));
                }
                else
                {
                    result.Add(new MessageItem("File già esistente", -1));
                }
               
            }

            return result;
        }

        /// <summary>
        /// Calls the stored procedure SYSGetNextCounter with the table name and reads the output
        /// parameter at index 1 after execution. The cast requires that the procedure sets an
        /// integer value.
        /// </summary>
        protected int GetNextCounter(string tableName)
        {
            DataDB DB = DataDBFactory.DBCreate();
            int result = 0;
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@TableName", DataType.String, tableName));
            parameters.Add(new DataParameter("@RetValue", DataType.Int, result, StoredProcedureDirection.Output));

            DB.ExecuteStoredProc("SYSGetNextCounter", parameters);

            result = (int)parameters[1].Value;

            return result;
        }
    }
}
