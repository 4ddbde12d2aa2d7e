/*
 * Runs a pivot data query window and the item that opens a data query window from the
 * application's list of queries. Init creates the PivotDataQueryServiceClient that most actions
 * use. ShowItem then reads the query configuration into mConfig before showing the window, and the
 * settings, template and ribbon hooks all read that configuration, so Init and ShowItem must run
 * first. Commands from child controls either call the service client (actions, auto-complete) or
 * open dialogs that load or save pivot layouts and write the chosen layout into the bound entity.
 * DataQueryItem reuses its window on later Show calls and removes itself from the application's
 * collection once that window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;

namespace Pellarex.EstroAF.WPF
{
    public partial class WindowPivotDataQueryBase : ItemWindowBase, IPivotDatalistDetailReader
    {
        /// <summary>
        /// Listeners receive the selected row's details through DataQuerySelectedItemArg, which
        /// carries an item name and a primary key value.
        /// </summary>
        public event SelectRowEventHandler OnSelectItem;
        public delegate void SelectRowEventHandler(object source, DataQuerySelectedItemArg e);

        /// <summary>
        /// Set true after a Refresh that ends without mErrorOccured, and reset to false after a
        /// Clean without error. AllowAction enables Clean only while it is true.
        /// </summary>
        private bool mPivotDataQueryDataLoaded = false;
        private ESListView mResultListView;
        /// <summary>
        /// Filled in the ReadConfigAsync callback in ShowItem and null until then. AllowAction, the
        /// settings, the templates and the ribbon menus all read it.
        /// </summary>
        private PivotDataQueryConfig mConfig;
        /// <summary>
        /// Created in Init from the menu item name; Dispose disposes it and sets it to null.
        /// </summary>
        private PivotDataQueryServiceClient mPivotDataQueryItemServiceClient;

        /// <summary>
        /// Through the detail reader interface this window reports no list name.
        /// </summary>
        string IPivotDatalistDetailReader.ListName { get { return null; } }

        public WindowPivotDataQueryBase()
        {
            // Makes WPF look up the default style by this type, so OnApplyTemplate works with this
            // class's own template.
            DefaultStyleKey = typeof(WindowPivotDataQueryBase);
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // In the designer it stops here, so the runtime-only registrations below are not made.
            if (WpfUtility.IsDesignMode(this))
            {
                return;
            }
      
            mValidationCommands.Add("Refresh");

            UIManager.DynamicContainers.HiddenContainers.Add("Results");
        }

        
        /// <summary>
        /// Writes the exported bytes to the given path, then opens the file with the shell's
        /// associated program. If the write fails, a message is shown and the method returns before
        /// the launch; the finally clears the busy indicator on both paths. If the launch fails, a
        /// new exception is thrown whose text includes the path.
        /// </summary>
        private void GenerateExportFile(byte[] fileBytes, string excellFilePath)
        {
            try
            {
                SerializeHelper.BinaryToFile(fileBytes, excellFilePath);
            }
            catch (Exception ex)
            {
                this.ShowUserMessage(new Exception("Non è stato possibile salvare il file in quanto aperto da un'altra applicazione.", ex));
                return;
            }
            finally
            {
                UnsetBusyIndicator();
            }

            // The file is launched only when the path is non-empty and the file exists after the
            // write.
            if (!string.IsNullOrEmpty(excellFilePath) && File.Exists(excellFilePath))
                try
                {
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = excellFilePath
                    });
                }
                catch (Exception)
                {
                    throw new Exception(new TextItem("Non è stato possibile avviare Excel per la visualizzazione del file esportato \"{0}\" ! Verificare che l'applicativo od un viewer Microsoft sia correttamente installato !", -1, new string[] { excellFilePath }).Text);
                }


        }

        /// <summary>
        /// Says whether an action is enabled for the current user. Refresh needs area execute
        /// rights and menu Execute rights. SelectTemplate needs insert rights, menu Insert rights
        /// and a template. TemplateDeny blocks saving, deleting and defaulting templates, and
        /// deleting, defaulting and ShowModel also need a template.
        /// </summary>
        protected override bool AllowAction(string action)
        {
            try
            {
                switch (action)
                {
                    case "Refresh":
                        return UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                               UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Execute");
                    case "SelectTemplate":
                        return UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert &&
                               UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert") && mConfig.HasTemplate;

                    case "SaveTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny)
                        {
                            return false;
                        }
                        return true;

                    case "DeleteTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny || !mConfig.HasTemplate)
                        {
                            return false;
                        }
                        return true;
                    case "MakeDefaultTemplate":
                        return !UserContextCore.Current.UserSecurity.TemplateDeny && mConfig.HasTemplate;
                    case "ShowModel":
                        return mConfig.HasTemplate;

                    // Clean becomes available only after a Refresh has loaded data.
                    case "Clean":
                        return mPivotDataQueryDataLoaded;
                }
                // Any action not listed above uses the base window's rules.
                return base.AllowAction(action);
            }
            catch (Exception ex)
            {
                // Any exception raised while checking is tagged with the action name, shown to the
                // user, and the action is reported as disabled.
                ex.AddInfo("action", action);
                ShowUserMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Detaches event handlers and bindings, then disposes the service client and the list
        /// view. Both are set to null, so a second call skips them; base cleanup runs last.
        /// </summary>
        protected override void Dispose()
        {
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            BindingOperations.ClearAllBindings(this);

            if (mPivotDataQueryItemServiceClient != null)
            {
                mPivotDataQueryItemServiceClient.Dispose();
            }
            mPivotDataQueryItemServiceClient = null;

            if (mResultListView != null)
            {
                mResultListView.Dispose();
            }
            mResultListView = null;

            base.Dispose();
        }

        /// <summary>
        /// Aborting this window just closes it.
        /// </summary>
        public void Abort()
        {
            Close();
        }

        /// <summary>
        /// Handles commands raised by child controls. Params is an object array whose positions
        /// depend on the command key. Keys not handled here go to the base, whose result is
        /// returned. ExecuteAction returns the processed action result, and the other handled keys
        /// return null.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command)
        {
            Exception lastServerException = null;
            Object ret = null;
            switch (command.Key)
            {
                // Params[0] is the action name and Params[1] the entity. The asynchronous call is
                // made blocking: the success and the error callback both set a manual-reset
                // handle, and WaitOne holds this thread until one of them runs.
                case "ExecuteAction":
                    CheckWCFCallConditionsFromManager();
                    SetBusyIndicator();
                    ResultEntity actionResult = null;
                    var wh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    mPivotDataQueryItemServiceClient.ExecuteActionAsync((string)((object[])command.Params)[0], (PivotDataQueryEntity)((object[])command.Params)[1],
                        (r) =>
                        {
                            UnsetBusyIndicator();
                            actionResult = r;
                            wh.Set();
                        }, (ex) =>
                        {
                            lastServerException = ex;
                            wh.Set();
                        });

                    wh.WaitOne();
                    // A server error is rethrown after the wait, wrapped in
                    // StopCallingThreadException. Otherwise the result goes through
                    // ResultErrorManagement.
                    if (lastServerException != null)
                    {
                        throw new StopCallingThreadException(lastServerException);
                    }
                    command.Processed = true;
                    return ResultErrorManagement(actionResult);
               
					
				// Opens the layout picker. Params[0] runs when the dialog is not closed with OK,
				// and Params[1] receives errors from the dialog. On OK, the chosen layout's name
				// and settings XML are written into the bound entity.
				case "CtrlOpenPivotSettings":
                    try
                    {
                        var saveCallback = (Action)((object[])command.Params)[0];
                        var saveExceptionCallback =
                            (Action<Exception>)((object[])command.Params)[1];

                        var dialog = 
                            new Pellarex.EstroAF.WPF.UserControls.OpenPivotLayout();
                        dialog.Init(mConfig.ItemName, mPivotDataQueryItemServiceClient);

                        this.ShowChildWindowAsync(
                              dialog,
                              new TextItem("Visualizzazioni disponibili", -1),
                              () =>
                              {
                                  if (dialog.Result != UserMessageResult.OK)
                                  {
                                      saveCallback.Invoke();
                                  }
                                  else
                                  {
                                      var settingsXml = dialog.ResultData.SettingXml;
                                      var layoutName = dialog.ResultData.LayoutName;

                                      // Imposto nome e chiave del passaggio della query dal menù
                                      ((PivotDataQueryEntity)mUIManager.Entity).LayoutName = layoutName;
                                      ((PivotDataQueryEntity)mUIManager.Entity).DefaultSettingXml = settingsXml;
                                  }
                              }, saveExceptionCallback);
                    }
                    catch (Exception ex)
                    {
                        // Errors raised while building or showing the dialog are shown to the
                        // user, and finally marks the command processed either way.
                        ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                    }
                    finally
                    {
                        command.Processed = true;
                    }
                    break;

                // Saves the current pivot layout. Params[0] is the settings XML, Params[1] the
                // callback and Params[2] the error callback. Without OK only the callback runs. On
                // OK the XML is saved under the chosen name and default flag, and the entity takes
                // the new layout.
                case "CtrlSavePivotSettings":
                    try
                    {
                        var saveCallback = (Action)((object[])command.Params)[1];
                        var saveExceptionCallback =
                            (Action<Exception>)((object[])command.Params)[2];

                        var dialog =
                            new Pellarex.EstroAF.WPF.UserControls.SavePivotLayout();
                        this.ShowChildWindowAsync(
                              dialog,
                              new TextItem("Salvataggio visualizzazione pivot", -1),
                              () =>
                              {
                                  if (dialog.Result != UserMessageResult.OK)
                                  {
                                      saveCallback.Invoke();
                                  }
                                  else
                                  {
                                      var settingsXml = ((object[])command.Params)[0] as string;
                                      var layoutName = dialog.ResultData.LayoutName;
                                      var isDefault = dialog.ResultData.IsDefault;

                                      // saveCallback is handed to the service save call instead of
                                      // being invoked here.
                                      SaveSettingsXml(settingsXml, layoutName, isDefault, saveCallback, saveExceptionCallback);

                                      // Imposto nome e chiave del passaggio della query dal menù
                                      ((PivotDataQueryEntity)mUIManager.Entity).LayoutName = layoutName;
                                      ((PivotDataQueryEntity)mUIManager.Entity).DefaultSettingXml = settingsXml;
                                  }
                              }, saveExceptionCallback);
                    }
                    catch (Exception ex)
                    {
                        ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                    }
                    finally
                    {
                        command.Processed = true;
                    }
                    break;

                // Passes the auto-complete lookup on unchanged: two strings, the data parameters,
                // then the result callback and the error callback.
                case "Ctrl_AutoCompleteAsync":
                    mPivotDataQueryItemServiceClient.Controls.ESAutoCompleteReadAsync((string)((object[])command.Params)[0],
                                           (string)((object[])command.Params)[1],
                                           (DataParameters)((object[])command.Params)[2],
                                           (Action<List<AutoCompleteItem>>)((object[])command.Params)[3],
                                           (Action<Exception>)((object[])command.Params)[4]);
                    command.Processed = true;
                    break;
                default:
                    ret = base.OnUICommandExecute(command);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// If the save throws synchronously, the exception goes to saveExceptionCallback when one
        /// is given, and to a user message otherwise.
        /// </summary>
        private void SaveSettingsXml(string settingsXml, string layoutName, bool isDefault, Action saveCallback, Action<Exception> saveExceptionCallback)
        {
            try
            {
                mPivotDataQueryItemServiceClient.SavePivotSettings(settingsXml, layoutName, isDefault, saveCallback);
            }
            catch (Exception ex)
            {
                if (saveExceptionCallback != null)
                {
                    saveExceptionCallback.Invoke(ex);
                }
                else
                {
                    ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                }
            }
        }


        /// <summary>
        /// Reads the configuration asynchronously. The callback stores it in mConfig and brings the
        /// window up: a visible window is restored if minimized and then activated, and a hidden
        /// one is shown. The wait cursor is cleared afterwards. autoCatch is true, so a synchronous
        /// exception from the read is rethrown to the caller.
        /// </summary>
        public void ShowItem()
        {
            bool autoCatch = true;
            try
            {
                mPivotDataQueryItemServiceClient.ReadConfigAsync((c) =>
                    {
                        mConfig = c;
                        if (Visibility == System.Windows.Visibility.Visible)
                        {
                            if (WindowState == System.Windows.WindowState.Minimized)
                            {
                                WindowState = System.Windows.WindowState.Normal;
                            }
                            Activate();
                        }
                        else
                        {
                            Show();
                        }
                        EstroApplication.Current.UnsetWaitCursor();
                    });
            }
            catch (Exception ex)
            {
                if (!autoCatch)
                {
                    ShowUserMessage(ex, () => { });
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Base Init runs first. The service client is then built from the menu item name, the
        /// window's cancellation token and its service exception handler, and registered as the
        /// service manager. Init must run before anything that uses the client.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);
            mPivotDataQueryItemServiceClient = new PivotDataQueryServiceClient(menuItemConfig.Name, CancellationToken, ServiceExceptionHandler);

            SetServiceManager(mPivotDataQueryItemServiceClient);
        }

        /// <summary>
        /// The first delegate reads a fresh entity from the service and passes it to callback. The
        /// second passes on the entity it is given. If that entity has a null or empty filter list,
        /// it also queues a Refresh, so data loads without any input from the user.
        /// </summary>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            ReadEntityFromDefaulTemplateOrBaseTemplate(mConfig,
                () =>
                {
                    mPivotDataQueryItemServiceClient.ReadAsync((r) => callback.Invoke(r));
                },
                (ent) =>
                {
                    callback.Invoke(ent);

                    var e = (PivotDataQueryEntity)ent;
                    if (e.Filters == null || e.Filters.Count == 0)
                    {
                        // The Refresh is queued on the window's dispatcher with its cancellation
                        // token rather than run inline.
                        DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                        {
 
                        ExecuteActionAsync("Refresh", () => { });
                        }, CancellationToken
                         );
                    }
                });
        }

        /// <summary>
        /// This window has no widgets. The widget hooks return empty lists, false or null, and the
        /// save hooks do nothing.
        /// </summary>
        protected override List<WidgetConfig> GetWidgetConfig()
        {
            return new List<WidgetConfig>();
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {

        }

        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
        {
            callback.Invoke(new List<WidgetConfig>());
        }

        protected override void SaveWidgetSelections(List<String> selectedWidget, Action<bool> callback)
        {

        }

        protected override bool HaveWidgetsAvailable()
        {
            return false;
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
            uiCallback.Invoke(null);
        }

        /// <summary>
        /// Returns the client created in Init; it is null before Init and after Dispose.
        /// </summary>
        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mPivotDataQueryItemServiceClient;
        }

        /// <summary>
        /// This window keeps no user grid definitions, so the grid hooks return null or do nothing.
        /// </summary>
        internal override Pellarex.EstroAF.Core.UserGridDefinitions GetUserGridDefinitions()
        {
            return null;
        }

        internal override void DiscardUserGridDefinitions()
        {

        }

        internal override void UpdateConfig(Pellarex.EstroAF.Core.UserGridDefinitions extensions)
        {
        }

        /// <summary>
        /// Loads the settings stored under the query's item name, or creates new ones named after
        /// it when none are stored. mConfig must already be set.
        /// </summary>
        protected override void OnSettingsLoad()
        {
            mSettings = UserSettings.Current.Load<DataQuerySettings>(mConfig.ItemName);
            if (mSettings == null)
            {
                mSettings = new DataQuerySettings
                {
                    Name = mConfig.ItemName
                };
            }
            base.OnSettingsLoad();
        }

        protected override void OnSettingsSave()
        {
            base.OnSettingsSave();
        }

        protected override void OnRibbonInitialized()
        {
            mRibbonApplicationMenuItems = 10;
            base.OnRibbonInitialized();
        }

        /// <summary>
        /// After base setup, menu item 2 gets the template control, wired to this window's command
        /// handlers and its template selection. Item 8 gets the config control with an entity
        /// getter. Other items, or controls of another type, are left as the base set them.
        /// </summary>
        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);
            switch (ribbonApplicationMenuItem)
            {
                case 2:
                    var ucTempLate = uiControl as Core.UCTemplates;
                    if (ucTempLate != null)
                    {
                        ucTempLate.Init(mConfig, CommandExecuted, CommandCanExecute, SelectTemplateDelegate);
                    }
                    break;

                case 8:
                    var ucConfig = uiControl as Core.UCConfig;
                    if (ucConfig != null)
                    {
                        ucConfig.Init(mConfig, this.GetEntity<AbstractBindableEntity>);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clean, Refresh and the template actions get handling specific to this window; all other
        /// actions go to the base unchanged.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(String action, Action callback)
        {
            switch (action)
            {
                // Resets the entity, then runs the base Clean. In the base callback, the loaded
                // flag is cleared unless an error occurred, the Filters container is selected, the
                // busy indicator is cleared and the caller's callback runs. Exceptions in that
                // callback are shown to the user, not thrown.
                case "Clean":

                    SetBusyIndicator();
                    ResetEntityAsync(() =>
                        base.ExecuteActionOnManagerAsync(
                            action,
                            () =>
                            {
                                try
                                {
                                    if (!mErrorOccured)
                                    {
                                        mPivotDataQueryDataLoaded = false;
                                    }
                                    mUIManager.DynamicContainers["Filters"].IsSelected = true;
                                    UnsetBusyIndicator();
                                    callback.Invoke();
                                }
                                catch (Exception ex)
                                {
                                    ShowUserMessage(ex);
                                }
                            }
                            ));
                    break;

                // The template actions start their own asynchronous flows; the callback is not
                // passed on to them.
                case "SelectTemplate":
                    ReadFromTemplateAsync();
                    break;

                case "SaveTemplate":
                    SaveTemplateAsync();
                    break;

                case "DeleteTemplate":
                    DeleteTemplateAsync();
                    break;

                case "MakeDefaultTemplate":
                    MakeDefaultTemplateAsync();
                    break;

                // The caller's callback runs first, and only after that is the data marked as
                // loaded, provided no error occurred.
                case "Refresh":
                    base.ExecuteActionOnManagerAsync(action, () =>
                    {
                        callback.Invoke();
                        if (!mErrorOccured)
                        {
                            mPivotDataQueryDataLoaded = true;
                        }
                    });
                    break;

                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation, naming the selected template, before making it the default. The
        /// optional callback is handed to the core operation as its completion action.
        /// </summary>
        private void MakeDefaultTemplateAsync(Action callback = null)
        {
            var tmplName = GetSelectedTemplateName();
            MakeDefaultTemplateAsyncCore(new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, new string[] { tmplName }), null, () =>
            {
                callback?.Invoke();
            });
        }



        /// <summary>
        /// Loads an entity from a chosen template. A non-null result is rebound to the window and
        /// focus moves to the first element; a null result leaves the window as it was.
        /// </summary>
        private void ReadFromTemplateAsync()
        {
            ReadFromTemplateAsyncCore<PivotDataQueryEntity>((ent) =>
            {
                if (ent != null)
                {
                    // rebind
                    this.ReBind(ent);
                    this.FocusFirstElement(false);
                }
            });
        }

        private void SaveTemplateAsync()
        {
            this.SaveTemplateAsyncCore<PivotDataQueryEntity>();
        }

        private void DeleteTemplateAsync()
        {
            DeleteTemplateAsyncCore();
        }

        /// <summary>
        /// Templates use the query configuration as their config.
        /// </summary>
        internal override ITemplateConfig GetTemplateConfig()
        {
            return mConfig;
        }

        /// <summary>
        /// This window stores no user format conditions; setting them defers to the base.
        /// </summary>
        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            return null;
        }

        internal override void SetUserFormatConditions(List<UserFormatCondition> condition)
        {
            base.SetUserFormatConditions(condition);
        }


    }

    /// <summary>
    /// Holds the application's data query items; only code in this assembly can create the list.
    /// </summary>
    public sealed class DataQueries : ItemList<DataQueryItem>
    {
        internal DataQueries()
        {

        }
    }

    /// <summary>
    /// Pairs one item name with the window opened for it; WindowClosed and Abort clear the window
    /// reference.
    /// </summary>
    public sealed class DataQueryItem : IItem
    {
        private WindowDataQueryBase mWindowDataQuery;
        private String mItemName;
        
        public bool OpenScriptEditor { get; set; }

        internal DataQueryItem()
        { }

        private void RemoveFromCollection()
        {
            EstroApplication.Current.DataQueries.Remove(mItemName);
        }

        /// <summary>
        /// Runs through CompleteClose, or directly after a failure. It unhooks the selection
        /// handler and the close callback so the window stops calling this item. It then forgets
        /// the window and removes the item from the application's collection.
        /// </summary>
        private void WindowClosed()
        {
            if (mWindowDataQuery != null)
            {
                mWindowDataQuery.OnSelectItem -= mWindowDataQuery_OnSelectItem;
                mWindowDataQuery.CompleteClose = null;
            }
            mWindowDataQuery = null;
            RemoveFromCollection();
        }

        /// <summary>
        /// On the first call the window is created asynchronously, and selection and close handling
        /// are wired before it is shown; later calls only show the existing window. If creation
        /// fails, the error is shown and the window is closed, or, if none was assigned, the item
        /// is cleaned up directly. A synchronous exception gets the same cleanup and is then
        /// rethrown.
        /// </summary>
        public void Show()
        {
            try
            {
                if (mWindowDataQuery == null)
                {
                    WindowFactory.CreateWindowAsync<WindowDataQueryBase>(
                        mItemName,
                        (w) =>
                        {
                            mWindowDataQuery = w;

                            mWindowDataQuery.OnSelectItem += mWindowDataQuery_OnSelectItem;
                            mWindowDataQuery.CompleteClose = WindowClosed;
                            mWindowDataQuery.ShowItem();
                        },
                        (e) =>
                        {
                            UserMessage.Show(e);
                            if (mWindowDataQuery != null)
                            {
                                mWindowDataQuery.Close();
                            }
                            else
                            {
                                WindowClosed();
                            }
                        });
                }
                else
                {
                    mWindowDataQuery.ShowItem();
                }
            }
            catch (Exception)
            {
                if (mWindowDataQuery != null)
                {
                    mWindowDataQuery.Close();
                }
                else
                {
                    WindowClosed();
                }
                throw;
            }
        }

        /// <summary>
        /// Opens the record for the selected row. Errors go to the query window's message box, or
        /// to a standalone host message dialog when the window is gone.
        /// </summary>
        private void mWindowDataQuery_OnSelectItem(object source, DataQuerySelectedItemArg e)
        {
            try
            {
                ShowItem(e.ItemName, e.PrimaryKeyValue);
            }
            catch (Exception ex)
            {
                if (mWindowDataQuery != null)
                {
                    mWindowDataQuery.ShowUserMessage(ex, () => { });
                }
                else
                {
                    var dialog = new WindowHostMessage();
                    dialog.ShowException(ex);
                }
            }
        }

        private void ShowItem(String itemName, object primaryKeyValue)
        {
            // Nothing opens unless there is both an item name and a key; without them the
            // selection is ignored.
            if (String.IsNullOrEmpty(itemName) || primaryKeyValue == null)
            {
                return;
            }

            // Creates or activates the card for the item and shows the record with that key. Card
            // errors are shown in the query window.
            EstroApplication.Current.CreateCardOrActiveCardAsync(itemName, (r) =>
            {
                r.Show(primaryKeyValue);
            }, (e) =>
            {
                mWindowDataQuery.ShowUserMessage(e, () => { });
                return;
            });
        }

        public void Close()
        {
            if (mWindowDataQuery != null)
            {
                mWindowDataQuery.Close();
            }
        }

        /// <summary>
        /// Tells the window to abort and forgets it here without going through WindowClosed.
        /// </summary>
        public void Abort()
        {
            if (mWindowDataQuery != null)
            {
                mWindowDataQuery.Abort();
            }
            mWindowDataQuery = null;
        }

        public String ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }
    }
}
