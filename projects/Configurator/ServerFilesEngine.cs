/*
 * Lets a client browse, download, upload and delete files on the server, over two trees: the
 * folder named by the ServerFilesPath app setting, shown as "ServerFiles", and four fixed
 * subfolders (RptUser, XlsUser, VBScript, GridLayout) of the current tenant's extension path. Read
 * builds flat FolderEntry and ServerFileEntry lists, where each item points to its parent through
 * the ParentFolder string, and stores them on the entity. Action picks a named operation, works on
 * the folder or file selected in the entity, and after changes returns rebuilt lists in
 * result.Data so the client can refresh. Each path built from entity data goes through
 * GetPathInside before use. A folder download is zipped into a temp file on part 1 and then served
 * in parts; the temp file name goes back to the client, which sends it again for the later parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    /// <summary>
    /// View engine whose state lives in a ServerFilesEntity held by the base class; every operation
    /// reads its selection and file parts from that entity.
    /// </summary>
    public class ServerFilesEngine : ActionViewEngineBase
    {
        protected ServerFilesEngine(string itemName)
            : base(itemName)
        {

        }

        /// <summary>
        /// Typed view of the base class's mEntity; the cast throws if the base holds any other
        /// entity type.
        /// </summary>
        ServerFilesEntity Entity
        {
            get { return (ServerFilesEntity)mEntity; }
        }

        /// <summary>
        /// Runs the base read first, then replaces both lists on the entity with freshly scanned
        /// ones, so each read shows the disk as it is at that moment.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            var folderEntries = new List<FolderEntry>();
            AddFolderEntries(folderEntries);

            var fileEntries = new List<ServerFileEntry>();
            AddFileEntries(fileEntries);

            Entity.FolderEntries = new ObservableList<FolderEntry>(folderEntries);
            Entity.FileEntries = new ObservableList<ServerFileEntry>(fileEntries);

            return mEntity;
        }

        /// <summary>
        /// Action names not handled here fall through to the base engine. Every handled case
        /// returns its own ResultEntity, and validation failures go into its message list instead
        /// of being thrown.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();
            // May be null or empty when the setting is absent; the ServerFiles branches then
            // resolve against the current directory through GetPathInside.
            var serverFilesLocation = ConfigurationManager.AppSettings["ServerFilesPath"];
            // Path.Combine with a single argument returns that argument unchanged, so this is the
            // tenant's extension folder itself.
            var extensionLocation = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant));
            string serverFilesPath = null;
            switch (actionName)
            {
                case "GetFile":
                    if (CanOperateOnFile(result))
                    {
                        // Files under Extensions carry FullPath relative to their own top folder
                        // (for example "Sub\a.rpt"), so that folder name is taken from the first
                        // segment of ParentFolder ("RptUser\Sub" gives "RptUser"), giving
                        // extension\RptUser\Sub\a.rpt.
                        if (Entity.SelectedFile.UnderExtensionFolder)
                        {
                            serverFilesPath = GetPathInside(extensionLocation, Path.Combine(extensionLocation, GetExtensionParentFolder(Entity.SelectedFile.ParentFolder), Entity.SelectedFile.FullPath));
                        }
                        else
                        {
                            // ServerFiles entries hold FullPath relative to ServerFilesPath, so a
                            // plain combine is enough.
                            serverFilesPath = GetPathInside(serverFilesLocation, Path.Combine(serverFilesLocation, Entity.SelectedFile.FullPath));
                        }

                        // Entity.FilePart.Part says which chunk the client wants; the client asks
                        // for each part with a separate call.
                        var filePart =
                            BinaryFileEntity.GetFilePart(serverFilesPath, Entity.FilePart.Part);
                        result.Data.Add("FileContent", SerializeHelper.DataContractSerialize(filePart, false));
                    }
                    return result;
                case "GetFolder":
                    // Unlike the other folder actions this skips CanOperateOnFolder: with no
                    // selection it returns an empty result, and for a folder outside Extensions it
                    // throws instead of adding a message.
                    if (Entity.SelectedFolder != null)
                    {
                        if (Entity.SelectedFolder.UnderExtensionFolder)
                        {
                            serverFilesPath = GetPathInside(extensionLocation, Path.Combine(extensionLocation, Entity.SelectedFolder.RelativePath));
                        }
                        else
                        {
                            throw new Exception("E' possibile scaricare solo cartelle sotto 'Extensions'");
                        }

                        BinaryFileEntity filePart = null;
                        // Defaults to the name the client sent back, so the last part of a
                        // multi-part download can delete the zip made on part 1.
                        string zipFileToDelete = Entity.TempZipFile;
                        // Part 1 builds the whole zip; later parts only read slices of that same
                        // file.
                        if (Entity.FilePart.Part == 1)
                        {
                            // GetTempFileName supplies a unique name. When UploadLargeFilePath is
                            // set, only that file name is reused inside that folder.
                            var tempZipFile = Path.GetTempFileName();
                            if (!String.IsNullOrEmpty(ConfigurationManager.AppSettings["UploadLargeFilePath"]))
                            {
                                tempZipFile =
                                    Path.Combine(ConfigurationManager.AppSettings["UploadLargeFilePath"],
                                        global::System.IO.Path.GetFileName(tempZipFile));
                            }
                            ZipHelper.Zip(serverFilesPath, tempZipFile, true);
                            filePart = BinaryFileEntity.GetFilePart(tempZipFile, Entity.FilePart.Part);
                            result.Data.Add("FileContent", SerializeHelper.DataContractSerialize(filePart, false));
                            // The client must send this name back as Entity.TempZipFile when it
                            // asks for parts 2 and up.
                            result.Data.Add("TempZipFile", tempZipFile);
                            zipFileToDelete = tempZipFile;
                        }
                        else
                        {
                            // With no temp name from the client, filePart stays null, no content
                            // is returned and nothing is deleted.
                            if (!String.IsNullOrEmpty(Entity.TempZipFile))
                            {
                                var largeFilePath = ConfigurationManager.AppSettings["UploadLargeFilePath"];
                                // The zip is looked for in the same folder that part 1 used.
                                // GetPathInside rejects a client-supplied name that resolves
                                // outside that folder, for example one with "..\" segments.
                                var tempZipFile = GetPathInside(String.IsNullOrEmpty(largeFilePath) ? Path.GetTempPath() : largeFilePath, Entity.TempZipFile);
                                filePart = BinaryFileEntity.GetFilePart(tempZipFile, Entity.FilePart.Part);
                                result.Data.Add("FileContent", SerializeHelper.DataContractSerialize(filePart, false));
                            }
                        }

                        try
                        {
                            // The zip is removed once the last part is served; a zip that fits in
                            // one part is deleted during the part 1 call. Delete errors are
                            // swallowed so the content already in the result still gets returned.
                            if (filePart != null && filePart.Part == filePart.TotalParts)
                                File.Delete(zipFileToDelete);
                        }
                        catch (Exception)
                        {

                        }

                    }
                    return result;
                case "SendFile":
                    // Uploads are allowed only into Extensions folders, which CanOperateOnFolder
                    // enforces; the target is the selected folder's RelativePath plus NewFileName.
                    if (CanOperateOnFolder(result))
                    {
                        serverFilesPath = GetPathInside(extensionLocation, Path.Combine(extensionLocation, Entity.SelectedFolder.RelativePath,
                            Entity.NewFileName));
                        // Makes sure the target directory exists before the part is written.
                        SetupHelper.FolderCreate(global::System.IO.Path.GetDirectoryName(serverFilesPath), FolderCreateEnum.DeleteIfExists);
                        // Writes the content the client put in Entity.FilePart to the resolved
                        // path.
                        Entity.FilePart.SaveToDisk(serverFilesPath);
                        // Only the file list is rebuilt, since an upload adds no folders.
                        var fileEntries = new List<ServerFileEntry>();
                        AddFileEntries(fileEntries);
                        result.Data.Add("FileEntries", new ObservableList<ServerFileEntry>(fileEntries));
                    }
                    return result;
                case "DeleteFile":
                    // CanOperateOnFile does not check the file's location, so the Extensions-only
                    // rule is applied here.
                    if (CanOperateOnFile(result))
                    {
                        if (Entity.SelectedFile.UnderExtensionFolder)
                        {
                            serverFilesPath = GetPathInside(extensionLocation, Path.Combine(extensionLocation, GetExtensionParentFolder(Entity.SelectedFile.ParentFolder), Entity.SelectedFile.FullPath));
                            // The read-only flag is cleared first so the delete does not fail on
                            // read-only files.
                            SetupHelper.RemoveReadOnlyAttribute(serverFilesPath);
                            SetupHelper.FileDelete(serverFilesPath);

                            var fileEntries = new List<ServerFileEntry>();
                            AddFileEntries(fileEntries);
                            result.Data.Add("FileEntries", new ObservableList<ServerFileEntry>(fileEntries));
                        }
                        else
                        {
                            result.MessageList.Add(new MessageItem("Nessuna operazione consentita sul file selezionato", -1, MessageType.Error));
                        }
                    }
                    return result;
                case "DeleteFolder":
                    // Deleting a folder changes both trees (its subfolders and its files vanish),
                    // so both lists are rebuilt and returned.
                    if (CanOperateOnFolder(result))
                    {
                        if (Entity.SelectedFolder.UnderExtensionFolder)
                        {
                            serverFilesPath = GetPathInside(extensionLocation, Path.Combine(extensionLocation, Entity.SelectedFolder.RelativePath));
                            SetupHelper.RemoveReadOnlyAttribute(serverFilesPath);
                            SetupHelper.FolderDelete(serverFilesPath);

                            var folderEntries = new List<FolderEntry>();
                            AddFolderEntries(folderEntries);

                            var fileEntries = new List<ServerFileEntry>();
                            AddFileEntries(fileEntries);

                            result.Data.Add("FolderEntries", new ObservableList<FolderEntry>(folderEntries));
                            result.Data.Add("FileEntries", new ObservableList<ServerFileEntry>(fileEntries));
                        }
                        else
                        {
                            result.MessageList.Add(new MessageItem("Nessuna operazione consentita sulla cartella selezionata", -1, MessageType.Error));
                        }
                    }
                    return result;
                // Needs no selection and rebuilds only the folder list.
                case "RefreshFolders":
                    var folders = new List<FolderEntry>();
                    AddFolderEntries(folders);
                    result.Data.Add("FolderEntries", new ObservableList<FolderEntry>(folders));
                    return result;
                // Empties the selected Extensions folder but keeps the folder itself: first every
                // file in the whole subtree, then each direct subdirectory with whatever is left
                // inside it.
                case "EmptyFolder":
                    if (CanOperateOnFolder(result))
                    {
                        if (Entity.SelectedFolder.UnderExtensionFolder)
                        {
                            // These name the item being deleted at the moment, so the catch blocks
                            // can report which file or folder failed.
                            string currentFileorFolder = null;
                            string currentDirectory = null;
                            try
                            {
                                serverFilesPath = GetPathInside(extensionLocation, Path.Combine(extensionLocation, Entity.SelectedFolder.RelativePath));
                                foreach (var file in Directory.EnumerateFiles(serverFilesPath, "*.*", SearchOption.AllDirectories))
                                {
                                    currentFileorFolder = Path.GetFileName(file);
                                    SetupHelper.RemoveReadOnlyAttribute(file);
                                    SetupHelper.FileDelete(file);
                                }
                                // Cleared after the file loop so a failure in the directory loop
                                // is reported as a folder, not as the last file deleted.
                                currentFileorFolder = null;
                                foreach (var dir in Directory.EnumerateDirectories(serverFilesPath, "*.*"))
                                {
                                    // Relative name for the message; with serverFilesPath
                                    // "C:\ext\RptUser" and dir "C:\ext\RptUser\Old" this gives
                                    // "\Old".
                                    currentDirectory = dir.Substring(serverFilesPath.Length);
                                    SetupHelper.FolderDelete(dir);
                                }

                                currentDirectory = null;
                            }
                            catch (IOException)
                            {
                                // An item that is in use or locked becomes an error message
                                // ("could not delete, used by another application") and the action
                                // returns early without refreshed lists. Items already deleted
                                // stay deleted.
                                if (!String.IsNullOrEmpty(currentFileorFolder))
                                {
                                    result.MessageList.Add(new MessageItem(
                                        "Non è stato possibile cancellare il file '{0}' perchè è utilizzato da un'altra applicazione ",
                                        -1, MessageType.Error, currentFileorFolder));
                                    return result;
                                }

                                if (!String.IsNullOrEmpty(currentDirectory))
                                {
                                    result.MessageList.Add(new MessageItem(
                                        "Non è stato possibile cancellare la cartella '{0}' perchè è utilizzato da un'altra applicazione",
                                        -1, MessageType.Error, currentDirectory));
                                    return result;
                                }

                                // When no item was being deleted, for example when the enumeration
                                // itself failed, the exception goes up to the caller.
                                throw;
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // An access denial is reported with the same in-use wording as the
                                // IOException case.
                                if (!String.IsNullOrEmpty(currentFileorFolder))
                                {
                                    result.MessageList.Add(new MessageItem(
                                        "Non è stato possibile cancellare il file '{0}' perchè è utilizzato da un'altra applicazione ",
                                        -1, MessageType.Error, currentFileorFolder));
                                    return result;
                                }

                                if (!String.IsNullOrEmpty(currentDirectory))
                                {
                                    result.MessageList.Add(new MessageItem(
                                        "Non è stato possibile cancellare la cartella '{0}' perchè è utilizzato da un'altra applicazione",
                                        -1, MessageType.Error, currentDirectory));
                                    return result;
                                }

                                throw;
                            }

                            // Reached only when every delete succeeded; both lists are rebuilt
                            // because subfolders and files are gone.
                            var folderEntries = new List<FolderEntry>();
                            AddFolderEntries(folderEntries);

                            var fileEntries = new List<ServerFileEntry>();
                            AddFileEntries(fileEntries);

                            result.Data.Add("FolderEntries", new ObservableList<FolderEntry>(folderEntries));
                            result.Data.Add("FileEntries", new ObservableList<ServerFileEntry>(fileEntries));

                        }
                        else
                        {
                            result.MessageList.Add(new MessageItem("Nessuna operazione eseguita sulla cartella '{0}'", -1, MessageType.Error, Entity.SelectedFolder.Name));
                        }
                    }
                    return result;
            }
            // Any action name not matched above is handled by the base engine.
            return base.Action(actionName);

        }

        /// <summary>
        /// Returns the first segment of a relative path, for example "XlsUser\Sub" gives "XlsUser".
        /// A path with no separator comes back whole, and null throws.
        /// </summary>
        private string GetExtensionParentFolder(string path)
        {
            return path.Split(Path.DirectorySeparatorChar)[0];
        }

        /// <summary>
        /// Resolves both arguments to absolute paths, so "." and ".." segments collapse, and throws
        /// "Percorso non valido" unless the target lies strictly below the base folder; on success
        /// it returns the path argument as it was given. An empty base means the current directory.
        /// Example: base "C:\ext" with path "C:\ext\..\secret" resolves to "C:\secret" and throws.
        /// </summary>
        private static string GetPathInside(string baseFolder, string path)
        {
            var root = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops a sibling such as "C:\ext2\x" from matching base
            // "C:\ext". It also means the base folder itself is rejected, since "C:\ext" does not
            // start with "C:\ext\".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            // Compared case-insensitively, matching Windows path semantics.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new Exception("Percorso non valido");
            return path;
        }

        /// <summary>
        /// Adds one message per failed check, so a nameless folder outside Extensions gets two
        /// errors. The return value looks at the whole message list, so errors added earlier to the
        /// same result also make it false.
        /// </summary>
        private bool CanOperateOnFolder(ResultEntity result)
        {
            if (Entity.SelectedFolder == null)
            {
                result.MessageList.Add(new MessageItem("Selezionare una cartella per eseguire un'operazione", -1, MessageType.Error));
            }
            else
            {
                if (String.IsNullOrEmpty(Entity.SelectedFolder.Name))
                {
                    result.MessageList.Add(new MessageItem("Nome file selezionato non valido", -1, MessageType.Error));
                }
                if (!Entity.SelectedFolder.UnderExtensionFolder)
                {
                    result.MessageList.Add(new MessageItem("Nessuna operazione consentita sulla cartella selezionata", -1, MessageType.Error));
                }
            }

            return !result.MessageList.HasErrors;
        }

        /// <summary>
        /// Checks only that a file is selected and named. Whether the operation is allowed on the
        /// file's location is left to each action.
        /// </summary>
        private bool CanOperateOnFile(ResultEntity result)
        {
            if (Entity.SelectedFile == null)
            {
                result.MessageList.Add(new MessageItem("Selezionare un file per eseguire un'operazione", -1, MessageType.Error));
            }
            else if (String.IsNullOrEmpty(Entity.SelectedFile.Name))
            {
                result.MessageList.Add(new MessageItem("Nome file selezionato non valido", -1, MessageType.Error));
            }

            return !result.MessageList.HasErrors;


        }

        /// <summary>
        /// Builds the folder tree in display order: the "ServerFiles" root at level 0 followed by
        /// its subtree, then the "Extensions" root followed by its four fixed level-1 folders, each
        /// followed by its subtree. The four folders are listed even when missing on disk; only
        /// their subtrees depend on Directory.Exists.
        /// </summary>
        private void AddFolderEntries(List<FolderEntry> folders)
        {
            folders.Add(new FolderEntry { Level = 0, RelativePath = "ServerFiles", Name = "ServerFiles", ParentFolder = "" });
            string serverFilesLocation = ConfigurationManager.AppSettings["ServerFilesPath"];
            if (!String.IsNullOrEmpty(serverFilesLocation))
            {
                // Lists the configured folder recursively from level 1, with ServerFiles as the
                // parent of its direct children. Only the exact directory ServerFilesPath\Fix is
                // excluded; the match is case-insensitive on the full path.
                VisitDirectories(1, "ServerFiles", serverFilesLocation, serverFilesLocation, folders, false, new List<string> { Path.Combine(serverFilesLocation, "Fix") });
            }
            folders.Add(new FolderEntry { Level = 0, RelativePath = "Extensions", Name = "Extensions", ParentFolder = "" });
            var extensionFolderPath = ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);
            string rptUserUnderExtensionPath = Path.Combine(extensionFolderPath, "RptUser");
            var rptUserUnderExtensionFolder = new FolderEntry { Level = 1, RelativePath = "RptUser", Name = "RptUser", ParentFolder = "Extensions", UnderExtensionFolder = true };
            folders.Add(rptUserUnderExtensionFolder);
            if (Directory.Exists(rptUserUnderExtensionPath))
            {
                // Root is the extension folder itself, so RelativePath values come out as
                // "RptUser\Sub", matching the paths used by the Extensions actions.
                VisitDirectories(2, "RptUser", extensionFolderPath, rptUserUnderExtensionPath, folders, true);
                // Merges folder names from ServerFilesPath\Rpt into RptUser's direct children. The
                // lookup uses serverFilesLocation even though the ServerFiles scan above was
                // skipped when that setting was empty.
                AddFolderStructure(folders, rptUserUnderExtensionFolder, serverFilesLocation, "Rpt");
            }

            // The variable is reused for each of the remaining fixed folders; each block follows
            // the same pattern as RptUser, without the merge step.
            rptUserUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "XlsUser");
            var xlsUserUnderExtensionFolder = new FolderEntry { Level = 1, RelativePath = "XlsUser", Name = "XlsUser", ParentFolder = "Extensions", UnderExtensionFolder = true };
            folders.Add(xlsUserUnderExtensionFolder);
            if (Directory.Exists(rptUserUnderExtensionPath))
            {
                VisitDirectories(2, "XlsUser", extensionFolderPath, rptUserUnderExtensionPath, folders, true);
            }

            rptUserUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "VBScript");
            var vbScriptUserUnderExtensionFolder = new FolderEntry { Level = 1, RelativePath = "VBScript", Name = "VBScript", ParentFolder = "Extensions", UnderExtensionFolder = true };
            folders.Add(vbScriptUserUnderExtensionFolder);
            if (Directory.Exists(rptUserUnderExtensionPath))
            {
                VisitDirectories(2, "VBScript", extensionFolderPath, rptUserUnderExtensionPath, folders, true);
            }

            rptUserUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "GridLayout");
            var gridLayoutUnderExtensionFolder = new FolderEntry { Level = 1, RelativePath = "GridLayout", Name = "GridLayout", ParentFolder = "Extensions", UnderExtensionFolder = true };
            folders.Add(gridLayoutUnderExtensionFolder);
            if (Directory.Exists(rptUserUnderExtensionPath))
            {
                VisitDirectories(2, "GridLayout", extensionFolderPath, rptUserUnderExtensionPath, folders, true);
            }
        }

        /// <summary>
        /// For each directory under serverFileLocation\serverFileFolder: if rptUsers already has a
        /// direct child with that name (case-insensitive), that entry is moved; otherwise a new
        /// entry is created under rptUsers, one level deeper, whether or not the folder exists
        /// under Extensions. All of them are then appended, sorted by name, to the end of the list.
        /// Example: Rpt holds A and B while RptUser holds B and C; C stays where it was, and A
        /// (new) and B (moved) are appended in that order.
        /// </summary>
        private void AddFolderStructure(List<FolderEntry> folders, FolderEntry rptUsers, string serverFileLocation, string serverFileFolder)
        {
            string serverFilesRptPath = Path.Combine(serverFileLocation, serverFileFolder);
            var rptFolders = new List<FolderEntry>();
            foreach (var dirPath in Directory.EnumerateDirectories(serverFilesRptPath))
            {
                var dirName = Path.GetFileName(dirPath);
                // Only entries whose ParentFolder equals rptUsers.Name count, so deeper folders
                // with the same name are never moved. The subfolders of a moved entry keep their
                // old positions in the list.
                var existingFolder = folders.FirstOrDefault(a => a.Name.ToLower() == dirName.ToLower() && a.ParentFolder == rptUsers.Name);
                if (existingFolder == null)
                {
                    rptFolders.Add(new FolderEntry
                    {
                        Level = rptUsers.Level + 1,
                        Name = dirName,
                        ParentFolder = rptUsers.Name,
                        RelativePath = Path.Combine(rptUsers.Name, dirName),
                        UnderExtensionFolder = rptUsers.UnderExtensionFolder
                    });
                }
                else
                {
                    folders.Remove(existingFolder);
                    rptFolders.Add(existingFolder);
                }
            }

            // Appended at the end, so these come right after whatever the caller added last;
            // AddFolderEntries calls this before the XlsUser entries are added.
            folders.AddRange(rptFolders.OrderBy(a => a.Name));
        }

        /// <summary>
        /// Depth-first, pre-order walk: each directory is added and then its own subdirectories, at
        /// level + 1. RelativePath and ParentFolder are computed relative to root, and directories
        /// directly under root get baseFolder as their parent. Sibling order is whatever
        /// Directory.GetDirectories returns.
        /// </summary>
        private void VisitDirectories(int level, string baseFolder, string root, string parent, List<FolderEntry> files, bool isUnderExtensions, List<string> excludeFolders = null)
        {
            string safeRootFolder = root;
            // One trailing backslash is removed so that Substring(root length) leaves a leading
            // backslash, which TrimStart then drops.
            if (safeRootFolder.EndsWith(@"\"))
            {
                safeRootFolder = safeRootFolder.Substring(0, safeRootFolder.Length - 1);
            }

            var dirs = Directory.GetDirectories(parent).ToList();
            // An equi-join on lower-cased full paths keeps only the directories listed in
            // excludeFolders; they are removed before recursion, so their subtrees are skipped
            // too.
            var toBeRemoved = dirs.Join(excludeFolders ?? new List<string>(), a => a.ToLower(), b => b.ToLower(), (a, b) => a).ToList();
            foreach (var dir in toBeRemoved)
            {
                dirs.Remove(dir);
            }

            dirs.ForEach(a =>
            {
                // Example: root "C:\ext" and directory "C:\ext\RptUser\Sub\Deep" give RelativePath
                // "RptUser\Sub\Deep" and ParentFolder "RptUser\Sub". For a child of root itself
                // the parent equals root, so baseFolder is used.
                var upFolderPath = Directory.GetParent(a).FullName;
                files.Add(new FolderEntry
                {
                    Level = level,
                    RelativePath = a.Substring(safeRootFolder.Length).TrimStart('\\'),
                    Name = Path.GetFileName(a),
                    ParentFolder = upFolderPath.ToLower() == safeRootFolder.ToLower() ? baseFolder : upFolderPath.Substring(safeRootFolder.Length).TrimStart('\\'),
                    UnderExtensionFolder = isUnderExtensions
                });

                // The same root and exclusions are passed down, so relative paths stay relative to
                // the top of the walk at every depth.
                VisitDirectories(level + 1, baseFolder, root, a, files, isUnderExtensions, excludeFolders);
            });
        }

        /// <summary>
        /// Collects files from ServerFilesPath and from each of the four extension folders that
        /// exists. The extension folders are scanned only when ServerFilesPath is configured. Each
        /// ParentFolder is set to match the RelativePath of a FolderEntry built by
        /// AddFolderEntries, so the client can place each file under its folder.
        /// </summary>
        private void AddFileEntries(List<ServerFileEntry> files)
        {
            string serverFilesLocation = ConfigurationManager.AppSettings["ServerFilesPath"];
            if (!String.IsNullOrEmpty(serverFilesLocation))
            {
                // Called with a list holding "Fix". FullPath stays relative to ServerFilesPath,
                // which is what the GetFile action combines with that setting.
                SetupHelper.GetFileEntries(serverFilesLocation, new List<string> { "Fix" }, new List<string>()).ForEach(a =>
                {
                    FileInfo fileInfo = new FileInfo(Path.Combine(serverFilesLocation, a.RelativeFileName));
                    var parentFolder = global::System.IO.Path.GetDirectoryName(a.RelativeFileName);
                    // Files directly in ServerFilesPath have no directory part, so they hang under
                    // the "ServerFiles" root entry.
                    if (String.IsNullOrEmpty(parentFolder))
                        parentFolder = "ServerFiles";
                    files.Add(new ServerFileEntry
                    {
                        Name = a.Name,
                        FullPath = a.RelativeFileName,
                        Size = GetSizeDescription(fileInfo.Length),
                        Type = GetTypeDescription(fileInfo.FullName),
                        ParentFolder = parentFolder
                    });
                });

                string rptUserUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "RptUser");
                if (Directory.Exists(rptUserUnderExtensionPath))
                {
                    SetupHelper.GetFileEntries(rptUserUnderExtensionPath).ForEach(a =>
                    {
                        FileInfo fileInfo = new FileInfo(Path.Combine(rptUserUnderExtensionPath, a.RelativeFileName));
                        // Example: RelativeFileName "Sub\a.rpt" gives "RptUser\Sub"; a top-level
                        // "a.rpt" has directory "", and Combine gives "RptUser". FullPath stays
                        // relative to RptUser, which is why GetFile and DeleteFile put the top
                        // folder back from ParentFolder.
                        var parentFolder = global::System.IO.Path.Combine("RptUser", global::System.IO.Path.GetDirectoryName(a.RelativeFileName));

                        if (String.IsNullOrEmpty(parentFolder))
                            parentFolder = "RptUser";

                        files.Add(new ServerFileEntry
                        {
                            Name = a.Name,
                            FullPath = a.RelativeFileName,
                            Size = GetSizeDescription(fileInfo.Length),
                            Type = GetTypeDescription(fileInfo.FullName),
                            ParentFolder = parentFolder,
                            UnderExtensionFolder = true
                        });
                    });

                    
                }

                string xlsUserUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "XlsUser");
                if (Directory.Exists(xlsUserUnderExtensionPath))
                {
                    SetupHelper.GetFileEntries(xlsUserUnderExtensionPath).ForEach(a =>
                    {
                        FileInfo fileInfo = new FileInfo(Path.Combine(xlsUserUnderExtensionPath, a.RelativeFileName));
                        // Same scheme as RptUser: the parent is prefixed with "XlsUser" and
                        // FullPath stays relative to the XlsUser folder.
                        var parentFolder = global::System.IO.Path.Combine("XlsUser", global::System.IO.Path.GetDirectoryName(a.RelativeFileName));

                        if (String.IsNullOrEmpty(parentFolder))
                            parentFolder = "XlsUser";

                        files.Add(new ServerFileEntry
                        {
                            Name = a.Name,
                            FullPath = a.RelativeFileName,
                            Size = GetSizeDescription(fileInfo.Length),
                            Type = GetTypeDescription(fileInfo.FullName),
                            ParentFolder = parentFolder,
                            UnderExtensionFolder = true
                        });
                    });


                }

                
                
                string vbScriptUserUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "VBScript");
                if (Directory.Exists(vbScriptUserUnderExtensionPath))
                {
                    SetupHelper.GetFileEntries(vbScriptUserUnderExtensionPath).ForEach(a =>
                    {
                        FileInfo fileInfo = new FileInfo(Path.Combine(vbScriptUserUnderExtensionPath, a.RelativeFileName));
                        // Same scheme with the "VBScript" prefix.
                        var parentFolder = global::System.IO.Path.Combine("VBScript", global::System.IO.Path.GetDirectoryName(a.RelativeFileName));

                        if (String.IsNullOrEmpty(parentFolder))
                            parentFolder = "VBScript";

                        files.Add(new ServerFileEntry
                        {
                            Name = a.Name,
                            FullPath = a.RelativeFileName,
                            Size = GetSizeDescription(fileInfo.Length),
                            Type = GetTypeDescription(fileInfo.FullName),
                            ParentFolder = parentFolder,
                            UnderExtensionFolder = true
                        });
                    });

                }

                string gridLayoutUnderExtensionPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "GridLayout");
                if (Directory.Exists(gridLayoutUnderExtensionPath))
                {
                    SetupHelper.GetFileEntries(gridLayoutUnderExtensionPath).ForEach(a =>
                    {
                        FileInfo fileInfo = new FileInfo(Path.Combine(gridLayoutUnderExtensionPath, a.RelativeFileName));
                        // Same scheme with the "GridLayout" prefix.
                        var parentFolder = global::System.IO.Path.Combine("GridLayout", global::System.IO.Path.GetDirectoryName(a.RelativeFileName));

                        if (String.IsNullOrEmpty(parentFolder))
                            parentFolder = "GridLayout";

                        files.Add(new ServerFileEntry
                        {
                            Name = a.Name,
                            FullPath = a.RelativeFileName,
                            Size = GetSizeDescription(fileInfo.Length),
                            Type = GetTypeDescription(fileInfo.FullName),
                            ParentFolder = parentFolder,
                            UnderExtensionFolder = true
                        });
                    });

                }
            }
        }

        /// <summary>
        /// Maps a few known extensions, matched case-insensitively, to fixed labels. Any other
        /// extension is shown as "File" plus the extension in upper case, so "x.pdf" gives the
        /// label with ".PDF", and a file with no extension gets an empty one.
        /// </summary>
        private string GetTypeDescription(string file)
        {
            string extension = global::System.IO.Path.GetExtension(file);
            switch (extension.ToLower())
            {
                case ".txt":
                    return new TextItem("File di testo", -1).Text;
                case ".log":
                    return new TextItem("File di log", -1).Text;
                case ".rpt":
                    return new TextItem("Report", -1).Text;
                case ".xsd":
                    return new TextItem("Schema importazione XML", -1).Text;
            }
            return new TextItem("File {0}", -1, extension.ToUpper()).Text;
        }

        /// <summary>
        /// Anything under 1024 bytes, zero included, is shown as "1 KB". Up to 1 MB the size is
        /// shown in KB with two decimals, for example 1536 bytes gives "1.50 KB". Larger sizes are
        /// shown in MB, for example 5,767,168 bytes gives "5.50 MB". The decimal separator follows
        /// the current culture.
        /// </summary>
        private string GetSizeDescription(long length)
        {
            int kb = 1024;
            if (length < kb)
            {
                return "1 KB";
            }

            if (length < kb * 1024)
            {
                return String.Format("{0:0.00} KB", Math.Round(Convert.ToDecimal(length) / kb, 2));
            }

            return String.Format("{0:0.00} MB", Math.Round(Convert.ToDecimal(length) / (kb * 1024), 2));
        }
    }
}
