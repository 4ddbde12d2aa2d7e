using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.CommandPattern;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Finestra card
    /// </summary>
    public class WindowCardBase : ItemWindowBase
    {
        /// <summary>
        /// Current card state. None means a loaded record in browse mode, Insert and Modify mean
        /// editing, SelectTemplate means an insert from a chosen template is pending, and Invalid
        /// means no usable record is loaded. AllowAction, CheckValidAction, EnsureCardMode and
        /// ReadOnlyActionRoutine all read it.
        /// </summary>
        private CardStatus mCardStatus;

        /// <summary>
        /// Primary key of the record on screen. It is null while a new record is being inserted or
        /// duplicated, it is fixed to 1 or "1" for single-row cards, and after a save it is reread
        /// from the entity's primary key field.
        /// </summary>
        private object mCurrentPKValue;
        /// <summary>
        /// Key of the last record deleted in this window. ShowFirstItemAsync passes it to the data
        /// list. ReadEntityAsync and ReadAndRebindAsync clear it on each read.
        /// </summary>
        private object mLastPKValueDeleted;
        /// <summary>
        /// When true, the entity on screen is treated as stale: Modify sends NullDateValue instead
        /// of the entity's UltimaModifica and rereads the record, and Delete rereads before
        /// deleting. Saves, unknown-record errors and a cancelled insert set it. Every
        /// ReadAndRebindAsync clears it.
        /// </summary>
        private bool mRealodEntity;
        /// <summary>
        /// Created in OnApplyTemplate only when DMSConfig.Enabled and not in design mode, so it is
        /// null otherwise. Every use checks for null or the DMS flag first.
        /// </summary>
        private DMSPanel mDMSPanel;
        private CardModeControl mCardModeControl;
        private MemoBadge mMemoBadge;
        /// <summary>
        /// Set while a record picked in the hierarchy popup is being loaded, so
        /// EnsureHierarchyPopup does not push the same key back into the popup. A back-button
        /// selection does not set it.
        /// </summary>
        private bool mSkipEnsureHierarchyContent;
        private Grid mWindowGrid;
        private PublicNotes mPublicNotes;
        protected CardServiceClient mServiceClient;
        /// <summary>
        /// Start time of the last save. It starts at DBHelper.NullDateValue so the first save
        /// always goes through. A Save that comes less than one second after the previous one is
        /// dropped.
        /// </summary>
        private DateTime mSaveOperationRunning = DBHelper.NullDateValue;
        private CardConfig mConfig;
        /// <summary>
        /// Paths of report files produced by quick print. They are deleted in Dispose by
        /// SafeDeleteQuickPrintTmpFiles.
        /// </summary>
        private readonly List<string> mQuickPrintTmpFilePaths = new List<string>();
        /// <summary>
        /// One-shot flag. Each insert path sets it, and OnReBindCompleted clears it and runs the
        /// Insert after-action once the new entity has been bound.
        /// </summary>
        private bool mSimulteAfterActionForInsert;
        public WindowCardBase()
            : base()
        {
            DefaultStyleKey = typeof(WindowCardBase); // serve per fare il delegate al WindowCardBase del Themes/Generic.xaml, cioè dice di fare l'override del XAML
            // A new card starts with no state. ShowItem sets the real state once the configuration
            // has arrived.
            mCardStatus = CardStatus.None;
            mBindingActionDelegate = WindowUtility.BindingActionRoutine;
        }

        public CardConfig Config
        {
            get { return mConfig; }
        }

        /// <summary>
        /// Decides whether a pending operation such as closing the window may go ahead. The
        /// callback receives true to stop it and false to let it proceed. For example, the user
        /// confirming the abandon prompt gives false, and dismissing it gives true.
        /// </summary>
        protected override void CheckEntityState(System.ComponentModel.CancelEventArgs e, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            // While the abandon prompt from this method is already open, mIsClosing is true, so a
            // second request is stopped at once rather than asking again.
            if (mIsClosing)
            {
                callback(true);
                return;
            }

            // Before bindings exist there is nothing that could be lost, so the operation is
            // allowed.
            if (!mIsBindingInitialized)
            {
                callback(false);
                return;
            }

            Action checkEntityStateCore = () =>
            {
                AbstractCardEntity cardEntity = (AbstractCardEntity)UIManager.Entity;
                // The prompt appears for a modified record in Modify, and for any Insert even when
                // no field was touched. An unchanged record in Modify closes without asking.
                if ((mCardStatus == CardStatus.Modify && cardEntity.EntityState == CardEntityState.Modified) || (mCardStatus == CardStatus.Insert))
                {
                    // Set before the prompt is shown so that re-entrant calls hit the guard at the
                    // top of the method while the dialog is open.
                    mIsClosing = true;

                    CloseApplicationMenu();
                    HideNotificationMessages();
                    ShowUserMessage(new TextItem("Sei sicuro di abbandonare la registrazione?", -1),
                        UserMessageButton.OKCancel,
                        (r) =>
                        {
                            if (r == UserMessageResult.OK)
                            {
                                // Only an existing record being edited has a server-side edit to
                                // release, so CancelupdateAsync is sent with its primary key
                                // value. Its result is ignored. A record that was never saved
                                // sends nothing.
                                if (cardEntity.EntityState == CardEntityState.Modified)
                                {
                                    mServiceClient.CancelupdateAsync(((AbstractBindableEntity)cardEntity).Fields[mConfig.PrimaryKeyName], r => { });
                                }
                            }

                            mIsClosing = false;
                            callback(r != UserMessageResult.OK);
                        },
                        ServiceExceptionHandler);
                }
                else
                {
                    callback(false);
                }
            };

            // The DMS panel is asked first. If it answers true, the operation is stopped and the
            // card's own edit state is never examined.
            if (mConfig.DMSConfig.Enabled)
            {
                mDMSPanel.CheckEntityState(result =>
                {
                    if (result)
                    {
                        mIsClosing = false;
                        callback(true);
                        return;
                    }
                    checkEntityStateCore();
                });
            }
            else
            {
                checkEntityStateCore();
            }
        }

        internal CardStatus Status
        {
            get { return mCardStatus; }
        }

        /// <summary>
        /// Applied recursively to every element of a container, with param holding the browse flag.
        /// Bound controls follow the flag, except the primary-key control, which stays read-only
        /// while in Modify so the key of a saved record cannot be edited. A list control also
        /// pushes the flag into the content of each row detail that is open. An element that is
        /// both a control and a list runs both blocks.
        /// </summary>
        private void ReadOnlyActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            if (element is IControlBinding)
            {
                var readOnlyFieldNamer = (bool)param;
                var iControl = (IControlBinding)element;

                // Auto entities identify the key control by AutoProperty. Items coming from a
                // script compare RealBindingName instead.
                if (IsAutoEntity)
                {
                    if (iControl.AutoProperty == mConfig.PrimaryKeyName && mCardStatus == CardStatus.Modify)
                    {
                        iControl.IsBrowsing = true;
                    }
                    else
                    {
                        if (MenuItemConfig.IsFromScript && iControl.RealBindingName == mConfig.PrimaryKeyName && mCardStatus == CardStatus.Modify)
                        {
                            iControl.IsBrowsing = true;
                        }
                        else
                        {
                            iControl.IsBrowsing = readOnlyFieldNamer;
                        }
                    }
                }
                else
                {
                    // Only bindings whose PropertyPath has exactly two dot-separated parts are
                    // checked against the key. For example "A.B" splits into 2 parts and is
                    // checked, while "A.B.C" splits into 3 and just follows the flag.
                    if (iControl.RealBindingName != null &&
                        !string.IsNullOrEmpty(iControl.PropertyPath) &&
                        iControl.PropertyPath.Split('.').Length == 2)
                    {
                        var realBindingName = iControl.RealBindingName;
                        var columnAttribute = ReflectionHelper.GetAttributeByProperty<ColumnAttribute>(UIManager.Entity.GetType(), realBindingName);
                        var propertyInfo = ReflectionHelper.GetProperty(UIManager.Entity.GetType(), realBindingName);
                        if (propertyInfo != null)
                        {
                            // A Column attribute name takes precedence over the property name,
                            // because the result is compared with the configured PrimaryKeyName.
                            var cName = columnAttribute?.Name ?? propertyInfo.Name;
                            if (cName == mConfig.PrimaryKeyName && mCardStatus == CardStatus.Modify)
                            {
                                iControl.IsBrowsing = true;
                            }
                            else
                            {
                                iControl.IsBrowsing = readOnlyFieldNamer;
                            }
                        }
                        else
                        {
                            iControl.IsBrowsing = readOnlyFieldNamer;
                        }
                    }
                    else
                    {
                        iControl.IsBrowsing = readOnlyFieldNamer;
                    }
                }
            }

            if (element is IListBinding)
            {
                var readOnlyFields = (bool)param;
                var iList = (IListBinding)element;
                iList.IsBrowsing = readOnlyFields;
                // Row details are separate content inside list items, so the recursive walk over
                // the window does not reach them and they are handled here.
                var control = element as ItemsControl;

                if (control != null)
                {
                    for (int itemIndex = 0; itemIndex < control.Items.Count; itemIndex++)
                    {
                        // ContainerFromIndex returns null for rows that have no generated
                        // container, and those rows are skipped.
                        var gridRow = control.ItemContainerGenerator.ContainerFromIndex(itemIndex) as ListItem;
                        if (gridRow != null)
                        {
                            if (gridRow.IsDetailOpen)
                            {
                                var theDetail = WpfUtility.FindVisualChild<ModalDetailContainerUC>(gridRow);
                                if (theDetail != null)
                                {
                                    WindowUtility.RecursiveActionOnChildren(theDetail.Content as FrameworkElement, ReadOnlyActionRoutine, iList.IsBrowsing);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void OnWindowRendered()
        {
            base.OnWindowRendered();
            if (!mCTS.Token.IsCancellationRequested)
            {
                // Sets the initial edit mode once the window has rendered. Controls are read-only
                // only when the status is None. The step is skipped when the window's cancellation
                // token has already fired.
                WindowUtility.RecursiveActionOnChildren(this, ReadOnlyActionRoutine, mCardStatus == CardStatus.None);
            }
        }

        protected override void OnSettingsLoad()
        {
            // Settings are stored per item name. When none are stored, or user settings are
            // disabled, a fresh CardSettings with that name is used instead.
            mSettings = UserSettings.Current.Load<CardSettings>(mConfig.ItemName);
            if (mSettings == null || !IsUserSettingsEnabled)
            {
                mSettings = new CardSettings() { Name = mConfig.ItemName };
            }

            var localSettings = mSettings as CardSettings;
            if (localSettings != null && mTitleBar != null)
            {
                // The hierarchy panel visibility and the preview-on-open flag are copied into the
                // title bar before base.OnSettingsLoad runs.
                if (localSettings.HierarchicalWindow != null)
                {
                    mTitleBar.IsHierarchyPanelVisible = localSettings.HierarchicalWindow.IsVisible;
                }
                mTitleBar.ExecutePreviewOnReportOpen = localSettings.ExecutePreviewOnReportOpen;
            }

            base.OnSettingsLoad();
        }

        protected override void OnSettingsSave()
        {
            // The reverse of OnSettingsLoad: title bar values are written back only when user
            // settings are enabled. The base save runs either way.
            if (IsUserSettingsEnabled)
            {
                var localSettings = mSettings as CardSettings;
                if (localSettings != null)
                {
                    if (localSettings.HierarchicalWindow != null)
                    {
                        localSettings.HierarchicalWindow.IsVisible = mTitleBar.IsHierarchyPanelVisible;
                    }
                    localSettings.ExecutePreviewOnReportOpen = mTitleBar.ExecutePreviewOnReportOpen;
                }
            }
            base.OnSettingsSave();
        }

        public override void OnApplyTemplate()
        {
            // Template parts are looked up before base.OnApplyTemplate. Any of them can be null if
            // the template lacks a part of that name, and later code checks for that.
            mCardModeControl = this.Template.FindName("CardModeControl", this) as CardModeControl;
            mMemoBadge = this.Template.FindName("MemoBadge", this) as MemoBadge;
            mWindowGrid = this.Template.FindName("PART_WindowGrid", this) as Grid;
            base.OnApplyTemplate();
            // The dynamic container helper receives the same binding routine that the constructor
            // chose, so dynamically loaded content is bound the same way.
            mDynamicContainerHelper.BindingActionDelegate = mBindingActionDelegate;

            // Save is registered as a command that needs validation.
            mValidationCommands.Add(CardAction.Save.ToString());

            // Configurazione dei tasti
            var cmd = EstroAppCommands.InsertCommand as RoutedCommand;
            // Each card command's first input gesture is registered under the command name. Each
            // of these commands must define at least one gesture, or InputGestures[0] throws.
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.ModifyCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.DeleteCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.SaveCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.CancelCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.PrintCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.QuickPrintCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.SearchCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.RefreshCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.MovePreviousCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);
            cmd = EstroAppCommands.MoveNextCommand as RoutedCommand;
            mKeyGestures.Add(cmd.InputGestures[0] as KeyGesture, cmd.Name);

            // Single-row cards lose the template group, because AllowAction refuses every template
            // action when SingleRow is set.
            if (mConfig.SingleRow && mMainRibbon != null)
            {
                RibbonHelper.RemoveGroup(mMainRibbon, "Modelli");
            }

            if (!WpfUtility.IsDesignMode(this))
            {
                if (mConfig.DMSConfig.Enabled)
                {
                    // The DMS panel is given the card's primary key name, ribbon, service client
                    // and cancellation token, and it reports failures through
                    // cardExceptionHandler.
                    mDMSPanel = DMSHelper.CreatePanel(mUIManager, mConfig.ItemName, mConfig.PrimaryKeyName, mConfig.DMSConfig, mPartDMSPanelHost, mContentGrid, mMainRibbon, mServiceClient, mCTS.Token, cardExceptionHandler);
                }

                this.AddHandler(WindowTitleBar.HierarchyPanelVisibilityChangedEvent, new RoutedEventHandler(Window_HierarchyPanelVisibilityChanged));

                if (mConfig.DocumentNavigationConfig != null)
                {
                    // Document navigation is switched on at Background priority, after pending
                    // layout and rendering work, and is dropped if the window's token is cancelled
                    // first.
                    this.Dispatcher.SafeBeginInvoke(() => EnableDocumentNavigation(new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute)), DispatcherPriority.Background, CancellationToken);
                }

                EnsureCardMode();

                if (mTitleBar != null)
                {
                    mTitleBar.IsExecutePreviewOnReportOpenVisible = true;
                }

                if (mMemoBadge != null)
                {
                    mMemoBadge.Click += MemoBadge_Click;
                }
            }

            // Runs in design mode as well, so the public notes ribbon group also appears in the
            // designer when notes are enabled.
            EnsurePublicNotes();

        }

        /// <summary>
        /// Raised by the title bar's hierarchy toggle, which is registered in OnApplyTemplate and
        /// removed in Dispose.
        /// </summary>
        void Window_HierarchyPanelVisibilityChanged(object sender, RoutedEventArgs e)
        {
            ToggleHierarchyWindow();
        }

        protected override void OnRibbonInitialized()
        {
            // Menu entries are bit flags combined with OR. Card XML export is added only when the
            // card is not single-row.
            mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Recents | RibbonApplicationMenuItems_Info | RibbonApplicationMenuItems_Memo | RibbonApplicationMenuItems_Templates | RibbonApplicationMenuItems_AlternativeReports;
            if (!Config.SingleRow)
            {
                mRibbonApplicationMenuItems |= RibbonApplicationMenuItems_CardXmlExport;
            }
            base.OnRibbonInitialized();
        }

        protected override void BeforeInitRibbon()
        {
            base.BeforeInitRibbon();
            // Users without script rights lose the ScriptEditor button, and the group named Azioni
            // is removed when that leaves it empty.
            if (!UserContextCore.Current.UserSecurity.AllowVBScript)
            {
                RibbonGroup ribbonGroup = RibbonHelper.GetGroup(mMainRibbon, "Azioni");

                if (ribbonGroup != null)
                {
                    RibbonHelper.RemoveItem(ribbonGroup, "ScriptEditor");

                    if (ribbonGroup.Items.Count == 0)
                    {
                        RibbonHelper.RemoveGroup(mMainRibbon, "Azioni");
                    }
                }
            }
        }

        /// <summary>
        /// Initialises each application-menu page with this card's command handlers. A page whose
        /// control has a different type fails the as-cast and is left untouched.
        /// </summary>
        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);

            switch (ribbonApplicationMenuItem)
            {
                case RibbonApplicationMenuItems_Templates:
                    var uiControlTemplates = uiControl as UCTemplates;

                    if (uiControlTemplates != null)
                    {
                        uiControlTemplates.Init(mConfig, new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute), SelectTemplateDelegate);
                    }
                    break;
                case RibbonApplicationMenuItems_AlternativeReports:
                    var uiControlAlternativeReports = uiControl as UCAlternativeReports;

                    if (uiControlAlternativeReports != null)
                    {
                        uiControlAlternativeReports.Init(mConfig.Reports, new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute));
                    }
                    break;
                case RibbonApplicationMenuItems_Info:
                    var uiControlConfig = uiControl as UCConfig;

                    if (uiControlConfig != null)
                    {
                        uiControlConfig.Init(mConfig, GetEntity<AbstractBindableEntity>);
                    }
                    break;
                case RibbonApplicationMenuItems_Recents:
                    var uiControlRecent = uiControl as UCRecent;

                    if (uiControlRecent != null)
                    {
                        // The recents page receives the service client's read method and fetches
                        // recent items through it when needed.
                        uiControlRecent.Init(mServiceClient.ReadRecentItemsAsync, new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute));
                    }
                    break;
                case RibbonApplicationMenuItems_Memo:
                    var uiControlMemo = uiControl as UCMemo;

                    if (uiControlMemo != null)
                    {
                        uiControlMemo.Init(new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute));
                    }
                    break;
                case RibbonApplicationMenuItems_CardXmlExport:
                    var uiControlCardExport = uiControl as UCCardExport;
                    if (uiControlCardExport != null)
                    {
                        // The export page gets its own reference to the card service client before
                        // Init, through GetAbstractServiceClient.
                        uiControlCardExport.SetServiceClient(GetAbstractServiceClient() as CardServiceClient);
                        uiControlCardExport.Init(this, mConfig, new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute));
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds one descriptor per configured extension UI command. Each is marked as custom and
        /// keeps its title, validation requirement and top-button flag.
        /// </summary>
        protected override List<CommandDescriptor> GetExtensionCommandDescriptor()
        {
            var ret = new List<CommandDescriptor>();
            foreach (var uiRibbon in mConfig.Extension.UICommands)
            {
                ret.Add(new CommandDescriptor(uiRibbon.Name) { Title = uiRibbon.Title, RequireValidation = uiRibbon.RequireValidation, CustomCommand = true, IsTopCommand = uiRibbon.IsTopButton });
            }
            return ret;
        }

        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return mConfig.Extension.UIContainers;
        }

        protected override List<UIGridContainer> GetExtensionUIGridAutoContainers()
        {
            return mConfig.Extension.UIGridContainers;
        }

        protected override List<UIExtensionDynamicContainer> GetXAMLContainers()
        {
            return mConfig.Extension.UIXAMLContainers;
        }

        public override List<UIGridContainer> GetOverrideGridsAdvancedColumns()
        {
            return mConfig.Extension.UIOverrideGridContainers;
        }

        /// <summary>
        /// Opens the card with no key, which follows the same path as ShowItem(null).
        /// </summary>
        public void ShowItem()
        {
            ShowItem(null);
        }

        /// <summary>
        /// Shows the card for a key. On the first call it loads the configuration and chooses the
        /// start state before showing the window. On later calls it brings the open window forward
        /// and, unless an edit is in progress, starts an insert for a null key or reloads a
        /// different key.
        /// </summary>
        public void ShowItem(object pkValue)
        {
            bool handleExceptions = true;

            try
            {
                // First call: the configuration is not loaded yet, so everything else happens in
                // the ReadConfigAsync callback.
                if (mConfig == null)
                {
                    mServiceClient.ReadConfigAsync(c =>
                    {
                        mConfig = c;
                        if (mConfig.SingleRow)
                        {
                            // A single-row card always shows the same record, so the key is forced
                            // to 1, or "1" when the key is not numeric, whatever pkValue was
                            // passed.
                            if (mConfig.IsPrimaryKeyNumeric)
                            {
                                mCurrentPKValue = 1;
                            }
                            else
                            {
                                mCurrentPKValue = "1";
                            }
                        }
                        else
                        {
                            mCurrentPKValue = pkValue;
                        }
                        mCardStatus = CardStatus.None;

                        // A default key on a multi-row card opens in Insert. When a
                        // CardClientParam is waiting, the card instead goes to SelectTemplate with
                        // that template name, and ReadEntityAsync reads from it.
                        if (DBHelper.IsDefaultValues(pkValue) && !mConfig.SingleRow)
                        {
                            mCardStatus = CardStatus.Insert;
                            // The type check is exact, so a subclass of CardClientParam does not
                            // take this path.
                            if (ClientParam != null && ClientParam.GetType() == typeof(CardClientParam))
                            {
                                var param = (CardClientParam)ClientParam;

                                if (param.CardAction == CardAction.InsertModel)
                                {
                                    // InsertModel uses the template flagged TemplateDefault, or
                                    // keeps the template name already in the parameter when none
                                    // is flagged.
                                    var defTemplate = mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                                    if (defTemplate != null)
                                    {
                                        param.TemplateName = defTemplate.TemplateName;
                                    }
                                }

                                mSelectTemplateName = param.TemplateName;
                                mCardStatus = CardStatus.SelectTemplate;
                                // The parameter is consumed so that a later ShowItem call does not
                                // reuse it. This path returns without unsetting the wait cursor.
                                ClientParam = null;
                                Show();
                                return;
                            }
                        }

                        // When ClientParam is a CardAction equal to InsertModel, the window is not
                        // shown here at all.
                        if (ClientParam != null && ClientParam.GetType() == typeof(CardAction))
                        {
                            if ((CardAction)ClientParam != CardAction.InsertModel)
                            {
                                Show();
                                EstroApplication.Current.UnsetWaitCursor();
                            }
                        }
                        else
                        {
                            Show();
                            EstroApplication.Current.UnsetWaitCursor();
                        }
                    });
                }
                else
                {
                    // Later calls: the window already exists, so it is restored and activated.
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Normal;
                    }
                    Activate();
                    EstroApplication.Current.UnsetWaitCursor();

                    // While an insert or modify is in progress, the request is refused with a beep
                    // so unsaved edits are not replaced.
                    if (mCardStatus == CardStatus.Modify || mCardStatus == CardStatus.Insert)
                    {
                        ControlHelper.Beep();
                    }
                    else if (pkValue == null)
                    {
                        mCardStatus = CardStatus.Insert;

                        // An insert requested with a CardClientParam reads from that template. Any
                        // other insert reads the default entity through ReadAndRebindAsync.
                        if (ClientParam != null && ClientParam.GetType() == typeof(CardClientParam))
                        {
                            var param = (CardClientParam)ClientParam;
                            SetBusyIndicator(-1);

                            // Set before the read so that OnReBindCompleted runs the Insert
                            // after-action once the template entity is bound.
                            mSimulteAfterActionForInsert = true;
                            this.ReadFromTemplateAsync<AbstractCardEntity>(mServiceClient, mConfig, param.TemplateName, ent =>
                            {
                                ClientParam = null;

                                ReBind(ent);
                                SetControlsInBrowseMode(false);

                                UnsetBusyIndicator();
                            });
                        }
                        else
                        {
                            // The caller's parameter is handed to the UI manager before the read,
                            // so the new entity can use it.
                            UIManager.ClientParam = ClientParam;
                            SetBusyIndicator(-1);
                            mSimulteAfterActionForInsert = true;
                            ReadAndRebindAsync(null, CardAction.Insert, (e) =>
                            {
                                SetControlsInBrowseMode(false);
                                FocusFirstElement(false, true);
                                UnsetBusyIndicator();
                            });
                        }
                    }
                    else if (pkValue != mCurrentPKValue)
                    {
                        UIManager.ClientParam = ClientParam;
                        RepositionFromDatalist(pkValue, () =>
                        {
                            EstroApplication.Current.UnsetWaitCursor();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                if (!handleExceptions)
                {
                    ShowUserMessage(ex);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the card service client for the menu item's name. It must run before ShowItem,
        /// which reads the configuration through mServiceClient.
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            base.Init(menuItemConfig);

            // Service failures go through RetryOnBaseTemplate before reaching
            // cardExceptionHandler.
            mServiceClient = new CardServiceClient(menuItemConfig.Name, CancellationToken, CardExceptionHandlerWithRetryOnBaseModel);
            SetServiceManager(mServiceClient);
        }

        /// <summary>
        /// Read used by the base window. In Insert or SelectTemplate it first asks the server
        /// whether inserting is allowed, then reads from the default or chosen template. In the
        /// other states it reads the record with the current key.
        /// </summary>
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            mLastPKValueDeleted = null;
            // The caller always gets the entity first. Only a non-null entity then queues the
            // refresh of the mode label, DMS panel, hierarchy popup and memo badge on the
            // dispatcher.
            Action<AbstractBindableEntity> innerCallback = (ent) =>
            {
                callback(ent);
                if (ent != null)
                {
                    this.Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureCardMode();
                        UpdateDMSPanel();
                        EnsureHierarchyPopup();
                        EnsureMemoBadge(ent);
                    }, mCTS.Token);
                }
            };
            if (mCardStatus == CardStatus.Insert || mCardStatus == CardStatus.SelectTemplate)
            {
                // A null key with the Added state asks the server whether a new record may be
                // created, without a timestamp check.
                mServiceClient.CheckAllowActionAsync(null, CardEntityState.Added, false, DBHelper.NullDateValue, (r) =>
                {
                    // A refused insert leaves the card in Invalid with read-only controls, and the
                    // caller receives null.
                    if (r.MessageList.HasErrors)
                    {
                        ShowUserMessageCore(new TextItem("Si sono verificati i seguenti errori:", -1), r.MessageList.Where(a => a.Type == MessageType.Error));
                        this.Dispatcher.SafeInvoke(() => SetControlsInBrowseMode(true), mCTS.Token);
                        mCardStatus = CardStatus.Invalid;
                        innerCallback(null);
                    }
                    else
                    {
                        if (mCardStatus == CardStatus.Insert)
                        {
                            Action<AbstractBindableEntity> readEntityCallback = ent =>
                            {
                                innerCallback(ent);
                            };
                            mSimulteAfterActionForInsert = true;
                            // A plain insert reads from the default template, or from the base
                            // template, with a plain ReadAsync as the fallback read.
                            ReadEntityFromDefaulTemplateOrBaseTemplate(Config, () => mServiceClient.ReadAsync(readEntityCallback), readEntityCallback);
                        }
                        else
                        {
                            // SelectTemplate clears the busy indicator and wait cursor before
                            // ReadFromTemplateAsync, which marshals UI work and sets Insert
                            // itself.
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                UnsetBusyIndicator();
                                EstroApplication.Current.UnsetWaitCursor();
                                mSimulteAfterActionForInsert = true;
                                ReadFromTemplateAsync(ent =>
                                {
                                    innerCallback(ent);
                                });
                            }, mCTS.Token);
                        }
                    }
                });
            }
            else
            {
                // Other states reread the record under mCurrentPKValue. The second argument is
                // false here, whereas ReadAndRebindAsync passes true for a plain browse read.
                mServiceClient.ReadAsync(mCurrentPKValue, false, innerCallback, null);
            }
        }

        internal override void OnReBindCompleted()
        {
            base.OnReBindCompleted();

            // The flag is cleared before the after-action is queued, so a rebind done inside that
            // action does not trigger it again.
            if (mSimulteAfterActionForInsert)
            {
                mSimulteAfterActionForInsert = false;
                this.Dispatcher.SafeInvoke(() =>
                {
                    ExecuteAfterActionOnManagerAsync(CardAction.Insert.ToString(), () =>
                    {
                    });
                }, mCTS.Token);
            }
        }

        internal override void OnReBindError(Exception ex)
        {
            // Rebind failures are retried on the base template. If that does not apply, the base
            // error handling is used.
            RetryOnBaseTemplate(ex, base.OnReBindError);
        }

        /// <summary>
        /// Routes a command by name. Card actions are mapped to a CardAction and run by
        /// ExecuteCardActionAsync, document navigation commands go to their own handler, and
        /// anything else goes to the base window.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            switch (action)
            {
                case nameof(CardAction.None):
                case nameof(CardAction.Insert):
                case nameof(CardAction.Modify):
                case nameof(CardAction.Delete):
                case nameof(CardAction.Cancel):
                case nameof(CardAction.Search):
                // GetCardAction maps InsertModel to None, so on this route it completes at once
                // without changing the card.
                case nameof(CardAction.InsertModel):
                case nameof(CardAction.PublicNotes):
                case nameof(CardAction.SelectTemplate):
                case nameof(CardAction.DeleteTemplate):
                case nameof(CardAction.OpenRecentItem):
                case nameof(CardAction.SaveTemplate):
                case nameof(CardAction.Previous):
                case nameof(CardAction.CardNavigate):
                case nameof(CardAction.ScriptEditor):
                case nameof(CardAction.MakeDefaultTemplate):
                case nameof(CardAction.Duplicate):
                case nameof(CardAction.QuickPrint):
                case nameof(CardAction.CancelMemo):
                case nameof(CardAction.Print):
                case nameof(CardAction.Next):
                case nameof(CardAction.OpenMemo):
                case nameof(CardAction.SaveMemo):
                case nameof(CardAction.Refresh):
                    var cardAction = GetCardAction(action);
                    ExecuteCardActionAsync(cardAction, callback);
                    break;
                case NavigazioneDocumentiCommands.ZoomIn:
                case NavigazioneDocumentiCommands.ScaleToFit:
                case NavigazioneDocumentiCommands.ZoomOut:
                case NavigazioneDocumentiCommands.Execute:
                case NavigazioneDocumentiCommands.ShowRealSize:
                case NavigazioneDocumentiCommands.AdaptToScreen:
                    ExecuteNavigazioneDocumentiAction(action, callback);
                    break;
                case nameof(CardAction.Save):
                    // Save first closes every open row detail in the card's lists, so pending
                    // edits in those details are committed before validation. If closing fails, an
                    // error is shown and the callback runs without saving.
                    PrepareValidatingOperation(canProcede =>
                    {
                        if (!canProcede)
                        {
                            MessageList Messages = new MessageList();
                            Messages.Add(new MessageItem("Completare la definizione del documento prima di salvare", -1));
                            ShowResultErrors(new ResultEntity(Messages), new TextItem("Non è possibile salvare", -1));
                            callback();
                            return;
                        }
                        cardAction = GetCardAction(action);
                        ExecuteCardActionAsync(cardAction, callback);
                    });
                    break;
                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }
        }

        /// <summary>
        /// Checks an action against the current status at the moment it executes, separately from
        /// the command enablement in AllowAction. For example, Save while in None returns false,
        /// and ExecuteCardActionAsync then shows the not-allowed message. Actions not listed, such
        /// as CustomAction, are refused.
        /// </summary>
        private bool CheckValidAction(CardAction action)
        {
            switch (action)
            {
                case CardAction.None:
                    return true;
                case CardAction.Insert:
                case CardAction.Search:
                case CardAction.SelectTemplate:
                case CardAction.InsertModel:
                    // Starting a new record is allowed from a loaded record or from the Invalid
                    // state left by a failed read or refused insert.
                    if (mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid)
                    {
                        return true;
                    }
                    break;
                case CardAction.Duplicate:
                case CardAction.Print:
                case CardAction.QuickPrint:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.Modify:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.Delete:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.Save:
                    if (mCardStatus != CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.SaveTemplate:
                case CardAction.DeleteTemplate:
                case CardAction.MakeDefaultTemplate:
                    return true;
                case CardAction.Cancel:
                    if (mCardStatus != CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.Previous:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.Next:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.Refresh:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.OpenMemo:
                case CardAction.SaveMemo:
                case CardAction.CancelMemo:
                    // Memo actions are refused only when there is no valid record.
                    return mCardStatus != CardStatus.Invalid;
                case CardAction.CardNavigate:
                    // Navigating to related documents needs a saved record, so it is refused
                    // during an insert.
                    return mCardStatus != CardStatus.Invalid && mCardStatus != CardStatus.Insert;
                case CardAction.OpenRecentItem:
                    if (mCardStatus == CardStatus.None)
                    {
                        return true;
                    }
                    break;
                case CardAction.ScriptEditor:
                    return mCardStatus != CardStatus.Invalid;
                case CardAction.PublicNotes:
                    return mCardStatus != CardStatus.Invalid;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a command is enabled. Each case combines user-wide security, area
        /// rights, per-menu rights, the card attribute, mirror-table slave settings and the current
        /// status. For example, Insert on a card with attribute OnlyModify is refused in every
        /// state. Names not listed fall through to the base window, except that an Invalid card
        /// refuses them all.
        /// </summary>
        protected override bool AllowAction(string action)
        {
            var activeTabIndex = mMainRibbon.Items.IndexOf(mSelectedRibbonTab);

            switch (action)
            {
                case nameof(CardAction.Insert):

                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        || (mConfig.MirrorTableConfig.ConfigEnabled && mConfig.MirrorTableConfig.IsSlave))
                    {
                        return false;
                    }

                    // Inserting is possible from a loaded record or after a failed load, never
                    // while another edit is open.
                    return mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid;

                case nameof(CardAction.InsertModel):
                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString())
                        || string.IsNullOrWhiteSpace(mConfig.DefaultTemplateName)
                        || (mConfig.MirrorTableConfig.ConfigEnabled && mConfig.MirrorTableConfig.IsSlave))
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid;

                case nameof(CardAction.Search):
                    // A single-row card has no list to search.
                    if (mConfig.SingleRow)
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid;

                case nameof(CardAction.Duplicate):
                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString())
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || (mConfig.MirrorTableConfig.ConfigEnabled && mConfig.MirrorTableConfig.IsSlave))
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.None;

                case nameof(CardAction.SelectTemplate):
                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString())
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || (!mConfig.HasTemplate)
                        || mConfig.SingleRow)
                    {
                        return false;
                    }

                    // Template selection stays enabled while SelectTemplate is pending, so the
                    // user can pick another template.
                    return mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid || mCardStatus == CardStatus.SelectTemplate;

                case nameof(CardAction.SaveTemplate):
                    if (UserContextCore.Current.UserSecurity.ReadOnly || UserContextCore.Current.UserSecurity.TemplateDeny
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString())
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || mConfig.SingleRow)
                    {
                        return false;
                    }

                    // Saving a template is allowed while browsing and while editing, so the
                    // current content can become a template.
                    return mCardStatus == CardStatus.Insert || mCardStatus == CardStatus.Modify || mCardStatus == CardStatus.None;

                case nameof(CardAction.DeleteTemplate):
                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || UserContextCore.Current.UserSecurity.TemplateDeny
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || (!mConfig.HasTemplate)
                        || mConfig.SingleRow)
                    {
                        return false;
                    }

                    var opResult = mCardStatus == CardStatus.None;
                    if (opResult)
                    {
                        var ucTemplates = GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Templates) as UCTemplates;
                        if (ucTemplates != null)
                        {
                            // With a loaded record, the templates page has the final say, based on
                            // its own selection.
                            opResult = ucTemplates.CanDeleteTemplate();
                        }
                    }

                    return opResult;

                case nameof(CardAction.MakeDefaultTemplate):
                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || UserContextCore.Current.UserSecurity.TemplateDeny
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString())
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || mConfig.Attribute == CardAttribute.ModifyDelete
                        || (!mConfig.HasTemplate)
                        || mConfig.SingleRow)
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.Insert || mCardStatus == CardStatus.Modify || mCardStatus == CardStatus.None;

                case nameof(CardAction.Print):

                    if (UserContextCore.Current.UserSecurity.PrintDeny
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        || mConfig.DefaultReport == null
                        || mConfig.Reports != null && mConfig.Reports.Count == 0
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action))
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.None;

                case nameof(CardAction.QuickPrint):

                    if (UserContextCore.Current.UserSecurity.PrintDeny
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Print.ToString())
                        || mConfig.DefaultReport == null
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Print.ToString()))
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.None;

                case nameof(CardAction.Modify):
                    return !UserContextCore.Current.UserSecurity.ReadOnly
                        && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionModify
                        && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        && mCardStatus == CardStatus.None
                        && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        && (!mConfig.MirrorTableConfig.ConfigEnabled || !mConfig.MirrorTableConfig.IsSlave || mConfig.MirrorTableConfig.SlaveConfig.EnableActionModify);

                case nameof(CardAction.Delete):
                    if (UserContextCore.Current.UserSecurity.ReadOnly
                        || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionDelete
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        || mConfig.Attribute == CardAttribute.OnlyModify
                        || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        || (mConfig.MirrorTableConfig.ConfigEnabled && mConfig.MirrorTableConfig.IsSlave))
                    {
                        return false;
                    }

                    // A record flagged Predefinito or NoCanc cannot be deleted. The fields are
                    // checked only when the entity defines them.
                    if (UIManager.Entity != null && UIManager.Entity.Fields.ExistField("Predefinito"))
                    {
                        if (UIManager.Entity.Field<bool>("Predefinito"))
                        {
                            return false;
                        }
                    }

                    if (UIManager.Entity != null && UIManager.Entity.Fields.ExistField("NoCanc"))
                    {
                        if (UIManager.Entity.Field<bool>("NoCanc"))
                        {
                            return false;
                        }
                    }

                    return mCardStatus == CardStatus.None;

                case nameof(CardAction.Save):
                    // Saving needs the Insert or the Modify menu right, because a save may either
                    // create or update a record.
                    if (!UserContextCore.Current.UserSecurity.ReadOnly
                        && (UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString())
                            || UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Modify.ToString())))
                    {
                        return mCardStatus != CardStatus.None && mCardStatus != CardStatus.Invalid;
                    }
                    return false;

                case nameof(CardAction.Cancel):
                    return mCardStatus != CardStatus.None && mCardStatus != CardStatus.Invalid;

                case nameof(CardAction.Previous):
                    // Moving back or forward needs a data list already open for this item that has
                    // a record in that direction.
                    return EstroApplication.Current.DataLists[mConfig.ItemName] != null && EstroApplication.Current.DataLists[mConfig.ItemName].CanShowPrevious() && mCardStatus == CardStatus.None;

                case nameof(CardAction.Next):
                    return EstroApplication.Current.DataLists[mConfig.ItemName] != null && EstroApplication.Current.DataLists[mConfig.ItemName].CanShowNext() && mCardStatus == CardStatus.None;

                case nameof(CardAction.Refresh):
                    // Refresh requires the area Modify right as well as a loaded record.
                    return !UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionModify && mCardStatus == CardStatus.None;

                case nameof(CardAction.OpenMemo):
                    return mCardStatus != CardStatus.Invalid && mCardStatus != CardStatus.Insert;

                case nameof(CardAction.SaveMemo):
                    var areaSecurity = UserContextCore.Current.GetSecurity(mMenuItemConfig.Area);
                    return mCardStatus != CardStatus.Invalid && mCardStatus != CardStatus.Insert
                        && !UserContextCore.Current.UserSecurity.ReadOnly && (areaSecurity.ActionInsert || areaSecurity.ActionModify);

                case nameof(CardAction.CancelMemo):
                    areaSecurity = UserContextCore.Current.GetSecurity(mMenuItemConfig.Area);
                    return mCardStatus != CardStatus.Invalid && mCardStatus != CardStatus.Insert
                        && !UserContextCore.Current.UserSecurity.ReadOnly && areaSecurity.ActionDelete;

                case "NavigazioneDocumenti":
                    return mCardStatus != CardStatus.Invalid && mCardStatus != CardStatus.Insert;

                case nameof(CardAction.OpenRecentItem):
                    return mCardStatus == CardStatus.None;

                case nameof(CardAction.CardNavigate):
                    return mCardStatus == CardStatus.None && IsNavigationItemVisile();

                case NavigazioneDocumentiCommands.ZoomIn:
                case NavigazioneDocumentiCommands.ShowRealSize:
                case NavigazioneDocumentiCommands.ScaleToFit:
                case NavigazioneDocumentiCommands.ZoomOut:
                case NavigazioneDocumentiCommands.AdaptToScreen:
                    return IsNavigationItemVisile();

                case NavigazioneDocumentiCommands.DeleteSchema:
                case NavigazioneDocumentiCommands.SaveSchema:
                    var enabled = !UserContextCore.Current.UserSecurity.ReadOnly && !UserContextCore.Current.UserSecurity.ExportDeny &&
                           UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert &&
                           UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, CardAction.Insert.ToString());

                    // Schema commands check the menu item's own attribute rather than the card
                    // configuration.
                    if (mMenuItemConfig.Attribute == CardAttribute.OnlyModify ||
                        mMenuItemConfig.Attribute == CardAttribute.ModifyDelete)
                        enabled = false;

                    return enabled;

                case nameof(CardAction.ScriptEditor):
                    return !IsConfigurator() && UserContextCore.Current.IsModuleActive(98);
                case nameof(CardAction.PublicNotes):
                    if (UserContextCore.Current.UserSecurity.ReadOnly || mCardStatus == CardStatus.Insert)
                    {
                        return false;
                    }

                    return mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid;
            }

            // Every other command is disabled on an Invalid card, whatever the base window would
            // decide.
            return mCardStatus == CardStatus.Invalid ? false : base.AllowAction(action);
        }

        /// <summary>
        /// Maps a command name to a CardAction. InsertModel deliberately becomes None. A name
        /// without a case throws NotSupportedException, so each name routed here from
        /// ExecuteActionOnManagerAsync must have a case.
        /// </summary>
        private CardAction GetCardAction(string action)
        {
            CardAction cardAction = CardAction.CustomAction;
            switch (action)
            {
                case nameof(CardAction.None):
                    cardAction = CardAction.None;
                    break;

                case nameof(CardAction.Insert):
                    cardAction = CardAction.Insert;
                    break;

                case nameof(CardAction.InsertModel):
                    cardAction = CardAction.None;
                    break;

                case nameof(CardAction.Modify):
                    cardAction = CardAction.Modify;
                    break;

                case nameof(CardAction.Delete):
                    cardAction = CardAction.Delete;
                    break;

                case nameof(CardAction.Save):
                    cardAction = CardAction.Save;
                    break;

                case nameof(CardAction.Cancel):
                    cardAction = CardAction.Cancel;
                    break;

                case nameof(CardAction.CustomAction):
                    cardAction = CardAction.CustomAction;
                    break;

                case nameof(CardAction.SelectTemplate):
                    cardAction = CardAction.SelectTemplate;
                    break;

                case nameof(CardAction.SaveTemplate):
                    cardAction = CardAction.SaveTemplate;
                    break;

                case nameof(CardAction.DeleteTemplate):
                    cardAction = CardAction.DeleteTemplate;
                    break;

                case nameof(CardAction.MakeDefaultTemplate):
                    cardAction = CardAction.MakeDefaultTemplate;
                    break;

                case nameof(CardAction.Duplicate):
                    cardAction = CardAction.Duplicate;
                    break;

                case nameof(CardAction.Search):
                    cardAction = CardAction.Search;
                    break;

                case nameof(CardAction.QuickPrint):
                    cardAction = CardAction.QuickPrint;
                    break;

                case nameof(CardAction.Print):
                    cardAction = CardAction.Print;
                    break;

                case nameof(CardAction.Previous):
                    cardAction = CardAction.Previous;
                    break;

                case nameof(CardAction.Next):
                    cardAction = CardAction.Next;
                    break;

                case nameof(CardAction.Refresh):
                    cardAction = CardAction.Refresh;
                    break;

                case nameof(CardAction.OpenMemo):
                    cardAction = CardAction.OpenMemo;
                    break;

                case nameof(CardAction.SaveMemo):
                    cardAction = CardAction.SaveMemo;
                    break;

                case nameof(CardAction.CancelMemo):
                    cardAction = CardAction.CancelMemo;
                    break;

                case nameof(CardAction.CardNavigate):
                    cardAction = CardAction.CardNavigate;
                    break;

                case nameof(CardAction.OpenRecentItem):
                    cardAction = CardAction.OpenRecentItem;
                    break;

                case nameof(CardAction.ScriptEditor):
                    cardAction = CardAction.ScriptEditor;
                    break;

                case nameof(CardAction.PublicNotes):
                    cardAction = CardAction.PublicNotes;
                    break;
                default:
                    throw new NotSupportedException();
            }

            return cardAction;
        }

        /// <summary>
        /// Runs one card action. It refuses actions that CheckValidAction rejects, and otherwise
        /// performs the server round trips and state changes for that action, calling the callback
        /// when the work is done. Several branches first ask the server whether the action is
        /// allowed with CheckAllowActionAsync, passing the current key and the target entity state.
        /// </summary>
        private void ExecuteCardActionAsync(CardAction action, Action callback)
        {
            var ret = new ResultEntity();
            // Captured before any callback runs, so the Save and memo branches act on the entity
            // that was on screen when the action started.
            var cardEntity = (AbstractCardEntity)UIManager.Entity;

            if (!CheckValidAction(action))
            {
                // A refused action still calls the callback after the message, with mErrorOccured
                // set so the caller can tell that it failed.
                ShowUserMessage(new TextItem("Operazione non consentita", -1), () =>
                {
                    mErrorOccured = true;
                    callback();
                });
                return;
            }

            switch (action)
            {
                case CardAction.None:
                    callback();
                    break;

                case CardAction.Search:
                    ShowDataList();
                    callback();
                    break;

                case CardAction.Print:
                    // With the application menu open, the report picked on the alternative reports
                    // page is used. With no pick, the default report opens in preview.
                    if (IsApplicationMenuVisible)
                    {
                        var ucAlternativeReports = (UCAlternativeReports)GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_AlternativeReports);
                        // The selection is read before CloseApplicationMenu.
                        var selectedReport = ucAlternativeReports.LastReportSelected;
                        CloseApplicationMenu();
                        if (ucAlternativeReports.LastReportSelected != null)
                        {
                            CreateAndShowReportAsync(selectedReport.Name, PrintAction.CustomAction, callback);
                        }
                        else
                        {
                            CreateAndShowReportAsync(mConfig.DefaultReport.Name, PrintAction.Preview, callback);
                        }
                    }
                    else
                    {
                        // With the menu closed, the title bar's preview flag decides. A missing
                        // title bar falls back to preview.
                        if (mTitleBar != null && !mTitleBar.ExecutePreviewOnReportOpen)
                        {
                            CreateAndShowReportAsync(mConfig.DefaultReport.Name, PrintAction.CustomAction, callback);
                        }
                        else
                        {
                            CreateAndShowReportAsync(mConfig.DefaultReport.Name, PrintAction.Preview, callback);
                        }
                    }
                    break;

                case CardAction.QuickPrint:
                    QuickPrintAsync(mConfig.DefaultReport.Name, callback);
                    break;

                case CardAction.Insert:
                    SetBusyIndicator(-1);
                    mServiceClient.CheckAllowActionAsync(null, CardEntityState.Added, false, DBHelper.NullDateValue, r =>
                    {
                        UnsetBusyIndicator();
                        ShowResultAndContinue(r, b =>
                        {
                            if (b)
                            {
                                // Messages that allowed the insert to continue are kept on screen
                                // rather than cleared on the next edit.
                                if (r.HasMessages)
                                {
                                    CanRemoveErrorMessage = false;
                                }

                                SetBusyIndicator(-1);
                                ReadAndRebindAsync(null, CardAction.Insert, e =>
                                {
                                    SetControlsInBrowseMode(false);
                                    FocusFirstElement(false, true);
                                    UnsetBusyIndicator();
                                    EnsureCardMode();
                                    callback();
                                });
                            }
                            else
                            {
                                // When the user or server stops the insert, the controls go back
                                // to read-only.
                                SetControlsInBrowseMode(true);
                            }
                        });
                    });
                    break;

                case CardAction.Duplicate:
                    SetBusyIndicator(-1);
                    mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Added, false, DBHelper.NullDateValue, r =>
                    {
                        UnsetBusyIndicator();
                        ShowResultAndContinue(r, b =>
                        {
                            if (b)
                            {
                                CanRemoveErrorMessage = false;
                                SetBusyIndicator(-1);
                                // Reads a copy of the current record from the server, keyed by its
                                // primary key field, and then turns it into a new record.
                                mServiceClient.ReadFromEntityAsync(UIManager.Entity.Fields[mConfig.PrimaryKeyName], ent =>
                                {
                                    ReBind(ent);

                                    mCardStatus = CardStatus.Insert;
                                    ent.EntityState = CardEntityState.Added;
                                    // Clearing the key and marking the entity Added makes the next
                                    // Save create a new record instead of updating the source. The
                                    // DMS panel is reset to the empty key.
                                    mCurrentPKValue = null;
                                    UpdateDMSPanel();
                                    SetControlsInBrowseMode(false);
                                    UnsetBusyIndicator();

                                    EnsureCardMode();
                                    callback();
                                });
                            }
                        });
                    });
                    break;

                case CardAction.SelectTemplate:
                    SetBusyIndicator(-1);
                    mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Added, false, DBHelper.NullDateValue, r =>
                    {
                        UnsetBusyIndicator();
                        ShowResultAndContinue(r, b =>
                        {
                            if (b)
                            {
                                CanRemoveErrorMessage = false;
                                // ReadFromTemplateAsync sets Insert and binds the template entity,
                                // and the Insert after-action then runs before the callback.
                                ReadFromTemplateAsync(ent =>
                                {
                                    EnsureCardMode();
                                    mCurrentPKValue = null;
                                    UpdateDMSPanel();

                                    ExecuteAfterActionOnManagerAsync(nameof(CardAction.Insert), () =>
                                    {
                                        callback();
                                    });
                                });
                            }
                        });
                    });
                    break;

                case CardAction.SaveTemplate:
                    SaveTemplateAsync(callback);
                    break;

                case CardAction.DeleteTemplate:
                    DeleteTemplateAsync(callback);
                    break;

                case CardAction.MakeDefaultTemplate:
                    var templateName = GetSelectedTemplateName();
                    MakeDefaultTemplateAsync(
                        new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito per il Nuovo da Modello?", -1, templateName),
                        callback,
                        templateName);
                    break;

                case CardAction.Modify:
                    SetBusyIndicator(-1);

                    // The entity's UltimaModifica timestamp is sent so the server can detect a
                    // change made elsewhere. When the entity is known to be stale, NullDateValue
                    // is sent instead and the record is reread below.
                    var lastUpdate = mRealodEntity ? DBHelper.NullDateValue : (GetEntity<AbstractCardEntity>()).UltimaModifica;
                    mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Modified, true, lastUpdate, r =>
                    {
                        UnsetBusyIndicator();
                        ShowResultAndContinue(r, b =>
                        {
                            if (b)
                            {
                                if (r.HasMessages)
                                {
                                    CanRemoveErrorMessage = false;
                                }

                                // Mirror-table slaves show their configured modify message before
                                // editing begins.
                                SafeEnableActionModifyMessage();
                                SetBusyIndicator(-1);
                                Action<AbstractCardEntity> endReadAsync = (e) =>
                                {
                                    SetControlsInBrowseMode(false);
                                    FocusFirstElement(false, true);
                                    UnsetBusyIndicator();
                                    callback();
                                };

                                // A record lock is taken only when the check returned warnings.
                                // Errors from the lock cancel the edit.
                                ExecuteCardActionModifyCore(r, (resultLock) =>
                                {
                                    if (resultLock.MessageList.HasErrors)
                                    {
                                        UnsetBusyIndicator();
                                        ShowResultErrors(resultLock);
                                        callback();
                                        return;
                                    }

                                    // A stale entity is reread in Modify. Otherwise the entity
                                    // already on screen switches to Modify in place.
                                    if (mRealodEntity)
                                    {
                                        ReadAndRebindAsync(mCurrentPKValue, CardAction.Modify, endReadAsync);
                                    }
                                    else
                                    {
                                        mCardStatus = CardStatus.Modify;
                                        ((AbstractCardEntity)UIManager.Entity).EntityState = CardEntityState.Modified;
                                        endReadAsync((AbstractCardEntity)UIManager.Entity);
                                    }

                                    EnsureCardMode();
                                });
                            }
                        });
                    });
                    break;

                case CardAction.Delete:
                    ShowUserMessage(new TextItem("Sei sicuro di cancellare?", -1),
                        UserMessageButton.OKCancel,
                        (r0) =>
                        {
                            if (r0 == UserMessageResult.OK)
                            {
                                // A stale entity is reread in browse mode before deleting, so the
                                // delete works on the current server copy.
                                if (mRealodEntity)
                                {
                                    SetBusyIndicator(-1);
                                    Action<AbstractCardEntity> endReadAsync = (e) =>
                                    {
                                        SetControlsInBrowseMode(true);
                                        FocusFirstElement(false, true);
                                        UnsetBusyIndicator();
                                        DeleteEntityCore(callback);
                                    };
                                    ReadAndRebindAsync(mCurrentPKValue, CardAction.None, endReadAsync);
                                }
                                else
                                {
                                    DeleteEntityCore(callback);
                                }
                            }
                        },
                        ServiceExceptionHandler);
                    break;

                case CardAction.Save:
                    var now = DateTime.Now;
                    // Debounce against double triggers. For example, a second Save 0.7 seconds
                    // after the first gives diffInSeconds 0.7, which is less than 1, so it is
                    // ignored. NullDateValue as the start makes the first difference large.
                    var diffInSeconds = now.Subtract(mSaveOperationRunning).TotalSeconds;
                    if (diffInSeconds < 1)
                    {
                        break;
                    }

                    mSaveOperationRunning = now;

                    // Client-side validation may only produce errors. Warnings or infos here
                    // throw, because those are handled by the server.
                    ret = ValidateEntity();
                    if (ret.MessageList.HasWarnings || ret.MessageList.HasInfos)
                    {
                        throw new NotSupportedException("Nella OnIsValid è possibile inserire solamente Errori. Warning e Info non sono supportati in quanto devono essere gestiti sul server");
                    }
                    ShowResultAndContinue(ret, (b) =>
                    {
                        if (b)
                        {
                            // UI manager notifications stay off for the whole save and are
                            // switched back on in each branch that finishes it.
                            mUIManager.EnableNotification = false;

                            SetBusyIndicator(-1);
                            mServiceClient.SaveAsync(cardEntity, false, r =>
                            {
                                UnsetBusyIndicator();
                                if (r != null && (r.MessageList.HasErrors || r.MessageList.HasWarnings))
                                {
                                    // When ShowResultErrors returns false, the warnings are shown
                                    // for confirmation. Confirming resends the save with
                                    // WarningOff set and true as the second argument.
                                    if (!ShowResultErrors(r, new TextItem("Non è possibile salvare", -1)))
                                    {
                                        ShowResultWarnings(r, (r2) =>
                                        {
                                            if (r2 == UserMessageResult.OK)
                                            {
                                                mRealodEntity = true;
                                                cardEntity.WarningOff = true;
                                                // mErrorOccured stays true during the resend and is
                                                // reset only when it succeeds.
                                                mErrorOccured = true;
                                                SetBusyIndicator(-1);
                                                mServiceClient.SaveAsync(cardEntity, true, r3 =>
                                                {
                                                    if (!ShowResultErrors(r3, new TextItem("Non è possibile salvare", -1)))
                                                    {
                                                        mErrorOccured = false;
                                                        // The key is reread from the entity after the save,
                                                        // so a key assigned on the server becomes the
                                                        // current key.
                                                        mCurrentPKValue = UIManager.Entity.Fields[mConfig.PrimaryKeyName];
                                                        UnsetBusyIndicator();

                                                        AfterSaveOperation(r3);
                                                        EnsureCardMode();
                                                        callback();
                                                    }
                                                    else
                                                    {
                                                        UnsetBusyIndicator();
                                                        callback();
                                                    }
                                                    mUIManager.EnableNotification = true;
                                                });
                                            }
                                            else
                                            {
                                                mUIManager.EnableNotification = true;
                                            }
                                        });

                                        return;
                                    }
                                    else
                                    {
                                        mUIManager.EnableNotification = true;
                                    }
                                }
                                else
                                {
                                    // A successful save marks the entity stale, so the next Modify
                                    // or Delete rereads it.
                                    mRealodEntity = true;
                                    mCurrentPKValue = UIManager.Entity.Fields[mConfig.PrimaryKeyName];
                                    AfterSaveOperation(r);
                                    EnsureCardMode();
                                    mUIManager.EnableNotification = true;
                                    callback();
                                }
                            });
                        }
                    });
                    break;

                case CardAction.Cancel:
                    mUIManager.EnableNotification = false;

                    ShowUserMessage(new TextItem("Sei sicuro di abbandonare la registrazione?", -1),
                        UserMessageButton.OKCancel,
                        (r) =>
                        {
                            if (r == UserMessageResult.OK)
                            {
                                ResetControlsErrorMessage();
                                // A default key means the record being cancelled was never saved,
                                // so there is no server edit to release.
                                if (DBHelper.IsDefaultValues(mCurrentPKValue))
                                {
                                    SetControlsInBrowseMode(true);
                                    // With a data list open, a multi-row card moves to its first
                                    // record. Without one, a blank entity is read and the card is
                                    // left in Invalid with entity state None.
                                    if (EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                                    {
                                        if (!mConfig.SingleRow)
                                        {
                                            ShowFirstItemAsync((v) =>
                                            {
                                                callback();
                                                mUIManager.EnableNotification = true;
                                                EnsureCardMode();

                                            });
                                        }
                                        EnsureCardMode();
                                    }
                                    else
                                    {
                                        SetBusyIndicator(-1);
                                        ReadAndRebindAsync(null, CardAction.Insert, e =>
                                        {
                                            mUIManager.EnableNotification = true;
                                            mRealodEntity = true;
                                            mCardStatus = CardStatus.Invalid;
                                            e.EntityState = CardEntityState.None;
                                            UnsetBusyIndicator();
                                            EnsureCardMode();
                                            callback();
                                        });
                                    }

                                }
                                else
                                {
                                    SetBusyIndicator(-1);
                                    // An existing record releases its server-side edit and is then
                                    // reread in browse mode, which discards local changes.
                                    mServiceClient.CancelupdateAsync(UIManager.Entity.Fields[mConfig.PrimaryKeyName], z =>
                                    {
                                        ReadAndRebindAsync(mCurrentPKValue, CardAction.None, e =>
                                        {
                                            mUIManager.EnableNotification = true;
                                            ResetControlsErrorMessage();
                                            SetControlsInBrowseMode(true);
                                            FocusFirstElement(false, false);
                                            UnsetBusyIndicator();
                                            EnsureCardMode();
                                            callback();
                                        });
                                    });
                                }
                            }
                            else
                            {
                                mUIManager.EnableNotification = true;
                            }
                        },
                        ServiceExceptionHandler);
                    break;

                case CardAction.Previous:
                    ShowPreviousItemAsync((v) =>
                    {
                        callback();
                    });

                    break;

                case CardAction.Next:
                    ShowNextItemAsync((v) =>
                    {
                        callback();
                    });

                    break;

                case CardAction.Refresh:
                    SetBusyIndicator(-1);
                    ReadAndRebindAsync(mCurrentPKValue, CardAction.None, e =>
                    {
                        SetControlsInBrowseMode(true);
                        FocusFirstElement(false, false);
                        UnsetBusyIndicator();
                        callback();
                    });
                    break;

                // Cancelling a memo reloads the stored text through the same read as opening it,
                // which replaces any unsaved text in the memo page.
                case CardAction.OpenMemo:
                case CardAction.CancelMemo:
                    SetBusyIndicator(-1);
                    mServiceClient.ReadMemoFieldAsync(cardEntity.IdMemoNote, (memoValue) =>
                    {
                        UnsetBusyIndicator();
                        (GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Memo) as UCMemo).SetMemoText(memoValue);
                    });
                    break;

                case CardAction.SaveMemo:
                    SetBusyIndicator(-1);
                    // The text comes from the memo page's tbxMemo box. The server returns the memo
                    // id, which is stored on the entity so the badge can update.
                    var btb = (GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Memo) as UCMemo).tbxMemo;
                    var text = btb.Text;
                    mServiceClient.UpdateMemoFieldAsync(mCurrentPKValue, ((AbstractCardEntity)UIManager.Entity).IdMemoNote, text, idMemo =>
                    {
                        UnsetBusyIndicator();
                        cardEntity.IdMemoNote = idMemo;
                        FocusFirstElement(false);
                        EnsureMemoBadge(cardEntity);
                        callback();
                    });
                    break;

                case CardAction.CardNavigate:
                    ExecuteOpenCardFromNavigazioneDocumenti(callback);
                    break;

                case CardAction.OpenRecentItem:
                    OpenRecent(callback);
                    break;

                case CardAction.ScriptEditor:
                    OpenScriptEditor();
                    break;

                case CardAction.PublicNotes:
                    OpenPublicNotes();
                    break;
            }
        }

        private void OpenPublicNotes()
        {
            // The notes panel is offset by the ribbon's rendered height so that it opens below the
            // ribbon.
            mPublicNotes.OpenPublicNotes(mConfig.ItemName, mCurrentPKValue, new Thickness(0, mMainRibbon.ActualHeight, 0, 0));
        }

        /// <summary>
        /// Deletes the current record after a server check with the Deleted state, then moves to
        /// the first record the data list offers. The deleted key is remembered and passed to the
        /// data list for that lookup.
        /// </summary>
        private void DeleteEntityCore(Action callback)
        {
            SetBusyIndicator(-1);
            mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Deleted, false, DBHelper.NullDateValue, r =>
            {
                UnsetBusyIndicator();
                ShowResultAndContinue(r, (b) =>
                {
                    if (b)
                    {
                        SetBusyIndicator(-1);
                        mServiceClient.DeleteAsync((AbstractCardEntity)UIManager.Entity, r1 =>
                        {
                            UnsetBusyIndicator();
                            ShowResultAndContinue(r1, (b1) =>
                            {
                                // Recorded before the result is checked, so it is set even when
                                // the delete result stops the flow.
                                mLastPKValueDeleted = mCurrentPKValue;
                                if (b1)
                                {
                                    SetBusyIndicator(-1);
                                    ShowFirstItemAsync((v) =>
                                    {
                                        UnsetBusyIndicator();
                                        callback();
                                        // When no next record could be loaded, the card is Invalid
                                        // and an info message explains how to continue from the
                                        // data list.
                                        if (mCardStatus == CardStatus.Invalid && v == null)
                                        {
                                            MessageList messages = new MessageList();
                                            messages.Add(new MessageItem("Non è stato possibile caricare il prossimo record. Utilizzare l'elenco dati per aprire la maschera di inserimento dati su un elemento valido", -1, MessageType.Info));
                                            ShowUserMessage(new TextItem("Cancellazione eseguita", -1), messages);
                                        }
                                        // The data list is refreshed and repositioned on the key
                                        // that was loaded, which is null when there was none.
                                        DatalistRefreshAndRepositionAsync(v, () => { });
                                    });
                                }
                            });
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Shows the mode label: "nuovo" for Insert, "modifica" for Modify, and empty for every
        /// other state. It does nothing when the template has no CardModeControl part.
        /// </summary>
        private void EnsureCardMode()
        {
            if (mCardModeControl != null)
            {
                switch (mCardStatus)
                {
                    case CardStatus.Insert:
                        mCardModeControl.Mode = "nuovo";
                        break;
                    case CardStatus.Modify:
                        mCardModeControl.Mode = "modifica";
                        break;
                    default:
                        mCardModeControl.Mode = string.Empty;
                        break;
                }
            }
        }

        /// <summary>
        /// Acquires a record lock only when the permission result carried warnings. Otherwise it
        /// passes on an empty result, which has no errors, so the edit continues without a lock.
        /// </summary>
        private void ExecuteCardActionModifyCore(ResultEntity result, Action<ResultEntity> callback)
        {
            if (result.MessageList.HasWarnings)
            {
                mServiceClient.AcquireRecordLockAsync(mCurrentPKValue, callback);
                return;
            }
            callback(new ResultEntity());
        }

        /// <summary>
        /// Prints the default report without preview on a thread-pool thread. It reads the report's
        /// parameter entity, fills its input parameters from the card entity, then picks the output
        /// type from the report viewer type. For example, CR produces a native report and DE
        /// produces a PDF.
        /// </summary>
        private void QuickPrintAsync(string itemName, Action callback)
        {
            EstroAF.Core.ThreadPoolHelper.QueueUserWorkItem(new Action(() =>
            {
                try
                {
                    SetBusyIndicator(-1);
                    var reportEntity = (AbstractReportEntity)ReadParamEntity(itemName, null);
                    InitInputParameter(UIManager.Entity, reportEntity);

                    // Service errors clear the busy indicator, are reported, and still invoke the
                    // callback on the UI thread.
                    var reportServiceClient = new ReportServiceClient(itemName, CancellationToken, (e) =>
                    {
                        UnsetBusyIndicator();
                        ServiceExceptionHandler(e);
                        DispatcherExt.SafeInvoke(Dispatcher, callback, CancellationToken);
                    });

                    reportServiceClient.ReadConfigAsync((reportConfig) =>
                    {
                        switch (reportConfig.ViewerType)
                        {
                            case ReportViewerType.CR:
                                CRQuickPrintAsync(reportServiceClient, reportEntity, callback);
                                break;
                            case ReportViewerType.DE:
                                DEQuickPrintAsync(reportServiceClient, reportEntity, callback);
                                break;
                            default:
                                // Any other viewer type throws inside the configuration callback,
                                // outside the surrounding try block.
                                throw new NotSupportedException();
                        }
                    });
                }
                catch (Exception ex)
                {
                    ServiceExceptionHandler(ex);
                }
            }));
        }

        private void CRQuickPrintAsync(ReportServiceClient reportServiceClient, AbstractReportEntity reportEntity, Action callback)
        {
            reportServiceClient.ExecuteReportAsync(reportEntity, ReportOuputType.NativeReport, (result, reportFilePath) =>
            {
                UnsetBusyIndicator();
                // A returned path is kept for deletion on Dispose before printing. An empty path
                // means the report failed, and the result's errors are shown.
                if (!string.IsNullOrEmpty(reportFilePath))
                {
                    mQuickPrintTmpFilePaths.Add(reportFilePath);
                    CrystalPrintHelper.PrintReport(reportFilePath);
                }
                else
                {
                    ResultErrorManagement(result);
                }
                // The callback comes from a service thread and is marshalled to the UI thread
                // through the dispatcher.
                DispatcherExt.SafeInvoke(Dispatcher, callback, CancellationToken);
            });
        }

        private void DEQuickPrintAsync(ReportServiceClient reportServiceClient, AbstractReportEntity reportEntity, Action callback)
        {
            // Same flow as CRQuickPrintAsync, but the output is requested as PDF and printed
            // through PrintHelper.
            reportServiceClient.ExecuteReportAsync(reportEntity, ReportOuputType.PdfFormat, (result, reportFilePath) =>
            {
                UnsetBusyIndicator();
                if (!string.IsNullOrEmpty(reportFilePath))
                {
                    mQuickPrintTmpFilePaths.Add(reportFilePath);
                    PrintHelper.Print(reportFilePath);
                }
                else
                {
                    ResultErrorManagement(result);
                }
                DispatcherExt.SafeInvoke(Dispatcher, callback, CancellationToken);
            });
        }

        /// <summary>
        /// Collects every list control in the window, in loaded dynamic containers and in accordion
        /// items, then closes their open row details one after another. The callback receives true
        /// when all of them are closed and false after the first failure.
        /// </summary>
        private void PrepareValidatingOperation(Action<bool> callback)
        {
            var openListControls = new List<IListBinding>();
            WindowUtility.RecursiveActionOnChildren(this, CloseDetailsAction, openListControls);

            // Only containers that have loaded are visited. Each is looked up by name among the
            // dynamic user controls, and a missing one is skipped.
            var containers = mUIManager.DynamicContainers.Where(a => a.IsLoaded).ToList();
            for (int i = 0; i < containers.Count; i++)
            {
                var uiContainer = mDynamicUserControls[containers[i].Name];
                if (uiContainer != null)
                {
                    WindowUtility.RecursiveActionOnChildren(uiContainer, CloseDetailsAction, openListControls);
                }
            }

            if (mAccordionItemList.Count > 0)
            {
                foreach (var item in mAccordionItemList)
                {
                    WindowUtility.RecursiveActionOnChildren(item.Content as DynamicContainerBase, CloseDetailsAction, openListControls);
                }
            }

            // With no list controls at all, the check passes immediately.
            if (openListControls.Count > 0)
            {
                CloseOpenDetailOnList(openListControls, () =>
                {
                    callback(true);
                }, (ex) =>
                {
                    ServiceExceptionHandler(ex);
                    callback(false);
                });
                return;
            }
            callback(true);
        }

        /// <summary>
        /// Closes detail rows one list at a time. It takes the first list, removes it after it
        /// closes, and recurses, so the list passed in is consumed. For example, [A, B] closes A,
        /// then B, then calls the callback. An error stops the chain, and later lists stay open.
        /// </summary>
        private void CloseOpenDetailOnList(List<IListBinding> listWithOpenedDetails, Action callback, Action<Exception> errorCallback)
        {
            var list = listWithOpenedDetails.FirstOrDefault();
            if (list != null)
            {
                CloseOpenDetailOnListCore(list, () =>
                {
                    listWithOpenedDetails.Remove(list);
                    CloseOpenDetailOnList(listWithOpenedDetails, callback, errorCallback);
                }, errorCallback);
            }
            else
            {
                callback();
            }
        }

        private void CloseOpenDetailOnListCore(IListBinding list, Action callback, Action<Exception> errorCallback)
        {
            list.CloseOpenedRowDetails(() =>
            {
                callback();
            }, errorCallback);
        }

        /// <summary>
        /// Collector for the recursive walk. It adds every IListBinding it meets, whether or not it
        /// has open details. Parameters must be a List of IListBinding.
        /// </summary>
        private void CloseDetailsAction(FrameworkElement parentElement, FrameworkElement element, object parameters)
        {
            var listWithOpenedDetails = parameters as List<IListBinding>;
            var list = element as IListBinding;
            if (list != null)
            {
                listWithOpenedDetails.Add(list);
            }
        }

        /// <summary>
        /// Opens the record picked on the recents page in its own card. Numeric keys are converted
        /// to Int32 first, so for example a stored "42" is passed as 42. When the application menu
        /// is closed it only calls the callback.
        /// </summary>
        private void OpenRecent(Action callback)
        {
            if (IsApplicationMenuVisible)
            {
                var uiCtrl = (UCRecent)GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Recents);
                EstroApplication.Current.CreateCardAsync(uiCtrl.LastSelected.Item,
                    (r) =>
                    {
                        CloseApplicationMenu();
                        // After opening, the ribbon is returned to its first tab.
                        mMainRibbon.SelectedIndex = 0;
                        object pkvalue = uiCtrl.LastSelected.PkValue;
                        if (uiCtrl.LastSelected.IsNumeric)
                        {
                            pkvalue = Convert.ToInt32(uiCtrl.LastSelected.PkValue);
                        }
                        r.Show(pkvalue);
                        callback?.Invoke();
                    },
                    ServiceExceptionHandler);
            }
            else
            {
                callback?.Invoke();
            }
        }

        /// <summary>
        /// Shows the data list for this item, creating it first when none is open. Creation errors
        /// are shown in an external dialog.
        /// </summary>
        private void ShowDataList()
        {
            Action<DataListItem> showDataListCallback = (datalist) =>
            {
                datalist.Show();
            };

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
            {
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, showDataListCallback,
                    (e) =>
                    {
                        ShowUserMessage(e, () => { }, DialogWindowMode.OnlyExternal);
                    });
            }
            else
            {
                showDataListCallback(EstroApplication.Current.DataLists[mConfig.ItemName]);
            }
        }

        /// <summary>
        /// Finishes a successful save. It shows result infos and returns to browse mode. A new
        /// record also refreshes the data list on its new key and gives the DMS panel that key.
        /// Status and entity state are then reset to None.
        /// </summary>
        private void AfterSaveOperation(ResultEntity result)
        {
            var cardEntity = (AbstractCardEntity)UIManager.Entity;

            ShowResultInfos(result);
            SetControlsInBrowseMode(true);
            if (cardEntity.EntityState == CardEntityState.Added)
            {
                DatalistRefreshAndRepositionAsync(mCurrentPKValue, () => { });
                UpdateDMSPanel();
            }
            mCardStatus = CardStatus.None;
            cardEntity.EntityState = CardEntityState.None;
            FocusFirstElement(false, false);
        }

        /// <summary>
        /// Same create-or-reuse pattern as ShowDataList, but it refreshes the list and selects the
        /// given key.
        /// </summary>
        private void DatalistRefreshAndRepositionAsync(object pkValue, Action callback)
        {
            Action<DataListItem> showDataListCallback = (datalist) =>
            {
                datalist.RefreshAndRepositionAsync(pkValue, callback);
            };

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
            {
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, showDataListCallback,
                    (e) =>
                    {
                        ShowUserMessage(e, () => { }, DialogWindowMode.OnlyExternal);
                    });
            }
            else
            {
                showDataListCallback(EstroApplication.Current.DataLists[mConfig.ItemName]);
            }
        }

        /// <summary>
        /// Loads a record chosen from the data list. A null key reads a blank entity and marks the
        /// card Invalid with read-only controls. A key that the server reports as not found falls
        /// back to that blank path and then reports the error.
        /// </summary>
        private void RepositionFromDatalist(object pkValue, Action callback)
        {
            if (pkValue == null)
            {
                SetBusyIndicator(-1);

                ReadAndRebindAsync(null, CardAction.None, e =>
                {
                    UnsetBusyIndicator();
                    mCardStatus = CardStatus.Invalid;
                    SetControlsInBrowseMode(true);

                    if (callback != null)
                    {
                        callback();
                    }
                });
                return;
            }

            SetBusyIndicator(-1);

            ReadAndRebindAsync(pkValue, CardAction.None, e =>
            {
                UnsetBusyIndicator();
                if (callback != null)
                {
                    callback();
                }
            }, ex =>
            {
                // Only ItemNotFoundException falls back to the blank record. cardExceptionHandler
                // then marks the card Invalid and shows a message.
                var sex = ex as ServerException;
                if (sex != null && sex.OriginalType == typeof(ItemNotFoundException))
                {
                    UnsetBusyIndicator();

                    RepositionFromDatalist(null, () =>
                    {
                        cardExceptionHandler(ex);
                        callback();
                    });
                }
                else
                {
                    ServiceExceptionHandler(ex);
                }
            });
        }

        /// <summary>
        /// Asks the data list for its first key and loads it. The key of the record just deleted,
        /// or null, is passed along. The callback receives the loaded key, or null when there is
        /// none.
        /// </summary>
        private void ShowFirstItemAsync(Action<object> callback)
        {
            Action<DataListItem> showDataListCallback = (datalist) =>
            {
                datalist.GetFirstPrimaryKeyAsync(mLastPKValueDeleted, (v) =>
                {
                    RepositionFromDatalist(v, () => { callback(v); });
                });
            };

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
            {
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, showDataListCallback,
                    (e) =>
                    {
                        ShowUserMessage(e, () => { }, DialogWindowMode.OnlyExternal);
                    });
            }
            else
            {
                showDataListCallback(EstroApplication.Current.DataLists[mConfig.ItemName]);
            }
        }

        /// <summary>
        /// Navigates to the previous key in the data list, creating the list first when needed.
        /// ShowNextItemAsync does the same for the next key.
        /// </summary>
        private void ShowPreviousItemAsync(Action<object> callback)
        {
            Action<DataListItem> showDataListCallback = (datalist) =>
            {
                datalist.GetPreviousPrimaryKeyAsync((v) =>
                {
                    RepositionFromDatalist(v, () => { callback(v); });
                });
            };

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
            {
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, showDataListCallback,
                    (e) =>
                    {
                        ShowUserMessage(e, () => { }, DialogWindowMode.OnlyExternal);
                    });
            }
            else
            {
                showDataListCallback(EstroApplication.Current.DataLists[mConfig.ItemName]);
            }
        }

        private void ShowNextItemAsync(Action<object> callback)
        {
            Action<DataListItem> showDataListCallback = (datalist) =>
            {
                datalist.GetNextPrimaryKeyAsync((v) =>
                {
                    RepositionFromDatalist(v, () => { callback(v); });
                });
            };

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
            {
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, showDataListCallback,
                    (e) =>
                    {
                        ShowUserMessage(e, () => { }, DialogWindowMode.OnlyExternal);
                    });
            }
            else
            {
                showDataListCallback(EstroApplication.Current.DataLists[mConfig.ItemName]);
            }
        }

        /// <summary>
        /// Reads an entity from the selected template and binds it as a new record in Insert,
        /// editable, with the first element focused. A null entity only reaches the callback.
        /// </summary>
        private void ReadFromTemplateAsync(Action<AbstractCardEntity> callback)
        {
            ReadFromTemplateAsyncCore<AbstractCardEntity>(
                (ent) =>
                {
                    if (ent != null)
                    {
                        ReBind(ent);
                        mCardStatus = CardStatus.Insert;
                        ent.EntityState = CardEntityState.Added;

                        SetControlsInBrowseMode(false);
                        FocusFirstElement(false, true);
                        EnsureHierarchyPopup();
                    }
                    callback(ent);
                });
        }

        /// <summary>
        /// Saves the current content as a template. On success it updates the data list's template
        /// list. When exactly one base template exists, meaning one with no user, it is made the
        /// default without a confirmation message. The callback is called only when the save
        /// succeeded.
        /// </summary>
        private void SaveTemplateAsync(Action callback)
        {
            SaveTemplateAsyncCore<AbstractCardEntity>(
                (saved) =>
                {
                    if (saved)
                    {
                        var dataList = EstroApplication.Current.DataLists[mConfig.ItemName];
                        if (dataList != null)
                        {
                            dataList.UpdateTemplateList(mConfig.Templates);
                        }

                        // aggiorno l'entità di default se non esiste
                        var base_templates = mConfig.Templates.Where(a => string.IsNullOrEmpty(a.User)).ToList();
                        if (base_templates.Count == 1)
                        {
                            mSelectedTemplateName = base_templates[0].TemplateName;
                            MakeDefaultTemplateAsync(null, () => { }, mSelectedTemplateName);
                        }

                        callback();
                    }
                });
        }

        /// <summary>
        /// Returns the base templates, those with no user, sorted by name. It returns an empty list
        /// when the configuration has no templates.
        /// </summary>
        private System.Collections.IEnumerable ReadStandardTemplates()
        {
            var lst = new List<TemplateEntity>();
            if (mConfig.Templates != null)
            {
                lst.AddRange(mConfig.Templates.Where(a => (string.IsNullOrEmpty(a.User))));
            }

            lst = lst.OrderBy(a => a.TemplateName).ToList();

            return lst;
        }

        /// <summary>
        /// After a template is deleted, it makes the base template the default when no other is
        /// left, and pushes an empty template list to the data list when none remain. It then syncs
        /// the default-template marker on the data list and on the card registered under this item
        /// name.
        /// </summary>
        private void DeleteTemplateAsync(Action callback)
        {
            DeleteTemplateAsyncCore(() =>
            {
                SetBaseTemplateAsDefaultIfNoOther(mConfig);
                if (mConfig.Templates.Count == 0)
                {
                    var dataList2 = EstroApplication.Current.DataLists[mConfig.ItemName];
                    if (dataList2 != null)
                    {
                        dataList2.UpdateTemplateList(mConfig.Templates);
                    }
                }

                var dataList = EstroApplication.Current.DataLists[mConfig.ItemName];
                if (dataList != null)
                {
                    var defTemplate = mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                    if (defTemplate != null)
                    {
                        dataList.UpdateDefaultTemplateItem(defTemplate.TemplateName);
                    }
                    else
                    {
                        dataList.ClearDefaultTemplate();
                    }
                }

                // The card registered for this item in the application may be this same window.
                var card = EstroApplication.Current.Cards[mConfig.ItemName];
                if (card != null)
                {
                    var defTemplate = mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                    if (defTemplate != null)
                    {
                        card.UpdateDefaultTemplateItem(defTemplate.TemplateName);
                    }
                    else
                    {
                        card.ClearDefaultTemplate();
                    }
                }

                callback();
            });
        }

        /// <summary>
        /// Makes a template the default after the confirmation in message. A null message is used
        /// for the silent call from SaveTemplateAsync. It then updates the default marker on the
        /// data list and the registered card, or only refreshes the list when no templates exist.
        /// </summary>
        private void MakeDefaultTemplateAsync(TextItem message, Action callback, string templateName = null)
        {
            MakeDefaultTemplateAsyncCore(message, templateName, () =>
            {
                if (mConfig.Templates.Count == 0)
                {
                    var dataList3 = EstroApplication.Current.DataLists[mConfig.ItemName];
                    if (dataList3 != null)
                    {
                        dataList3.UpdateTemplateList(mConfig.Templates);
                    }
                    callback();
                }
                else
                {
                    var dataList = EstroApplication.Current.DataLists[mConfig.ItemName];
                    if (dataList != null)
                    {
                        var defTemplate = mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                        if (defTemplate != null)
                        {
                            dataList.UpdateDefaultTemplateItem(defTemplate.TemplateName);
                        }
                    }

                    var card = EstroApplication.Current.Cards[mConfig.ItemName];
                    if (card != null)
                    {
                        var defTemplate = mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                        if (defTemplate != null)
                        {
                            card.UpdateDefaultTemplateItem(defTemplate.TemplateName);
                        }
                    }

                    callback();
                }
            });
        }

        internal override ITemplateConfig GetTemplateConfig()
        {
            return mConfig;
        }

        /// <summary>
        /// Central read and bind. A null key reads from the default or base template, and any other
        /// key reads that record. The entity state and card status follow cardAction, for example
        /// None gives state None and status None. For example, (42, Modify) binds record 42 as
        /// Modified in Modify with mCurrentPKValue 42. A null entity still rebinds and leaves the
        /// card Invalid.
        /// </summary>
        private void ReadAndRebindAsync(
            object pkvalue,
            CardAction cardAction,
            Action<AbstractCardEntity> callback,
            Action<Exception> exceptionCallback = null)
        {
            Action<AbstractCardEntity> repositionCallback = (e) =>
            {
                // The if covers only the switch. Actions other than None, Insert and Modify leave
                // the status unchanged.
                if (e != null)
                switch (cardAction)
                {
                    case CardAction.None:
                        e.EntityState = CardEntityState.None;
                        mCardStatus = CardStatus.None;
                        break;
                    case CardAction.Insert:
                        e.EntityState = CardEntityState.Added;
                        mCardStatus = CardStatus.Insert;
                        break;
                    case CardAction.Modify:
                        e.EntityState = CardEntityState.Modified;
                        mCardStatus = CardStatus.Modify;
                        break;
                }

                ReBind(e);
                // Template reads pass null, so an insert leaves the current key null until the
                // save assigns one.
                mCurrentPKValue = pkvalue;
                mLastPKValueDeleted = null;
                mRealodEntity = false;
                UpdateDMSPanel();
                EnsureMemoBadge(e);
                if (e == null)
                {
                    mCardStatus = CardStatus.Invalid;
                }

                EnsureHierarchyPopup();

                if (callback != null)
                {
                    callback(e);
                }

                LoadNavigazioneDocumentoIfVisibile();
                // Command enablement depends on the new status, so WPF is asked to requery
                // CanExecute.
                CommandManager.InvalidateRequerySuggested();
            };

            if (pkvalue == null)
            {
                ReadEntityFromDefaulTemplateOrBaseTemplate(Config, () => mServiceClient.ReadAsync(repositionCallback), (ent) => repositionCallback((AbstractCardEntity)ent));
            }
            else
            {
                // True is passed only for a plain browse read with CardAction.None.
                mServiceClient.ReadAsync(pkvalue, cardAction == CardAction.None, repositionCallback, exceptionCallback);
            }
        }

        /// <summary>
        /// Points the DMS panel at the current key as text and reloads it. A null key becomes an
        /// empty string through Convert.ToString, and for example 42 becomes "42".
        /// </summary>
        private void UpdateDMSPanel()
        {
            if (mConfig.DMSConfig.Enabled && mDMSPanel != null)
            {
                mDMSPanel.IDLink = Convert.ToString(mCurrentPKValue);
                mDMSPanel.ForceReload();
            }
        }

        /// <summary>
        /// Applies the browse flag to every part that holds bound controls: the main container,
        /// header, fixed content, each dynamic container and each accordion item.
        /// </summary>
        private void SetControlsInBrowseMode(bool inBrowseMode)
        {
            WindowUtility.RecursiveActionOnChildren(mMainContainer, ReadOnlyActionRoutine, inBrowseMode);

            if (HeaderUserDynamicControl != null)
            {
                WindowUtility.RecursiveActionOnChildren(HeaderUserDynamicControl, ReadOnlyActionRoutine, inBrowseMode);
            }
            if (mFixedContent != null)
            {
                WindowUtility.RecursiveActionOnChildren(mFixedContent, ReadOnlyActionRoutine, inBrowseMode);
            }

            foreach (DynamicContentItem item in mUIManager.DynamicContainers)
            {
                WindowUtility.RecursiveActionOnChildren(mDynamicUserControls[item.Name], ReadOnlyActionRoutine, inBrowseMode);
            }

            foreach (var item in mAccordionItemList)
            {
                WindowUtility.RecursiveActionOnChildren(item.Content as FrameworkElement, ReadOnlyActionRoutine, inBrowseMode);
            }
        }

        /// <summary>
        /// True only when a record is loaded and not being edited.
        /// </summary>
        protected bool IsReadonlyMode
        {
            get
            {
                return mCardStatus == CardStatus.None;
            }
        }

        /// <summary>
        /// Content loaded after the card has rendered gets the current mode for its placement. A
        /// side-left item is found by qualified assembly name, and the first match is used.
        /// </summary>
        protected override void OnDynamicContentLoaded(DynamicContentItem dyn)
        {
            switch (dyn.Placement)
            {
                case DynamicContainerPlacement.Tab:
                    WindowUtility.RecursiveActionOnChildren(mDynamicContent, ReadOnlyActionRoutine, IsReadonlyMode);
                    break;
                case DynamicContainerPlacement.FixedBottom:
                    WindowUtility.RecursiveActionOnChildren(mFixedContent, ReadOnlyActionRoutine, IsReadonlyMode);
                    break;
                case DynamicContainerPlacement.Header:
                    WindowUtility.RecursiveActionOnChildren(HeaderUserDynamicControl, ReadOnlyActionRoutine, IsReadonlyMode);
                    break;
                case DynamicContainerPlacement.SideLeft:
                    var accordion = mAccordionItemList.FirstOrDefault(a => a.DynamicInfo.QualifiedAssemblyName == dyn.QualifiedAssemblyName);
                    WindowUtility.RecursiveActionOnChildren(accordion.Content as FrameworkElement, ReadOnlyActionRoutine, IsReadonlyMode);
                    break;
            }
        }

        /// <summary>
        /// Mouse position converted to screen coordinates.
        /// </summary>
        private Point GetCurrentMousePoint()
        {
            return this.PointToScreen(Mouse.GetPosition(this));
        }

        /// <summary>
        /// Widget choices live in the card configuration. SetWidgetConfig replaces that list, while
        /// the catalog and saving go through the service client.
        /// </summary>
        protected override List<WidgetConfig> GetWidgetConfig()
        {
            return mConfig.Widgets;
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {
            mConfig.Widgets = list;
        }

        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
        {
            mServiceClient.GetWidgetCatalog(callback);
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
        {
            mServiceClient.SaveWidgetSelectionsAsync(selectedWidget, callback);
        }

        protected override bool HaveWidgetsAvailable()
        {
            return mConfig.HasAvailableWidgets;
        }

        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            // Returns the grid definitions stored in the configuration, or null when there are
            // none.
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

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
           mServiceClient.GetWidgetConfigAsync(widgetName, uiCallback);
        }

        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mServiceClient;
        }

        internal override void UpdateConfig(UserGridDefinitions userGridDefinitions)
        {
            mConfig.UserGridDefinitions = userGridDefinitions;
        }

        /// <summary>
        /// Releases everything the card created, in order: the DMS panel, the document navigation
        /// tab, the service client, the title bar handler, the hierarchy popup, the memo badge,
        /// public notes and quick-print files. The base dispose runs last.
        /// </summary>
        protected override void Dispose()
        {
            if (mDMSPanel != null)
            {
                DMSHelper.Dispose(mDMSPanel);
            }
            mDMSPanel = null;

            if (Config != null && Config.DocumentNavigationConfig != null)
            {
                DisposeDocumentNavigationTab();
            }

            if (mServiceClient != null)
            {
                mServiceClient.Dispose();
            }
            mServiceClient = null;

            // A new delegate for the same instance method compares equal, so this removes the
            // handler added in OnApplyTemplate.
            this.RemoveHandler(WindowTitleBar.HierarchyPanelVisibilityChangedEvent, new RoutedEventHandler(Window_HierarchyPanelVisibilityChanged));

            var popup = OwnedWindows.OfType<WindowHierarchicalItem>().FirstOrDefault();
            if (popup != null)
            {
                popup.SelectionChanged -= HierarchyWindow_SelectionChanged;
                popup.Close();
            }
            if (mMemoBadge != null)
            {
                mMemoBadge.Click -= MemoBadge_Click;
            }
            mMemoBadge?.DisposeIfPossible();
            mMemoBadge = null;

            mPublicNotes?.DisposeIfPossible();
            mPublicNotes = null;

            SafeDeleteQuickPrintTmpFiles();
            base.Dispose();
        }

        /// <summary>
        /// Editing covers Insert and Modify. SelectTemplate and Invalid do not count.
        /// </summary>
        protected override bool IsEditable()
        {
            return mCardStatus == CardStatus.Insert || mCardStatus == CardStatus.Modify;
        }

        /// <summary>
        /// Document navigation is offered only while browsing a loaded record. In any other state
        /// its tab is removed.
        /// </summary>
        private void EnableDocumentNavigation()
        {
            if (UIManager != null && UIManager.Entity != null && mMainRibbon != null)
            {
                if (Config.DocumentNavigationConfig != null)
                {
                    if (mCardStatus == CardStatus.None)
                    {
                        EnableDocumentNavigation(new ExecutedRoutedEventHandler(CommandExecuted), new CanExecuteRoutedEventHandler(CommandCanExecute));
                    }
                    else
                    {
                        DisposeDocumentNavigationTab();
                    }
                }
            }
        }

        protected override void OnLoadNavigazioneDocumentoDataIfDifferent(Action<DocumentNavigationConfig, int> callback)
        {
            // The navigation data is keyed by the primary key converted to int, so for example
            // "42" becomes 42.
            var pkValue = ConvertHelper.ToType<int>(UIManager.Entity.Fields[mConfig.PrimaryKeyName]);
            callback(Config.DocumentNavigationConfig, pkValue);
        }

        protected override void OnExecuteRefreshDocumentNavigation(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {
            mServiceClient.DocumentNavigation.ReadAsync(entity, callback);
        }

        protected override void OnExecuteNavigazioneDocumentiReadDocumentDetail(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {
            mServiceClient.DocumentNavigation.ReadDocumentDetailAsync(entity, callback);
        }

        /// <summary>
        /// Handler given to the service client in Init. It tries a retry on the base template
        /// before normal error handling.
        /// </summary>
        private void CardExceptionHandlerWithRetryOnBaseModel(Exception ex)
        {
            RetryOnBaseTemplate(ex, cardExceptionHandler);
        }

        /// <summary>
        /// Handles service errors. A record missing on the server leaves the card Invalid and stale
        /// with an info message. Any other error before the configuration is loaded closes the
        /// window, because a card without configuration cannot be used. Later errors go to the
        /// common handler.
        /// </summary>
        private void cardExceptionHandler(Exception ex)
        {
            if (ex is ServerException sex && sex.OriginalType == typeof(ItemNotFoundException))
            {
                UnsetBusyIndicator();
                mRealodEntity = true;
                mCardStatus = CardStatus.Invalid;
                ShowUserMessage(new TextItem("Attenzione", -1), new MessageList(new MessageItem[] { new MessageItem("Il record richiesto non è più presente su database", -1, MessageType.Info) }));
            }
            else
            {
                if (mConfig == null)
                {
                    EstroApplication.Current.UnsetWaitCursor();
                    UserMessage.Show(ex);
                    Close();
                }
                else
                {
                    ServiceExceptionHandler(ex);
                }
            }
        }

        /// <summary>
        /// Refreshes the hierarchy popup with the current key when the card has a hierarchy and the
        /// title bar shows the panel. It is skipped while a selection coming from the popup itself
        /// is loading.
        /// </summary>
        private void EnsureHierarchyPopup()
        {
            if (Config.HasHierarchy)
            {
                if (mSkipEnsureHierarchyContent)
                {
                    return;
                }

                this.Dispatcher.SafeInvoke(() =>
                {
                    if (mTitleBar.IsHierarchyPanelVisible)
                    {
                        ShowHierarchyPopup(mCurrentPKValue);
                    }
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Reuses the popup this window already owns. Otherwise it creates one that shares the
        /// service client, reports errors externally, is owned by this window, and starts from the
        /// saved hierarchy settings.
        /// </summary>
        private void ShowHierarchyPopup(object pkValue)
        {
            if (Config.HasHierarchy)
            {
                var popup = OwnedWindows.OfType<WindowHierarchicalItem>().FirstOrDefault();
                if (popup != null)
                {
                    popup.Show(pkValue);
                    popup.Activate();
                }
                else
                {
                    popup = new WindowHierarchicalItem();
                    popup.ServiceClient = mServiceClient;
                    popup.ServiceExceptionHandler = (ex) => ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                    popup.Owner = this;

                    popup.SelectionChanged += HierarchyWindow_SelectionChanged;
                    popup.Closed += HierarchyWindow_Closed;

                    if (mSettings != null)
                    {
                        popup.ApplySettings(((CardSettings)mSettings).HierarchicalWindow);
                    }

                    popup.Show(pkValue);
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself and keeps the popup's settings in the card settings, so that
        /// OnSettingsSave persists them with the rest.
        /// </summary>
        private void HierarchyWindow_Closed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= HierarchyWindow_Closed;
            var popup = sender as WindowHierarchicalItem;
            if (popup != null && mSettings != null)
            {
                ((CardSettings)mSettings).HierarchicalWindow = popup.Settings;
            }
        }

        /// <summary>
        /// Loads the record picked in the hierarchy popup, but only while no edit is open. A key
        /// equal to the current one is ignored, with both compared as strings so that 42 and "42"
        /// match, and so is a default key. The data list is then repositioned on the new key.
        /// </summary>
        private void HierarchyWindow_SelectionChanged(object sender, HierarchicalItemSelectedArg selectionArg)
        {
            var cardEntity = GetEntity<AbstractCardEntity>();

            if (cardEntity != null && cardEntity.EntityState == CardEntityState.None)
            {
                if (Convert.ToString(selectionArg.Value) == Convert.ToString(mCurrentPKValue))
                {
                    return;
                }
                if (DBHelper.IsDefaultValues(selectionArg.Value))
                {
                    return;
                }

                SetBusyIndicator(-1);
                // A normal pick skips the popup refresh during the reload, while a back-button
                // pick lets the popup update.
                mSkipEnsureHierarchyContent = !selectionArg.IsBackButton;
                ReadAndRebindAsync(selectionArg.Value, CardAction.None, (ent) =>
                {
                    mSkipEnsureHierarchyContent = false;
                    UnsetBusyIndicator();
                    DatalistRefreshAndRepositionAsync(selectionArg.Value, () => { });

                }, (ex) =>
                {
                    UnsetBusyIndicator();
                    ServiceExceptionHandler(ex);
                });
            }
        }

        /// <summary>
        /// Creates the popup when none exists, as long as the title bar shows the panel. Otherwise
        /// it restores or shows an existing popup when the panel is visible, and hides it when the
        /// panel is off. A minimized popup is left as it is when hiding.
        /// </summary>
        private void ToggleHierarchyWindow()
        {
            var popup = OwnedWindows.OfType<WindowHierarchicalItem>().FirstOrDefault();
            if (popup == null)
            {
                EnsureHierarchyPopup();
            }
            else
            {
                if (Config != null && Config.HasHierarchy && popup != null)
                {
                    if (mTitleBar.IsHierarchyPanelVisible)
                    {
                        if (popup.WindowState == WindowState.Minimized)
                        {
                            popup.WindowState = WindowState.Normal;
                            popup.Activate();
                        }
                        else
                        {
                            if (popup.WindowState == WindowState.Minimized)
                            {
                                popup.WindowState = WindowState.Normal;
                            }
                            popup.Show();
                        }
                    }
                    else
                    {
                        if (popup.WindowState != WindowState.Minimized)
                        {
                            popup.Hide();
                        }
                    }
                }
            }
        }

        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            // Format conditions are stored in the configuration once it is loaded, and the base
            // window is kept in step.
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

        protected override void RefreshItemConfig(Action callback)
        {
            // Replaces the whole configuration with a fresh copy from the server, then calls the
            // callback.
            mServiceClient.RefreshConfigAsync((c) =>
            {
                mConfig = c;

                callback?.Invoke();
            });
        }

        internal override object OnScriptGetCardConfig()
        {
            return mConfig;
        }

        protected override ScriptServiceClient GetScriptServiceClient()
        {
            return mServiceClient.Script;
        }

        protected override bool GetScriptEnabled()
        {
            return true;
        }

        /// <summary>
        /// Handles the RefreshEntity script command. With no entity it is a marked no-op. An entity
        /// that is not in state None throws with its state name. Otherwise the refresh command runs
        /// on the dispatcher. Other commands go to the base window.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command)
        {
            if (command.Key == "RefreshEntity")
            {
                var cardEntity = GetEntity<AbstractCardEntity>();
                if (cardEntity == null)
                {
                    command.Processed = true;
                    return null;
                }
                else
                {
                    if (cardEntity.EntityState != CardEntityState.None)
                    {
                        throw new Exception(new TextItem("Non è possibile utilizzare il comando Refresh se il card è in stato {0}", -1, cardEntity.EntityState.ToString()).Text);
                    }
                    command.Processed = true;
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        EstroAppCommands.RefreshCommand.Execute(null);
                    }, CancellationToken);
                    return null;
                }
            }

            return base.OnUICommandExecute(command);
        }

        /// <summary>
        /// Changes the status from outside the class and asks WPF to requery commands, so
        /// enablement follows the new state.
        /// </summary>
        internal void SetCardStatus(CardStatus status)
        {
            mCardStatus = status;
            this.Dispatcher.SafeInvoke(CommandManager.InvalidateRequerySuggested, CancellationToken);
        }

        internal object GetCardStatus()
        {
            return mCardStatus;
        }

        /// <summary>
        /// The badge is empty when the memo id is 0 or less. For example, IdMemoNote 0 shows empty
        /// and 7 does not.
        /// </summary>
        private void EnsureMemoBadge(AbstractBindableEntity entity)
        {
            if (mMemoBadge != null)
            {
                var cardEntity = entity as AbstractCardEntity;
                if (cardEntity != null)
                {
                    this.Dispatcher.SafeInvoke(() => mMemoBadge.IsEmpty = cardEntity.IdMemoNote <= 0, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Reads the memo text for the current entity and opens it in the badge popup.
        /// </summary>
        private void MemoBadge_Click(object sender, RoutedEventArgs e)
        {
            SetBusyIndicator(-1);
            var cardEntity = (AbstractCardEntity)UIManager.Entity;
            mServiceClient.ReadMemoFieldAsync(cardEntity.IdMemoNote, (memoValue) =>
            {
                UnsetBusyIndicator();
                mMemoBadge.Show(memoValue);
            });
        }

        protected override bool IsWindowPopupOpened()
        {
            if (mMemoBadge != null)
            {
                return mMemoBadge.IsPopupOpened;
            }
            return base.IsWindowPopupOpened();
        }

        /// <summary>
        /// Deletes each quick-print file on its own, so one failed delete does not stop the rest.
        /// Failures are ignored and the list is cleared afterwards.
        /// </summary>
        private void SafeDeleteQuickPrintTmpFiles()
        {
            try
            {
                foreach (var item in mQuickPrintTmpFilePaths)
                {
                    try
                    {
                        SetupHelper.FileDelete(item);
                    }
                    catch { }
                }
                mQuickPrintTmpFilePaths.Clear();
            }
            catch { }
        }

        /// <summary>
        /// When notes are enabled, it adds a ribbon group with a Public Notes button to the first
        /// ribbon tab and binds its command to this window's handlers. It then places the notes
        /// panel in row 1 of the window grid, spanning 3 rows. The first ribbon item must be a
        /// RibbonTab.
        /// </summary>
        private void EnsurePublicNotes()
        {
            if (Config.NotesEnabled)
            {
                RibbonGroup rbGrpPublicNotes = new RibbonGroup();
                rbGrpPublicNotes.Header = "Note";
                rbGrpPublicNotes.Name = "Notes";
                var cmd = EstroAppCommands.PublicNotesCommand as RoutedCommand;
                RibbonButton publicNotes = new RibbonButton()
                {
                    Name = "PublicNotes",
                    Label = "Note pubbliche",
                    ToolTipTitle = "Note pubbliche",
                    ToolTip = "Consente di inserire delle Note pubbliche",
                    Command = cmd
                };
                publicNotes.SmallImageSource = RibbonHelper.GetImageSource(cmd.Name, null);
                publicNotes.LargeImageSource = RibbonHelper.GetImageSource(cmd.Name, null);
                var binding = new CommandBinding(publicNotes.Command, CommandExecuted, CommandCanExecute);
                this.CommandBindings.Add(binding);

                rbGrpPublicNotes.Items.Add(publicNotes);
                (mMainRibbon.Items[0] as RibbonTab).Items.Add(rbGrpPublicNotes);

                mPublicNotes = new PublicNotes(mWindowGrid, this);
                mPublicNotes.SetValue(Grid.RowProperty, 1);
                mPublicNotes.SetValue(Grid.RowSpanProperty, 3);
            }
        } // EnsurePublicNotes

        /// <summary>
        /// On a mirror-table slave card that allows modify, it shows the configured modify message
        /// as info. It is skipped for the configurator.
        /// </summary>
        private void SafeEnableActionModifyMessage()
        {
            try
            {
                if (!IsConfigurator() && mConfig.MirrorTableConfig.ConfigEnabled && mConfig.MirrorTableConfig.IsSlave && mConfig.MirrorTableConfig.SlaveConfig.EnableActionModify)
                {
                    var messages = new MessageList()
                    {
                        new MessageItem(mConfig.MirrorTableConfig.SlaveConfig.ModifyMessage, -1, MessageType.Info)
                    };
                    ShowUserMessage(new TextItem("Modifica Slave", -1), messages);
                }
            }
            catch (Exception ex)
            {
                // The exception is tagged with MirrorTable info and not rethrown, so a failure
                // here never blocks the modify flow.
                ex.AddInfo("MirrorTable", "MirrorTable");
            }
        }
    }
}
