/*
 * Window that shows a data view. Init creates the service client, ShowItem loads the configuration
 * asynchronously and then shows or reactivates the window, and OnApplyTemplate wires up the print
 * menu, the filter panel and its one-line summary. Most members read mConfig for extension
 * containers, reports, templates, widgets, grid definitions and format conditions, so they expect
 * the ReadConfigAsync callback to have run. Ribbon commands come through AllowAction, which
 * decides whether they are enabled, and through ExecuteActionOnManagerAsync, which runs them.
 * Refresh validates the entity and then collapses the filter into its summary, and Clean resets
 * the entity and reopens the filter. Server errors from mServiceClient are first offered to
 * RetryOnBaseTemplate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.WPF
{
    public class WindowDataViewBase : ItemWindowBase
    {
        /// <summary>
        /// Client for every data view server call. Init creates it, and Dispose disposes it and
        /// clears it.
        /// </summary>
        DataViewServiceClient mServiceClient;
        /// <summary>
        /// Report chosen from the print split button's menu. It is reset on every command executed
        /// through that menu, and the Print action falls back to the configured default report when
        /// it is null.
        /// </summary>
        private Report mLastReportSelected;

        /// <summary>
        /// Template parts are looked up by name in OnApplyTemplate. Any of them may be absent, so
        /// every use checks for null.
        /// </summary>
        private TextBlock mPartFilterDescription;
        private Panel mPartFilterAppliedPanel;
        /// <summary>
        /// Bound controls whose description and current value make up the collapsed filter summary.
        /// </summary>
        private IEnumerable<IControlBinding> mFilterControls;
        private RibbonToggleButton mFilterVisibilityToggleButton;

        /// <summary>
        /// Set by the ReadConfigAsync callback in ShowItem and null until that callback runs.
        /// </summary>
        private DataViewConfig mConfig;
        public DataViewConfig Config { get { return mConfig; } }

        public WindowDataViewBase()
        {
            DefaultStyleKey = typeof(WindowDataViewBase);
        }

        /// <summary>
        /// Settings are stored under the configuration's item name. When nothing is saved, a new
        /// DataViewSettings with that name is used, so the base always receives non-null settings.
        /// </summary>
        protected override void OnSettingsLoad()
        {
            mSettings = UserSettings.Current.Load<DataViewSettings>(mConfig.ItemName);

            if (mSettings == null) 
            {
                mSettings = new DataViewSettings
                {
                    Name = mConfig.ItemName
                };
            }
            base.OnSettingsLoad();
        }
        /// <summary>
        /// Copies the always-visible toggle state into the settings before the base saves them.
        /// This is skipped when the settings are not DataViewSettings or the template has no
        /// toggle.
        /// </summary>
        protected override void OnSettingsSave()
        {
            DataViewSettings dvs = mSettings as DataViewSettings;
            if (dvs != null && mFilterVisibilityToggleButton != null)
            {
                dvs.FilterAlwaysVisible = mFilterVisibilityToggleButton.IsChecked.Value;
            }
            base.OnSettingsSave();
        }


        /// <summary>
        /// These container lists come from mConfig.Extension, so the configuration must be loaded
        /// before the base asks for them.
        /// </summary>
        protected override List<UIExtensionDynamicContainer> GetXAMLContainers()
        {
            return mConfig.Extension.UIXAMLContainers;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return mConfig.Extension.UIContainers;
        }

        public override List<UIGridContainer> GetOverrideGridsAdvancedColumns()
        {
            return mConfig.Extension.UIOverrideGridContainers;
        }
        /// <summary>
        /// Reads the three template parts before the base call. Outside design mode it then
        /// registers validated commands, builds the print menu, and sets the initial filter panel
        /// state.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartFilterDescription = Template.FindName("PART_FilterDescription", this) as TextBlock;
            mPartFilterAppliedPanel = Template.FindName("PART_FilterAppliedPanel", this) as Panel;
            mFilterVisibilityToggleButton = Template.FindName("FilterAlwaysVisible", this) as RibbonToggleButton;

            base.OnApplyTemplate();

            // In design mode there is no configuration or settings, so all of this wiring is
            // skipped.
            if (!WpfUtility.IsDesignMode(this))
            {
                mValidationCommands.Add("Refresh");

                if (Config.Reports != null && Config.Reports.Count > 0)
                {
                    RibbonSplitButton printBtn = Template.FindName("Print", this) as RibbonSplitButton;
                    if (printBtn != null)
                    {
                        mValidationCommands.Add("Print");

                        // The menu puts the default report first, followed by the other reports,
                        // and drops any report that has the default's name. Example: reports A, B
                        // and C with default B give the order B, A, C. Without a default, the
                        // first report is marked default on the shared configuration and the
                        // configured order is kept.
                        List<Report> list = null;
                        if (Config.DefaultReport != null)
                        {
                            list = new List<Report>();
                            list.Add(Config.DefaultReport);
                            list.AddRange(Config.Reports.Where(a => a.Name != Config.DefaultReport.Name));
                        }
                        else
                        {
                            Config.Reports[0].IsDefault = true;
                            list = Config.Reports.ToList();
                        }
                        // The handler records the report named by a PrintCommand's string
                        // parameter, and null for any other command or an empty parameter. It then
                        // forwards to CommandExecuted, so the Print action sees that choice.
                        RibbonHelper.DefinePrintMenuButton(CommandBindings, printBtn, list,
                            (sender, e) =>
                            {
                                mLastReportSelected = null;
                                if (e.Command == EstroAppCommands.PrintCommand)
                                {
                                    if (!string.IsNullOrEmpty(e.Parameter as string))
                                    {
                                        mLastReportSelected = Config.Reports.FirstOrDefault(a => a.Name == e.Parameter as string);
                                    }
                                }
                                CommandExecuted(sender, e);
                            }
                        , CommandCanExecute);
                    }
                }

                // The filter starts expanded, and then the saved always-visible state is restored
                // onto the toggle.
                SetFilterPanelVisibility(true);
                var allowed = mSettings as DataViewSettings;
                if (allowed != null && mFilterVisibilityToggleButton != null)
                {
                    mFilterVisibilityToggleButton.IsChecked = allowed.FilterAlwaysVisible;
                }
                if (mPartFilterAppliedPanel != null)
                {
                    mPartFilterAppliedPanel.PreviewMouseLeftButtonDown += partFilterAppliedPanel_PreviewMouseLeftButtonDown;
                    var controls = mMainContainer.FindChildrenControls<UIElement>(a => a is IControlBinding);
                    // Take(1) keeps only the first IControlBinding found in the main container, so
                    // the summary lists a single filter.
                    mFilterControls = controls.Cast<IControlBinding>().Take(1);
                }
            }

        }

        /// <summary>
        /// A click on the summary toggles the filter. A collapsed main container is expanded, and a
        /// visible one is collapsed.
        /// </summary>
        private void partFilterAppliedPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetFilterPanelVisibility(mMainContainer.Visibility == Visibility.Collapsed);
        }

        /// <summary>
        /// Shows either the filter container or the summary panel, never both. Collapsing rebuilds
        /// the summary as "Description: value" pairs joined by ", ". Example: a control described
        /// as Code and holding A12 gives "Code: A12".
        /// </summary>
        private void SetFilterPanelVisibility(bool isVisible)
        {
            if (mMainContainer != null)
                mMainContainer.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            if (mPartFilterAppliedPanel != null)
                mPartFilterAppliedPanel.Visibility = isVisible ? Visibility.Collapsed : Visibility.Visible;

            // The text is rebuilt only on collapse, so a value edited while the filter is expanded
            // appears the next time it collapses.
            if (!isVisible && mFilterControls != null)
            {
                if (mPartFilterDescription != null)
                {
                    string text = null;
                    text = string.Join(", ", mFilterControls.Select(a => a.Description + ": " + GetText(a)).ToArray());
                    mPartFilterDescription.Text = text;
                }
            }
        }

        /// <summary>
        /// Chooses the display text by control type, in this order: text box, combo box, graphic
        /// combo, check box, radio list, check box list. If none of these match, it reads the bound
        /// data property. The first matching check returns.
        /// </summary>
        private string GetText(IControlBinding control)
        {
            if (control is TextboxBase)
            {
                return Convert.ToString(((DependencyObject)control).GetValue(TextBox.TextProperty));
            }

            if (control is ComboBox)
            {
                return Convert.ToString(((DependencyObject)control).GetValue(ComboBox.TextProperty));
            }
            // A graphic combo with no selection does not return here. It falls through to the
            // later checks and, if none of them match, to the data property fallback.
            ESGraphicComboBox escombo = control as ESGraphicComboBox;
            if (escombo != null)
            {
                if (((Selector)escombo).SelectedItem != null)
                    return (((Selector)escombo).SelectedItem as GraphicComboItem).Text;
            }

            if (control is CheckBox)
            {
                // Returns one of two fixed TextItem texts depending on IsChecked. A null IsChecked
                // converts to false.
                if (!Convert.ToBoolean(((DependencyObject)control).GetValue(ToggleButton.IsCheckedProperty)))
                    return new TextItem("No").Text;
                else
                    return new TextItem("Sì").Text;
            }

            ESRadioButtonList esRadioBtn = control as ESRadioButtonList;
            // Returns null when nothing is selected or the selected item is not a RadioItem.
            if (esRadioBtn != null)
                return (((Selector)esRadioBtn).SelectedItem as RadioItem)?.Text;

            ESCheckBoxList escbList = control as ESCheckBoxList;
            if (escbList != null)
            {
                // Joins the texts of the selected items with ", ". Example: X and Y give "X, Y".
                // An empty selection returns an empty string.
                string strSel = string.Empty;
                foreach (CheckItem ci in escbList.SelectedValues)
                {
                    if (string.IsNullOrEmpty(strSel)) strSel = ci.Text;
                    else
                        strSel = strSel + ", " + ci.Text;
                }
                return strSel;
            }

            // Reads the dependency property held in DataPropertyName. Convert.ToString turns a
            // null value into an empty string.
            return Convert.ToString(((DependencyObject)control).GetValue(control.DataPropertyName));
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (mPartFilterAppliedPanel != null)
            {
                // After the base theming, the summary panel's icons get the theme's gray icon
                // brush.
                ImageIconElement.SetIconBrush(mPartFilterAppliedPanel, ControlTheme.ThemedResources.IconColorGray);
            }
        }
        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();

            if (mPartFilterDescription != null)
            {
                // The summary text lives in the template, so the theme font size and color are
                // applied to it here.
                mPartFilterDescription.FontSize = ControlTheme.ThemedResources.FontSize;
                mPartFilterDescription.Foreground = ControlTheme.ThemedResources.FontColor;
            }
        }

        /// <summary>
        /// Handles three service-backed commands and passes any other key to the base. Each case
        /// casts Params directly to an object array.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command)
        {
            switch (command.Key)
            {
                case "ExecuteAction":
                    {
                        // ExecuteAction runs synchronously. It starts the call with the action
                        // name from Params[0] and the entity from Params[1], then blocks until a
                        // callback signals the manual-reset handle. A server error is rethrown
                        // wrapped in StopCallingThreadException. Otherwise the value from
                        // ResultErrorManagement is returned.
                        CheckWCFCallConditionsFromManager();

                        SetBusyIndicator();

                        ResultEntity result = null;
                        Exception lastServerException = null;
                        EventWaitHandle wh = new EventWaitHandle(false, EventResetMode.ManualReset);
                        mServiceClient.ExecuteActionAsync((string)(((object[])command.Params)[0]), (AbstractDataViewEntity)(((object[])command.Params)[1]),
                            (r) =>
                            {
                                UnsetBusyIndicator();
                                result = r;
                                wh.Set();
                            },
                            (ex) =>
                            {
                                lastServerException = ex;
                                wh.Set();
                            }
                        );
                        // Both the success callback and the error callback set the handle, so
                        // WaitOne returns however the call ends.
                        wh.WaitOne();
                        if (lastServerException != null)
                            throw new StopCallingThreadException(lastServerException);

                        command.Processed = true;
                        return ResultErrorManagement(result);
                    }
                // The lazy-load commands return null immediately. The result is processed later on
                // the dispatcher, tied to the window's CancellationToken, and errors go to
                // ServiceExceptionHandler. If Params[0] is not an ILazyData, no call is made, but
                // the command is still marked processed.
                case "CtrlLoadLazyData":
                    {
                        ILazyData ctrl = ((object[])command.Params)[0] as ILazyData;
                        if (ctrl != null)
                        {
                            SetBusyIndicator();

                            mServiceClient.LoadLazyDataAsync(ctrl, GetEntity<AbstractDataViewEntity>(), (r) =>
                            {
                                Dispatcher.SafeInvoke(() =>
                                {
                                    UnsetBusyIndicator();
                                    ResultErrorManagement(r);
                                }, CancellationToken);
                            },
                            (ex) =>
                            {
                                ServiceExceptionHandler(ex);
                            });
                        }
                        command.Processed = true;
                        return null;
                    }
                // Same flow as CtrlLoadLazyData, for controls implementing ILazyData1N and using
                // the 1N loader.
                case "CtrlLoadLazyData1N":
                    {
                        ILazyData1N ctrl = ((object[])command.Params)[0] as ILazyData1N;
                        if (ctrl != null)
                        {
                            SetBusyIndicator();
                            mServiceClient.LoadLazyData1NAsync(ctrl, GetEntity<AbstractDataViewEntity>(), (r) =>
                            {
                                Dispatcher.SafeInvoke(() =>
                                {
                                    UnsetBusyIndicator();
                                    ResultErrorManagement(r);
                                }, CancellationToken);
                            },
                            (ex) =>
                            {
                                ServiceExceptionHandler(ex);
                            });
                        }
                        command.Processed = true;
                        return null;
                    }
            }
            return base.OnUICommandExecute(command);
        }

        protected override bool AllowAction(string action)
        {
            // Refresh needs both the area's execute right and the menu's Execute right.
            if (action == "Refresh")
            {
                return
                        UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                        UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Execute");
            }
            else if (action == "SelectTemplate")
            {
                // SelectTemplate needs the area insert right, the menu Insert right and an
                // existing template.
                if (!(UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert &&
                    UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert") &&
                    mConfig.HasTemplate))
                    return false;
                return true;
            }
            else if (action == "SaveTemplate")
            {
                // Saving is blocked only by the user's TemplateDeny flag. Deleting and making a
                // template default also need an existing template.
                if (UserContextCore.Current.UserSecurity.TemplateDeny)
                    return false;
                return true;
            }
            else if (action == "DeleteTemplate")
            {
                if (UserContextCore.Current.UserSecurity.TemplateDeny ||
                    !mConfig.HasTemplate
                    )
                    return false;
                return true;
            }
            else if (action == "MakeDefaultTemplate")
            {
                return (!UserContextCore.Current.UserSecurity.TemplateDeny && mConfig.HasTemplate);
            }
            else if (action == "ShowModel")
            {
                return mConfig.HasTemplate;
            }
            else if (action == "Clean")
            {
                return true;
            }
            else if (action == "Print")
            {
                // Print is refused on PrintDeny, on a missing area or menu print right, or on an
                // empty report list. A null report list alone does not refuse it.
                if (
                UserContextCore.Current.UserSecurity.PrintDeny ||
                !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint ||
                !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action) ||
                (mConfig.Reports != null && mConfig.Reports.Count == 0)
                )
                    return false;
                return true;
            }
            else if (action == "FilterAlwaysVisible")
            {
                return true;
            }

            return base.AllowAction(action);
        }

        /// <summary>
        /// Refresh, Clean and the default path call callback from their continuations, and Print
        /// passes callback to CreateAndShowReportAsync. The template actions and
        /// FilterAlwaysVisible return without calling it.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            ResultEntity result = null;

            switch (action)
            {
                case "Refresh":
                    // Validation runs first. If ShowResultAndContinue reports not ok, the base
                    // action does not run and callback is never called. After an error-free run,
                    // the filter collapses to its summary unless the always-visible toggle is
                    // checked.
                    result = ValidateEntity();
                    ShowResultAndContinue(result, (ok) =>
                    {
                        if (ok)
                        {
                            base.ExecuteActionOnManagerAsync(action, () =>
                            {
                                if (!mErrorOccured)
                                {
                                    if (mFilterVisibilityToggleButton == null ||
                                        !mFilterVisibilityToggleButton.IsChecked.Value)
                                        SetFilterPanelVisibility(false);
                                }
                                callback();
                            });
                        }
                    });
                    break;

                case "Clean":
                    // Resets the entity before the base run. If no error occurred, it reopens the
                    // filter panel.
                    ResetEntityAsync(() =>
                    {
                        base.ExecuteActionOnManagerAsync(action, () =>
                        {
                            if (!mErrorOccured)
                            {
                                SetFilterPanelVisibility(true);
                            }
                            callback();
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
                case "Print":
                    // Uses the report picked from the print menu. A press of the plain button
                    // leaves the choice null, so the configured default is used.
                    if (mLastReportSelected != null)
                    {
                        CreateAndShowReportAsync(mLastReportSelected.Name, PrintAction.Print, callback);
                    }
                    else
                    {
                        CreateAndShowReportAsync(mConfig.DefaultReport.Name, PrintAction.Print, callback);
                    }
                    break;
                case "FilterAlwaysVisible":
                    // Checking or unchecking the toggle only expands a collapsed filter. It never
                    // collapses one.
                    if (mPartFilterAppliedPanel != null)
                    {
                        if (mPartFilterAppliedPanel.Visibility == Visibility.Visible)
                            SetFilterPanelVisibility(true);
                    }
                    break;
                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }
        }

        /// <summary>
        /// Lets callers outside the ribbon trigger SelectTemplate. Any other action name is
        /// ignored.
        /// </summary>
        public void LoadAction(string action)
        {
            if (action == "SelectTemplate")
            {
                ReadFromTemplateAsync();
            }
        }

        private void ReadFromTemplateAsync()
        {
            ReadFromTemplateAsyncCore<AbstractDataViewEntity>((ent) =>
            {
                // A null entity from the template read leaves the current binding as it is.
                // Otherwise the entity is rebound and focus moves to the first element.
                if (ent != null)
                {
                    ReBind(ent);
                    FocusFirstElement(false, true);
                }
            });
        }

        private void SaveTemplateAsync()
        {
            SaveTemplateAsyncCore<AbstractDataViewEntity>(null);
        }

        private void DeleteTemplateAsync()
        {
            DeleteTemplateAsyncCore(() => SetBaseTemplateAsDefaultIfNoOther(mConfig));
        }

        private void MakeDefaultTemplateAsync(Action callback = null)
        {
            string selName = GetSelectedTemplateName();
            // The confirmation message puts the selected template's name into its {0} placeholder.
            MakeDefaultTemplateAsyncCore(new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, selName), null, () =>
            {
                if (callback != null)
                    callback();
            });
        }

        internal override ITemplateConfig GetTemplateConfig()
        {
            return mConfig;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// Both continuations end the same way. The first reads a fresh entity from the server, and
        /// the second receives an entity and clones it with CloneEntityOnInput. In both, input
        /// parameters are applied when the data view registered under the configuration's item name
        /// has a source entity, and then the entity goes to callback.
        /// </summary>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            ReadEntityFromDefaulTemplateOrBaseTemplate(Config, () =>
            {
                mServiceClient.ReadAsync(ServerParam,
                          (e) =>
                          {
                              DataViewItem item = EstroApplication.Current.DataViews[mConfig.ItemName];
                              if (item.SourceEntity != null)
                              {
                                  InitInputParameter(item.SourceEntity, e);
                              }
                              callback(e);
                          }
                     );
            }, (e) =>
            {
                CloneEntityOnInput(e);

                DataViewItem item = EstroApplication.Current.DataViews[mConfig.ItemName];
                if (item.SourceEntity != null)
                {
                    InitInputParameter(item.SourceEntity, e);
                }
                callback(e);
            });
        }

        /// <summary>
        /// Rebind errors go to RetryOnBaseTemplate first. The base handler runs as the continuation
        /// for whatever exception it passes on.
        /// </summary>
        internal override void OnReBindError(Exception ex)
        {
            RetryOnBaseTemplate(ex, (exInv) =>
            {
                base.OnReBindError(exInv);
            });
        }

        protected override Type EntityType
        {
            // Resolved by Type.GetType from the menu item's qualified name on every read. It gives
            // null when no type matches.
            get
            {
                return Type.GetType(mMenuItemConfig.EntityQualifiedName);
            }
        }

        protected override List<WidgetConfig> GetWidgetConfig()
        {
            // Widget selections are held on mConfig, while the widget catalog, per-widget
            // configurations and saves go through the service client.
            return mConfig.Widgets;
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {
            mConfig.Widgets = list;
        }

        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> uiCallback)
        {
            mServiceClient.GetWidgetCatalog(uiCallback);
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
        {
            mServiceClient.SaveWidgetSelectionsAsync(selectedWidget, callback);
        }

        protected override bool HaveWidgetsAvailable()
        {
            return Config.HasAvailableWidgets;
        }

        /// <summary>
        /// Returns the configuration's user grid definitions, or null when none are set. Discard
        /// and UpdateConfig replace them on the same configuration object.
        /// </summary>
        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            if (mConfig.UserGridDefinitions != null)
            {
                return mConfig.UserGridDefinitions;
            }
            return null;
        }

        internal override void DiscardUserGridDefinitions()
        {
            mConfig.UserGridDefinitions = null;
        }

        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
            mConfig.UserGridDefinitions = extensions;
        }

        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mServiceClient;
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
            mServiceClient.GetWidgetConfigAsync(widgetName, uiCallback);
        }

        /// <summary>
        /// Unhooks the summary click handler, clears the chosen report and disposes the service
        /// client before the base dispose. The null check covers a window disposed before Init
        /// created a client.
        /// </summary>
        protected override void Dispose()
        {
            if (mPartFilterAppliedPanel != null)
            {
                mPartFilterAppliedPanel.PreviewMouseLeftButtonDown -= partFilterAppliedPanel_PreviewMouseLeftButtonDown;
            }
            mLastReportSelected = null;

            if (mServiceClient != null)
            {
                mServiceClient.Dispose();
            }
            mServiceClient = null;
            base.Dispose();
        }

        /// <summary>
        /// The window is shown or activated only after the configuration arrives, because
        /// OnApplyTemplate and most overrides read it. An already visible window is restored from
        /// minimized, its ClientParam is pushed to UIManager, and it is activated. Exceptions
        /// raised while starting the call are rethrown.
        /// </summary>
        public void ShowItem()
        {
            bool withExc = true;
            try
            {
                mServiceClient.ReadConfigAsync((config) =>
                {
                    mConfig = config;

                    if (Visibility != Visibility.Visible)
                    {
                        Show();
                    }
                    else
                    {
                        if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
                        UIManager.ClientParam = ClientParam;
                        Activate();
                    }

                    EstroApplication.Current.UnsetWaitCursor();
                });
            }
            catch (Exception exc)
            {
                if (!withExc)
                    this.ShowUserMessage(exc, () => { });
                else
                    throw;
            }
        }

        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);

            // Creates the client after the base Init, passing the menu item name, the window's
            // CancellationToken and an error handler that tries RetryOnBaseTemplate first. The
            // client is then registered with SetServiceManager.
            mServiceClient = new DataViewServiceClient(menuItemConfig.Name, CancellationToken, DataViewServiceExceptionHandler);
            SetServiceManager(mServiceClient);
        }

        private void DataViewServiceExceptionHandler(Exception ex)
        {
            RetryOnBaseTemplate(ex, (exInv) =>
            {
                ServiceExceptionHandler(exInv);
            });
        }

        protected override void OnRibbonInitialized()
        {
            // Selects the templates set of application menu items before the base ribbon
            // initialization uses it.
            mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Templates;
            base.OnRibbonInitialized();
        }

        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);

            switch (ribbonApplicationMenuItem)
            {
                // Menu item index 2 gets the templates control, which is initialized with the
                // configuration and this window's command handlers. Other indices get only the
                // base handling.
                case 2:
                    UCTemplates c = uiControl as UCTemplates;
                    if (c != null)
                        c.Init(mConfig, CommandExecuted, CommandCanExecute, SelectTemplateDelegate);
                    break;
            }
        }

        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            // Reads format conditions from mConfig once it is loaded, otherwise from the base.
            // Setting them writes to both.
            if (mConfig != null)
            {
                return mConfig.FormatConditions;
            }
            return base.GetUserFormatConditions();
        }
        internal override void SetUserFormatConditions(List<UserFormatCondition> condition)
        {
            if (mConfig != null)
            {
                mConfig.FormatConditions = condition;
            }
            base.SetUserFormatConditions(condition);
        }

        protected override List<CommandDescriptor> GetExtensionCommandDescriptor()
        {
            // Builds one custom command descriptor for each ribbon extension command in the
            // configuration, carrying over its title, validation flag and top-button flag.
            List<CommandDescriptor> commands = new List<CommandDescriptor>();
            foreach (UIRibbon item in mConfig.Extension.UICommands)
            {
                commands.Add(new CommandDescriptor(item.Name)
                {
                    Title = item.Title,
                    RequireValidation = item.RequireValidation,
                    CustomCommand = true,
                    IsTopCommand = item.IsTopButton,
                });
            }
            return commands;
        }
    }
}
