/*
 * Hosts the configurator's navigation surface inside a parent window and drives startup through a
 * chain of callbacks. INavigator.Show inserts the control into the window's Grid and waits for the
 * first Activated event. That event loads the client cache, then runs the app-config, extensions
 * and ZalnoLio checks in that order, each continuing only from the previous one's callback. Menu
 * navigation goes through MenuAreaFactory. A selection either swaps the area in the shared
 * ConfiguratorEntity, opens a folder in place, starts a license upload, or asks UINavigatorManager
 * to show an item by its type name. The busy indicator also acts as a close guard.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using System.Windows;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.CommandPattern;
using System.Reflection;
using Pellarex.EstroAF.Core;

using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using Microsoft.Win32;

namespace Configurator
{
    /// <summary>
    /// Interaction logic for UCNavigator.xaml
    /// </summary>
    public partial class UCNavigator : UserControl, INavigator, IUICommandReceiver
    {
        /// <summary>
        /// Token handed to every SafeInvoke. It falls back to CancellationToken.None when no source
        /// exists, though the constructor always creates one.
        /// </summary>
        CancellationToken CancellationToken
        {
            get
            {
                if (mCts != null)
                    return mCts.Token;
                return CancellationToken.None;
            }
        }

        /// <summary>
        /// Single view-model instance shared by all navigation methods. It becomes the parent
        /// window's DataContext once the app-config check lets startup continue.
        /// </summary>
        ConfiguratorEntity mConfiguratorEntity = new ConfiguratorEntity();
        

        /// <summary>
        /// Set in Show and nulled in Shutdown. Every cache load, ShowItem call and license upload
        /// goes through it.
        /// </summary>
        private UINavigatorManager mNavigatorManager;

        private Window mParentWindow;

        private CancellationTokenSource mCts;

        public UCNavigator()
        {
            InitializeComponent();
            mCts = new CancellationTokenSource();                       

            

           
        }

        

        #region INavigator Members

        /// <summary>
        /// Requires parent.Content to be a Grid, because the cast throws otherwise. Startup work is
        /// deferred to the window's first Activated event rather than done here.
        /// </summary>
        void INavigator.Show(Window parent, UINavigatorManager navigatorManager)
        {
            mNavigatorManager = navigatorManager;
            mParentWindow = parent;
            mParentWindow.Activated += new EventHandler(mParentWindow_Activated);

            Grid grid = (Grid)parent.Content;
            grid.Children.Add(this);

            // Attached to the OptionList itself. During the tunnelling PreviewKeyDown, this
            // handler therefore runs before the inner ListBox's Enter handler.
            mainOptionList.PreviewKeyDown += new KeyEventHandler(MainOptionList_PreviewKeyDown);
        }

        private void MainOptionList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool ctrl = ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control);
            bool alt = ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt);

            MenuItem mi = mainOptionList.SelectedItem;
            // Only items for which the factory returns no menu area qualify, so area entries are
            // never intercepted.
            if (mi != null && MenuAreaFactory.GetMenuArea(mi.Type) == null)
            {
                if (e.Key == Key.Enter)
                {
                    // Ctrl+Alt+Enter copies the item type's name to the clipboard and shows the
                    // name and type. Marking the event handled stops the inner list from also
                    // opening the item.
                    if (ctrl && alt)
                    {
                        Clipboard.SetText(mi.Type.ToString());
                        MessageBox.Show(string.Format("Name: {0}\r\nItem: {1}\r\n\r\nIl nome dell'item è stato copiato nella clipboard", mi.Name, mi.Type.ToString()), "Proprietà");
                        e.Handled = true;
                    }
                }
            }
        }

        void INavigator.ShowMessage(TextItem text, Action callback)
        {
            MessageBox.Show(text.Text);
            // MessageBox.Show is modal, so the callback runs only after the user dismisses the
            // message; a null callback is skipped.
            callback?.Invoke();
        }

        void INavigator.ShowMessage(Exception ex)
        {
            MessageBox.Show(ExceptionHelper.ToString(ex));
        }

        void INavigator.ShowNotification(TextItem title, MessageItem message)
        {
            MessageBox.Show(message.Text, title.Text);
        }

        void INavigator.Shutdown()
        {
            Dispose();
        }

        private void Dispose()
        {
            mNavigatorManager = null;
            mParentWindow = null;
        }

        #endregion

        #region IUICommandReceiver Members

        /// <summary>
        /// This receiver accepts no commands; any command sent to it throws.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            throw new NotSupportedException();
        }

        #endregion

        private void mParentWindow_Activated(object sender, EventArgs e)
        {
            // Unsubscribing first makes the startup chain run only on the first activation.
            // Removal with a new delegate works because delegate equality compares target and
            // method.
            mParentWindow.Activated -= new EventHandler(mParentWindow_Activated);
            // The close guard is attached only here, so it is not in place before the first
            // activation.
            mParentWindow.Closing += new System.ComponentModel.CancelEventHandler(mParentWindow_Closing);
            // The first lambda is the success path and the second handles a cache-load failure.
            // The view is only set up from inside the app-config check's continuation.
            mNavigatorManager.LoadClientCacheAsync(() =>
            {
                this.CheckAndUpdateAppConfig(() =>
                {
                    // Cast straight to bool, so the LicenseValid entry must hold a boolean by this
                    // point.
                    mConfiguratorEntity.LicenseValid = (bool)UserContext.Current.GetData("LicenseValid");
                    mParentWindow.DataContext = mConfiguratorEntity;
                    ShowMainMenu();

                    var versionBuilder = new StringBuilder();
                    versionBuilder.AppendFormat("Versione: {0}", EstroApplication.Current.Version);

                    // Tenant 1 gets no cloud id. For tenant 5 with an invalid license, the text
                    // after the version reads " - ID Cloud: 5 - File di Licenza da aggiornare.".
                    if (UserContextCore.Current.IdTenant != 1)
                    {
                        // aggiungo l'id cloud per cloud privati
                        versionBuilder.AppendFormat(" - ID Cloud: {0}", UserContextCore.Current.IdTenant);
                    }

                    if (!mConfiguratorEntity.LicenseValid)
                    {
                        versionBuilder.Append(" - File di Licenza da aggiornare.");
                    }
                    mConfiguratorEntity.Version = versionBuilder.ToString();
                    mConfiguratorEntity.License = $"Prodotto: {UserContextCore.Current.License.Product} - Licenza d'uso: {UserContextCore.Current.License.Usage}";

                    // Selection handling is wired only here, so choosing an item earlier in
                    // startup has no effect.
                    mainOptionList.OnSelected = (i) =>
                    {
                        ShowMenuItem(i);
                    };

                    // The busy flag is raised here and cleared only when the ZalnoLio step calls
                    // back. Until then the close guard refuses to close while extension or
                    // ZalnoLio work is pending.
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        busyIndicator.IsBusy = true;
                    }, this.CancellationToken);

                    this.CheckAndUpdateExtensions(() =>
                    {
                        this.CheckAndCreateZalnoLio(() =>
                        {
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                busyIndicator.IsBusy = false;
                            }, this.CancellationToken);
                        });
                    });
                });                
            }, (ex) =>
            {
                // On a cache-load failure, the busy flag is cleared so the window can still be
                // closed, then the exception is shown.
                this.Dispatcher.SafeInvoke(() =>
                {
                    busyIndicator.IsBusy = false;
                }, this.CancellationToken);               
                ((INavigator)this).ShowMessage(ex);
            });
        }

        void mParentWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // While the control is busy, the close is cancelled silently.
            e.Cancel = busyIndicator.IsBusy;

            if (!e.Cancel)
            {
                if (EstroApplication.Current.CanCloseApplication)
                {
                    if (UserMessage.Show("L'applicazione verrà chiusa, confermi l'operazione?", UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        // After confirmation, running work is aborted and this handler is detached
                        // so a later close of the window does not prompt again. The native close
                        // is then cancelled, the window is hidden, and shutdown is handed to
                        // EstroApplication.Close.
                        EstroApplication.Current.Abort();
                        mParentWindow.Closing -= new System.ComponentModel.CancelEventHandler(mParentWindow_Closing);
                        e.Cancel = true;
                        mParentWindow.Hide();

                        EstroApplication.Current.Close(false, () => { });
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    // When CanCloseApplication is false, the close is refused and a message is
                    // shown.
                    e.Cancel = true;
                    UserMessage.Show(new TextItem("Completare le operazioni sulle maschera aperte prima di chiudere l'applicazione", -1).Text, UserMessageButton.OK);
                }
            }
        }

        /// <summary>
        /// A missing key or a false value means no update, and the callback runs synchronously.
        /// Otherwise the UpdateExtensions item runs with a token. The token's Callback continues
        /// startup on success or closes the parent window on failure.
        /// </summary>
        private void CheckAndUpdateExtensions(Action callback)
        {
            if(!UserContext.Current.ExistData("HasToUpdateExtensions"))
            {
                callback();
                return;
            }
            if (!(bool)UserContext.Current.GetData("HasToUpdateExtensions"))
            {
                callback();
                return;
            }
            this.busyIndicator.IsBusy=true;
            UpdateExtensionsToken updateToken = new UpdateExtensionsToken();

            updateToken.Callback = () =>
            {
                this.busyIndicator.IsBusy = false;
                if (updateToken.Success)
                    callback();
                else 
                    this.mParentWindow.Close();
            };

            this.mNavigatorManager.ShowItem("UpdateExtensions", updateToken, ItemAction.None, null);
        }

        /// <summary>
        /// Uses the same gate as the extensions check, keyed on UpdateAppConfig and showing
        /// UpdateDBStructure. On success it first runs the continuation. It then offers a license
        /// upload when the token asks for one, and finally announces a restart and calls
        /// SafeRestartConfigurator, which ends this process.
        /// </summary>
        private void CheckAndUpdateAppConfig(Action callback)
        {
            if (!UserContext.Current.ExistData("UpdateAppConfig"))
            {
                callback();
                return;
            }
            if (!(bool)UserContext.Current.GetData("UpdateAppConfig"))
            {
                callback();
                return;
            }

            this.busyIndicator.IsBusy = true;

            UpdateAppConfigToken updateToken = new UpdateAppConfigToken();

            updateToken.Callback = () =>
            {
                this.busyIndicator.IsBusy = false;
                if (updateToken.Success)
                {
                    callback();
                    if (updateToken.UpdateLicense
                           &&
                        System.Windows.MessageBox.Show(this.mParentWindow, 
                                                        new TextItem("Per proseguire è necessario aggiornare la licenza.\r\nVuoi aggiornarla adesso?").Text, 
                                                        "Attenzione", 
                                                        MessageBoxButton.YesNo)== MessageBoxResult.Yes)                
                    {
                        this.AddOrUpdateLicense();
                    }

                    UserMessage.Show("Aggiornamento AppConfig terminato.\r\nIl Configuratore verrà riavviato in automatico.", UserMessageButton.OK);
                    SafeRestartConfigurator();
                }
                else
                    this.mParentWindow.Close();
            };

            this.mNavigatorManager.ShowItem("UpdateDBStructure", updateToken, ItemAction.None, null);
        }

        /// <summary>
        /// Uses the same gate keyed on HasToCreateZalnoLio; success continues startup and failure
        /// closes the parent window.
        /// </summary>
        private void CheckAndCreateZalnoLio(Action callback)
        {
            if (!UserContext.Current.ExistData("HasToCreateZalnoLio"))
            {
                callback();
                return;
            }
            if (!(bool)UserContext.Current.GetData("HasToCreateZalnoLio"))
            {
                callback();
                return;
            }

            this.busyIndicator.IsBusy = true;

            var creationToken = new CreateZalnoLioToken();
            creationToken.Callback = () =>
            {
                this.busyIndicator.IsBusy = false;
                if (creationToken.Success)
                {
                    callback();
                }
                else
                    this.mParentWindow.Close();
            };

            this.mNavigatorManager.ShowItem("CreateZalnoLio", creationToken, ItemAction.None, null);
        }

        /// <summary>
        /// Picks one xml file and uploads it. Private clouds use their own upload call; others also
        /// send the deployment id, tenant id and database source. Cancelling the dialog changes
        /// nothing. setBusy decides whether the busy indicator is raised here and cleared in
        /// EndUploadNewLicense.
        /// </summary>
        private void AddOrUpdateLicense(bool setBusy = true)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "File xml (*.xml)|*.xml";
            dlg.Multiselect = false;

            var parentWindow = WpfUtility.FindBaseContainer(this) as Window;

            if (dlg.ShowDialog(parentWindow) == true)
            {
                string pathSource = dlg.FileName;

                if (setBusy)
                {
                    this.busyIndicator.IsBusy = true;
                }

                if (UserContextCore.Current != null)
                {
                    // se è un cloud privato
                    if (UserContextCore.Current.IsPrivateCloud)
                    {
                        this.mNavigatorManager.UploadPrivateCloudLicense(pathSource, (result) =>
                        {
                            EndUploadNewLicense(setBusy, result);
                        });
                    }
                    else
                    {
                        this.mNavigatorManager.UploadNewLicense(pathSource,
                                                                UserContextCore.Current.IdDeployment,
                                                                UserContextCore.Current.IdTenant,
                                                                UserContextCore.Current.DatabaseInfo.DBSource, (result) =>
                        {
                            EndUploadNewLicense(setBusy, result);
                        });
                    }
                }
            }
        }

        private void EndUploadNewLicense(bool setBusy, ResultEntity result)
        {
            // Marshalled to the control's dispatcher, so it can touch UI elements whatever thread
            // the upload callback runs on.
            this.Dispatcher.SafeInvoke(() =>
            {
                if (setBusy)
                {
                    this.busyIndicator.IsBusy = false;
                }

                // A null result returns after the busy flag is cleared, leaving the list selection
                // as it was.
                if ((result == null)) return;

                if (result.HasMessages && result.MessageList.HasErrors)
                {
                    // Only the first message is shown, even when the list holds several errors.
                    UserMessage.Show(result.MessageList[0].Text, UserMessageButton.OK);
                }
                else
                {
                    if (UserMessage.Show(new TextItem("La licenza è stata aggiornata correttamente." + Environment.NewLine +
                                                      "Per rendere effettive le modifiche è necessario riavviare il Configuratore, si vuole procedere con il riavvio?").Text, UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        SafeRestartConfigurator();
                    }
                }

                mainOptionList.SelectedItem = null;

            }, CancellationToken);
         
        }
        /// <summary>
        /// Relaunches the running assembly with the current command-line arguments, skipping the
        /// first one, which is the program path. The current process is then killed in finally,
        /// whether or not the launch succeeded. A failed launch only shows a manual-restart message
        /// before that.
        /// </summary>
        private static void SafeRestartConfigurator()
        {
            try
            {                
                ProcessHelper.RunProcess(Assembly.GetExecutingAssembly().Location, null,
                                        String.Join(" ", Environment.GetCommandLineArgs().Skip(1)));
            }
            catch
            {
                UserMessage.Show(new TextItem("Riavvio Configuratore fallito, si prega di riavviare manualmente il programma.").Text, UserMessageButton.OK);
            }
            finally
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Back handler for the title image. None returns to the main menu, Folder returns to the
        /// area stored by SetMenuFolder, and any other type does nothing.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mConfiguratorEntity.CurrentMenuItemType == MenuItemType.None)
            {
                ShowMainMenu();
                return;
            }
            if (mConfiguratorEntity.CurrentMenuItemType == MenuItemType.Folder)
            {
                var menu = MenuAreaFactory.GetMenuArea(mConfiguratorEntity.CurrentFolderArea);
                mConfiguratorEntity.SetMenuArea(menu);
                return;
            }
        }

        private void ShowMainMenu()
        {
            var menu = MenuAreaFactory.GetMainMenu();
            mConfiguratorEntity.SetMenuArea(menu);
        }

        /// <summary>
        /// A null item is ignored. A menu area found for the type takes precedence over every other
        /// case. Otherwise LicenseAdd opens the license upload, Folder shows its children in place,
        /// and anything else is opened by the navigator manager using the type's name.
        /// </summary>
        private void ShowMenuItem(MenuItem item)
        {
            if (item == null)
                return;

            var menu = MenuAreaFactory.GetMenuArea(item.Type);
            if (menu != null)
            {
                mConfiguratorEntity.SetMenuArea(menu);
            }
            else if (item.Type == MenuItemType.LicenseAdd)
            {
                AddOrUpdateLicense();
            }
            else if (item.Type == MenuItemType.Folder)
            {
                mConfiguratorEntity.SetMenuFolder(item);
            }
            else
            {
                this.mNavigatorManager.ShowItem(item.Type.ToString());
            }
        }
    }
}
