/*
 * Imports an existing SQL Server database into the cloud. It validates the connection data,
 * exports the local database to a temporary file, uploads that file and then polls the server
 * until the import ends. OnBeforeAction checks the required fields and uses an updater object
 * created by type name through TypeHelper. Through it, OnBeforeAction either compares the system
 * release of the existing database or checks that the target server answers and the target
 * database does not yet exist. OnAction then runs the server existence check, the requirements
 * check, the export, the upload and the polling loop in that order, with the busy indicator on
 * throughout. OnDataChanged clears one side's fields when the other side changes.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace Configurator
{
    public class CloudImportDBManager : UIManagerBase
    {
        #region Commands
        ActionViewCommand mServerCommand;
 
        #endregion Commands
 
        #region Properties
        public CodeControlDescriptor ExistingDBSource { get; protected set; }

        public CodeControlDescriptor ExistingServer { get; protected set; }
        public CodeControlDescriptor ExistingUser { get; protected set; }

        public ControlDescriptor NewDescriptor { get; protected set; }
        public AutoCompleteControlDescriptor ServerNewDescriptor { get; protected set; }

        public AccordionControlDescriptor AccordionDescriptor { get; protected set; }

        #region Constructor 

        public CloudImportDBManager()
        {
        }

        #endregion Constructor
        #endregion
 
        #region method

        #region Entity
        public CloudImportDBEntity Entity { get { return mEntity as CloudImportDBEntity; } }
        #endregion Entity
 
        #region CreateControls

        #endregion     
   
        #region UIManagerBase overrides

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            ExistingDBSource.ViewName = "DBSources";
            // The new-server field draws its suggestions from the DisposableServer query.
            ServerNewDescriptor.QueryName = "DisposableServer";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // When creating a new database is not enabled, the New accordion section is hidden.
            if (!Entity.EnableCreateNewDatabase)
            {
                AccordionDescriptor.HiddenContainers.Add("New");
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Base messages are kept and a null result is replaced, so the checks below can always
            // add to the list.
            MessageList list = base.OnBeforeAction(action);
            if (list == null)
                list = new MessageList();

            if (action == UserActionCore.Execute)
            {
                // Execute needs the server, user and database of the existing source. Each missing
                // field gets its own error bound to that property.
                if (string.IsNullOrWhiteSpace(Entity.ExistingServer) || string.IsNullOrWhiteSpace(Entity.ExistingUser) || string.IsNullOrWhiteSpace(Entity.ExistingDatabase))
                {
                    if (string.IsNullOrWhiteSpace(Entity.ExistingDatabase))
                        list.Add(new MessageItem("Specificare un Database SQL di destinazione.", -1, nameof(Entity.ExistingDatabase), MessageType.Error));
                    if (string.IsNullOrWhiteSpace(Entity.ExistingServer))
                        list.Add(new MessageItem("Specificare un Server SQL di destinazione.", -1, nameof(Entity.ExistingServer), MessageType.Error));
                    if (string.IsNullOrWhiteSpace(Entity.ExistingUser))
                        list.Add(new MessageItem("Specificare l'utente di login per il SQL di destinazione.", -1, nameof(Entity.ExistingUser), MessageType.Error));
                }
                // Any message already in the list, from the base or from these checks, stops
                // before the external updater is called.
                if (!list.IsEmpty)
                    return list;

                //Esterno                
                object dbUpdater = TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine");
                // Without CreateNew, the updater compares Entity.SysRelease with the release of
                // the existing database reached with the entered credentials.
                if (!Entity.CreateNew)
                {
                    bool isSysReleaseEqual = false;
                    try
                    {
                        isSysReleaseEqual = (bool)TypeHelper.InvokeMethod(dbUpdater, "CheckSysReleaseNoFix",
                                                Entity.SysRelease,
                                                Entity.ExistingServer,
                                                Entity.ExistingUser,
                                                Entity.ExistingPassword,
                                                Entity.ExistingDatabase);
                    } catch (Exception ex)
                    {
                        list.Add(new MessageItem("Connessione al database di origine fallita. Verificare i dati di collegamento !", -1, MessageType.Error));
                    }
                    // A failed call leaves the flag false, so a connection failure adds both the
                    // connection error and the release-mismatch error.
                    if (!isSysReleaseEqual)
                    {
                        list.Add(new MessageItem("Impossibile continuare le release dei due database non coincidono", -1, MessageType.Error));
                    }                    
                }
                else
                {
                    //Controlli obbligatori
                    if (string.IsNullOrWhiteSpace(Entity.ServerTo) || string.IsNullOrWhiteSpace(Entity.UserTo) || string.IsNullOrWhiteSpace(Entity.DatabaseTo))
                    {
                        // On the CreateNew path, the target server, user and database are
                        // required, each missing one reported against its own property.
                        if (string.IsNullOrWhiteSpace(Entity.DatabaseTo))
                            list.Add(new MessageItem("Specificare un Database SQL di destinazione.", -1, nameof(Entity.DatabaseTo), MessageType.Error));
                        if (string.IsNullOrWhiteSpace(Entity.ServerTo))
                            list.Add(new MessageItem("Specificare un Server SQL di destinazione.", -1, nameof(Entity.ServerTo), MessageType.Error));
                        if (string.IsNullOrWhiteSpace(Entity.UserTo))
                            list.Add(new MessageItem("Specificare l'utente di login per il SQL di destinazione.", -1, nameof(Entity.UserTo), MessageType.Error));
                    }
                    if (!list.IsEmpty)
                        return list;

                    if (!list.IsEmpty)
                        return list;

                    //Controllo esistenza database locale
                    if (!(bool)TypeHelper.InvokeMethod(dbUpdater, "CheckConnection", Entity.ServerTo, Entity.UserTo, Entity.PasswordTo ?? string.Empty))
                    {
                        // CheckConnection receives PasswordTo with null turned into an empty
                        // string; a failed connection returns before the existence check runs.
                        list.Add(new MessageItem("Connessione al database di destinazione fallita. Verificare i dati di collegamento!", -1, MessageType.Error));
                        return list;
                    }

                    // The target database must not exist yet on the target server; if the updater
                    // finds it, the error is returned at once.
                    if ((bool)TypeHelper.InvokeMethod(dbUpdater, "CheckExistDatabase", Entity.ServerTo, Entity.UserTo, Entity.PasswordTo, Entity.DatabaseTo))
                    {
                        list.Add(new MessageItem("Database già esistente sul SQL Server locale, impossibile continuare", -1, MessageType.Error));
                        return list;
                    }
                }
            }
            // Returns the base messages plus any added above; for actions other than Execute, only
            // the base messages are returned.
            return list;
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == UserActionCore.SelectTemplate || action == UserActionCore.SaveTemplate || action == UserActionCore.DeleteTemplate)
            {
                if (UserContextCore.Current.IdTenant != 1)
                    return false;
                else
                    return base.OnAllowAction(action);
            }
            else
                return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // Base handling runs first for every action, Execute included; the import steps follow
            // only for Execute.
            base.OnAction(action);
            if (action == UserActionCore.Execute)
            {
                // The busy indicator stays on through the whole import. Each early return below
                // turns it off itself, and CleanTempFiles turns it off at the end of the upload
                // paths.
                ClientCommand.CustomCommand("EnableBusyIndicator");
                if (Entity.CreateNew)
                {
                    //Controlla se il database che devo creare esiste già nel sql server (locale).
                    ResultEntity result = mServerCommand.ExecuteAction("CheckDBSourceAlreadyExists", Entity);
                    // For a new database the server checks again that the target source does not
                    // already exist; any message aborts the import and shows those messages.
                    if (result.HasMessages)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Impossibile continuare", -1), result.MessageList);
                        ClientCommand.CustomCommand("DisableBusyIndicator");
                        return;
                    }
                }
                // The updater checks the existing database against Entity.TableList. A failed
                // check opens the CheckDatabaseRequirement modal with the failed items and stops.
                DatabaseCheckRequirement failedCheck = CheckDatabaseRequirement();
                if(!failedCheck.IsValid)
                {
                    ClientCommand.ShowModal("CheckDatabaseRequirement", null, failedCheck.FailedCheckList, null);
                    ClientCommand.CustomCommand("DisableBusyIndicator");
                    return;
                }

                //esportazione e compressione in zip
                string tempFile = ExportToZip();

                // ExportToZip has already shown its error when it returns an empty string, so only
                // the indicator is reset here.
                if (string.IsNullOrEmpty(tempFile))
                {
                    ClientCommand.CustomCommand("DisableBusyIndicator");
                    return;
                }

                // The upload proxy receives the server command, the entity and this manager
                // through its argument.
                var cloudImportProxy = new CloudImportDBProxy();
                var proxyArg = new CloudImportDBProxyArg
                {
                    ServerCommand = mServerCommand,
                    Entity = Entity,
                    Manager = this
                };
                // Uploads the exported file, and on success runs the polling import. Every ending
                // removes the temp files and turns the indicator off: import success, import
                // error, import exception or upload error.
                BinaryFileEntity.UploadAsync(tempFile, cloudImportProxy, proxyArg, () =>
                {
          
                    ExecuteImportAsync((logFileName, success) =>
                    {
                        if (success)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Importazione dati terminata con successo"));
                        }
                        else
                        {
                            // On failure the user may open the log file whose path SaveLog
                            // returned.
                            if (ClientCommand.ShowUserMessage(new TextItem("Importazione dati terminata con errori.\r\nSi desidera visualizzare il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                ShowLog(logFileName);
                        }

                        CleanTempFiles(tempFile);
                    },
                    (ex) =>
                    {
                        ClientCommand.ShowUserMessage(ex);
                        CleanTempFiles(tempFile);
                    });
                }, ex =>
                {
                    ClientCommand.ShowUserMessage(ex);
                    CleanTempFiles(tempFile);
                });
            }
        }

        /// <summary>
        /// Deletes the exported file and then its whole parent folder, the GUID folder made by
        /// ExportToZip. It turns the busy indicator off in every case, even for an empty path.
        /// </summary>
        private void CleanTempFiles(string tempFile)
        {
            if (!string.IsNullOrEmpty(tempFile))
            {
                if (File.Exists(tempFile))
                    File.Delete(tempFile);

                if (Directory.Exists(Path.GetDirectoryName(tempFile)))
                    Directory.Delete(Path.GetDirectoryName(tempFile),true);
            }

            ClientCommand.CustomCommand("DisableBusyIndicator");
        }

        /// <summary>
        /// Exports the existing database through the updater into a file named Entity.FileName
        /// inside a new temp folder. Returns that file's full path, or an empty string on failure.
        /// </summary>
        private string ExportToZip()
        {
            object extModule = TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine");

            // The temp path joined with a new GUID names a fresh folder; outSqlName is that folder
            // joined with FileName, so each run writes to its own folder.
            string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string outSqlName = Path.Combine(tempFile, Entity.FileName);
            // GetTempFileName creates an empty temp file, which is passed to the export as its log
            // and opened in Notepad if the export fails.
            string logFileName = Path.GetTempFileName();
            try
            {
                if (!Directory.Exists(tempFile))
                    Directory.CreateDirectory(tempFile);
                // The password is passed through Base64Helper.Encrypt before the call, as in
                // CheckDatabaseRequirement.
                TypeHelper.InvokeMethod(extModule, "ExportLocalDatabase", Entity.ExistingServer, Entity.ExistingUser, Base64Helper.Encrypt(Entity.ExistingPassword), Entity.ExistingDatabase, outSqlName, Entity.Timeout, logFileName);
            }
            catch (Exception ex)
            {
                Exception error = ex;
                // Calls made through reflection wrap the callee's exception in
                // TargetInvocationException, so the inner one is unwrapped to show the real cause.
                var tgte = ex as TargetInvocationException;
                if (tgte != null)
                    if (tgte.InnerException != null)
                        error = ex.InnerException;

                if (error is InvalidObjectInsideDatabaseException)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Il database da esportare contiente oggetti non validi. Vedere log per dettagli."));
                }
                else
                {
                    ClientCommand.ShowUserMessage(error);
                }
                // After the message the log opens in Notepad and any partial output file is
                // deleted; the empty return tells OnAction to stop.
                ProcessHelper.RunProcess("notepad.exe", null, logFileName);
                if (File.Exists(outSqlName))
                    File.Delete(outSqlName);
                return "";
            }

            // On success ServerTMPDirectory is cleared and ZippedApplicationDB gets only the file
            // name, without the folder.
            Entity.ServerTMPDirectory = string.Empty;
            Entity.ZippedApplicationDB = Path.GetFileName(outSqlName);
            return outSqlName;
        }

        /// <summary>
        /// Asks the updater for a DatabaseCheckRequirement on the existing database, using the
        /// encrypted password, TableList and Timeout. OnAction reads IsValid and FailedCheckList
        /// from the result.
        /// </summary>
        private DatabaseCheckRequirement CheckDatabaseRequirement()
        {
            object extModule = TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine");
            return (DatabaseCheckRequirement)TypeHelper.InvokeMethod(extModule,
                                                 "CheckDatabaseRequirementResult",
                                                 Entity.ExistingServer,
                                                 Entity.ExistingDatabase,
                                                 Entity.ExistingUser,
                                                 Base64Helper.Encrypt(Entity.ExistingPassword),                                                 
                                                 Entity.TableList,
                                                 Entity.Timeout
                                                 );
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Editing the new-database target clears the existing-source fields, and choosing
                // an existing source clears the new-database fields.
                case nameof(Entity.ServerTo):
                    EmptyExistingInfo();
                    break;
                case nameof(Entity.NewDBSource):
                    // A new source name also fills NewDescription and DatabaseTo, but only when
                    // they are still empty. For example, NewDBSource "Sales" with both fields
                    // blank sets both to "Sales".
                    if (string.IsNullOrEmpty(Entity.NewDescription))
                        Entity.NewDescription = Entity.NewDBSource;
                    if (string.IsNullOrEmpty(Entity.DatabaseTo))
                        Entity.DatabaseTo = Entity.NewDBSource;
                    EmptyExistingInfo();
                    break;
                case nameof(Entity.NewDescription):
                    EmptyExistingInfo();
                    break;
                case nameof(Entity.ExistingDBSource):

                    EmptyNewInfo();

                    // SysRelease comes from the version of the chosen source. It is cleared when
                    // the source is blank, and left as it was when the version is not valid.
                    if (!string.IsNullOrWhiteSpace(Entity.ExistingDBSource))
                    {
                        DBVersion ver = AlbeTorConfigurator.GetDBVersion(mServerCommand.AlbeTor, Entity.ExistingDBSource);
                        if (ver.IsValid)
                        {
                            Entity.SysRelease = ver.Release;
                        }
                    }
                    else
                    {
                        Entity.SysRelease = string.Empty;
                    }

                    // A non-empty source also loads its database, server, user and password into
                    // the FromDBSource fields.
                    if (!string.IsNullOrEmpty(Entity.ExistingDBSource))
                        CompleteExistingInfo();
                    break;
                // Only properties not handled above reach the base handler.
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Copies the connection data returned by LoadDBSourceInfo when the result exists and has
        /// no errors; otherwise the fields keep their values.
        /// </summary>
        private void CompleteExistingInfo()
        {
            ResultEntity r = mServerCommand.ExecuteAction("LoadDBSourceInfo", Entity);
            if (r != null && !r.MessageList.HasErrors)
            {
                DBSourceInfoResult res = r as DBSourceInfoResult;
                Entity.DatabaseFromDBSource = res.Database;
                Entity.ServerFromDBSource = res.Server;
                Entity.UserFromDBSource = res.User;
                Entity.PasswordFromDBSource = res.Password;
            }
        }

        /// <summary>
        /// Also clears ExistingDBSource itself and SysRelease, so the release comparison in
        /// OnBeforeAction starts from an empty value.
        /// </summary>
        private void EmptyExistingInfo()
        {
            Entity.ExistingDBSource = string.Empty;
            Entity.DatabaseFromDBSource = string.Empty;
            Entity.ServerFromDBSource = string.Empty;
            Entity.UserFromDBSource = string.Empty;
            Entity.PasswordFromDBSource = string.Empty;
            Entity.SysRelease = string.Empty;
        }

        /// <summary>
        /// Clears each field of the new-database section, target connection included.
        /// </summary>
        private void EmptyNewInfo()
        {
            Entity.NewDBSource = string.Empty;
            Entity.NewDescription = string.Empty;
            Entity.DatabaseTo = string.Empty;
            Entity.ServerTo = string.Empty;
            Entity.UserTo = string.Empty;
            Entity.PasswordTo = string.Empty;
        }

        /// <summary>
        /// Starts the server import, then blocks the calling thread. It polls CheckStatus every 30
        /// seconds until the import ends, an error is reported or a call throws, and invokes the
        /// callbacks on this same thread. WCF is enabled on this manager only for the duration of
        /// the loop.
        /// </summary>
        private void ExecuteImportAsync(Action<string, bool> callback, Action<Exception> exceptionCallback)
        {
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = true;
            mServerCommand.ExecuteAction("StartImport", Entity);
            while (true)
            { 
                try
                {
                    Thread.Sleep(30000);
                    ResultEntity r = mServerCommand.ExecuteAction("CheckStatus", Entity);
                    // OperationEnded is checked first, so a status with both flags set counts as
                    // success.
                    if (r.Data.Get<bool>("OperationEnded"))
                    {
                        callback(string.Empty, true);
                        break;
                    }
                    if (r.Data.Get<bool>("ErrorOccurred"))
                    {
                        // On error the server's log text is saved locally and its path is passed
                        // to the callback.
                        string logFile = SaveLog(r);
                        callback(logFile, false);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    exceptionCallback(ex);
                    break;
                }
            }
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = false;
        }

        private string SaveLog(ResultEntity r)
        {
            string content = r.Data.Get<string>("LogContent");
            content = content.Replace("[@rn]", Environment.NewLine);

            string fileName = Entity.ExistingDBSource + ".txt";

            string logFile = Path.Combine(Pellarex.EstroAF.Core.SystemHelper.GetAppDataFolder(), "PellaRex", "CloudLog", fileName);
            // The folder is created only when missing, so WriteAllText has a folder to write into.
            SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "CloudLog"), FolderCreateEnum.SkipIfExists);
            File.WriteAllText(logFile, content);

            return logFile;
        }

        /// <summary>
        /// Starts a process whose file name is the log path itself and does not wait for it.
        /// </summary>
        private void ShowLog(string fileName)
        {
            Process p = new Process();
            p.StartInfo.FileName = fileName;
            p.Start();
        }
        #endregion     
        #endregion
    }
}
