/*
 * Drives the SDK package import screen. Execute reads the chosen zip locally and loads its
 * contents into the entity. It then uploads the file, waiting for the upload to finish, and asks
 * the server to install the selected customizations. Enabling, disabling and uninstalling act on
 * the package row selected in PackagesList. For each of these, the package name is stored on the
 * entity only for the duration of the server call. After any successful server action the entity
 * is cleared and its package list is replaced with the one the server returns. Description opens a
 * modal showing the selected row's text.
 */
using System;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Configurator;
using System.Threading;

namespace Configurator
{
    public class ImportSDKManager : UIManagerBase
    {
        protected ActionViewCommand mServerCommand;
        /// <summary>
        /// Set only inside UploadFile: reset before each upload and raised by the error callback.
        /// Execute reads it after UploadFile returns to stop before installation.
        /// </summary>
        private bool mUploadFailed;
        public ListViewControlDescriptor PackagesList { get; set; }

        public ImportSDKEntity Entity
        {
            get
            {
                return (ImportSDKEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();
        }

        /// <summary>
        /// Returns the read messages so the caller can stop on errors. The entity is loaded from
        /// the package whenever the read gave no errors.
        /// </summary>
        private MessageList ReadZipContent()
        {
            ImportPackageDTO package = null;
            try
            {
                package = PackagesHelper.ReadZipContent(Entity.ZipLocalFullPath);
                // Warnings alone are shown to the user but do not stop the import; only errors
                // keep the entity from loading.
                if (package.Messages.HasErrors || package.Messages.HasWarnings)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Analisi zip", -1), package.Messages);
                }
                if (!package.Messages.HasErrors)
                {
                    Entity.Load(package);
                }
            }
            catch (Exception)
            {
                // If the exception came after the package was read, its own messages are kept and
                // the extra error is added to them. Otherwise a fresh list holds only that error,
                // so the caller sees HasErrors either way.
                var messages = package != null ? package.Messages : new MessageList();
                messages.Add(new MessageItem("Non è stato possibile leggere correttamente il contenuto del pacchetto selezionato", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Pacchetto non valido", -1), messages);
                return messages;
            }
            return package.Messages;
        }

        private MessageList ReadZipContent_OLD()
        {
            return null;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "CMEnablePackage":
                    // Enable is offered only for a selected row that is currently disabled, and
                    // Disable only for one that is enabled; with no selection both are off.
                    if(PackagesList.CurrentItem != null)
                    {
                        return !((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).Enabled;
                    }
                    return false;
                case "CMDisablePackage":
                    if (PackagesList.CurrentItem != null)
                    {
                        return ((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).Enabled;
                    }
                    return false;
                case "Execute":
                    return true;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Execute":
                    // Returning a non-empty message list here keeps Execute from running when no
                    // zip has been chosen.
                    if (string.IsNullOrEmpty(Entity.ZipLocalFullPath))
                    {
                        return new MessageList() { new MessageItem("Selezionare un pacchetto da installare", -1, MessageType.Error) }; ;
                    }
                    break;
                case "CMPackageDescription":
                    // A row flagged as not properly installed gets an error instead of a
                    // description modal.
                    if (((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).NotProperlyInstalled)
                    {
                        return new MessageList() { new MessageItem("Pacchetto non installato correttamente, impossibile leggere la descrizione", -1, MessageType.Error) };
                    }
                    break;
            }

            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            ResultEntity result;
            if (action == "CMEnablePackage")
            {
                // The name is set only for this call and reset to empty right after, so the entity
                // sent with later actions does not carry it. Disable and uninstall below follow
                // the same pattern.
                this.Entity.EnablePackageName = ((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).Name;
                result = mServerCommand.ExecuteAction("CMEnablePackage", Entity);
                this.Entity.EnablePackageName = string.Empty;
                if (!result.MessageList.HasErrors)
                {
                    // On success the entity is cleared and, when the result has a Packages entry,
                    // the package list is taken from the server's reply.
                    Entity.Clear();
                    if (result.Data.Keys.Contains("Packages"))
                    {
                        Entity.Packages = result.Data["Packages"] as ObservableList<ImportSDKPackagesRowEntity>;
                    }
                    ClientCommand.ShowUserMessage(new TextItem("Abilitazione avvenuta con successo", -1));
                }
                else
                {
                    ClientCommand.ShowUserMessage(new TextItem("Abilitazione non completata effettuare una nuova abilitazione manuale", -1), result.MessageList);
                }
            }
            else if (action == "CMDisablePackage")
            {
                this.Entity.DisablePackageName = ((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).Name;
                result = mServerCommand.ExecuteAction("CMDisablePackage", Entity);
                this.Entity.DisablePackageName = string.Empty;
                if (!result.MessageList.HasErrors)
                {
                    Entity.Clear();
                    if (result.Data.Keys.Contains("Packages"))
                    {
                        Entity.Packages = result.Data["Packages"] as ObservableList<ImportSDKPackagesRowEntity>;
                    }
                    ClientCommand.ShowUserMessage(new TextItem("Disabilitazione avvenuta con successo", -1));
                }
                else
                {
                    ClientCommand.ShowUserMessage(new TextItem("Disabilitazione non completata effettuare una nuova disabilitazione manuale", -1), result.MessageList);
                }
            }
            else if (action == "CMUninstallPackage")
            {
                this.Entity.UninstallPackageName = ((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).Name;
                result = mServerCommand.ExecuteAction("CMUninstallPackage", Entity);
                this.Entity.UninstallPackageName = string.Empty;
                if (!result.MessageList.HasErrors)
                {
                    Entity.Clear();
                    if (result.Data.Keys.Contains("Packages"))
                    {
                        Entity.Packages = result.Data["Packages"] as ObservableList<ImportSDKPackagesRowEntity>;
                    }
                    ClientCommand.ShowUserMessage(new TextItem("Disinstallazione avvenuta con successo", -1));
                }
                else
                {
                    ClientCommand.ShowUserMessage(new TextItem("Disinstallazione non completata effettuare una nuova installazione del pacchetto", -1), result.MessageList);
                }
            }
            else if (action == "CMPackageDescription")
            {
                var entity = mServerCommand.GetEntity<PackageDescriptionEntity>("PackageDescription");
                entity.Description = ((ImportSDKPackagesRowEntity)PackagesList.CurrentItem).Description;
                ClientCommand.ShowModal<PackageDescriptionEntity>("PackageDescription", entity);
            }
            else if (action == "Execute")
            {
                // Any read error stops the whole sequence before the upload. Warnings let it go
                // on.
                if (!this.ReadZipContent().HasErrors)
                {
                    this.UploadFile();
                    // An upload error was already shown by the error callback, so the method just
                    // returns.
                    if (mUploadFailed)
                    {
                        return;
                    }
                    // Reset on every run, so database sources picked in an earlier install are not
                    // sent again.
                    Entity.DBSourcedToUpdate = null;
                    if (Entity.EnableTestPackage)
                    {
                        // With test packages enabled, a selected SQL item makes the user choose
                        // target database sources, and closing that modal without a result cancels
                        // the install. With no selected SQL item, the user must confirm with Yes
                        // instead.
                        if (this.Entity.SDKItems.FirstOrDefault(a => a.ItemType == SDKItemType.SqlItem && a.IsSelected == TempTableColumnIsSelected.Selected) != null)
                        {
                            var res = ClientCommand.ShowModal("ChooseDBSourceForSqlSDK");
                            if (res != null)
                            {
                                Entity.DBSourcedToUpdate = res as ObservableList<DBSourceForSqlSDKEntity>;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (ClientCommand.ShowUserMessage(new TextItem("Le personalizzazioni selezionate saranno installate sul server, si vuole procedere con l'operazione?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                return;
                            }
                        }
                    }
                    // The server installs from the uploaded zip using the entity's selections and,
                    // when set, DBSourcedToUpdate.
                    result = mServerCommand.ExecuteAction("UpdateCustomizationFromZip", Entity);
                    if (!result.MessageList.HasErrors)
                    {
                        Entity.Clear();
                        if (result.Data.Keys.Contains("Packages"))
                        {
                            Entity.Packages = result.Data["Packages"] as ObservableList<ImportSDKPackagesRowEntity>;
                        }
                        ClientCommand.ShowUserMessage(new TextItem("Installazione avvenuta con successo", -1));
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Installazione non completata per i seguenti errori:", -1), result.MessageList);
                    }
                }
            }
        }

        private void UploadFile()
        {
            if (!string.IsNullOrEmpty(Entity.ZipLocalFullPath))
            {
                var fileProxy = new ExtensionZipFileProxy();
                var proxyArg = new ExtensionZipProxyArg()
                {
                    Entity = this.Entity,
                    Manager = this,
                    ServerCommand = mServerCommand
                };
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                // Reset before starting, so a failure from a previous run does not block this one.
                mUploadFailed = false;
                BinaryFileEntity.UploadAsync(Entity.ZipLocalFullPath, fileProxy, proxyArg, () =>
                {
                    ewh.Set();
                }, ex =>
                {
                    // The flag is set before the handle is signalled, so it is already true when
                    // the waiting thread resumes and Execute checks it.
                    mUploadFailed = true;
                    ewh.Set();
                    ClientCommand.ShowUserMessage(ex);
                });

                // Blocks until either callback signals the handle, making the upload complete
                // before the install request is sent.
                ewh.WaitOne();
            }
        }
    }
}
