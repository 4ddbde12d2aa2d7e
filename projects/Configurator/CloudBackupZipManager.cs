/*
 * Restores a server-side cloud backup into a new SQL Server database on this machine. Before
 * Execute runs, OnBeforeAction requires a target server, user and database name, checks that the
 * connection works and refuses a database name that already exists. OnAction then asks the server
 * to start the export and polls until it finishes. On success it downloads the zip into an
 * app-data folder, imports it through a facade created by reflection, reports the outcome and
 * removes the temporary files. The command created in OnInit is shared by the polling, the
 * download proxy argument and the release lookup in OnDataChanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class CloudBackupZipManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and null until then. It carries every server action, is handed to the
        /// download proxy and supplies the connection object for the release lookup.
        /// </summary>
        private ActionViewCommand mServerCommand;

        /// <summary>
        /// OnInit dereferences this descriptor, so it must already be assigned when OnInit runs.
        /// </summary>
        public CodeControlDescriptor ExistingDBSource { get; protected set; }

        public CloudBackupZipManager()
        {
        }

        /// <summary>
        /// Typed view of mEntity. It is null when the entity is of another type, and the members
        /// below would then throw.
        /// </summary>
        public new CloudBackupZipEntity Entity => this.mEntity as CloudBackupZipEntity;

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();

            this.ExistingDBSource.ViewName = "DBSources";
        }

        protected override bool OnAllowAction(string action)
        {
            // Template actions are refused for any tenant other than 1; for tenant 1 the base
            // class decides.
            if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
            {
                if (UserContextCore.Current.IdTenant != 1)
                    return false;

                return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // The base may return null, so an empty list is substituted before messages are added.
            MessageList messages = base.OnBeforeAction(action);

            if (messages == null)
                messages = new MessageList();

            if (action == "Execute")
            {
                // Each blank field adds its own error tied to its property name, so a blank server
                // and a blank user give two messages.
                if (String.IsNullOrWhiteSpace(Entity.CreateServer) ||
                    String.IsNullOrWhiteSpace(Entity.CreateUser) ||
                    String.IsNullOrWhiteSpace(Entity.CreateDatabase))
                {
                    if (String.IsNullOrWhiteSpace(Entity.CreateDatabase))
                        messages.Add(new MessageItem("Specificare un Database SQL di destinazione.", -1, "CreateDatabase", MessageType.Error));
                    if (String.IsNullOrWhiteSpace(Entity.CreateServer))
                        messages.Add(new MessageItem("Specificare un Server SQL di destinazione.", -1, "CreateServer", MessageType.Error));
                    if (String.IsNullOrWhiteSpace(Entity.CreateUser))
                        messages.Add(new MessageItem("Specificare l'utente di login per il SQL di destinazione.", -1, "CreateUser", MessageType.Error));
                }

                // Stops before any database call when a required field is missing.
                if (!messages.IsEmpty)
                    return messages;

                // The facade is created from an assembly-qualified type name, so that assembly
                // must load at runtime. Its results are cast straight to bool.
                var facade = TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine");

                // A null password is sent as an empty string.
                if(!(bool)TypeHelper.InvokeMethod(facade, "CheckConnection",
                       new[] { this.Entity.CreateServer, this.Entity.CreateUser, this.Entity.CreatePassword ?? string.Empty }))
                {
                    messages.Add(new MessageItem("Connessione al database di destinazione fallita. Verificare i dati di collegamento!", -1, MessageType.Error));

                    return messages;
                }

                // The import creates the database, so an existing name stops the action here.
                if ((bool)TypeHelper.InvokeMethod(facade, "CheckExistDatabase",
                        new[] { this.Entity.CreateServer, this.Entity.CreateUser, this.Entity.CreatePassword, this.Entity.CreateDatabase }))
                {
                    messages.Add(new MessageItem("Database già esistente sul SQL Server locale, impossibile continuare", -1, MessageType.Error));

                    return messages;
                }
            }

            return messages;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if(action == "Execute")
            {
                ClientCommand.CustomCommand("EnableBusyIndicator", null);

                // The first callback gets the log path and the server's success flag. The second
                // gets any exception raised while polling. The backup is downloaded only on
                // success.
                ExecuteImportAsync((logFileName, success) =>
                {
                    if (success)
                    {
                        var proxy = new CloudBackupZipProxy();

                        CloudBackupZipProxyArg proxyArg = new CloudBackupZipProxyArg();

                        proxyArg.ServerCommand = this.mServerCommand;

                        proxyArg.Entity = this.Entity;

                        proxyArg.Manager = this;

                        // Fixed folder under app data; CleanTempFiles deletes it completely after
                        // each download outcome.
                        var tempFolder = Path.Combine(SystemHelper.GetAppDataFolder() ,"PellaRex" ,"CloudZipFile");

                        string localZippedFileName = Path.Combine(tempFolder, Entity.FileName);

                        SetupHelper.FolderCreate(tempFolder, FolderCreateEnum.CreateTree);

                        String log = null;

                        BinaryFileEntity.DownloadAsync(localZippedFileName, proxy, proxyArg,
                        () =>
                        {
                            // A null or whitespace result from ImportDatabase counts as success;
                            // any other text is the error log.
                            log = ImportDatabase(localZippedFileName);

                            if (!string.IsNullOrWhiteSpace(log))
                            {
                                if (ClientCommand.ShowUserMessage(new TextItem("Importazione dati terminata con errori.\r\nSi desidera visualizzare il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                {
                                    // The log is named after the target database and written line
                                    // by line after splitting on '\n'.
                                    var fileName = this.Entity.CreateDatabase + ".txt";

                                    var logFilePath = Path.Combine(SystemHelper.GetAppDataFolder() ,"PellaRex" ,"CloudLog", fileName);

                                    SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "CloudLog"), FolderCreateEnum.CreateTree);

                                    File.WriteAllLines(logFilePath, log.Split('\n'));

                                    ShowLog(logFilePath);
                                }
                            }
                            else
                            {
                                ClientCommand.ShowUserMessage(new TextItem("Creazione database terminata con successo"));
                            }

                            CleanTempFiles(localZippedFileName, tempFolder);
                        },
                        ex =>
                        {
                            ClientCommand.ShowUserMessage(ex);

                            CleanTempFiles(localZippedFileName, tempFolder);
                        });
                    }
                    else
                    {
                        // Here the log path comes from SaveLog, which wrote the server-side log.
                        if (ClientCommand.ShowUserMessage(new TextItem("Importazione dati terminata con errori.\r\nSi desidera visualizzare il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            ShowLog(logFileName);
                        }
                    }
                },
                ex =>
                {
                    ClientCommand.ShowUserMessage(ex);
                });
            }
        }

        /// <summary>
        /// The password is passed through Base64Helper.Encrypt, and Timeout is multiplied by 60, so
        /// 5 becomes 300. The result is null if the facade returns something other than a string.
        /// </summary>
        private string ImportDatabase(string localZippedFileName)
        {
            return TypeHelper.InvokeMethod(TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine"), "ImportDatabaseLocal",
                new object[] { this.Entity.CreateServer, this.Entity.CreateUser, Base64Helper.Encrypt(this.Entity.CreatePassword),
                    this.Entity.CreateDatabase, localZippedFileName, Entity.Timeout * 60 }) as string;
        }

        /// <summary>
        /// Both existence checks let this run even if the file or folder is already gone. The
        /// folder is deleted recursively with everything in it.
        /// </summary>
        private void CleanTempFiles(string localZippedFileName, string tempFolder)
        {
            if (File.Exists(localZippedFileName))
            {
                File.Delete(localZippedFileName);
            }

            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // SysRelease follows the selected source. It takes the release from GetDBVersion when
            // that result is valid, stays as it was when invalid, and is emptied when the
            // selection is cleared.
            if (e.Property == "ExistingDBSource")
            {
                if (!string.IsNullOrWhiteSpace(Entity.ExistingDBSource))
                {
                    var dbVersion = AlbeTorConfigurator
                                        .GetDBVersion(this.mServerCommand.AlbeTor, Entity.ExistingDBSource);

                    if (dbVersion.IsValid)
                    {
                        this.Entity.SysRelease = dbVersion.Release;
                    }
                }
                else
                {
                    Entity.SysRelease = string.Empty;
                }
            }
        }

        /// <summary>
        /// EnableWCF stays on for the whole server exchange: the export start and every status
        /// check. The method returns only after one of the callbacks has run.
        /// </summary>
        private void ExecuteImportAsync(Action<string, bool> callback, Action<Exception> exceptionCallback)
        {
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = true;

            this.mServerCommand.ExecuteAction("StartExportData", this.Entity);

            while (true)
            {
                // Waits 30 seconds before every check, the first one included. The wait blocks the
                // calling thread, and there is no overall limit.
                System.Threading.Thread.Sleep(30000);

                try
                {
                    var result = mServerCommand.ExecuteAction("CheckStatus", this.Entity);

                    // OperationEnded is tested first, so if both flags are set the run counts as a
                    // success.
                    if (result.Data.Get<bool>("OperationEnded"))
                    {
                        callback("", true);
                        break;
                    }

                    if (result.Data.Get<bool>("ErrorOccurred"))
                    {
                        var logFileName = SaveLog(result);

                        callback(logFileName, false);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // A failing status check is reported and polling stops.
                    exceptionCallback(ex);
                    break;
                }
            }

            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = false;
        }

        private String SaveLog(ResultEntity r)
        {
            var log = r.Data.Get<string>("LogContent").Replace("[@rn]", Environment.NewLine);

            var fileName = this.Entity.ExistingDBSource + ".txt";

            var logFileName = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "CloudLog", fileName);

            SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "CloudLog"), FolderCreateEnum.CreateTree);

            File.WriteAllText(logFileName, log);

            return logFileName;
        }

        /// <summary>
        /// Starts a process with the log path as its file name.
        /// </summary>
        private void ShowLog(string fileName)
        {
            Process p = new Process();
            p.StartInfo.FileName = fileName;
            p.Start();
        }
    }
}
