/*
 * Hosts a WPF window for one configured "action view": the user fills in an entity, refreshes data
 * from a service, then executes, saves, deletes or cancels. Init must run first because it creates
 * the ActionViewServiceClient, and ShowItem reads the ActionViewConfig through that client before
 * showing the window; most later members read mConfig without a null check and so depend on that
 * read having finished. ActionViewMode decides how the ribbon is trimmed and which commands need
 * validation. AllowAction and ExecuteActionOnManagerAsync share the mActionViewDataLoaded flag: a
 * successful Refresh sets it, and later actions clear it, which switches which commands are
 * enabled.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF {
    /// <summary>
    /// Selects how the window behaves. EnsureActionViewMode uses it to reshape the ribbon,
    /// OnApplyTemplate uses it to pick the commands that need validation, and AllowAction and
    /// ExecuteActionOnManagerAsync use it to gate or branch Execute, Save and Delete.
    /// </summary>
    public enum ActionViewStyle {
        Save,
        SetAndSave,
        Empty,
        Execute,
        Delete,
        OnlyRefresh
    }

    public class WindowActionViewBase : ItemWindowBase {

        /// <summary>
        /// Created in Init, used for every server call, and disposed and cleared in Dispose.
        /// </summary>
        ActionViewServiceClient mServiceClient;
        /// <summary>
        /// Set to true only after a Refresh finishes without error, and set back to false after a
        /// successful Execute, Save, Cancel, Delete or Clean. AllowAction reads it, so it moves the
        /// window between the "enter parameters" state and the "data loaded" state.
        /// </summary>
        bool mActionViewDataLoaded;
        /// <summary>
        /// Built by EnsureSetDataAssemblyQualifiedName and shown inside the dialog that the
        /// SetAndSave save flow opens; it stays null until a non-empty type name can be resolved
        /// through the dynamic container helper.
        /// </summary>
        DynamicContainerBase mSetDataDynamicContainer;

        /// <summary>
        /// Defaults to Save. On a change, the callback reapplies the ribbon layout, except in
        /// design mode.
        /// </summary>
        public static readonly DependencyProperty ActionViewModeProperty = DependencyProperty.Register(
            "ActionViewMode", typeof(ActionViewStyle), typeof(WindowActionViewBase), new FrameworkPropertyMetadata(ActionViewStyle.Save,
                new PropertyChangedCallback(ActionViewModePropertyChanged)));

        /// <summary>
        /// Holds an assembly-qualified type name for the user control shown during SetAndSave. A
        /// change rebuilds the container right away when the helper exists.
        /// </summary>
        public static readonly DependencyProperty SetDataAssemblyQualifiedNameProperty = DependencyProperty.
            Register("SetDataAssemblyQualifiedName", typeof(string), typeof(WindowActionViewBase), new FrameworkPropertyMetadata(string.Empty,
                new PropertyChangedCallback(SetDataAssemblyQualifiedNamePropertyChanged), null));

        /// <summary>
        /// Assigned only in ShowItem's config callback and read by settings, templates, widgets,
        /// grids, extensions and security checks.
        /// </summary>
        ActionViewConfig mConfig;
        public ActionViewConfig Config { get { return mConfig; } }

        /// <summary>
        /// Loads stored settings keyed by the config's ItemName. When none are stored, it creates
        /// an empty settings object with that name, so base.OnSettingsLoad always receives a
        /// non-null instance.
        /// </summary>
        protected override void OnSettingsLoad() {
            mSettings = UserSettings.Current.Load<ActionViewSettings>(mConfig.ItemName);
            if (mSettings == null) {
                mSettings = new ActionViewSettings() { Name = mConfig.ItemName };
            }
            base.OnSettingsLoad();
        }

        public WindowActionViewBase() {
            this.DefaultStyleKey = typeof(WindowActionViewBase);
        }

        public ActionViewStyle ActionViewMode {
            get { return (ActionViewStyle)GetValue(ActionViewModeProperty); }
            set { SetValue(ActionViewModeProperty, value); }
        }

        /// <summary>
        /// EnsureActionViewMode itself returns early while no template is applied, so a mode set in
        /// XAML before templating takes effect later through OnApplyTemplate.
        /// </summary>
        static void ActionViewModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            WindowActionViewBase ww = d as WindowActionViewBase;
            if (ww != null && !WpfUtility.IsDesignMode(ww)) {
                ww.EnsureActionViewMode();
            }
        }

        public string SetDataAssemblyQualifiedName {
            get { return (string)GetValue(SetDataAssemblyQualifiedNameProperty); }
            set { SetValue(SetDataAssemblyQualifiedNameProperty, value); }
        }

        static void SetDataAssemblyQualifiedNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as WindowActionViewBase).EnsureSetDataAssemblyQualifiedName();
        }

        /// <summary>
        /// Runs both on a property change and again before a SetAndSave save. A name set before
        /// mDynamicContainerHelper existed is therefore still picked up at save time, and each
        /// successful call replaces the previous container with a new one placed at SideLeft.
        /// </summary>
        void EnsureSetDataAssemblyQualifiedName() {
            if (!string.IsNullOrEmpty(SetDataAssemblyQualifiedName) && !WpfUtility.IsDesignMode(this) && mDynamicContainerHelper != null) {
                DynamicContentItem di = new DynamicContentItem("SetData", SetDataAssemblyQualifiedName, DynamicContainerPlacement.SideLeft);
                mSetDataDynamicContainer = mDynamicContainerHelper.DynamicUserControlFactory(di);
            }
        }

        BoxDecorator FilterBoxPart { get { return mPartBoxUserDefinedContent; } }
        BoxDecorator DataBoxPart { get { return mPartBoxDynamicContent; } }

        protected override List<UIExtensionDynamicContainer> GetXAMLContainers() {
            return mConfig.Extension.UIXAMLContainers;
        }

        protected override List<UIContainer> GetExtensionUIContainers() {
            return mConfig.Extension.UIContainers;
        }

        public override List<UIGridContainer> GetOverrideGridsAdvancedColumns() {
            return mConfig.Extension.UIOverrideGridContainers;
        }

        /// <summary>
        /// Applies the mode only after base.OnApplyTemplate, because the ribbon parts it trims are
        /// available only then. It then records which commands need validation. SetAndSave and
        /// OnlyRefresh fall into the default branch, so they validate Refresh and Save, while
        /// Delete validates only Save.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            EnsureActionViewMode();
            switch (ActionViewMode) {
                case ActionViewStyle.Execute:
                    mValidationCommands.Add("Execute");
                    mValidationCommands.Add("Save");
                    break;
                case ActionViewStyle.Delete:
                    mValidationCommands.Add("Save");
                    break;
                case ActionViewStyle.Empty:
                    mValidationCommands.Add("Refresh");
                    mValidationCommands.Add("Save");
                    break;
                case ActionViewStyle.Save:
                default:
                    mValidationCommands.Add("Refresh");
                    mValidationCommands.Add("Save");
                    break;
            }
        }

        /// <summary>
        /// Hides the whole ribbon. Dropping the first grid row's MinHeight to 0 lets that row
        /// collapse instead of keeping empty space; the code assumes the grid has at least one row
        /// definition.
        /// </summary>
        void PrepareEmptyMode() {
            if (mMainRibbon == null) return;
            mMainRibbon.Visibility = Visibility.Collapsed;
            if (mWindowGrid != null) {
                mWindowGrid.RowDefinitions[0].MinHeight = 0;
            }
        }
        /// <summary>
        /// Hides the modify group and shows the execute group. Each group is touched only if
        /// RibbonHelper finds it.
        /// </summary>
        void PrepareExecuteMode() {
            if (mMainRibbon == null) return;
            RibbonGroup group = RibbonHelper.GetGroup(mMainRibbon, "GroupModify");
            if (group != null)
                group.Visibility = Visibility.Collapsed;
            group = RibbonHelper.GetGroup(mMainRibbon, "GroupExecute");
            if (group != null)
                group.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaves only refresh-style commands: it strips Save, Delete and Cancel from the modify
        /// group and removes the execute and templates groups from the first ribbon tab. Nothing
        /// happens when the first item is not a RibbonTab.
        /// </summary>
        void PrepareOnlyRefreshMode() {
            //togli tutti i bottoni di destra
            if (mMainRibbon != null) {
                RibbonTab tab = mMainRibbon.Items[0] as RibbonTab;
                if (tab != null) {
                    //togliere save																
                    RibbonGroup group = RibbonHelper.GetGroup(mMainRibbon, "GroupModify");
                    if (group != null) {
                        RibbonHelper.RemoveItem(group, "Save");
                        RibbonHelper.RemoveItem(group, "Delete");
                        RibbonHelper.RemoveItem(group, "Cancel");
                    }

                    //togliere group execute																	
                    group = RibbonHelper.GetGroup(mMainRibbon, "GroupExecute");
                    if (group != null)
                        tab.Items.Remove(group);
                    //togliere group template
                    group = RibbonHelper.GetGroup(mMainRibbon, "GroupTemplates");
                    if (group != null)
                        tab.Items.Remove(group);
                }
            }
        }

        /// <summary>
        /// Keeps the modify group with its Delete button but removes the execute, filters and
        /// templates groups from the first tab.
        /// </summary>
        void PrepareDeleteMode() {
            //togli tutti i bottoni di destra
            if (mMainRibbon != null) {
                RibbonTab tab = mMainRibbon.Items[0] as RibbonTab;
                if (tab != null) {
                    //togliere group execute																	
                    RibbonGroup group = RibbonHelper.GetGroup(mMainRibbon, "GroupExecute");
                    if (group != null)
                        tab.Items.Remove(group);
                    //togliere filter
                    group = RibbonHelper.GetGroup(mMainRibbon, "GroupFilters");
                    if (group != null)
                        tab.Items.Remove(group);
                    //togliere group template
                    group = RibbonHelper.GetGroup(mMainRibbon, "GroupTemplates");
                    if (group != null)
                        tab.Items.Remove(group);
                }
            }
        }

		/// <summary>
		/// Does nothing in design mode or before a template exists, because the ribbon parts are
		/// not available then. Save and SetAndSave both drop the Delete button; SetAndSave also
		/// relabels Save through TextItem so that its caption and tooltip describe setting and
		/// saving.
		/// </summary>
		void EnsureActionViewMode() {
			if ( WpfUtility.IsDesignMode( this ) || this.Template == null ) return;
			switch ( ActionViewMode ) {
				case ActionViewStyle.SetAndSave:
					//rinomina save
					if ( mMainRibbon != null ) {
						RibbonButton rb = (RibbonButton)(object)RibbonHelper.GetItem( mMainRibbon, "Save" );
						if ( rb != null ) {
							rb.Label = new TextItem( "Salva" ).Text;
							rb.ToolTipTitle = new TextItem( "Imposta e salva" ).Text;
							rb.ToolTipDescription = new TextItem( "Imposta e salva" ).Text;
						}
						//togli delete
						RemoveDeleteButton();
					}
					break;
				case ActionViewStyle.Empty:
					PrepareEmptyMode(); break;
				case ActionViewStyle.Execute:
					PrepareExecuteMode();
					break;
				case ActionViewStyle.Save:
					RemoveDeleteButton();
					break;
				case ActionViewStyle.Delete:
					PrepareDeleteMode();
					break;
				case ActionViewStyle.OnlyRefresh:
					PrepareOnlyRefreshMode();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Shared by Save and SetAndSave modes. Delete stays available only in Delete mode, which
		/// matches the ActionViewMode check in AllowAction.
		/// </summary>
		void RemoveDeleteButton()
		{
			if ( mMainRibbon != null ) {
				RibbonGroup group = RibbonHelper.GetGroup( mMainRibbon, "GroupModify" );
				if ( group != null ) {
					RibbonHelper.RemoveItem( group, "Delete" );
				}
			}
		}

		/// <summary>
		/// Handles "ExecuteAction" synchronously on top of an asynchronous service call.
		/// command.Params must be an object array whose element 0 is the action name string and
		/// element 1 is the AbstractActionViewEntity, for example { "Run", entity }. Any other key
		/// goes to the base class.
		/// </summary>
		protected override object OnUICommandExecute(IUICommand command) {
            if (command.Key == "ExecuteAction") {
                CheckWCFCallConditionsFromManager();
                SetBusyIndicator();
                // A ManualReset handle that starts unsignalled. WaitOne blocks the calling thread
                // until either the success callback or the error callback sets it.
                System.Threading.EventWaitHandle ewh = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                ResultEntity result = null;

                Exception lastServerException = null;
                mServiceClient.ExecuteActionAsync((string)((object[])command.Params)[0],
                    (AbstractActionViewEntity)((object[])command.Params)[1],
                    delegate (ResultEntity r) {
                        // Only the success callback calls UnsetBusyIndicator; the error callback
                        // just records the exception and releases the wait.
                        UnsetBusyIndicator();
                        result = r;
                        ewh.Set();
                    }, delegate (Exception ex) {
                        lastServerException = ex;
                        ewh.Set();
                    });

                ewh.WaitOne();

                // A server error is rethrown wrapped in StopCallingThreadException, so the command
                // is not marked Processed and no result is returned.
                if (lastServerException != null) {
                    throw new StopCallingThreadException(lastServerException);
                }

                command.Processed = true;
                return ResultErrorManagement(result);
            }
            return base.OnUICommandExecute(command);
        }

        /// <summary>
        /// Most checks combine the global read-only flag, area-level security and per-menu security
        /// for the configured menu name. Actions not listed here fall back to the base rules.
        /// </summary>
        protected override bool AllowAction(string action) {
            switch (action) {
                case "Refresh":
                    return UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                        UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Execute");
                case "Execute":
                case "Save":
                case "Cancel":
                    // For Execute, Save and Cancel, data must already be loaded, except in Execute
                    // mode, where the base rules may allow them before any Refresh. For example,
                    // with Execute rights but mActionViewDataLoaded false and mode Save, the
                    // result is false.
                    return !UserContextCore.Current.UserSecurity.ReadOnly &&
                        UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionExecute &&
                        UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Execute") &&
                        (mActionViewDataLoaded || (
                          ActionViewMode == ActionViewStyle.Execute && base.AllowAction(action)));
                case "SelectTemplate":
                    // Templates can be selected only before data is loaded, only with insert
                    // rights at both levels, and only when the config has a template. For example,
                    // loaded = true gives false regardless of the other checks.
                    return !(mActionViewDataLoaded ||
                        !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert ||
                        !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert") ||
                        !mConfig.HasTemplate);
                case "SaveTemplate":
                    return !(mActionViewDataLoaded || UserContextCore.Current.UserSecurity.TemplateDeny);
                case "DeleteTemplate":
                    return !(mActionViewDataLoaded || UserContextCore.Current.UserSecurity.TemplateDeny ||
                        !mConfig.HasTemplate);
                case "MakeDefaultTemplate":
                    return !(UserContextCore.Current.UserSecurity.TemplateDeny || !mConfig.HasTemplate);
                case "ShowModel":
                    return mConfig.HasTemplate;
                case "Clean":
                    return true;
                case "Delete":
                    // Delete also requires loaded data and Delete mode, so in every other mode it
                    // stays disabled even for users with full rights.
                    return !UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionDelete
                        && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        && mActionViewDataLoaded
                        && (ActionViewMode == ActionViewStyle.Delete) && base.AllowAction(action) && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action);
                default:
                    return base.AllowAction(action);
            }
        }

        /// <summary>
        /// Routes each action and keeps mActionViewDataLoaded in step with the result. Callbacks
        /// run only when mErrorOccured is false after the base call, so callers are never notified
        /// of a failed action. Template actions and "Read" never invoke the callback.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback) {
            ResultEntity refEntStatus = null;
            switch (action) {
                case "Refresh":
                    // Refresh, Execute and Save first validate the entity. ShowResultAndContinue
                    // passes converge = false to stop the action, in which case the server is
                    // never called.
                    refEntStatus = ValidateEntity();
                    ShowResultAndContinue(refEntStatus, delegate (bool converge) {
                        if (converge) {
                            base.ExecuteActionOnManagerAsync(action, delegate () {
                                if (!mErrorOccured) {
                                    mActionViewDataLoaded = true;
                                    if (callback != null)
                                        callback();
                                }
                            });
                        }
                    });
                    break;
                case "Execute":
                    refEntStatus = ValidateEntity();
                    ShowResultAndContinue(refEntStatus, delegate (bool converge) {
                        if (converge) {
                            base.ExecuteActionOnManagerAsync(action, delegate () {
                                if (!mErrorOccured) {
                                    mActionViewDataLoaded = false;
                                    if (callback != null)
                                        callback();
                                }
                            });
                        }
                    });
                    break;
                case "Save":
                    //Perform object validation
                    refEntStatus = ValidateEntity();
                    ShowResultAndContinue(refEntStatus, delegate (bool converge) {
                        if (converge) {
                            // Shared by every Save path so that a successful save always clears
                            // the loaded flag before the caller's callback runs.
                            Action closingActionDelegate = delegate () {
                                if (!mErrorOccured) {
                                    mActionViewDataLoaded = false;
                                    if (callback != null)
                                        callback();
                                }
                            };

                            // In SetAndSave mode with a resolvable set-data control, the sequence
                            // is: run "PrepareSetAndSave" on the manager, then show the dialog
                            // hosting that control, then run Save only if the user confirms with
                            // OK. Without a control, it saves directly as in the other modes.
                            if (ActionViewMode == ActionViewStyle.SetAndSave) {
                                EnsureSetDataAssemblyQualifiedName();
                                if (mSetDataDynamicContainer != null) {
                                    ActionViewSaveAndSetDialog avssd = new ActionViewSaveAndSetDialog();
                                    avssd.UserContent = mSetDataDynamicContainer;

                                    Action endDialog = delegate () {
                                        if (avssd.Result == UserMessageResult.OK) {
                                            base.ExecuteActionOnManagerAsync(action, closingActionDelegate);
                                        }
                                    };

                                    base.ExecuteActionOnManagerAsync("PrepareSetAndSave",
                                            delegate () {
                                                if (!mErrorOccured) {
                                                    ShowChildWindowAsync(avssd, endDialog, ServiceExceptionHandler);
                                                }
                                            });
                                } else {
                                    base.ExecuteActionOnManagerAsync(action, closingActionDelegate);
                                }
                            } else {
                                base.ExecuteActionOnManagerAsync(action, closingActionDelegate);
                            }
                        }
                    });
                    break;
                case "Cancel":
                    // Asks for confirmation first; only a Yes answer runs Cancel on the manager.
                    ShowUserMessage(new TextItem("Sei sicuro di abbandonare?"), UserMessageButton.YesNo, delegate (UserMessageResult res) {
                        if (res == UserMessageResult.Yes) {
                            base.ExecuteActionOnManagerAsync(action, delegate () {
                                if (!mErrorOccured) {
                                    mActionViewDataLoaded = false;
                                    if (callback != null)
                                        callback();
                                }
                            });
                        }
                    }, ServiceExceptionHandler);
                    break;
                case "Delete":
                    // Outside Delete mode the action is ignored silently and the callback is not
                    // called.
                    if (ActionViewMode == ActionViewStyle.Delete) {
                        ShowUserMessage(new TextItem("Sei sicuro di cancellare?"), UserMessageButton.YesNo, delegate (UserMessageResult res) {
                            if (res == UserMessageResult.Yes) {
                                base.ExecuteActionOnManagerAsync(action, delegate () {
                                    if (!mErrorOccured) {
                                        mActionViewDataLoaded = false;
                                        if (callback != null)
                                            callback();
                                    }
                                });
                            }
                        }, ServiceExceptionHandler);
                    }
                    break;
                case "Clean":
                    // Resets the entity asynchronously before running Clean on the manager, so the
                    // manager sees the reset values.
                    ResetEntityAsync(delegate () {
                        base.ExecuteActionOnManagerAsync(action, delegate () {
                            if (!mErrorOccured) {
                                mActionViewDataLoaded = false;
                                if (callback != null)
                                    callback();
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
                // Handled as a no-op, so "Read" never reaches the base implementation.
                case "Read":
                    break;
                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }
        }

        /// <summary>
        /// Public entry point that currently reacts only to "SelectTemplate"; any other string does
        /// nothing.
        /// </summary>
        public void LoadAction(string action) {
            switch (action) {
                case "SelectTemplate":
                    ReadFromTemplateAsync();
                    break;
            }
        }

        /// <summary>
        /// Rebinds the window to the entity read from the selected template and focuses the first
        /// element. A null entity leaves the current binding untouched.
        /// </summary>
        void ReadFromTemplateAsync() {
            ReadFromTemplateAsyncCore<AbstractActionViewEntity>(delegate (AbstractActionViewEntity ent) {
                if (ent != null) {
                    ReBind(ent);
                    FocusFirstElement(false, true);
                }
            });
        }

        void SaveTemplateAsync() {
            SaveTemplateAsyncCore<AbstractActionViewEntity>();
        }

        /// <summary>
        /// After the deletion, falls back to the base template as default when no other template
        /// remains.
        /// </summary>
        void DeleteTemplateAsync() {
            DeleteTemplateAsyncCore(delegate () {
                SetBaseTemplateAsDefaultIfNoOther(mConfig);
            });
        }

        /// <summary>
        /// Asks for confirmation with the selected template's name filling the {0} placeholder. The
        /// optional callback runs after the core operation finishes.
        /// </summary>
        void MakeDefaultTemplateAsync(Action callback = null) {
            string templateName = GetSelectedTemplateName();

            MakeDefaultTemplateAsyncCore(new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito?", -1, templateName)
                , null
                , delegate ()
                {
                    if (callback != null)
                        callback();
                });
        }

        internal override ITemplateConfig GetTemplateConfig() {
            return mConfig;
        }

        /// <summary>
        /// Both branches end by applying the input parameters from the registered ActionViewItem's
        /// SourceEntity, when one exists, and then calling callback. The first branch reads a fresh
        /// entity from the service using ServerParam. The second receives an entity from the
        /// template helper and clones it as input before initialising it.
        /// </summary>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback) {
            ReadEntityFromDefaulTemplateOrBaseTemplate(Config, delegate () {
                mServiceClient.ReadAsync(ServerParam, delegate (AbstractActionViewEntity e) {
                    ActionViewItem current = EstroApplication.Current.ActionViews[mConfig.ItemName];
                    //initialization with input parameters
                    if (current.SourceEntity != null) {
                        InitInputParameter(current.SourceEntity, e);
                    }
                    callback(e);
                });
            }, delegate (AbstractBindableEntity e) {
                CloneEntityOnInput(e);
                ActionViewItem current = EstroApplication.Current.ActionViews[mConfig.ItemName];
                //initialization with input parameters
                if (current.SourceEntity != null) {
                    InitInputParameter(current.SourceEntity, e);
                }
                callback(e);
            });
        }

        /// <summary>
        /// On a rebind error, the base template is tried before falling back to the base error
        /// handling.
        /// </summary>
        internal override void OnReBindError(Exception ex) {
            RetryOnBaseTemplate(ex, base.OnReBindError);
        }

        /// <summary>
        /// Resolved on every access from the menu config's qualified name. Type.GetType returns
        /// null when the name cannot be resolved.
        /// </summary>
        protected override Type EntityType {
            get { return Type.GetType(mMenuItemConfig.EntityQualifiedName); }
        }

        protected override List<WidgetConfig> GetWidgetConfig() {
            return mConfig.Widgets;
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list) {
            mConfig.Widgets = list;
        }

        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> uiCallback) {
            mServiceClient.GetWidgetCatalog(uiCallback);
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback) {
            mServiceClient.SaveWidgetSelectionsAsync(selectedWidget, callback);
        }

        protected override bool HaveWidgetsAvailable() {
            return mConfig.HasAvailableWidgets;
        }

        /// <summary>
        /// Returns whatever the config holds, including null when no user grid definitions are
        /// stored.
        /// </summary>
        internal override UserGridDefinitions GetUserGridDefinitions() {
            if (mConfig.UserGridDefinitions != null)
                return mConfig.UserGridDefinitions;
            return null;
        }

        internal override void DiscardUserGridDefinitions() {
            mConfig.UserGridDefinitions = null;
        }

        internal override void UpdateConfig(UserGridDefinitions extensions) {
            mConfig.UserGridDefinitions = extensions;
        }

        internal override AbstractServiceClient GetAbstractServiceClient() {
            return mServiceClient;
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback) {
            mServiceClient.GetWidgetConfigAsync(widgetName, uiCallback);
        }

        /// <summary>
        /// Disposes the base first and then the service client. Clearing the field keeps a second
        /// Dispose from disposing the client twice.
        /// </summary>
        protected override void Dispose() {
            base.Dispose();
            if (mServiceClient != null)
                mServiceClient.Dispose();
            mServiceClient = null;
        }

        /// <summary>
        /// Reads the config asynchronously and stores it before showing anything. An already
        /// visible window is restored from minimized, its client parameter is pushed to the UI
        /// manager and it is activated; a hidden window is shown. In both cases the wait cursor is
        /// cleared afterwards.
        /// </summary>
        public void ShowItem() {
            bool localSilent = true;
            try {
                mServiceClient.ReadConfigAsync((ActionViewConfig c) => {
                    mConfig = c;
                    if (this.Visibility == Visibility.Visible) {
                        if (WindowState == WindowState.Minimized) {
                            WindowState = WindowState.Normal;
                        }
                        UIManager.ClientParam = ClientParam;
                        this.Activate();
                    } else {
                        this.Show();
                    }
                    EstroApplication.Current.UnsetWaitCursor();
                });
            } catch (Exception ex) {
                if (!localSilent) {
                    ShowUserMessage(ex, delegate () { });
                } else {
                    throw;
                }
            }
        }

        /// <summary>
        /// Must run before ShowItem and any server call, because it creates the only service
        /// client. The client is bound to the menu name and the window's cancellation token, and it
        /// is registered as the service manager.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig) {
            base.Init(menuItemConfig);

            mServiceClient = new ActionViewServiceClient(menuItemConfig.Name, this.CancellationToken, ActionViewServiceExceptionHandler);
            this.SetServiceManager(mServiceClient);
        }

        /// <summary>
        /// Service errors first try the base template through RetryOnBaseTemplate and then go to
        /// the general ServiceExceptionHandler.
        /// </summary>
        void ActionViewServiceExceptionHandler(Exception ex) {
            RetryOnBaseTemplate(ex, ServiceExceptionHandler);
        }

        /// <summary>
        /// Swaps in the template-related application menu items before the base class builds the
        /// ribbon menu.
        /// </summary>
        protected override void OnRibbonInitialized() {
            mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Templates;
            base.OnRibbonInitialized();
        }

        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl) {
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);
            // For menu item index 2, when its control is a UCTemplates, wires it to the config and
            // to the window's command handlers; selecting a template calls SelectTemplateDelegate.
            if (ribbonApplicationMenuItem == 2) {
                if (uiControl is Core.UCTemplates) {
                    ((Core.UCTemplates)uiControl).Init(mConfig, CommandExecuted, CommandCanExecute, delegate (TemplateEntity t) {
                        SelectTemplateDelegate(t);
                    });
                }
            }
        }

        /// <summary>
        /// Hidden from IntelliSense. Besides setting the flag, it forces WPF to re-query
        /// CanExecute, because AllowAction's results depend on this flag.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void SetActionViewDataLoaded(bool loaded)
        {
            mActionViewDataLoaded = loaded;
            CommandManager.InvalidateRequerySuggested();
        }

		/// <summary>
		/// Falls back to the base class while the config has not been read yet.
		/// </summary>
		internal override List<UserFormatCondition> GetUserFormatConditions() {
			if (mConfig != null) {
				return mConfig.FormatConditions;
			} else {
				return base.GetUserFormatConditions();
			}
		}

		/// <summary>
		/// Keeps the config's copy in step when the config exists and always forwards to the base
		/// class as well.
		/// </summary>
		internal override void SetUserFormatConditions(List<UserFormatCondition> condition) {
            if (mConfig != null) {
                mConfig.FormatConditions = condition;
            }
            base.SetUserFormatConditions(condition);
		}

		/// <summary>
		/// Builds one custom command descriptor per extension ribbon command, copying its title,
		/// validation requirement and top-button flag.
		/// </summary>
		protected override List<CommandDescriptor> GetExtensionCommandDescriptor() {
			List<CommandDescriptor> list = new List<CommandDescriptor>();
			foreach ( UIRibbon r in mConfig.Extension.UICommands ) {
				list.Add( new CommandDescriptor( r.Name ) { Title = r.Title, RequireValidation = r.RequireValidation, CustomCommand = true, IsTopCommand = r.IsTopButton } );
			}
			return list;
		}
	}
}
