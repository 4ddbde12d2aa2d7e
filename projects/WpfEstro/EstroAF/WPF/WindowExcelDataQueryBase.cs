/*
 * Runs a configured Excel data query in a WPF window through an ExcelDataQueryServiceClient. Init
 * creates the client. ShowItem then loads the query configuration into mConfig before it shows or
 * reactivates the window, and permission checks, template actions, settings and ribbon menus all
 * read that mConfig. UI commands go through OnUICommandExecute: "ExecuteAction" blocks the calling
 * thread until the asynchronous server call answers, while the other cases save an exported file,
 * compute the export path or forward an autocomplete request. Widget hooks are stubbed to report
 * no widgets, and Dispose releases the client.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public partial class WindowExcelDataQueryBase: IDatalistDetailReader
    {
        /// <summary>
        /// Assigned only in ShowItem's ReadConfigAsync callback, so AllowAction, OnSettingsLoad,
        /// ReadEntityAsync and the ribbon menu items expect ShowItem to have completed first.
        /// </summary>
        private ExcelDataQueryConfig mConfig;
        /// <summary>
        /// Created in Init and disposed and set to null in Dispose; any service call made before
        /// Init or after Dispose finds it null.
        /// </summary>
        private ExcelDataQueryServiceClient mServiceClient;

        private string ExportTo { get; set; }

        public event SelectRowEventHandler OnSelectItem;
        public delegate void SelectRowEventHandler(object source, ExcelDataQuerySelectedItemArg e);

        public WindowExcelDataQueryBase()
            : base()
        {
            // Points WPF's implicit style lookup at this type, so the window picks up the style
            // keyed by WindowExcelDataQueryBase rather than a base type's style.
            DefaultStyleKey = typeof(WindowExcelDataQueryBase);

            InitializeComponent();
        }

        #region IDatalistDetailReader

        /// <summary>
        /// Returns null as the list name for the explicit IDatalistDetailReader implementation.
        /// </summary>
        string IDatalistDetailReader.ListName => null;

        public void ReadDetailAsync(object pkValue, Action<DataTable> callback, Action<Exception> exceptionCallback)
        {
        }
        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The registrations below touch runtime managers, so they are skipped when the window
            // is hosted by the designer.
            if (!WpfUtility.IsDesignMode(this))
            {
                // Adds "Execute" to mValidationCommands and marks the "Results" dynamic container
                // as hidden.
                mValidationCommands.Add("Execute");
                UIManager.DynamicContainers.HiddenContainers.Add("Results");
            }
        }

        /// <summary>
        /// Permission rules: Execute needs both area-level ActionExecute and menu-level "Execute"
        /// rights. SelectTemplate needs insert rights at both levels plus a config with templates.
        /// SaveTemplate only needs TemplateDeny to be off. DeleteTemplate and MakeDefaultTemplate
        /// need TemplateDeny off and a template, ShowModel needs only a template, Clean is always
        /// allowed, and anything else goes to the base.
        /// </summary>
        protected override bool AllowAction(string action)
        {
            try
            {
                switch (action)
                {
                    case "Execute":
                        return UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute
                            && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Execute");

                    case "SelectTemplate":
                        if (!UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                            || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert")
                            || !mConfig.HasTemplate)
                            return false;

                        return true;
                   
                    case "SaveTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny)
                            return false;
                        return true;

                    case "DeleteTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny || !mConfig.HasTemplate)
                            return false;
                        return true;

                    case "MakeDefaultTemplate":
                        if (UserContextCore.Current.UserSecurity.TemplateDeny || !mConfig.HasTemplate)
                            return false;
                        return true;

                    case "ShowModel":
                        if (!mConfig.HasTemplate)
                            return false;
                        return true;

                    case "Clean":
                        return true;

                    default:
                        return base.AllowAction(action);
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from reading mConfig.HasTemplate, is tagged with the
                // action name, shown to the user, and the action is denied.
                ex.AddInfo("action", action);
                ShowUserMessage(ex, null);
                return false;
            }
        }

        protected override void Dispose()
        {
            // Event handlers and bindings are detached before the service client is disposed, and
            // base.Dispose runs last so the base still sees a consistent window during its own
            // cleanup.
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);

            if (mServiceClient != null)
            {
                mServiceClient.Dispose();
                mServiceClient = null;
            }

            base.Dispose();
        }

        public void Abort()
        {
            // Closes the window and does nothing else.
            Close();
        }


        /// <summary>
        /// As defined in UIManagerBase throw the StopCallingThreadException for stopping calling thread process because a blocking dialogbox will be displayed
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        protected override object OnUICommandExecute(CommandPattern.IUICommand command)
        {
            // Written by the server error callback and checked once the wait handle is released.
            Exception lastServerException = null;
            object result = null;

            #region User Command
            switch (command.Key)
            {
                 case "ExecuteAction":
                    #region call the callback method also for server errors and go back to user

                    // Checks the service call conditions and raises the busy indicator before the
                    // asynchronous call starts.
                    CheckWCFCallConditionsFromManager();
                    SetBusyIndicator();

                    ResultEntity actionResult = null;
                    // A manual-reset handle that both the success callback and the error callback
                    // set, so WaitOne below returns in either outcome.
                    EventWaitHandle wh = new EventWaitHandle(false, EventResetMode.ManualReset);

                    // Params[0] is the action name and Params[1] the query entity; both are cast
                    // directly, so a wrong type throws InvalidCastException.
                    mServiceClient.ExecuteActionAsync((string)command.Params[0], (ExcelDataQueryEntity)command.Params[1],
                        delegate (ResultEntity r)
                        {
                            UnsetBusyIndicator();
                            actionResult = r;
                            wh.Set();
                        },
                        delegate (Exception ex)
                        {
                            lastServerException = ex;
                            wh.Set();
                        });

                    // Blocks this thread until a callback fires. A server error is rethrown
                    // wrapped in StopCallingThreadException so the calling thread stops, as the
                    // summary above describes.
                    wh.WaitOne();
                    if (lastServerException != null)
                        throw new StopCallingThreadException(lastServerException);
                    #endregion

                    command.Processed = true;
                    // The server result is returned only after it passes through
                    // ResultErrorManagement.
                    return ResultErrorManagement(actionResult);

                case "SalvaELanciaExcel":
                    // Params[0] is the file name and Params[1] the binary content; the as casts
                    // give null instead of throwing when a parameter has another type.
                    WindowUtility.SaveExportedFile(this, command.Params[0] as string, command.Params[1] as BinaryResultEntity);
                    command.Processed = true;
                    break;

                // Uses the saved ExportInSetting when user settings are enabled, loaded and
                // non-empty. Otherwise it builds a path in the repository Excel folder from the
                // entity's ItemName with its extension replaced: for example, ItemName "Sales.qry"
                // becomes "Sales.xlsx" in that folder.
                case "GetExportToPath":
                    {
                        string retVal = string.Empty;
                        if (IsUserSettingsEnabled && mSettings != null)
                        {
                            string setting = ((ExcelDataQuerySettings)mSettings).ExportInSetting;
                            if (!string.IsNullOrEmpty(setting))
                                retVal = setting;
                            else
                                retVal = Path.Combine(EstroHelper.GetRepositoryExcelPath(), Path.GetFileNameWithoutExtension(((ExcelDataQueryEntity)UIManager.Entity).ItemName) + ".xlsx");
                        }
                        else
                            retVal = Path.Combine(EstroHelper.GetRepositoryExcelPath(), Path.GetFileNameWithoutExtension(((ExcelDataQueryEntity)UIManager.Entity).ItemName) + ".xlsx");

                        command.Processed = true;
                        return retVal;
                    }

                case "Ctrl_AutoCompleteAsync":
                    {
                        // Forwards the five parameters unchanged; results and errors come back
                        // through the callbacks passed in Params[3] and Params[4], and the command
                        // itself returns null.
                        mServiceClient.Controls.ESAutoCompleteReadAsync((string)command.Params[0], (string)command.Params[1], (DataParameters)command.Params[2], (Action<List<AutoCompleteItem>>)command.Params[3], (Action<Exception>)command.Params[4]);
                        command.Processed = true;
                        break;
                    }

                default:
                    result = base.OnUICommandExecute(command);
                    break;

            }
            // result is set only in the default branch, so the save and autocomplete commands
            // return null.
            return result;
            #endregion
        }

        /// <summary>
        /// Starts an asynchronous config read. The callback stores mConfig, then shows a hidden
        /// window or restores a minimized one and activates it, and finally clears the application
        /// wait cursor. silentMode is true, so exceptions raised while starting the read are
        /// rethrown to the caller.
        /// </summary>
        public void ShowItem()
        {
            bool silentMode = true;
            try
            {
                #region call the callback method for user code and terminate the current calling thread for server code

                mServiceClient.ReadConfigAsync(delegate (ExcelDataQueryConfig c)
                {
                    mConfig = c;
                    if (Visibility != Visibility.Visible)
                        Show();
                    else
                    {
                        if (WindowState == WindowState.Minimized)
                            WindowState = WindowState.Normal;

                        Activate();
                    }
                    EstroApplication.Current.UnsetWaitCursor();
                });
                #endregion
            }
            catch (Exception ex)
            {
                if (silentMode)
                    throw;
                else
                    ShowUserMessage(ex, () => { });
            }
        }

        /// <summary>
        /// base.Init runs first. The client is then built from the menu name, the window's
        /// CancellationToken and ServiceExceptionHandler, and registered with SetServiceManager so
        /// the base can use it.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);

            mServiceClient = new ExcelDataQueryServiceClient(menuItemConfig.Name, CancellationToken, ServiceExceptionHandler);
            SetServiceManager(mServiceClient);
        }

        #region Read / Edit / New

        /// <summary>
        /// as defined in UIManagerBase put a result in UIManager object using a callback function 
        /// </summary>
        /// <param name="callback"></param>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            // Passes mConfig, a fallback that reads the entity from the service, and the callback.
            // The cast relies on Action<in T> contravariance, so an Action<AbstractBindableEntity>
            // can serve as an Action<ExcelDataQueryEntity>.
            ReadEntityFromDefaulTemplateOrBaseTemplate(mConfig, () =>
                 mServiceClient.ReadAsync((System.Action<ExcelDataQueryEntity>)callback), callback);
        }

        #endregion

        #region Merge queries filter
        /// <summary>
        /// This window exposes no widgets: the getters return empty lists or null,
        /// HaveWidgetsAvailable is false, and the setters do nothing.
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
            callback(new List<WidgetConfig>());
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
        {
        }

        protected override bool HaveWidgetsAvailable()
        {
            return false;
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
            uiCallback(null);
        }
        #endregion


        /// <summary>
        /// Gives base-class code access to the same client created in Init.
        /// </summary>
        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mServiceClient;
        }

        #region UI Settings Management

        protected override void OnSettingsLoad()         //Called only if settings is enable
        {
            // Settings are stored per query under mConfig.ItemName. When nothing has been saved
            // yet, a new settings object with that name is created.
            mSettings = UserSettings.Current.Load<ExcelDataQuerySettings>(mConfig.ItemName);
            if (mSettings == null)
                mSettings = new ExcelDataQuerySettings()
                {
                    Name = mConfig.ItemName
                };

            base.OnSettingsLoad();
        }

        protected override void OnSettingsSave()        //Called only if settings is enable
        {
            // Copies the entity's ExportTo into ExportInSetting, and that value is what
            // GetExportToPath returns the next time settings are enabled.
            if (mSettings is ExcelDataQuerySettings)
            {
                ExcelDataQueryEntity entity = UIManager?.Entity as ExcelDataQueryEntity;
                if (entity != null)
                {
                    ExcelDataQuerySettings settings = (ExcelDataQuerySettings)mSettings;
                    settings.ExportInSetting = entity.ExportTo;
                }
            }
            base.OnSettingsSave();
        }

        #endregion

        /// <summary>
        /// This method could be intercepted to change the number of menu items in the application menu
        /// </summary>
        protected override void OnRibbonInitialized()
        {
            // Sets the number of application menu items to 10 before the base builds the ribbon.
            mRibbonApplicationMenuItems = 10;
            base.OnRibbonInitialized();
        }

        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            // The base initializes each item first. Index 2 is the template selector and index 8
            // the configuration panel, and both receive mConfig, so the config must already be
            // loaded.
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);
            switch (ribbonApplicationMenuItem)
            {
                case 2:
                    //Selezionare un template
                    if (uiControl is UCTemplates ucTemplates)
                        ucTemplates.Init(mConfig, CommandExecuted, CommandCanExecute, SelectTemplateDelegate);
                    break;

                case 8:
                    //Configurazione
                    if (uiControl is UCConfig ucConfig)
                        ucConfig.Init(mConfig, GetEntity<AbstractBindableEntity>);
                    break;
            }

        }

        #region ExecuteActionOnManagerAsync Override

        /// <summary>
        /// "Clean" raises the busy indicator, resets the entity, runs the base Clean, and only then
        /// selects the "Filters" container and calls back; an error in that last step is shown to
        /// the user. The four template actions go to their helpers, while "Export" and every other
        /// action go to the base.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            switch (action)
            {
                case "Clean":
                    SetBusyIndicator();
                    ResetEntityAsync(() =>
                    {
                        base.ExecuteActionOnManagerAsync(action, () =>
                        {
                            try
                            {
                                mUIManager.DynamicContainers["Filters"].IsSelected = true;
                                UnsetBusyIndicator();
                                callback();
                            }
                            catch (Exception ex)
                            {
                                ShowUserMessage(ex);
                            }
                        });
                    });
                    break;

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

                case "Export":
                    {
                        base.ExecuteActionOnManagerAsync(action, callback);
                        break;
                    }

                    
                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }          
        }

        /// <summary>
        /// The confirmation text carries the selected template name in its {0} placeholder; the -1
        /// and null arguments are passed through as they stand.
        /// </summary>
        private void MakeDefaultTemplateAsync(Action callback = null)
        {
            string selectedTemplate = GetSelectedTemplateName();
            MakeDefaultTemplateAsyncCore(new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, new string[] { selectedTemplate }), null,
                                            () => 
                                            {
                                                callback?.Invoke();
                                            });
        }

        private void ReadFromTemplateAsync()
        {
            
            // A null entity from the template read leaves the window as it is; otherwise the
            // window rebinds to the entity and focuses its first element.
            ReadFromTemplateAsyncCore((ExcelDataQueryEntity ent) =>
            {
                if (ent != null)
                {
                    ReBind(ent);
                    FocusFirstElement(false, true);
                }

        });
        }

        private void SaveTemplateAsync()
        {
            SaveTemplateAsyncCore<ExcelDataQueryEntity>();
        }

        private void DeleteTemplateAsync()
        {
            DeleteTemplateAsyncCore();
        }

        internal override ITemplateConfig GetTemplateConfig()
        {
            // The query configuration itself serves as the template configuration.
            return mConfig;
        }

        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            // Format conditions are read from the loaded config and fall back to the base until
            // ShowItem has set mConfig.
            if (mConfig != null)
                return mConfig.FormatConditions;
            else
                return base.GetUserFormatConditions();
        }

        internal override void SetUserFormatConditions(List<UserFormatCondition> condition)
        {
            // Conditions are stored in the config when it is loaded and are always passed to the
            // base as well.
            if (mConfig != null)
                mConfig.FormatConditions = condition;

            base.SetUserFormatConditions(condition);
        }

        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            // This window has no user grid definitions, so updating or discarding them does
            // nothing.
            return null;
        }

        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
            //do nothing
        }
        internal override void DiscardUserGridDefinitions()
        {
            //do nothing
        }

        #endregion
    }

    /// <summary>
    /// Payload of OnSelectItem, carrying the query item name and the primary key value of the
    /// chosen row.
    /// </summary>
    public class ExcelDataQuerySelectedItemArg
    {
        public string ItemName { get; set; }
        public object PrimaryKeyValue { get; set; }
    }
}
