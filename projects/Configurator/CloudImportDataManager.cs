/*
 * Sends a local SQL Server database to the server for import. Before Execute runs, OnBeforeAction
 * requires the source server, user and database and asks the facade whether the local database's
 * release matches SysRelease. OnDataChanged sets SysRelease from the chosen server-side source.
 * OnAction checks whether the local database has the same identity as the target and asks for
 * confirmation if it differs. It then exports the database to a zip in a unique temporary folder,
 * uploads the zip, starts the server import and polls until it finishes. Every outcome after the
 * export calls CleanTempFiles, which removes the zip and its folder and turns off the busy
 * indicator.
 */
using System;
using System.Diagnostics;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Online;

namespace Configurator
{
    public class CloudImportDataManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and null until then. It is used for the identity check, the upload
        /// proxy, the polling and the release lookup.
        /// </summary>
        private ActionViewCommand mServerCommand;

        public CodeControlDescriptor ExistingDBSource { get; protected set; }

        public CloudImportDataManager()
        {
        }

        /// <summary>
        /// Typed view of mEntity, null when the entity is of another type.
        /// </summary>
        public new CloudImportDataEntity Entity => this.mEntity as CloudImportDataEntity;

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();

            this.ExistingDBSource.ViewName = "DBSources";
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messages = base.OnBeforeAction(action);

            if (messages == null)
                messages = new MessageList();

            if (action == "Execute")
            {
                // Same required-field checks as for the target, bound to the Existing* property
                // names.
                if (String.IsNullOrWhiteSpace(Entity.ExistingServer) ||
                    String.IsNullOrWhiteSpace(Entity.ExistingUser) ||
                    String.IsNullOrWhiteSpace(Entity.ExistingDatabase))
                {
                    if (String.IsNullOrWhiteSpace(Entity.ExistingDatabase))
                        messages.Add(new MessageItem("Specificare un Database SQL di destinazione.", -1, "ExistingDatabase", MessageType.Error));
                    if (String.IsNullOrWhiteSpace(Entity.ExistingServer))
                        messages.Add(new MessageItem("Specificare un Server SQL di destinazione.", -1, "ExistingServer", MessageType.Error));
                    if (String.IsNullOrWhiteSpace(Entity.ExistingUser))
                        messages.Add(new MessageItem("Specificare l'utente di login per il SQL di destinazione.", -1, "ExistingUser", MessageType.Error));
                }

                if (!messages.IsEmpty)
                    return messages;

                var facade = TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine");

                // Any exception from CheckSysRelease is reported as a failed connection to the
                // source database.
                bool retVal = false;
                try
                {
                    retVal = (bool)TypeHelper.InvokeMethod(facade, "CheckSysRelease",
                           new[] { this.Entity.SysRelease, this.Entity.ExistingServer, this.Entity.ExistingUser, this.Entity.ExistingPassword ?? string.Empty, this.Entity.ExistingDatabase });
                }
                catch (Exception)
                {
                    messages.Add(new MessageItem("Connessione al database di origine fallita. Verificare i dati di collegamento !", -1, MessageType.Error));

                    return messages;
                }

                // False means the two releases differ. The error is added here and the list is
                // returned below.
                if (!retVal)
                {
                    messages.Add(new MessageItem("Impossibile continuare le release dei due database non coincidono", -1, MessageType.Error));
                }
            }

            return messages;
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
            {
                if (UserContextCore.Current.IdTenant != 1)
                    return false;

                return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Execute")
            {
                // Returns false only when the identity differs and the user declines; nothing runs
                // then and the busy indicator is never enabled.
                if(CheckSameIdDatabase())
                {
                    ClientCommand.CustomCommand("EnableBusyIndicator", null);

                    string tempFile = ExportToZip();

                    // An empty path means the export failed and the user has already seen the
                    // exception.
                    if (string.IsNullOrEmpty(tempFile))
                    {
                        ClientCommand.CustomCommand("DisableBusyIndicator", null);
                        return;
                    }

                    var proxy = new CloudImportDataProxy();

                    CloudImportDataProxyArg proxyArg = new CloudImportDataProxyArg();

                    proxyArg.ServerCommand = this.mServerCommand;

                    proxyArg.Entity = this.Entity;

                    proxyArg.Manager = this;

                    // The upload runs first; the server import starts only from its success
                    // callback. Each of the three endings, success or error, calls CleanTempFiles.
                    BinaryFileEntity.UploadAsync(tempFile, proxy, proxyArg,
                    () =>
                    {
                        ExecuteImportAsync((logFileName, success) =>
                        {
                            if (success)
                            {
                                ClientCommand.ShowUserMessage(new TextItem("Importazione dati terminata con successo"));
                            }
                            else
                            {
                                if (ClientCommand.ShowUserMessage(new TextItem("Importazione dati terminata con errori.\r\nSi desidera visualizzare il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                {
                                    ShowLog(logFileName);
                                }
                            }

                            CleanTempFiles(tempFile);
                        },
                        ex =>
                        {
                            ClientCommand.ShowUserMessage(ex);

                            CleanTempFiles(tempFile);
                        });
                    },
                    ex =>
                    {
                        ClientCommand.ShowUserMessage(ex);

                        CleanTempFiles(tempFile);
                    });
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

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
        /// Starts StartImportData, then polls CheckStatus every 30 seconds on the calling thread. A
        /// run with OperationEnded set counts as success even if ErrorOccurred is also set. An
        /// exception during a check ends the loop through exceptionCallback.
        /// </summary>
        private void ExecuteImportAsync(Action<string, bool> callback, Action<Exception> exceptionCallback)
        {
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = true;

            this.mServerCommand.ExecuteAction("StartImportData", this.Entity);

            while (true)
            {
                System.Threading.Thread.Sleep(30000);

                try
                {
                    var result = mServerCommand.ExecuteAction("CheckStatus", this.Entity);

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

        /// <summary>
        /// Invoke ExportLocalDatabase and return the path to the zipped content
        /// </summary>
        private string ExportToZip()
        {
            var facade = TypeHelper.Create("Pellarex.DatabaseUpdaterFacadeWrapper, ConfiguratorEngine");

            // A new GUID-named folder under the system temp path keeps each export's zip separate.
            var tempFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            var exportedFileName = Path.Combine(tempFolder, Entity.FileName);

            try
            {
                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);

                // The password goes through Base64Helper.Encrypt. Timeout is passed unchanged,
                // unlike the backup import, which multiplies it by 60.
                TypeHelper.InvokeMethod(facade, "ExportLocalDatabase",
                new object[] { this.Entity.ExistingServer, this.Entity.ExistingUser, Base64Helper.Encrypt(this.Entity.ExistingPassword), this.Entity.ExistingDatabase,
                    exportedFileName, Entity.Timeout });
            }
            catch(Exception e)
            {
                ClientCommand.ShowUserMessage(e);
                
                // Removes any partly written zip; the empty return tells OnAction to stop.
                if (File.Exists(exportedFileName))
                    File.Delete(exportedFileName);

                return "";
            }

            // Only the zip's file name is stored for the server, and ServerTMPDirectory is cleared
            // before the upload.
            Entity.ServerTMPDirectory = string.Empty;
            Entity.ZippedApplicationDB = Path.GetFileName(exportedFileName);

            return exportedFileName;
        }

        private String SaveLog(ResultEntity r)
        {
            var log = r.Data.Get<string>("LogContent").Replace("[@rn]", Environment.NewLine);

            var fileName = this.Entity.ExistingDBSource + ".txt";

            var logFileName = Path.Combine(SystemHelper.GetAppDataFolder(),"PellaRex", "CloudLog", fileName);

            SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "CloudLog"), FolderCreateEnum.CreateTree);

            File.WriteAllText(logFileName, log);

            return logFileName;
        }

        private void ShowLog(string fileName)
        {
            Process p = new Process();
            p.StartInfo.FileName = fileName;
            p.Start();
        }

        /// <summary>
        /// Expects a path produced by ExportToZip, because the whole containing folder is deleted
        /// recursively. It also disables the busy indicator, so it runs on every ending that
        /// follows the export.
        /// </summary>
        private void CleanTempFiles(string tempFile)
        {
            if (File.Exists(tempFile))
                File.Delete(tempFile);

            if (Directory.Exists(Path.GetDirectoryName(tempFile)))
                Directory.Delete(Path.GetDirectoryName(tempFile), true);

            ClientCommand.CustomCommand("DisableBusyIndicator", null);

        }
        /// <summary>
        /// Builds a database object by reflection from the source connection fields, reads its id
        /// and, if one is found, stores it in SourceIdDatabase and asks the server with
        /// CheckIdDatabase. An empty or missing id returns true without asking.
        /// </summary>
        public bool CheckSameIdDatabase()
        {
            var type = Type.GetType("Pellarex.EstroAF.DataDBFactory, DataDB");

            // Uses the value at index 0 of the enum values, which Enum.GetValues returns in order
            // of value.
            Array arrayDB = Enum.GetValues(Type.GetType("Pellarex.EstroAF.DataDBType, DataDB"));

            object db = TypeHelper.InvokeStaticMethod(type,
                    "DBCreate",
                    new object[] {arrayDB.GetValue(0), Entity.ExistingServer, Entity.ExistingDatabase,
                Entity.ExistingUser, Base64Helper.Encrypt(Entity.ExistingPassword)});

            var idDatabase = TypeHelper.InvokeStaticMethod(Type.GetType("Pellarex.EstroAF.DatabaseHelper, DataDB"), "GetIdDatabase", new object[] { db }) as string;

            if (!string.IsNullOrEmpty(idDatabase))
            {
                Entity.SourceIdDatabase = idDatabase;

                var result = this.mServerCommand.ExecuteAction("CheckIdDatabase", Entity);

                // Only the presence of the DifferentIdDatabase key matters, not its value. When it
                // is present, the user's answer decides the result.
                if (result.Data.Contains("DifferentIdDatabase"))
                    return ClientCommand.ShowUserMessage(new TextItem("Il database da aggiornare non è una copia del database sorgente, si vuole procedere comunque?"), UserMessageButton.YesNo) == UserMessageResult.Yes;
            }


            return true;
        }
    }
}
