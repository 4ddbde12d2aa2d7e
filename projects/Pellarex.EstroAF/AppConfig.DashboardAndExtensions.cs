/*
 * Provides static entry points for automatic-update records, client errors, REST card property
 * lists, dashboards, jobs, notifications and the conversion of extension catalog files between
 * schema versions. Almost every public method opens a new DAL through CreateAppConfigDAL and hands
 * the call on, sometimes filling in entities or merging results first. Dashboard parts are looked
 * up in the DAL first and then in ExtensionConfig.Current, and the dashboard-list methods merge
 * the two sources. The UpdateExtensions methods run a fixed sequence: back up the files, convert
 * them through the chained version steps in UpdateExtensionConfig and ConvertXml, delete leftover
 * XSD files, then report through a callback. On failure they restore the SDK and SDP catalogs from
 * their backups and report through the exception callback. SetUpdatingFlag is the only method here
 * that touches shared state, the mCacheDBSource cache of serialized DatabaseInfo values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml.Linq;
using System.Xml.XPath;

using Pellarex.EstroAF.AppConfigDAL;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {
        /// <summary>
        /// Records the outcome of an update check for the tenant by building an
        /// AutomaticUpdatesEntity and passing it to the DAL, with the tenant id as the entity Id
        /// and the local time as LastCheck.
        /// </summary>
        public static void SetFixToUpdate(FixInfoEntity fixInfoEntity, string errorOccured, int idTenant)
        {
            // A null fix info is replaced with an empty entity, so the description, URL, version
            // and license error are written with that entity's default values instead of causing a
            // null dereference.
            if (fixInfoEntity == null)
            {
                fixInfoEntity = new FixInfoEntity();
            }

            IAppConfigDAL dal = CreateAppConfigDAL();

            AutomaticUpdatesEntity automaticUpdate = new AutomaticUpdatesEntity();
            automaticUpdate.Id = idTenant;
            automaticUpdate.LastCheck = DateTime.Now;
            automaticUpdate.Description = fixInfoEntity.Description;
            automaticUpdate.DownloadUrl = fixInfoEntity.Url;
            automaticUpdate.Number = fixInfoEntity.Version;
            // The server name is the host name resolved for "LocalHost", so it names the machine
            // that ran the check.
            automaticUpdate.ServerName = Dns.GetHostEntry("LocalHost").HostName;
            automaticUpdate.LicenseError = fixInfoEntity.LicenseError;
            // Empty or whitespace-only error text is stored as null, so only a real message counts
            // as an error.
            if (string.IsNullOrWhiteSpace(errorOccured))
            {
                automaticUpdate.ErrorOccured = null;
            }
            else
            {
                automaticUpdate.ErrorOccured = errorOccured;
            }

            dal.SetFixToUpdate(automaticUpdate);
        }

        /// <summary>
        /// Saves the whole list of client errors in one DAL call; nothing is filtered or changed
        /// here.
        /// </summary>
        public static void SaveClientError(List<ClientErrorEntity> clientErrors)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();

            dal.SaveClientError(clientErrors);
        }

        /// <summary>
        /// Returns the stored automatic-update record for the tenant, as the DAL gives it back.
        /// </summary>
        public static AutomaticUpdatesEntity GetAutomaticUpdate(int idTenant)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetAutomaticUpdate(idTenant);
        }

        /// <summary>
        /// Marks the pending automatic update as installed; the DAL call takes no tenant, so the
        /// choice of record is left to the DAL.
        /// </summary>
        public static void AutomaticUpdateInstalled()
        {
            IAppConfigDAL dal = CreateAppConfigDAL();

            dal.AutomaticUpdateInstalled();
        }

        /// <summary>
        /// Returns the REST card property order for the item as read by the DAL, with no merging or
        /// sorting here.
        /// </summary>
        public static List<RestUserPropertyOrder> GetRestCardPropertyOrder(string itemName)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            List<RestUserPropertyOrder> props;

            props = dal.GetRestCardPropertyOrder(itemName);

            return props;
        }

        // mandatory field for rest service
        public static List<RestCardPropertyExcluded> GetRestCardPropertyExcluded(string itemName)
        {
            // The DAL list is changed in place below, so callers get that same list with the
            // changes applied.
            IAppConfigDAL dal = CreateAppConfigDAL();
            List<RestCardPropertyExcluded> props = dal.GetRestCardPropertyExcluded(itemName);

            // Any "Extensions" property is removed from the list, in any letter case, so it is
            // never excluded from the REST card.
            props.RemoveAll((a) => string.Equals(a.PropertyName, "Extensions", StringComparison.OrdinalIgnoreCase));

            // The nullable cast makes Max give null on an empty list, which then becomes 0. For
            // example, IdRiga values 3 and 7 give 7, so added fields get 8, 9 and so on, while an
            // empty list numbers them from 1.
            int idriga = props.Max(a => (int?)a.IdRiga).GetValueOrDefault();

            string[] mandatoryFields = new string[] { "Utente", "UltimaModifica", "UtenteInserimento", "DataInserimento" };
            // Each of the four fields is added only if no row with the same item name and property
            // name already exists (compared without case), so calling this again never creates
            // duplicates.
            foreach (string field in mandatoryFields)
            {
                if (!props.Any(a => string.Equals(a.ItemName, itemName, StringComparison.OrdinalIgnoreCase) && string.Equals(a.PropertyName, field, StringComparison.OrdinalIgnoreCase)))
                    props.Add(new RestCardPropertyExcluded
                    {
                        ItemName = itemName,
                        IdRiga = ++idriga,
                        SlaveName = null,
                        PropertyName = field
                    });
            }

            return props;
        }

        /// <summary>
        /// Returns the dashboard areas straight from the DAL.
        /// </summary>
        public static List<AreaInfo> GetDashboardArea()
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            return dal.GetDashboardArea();
        }

        /// <summary>
        /// Returns the dashboard configurations of one area code straight from the DAL.
        /// </summary>
        public static List<DashboardConfig> GetDashboardConfig(string codArea)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            return dal.GetDashboardConfig(codArea);
        }

        /// <summary>
        /// Loads the user's dashboards and replaces each stored part with its full definition,
        /// keeping only the stored name and the super-user choice.
        /// </summary>
        public static List<DashboardConfig> GetUserDashboardConfig()
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            List<DashboardConfig> list = dal.GetUserDashboardConfig();

            DashboardPartConfig part = null;

            foreach (DashboardConfig item in list)
            {
                for (int i = 0; i < item.Parts.Count; i++)
                {
                    // Each lookup goes to the DAL first and then to the extension configuration,
                    // so a part may come from either source.
                    part = GetDashboardPartConfig(item.Parts[i].Name);

                    if (part != null)
                    {
                        // The name and ChoosedBySuperUser come from the user's saved entry,
                        // because the looked-up definition does not carry the per-user choice.
                        part.Name = item.Parts[i].Name;
                        part.ChoosedBySuperUser = item.Parts[i].ChoosedBySuperUser;
                        item.Parts[i] = part;

                        item.Parts[i].IncludedInPersonalArea = true;

                        //In get dashboard mostriamo sempre tutte le dashboard
                        item.Parts[i].Enabled = true;
                    }
                    else
                    {
                        // A part found in neither source is replaced by a placeholder with a null
                        // name that is still enabled and in the personal area, so the part count
                        // of the dashboard stays the same.
                        item.Parts[i] = new DashboardPartConfig()
                        {
                            IncludedInPersonalArea = true,
                            Enabled = true,
                            Name = null
                        };
                    }
                }
            }
            // The list returned is the DAL list with its parts replaced in place.
            return list;
        }

        /// <summary>
        /// Looks up a part by name in the DAL first and falls back to ExtensionConfig.Current only
        /// when the DAL returns null; the result is null when neither source knows the name.
        /// </summary>
        public static DashboardPartConfig GetDashboardPartConfig(string partName)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            DashboardPartConfig part = dal.GetDashboardPartConfig(partName);

            if (part == null)
            {
                part = ExtensionConfig.Current.GetDashboardPartConfig(partName);
            }

            return part;
        }

        /// <summary>
        /// Saves the user's dashboard configuration through the DAL and returns its result entity
        /// unchanged.
        /// </summary>
        public static ResultEntity SaveUserDashboardConfig(DashboardConfig config)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            return dal.SaveUserDashboardConfig(config);
        }

        /// <summary>
        /// Merges the parts stored in the DAL with those defined in extensions and sorts them by
        /// Description. Duplicate parts are not removed, so a part present in both sources appears
        /// twice.
        /// </summary>
        public static List<DashboardPartConfig> GetAllDashboardParts()
        {
            IAppConfigDAL dal = CreateAppConfigDAL();
            List<DashboardPartConfig> list = dal.GetAllDashboardParts();
            list.AddRange(ExtensionConfig.Current.GetAllDashboardPartConfig());
            return list.OrderBy(a => a.Description).ToList();
        }

        /// <summary>
        /// Deletes a user dashboard by id and returns the DAL's success flag.
        /// </summary>
        public static bool DeleteUserDashboard(int idDashboard)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.DeleteUserDashboard(idDashboard);
        }

        /// <summary>
        /// Renames a dashboard through the DAL and returns the DAL's result entity.
        /// </summary>
        public static ResultEntity RenameDashboard(DashboardConfig config)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.RenameDashboard(config);
        }


        /// <summary>
        /// Reads the job list through a new DAL instance.
        /// </summary>
        public static List<JobEntity> ReadJobs()
        {
            return CreateAppConfigDAL().ReadJobs();
        }

        /// <summary>
        /// Writes back the whole job list in one DAL call.
        /// </summary>
        public static void UpdateJobs(List<JobEntity> jobList)
        {
            CreateAppConfigDAL().UpdateJobs(jobList);
        }

        /// <summary>
        /// Writes back a single job.
        /// </summary>
        public static void UpdateJob(JobEntity job)
        {
            CreateAppConfigDAL().UpdateJob(job);
        }

        /// <summary>
        /// Passes the timer delay, in milliseconds, to the DAL's watchdog update.
        /// </summary>
        public static void UpdateWatchDog(int timerDelayMilliSec)
        {
            CreateAppConfigDAL().UpdateWatchDog(timerDelayMilliSec);
        }

        /// <summary>
        /// Asks the DAL to check whether the agent is alive; any result or exception comes from the
        /// DAL.
        /// </summary>
        public static void VerifyAgentIsAlive()
        {
            CreateAppConfigDAL().VerifyAgentIsAlive();
        }


        /// <summary>
        /// All notification overloads that need the new row id end here; the DAL returns the id of
        /// the inserted row.
        /// </summary>
        private static int InsertNotification(NotificationEntity entity)
        {
            return CreateAppConfigDAL().InsertNotification(entity);
        }

        /// <summary>
        /// Builds a notification and stores it together with its receivers through
        /// InsertNotificationUser, instead of the single-row insert the other overloads use.
        /// </summary>
        public static void InsertNotification(NotificationType type, NotificationCategory category, TextItem title, TextItem detail,
            int idTenant, List<string> notificationReceivers)
        {
            // The title is required, because its message id and text are read without a null
            // check, while the detail is optional.
            NotificationEntity notification = new NotificationEntity();
            notification.State = EntityState.Added;
            notification.IDTenant = idTenant;
            notification.Type = type;
            notification.Category = category;
            notification.IdTitle = title.IdMessage;
            notification.Title = title.Text;
            if (detail != null)
            {
                notification.IdDetails = detail.IdMessage;
                notification.Details = detail.Text;
            }
            // Nothing is returned, so the caller gets no id or success flag from this overload.
            CreateAppConfigDAL().InsertNotificationUser(notification, notificationReceivers);
        }

        /// <summary>
        /// Salva una notifica e restituisce l'id della riga inserita
        /// </summary>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="title"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        public static int InsertNotification(int idTenant, NotificationType type, NotificationCategory category, TextItem title, TextItem detail)
        {
            // Same mapping as the receiver overload, but the inserted row id is returned to the
            // caller.
            NotificationEntity notification = new NotificationEntity();

            notification.State = EntityState.Added;
            notification.IDTenant = idTenant;
            notification.Type = type;
            notification.Category = category;
            notification.IdTitle = title.IdMessage;
            notification.Title = title.Text;
            if (detail != null)
            {
                notification.IdDetails = detail.IdMessage;
                notification.Details = detail.Text;
            }

            return InsertNotification(notification);
        }


        /// <summary>
        /// Uses the current user's tenant, or tenant 1 when there is no user context or its tenant
        /// id is 0, and reports success when the inserted id is positive.
        /// </summary>
        public static bool InsertNotification(NotificationType type, NotificationCategory category, TextItem title, TextItem detail)
        {
            NotificationEntity notification = new NotificationEntity();
            notification.State = EntityState.Added;
            notification.IDTenant = UserContextCore.Current == null || UserContextCore.Current.IdTenant == 0 ? 1 : UserContextCore.Current.IdTenant;
            notification.Type = type;
            notification.Category = category;
            notification.IdTitle = title.IdMessage;
            notification.Title = title.Text;
            if (detail != null)
            {
                notification.IdDetails = detail.IdMessage;
                notification.Details = detail.Text;
            }

            return InsertNotification(notification) > 0;
        }

        /// <summary>
        /// Turns the exception into text with ExceptionHelper and hands it to the string overload,
        /// so the row is always stored as an error.
        /// </summary>
        public static bool InsertNotification(int idTenant, NotificationCategory category, TextItem title, Exception detailedException)
        {
            return InsertNotification(idTenant, category, title, ExceptionHelper.ToString(detailedException));
        }

        /// <summary>
        /// Stores an error notification whose details are free text with no message id, which is
        /// marked by IdDetails = -1.
        /// </summary>
        public static bool InsertNotification(int idTenant, NotificationCategory category, TextItem title, string detailedDescription)
        {
            NotificationEntity notification = new NotificationEntity();
            notification.State = EntityState.Added;
            notification.IDTenant = idTenant;
            notification.Type = NotificationType.Error;
            notification.Category = category;
            notification.IdTitle = title.IdMessage;
            notification.Title = title.Text;
            notification.IdDetails = -1;
            notification.Details = detailedDescription;

            // Success means the DAL returned a positive row id.
            return InsertNotification(notification) > 0;
        }

        /// <summary>
        /// Combines the tenant fallback of the context-based overload with the exception text of
        /// the error overloads: the tenant is 1 when there is no context or its tenant id is 0, the
        /// type is always Error and IdDetails is -1.
        /// </summary>
        public static bool InsertNotification(NotificationCategory category, TextItem title, Exception detailedException)
        {
            NotificationEntity notification = new NotificationEntity();
            notification.State = EntityState.Added;
            notification.IDTenant = UserContextCore.Current == null || UserContextCore.Current.IdTenant == 0 ? 1 : UserContextCore.Current.IdTenant;
            notification.Type = NotificationType.Error;
            notification.Category = category;
            notification.IdTitle = title.IdMessage;
            notification.Title = title.Text;
            notification.IdDetails = -1;
            notification.Details = ExceptionHelper.ToString(detailedException);

            return InsertNotification(notification) > 0;
        }


        /// <summary>
        /// Returns the current user's notifications from the DAL.
        /// </summary>
        public static List<NotificationUserEntity> GetUserNotification()
        {
            return CreateAppConfigDAL().GetUserNotifications();
        }

        /// <summary>
        /// Dismisses one notification and returns the list the DAL gives back afterwards.
        /// </summary>
        public static List<NotificationUserEntity> DismissNotification(NotificationUserEntity notification)
        {
            return CreateAppConfigDAL().DismissNotification(notification);
        }

        /// <summary>
        /// Dismisses all notifications and returns the list the DAL gives back afterwards.
        /// </summary>
        public static List<NotificationUserEntity> DismissAllNotification()
        {
            return CreateAppConfigDAL().DismissAllNotification();
        }

        /// <summary>
        /// Writes the updating flag for the tenant's database source and then makes the cached
        /// DatabaseInfo match, so later reads from the cache see the new flag.
        /// </summary>
        public static void SetUpdatingFlag(int idTenant, string dbSource, bool updating, bool canRaiseException = true)
        {
            CreateAppConfigDAL().SetUpdatingFlag(idTenant, dbSource, updating, canRaiseException);

            //Invalidiamo la cache
            string cacheKey = ("@dbinfo#" + idTenant.ToString() + "#" + dbSource).ToUpper();

            // The cached value is changed in place rather than removed: the JSON is read back,
            // only Updating is changed, and it is written again. The key is built in upper case,
            // so tenant 5 with source "main" gives "@DBINFO#5#MAIN", and nothing happens when that
            // entry is not cached.
            if (mCacheDBSource.ContainsKey(cacheKey))
            {
                DatabaseInfo value = JsonHelper.Deserialize<DatabaseInfo>(mCacheDBSource[cacheKey]);
                value.Updating = updating;
                mCacheDBSource[cacheKey] = JsonHelper.Serialize(value);
            }
        }


        /// <summary>
        /// Backup di file
        /// </summary>
        /// <param name="configPath">Percorso del file</param>
        /// <param name="configBackup">Percorso completo del file di backup</param>
        /// <param name="messages">Messaggi di tipo informativo, unisce solo i messaggi </param>
        private static void BackupFile(string configPath, string configBackup, List<MessageItem> messages)
        {
            // verifica presenza del path e file passato come argomento
            if (File.Exists(configPath))
            {
                // read all text in configPath
                StreamReader sr = new StreamReader(configPath, false);
                // The file is opened and read to its end before the copy, and the text that was
                // read is not used.
                sr.ReadToEnd().ToLower();
                sr.Close();
                sr.Dispose();

                // create backup file.				
                File.Copy(configPath, configBackup, true);
                // File.Copy carries over the source attributes, so the backup is set to Normal and
                // is not left read-only, which lets it be deleted or overwritten later.
                File.SetAttributes(configBackup, FileAttributes.Normal);

                // A message is added only when the source file exists; a missing file is skipped
                // with no message and no backup.
                messages.Add(new MessageItem("Backup del file " + configPath + " avvenuto con successo", -1, MessageType.Info));
            }
        }

        /// <summary>
        /// Aggiorna le estensioni per l'elaborazione identificata
        /// </summary>
        /// <param name="extensionPath">Percorso completo delle estensioni utilizzate dall'elaborazione</param>
        /// <param name="installationDir">Percorso installazione software</param>
        /// <param name="endVersion">Versione di lavoro da estrarre dal file "app.config"</param>
        /// <param name="callback">Messaggi informativi</param>
        public static void UpdateExtensions(string extensionPath, string installationDir, string endVersion, Action<List<MessageItem>> callback, Action<Exception, List<MessageItem>> exceptionCallback)
        {
            // The Backup folder sits inside the extension folder, with one subfolder per run.
            string extensionBackupFolder = Path.Combine(extensionPath, "Backup");
            // The subfolder name joins year, month, day, hour, minute and second with underscores,
            // without zero padding. Two runs in the same second share the same folder, and
            // File.Copy then overwrites the earlier backups.
            string backupFolderName = $"{DateTime.UtcNow.ToIt().Year}_{DateTime.UtcNow.ToIt().Month}_{DateTime.UtcNow.ToIt().Day}_{DateTime.UtcNow.ToIt().Hour}_{DateTime.UtcNow.ToIt().Minute}_{DateTime.UtcNow.ToIt().Second}";
            string extensionBackupFolderSpecific = Path.Combine(extensionBackupFolder, backupFolderName);

            // Devono essere spostati i file
            string sdkFile = Path.Combine(extensionPath, ExtensionPathHelper.SDK_FILENAME);
            // Backup names end with the target version, so every backed-up file in the run folder
            // carries the version it was converted to.
            string sdpFile = Path.Combine(extensionPath, ExtensionPathHelper.SDP_FILENAME);
            string sdkBackupFile = Path.Combine(extensionBackupFolderSpecific, $"{ExtensionPathHelper.SDK_FILENAME}.{endVersion}");
            string sdpBackupFile = Path.Combine(extensionBackupFolderSpecific, $"{ExtensionPathHelper.SDP_FILENAME}.{endVersion}");

            // The messages collect the progress of each step and go to whichever callback runs at
            // the end.
            List<MessageItem> messages = new List<MessageItem>();

            // Any failure in the steps below leads to the catch block, which restores the SDK and
            // SDP catalogs and reports the exception with the messages gathered so far.
            try
            {
                // The backup folder tree is created first, because every BackupFile call below
                // copies into it.
                SetupHelper.FolderCreate(extensionBackupFolderSpecific, FolderCreateEnum.CreateTree);

                // The schema path for the converted files is taken from the installation folder,
                // not from the extension folder.
                string configSchemaFilePhysicalPath = Path.Combine(installationDir, "Config.xsd");

                //Config.xml effettivo
                string configPath = Path.Combine(extensionPath, "Config.xml");

                // Le estensioni sono piazzate in "config.xml"
                if (File.Exists(configPath))
                {
                    // An existing Config.xml means the old single-file layout: it is converted
                    // into the SDK catalog and then deleted.
                    LogHelper.Write("Il file Config.xml esiste...");

                    //Copio il common ed il config xsd nella cartella Backup
                    BackupOldSchemas(endVersion, extensionPath, extensionBackupFolderSpecific, messages);

                    // in estensione versione 2.4 o superiore la config va backuppata direttamente
                    string configBackup = System.IO.Path.Combine(extensionBackupFolderSpecific, $"Config.xml.{endVersion}");

                    // The original Config.xml is backed up before conversion; it is the conversion
                    // source, and the result is written to sdkFile.
                    BackupFile(configPath, configBackup, messages);
                    messages.Add(new MessageItem("Backup del file " + configPath + " nel percorso " + configBackup, -1, MessageType.Info));

                    // apertura file di config e aggiornamento per versione corrente
                    UpdateExtensionConfig(configPath, sdkFile, endVersion, configSchemaFilePhysicalPath, messages);
                    messages.Add(new MessageItem("Aggiornamento delle estensioni effettuato correttamente", -1, MessageType.Info));

                    // The read-only attribute is cleared first so the delete of the old Config.xml
                    // can succeed.
                    FileHelper.RemoveReadonlyAttributeIfSet(configPath);
                    SetupHelper.FileDelete(configPath);
                    messages.Add(new MessageItem("Cancellazione " + configPath + "avvenuta con successo", -1, MessageType.Info));
                }
                else
                {
                    // In the newer layout each catalog is copied to its backup and then converted
                    // from that backup back onto its original path. If a catalog is missing, no
                    // backup is made and loading the backup fails, which leads to the catch block.
                    LogHelper.Write("Il file Config.xml NON esiste sono in una versione superiore alla 2.4");

                    // in estensione versione 3.0 o superiore la sdk/sdp vanno backuppate direttamente
                    BackupFile(sdkFile, sdkBackupFile, messages);
                    messages.Add(new MessageItem("Backup del file " + sdkFile + " nel percorso " + sdkBackupFile, -1, MessageType.Info));

                    // apertura file di estensione e aggiornamento per versione corrente
                    UpdateExtensionConfig(sdkBackupFile, sdkFile, endVersion, configSchemaFilePhysicalPath, messages);

                    BackupFile(sdpFile, sdpBackupFile, messages);
                    messages.Add(new MessageItem("Backup del file " + sdpFile + " nel percorso " + sdpBackupFile, -1, MessageType.Info));

                    // apertura file di estensione e aggiornamento per versione corrente
                    UpdateExtensionConfig(sdpBackupFile, sdpFile, endVersion, configSchemaFilePhysicalPath, messages);
                    messages.Add(new MessageItem("Aggiornamento delle estensioni effettuato correttamente", -1, MessageType.Info));
                }

                // Leftover Common.xsd and Config.xsd files in the extension folder are deleted
                // after a successful conversion; their copies already sit in the backup folder
                // when the old layout was converted.
                CleanXSDFiles(extensionPath);

                // The success callback runs inside the try, so an exception thrown by the callback
                // also leads to the restore and the exception callback.
                callback(messages);
            }
            catch (Exception ex)
            {
                // The error text is added to the messages before the restore, so the exception
                // callback gets the whole sequence of steps.
                messages.Add(new MessageItem("Si è verificato un errore: " + ExceptionHelper.ToString(ex), -1));

                // Only catalogs with an existing backup are restored; in the old Config.xml branch
                // no SDK or SDP backups exist, so these calls do nothing.
                RestoreFromBackup(sdkFile, sdkBackupFile, messages);
                RestoreFromBackup(sdpFile, sdpBackupFile, messages);

                // The exception is passed to the callback and not rethrown, so callers only learn
                // of the failure through exceptionCallback.
                exceptionCallback(ex, messages);
            }
        }

        /// <summary>
        /// Tenant form of the extension update: the folders and catalog paths come from
        /// ExtensionPathHelper for the tenant, and the steps, the backup naming and the restore
        /// match the path-based form.
        /// </summary>
        public static void UpdateExtensions(int idTenant, string endVersion, Action<List<MessageItem>> callback, Action<Exception, List<MessageItem>> exceptionCallback)
        {
            // Backups go to a timestamped subfolder of the tenant's own Backup folder, so each
            // tenant keeps separate backup histories.
            string extensionTenantPath = ExtensionPathHelper.GetPath(idTenant);
            string extensionTenantPathBackupRoot = Path.Combine(extensionTenantPath, "Backup");
            string backupFolderName = $"{DateTime.UtcNow.ToIt().Year}_{DateTime.UtcNow.ToIt().Month}_{DateTime.UtcNow.ToIt().Day}_{DateTime.UtcNow.ToIt().Hour}_{DateTime.UtcNow.ToIt().Minute}_{DateTime.UtcNow.ToIt().Second}";
            string extensionTenantPathBackupCurrent = Path.Combine(extensionTenantPathBackupRoot, backupFolderName);
            string sdkFile = ExtensionPathHelper.GetSDKCatalogFile(idTenant);
            string sdpFile = ExtensionPathHelper.GetSDPCatalogFile(idTenant);
            string sdkBackupFile = Path.Combine(extensionTenantPathBackupCurrent, $"{ExtensionPathHelper.SDK_FILENAME}.{endVersion}");
            string sdpBackupFile = Path.Combine(extensionTenantPathBackupCurrent, $"{ExtensionPathHelper.SDP_FILENAME}.{endVersion}");
            List<MessageItem> messages = new List<MessageItem>();

            try
            {
                SetupHelper.FolderCreate(extensionTenantPathBackupCurrent, FolderCreateEnum.CreateTree);

                // The schema path comes from the "SearchEstroDllPath" application setting, not
                // from an installation folder argument.
                string configSchemaFile = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "Config.xsd");
                // The old-layout file is found through ExtensionPathHelper.GetOldConfigFile; if it
                // exists, it is converted into the tenant's SDK catalog and then deleted.
                string convertedConfigCatalogFile = ExtensionPathHelper.GetOldConfigFile(idTenant);

                // Le estensioni sono piazzate in "config.xml"
                if (File.Exists(convertedConfigCatalogFile))
                {
                    //Copio il common ed il config xsd nella cartella Backup
                    BackupOldSchemas(endVersion, extensionTenantPath, extensionTenantPathBackupCurrent, messages);

                    // in estensione versione 2.4 o superiore la config va backuppata direttamente
                    string configBackup = System.IO.Path.Combine(extensionTenantPathBackupCurrent, $"Config.xml.{endVersion}");

                    BackupFile(convertedConfigCatalogFile, configBackup, messages);
                    messages.Add(new MessageItem("Backup del file " + convertedConfigCatalogFile + " nel percorso " + configBackup, -1, MessageType.Info));

                    // apertura file di config e aggiornamento per versione corrente
                    UpdateExtensionConfig(convertedConfigCatalogFile, sdkFile, endVersion, configSchemaFile, messages);
                    messages.Add(new MessageItem("Aggiornamento delle estensioni effettuato correttamente", -1, MessageType.Info));

                    FileHelper.RemoveReadonlyAttributeIfSet(convertedConfigCatalogFile);
                    SetupHelper.FileDelete(convertedConfigCatalogFile);
                    messages.Add(new MessageItem("Cancellazione " + convertedConfigCatalogFile + "avvenuta con successo", -1, MessageType.Info));
                }
                else
                {
                    // in estensione versione 3.0 o superiore la sdk/sdp vanno backuppate direttamente
                    BackupFile(sdkFile, sdkBackupFile, messages);
                    messages.Add(new MessageItem("Backup del file " + sdkFile + " nel percorso " + sdkBackupFile, -1, MessageType.Info));

                    // apertura file di estensione e aggiornamento per versione corrente
                    UpdateExtensionConfig(sdkBackupFile, sdkFile, endVersion, configSchemaFile, messages);

                    BackupFile(sdpFile, sdpBackupFile, messages);
                    messages.Add(new MessageItem("Backup del file " + sdpFile + " nel percorso " + sdpBackupFile, -1, MessageType.Info));

                    // apertura file di estensione e aggiornamento per versione corrente
                    UpdateExtensionConfig(sdpBackupFile, sdpFile, endVersion, configSchemaFile, messages);
                    messages.Add(new MessageItem("Aggiornamento delle estensioni effettuato correttamente", -1, MessageType.Info));
                }

                // Deletes the XSD files from the tenant's extension folder, matching the folder
                // used for the backups.
                CleanXSDFiles(idTenant);

                // The success callback runs inside the try, so an exception it throws also
                // triggers the restore below.
                callback(messages);
            }
            catch (Exception ex)
            {
                messages.Add(new MessageItem("Si è verificato un errore: " + ExceptionHelper.ToString(ex), -1));

                // Only catalogs that have a backup in this run are restored; missing backups are
                // skipped.
                RestoreFromBackup(sdkFile, sdkBackupFile, messages);
                RestoreFromBackup(sdpFile, sdpBackupFile, messages);

                exceptionCallback(ex, messages);
            }
        }

        /// <summary>
        /// Copies the backup's text over the target file and removes the backup, doing nothing when
        /// the backup is missing.
        /// </summary>
        private static void RestoreFromBackup(string configPath, string configBackup, List<MessageItem> messages)
        {
            if (File.Exists(configBackup))
            {
                // The whole backup is read into memory before the backup is deleted, so its
                // content is still available for the write that follows.
                string configFile = File.ReadAllText(configBackup);

                if (File.Exists(configBackup))
                {
                    File.Delete(configBackup);
                }

                // The target file is overwritten with the backup content; the backup file is gone
                // by this point.
                File.WriteAllText(configPath, configFile);

                if (File.Exists(configBackup))
                {
                    File.Delete(configBackup);
                }

                messages.Add(new MessageItem("Ripristino del file: " + configPath, -1, MessageType.Info));
            }
        }

        /// <summary>
        /// Deletes Common.xsd and Config.xsd from the given folder when they exist, clearing the
        /// read-only attribute first because File.Delete fails on read-only files.
        /// </summary>
        private static void CleanXSDFiles(string extensionsPath)
        {
            string commonSchemaFile = Path.Combine(extensionsPath, "Common.xsd");
            string configSchemaFile = Path.Combine(extensionsPath, "Config.xsd");


            // remove common.xsd file
            if (File.Exists(commonSchemaFile))
            {
                FileHelper.RemoveReadonlyAttributeIfSet(commonSchemaFile);

                File.Delete(commonSchemaFile);
            }

            // remove config.xsd file
            if (File.Exists(configSchemaFile))
            {
                FileHelper.RemoveReadonlyAttributeIfSet(configSchemaFile);

                File.Delete(configSchemaFile);
            }
        }

        /// <summary>
        /// Same clean-up as the path form, with the folder taken from ExtensionPathHelper.GetPath
        /// for the tenant.
        /// </summary>
        private static void CleanXSDFiles(int idTenant)
        {
            string commonSchemaFile = Path.Combine(ExtensionPathHelper.GetPath(idTenant), "Common.xsd");
            string configSchemaFile = Path.Combine(ExtensionPathHelper.GetPath(idTenant), "Config.xsd");


            // remove common.xsd file
            if (File.Exists(commonSchemaFile))
            {
                FileHelper.RemoveReadonlyAttributeIfSet(commonSchemaFile);

                File.Delete(commonSchemaFile);
            }

            // remove config.xsd file
            if (File.Exists(configSchemaFile))
            {
                FileHelper.RemoveReadonlyAttributeIfSet(configSchemaFile);

                File.Delete(configSchemaFile);
            }
        }

        /// <summary>
        /// Copies Common.xsd and Config.xsd from the extension folder into the run's backup folder
        /// with the target version appended; a missing schema is skipped by BackupFile.
        /// </summary>
        private static void BackupOldSchemas(string endVersion, string extensionPath, string extensionBackupFolderSpecific, List<MessageItem> messages)
        {
            string commonSchemaFile = Path.Combine(extensionPath, "Common.xsd");
            string configSchemaFile = Path.Combine(extensionPath, "Config.xsd");

            string commonSchemaBackupFile = Path.Combine(extensionBackupFolderSpecific, $"Common.xsd.{endVersion}");
            string configSchemaBackupFile = Path.Combine(extensionBackupFolderSpecific, $"Config.xsd.{endVersion}");

            BackupFile(commonSchemaFile, commonSchemaBackupFile, messages);

            BackupFile(configSchemaFile, configSchemaBackupFile, messages);
        }

        /// <summary>
        /// Runs one named conversion on the whole document by selecting the matching nodes with
        /// XPath and converting each in place. An unknown action name changes nothing.
        /// </summary>
        public static void UpdateExtensionConfig(XDocument config, string action)
        {
            switch (action)
            {
                case "ConvertAddPanelSDP":
                    foreach (XElement element in config.XPathSelectElements("//AddPanelSDP"))
                    {
                        ConvertAddPanelSDP(element);
                    }
                    break;
                case "ConvertAddGrid":
                    // The matches are copied to a list before converting, so the tree can be
                    // changed while looping. Most other cases walk their query lazily.
                    foreach (XElement element in config.XPathSelectElements("//AddGrid").ToList())
                    {
                        ConvertFrom26To30AddGrid(element);
                    }
                    break;
                case "ConvertNonXamlAddPanel":
                    foreach (XElement element in config.XPathSelectElements("//AddPanel[@Type!='Xaml']"))
                    {
                        ConvertFrom26To30AddPanel(element);
                    }
                    break;
                case "ConvertSDPItems":
                    foreach (XElement element in config.XPathSelectElements("//*[@SDP]"))
                    {
                        ConvertSPDItem(element);
                    }
                    break;
                case "ConvertFilterbarTablePrefixItems":
                    foreach (XElement element in config.XPathSelectElements("//AdvancedColumns/*[@FilterbarTablePrefixItems]"))
                    {
                        ConvertFilterbarTablePrefixItem(element);
                    }
                    break;
                case "ConvertColumns":
                    foreach (XElement element in config.XPathSelectElements("//Columns"))
                    {
                        ConvertColumns(element);
                    }
                    break;
                case "ConvertGroups":
                    // Only the first Groups element is converted; if the document has none, null
                    // is passed to ConvertGroups.
                    ConvertGroups(config.XPathSelectElement("//Groups"));
                    break;
                case "ConvertVisibleModals":
                    foreach (XElement element in config.XPathSelectElements("//MenuItems/Modal[@Visible='true']"))
                    {
                        ConvertVisibleModals(element);
                    }
                    break;
                case "ConvertNavigatorShortcuts":
                    foreach (XElement element in config.XPathSelectElements("//NavigatorShortcuts").ToList())
                    {
                        ConvertNavigatorShortcuts(element);
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads a config or catalog file, runs it through every conversion step from its current
        /// version upward, stamps the new version and schema location, and saves the result to
        /// convertedConfigFilePath.
        /// </summary>
        public static void UpdateExtensionConfig(string configFilePath, string convertedConfigFilePath, string endVersion, string configXsdPath, List<MessageItem> messages)
        {
            // load xml file in memory        
            XDocument config = XDocument.Load(configFilePath, LoadOptions.PreserveWhitespace);

            //Se il config ha un version node vuol dire che sono in versione 3.0 o superiore!
            var schemaHeaderNode = config.XPathSelectElement("Root");

            // The Root element must have a Version with at least two dot-separated parts,
            // otherwise this throws; for example "2.6.000" gives the start version "2.6".
            var versioneOfConfig = XDocumentHelper.GetAttributeValue<string>(schemaHeaderNode, "Version").Split('.');
            string startVersion = versioneOfConfig[0] + "." + versioneOfConfig[1];


            //Action per convertire Config.xml da una versione all'altra
            List<XmlUpdateAction> updateActions = new List<XmlUpdateAction>()
            {
                new XmlUpdateAction("2.0", "2.1", ConvertFrom20To21),
                new XmlUpdateAction("2.1", "2.2", ConvertFrom21To22),
                new XmlUpdateAction("2.2", "2.3", ConvertFrom22To23),
                new XmlUpdateAction("2.3", "2.4", ConvertFrom23To24),
                new XmlUpdateAction("2.4", "2.5", ConvertFrom24To25),
                new XmlUpdateAction("2.5", "2.6", ConvertFrom25To26),
                new XmlUpdateAction("2.6", "3.0", ConvertFrom26To30),
                new XmlUpdateAction("3.0", "4.0", ConvertFrom30To40),
                new XmlUpdateAction("4.0", "4.1", ConvertFrom40To41),
            };

            // The steps are chained: each step's end release is the next step's start release, so
            // one call converts the file all the way to the last release in the list.
            ConvertXml(startVersion, updateActions, config, configFilePath);

            //Aggiorna la versione del config.xml
            schemaHeaderNode.SetAttributeValue("Version", endVersion.Split('.').Count() == 2 ? endVersion + ".000" : endVersion);

            // Only the qualified name of this attribute is used, for
            // xsi:noNamespaceSchemaLocation; its value is replaced by the full schema path on the
            // next line.
            XAttribute att = new XAttribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "noNamespaceSchemaLocation", "Config.xsd");

            schemaHeaderNode.SetAttributeValue(att.Name, configXsdPath);

            messages.Add(new MessageItem("Impostazione percorso schema XSD per il file: " + convertedConfigFilePath + " avvenuto con successo", -1, MessageType.Info));

            LogHelper.Write("Conversione del file " + convertedConfigFilePath + " terminata");

            // save results
            LogHelper.Write($"Salvataggio del config convertito nel file {convertedConfigFilePath}");

            // The converted document is written to the target path, which may differ from the
            // source path, as in the Config.xml to SDK catalog case.
            config.Save(convertedConfigFilePath);
        }

        /// <summary>
        /// Applies the step that starts at startRelease, then calls itself with that step's end
        /// release until no step matches. For example, "2.4" runs 2.4→2.5, 2.5→2.6, 2.6→3.0,
        /// 3.0→4.0 and 4.0→4.1, then stops, because no step starts at "4.1".
        /// </summary>
        private static void ConvertXml(string startRelease, List<XmlUpdateAction> updateActions, XDocument config, string configFilePath)
        {
            XmlUpdateAction updateAction = updateActions.Where((a) => a.StartRelease == startRelease).FirstOrDefault();

            // A start release with no step (already current or unknown) leaves the document
            // unchanged.
            if (updateAction != null)
            {
                string endRelease = updateAction.EndRelease;

                LogHelper.Write($"Conversione del file Config.xml dalla versione {updateAction.StartRelease} alla versione {updateAction.EndRelease}");

                // Only the step that ends at 2.5 gets true as its third argument; every other step
                // gets false.
                if (endRelease == "2.5")
                {
                    updateAction.UpdateAction(config, configFilePath, true);
                }
                else
                {
                    updateAction.UpdateAction(config, configFilePath, false);
                }

                ConvertXml(endRelease, updateActions, config, configFilePath);
            }
        }

    }
}
