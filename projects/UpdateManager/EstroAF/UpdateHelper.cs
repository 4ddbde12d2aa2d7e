/*
 * Runs the steps of an in-place update of the installed product and the steps that roll it back.
 * Every step works on one shared UpdateEntity, which carries the directories, the file lists, the
 * database settings and the progress fields (Message, Percentage, TotalParts,
 * PercentageIndeterminate) that the step updates as it goes. BackupFiles replaces the entity's
 * file lists with the compared lists that CopyFiles and Rollback later walk, so it must run before
 * either of them. UpdateAppConfig sets AppConfigNotUpdated, and UpdateVersion reads that flag.
 * SaveBackupFiles moves the backup out of ArchiveDir, which CleanUp deletes. The rollback of a fix
 * turns a saved backup folder into a new ArchiveDir, then replays the saved database scripts
 * through a non-public script runner called by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.Engines;
using Pellarex.EstroAF.Core;
using UpdateManager.Model;

namespace Pellarex.EstroAF
{
    public static class UpdateHelper
    {
        #region BackupFiles

        /// <summary>
        /// Compares the fix's file lists with what is installed and copies each installed file the
        /// fix will change into ArchiveDir\Backup\Files, using subfolders Sql, Extensions, inetpub
        /// and inetpub\bin that mirror the targets. It then replaces ApplicationFiles,
        /// ExtensionFiles and AppServerFiles with the compared lists minus their Deleted entries.
        /// SqlFiles and AppServerBinFiles are kept as given and are backed up only when an old copy
        /// exists.
        /// </summary>
        public static void BackupFiles(UpdateEntity entity, ILogHelper log)
        {
            log.Write("BACKUP", LogLevel.SectionTitle);

            entity.Message = "Recupero elenco file...";
            entity.PercentageIndeterminate = true;
            // TotalParts 100 with Percentage 1 only seeds the progress bar while the comparisons
            // below run in indeterminate mode; the real total is set once the lists are known.
            entity.TotalParts = 100;
            entity.Percentage = 1;

            // Directory contenitore di tutti i file di backup
            // archive\Backup\Files
            string backupFolder = Path.Combine(entity.ArchiveDir, "Backup", "Files");
            log.Write(string.Format("Directory destinazione {0}", backupFolder));
            // CreateDirectory also creates ArchiveDir\Backup when it is missing, and does nothing
            // if the folder already exists.
            Directory.CreateDirectory(backupFolder);

            // ServerFiles\Fix\Sql
            string elaborationSqlDir = Path.Combine(entity.ServerFilesDir, "Fix", "Sql");

            // On the installed side, Extensions, inetpub, Sql, ServerFiles\Log and ServerFiles\Fix
            // under the installation folder are excluded. Extension and AppServer files are
            // compared against their own directories below. Entries the comparison marks Deleted
            // are dropped, so they are neither backed up nor copied later.
            var applicationFilesToBeReplaced = (from a in SetupHelper.CompareFiles(entity.ApplicationFiles, SetupHelper.GetFileEntries(entity.InstallationDir, new List<string> { Path.Combine(entity.InstallationDir, "Extensions"), Path.Combine(entity.InstallationDir, "inetpub"), Path.Combine(entity.InstallationDir, "Sql"), Path.Combine(entity.InstallationDir, "ServerFiles", "Log"), Path.Combine(entity.InstallationDir, "ServerFiles", "Fix") }, new List<string>()))
                                                where a.State != FileEntryState.Deleted
                                                select a).ToList();

            // The same comparison for ExtensionDir, with no exclusion list passed; the next
            // statement does the same for AppServerDir.
            var extensionFilesToBeReplaced = (from a in SetupHelper.CompareFiles(entity.ExtensionFiles, SetupHelper.GetFileEntries(entity.ExtensionDir))
                                              where a.State != FileEntryState.Deleted
                                              select a).ToList();

            var appServerFilesToBeReplaced = (from a in SetupHelper.CompareFiles(entity.AppServerFiles, SetupHelper.GetFileEntries(entity.AppServerDir))
                                              where a.State != FileEntryState.Deleted
                                              select a).ToList();

            entity.Message = "Backup dei file da sostituire...";
            entity.PercentageIndeterminate = false;
            // Counts one progress step per file actually handled: only the Modified entries of the
            // three compared lists, but every SQL file and every bin file. Example: 3 modified
            // application files, 2 SQL files, 0 extensions, 1 modified AppServer file and 4 bin
            // files give TotalParts 10.
            entity.TotalParts = applicationFilesToBeReplaced.Where(a => a.State == FileEntryState.Modified).Count() + entity.SqlFiles.Count + extensionFilesToBeReplaced.Where(a => a.State == FileEntryState.Modified).Count()
                            + appServerFilesToBeReplaced.Where(a => a.State == FileEntryState.Modified).Count() + entity.AppServerBinFiles.Count;
            entity.Percentage = 1;

            string fileToBackup = null;

            // Application files
            log.Write("File applicativi:", LogLevel.Info);
            foreach (FileEntry file in applicationFilesToBeReplaced.Where(a => a.State == FileEntryState.Modified))
            {
                log.Write(file.Name, LogLevel.Detail);
                // Application files keep their relative path directly under the backup root, which
                // is the path Rollback reads them back from.
                fileToBackup = Path.Combine(backupFolder, file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToBackup), FolderCreateEnum.CreateTree);
                SetupHelper.FileCopy(Path.Combine(entity.InstallationDir, file.RelativeFileName), fileToBackup, true);

                entity.Percentage += 1;
            }
            // From here on, ApplicationFiles holds the compared entries in every state except
            // Deleted, not the list the fix supplied.
            entity.ApplicationFiles = applicationFilesToBeReplaced;

            // Sql
            log.Write("File Sql:", LogLevel.Info);
            foreach (FileEntry file in entity.SqlFiles)
            {
                log.Write(file.Name, LogLevel.Detail);
                // SQL backups are taken from the current ServerFiles\Fix\Sql copy, not from the
                // installation folder. A script that is new in the fix has no old copy and is
                // skipped; Rollback later logs such a file as missing from the backup.
                fileToBackup = Path.Combine(backupFolder, "Sql", file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToBackup), FolderCreateEnum.CreateTree);
                string oldFile = Path.Combine(elaborationSqlDir, file.RelativeFileName);
                if (File.Exists(oldFile))
                {
                    SetupHelper.FileCopy(oldFile, fileToBackup, true);
                }
                entity.Percentage += 1;
            }

            // Extensions
            log.Write("Estensioni:", LogLevel.Info);
            foreach (FileEntry file in extensionFilesToBeReplaced.Where(a => a.State == FileEntryState.Modified))
            {
                log.Write(file.Name, LogLevel.Detail);
                // Extensions go into their own backup subfolder, so a relative path that also
                // exists among the application files does not overwrite that file's backup.
                fileToBackup = Path.Combine(backupFolder, "Extensions", file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToBackup), FolderCreateEnum.CreateTree);
                SetupHelper.FileCopy(Path.Combine(entity.ExtensionDir, file.RelativeFileName), fileToBackup, true);

                entity.Percentage += 1;
            }
            entity.ExtensionFiles = extensionFilesToBeReplaced;

            // AppServer
            log.Write("File di AppServer:", LogLevel.Info);
            foreach (FileEntry file in appServerFilesToBeReplaced.Where(a => a.State == FileEntryState.Modified))
            {
                log.Write(file.Name, LogLevel.Detail);
                // AppServer files are stored under inetpub in the backup, and Rollback restores
                // them from the same subpath.
                fileToBackup = Path.Combine(backupFolder, "inetpub", file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToBackup), FolderCreateEnum.CreateTree);

                SetupHelper.FileCopy(Path.Combine(entity.AppServerDir, file.RelativeFileName), fileToBackup, true);

                entity.Percentage += 1;
            }
            entity.AppServerFiles = appServerFilesToBeReplaced;

            // AppServer\bin
            log.Write("File di AppServer\\bin:", LogLevel.Info);
            foreach (FileEntry file in entity.AppServerBinFiles)
            {
                log.Write(file.Name, LogLevel.Detail);
                // Bin files are stored flat by Name, which matches the flat AppServerDir\bin
                // target that CopyFiles and Rollback use.
                fileToBackup = Path.Combine(backupFolder, "inetpub", "bin", file.Name);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToBackup), FolderCreateEnum.CreateTree);
                string oldFile = Path.Combine(entity.AppServerDir, "bin", file.Name);
                if (File.Exists(oldFile))
                {
                    SetupHelper.FileCopy(oldFile, fileToBackup, true);
                }
                entity.Percentage += 1;
            }

            // Pins progress to the end. Percentage started at 1, so after N files it would
            // otherwise stand at N+1.
            entity.Percentage = entity.TotalParts;
        }
        #endregion

        #region Services

        /// <summary>
        /// Requests an IIS stop and then a stop of the EstroAFAgent service. Nothing here catches
        /// exceptions, so a failure from either call reaches the caller, and the agent is not
        /// stopped if the IIS call throws.
        /// </summary>
        public static void StopServices(UpdateEntity entity, ILogHelper log)
        {
            log.Write("STOP SERVIZI", LogLevel.SectionTitle);
            entity.Message = "Stop dei servizi...";
            entity.PercentageIndeterminate = true;

            SetupHelper.IISStop();

            log.Write("IIS richiesto stop", LogLevel.Detail);

            SetupHelper.StopService("EstroAFAgent");

            log.Write("EstroAFAgent richiesto stop", LogLevel.Detail);
        }

        /// <summary>
        /// Restarts IIS, EstroAFAgent and the WAS and Net.Tcp services, with a different failure
        /// rule for each block. An IIS failure is recorded in IISRestartFailed and swallowed. An
        /// agent failure propagates and skips the last block. Any failure in the last block
        /// silently ends that block.
        /// </summary>
        public static void StartServices(UpdateEntity entity, ILogHelper log)
        {
            log.Write("START SERVIZI", LogLevel.SectionTitle);
            entity.Message = "Riavvio dei servizi...";
            entity.PercentageIndeterminate = true;

            #region IIS
            try
            {
                log.Write("IIS: richiesto avvio", LogLevel.Detail);

                SetupHelper.IISStart();
                
                log.Write("IIS: avvio completato", LogLevel.Detail);
            }
            catch (Exception ex)
            {
                entity.IISRestartFailed = true;

                // IISRestartFailed is set for every IIS failure, but a warning is logged only when
                // the message contains this exact code text; other IIS errors leave no log line.
                if (ex.Message.ToLower().Contains("(code: 1062)"))
                {
                    log.Write(string.Format("Non è stato possibile riavviare IIS: {0}", ExceptionHelper.ToString(ex)), LogLevel.Warning);
                }
            }
            #endregion

            #region EstroAFAgent
            log.Write("EstroAFAgent: richiesto avvio", LogLevel.Detail);

            // This call sits outside any try, so an exception here leaves the WAS and Net.Tcp
            // block unexecuted.
            SetupHelper.StartService("EstroAFAgent");

            log.Write("EstroAFAgent: avvio completato", LogLevel.Detail);
            #endregion

            #region NetTcpPortSharing, NetTcpActivator e WAS
            // The start-up types are set before the services are started. All steps share one try,
            // so the first failing call skips every later one: if WAS fails to start, neither
            // NetTcpPortSharing nor NetTcpActivator is started, and nothing is logged.
            try
            {
                SetupHelper.SetServiceStartUpAutomatic("WAS");

                log.Write("WAS impostato su Automatic", LogLevel.Detail);

                SetupHelper.SetServiceStartUpAutomaticDelayed("NetTcpActivator");

                log.Write("NetTcpActivator impostato su Automatic Delayed", LogLevel.Detail);

                log.Write("WAS: richiesto avvio", LogLevel.Detail);

                SetupHelper.StartService("WAS");

                log.Write("WAS: avvio completato", LogLevel.Detail);

                log.Write("NetTcpPortSharing: richiesto avvio", LogLevel.Detail);

                SetupHelper.StartService("NetTcpPortSharing");

                log.Write("NetTcpPortSharing: avvio completato", LogLevel.Detail);

                log.Write("NetTcpActivator: richiesto avvio", LogLevel.Detail);

                SetupHelper.StartService("NetTcpActivator");

                log.Write("NetTcpActivator: avvio completato", LogLevel.Detail);
            }
            catch (Exception)
            {
            }
            #endregion
        }
        #endregion

        #region Copy dei file

        /// <summary>
        /// Copies every entry of the five file lists from ArchiveDir to its target, with TotalParts
        /// equal to their combined count. The source layout uses the Sql, Extensions and inetpub
        /// subfolders of ArchiveDir, while application and bin files are read from ArchiveDir by
        /// RelativeFileName. An AppServer web.config in the archive is merged with the installed
        /// one before it is copied.
        /// </summary>
        public static void CopyFiles(UpdateEntity entity, ILogHelper log)
        {
            log.Write("COPIA DEI FILE", LogLevel.SectionTitle);
            entity.Message = "Copia nuovi file...";
            entity.PercentageIndeterminate = false;
            entity.TotalParts = entity.ApplicationFiles.Count + entity.SqlFiles.Count + entity.ExtensionFiles.Count + entity.AppServerFiles.Count + entity.AppServerBinFiles.Count;
            entity.Percentage = 1;

            // Application files
            log.Write("Copia file applicativi");
            string fileToRestore = null;
            FileEntry elauncher = null;
            foreach (FileEntry file in entity.ApplicationFiles)
            {
                // Percentage is bumped before each file, skipped ones included, so skipped files
                // still count toward TotalParts.
                entity.Percentage += 1;
                // updatemanager.exe and versione.txt are never copied here (the comparison is
                // case-insensitive through ToLower); versione.txt is written later by
                // UpdateVersion.
                if (file.Name.ToLower() != "updatemanager.exe" && file.Name.ToLower() != "versione.txt")
                {
                    log.Write(file.Name, LogLevel.Detail);
                    fileToRestore = Path.Combine(entity.InstallationDir, file.RelativeFileName);
                    SetupHelper.FolderCreate(Path.GetDirectoryName(fileToRestore), FolderCreateEnum.CreateTree);
                    // The folder tree is created first, so files in subfolders that are new in the
                    // fix can be written over the installation.
                    SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, file.RelativeFileName), fileToRestore, true);
                }
            }

            // Sql
            log.Write("Copia file Sql");
            foreach (FileEntry file in entity.SqlFiles)
            {
                entity.Percentage += 1;
                log.Write(file.Name, LogLevel.Detail);
                // SQL files are refreshed in ServerFiles\Fix\Sql, the folder BackupFiles saved the
                // old copies from.
                fileToRestore = Path.Combine(entity.ServerFilesDir, "Fix", "Sql", file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToRestore), FolderCreateEnum.CreateTree);
                SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, "Sql", file.RelativeFileName), fileToRestore, true);
            }

            // Extensions
            log.Write("Copia file Extensions");
            foreach (FileEntry file in entity.ExtensionFiles)
            {
                entity.Percentage += 1;
                log.Write(file.Name, LogLevel.Detail);
                fileToRestore = Path.Combine(entity.ExtensionDir, file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToRestore), FolderCreateEnum.CreateTree);
                SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, "Extensions", file.RelativeFileName), fileToRestore, true);
            }

            // AppServer
            log.Write("Copia file AppServer (escluso 'bin')");
            foreach (FileEntry file in entity.AppServerFiles)
            {
                entity.Percentage += 1;
                log.Write(file.Name, LogLevel.Detail);
                // The archive's web.config is rewritten before the copy below, so the merged file
                // is what lands in AppServerDir. The test is on Name, so a web.config in any
                // AppServer subfolder goes through the same merge.
                if (file.Name.ToLower() == "web.config")
                {
                    UpdateWebConfigOnArchive(entity, file, log);
                }
                fileToRestore = Path.Combine(entity.AppServerDir, file.RelativeFileName);
                SetupHelper.FolderCreate(Path.GetDirectoryName(fileToRestore), FolderCreateEnum.CreateTree);
                SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, "inetpub", file.RelativeFileName), fileToRestore, true);
            }

            log.Write("Copia file AppServer\\bin");
            foreach (FileEntry file in entity.AppServerBinFiles)
            {
                entity.Percentage += 1;
                log.Write(file.Name, LogLevel.Detail);
                // Bin entries are read from ArchiveDir by RelativeFileName but written flat into
                // AppServerDir\bin by Name.
                SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, file.RelativeFileName),
                    Path.Combine(entity.AppServerDir, "bin", file.Name), true);
            }

            // When the fix carries elauncher.exe, a second copy also goes to AppServerDir\Setup;
            // Rollback mirrors this.
            elauncher = entity.ApplicationFiles.FirstOrDefault(a => a.Name.ToLower() == "elauncher.exe");
            if (elauncher != null)
            {
                SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, elauncher.RelativeFileName),
                    Path.Combine(entity.AppServerDir, "Setup", elauncher.Name), true);
            }
            
            // Completamento della copia
            entity.Percentage = entity.TotalParts;
        }
        #endregion

        #region Rimozione file obsoleti

        /// <summary>
        /// Deletes the inetpub and SQL folders and two leftover files from the installation folder
        /// when they are present. Each item is checked first, so running this again on a folder
        /// already cleaned only skips.
        /// </summary>
        public static void RemoveObsoleteFiles(UpdateEntity entity, ILogHelper log)
        {
            log.Write("RIMOZIONE FILE OBSOLETI", LogLevel.SectionTitle);
            entity.Message = "Rimozione file obsoleti...";
            entity.PercentageIndeterminate = true;

            string oldDir = Path.Combine(entity.InstallationDir, "inetpub");
            if (Directory.Exists(oldDir))
            {
                SetupHelper.FolderDelete(oldDir);
                log.Write("Rimossa cartella 'inetpub' da directory di installazione");
            }

            oldDir = Path.Combine(entity.InstallationDir, "SQL");
            if (Directory.Exists(oldDir))
            {
                SetupHelper.FolderDelete(oldDir);
                log.Write("Rimossa cartella 'SQL' da directory di installazione");
            }

            string oldFile = Path.Combine(entity.InstallationDir, "System.Net.Http.Formatting.dll");
            if (File.Exists(oldFile))
            {
                SetupHelper.FileDelete(oldFile);
                log.Write("Rimosso file 'System.Net.Http.Formatting.dll' da directory di installazione");
            }

            oldFile = Path.Combine(entity.InstallationDir, "Dll.zip");
            if (File.Exists(oldFile))
            {
                SetupHelper.FileDelete(oldFile);
                log.Write("Rimosso file 'Dll.zip' da directory di installazione");
            }
        }

        #endregion
        
        #region Clear UserSessions
        /// <summary>
        /// Ends every user session through CoreEngine with the given reason text. On failure it
        /// logs and rethrows the original exception; in every case it clears the indeterminate
        /// flag.
        /// </summary>
        public static void ClearUserSession(UpdateEntity entity, ILogHelper log)
        {
            try
            {
                entity.PercentageIndeterminate = true;
                entity.Message = "Pulizia delle sessioni utente in corso";

                Core.CoreEngine eng = new Core.CoreEngine();
                eng.ClearAllUserSession("Sessione terminata per installazione fix");
            }
            catch (Exception)
            {
                log.Write("Pulizia delle sessioni utente fallita", LogLevel.Error);
                throw;
            }
            finally
            {
                entity.PercentageIndeterminate = false;
            }
        }
        #endregion

        #region Clear XmlDeployment
        /// <summary>
        /// Runs XmlDeploymentDAL.Clean on the AppConfig database inside one transaction, so a
        /// failure rolls the whole clean back before the exception is rethrown. The connection is
        /// closed in finally only when it reports as open.
        /// </summary>
        public static void ClearXmlDeployment(UpdateEntity entity, ILogHelper log)
        {
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, entity.AppConfigDBInfo.Server, entity.AppConfigDBInfo.DatabaseName,
                                               entity.AppConfigDBInfo.User, entity.AppConfigDBInfo.Password, entity.AppConfigDBInfo.CommandTimeOut);
            try
            {
                entity.PercentageIndeterminate = true;
                entity.Message = "Pulizia tabella XmlDeployment, attendere";

                db.Open();
                db.BeginTransaction();

                Core.XmlDeploymentDAL.Clean(db);

                db.CommitTransaction();
            }
            catch (Exception)
            {
                // The check covers a failure in Open or BeginTransaction, where there is no
                // transaction to roll back.
                if (db.IsTranctionActive)
                    db.RollbackTransaction();

                log.Write("Pulizia tabella XmlDeployment fallita", LogLevel.Error);
                throw;
            }
            finally
            {
                if (db.IsConnectionOpened)
                    db.Close();

                entity.PercentageIndeterminate = false;
            }
        }
        #endregion

        #region UpdateWebConfigOnArchive

        /// <summary>
        /// Rewrites the archive's web.config in place so that it keeps the installed configuration.
        /// The installed appSettings and AppConfig connection string are applied to the fix file
        /// first. That file is then re-read as text with the tenant and HTTPS markers removed, and
        /// its authentication section is chosen to match the installed one. Finally the debug
        /// attribute is removed, services, endpoints and URL rewrite rules are carried over, and
        /// the file is saved. The order matters: the text parsed for authentication is read after
        /// UpdateConfig has been applied to the file.
        /// </summary>
        private static void UpdateWebConfigOnArchive(UpdateEntity entity, FileEntry file, ILogHelper log)
        {
            try
            {
                log.Write("Aggiornamento web.config");

                // File di web.config temporaneo estratto dalla Fix
                string webConfigInArchive = Path.Combine(entity.ArchiveDir, "inetpub", file.RelativeFileName);

                // Web.Config attuale
                string webConfig = Path.Combine(entity.AppServerDir, file.RelativeFileName);

                // Holds the installed web.config loaded from AppServerDir; the later steps read it
                // as the current configuration.
                XDocument updatedFixWebConfigDocument = UpdateAppSettingsAndConnectionString(webConfigInArchive, webConfig, log);
                string updatedFixFileContent = File.ReadAllText(webConfigInArchive);
                updatedFixFileContent = RemoveTenantMarkers(updatedFixFileContent);
                XDocument newConfig = UpdateAuthenticationSection(updatedFixWebConfigDocument, updatedFixFileContent, log);

                // Elimino il debug=true
                var rootElement = newConfig.XPathSelectElements("configuration/system.web/compilation");
                // XPathSelectElements returns a sequence, not null, and
                // Attributes("debug").Remove() drops the debug attribute from every matching
                // compilation element; with no match it removes nothing.
                if (rootElement != null && rootElement.Attributes("debug") != null)
                    rootElement.Attributes("debug").Remove();

                UpdateServicesAndEndpoint(updatedFixWebConfigDocument, newConfig);
                PreserveUrlRewrite(updatedFixWebConfigDocument, newConfig);

                // Salvo i cambiamenti sul file
                newConfig.Save(webConfigInArchive, SaveOptions.None);
            }
            catch (Exception)
            {
                log.Write("Aggiornamento web.config fallito", LogLevel.Error);
                throw;
            }
            finally
            {
                // Runs on both success and failure. The inetpub folder under the installation
                // directory is deleted here; if that delete fails, its exception is rethrown and
                // replaces any exception from the merge.
                string backupfolder = Path.Combine(entity.InstallationDir, "inetpub");
                try
                {
                    if (Directory.Exists(backupfolder))
                        SetupHelper.FolderDelete(backupfolder);
                }
                catch (Exception)
                {
                    log.Write("Cancellazione copia della inetpub della dir di installazione fallita.", LogLevel.Error);

                    throw;
                }
            }
        }


        /// <summary>
        /// Preserva la configurazione dell'UrlRewrite
        /// </summary>
        /// <param name="xmlCurrent">File di configurazione attuale</param>
        /// <param name="newXml">File di configurazione aggiornato</param>
        private static void PreserveUrlRewrite(XDocument xmlCurrent, XDocument newXml)
        {
            // Every rewrite element of the installed config is appended to system.webServer in the
            // new config, so a rewrite element the fix already had stays and the result can hold
            // both. Add copies an element that already has a parent, so the installed document is
            // left unchanged.
            var currentUrlRewrite = xmlCurrent.XPathSelectElements("/configuration/system.webServer/rewrite");
            XElement newUrlRewrite = newXml.XPathSelectElement("/configuration/system.webServer");
            if (newUrlRewrite != null)
            {
                foreach (var item in currentUrlRewrite)
                {
                    newUrlRewrite.Add(item);
                }
            }
        }

        /// <summary>
        /// Trims the endpoints in the fix's WCF service list down to those already present in the
        /// installed config, keyed by the pair of address and binding. Services found in both files
        /// are matched by lowercased name and compared endpoint by endpoint. Services found only in
        /// the fix are compared against the endpoints of the first installed service. Unmatched
        /// endpoints are removed, but services themselves are never removed. Example: installed
        /// service A has endpoint ("", basicHttpBinding), and fix service A has that one plus
        /// ("tcp", netTcpBinding); the tcp endpoint is dropped.
        /// </summary>
        private static void UpdateServicesAndEndpoint(XDocument xmlCurrent, XDocument newXml)
        {
            var currentServices = xmlCurrent.XPathSelectElements(@"configuration/system.serviceModel/services/service");
            var newServices = newXml.XPathSelectElements(@"configuration/system.serviceModel/services/service");
            // Join pairs each installed service with the fix service of the same lowercased name.
            // The installed endpoints are turned into a list once, so the lookup below does not
            // re-query them.
            foreach (var pair in currentServices.Join(newServices, r => r.GetAttributeValue<string>("name").ToLower(), r => r.GetAttributeValue<string>("name").ToLower(), (o, n) => new { NewConfig = n, ExistingEndpointList = o.Elements("endpoint").ToList() }))
            {
                // ToList is needed because Remove detaches elements while they are being
                // enumerated; iterating Elements() directly while removing would stop after the
                // first removal.
                var allEndpointsMarkedNew = pair.NewConfig.Elements("endpoint").ToList();
                foreach (var endpointElementToRemove in allEndpointsMarkedNew)
                {
                    string address = endpointElementToRemove.GetAttributeValue<string>("address");
                    string binding = endpointElementToRemove.GetAttributeValue<string>("binding");
                    XElement existingElementWithSameEndpointDefinition = pair.ExistingEndpointList.FirstOrDefault(r => r.GetAttributeValue<string>("address") == address && r.GetAttributeValue<string>("binding") == binding);

                    if (existingElementWithSameEndpointDefinition == null)
                        endpointElementToRemove.Remove();
                }
            }

            // First throws InvalidOperationException when the installed config has no service
            // element, so at least one installed service is required.
            var exisingServiceModel = currentServices.First();
            var allCurrentlyAvailableEndpoints = exisingServiceModel.Elements("endpoint");

            var currentConfigAllServices = currentServices.Select(r => r.GetAttributeValue<string>("name")).ToList();

            // Selects the fix services whose exact name (compared case-sensitively here, unlike
            // the join) is absent from the installed config.
            var toBeRemovedServices = newServices.Where(r => !currentConfigAllServices.Contains(r.GetAttributeValue<string>("name")));
            foreach (var serviceToBeRemoved in toBeRemovedServices)
            {
                var allEndpointsMarkedNew = serviceToBeRemoved.Elements("endpoint").ToList();
                foreach (var endpointElementToRemove in allEndpointsMarkedNew)
                {
                    string address = endpointElementToRemove.GetAttributeValue<string>("address");
                    string binding = endpointElementToRemove.GetAttributeValue<string>("binding");
                    // Matches for these services are looked up only among the first installed
                    // service's endpoints.
                    XElement existingElementWithSameEndpointDefinition = allCurrentlyAvailableEndpoints.FirstOrDefault(r => r.GetAttributeValue<string>("address") == address && r.GetAttributeValue<string>("binding") == binding);

                    if (existingElementWithSameEndpointDefinition == null)
                        endpointElementToRemove.Remove();
                }
            }
        }


        /// <summary>
        /// Aggiorna la sezione di autenticazione
        /// </summary>
        /// <param name="xmlCurrent">Xml current</param>
        /// <param name="updatedFixFileContent">file originale della fix</param>
        /// <param name="log">Log</param>
        /// <returns>Nuova sezione</returns>
        private static XDocument UpdateAuthenticationSection(XDocument xmlCurrent, string updatedFixFileContent, ILogHelper log)
        {
            // Parses the fix text after the markers have been removed, so the sections that sat
            // between them are now real elements that the XPath below can find.
            XDocument newXml = XDocument.Parse(updatedFixFileContent);

            var existingAuthenticationElement = xmlCurrent.XPathSelectElement("configuration/system.web/authentication");
            if (existingAuthenticationElement == null)
            {
                log.Write("In web.config non è presente la sezione <authentication>", LogLevel.Error);
                throw new Exception("Struttura web.config di AppServer non valida");
            }

            // Any mode other than the exact string "None" counts as login enabled; in that case
            // the fix's mode='None' element is dropped, and the fix's other authentication element
            // is kept.
            if (existingAuthenticationElement.Attribute("mode").Value != "None")
            {
                log.Write("Authenticazione attiva");
                //Se stiamo installando il prodotto con la login attivata
                //allora mantengo la configurazione attuale e cancello il nodo <authentication none>
                var noneAuthenticationElement = newXml.XPathSelectElement("configuration/system.web/authentication[@mode='None']");
                // Requires the fix to hold an authentication element with mode='None'.
                noneAuthenticationElement.Remove();
            }
            else
            {
                // With login disabled, the Forms element is removed, together with the
                // authorization element that directly follows it when the very next node is one.
                var formAuthenticationElement = newXml.XPathSelectElement("configuration/system.web/authentication[@mode='Forms']");
                var elementAfterFormAuthenticationElement = formAuthenticationElement.NodesAfterSelf().FirstOrDefault();

                //NOTA: rimuovo il nodo authorization perchè contiene il valore ""?"" e questo comporta un errore in fase di pubblicazione
                //RISK: se la auth <authentication> non è la prima dentro a <system.web>, quindi prima di <authentication> c'è qualcosa in mezzo
                //      questo metodo non funziona.
                //      Quindi andrebbe fatto in un altro modo
                if (elementAfterFormAuthenticationElement.NodeType == System.Xml.XmlNodeType.Element && ((XElement)elementAfterFormAuthenticationElement).Name.LocalName == "authorization")
                {
                    elementAfterFormAuthenticationElement.Remove();
                }

                //In config attuale non è prevista la login
                //allora la prossima iterazione di configurazione eliminerà il nodo forms descritto sotto
                formAuthenticationElement.Remove();
            }

            return newXml;
        }



        /// <summary>
        /// Deletes four fixed marker strings, the openings and closings of two XML comments, so the
        /// content between each pair becomes live markup. Example: "&lt;!-- Tenant Login &lt;x/&gt;
        /// Tenant Login --&gt;" becomes " &lt;x/&gt; ". Text without the markers passes through
        /// unchanged.
        /// </summary>
        private static string RemoveTenantMarkers(string updatedFixFileContent)
        {
            updatedFixFileContent = updatedFixFileContent.Replace("<!-- Tenant Login", "");
            updatedFixFileContent = updatedFixFileContent.Replace("Tenant Login -->", "");

            updatedFixFileContent = updatedFixFileContent.Replace("<!-- Abilitazione Https (non rimuovere o modificare)", "");
            updatedFixFileContent = updatedFixFileContent.Replace("Abilitazione Https -->", "");
            return updatedFixFileContent;
        }

        /// <summary>
        /// Riscrive il file di web.config temporaneo
        /// </summary>
        /// <param name="webConfigFromFix">Web.Config dell'estrazione della fix</param>
        /// <param name="currentWebConfig">Web.Config attualmente installato</param>
        private static XDocument UpdateAppSettingsAndConnectionString(string webConfigFromFix, string currentWebConfig, ILogHelper log)
        {
            // Loads the installed web.config, which must contain configuration, appSettings and an
            // AppConfig connection string; if any is missing, the method logs and throws.
            XDocument currentConfigXmlDoc = XDocument.Load(currentWebConfig);

            var configNode = currentConfigXmlDoc.XPathSelectElement("configuration");
            if (configNode == null)
            {
                log.Write("In web.config non è presente la sezione <configuration>", LogLevel.Error);
                throw new Exception("Struttura web.config di AppServer non valida");
            }

            // Ottengo lista appsettings da salvare
            var availableAppSettings = new List<ConfigElement>();
            var appSettingsNode = configNode.Element("appSettings");
            if (appSettingsNode == null)
            {
                log.Write("In web.config non è presente la sezione <appSettings>", LogLevel.Error);
                throw new Exception("Struttura web.config di AppServer non valida");
            }
            foreach (var item in appSettingsNode.Elements())
            {
                // Every child element of appSettings needs both key and value attributes. Each one
                // is passed on with the CreateOrModify action.
                availableAppSettings.Add(new ConfigElement(item.Attribute("key").Value, item.Attribute("value").Value, ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.CreateOrModify));
            }

            // When the installed config has no DisableCheckDBVersion key, an entry for that key is
            // queued with the Delete action.
            if (availableAppSettings.FirstOrDefault(a => a.Key == "DisableCheckDBVersion") == null)
            {
                availableAppSettings.Add(new ConfigElement("DisableCheckDBVersion", "false", ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.Delete));
            }    

            // Ottengo stringa di connessione da salvare;
            var appConfigConnectionString = currentConfigXmlDoc.XPathSelectElement("configuration/connectionStrings/add[@name='AppConfig']");
            if (appConfigConnectionString == null)
            {
                log.Write("In web.config non è presente la stringa di connessione per AppConfig", LogLevel.Error);
                throw new Exception("Struttura web.config di AppServer non valida");
            }
            var availableConnectionStrings = new List<ConfigElement>();
            // Only the AppConfig connection string is carried over; other connection strings in
            // the installed file are not passed.
            availableConnectionStrings.Add(new ConfigElement("AppConfig", appConfigConnectionString.Attribute("connectionString").Value, ConfigElementTypeEnum.ConnectionString,
                                                        ConfigElementActionEnum.CreateOrModify));

            // Salvataggio file di configurazione
            SetupHelper.UpdateConfig(webConfigFromFix, availableAppSettings, false);

            // The settings and the connection string are applied to the fix file in two separate
            // UpdateConfig calls.
            SetupHelper.UpdateConfig(webConfigFromFix, availableConnectionStrings, false);

            // The installed document is returned unmodified, for the later merge steps.
            return currentConfigXmlDoc;
        }
        #endregion


        /// <summary>
        /// Accepts the fix when its major and minor match the installed product and its build is
        /// not lower. For an installed 4.1.5, a fix 4.1.6 or 4.1.5 returns true and sets
        /// IsFixValid, while 4.2.0 or 4.1.4 returns false without touching IsFixValid. Missing or
        /// malformed version text throws instead of returning false.
        /// </summary>
        public static bool CheckVersions(UpdateEntity entity)
        {
            // Verifica versione fix
            string[] fileversioneText = File.ReadAllLines(Path.Combine(entity.ArchiveDir, "versione.txt"));
            // File.ReadAllLines throws when versione.txt is missing; only the first line is used,
            // and it must not be blank.
            if ((fileversioneText == null) || (fileversioneText.Length == 0) || (string.IsNullOrEmpty(fileversioneText[0].Trim())))
                throw new Exception("Il file di versione nella fix non è valido");

            int majorNumber = int.MinValue;
            int minorNumber = int.MinValue;
            int buildNumber = int.MinValue;
            ExtractVersionFromText(fileversioneText[0].Trim(), out majorNumber, out minorNumber, out buildNumber);
            // ExtractVersionFromText leaves int.MinValue only when the text has fewer than three
            // dot-separated parts. A part that is not a number becomes 0, because TryParse writes
            // 0 on failure.
            if ((majorNumber == int.MinValue) || (minorNumber == int.MinValue) || (buildNumber == int.MinValue))
                throw new Exception("Il file di versione nella fix non è valido, numero versione non valido");

            int majorNumberApp = int.MinValue;
            int minorNumberApp = int.MinValue;
            int buildNumberApp = int.MinValue;
            ExtractVersionFromText(entity.ApplicationVersion, out majorNumberApp, out minorNumberApp, out buildNumberApp);
            if ((majorNumberApp == int.MinValue) || (minorNumberApp == int.MinValue) || (buildNumberApp == int.MinValue))
                throw new Exception("Il file di versione del prodotto non è valido, numero versione non valido");

            bool isFixValidCore = false;
            // The <= comparison lets the same fix be applied again.
            if ((majorNumberApp == majorNumber) && (minorNumberApp == minorNumber) && (buildNumberApp <= buildNumber))
            {
                // verifica completata: fix valida
                isFixValidCore = true;

                majorNumberApp = int.MinValue;
                minorNumberApp = int.MinValue;
                buildNumberApp = int.MinValue;

                // AppConfigVersion is parsed here only to check its format; its numbers are not
                // compared, but a malformed value throws even though the fix itself matched.
                ExtractVersionFromText(entity.AppConfigVersion, out majorNumberApp, out minorNumberApp, out buildNumberApp);
                if ((majorNumberApp == int.MinValue) || (minorNumberApp == int.MinValue) || (buildNumberApp == int.MinValue))
                    throw new Exception("La versione del database AppConfig non è valida, numero versione non valido");
            }

            if (isFixValidCore)
            {
                entity.IsFixValid = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits on dots, dropping empty parts, and parses the first three parts; any extra parts
        /// are ignored. Examples: "4.1.006" gives 4, 1, 6; "4..1.6" gives 4, 1, 6; "4.1" leaves all
        /// three at int.MinValue; "4.x.6" gives 4, 0, 6. int.TryParse accepts surrounding
        /// whitespace, so a trailing newline on the last part still parses.
        /// </summary>
        public static void ExtractVersionFromText(string versionText, out int majorNumber, out int minorNumber, out int buildNumber)
        {
            majorNumber = int.MinValue;
            minorNumber = int.MinValue;
            buildNumber = int.MinValue;

            var versions = versionText.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (versions.Length >= 3)
            {
                int.TryParse(versions[0], out majorNumber);
                int.TryParse(versions[1], out minorNumber);
                int.TryParse(versions[2], out buildNumber);
            }
        }
        /// <summary>
        /// Applies FixDb.zip from ArchiveDir\Sql to every selected tenant database, one at a time.
        /// Failures are caught per database inside UpdateDBSource and collected in
        /// UpdatedDBSourceFailedDB, which is emptied first. One failing database therefore does not
        /// stop the others, and afterwards the list holds only this run's failures.
        /// </summary>
        public static void UpdateDBSources(UpdateEntity entity, ILogHelper log)
        {
            entity.PercentageIndeterminate = true;
            entity.UpdatedDBSourceFailedDB.Clear();
            log.Write("AGGIORNAMENTO AZIENDE", LogLevel.SectionTitle);

            // The name match is case-insensitive; without FixDb.zip among the SQL files, no tenant
            // is touched.
            FileEntry sqlFile = entity.SqlFiles.FirstOrDefault(a => a.Name.ToLower() == "FixDb.zip".ToLower());
            if (sqlFile != null)
            {
                List<DBSourceEntity> dbEntities = entity.DBSources.Where(a => a.IsSelected).ToList();
                if (dbEntities.Count > 0)
                {
                    string sqlFilename = Path.Combine(entity.ArchiveDir, "Sql", sqlFile.Name);

                    foreach (DBSourceEntity dbEntity in dbEntities)
                    {
                        log.Write(string.Format("Aggiornamento Azienda {0} da eseguire (db: {1})", dbEntity.DBSource, dbEntity.Db));

                        string password = string.Empty;
                        if (!string.IsNullOrEmpty(dbEntity.CryptedPassword))
                            password = Base64Helper.Decrypt(dbEntity.CryptedPassword);

                        UpdateDBSource(sqlFilename, entity, dbEntity, log);
                    }
                }
                else
                {
                    log.Write("Nessuna azienda selezionata");
                }
            }
            else
            {
                log.Write("Nessuna è presente alcun script da applicare per aggiornare le aziende");
            }
            entity.PercentageIndeterminate = false;
        }

        /// <summary>
        /// Applies FixConfig.zip to the AppConfig database in one transaction, but only when
        /// AppConfig is on the fix's major and minor with a lower build. Example: fix 4.1.7 runs on
        /// AppConfig 4.1.5 but not on 4.1.7 or 4.0.9. When skipped, AppConfigNotUpdated is set,
        /// which makes UpdateVersion leave the AppConfig SysRelease alone. A script failure is
        /// rethrown after the rollback.
        /// </summary>
        public static void UpdateAppConfig(UpdateEntity entity, ILogHelper log)
        {
            entity.PercentageIndeterminate = true;
            log.Write("AGGIORNAMENTO APPCONFIG", LogLevel.SectionTitle);
            entity.Message = "Aggiornamento AppConfig...";
            FileEntry sqlFile = entity.SqlFiles.FirstOrDefault(a => a.Name.ToLower() == "FixConfig.zip".ToLower());
            if (sqlFile != null)
            {
                int majorNumber = int.MinValue;
                int minorNumber = int.MinValue;
                int buildNumber = int.MinValue;
                ExtractVersionFromText(entity.AppConfigVersion, out majorNumber, out minorNumber, out buildNumber);
                if ((majorNumber == entity.MajorNumber) && (minorNumber == entity.MinorNumber) && (buildNumber < entity.FixNumber))
                {
                    log.Write("Aggiornamento AppConfig da eseguire");
                    // The timeout becomes the larger of the user value and the stored one, then at
                    // least 60. Stored 30 with user 45 gives 45, then 60; stored 90 with user 0
                    // stays 90. The result is written back into AppConfigDBInfo, so later
                    // connections built from it use it too.
                    if (entity.CommandTimeout > entity.AppConfigDBInfo.CommandTimeOut)
                        entity.AppConfigDBInfo.CommandTimeOut = entity.CommandTimeout;
                    entity.AppConfigDBInfo.CommandTimeOut = CheckCommandTimeoutValue(entity.AppConfigDBInfo.CommandTimeOut);
                    log.Write("AppConfig CommandTimeout " + entity.AppConfigDBInfo.CommandTimeOut.ToString());

                    DataDB db = DataDBFactory.DBCreate(entity.AppConfigDBInfo);
                    try
                    {
                        db.Open();
                        db.BeginTransaction();
                        // No options are passed here, while UpdateDBSource asks for UpdateRelease;
                        // the AppConfig SysRelease is written by UpdateVersion instead.
                        DatabaseUpdaterFacade.ApplyZippedScript(db, Path.Combine(entity.ArchiveDir, "Sql", sqlFile.Name),
                                                                null);

                        db.CommitTransaction();
                        log.Write("Aggiornamento AppConfig terminato correttamente");
                    }
                    catch (Exception)
                    {
                        // A failed rollback is only logged, so the original script exception,
                        // rethrown by the bare throw below, is the one that reaches the caller.
                        try
                        {
                            if (db.IsTranctionActive)
                                db.RollbackTransaction();
                            log.Write("Rollback AppConfig eseguito", LogLevel.Info);
                        }
                        catch (Exception exInner)
                        {
                            log.Write("Rollback AppConfig fallito", LogLevel.Error);
                            log.Write(ExceptionHelper.ToString(exInner), LogLevel.Error);
                        }
                        log.Write("Aggiornamento AppConfig fallito", LogLevel.Error);
                        throw;
                    }
                    finally
                    {
                        if (db.IsConnectionOpened)
                            db.Close();
                    }
                }
                else
                {
                    entity.AppConfigNotUpdated = true;
                    log.Write(string.Format("Il database AppConfig non necessia aggiornamento perchè in versione {0}", entity.AppConfigVersion));
                }
            }
            else
            {
                log.Write("Non è presente alcun script da applicare su AppConfig");
            }

            entity.PercentageIndeterminate = false;
        }

        /// <summary>
        /// Updates one tenant database and never throws for it: any failure is logged, rolled back
        /// if a transaction is active, and recorded in UpdatedDBSourceFailedDB. The database
        /// release decides the case. Same major and minor with a lower build runs the script; the
        /// same build only logs that the database is already updated; anything else logs a warning.
        /// </summary>
        private static void UpdateDBSource(string sqlZippedScript, UpdateEntity entity, DBSourceEntity dbEntity, ILogHelper log)
        {
            // Tenant connections use CheckCommandTimeoutValue, so the timeout is at least 60
            // seconds.
            int timeout = CheckCommandTimeoutValue(entity.CommandTimeout);

            entity.Message = string.Format("Aggiornamento Azienda {0}", dbEntity.DBSource);
            log.Write(dbEntity.DBSource + " CommandTimeout " + timeout.ToString());
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, dbEntity.Server, dbEntity.Db, dbEntity.UserId, dbEntity.CryptedPassword, timeout);
            try
            {
                // ReadDBRelease retries on SqlException number 601; VersionHelper reduces the raw
                // release before it is parsed.
                string sysRelease = VersionHelper.GetMajorMinorBuild(ReadDBRelease(db, log));
                int majorNumber = int.MinValue;
                int minorNumber = int.MinValue;
                int buildNumber = int.MinValue;
                ExtractVersionFromText(sysRelease, out majorNumber, out minorNumber, out buildNumber);
                if ((majorNumber == entity.MajorNumber) && (minorNumber == entity.MinorNumber) && (buildNumber < entity.FixNumber))
                {
                    log.Write(string.Format("Aggiornamento Azienda '{0}' da eseguire", dbEntity.DBSource));
                    // The target release is in x.y.zzz form: major 4, minor 1 and fix 7 give
                    // "4.1.007", which is passed to the script runner as UpdateToRelease.
                    string dbRelease = ComposeVersion(entity.MajorNumber, entity.MinorNumber, entity.FixNumber);
                    entity.Message = string.Format("Aggiornamento Azienda {0}...", dbEntity.DBSource);
                    db.Open();
                    db.BeginTransaction();
                    DatabaseUpdaterFacade.ApplyZippedScript(db, sqlZippedScript,
                                                            new ApplyZippedScriptOptions { Log = null, UpdateRelease = true, UpdateToRelease = dbRelease });
                    db.CommitTransaction();
                    // Full-text activation runs after the commit and outside the transaction; its
                    // errors are only logged, so the update still counts as done.
                    SafeRunSPAttivaFullText(db, dbEntity, log);

                    log.Write(string.Format("Aggiornamento Azienda '{0}' terminato correttamente", dbEntity.DBSource));
                }
                else
                {
                    if ((majorNumber == entity.MajorNumber) && (minorNumber == entity.MinorNumber) && (buildNumber == entity.FixNumber))
                    {
                        string dbRelease = ComposeVersion(entity.MajorNumber, entity.MinorNumber, entity.FixNumber);
                        log.Write(string.Format("SysRelease: aggiornato fix {0}", dbRelease), LogLevel.Info);
                    }
                    else
                        log.Write(string.Format("Versione Azienda '{0}' non compatibile con la versione della fix", sysRelease), LogLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                // rollback azienda
                try
                {
                    if (db.IsTranctionActive)
                        db.RollbackTransaction();

                    log.Write(string.Format("Rollback Azienda '{0}' eseguito", dbEntity.DBSource));
                }
                catch (Exception)
                {
                    log.Write(string.Format("Rollback Azienda {0} fallito", dbEntity.DBSource), LogLevel.Error);
                    log.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                }

                log.Write(string.Format("Aggiornamento Azienda '{0}' fallito", dbEntity.DBSource), LogLevel.Error);
                log.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                entity.Message = string.Format("Aggiornamento Azienda {0} FALLITO", dbEntity.DBSource);
                entity.UpdatedDBSourceFailedDB.Add(dbEntity);
            }
            finally
            {
                // Close is called unconditionally, including on the paths where Open was never
                // called here.
                db.Close();
            }
        }

        /// <summary>
        /// Runs SYSAttivaFullText with the tenant's database name; any exception is logged and
        /// swallowed.
        /// </summary>
        private static void SafeRunSPAttivaFullText(DataDB db, DBSourceEntity dbEntity, ILogHelper log)
        {
            try
            {
                db.ExecuteStoredProc("SYSAttivaFullText", new DataParameter("@DBName", DataType.String, dbEntity.Db));
            }
            catch (Exception ex)
            {
                log.Write("Errore nell'esecuzione della StoredProcedure SYSAttivaFullText per l'azienda " + dbEntity.DBSource);
                log.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
            }
        }

        /// <summary>
        /// Reads the database release, retrying on SqlException 601 after a 2-second pause. count
        /// starts at 1 and is bumped before each retry, so there are at most five reads, and if all
        /// five hit 601 the method returns null. Other SQL errors are rethrown with the attempt
        /// count attached; non-SQL exceptions pass straight through. The logged attempt number is
        /// the already incremented count, so the first failure logs "2°".
        /// </summary>
        private static string ReadDBRelease(DataDB dbSourceConnection, ILogHelper log)
        {
            string value = null;
            int count = 1;
            while (count <= 5)
            {
                try
                {
                    value = VersionHelper.ReadDBReleaseDatabase(dbSourceConnection);
                }
                 catch (SqlException ex)
                {
                    count++;
                    if (ex.Number == 601)
                    {
                        log.Write(string.Format("{0}° tentativo: SqlException Number 601: {1}", count, ex.Message));
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        ex.AddInfo("count", count);
                        throw;
                    }
                    continue;
                }
                break;
            }
            return value;
        }

        /// <summary>
        /// Copies versione.txt into the installation, then writes the fix release into AppConfig's
        /// SysRelease unless SkipDB is set or UpdateAppConfig marked AppConfig as not updated. The
        /// automatic-update reset and the command-timeout write that follow run even when SkipDB is
        /// set.
        /// </summary>
        public static void UpdateVersion(UpdateEntity entity, ILogHelper log)
        {
            log.Write("Aggiornamento della versione", LogLevel.SectionTitle);
            entity.Message = "Aggiornamento versione...";
            entity.PercentageIndeterminate = true;

            // Versione TXT
            SetupHelper.FileCopy(Path.Combine(entity.ArchiveDir, "versione.txt"), Path.Combine(entity.InstallationDir, "versione.txt"), true);
            log.Write(string.Format("File {0} aggiornato", "versione.txt"));

            if (!entity.SkipDB)
            {
                #region AppConfig
                if (!entity.AppConfigNotUpdated)
                {
                    // A release such as "4.1.007" from ComposeVersion is formatted into the SQL
                    // text; with no WHERE clause, every SysRelease row gets it.
                    DataDBFactory.DBCreate(entity.AppConfigDBInfo).ExecuteCommand(string.Format("update SysRelease set ReleaseDataBase = '{0}'", ComposeVersion(entity.MajorNumber, entity.MinorNumber, entity.FixNumber)));
                    log.Write("SysRelease di AppConfig aggiornata");
                }
                else
                    log.Write("SysRelease di AppConfig non aggiornata. Il database non è nella versione corretta.");
                #endregion
            }
            #region AutomaticUpdates
            // Chiudo l'aggiornamento automatico
            log.Write("Aggiornamento tabella AutomaticUpdates");
            AppConfig.SetFixToUpdate(null, string.Empty, 1);

            UpdateCommandTimeout(entity, log);
            #endregion
        }

        /// <summary>
        /// Deletes ArchiveDir recursively, backup subfolder included; a null or empty ArchiveDir
        /// skips the delete. Anything still needed from ArchiveDir\Backup\Files, such as the folder
        /// SaveBackupFiles moves, must be taken out before this runs.
        /// </summary>
        public static void CleanUp(UpdateEntity entity)
        {
            if (!string.IsNullOrEmpty(entity.ArchiveDir))
            {
                entity.Message = "Pulizia file di installazione...";
                entity.PercentageIndeterminate = true;
                Directory.Delete(entity.ArchiveDir, true);
            }
        }

        /// <summary>
        /// Copies every file back from ArchiveDir\Backup\Files, using the same lists and subfolders
        /// as BackupFiles, then deletes ArchiveDir. Each file without a backup gets a warning and
        /// is left as it is, so files that are new in the fix stay in place. Exceptions are logged
        /// and not rethrown, and CleanUp is skipped in that case.
        /// </summary>
        public static void Rollback(UpdateEntity entity, ILogHelper log)
        {
            try
            {
                entity.Message = "Ripristino della versione precedente...";
                entity.TotalParts = entity.ApplicationFiles.Count + entity.SqlFiles.Count + entity.ExtensionFiles.Count + entity.AppServerFiles.Count + entity.AppServerBinFiles.Count;
                entity.Percentage = 1;

                log.Write("Ripristino file dal backup", LogLevel.SectionTitle);

                // Application files
                string backupFolder = Path.Combine(entity.ArchiveDir, "Backup", "Files");
                log.Write("File applicativi:", LogLevel.Info);
                string fileToRestore = null;
                foreach (FileEntry file in entity.ApplicationFiles)
                {
                    log.Write(file.Name, LogLevel.Detail);
                    fileToRestore = Path.Combine(backupFolder, file.RelativeFileName);
                    if (File.Exists(fileToRestore))
                    {
                        SetupHelper.FileCopy(fileToRestore, Path.Combine(entity.InstallationDir, file.RelativeFileName), true);
                    }
                    else
                    {
                        log.Write(string.Format("File {0} non presente nel backup:", file.Name), LogLevel.Warning);
                    }
                    entity.Percentage += 1;
                }

                // Sql
                log.Write("File applicativi:", LogLevel.Info);
                string elaborationSqlDir = Path.Combine(entity.ServerFilesDir, "Fix", "Sql");
                foreach (FileEntry file in entity.SqlFiles)
                {
                    log.Write(file.Name, LogLevel.Detail);
                    fileToRestore = Path.Combine(backupFolder, "Sql", file.RelativeFileName);
                    if (File.Exists(fileToRestore))
                    {
                        SetupHelper.FileCopy(fileToRestore, Path.Combine(elaborationSqlDir, file.RelativeFileName), true);
                    }
                    else
                    {
                        log.Write(string.Format("File {0} non presente nel backup:", file.Name), LogLevel.Warning);
                    }
                    entity.Percentage += 1;
                }


                // Extensions
                log.Write("Estensioni:", LogLevel.Info);
                foreach (FileEntry file in entity.ExtensionFiles)
                {
                    log.Write(file.Name, LogLevel.Detail);
                    fileToRestore = Path.Combine(backupFolder, "Extensions", file.RelativeFileName);
                    if (File.Exists(fileToRestore))
                    {
                        SetupHelper.FileCopy(fileToRestore, Path.Combine(entity.ExtensionDir, file.RelativeFileName), true);
                    }
                    else
                    {
                        log.Write(string.Format("File {0} non presente nel backup:", file.Name), LogLevel.Warning);
                    }
                    entity.Percentage += 1;
                }

                // AppServer
                log.Write("File di AppServer:", LogLevel.Info);
                foreach (FileEntry file in entity.AppServerFiles)
                {
                    log.Write(file.Name, LogLevel.Detail);
                    fileToRestore = Path.Combine(backupFolder, "inetpub", file.RelativeFileName);
                    if (File.Exists(fileToRestore))
                    {
                        SetupHelper.FileCopy(fileToRestore, Path.Combine(entity.AppServerDir, file.RelativeFileName), true);
                    }
                    else
                    {
                        log.Write(string.Format("File {0} non presente nel backup:", file.Name), LogLevel.Warning);
                    }
                    entity.Percentage += 1;
                }
                foreach (FileEntry file in entity.AppServerBinFiles)
                {
                    log.Write(file.Name, LogLevel.Detail);
                    fileToRestore = Path.Combine(backupFolder, "inetpub", "bin", file.Name);
                    if (File.Exists(fileToRestore))
                    {
                        SetupHelper.FileCopy(fileToRestore, Path.Combine(entity.AppServerDir, "bin", file.Name), true);
                    }
                    else
                    {
                        log.Write(string.Format("File {0} non presente nel backup:", file.Name), LogLevel.Warning);
                    }
                    entity.Percentage += 1;
                }

                var elauncher = entity.ApplicationFiles.FirstOrDefault(a => a.Name.ToLower() == "elauncher.exe");
                if (elauncher != null)
                {
                    // Looks for elauncher.exe by name at the root of the backup folder, where
                    // BackupFiles stores it when its relative path is just the file name; no
                    // warning is logged when it is absent.
                    fileToRestore = Path.Combine(backupFolder, elauncher.Name);
                    if (File.Exists(fileToRestore))
                    {
                        SetupHelper.FileCopy(fileToRestore,
                            Path.Combine(entity.AppServerDir, "Setup", elauncher.Name), true);
                    }
                }
                // Reached only when every restore above succeeded; after this call the backup is
                // gone.
                CleanUp(entity);
            }
            catch (Exception ex)
            {
                log.Write("Rollback fallito", LogLevel.Error);
                log.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
            }
        }

        /// <summary>
        /// Formatta il numero di fix secondo il modello x.y.zzz
        /// </summary>
        public static string ComposeVersion(int major, int minor, int build)
        {
            // The build is zero-padded to at least three digits: (4, 1, 7) gives "4.1.007" and (4,
            // 1, 1234) gives "4.1.1234"; major and minor are not padded. The same x.y.zzz form
            // names the backup folders that LoadRollbackFixData probes.
            return string.Format("{0}.{1}.{2}", major, minor, build.ToString("000"));
        }

        /// <summary>
        /// Sposta il file della fix nella directory dei file fix scaricati
        /// </summary>
        public static void ArchiveFixFile(UpdateEntity entity, ILogHelper log)
        {
            log.Write("COMPLETAMENTO DELLE OPERAZIONI", LogLevel.SectionTitle);
            // Sposto il file della fix nella directory dei file fix scaricati
            var destinationFile = Path.Combine(Path.Combine(Path.Combine(entity.ServerFilesDir, "Fix"), "Archivio"), Path.GetFileName(entity.FixFileName));

            // An earlier archived file with the same name is deleted first, so the move does not
            // collide with it.
            if (File.Exists(destinationFile))
                File.Delete(destinationFile);

            SetupHelper.FileMove(entity.FixFileName, destinationFile);
        }

        /// <summary>
        /// Kills the running processes named after each .exe at the top level of the installation
        /// folder, skipping the current process's own name and ondasetup, plus any OnlineGateway
        /// process when that subfolder exists. Names are compared lowercased: "ELauncher.exe"
        /// becomes the process name "elauncher".
        /// </summary>
        public static void KillExe(UpdateEntity entity, ILogHelper log)
        {
            var currentAssemblyName = Process.GetCurrentProcess().ProcessName.ToLower();

            foreach (var item in Directory.GetFiles(entity.InstallationDir, "*.exe"))
            {
                var processName = Path.GetFileNameWithoutExtension(item).ToLower();
                if (processName != currentAssemblyName && processName != "ondasetup")
                {
                    KillExeCore(processName, log);
                }
            }

            //Kill dei processi di OnlineGateway
            if (Directory.Exists(Path.Combine(entity.InstallationDir, "OnlineGateway")))
                KillExeCore("OnlineGateway", log);
        }

        /// <summary>
        /// Kills every process with the given name. If anything throws, it waits 30 seconds and
        /// starts over with attempt+1, listing the processes again. attempt runs from 0 to 5, so
        /// there are up to six tries and about 2.5 minutes of waiting before the last exception is
        /// rethrown.
        /// </summary>
        private static void KillExeCore(string fileName, ILogHelper log, int attempt = 0)
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName(fileName))
                {
                    log.Write(string.Format("Kill su processo {0} (PID {1} - tentativo {2})", fileName, process.Id, attempt + 1), LogLevel.Info);
                    process.Kill();
                }
            }
            catch (Exception)
            {
                log.Write("Kill del processo " + fileName + " fallita, riprovo...", LogLevel.Info);
                if (attempt < 5)
                {
                    Thread.Sleep(30000);
                    KillExeCore(fileName, log, attempt + 1);
                    // The return keeps the bare throw below from running once the recursive call
                    // has succeeded.
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Attende che i file cmpatibili di AppServer siano liberi
        /// </summary>
        public static void CheckLockedFiles(UpdateEntity entity, ILogHelper log)
        {
            // Waits for AppConfig.dll and then CoreEngines.dll in the installation folder, up to
            // about five seconds each; it only logs, and does not fail, when a file stays locked.
            string appConfigDllFilePath = Path.Combine(entity.InstallationDir, "AppConfig.dll");
            CheckLockedFilesCore(appConfigDllFilePath, log);

            string coreEngineDllFilePath = Path.Combine(entity.InstallationDir, "CoreEngines.dll");
            CheckLockedFilesCore(coreEngineDllFilePath, log);
        }

        private static void CheckLockedFilesCore(string fullFilePath, ILogHelper log)
        {
            int I = 0;
            int timeToWait = 5;
            while (IsFileLocked(fullFilePath) && I < timeToWait)
            {
                Thread.Sleep(1000);
                I++;
            }

            if (I < timeToWait)
            {
                if (log != null)
                {
                    log.Write(Path.GetFileName(fullFilePath) + " non risulta essere in lock");
                }
                return; //il file non è locked
            }

            if (log != null)
            {
                log.Write(string.Format("{0} risulta essere in lock anche dopo {1} secondi", Path.GetFileName(fullFilePath), timeToWait));
            }
        }

        private static bool IsFileLocked(string path)
        {
            try
            {
                // Opens the file for read and write (the default access of this constructor) and
                // treats any exception as locked, including a missing folder or denied access.
                // With OpenOrCreate, a missing file is created empty and reported as unlocked.
                using (FileStream stream = new FileStream(path, FileMode.OpenOrCreate))
                {
                    bool test = stream.CanWrite;
                }
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Metodo di cattura del command timeout dalla configurazione
        /// </summary>
        /// <returns>-1 se non presente nessuna configurazione</returns>
        public static int ReadCommadTimeout(UpdateEntity entity, ILogHelper log)
        {
            // Ensures the column exists first, which on first use creates it and sets tenant 1 to
            // 60, then reads the value for IdTenant 1.
            CheckUpdateManagerCommandTimeoutColumn(entity, log);
            return DataDBFactory.DBCreate(entity.AppConfigDBInfo).ExecuteScalar<int>(@"SELECT TOP 1 [UpdateManagerCommandTimeout] FROM [Parametri] WHERE [IdTenant] = 1");
        }

        /// <summary>
        /// Verifica l'esistenza della colonna UpdateManagerCommandTimeout sulla tabella Parametri
        /// del database Appconfig
        /// </summary>
        private static void CheckUpdateManagerCommandTimeoutColumn(UpdateEntity entity, ILogHelper log)
        {
            DataDB db = DataDBFactory.DBCreate(entity.AppConfigDBInfo);
            // The query yields 1 when a column UpdateManagerCommandTimeout exists on a table named
            // Parametri, and no row otherwise; a result with no value is treated as absent.
            int? colExists = db.ExecuteScalar<int?>(@"SELECT 1 FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE [COLUMN_NAME] = 'UpdateManagerCommandTimeout' AND [TABLE_NAME] = 'Parametri'");
            if (!colExists.HasValue)
            {
                // The column is added as nullable, filled with 0 and only then made NOT NULL,
                // because SQL Server refuses NOT NULL while rows still hold NULL. The default
                // constraint covers later inserts, and tenant 1 then gets 60. These statements run
                // one by one, outside a transaction.
                db.ExecuteCommand(@"ALTER TABLE [Parametri] ADD [UpdateManagerCommandTimeout] int null");
                db.ExecuteCommand(@"UPDATE [Parametri] SET [UpdateManagerCommandTimeout] = 0");
                db.ExecuteCommand(@"ALTER TABLE [Parametri] ALTER COLUMN [UpdateManagerCommandTimeout] int not null");
                db.ExecuteCommand(@"ALTER TABLE [Parametri] ADD CONSTRAINT [DF_Parametri_UpdateManagerCommandTimeout] DEFAULT (0) FOR [UpdateManagerCommandTimeout]");
                db.ExecuteCommand(@"UPDATE [Parametri] SET [UpdateManagerCommandTimeout] = 60 WHERE [IdTenant] = 1");

                log.Write("Creata colonna UpdateManagerCommandTimeout impostata a 60 su IdTenant 1");
            }
        }

        /// <summary>
        /// Stores max(60, CommandTimeout) for tenant 1 as a parameter: a CommandTimeout of 45 is
        /// stored as 60, and 300 as 300.
        /// </summary>
        public static void UpdateCommandTimeout(UpdateEntity entity, ILogHelper log)
        {
            CheckUpdateManagerCommandTimeoutColumn(entity, log);

            int timeout = CheckCommandTimeoutValue(entity.CommandTimeout);
            log.Write("Aggiornamento timeout operation update a " + timeout.ToString());
            DataParameter par = new DataParameter("Timeout", DataType.Int, timeout);
            DataDBFactory.DBCreate(entity.AppConfigDBInfo).ExecuteCommand(@"UPDATE [Parametri] SET [UpdateManagerCommandTimeout] = @Timeout WHERE [IdTenant] = 1", par);
        }

        private static int CheckCommandTimeoutValue(int userCommandTimeout)
        {
            // Floors any value at 60: 0, negative values and 30 all become 60, while 120 stays
            // 120.
            return Math.Max(60, userCommandTimeout);
        }

        /// <summary>
        /// Keeps a single saved backup. Every subfolder of ServerFiles\Fix\Backup is deleted, then
        /// ArchiveDir\Backup\Files is moved to Backup\&lt;ApplicationVersion&gt;\Files.
        /// Directory.Move fails when the target already exists, which the purge above rules out.
        /// LoadRollbackFixData later probes this folder by its x.y.zzz name.
        /// </summary>
        public static void SaveBackupFiles(UpdateEntity entity, ILogHelper log)
        {
            string backdir = Path.Combine(entity.ServerFilesDir, "Fix", "Backup");
            if (Directory.Exists(backdir))
            {
                foreach (var item in Directory.EnumerateDirectories(backdir).ToList())
                {
                    SetupHelper.FolderDelete(item);
                }
            }
            SetupHelper.FolderCreate(backdir, FolderCreateEnum.CreateTree);

            string destFolder = Path.Combine(backdir, entity.ApplicationVersion);
            SetupHelper.FolderCreate(destFolder, FolderCreateEnum.CreateTree);

            Directory.Move(Path.Combine(entity.ArchiveDir, "Backup", "Files"), Path.Combine(destFolder, "Files"));
        }

        /// <summary>
        /// Adds the installed versione.txt to ArchiveDir\Backup\Files, so it travels with the
        /// backup that SaveBackupFiles moves. CopyFiles never overwrites versione.txt;
        /// UpdateVersion does.
        /// </summary>
        public static void BackupVersionFile(UpdateEntity entity, ILogHelper log)
        {
            log.Write("Backup del file versione.txt");

            string destFile = Path.Combine(entity.ArchiveDir, "Backup", "Files", "versione.txt");
            string sourceFile = Path.Combine(entity.InstallationDir, "versione.txt");
            
            SetupHelper.FileCopy(sourceFile, destFile, true);
            File.SetLastWriteTimeUtc(destFile, File.GetLastWriteTimeUtc(sourceFile));//riporto la data ultimo aggiornamento al valore originale
        }


        #region RollbackFix
        /// <summary>
        /// Decides whether a rollback is possible and sets CanRollbackFix, RollbackFixMessage and
        /// Action together on every path: RollbackLastFix, with RollbackFixFolder set, when a
        /// backup is found, and Noop otherwise.
        /// </summary>
        public static void LoadRollbackFixData(UpdateEntity entity, ILogHelper log)
        {
            string rollbackBackupFolder = Path.Combine(entity.ServerFilesDir, "Fix", "Backup");

            if (Directory.Exists(rollbackBackupFolder))
            {

                string versionFile = Path.Combine(entity.InstallationDir, "versione.txt");
                if (!File.Exists(versionFile))
                {
                    //C'è una fix di backup ma non c'è il file versione, non posso continuare
                    entity.RollbackFixMessage = "Installazione prodotto non valida, impossible trovare il file versione.txt";
                    entity.CanRollbackFix = false;
                    entity.Action = UpdateActionEnum.Noop;
                    return;
                }

                int majorNumberInstall = 0;
                int minorNumberInstall = 0;
                int buildNumberInstall = 0;
                // The whole versione.txt is parsed rather than only its first line; a trailing
                // newline still parses, because TryParse accepts surrounding whitespace.
                ExtractVersionFromText(File.ReadAllText(versionFile), out majorNumberInstall, out minorNumberInstall, out buildNumberInstall);

                string rollbackFixPathToBe = null;
                buildNumberInstall--; //Stiamo cercando la fix precedente, quindi decremento il contatore

                //scenario: se ho aggiornato da 4.1.5 a 4.1.6 se voglio andare indietro voglio sapere 
                //qual'è la fix precedente, ovvero cerchiamo il 4.1.5
                //Però in questo caso non c'è nessuna 4.1.4, quindi cerchiamo la 4.1.3
                while (buildNumberInstall >= 0)
                {
                    // Probes build numbers downward with three-digit padding. Installed 4.1.6
                    // starts at 5 and tries 4.1.005, 4.1.004, and so on down to 4.1.000; the first
                    // folder that exists wins, and if none exists the path stays null.
                    rollbackFixPathToBe = Path.Combine(rollbackBackupFolder, $"{majorNumberInstall}.{minorNumberInstall}.{buildNumberInstall:000}");
                    buildNumberInstall--;
                    if (Directory.Exists(rollbackFixPathToBe))
                    {
                        break;
                    }
                    else
                        rollbackFixPathToBe = null;
                }

                if (string.IsNullOrEmpty(rollbackFixPathToBe))
                {
                    //Non ho trovato nessun folder di backup buono.
                    entity.RollbackFixMessage = "Non è disponibile alcun backup dell'ultima fix installata.";
                    entity.CanRollbackFix = false;
                    entity.Action = UpdateActionEnum.Noop;
                    return;
                }
                entity.RollbackFixFolder = rollbackFixPathToBe;
                entity.RollbackFixMessage = "E' possibile ritornare alla versione installata precedentemente, i file di prodotto e gli script database delle aziende presenti nel backup saranno ripristinati.\nI dati presenti nei database non saranno modificati.\n\nSi vuole procedere con l'operazione?";
                entity.CanRollbackFix = true;
                entity.Action = UpdateActionEnum.RollbackLastFix;
            }
            else
            {
                entity.RollbackFixMessage = "Non è presente alcuna backup di fix precedente. Non è possibile continuare";
                entity.CanRollbackFix = false;
                entity.Action = UpdateActionEnum.Noop;
            }
        }

        /// <summary>
        /// Rigenero i file dall'elemento temporaneo salvato sul TEMP, come se fosse una Fix  appena estratta.
        /// Non posso prendere il file dalla cartella dei backup perchè potebbe essere un file compresso e non direttamente
        /// utilizzabile
        /// </summary>
        /// <param name="entity">Entità dell'ongetto che lavora con gli aggiornamenti</param>
        /// <param name="log">Istanza del logging</param>
        public static void RestoreRollbackFixFiles(UpdateEntity entity, ILogHelper log)
        {
            //Di default la Archive folder punterebbe sulla fix da ripristinare, ovvero la cartella di backup della 4.1.6 per riavere la 4.1.7
            //Devo ricreare lo stesso elemento di una Archive appena estratta con i file copiati dal Backup
            //La prolemmatica è che il numero di fix non è esplicitamente riconoscibile se non interpretando il folder di backup
            //Poi al termine dovò ripulire la cartella di backup perchè l'update automatico eseguito con la nuova fix procederà alla riscrittura
            //del nuovo folder di backup, che però andrà in conflitto con la cartella gia presente della Fix.6

            string rollbackPathFixFolder = Path.GetFileName(entity.RollbackFixFolder); // leggo il nome della cartella ==> sarà tipo 4.1.006
            // Copies the saved Files folder into a new Archivio subfolder named after the backup
            // version plus a local timestamp, for example "4.1.005_" followed by yyyyMMddHHmmss.
            // ArchiveDir then points at it, so the normal copy steps can treat it as a freshly
            // extracted fix. The timestamp keeps repeated restores apart down to the second.
            string archiveFolderPath = Path.Combine(Path.Combine(entity.ServerFilesDir, "Fix"), "Archivio");

            string useArchiveSubfolder = $"{rollbackPathFixFolder}_{DateTime.Now.ToString("yyyyMMddHHmmss")}";
            archiveFolderPath = Path.Combine(archiveFolderPath, useArchiveSubfolder);

            entity.Message = "Estrazione dei file della fix";
            SetupHelper.FolderCreate(archiveFolderPath, FolderCreateEnum.CreateTree);
            SetupHelper.FolderCopy(Path.Combine(entity.RollbackFixFolder, "Files"), archiveFolderPath, null);

            // From here on, the file steps read from this folder, and CleanUp would delete it.
            entity.ArchiveDir = archiveFolderPath;
        }

        /// <summary>
        /// Sovrascrive il database AppConfig con i vecchi script della fix precedente
        /// </summary>
        public static void RestoreAppConfigDBScript(UpdateEntity entity, ILogHelper log)
        {
            entity.Message = "Ripristino script AppConfig";
            entity.PercentageIndeterminate = true;
            log.Write("Ripristino script AppConfig", LogLevel.SectionTitle);

            DataDB db = DataDBFactory.DBCreate(entity.AppConfigDBInfo);

            // Uso la reflection per aggirare la messa in pensione della classe DatabseUpdaterFacade usata dall'UPdateManager
            // Mantengo le stesse chiamate che c'erano prima perchè solo in questo modo funziona
            MethodInfo method = typeof(DatabaseUpdaterFacade).GetMethod("ExecuteScript", BindingFlags.Static | BindingFlags.NonPublic);
            // Calls the non-public static ExecuteScript by reflection, passing the database, the
            // name "AppConfig", false and the saved Aziende\AppConfig folder. The argument order
            // must match that method's signature exactly. GetMethod returns null when the name or
            // binding flags do not match, and exceptions thrown by the script come back wrapped in
            // TargetInvocationException.
            method.Invoke(null,
                      new object[]
                      {
                                 db, 
                                 "AppConfig", 
                                 false, 
                                 Path.Combine(Path.Combine(entity.RollbackFixFolder, "Aziende"), "AppConfig"),
                                 new ExportDBLog(log)
                      });

            // Full-text activation for AppConfig has no try/catch here, so its errors propagate.
            db.ExecuteStoredProc("SYSAttivaFullText", new DataParameter("@DBName", DataType.String, entity.AppConfigDBInfo.DatabaseName));
        }

        /// <summary>
        /// Replays each tenant's saved scripts from the backup's Aziende folder, then sets that
        /// tenant's SysRelease to the backup folder name, such as "4.1.005". Folder "12_Alpha" maps
        /// to IdTenant 12 and DBSource "Alpha"; only the part between the first and any second
        /// underscore becomes DBSource. Folders without an underscore and unknown tenants are
        /// logged, while a non-numeric prefix is skipped silently.
        /// </summary>
        public static void RestoreDBSourcesDBScript(UpdateEntity entity, ILogHelper log)
        {
            entity.Message = "Ripristino script Aziende";
            entity.PercentageIndeterminate = true;
            log.Write("Ripristino script Aziende", LogLevel.SectionTitle);

            string rollbackFixFolder = Path.GetFileName(entity.RollbackFixFolder);
            string rollbackFixFolderPath = Path.Combine(entity.RollbackFixFolder, "Aziende"); //in aziende ci stanno le cartelle della backup per ogni tenant chiamate <idtenant>_<dbsource> e AppConfig

            // Uso la reflection per aggirare la messa in pensione della classe DatabseUpdaterFacade usata dall'UpdateManager
            // Mantengo le stesse chiamate che c'erano prima perchè solo in questo modo funziona
            MethodInfo method = typeof(DatabaseUpdaterFacade).GetMethod("ExecuteScript", BindingFlags.Static | BindingFlags.NonPublic);

            // The AppConfig subfolder is excluded here, because RestoreAppConfigDBScript replays
            // it.
            var backupdirs = Directory.EnumerateDirectories(rollbackFixFolderPath).Where(a => Path.GetFileName(a) != "AppConfig");
            foreach (var item in backupdirs)
            {
                string folder = Path.GetFileName(item);
                if (!folder.Contains('_'))
                {
                    log.Write($"{folder} non è un folder di backup valido, il suo contenuto verrà ignorato", LogLevel.Info);
                    continue;
                }

                var sEntityParts = Path.GetFileName(item).Split('_');
                int idTenant = -1; string dbSource = sEntityParts[1];
                if (int.TryParse(sEntityParts[0], out idTenant))
                {
                    //Trovo l'azienda corrispondente all'entit #aziende censita
                    var dbEntity = entity.DBSources.FirstOrDefault(a => a.IdTenant == idTenant && a.DBSource == dbSource);
                    if (dbEntity != null)
                    {
                        entity.Message = $"Ripristino script azienda {dbEntity.DBSource}";
                        log.Write($"Rispristino script per azienda {dbEntity.DBSource} (db = {dbEntity.Db})", LogLevel.Info);

                        DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, dbEntity.Server, dbEntity.Db, dbEntity.UserId, dbEntity.CryptedPassword);

                        // The same reflection call as for AppConfig, with the tenant's Db name and
                        // folder; an exception here stops the loop for the remaining tenants.
                        method.Invoke(null,new object[] {db,dbEntity.Db,false,item,new ExportDBLog(log)});

                        //aggiornamento della versione del database. E' mancante in DatabaseUpdateFacadwe.ExecuteScript
                        log.Write("Aggiorno SysRelease " + rollbackFixFolder + " per azienda " + dbEntity.DBSource);
                        // Sets every SysRelease row of the tenant to the folder name, passed as a
                        // parameter.
                        db.ExecuteCommand("update SysRelease set ReleaseDataBase = @release", new DataParameter("@release", DataType.String, rollbackFixFolder));
                    }
                    else
                    {
                        log.Write("L'azienda " + dbSource + " non è più censita, il ripristino degli script non può essere eseguito", LogLevel.Info);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the WebReleasedToken rows whose ExpireDate is at or before the current UTC time
        /// converted by ToIt. No transaction is opened. A failure is logged and rethrown, and the
        /// indeterminate flag is always reset.
        /// </summary>
        public static void ClearWebReleasedToken(UpdateEntity entity, ILogHelper log)
        {
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, entity.AppConfigDBInfo.Server, entity.AppConfigDBInfo.DatabaseName, entity.AppConfigDBInfo.User, entity.AppConfigDBInfo.Password, entity.AppConfigDBInfo.CommandTimeOut);
            try
            {
                entity.PercentageIndeterminate = true;
                entity.Message = "Pulizia tabella WebReleasedToken, attendere";
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("@dt", DataType.Date, DateTime.UtcNow.ToIt()));
                db.ExecuteCommand("DELETE FROM [WebReleasedToken] WHERE [ExpireDate] <= @dt",pars);
            }
            catch (Exception)
            {
                log.Write("Pulizia tabella WebReleasedToken fallita", LogLevel.Error);
                throw;
            }
            finally
            {
                entity.PercentageIndeterminate = false;
            }
        }
        #endregion

    }
}
