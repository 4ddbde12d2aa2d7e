/*
 * Shows one record (a "card") read through an ActiveCardServiceClient and moves it between
 * browsing, insert, modify and invalid states. mCardStatus holds that state: AllowAction checks it
 * together with user security to enable commands, and ExecuteActionOnManagerAsync runs each
 * command as a chain of async service callbacks (permission check, read, save, delete) that update
 * it. After each change the entity is rebound, controls are switched between read-only and
 * editable by ReadOnlyActionRoutine, and the DMS panel and memo badge are refreshed. Init must run
 * first to create the service client, and ShowItem loads the configuration on first launch.
 * Navigation and repositioning after a delete go through the application data list for the item,
 * which is created on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Card window: keeps one entity of the configured item, tracks its edit state in mCardStatus
    /// and sends ribbon commands through AllowAction and ExecuteActionOnManagerAsync.
    /// </summary>
    public class WindowActiveCardBase : ItemWindowBase
    {
        #region Private Variables
        /// <summary>
        /// Current edit state of the card, starting at the enum's default. None means browsing a
        /// loaded record, Insert and Modify mean editing, Invalid means no usable record, and
        /// SelectTemplate is set by ShowItem for a new item opened with a CardAction client
        /// parameter.
        /// </summary>
        private CardStatus mCardStatus = default(CardStatus);
        private DynamicContainerBase mSetDataDynamicContainer = null;
        /// <summary>
        /// Report picked from the print split button. It is reset on each print command from that
        /// button, so Print falls back to the default report when no name matches.
        /// </summary>
        private Report mLastReportSelected = null;
        /// <summary>
        /// Key of the record on screen. It is null after an insert read or a Duplicate and is taken
        /// back from the entity after a successful Save.
        /// </summary>
        private object mCurrentPKValue = null;
        /// <summary>
        /// Key of the record just deleted, passed to GetFirstPrimaryKeyAsync so the data list can
        /// reposition around it. Every rebind and every ReadEntityAsync clear it.
        /// </summary>
        private object mLastPKValueDeleted = null;
        /// <summary>
        /// Created in Init and nulled in Dispose. Every server call of the card goes through it.
        /// </summary>
        private ActiveCardServiceClient mServiceClient = null;
        /// <summary>
        /// Created in OnApplyTemplate only when DMS is enabled and a main ribbon exists, so it can
        /// stay null.
        /// </summary>
        private DMSPanel mDMSPanel = null;
        private WPF.Core.MemoBadge mMemoBadge = null;
        /// <summary>
        /// Assigned only in ShowItem's config read callback. Most members dereference it directly,
        /// so the configuration must be loaded before they run.
        /// </summary>
        private ActiveCardConfig mConfig = null;
        private CardStatus mActiveCardStatus = default(CardStatus);
        #endregion

        #region Properties
        public ActiveCardConfig Config
        {
            get { return mConfig; }
        }
        #endregion

        #region Constructor
        public WindowActiveCardBase()
        {
            // Selects the theme style keyed by this type, which supplies the template parts looked
            // up by name in OnApplyTemplate, such as MemoBadge and Print.
            DefaultStyleKey = typeof(WindowActiveCardBase);
        }
        #endregion

        #region Internal Properties
        internal CardStatus Status
        {
            get { return mCardStatus; }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Only the browse state None counts as read-only. Invalid, Insert, Modify and
        /// SelectTemplate all leave this false.
        /// </summary>
        protected bool IsReadonlyMode
        {
            get { return mCardStatus == CardStatus.None; }
        }
        #endregion

        #region Protected Methods

        protected override void OnSettingsLoad()
        {
            // Settings are stored per item name. On a first load a new settings object named after
            // the item is created, so the base call always has settings to work with.
            mSettings = UserSettings.Current.Load<ActiveCardSettings>(mConfig.ItemName);
            if (mSettings == null)
            {
                mSettings = new ActiveCardSettings { Name = mConfig.ItemName };
            }
            base.OnSettingsLoad();
        }

        /// <summary>
        /// Decides asynchronously whether the close request is answered true or false. It answers
        /// true while a confirmation is already pending, when the DMS panel reports true, or when
        /// the user declines to abandon. It answers false when nothing is being edited, binding is
        /// not ready, or the user confirms.
        /// </summary>
        protected override void CheckEntityState(System.ComponentModel.CancelEventArgs e, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            // mIsClosing is set while the confirmation dialog is open, so a second close request
            // during that dialog gets true at once instead of stacking another prompt.
            if (mIsClosing)
            {
                callback(true);
                return;
            }
            // Before binding is initialised there is no entity to inspect, so nothing holds the
            // window.
            if (!mIsBindingInitialized)
            {
                callback(false);
                return;
            }

            // Kept as a deferred action so it can run directly, or only after the DMS panel has
            // answered.
            Action checkEntityStateCore = () =>
            {
                // The prompt appears for a modify whose entity reports Modified, and for any
                // insert, even one the user has not touched.
                if ((mCardStatus == CardStatus.Modify && (UIManager.Entity as AbstractActiveCardEntity).EntityState == CardEntityState.Modified)
                    || mCardStatus == CardStatus.Insert)
                {
                    // The flag is raised before the dialog opens and cleared in its callback
                    // whatever the answer.
                    mIsClosing = true;
                    ShowUserMessage(
                        new TextItem("Sei sicuro di abbandonare la registrazione?", -1),
                        UserMessageButton.YesNo, r =>
                        {
                            if (r == UserMessageResult.Yes)
                            {
                                // On Yes the server-side edit is released with the entity's
                                // primary key field. No callback is passed, so closing does not
                                // wait for it.
                                mServiceClient.CancelupdateAsync(UIManager.Entity.Fields[mConfig.PrimaryKey], null);
                            }
                            mIsClosing = false;
                            // Yes yields false and No yields true, the reverse of the dialog
                            // result.
                            callback(r != UserMessageResult.Yes);
                        },
                        exceptionCallback);
                }
                else
                {
                    callback(false);
                }
            };

            // With DMS enabled the panel is asked first. A true result answers the request
            // immediately and skips the card's own check; false falls through to that check.
            if (mConfig.DMSConfig.Enabled)
            {
                mDMSPanel.CheckEntityState(result =>
                {
                    if (result)
                    {
                        mIsClosing = false;
                        callback(true);
                    }
                    else
                    {
                        checkEntityStateCore();
                    }
                });
            }
            else
            {
                checkEntityStateCore();
            }
        }

        /// <summary>
        /// Builds one custom command descriptor per extension ribbon command in the configuration,
        /// in UICommands order. Title, validation flag and top-button flag are copied from each.
        /// </summary>
        protected override List<CommandDescriptor> GetExtensionCommandDescriptor()
        {
            List<CommandDescriptor> descriptors = new List<CommandDescriptor>();
            foreach (UIRibbon uiribbon in mConfig.Extension.UICommands)
            {
                descriptors.Add(new CommandDescriptor(uiribbon.Name)
                    {
                        Title = uiribbon.Title,
                        RequireValidation = uiribbon.RequireValidation,
                        CustomCommand = true,
                        IsTopCommand=uiribbon.IsTopButton
                    });
            }
            return descriptors;
        }

        /// <summary>
        /// Abilita e disabilita i controlli sulla base del layout di browse:
        ///     IControlBinding.IsBrowsing = SET viene impostato a secono dell'attuale stato della maschera.
        ///     IListBinding.IsBrowsing = SET viene sempre impostato a TRUE,  (WF_6.0_41 | EFESTO-1452)
        /// pag 10.7 optiernext_scheda
        /// </summary>
        private void ReadOnlyActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            // param is the boolean browse flag handed over by RecursiveActionOnChildren, and true
            // means read-only. Elements that are neither binding kind are left unchanged.
            if (element is IControlBinding)
            {
                bool readOnly = (bool)param;
                IControlBinding source = element as IControlBinding;
                
                // questa e` una maschera senza Entity, le proprieta` bindate al controls sono proprietà delle UIUserControl 
                // la proprietà della Primary key non è prensete
                if (IsAutoEntity)
                {
                    // With an auto entity, the control bound to the primary key stays read-only
                    // while modifying. The key can be typed on insert but not changed on an
                    // existing record.
                    if (source.AutoProperty == mConfig.PrimaryKey && (mCardStatus == CardStatus.Modify))
                    {
                        source.IsBrowsing = true;
                    }
                    else
                    {
                        source.IsBrowsing = readOnly;
                    }
                }
                // questa è una maschera con Entity, le proprietà bindate ai controls sono proprietà dell'Entity
                // le proprietà possono disporre del nome reale che si chiama come la colonna che mappa laproprietà
                // dell'entity attraverso l'attributo ColumnAttribute, in caso di Entity di sistema questo attributo
                // è presente.
                else 
                {
                    // Only bindings with a real name and a PropertyPath of exactly two
                    // dot-separated segments are matched against the entity's properties. Every
                    // other binding simply follows readOnly.
                    if (source.RealBindingName != null && !string.IsNullOrEmpty(source.PropertyPath) && source.PropertyPath.Split('.').Length == 2)
                    {
                        // proprietà presente nell'entità primaria della maschera
                        var column = ReflectionHelper.GetAttributeByProperty<ColumnAttribute>(UIManager.Entity.GetType(), source.RealBindingName);
                        var prop = ReflectionHelper.GetProperty(UIManager.Entity.GetType(), source.RealBindingName);
                        // The ColumnAttribute name takes precedence over the property name when
                        // comparing with the configured primary key. A property with no such
                        // attribute is compared by its own name.
                        if (prop != null && (column?.Name ?? prop.Name) == mConfig.PrimaryKey && mCardStatus == CardStatus.Modify)
                            source.IsBrowsing = true;
                        else source.IsBrowsing = readOnly;
                    }
                    else source.IsBrowsing = readOnly;
                }
                return;
            }

            // For a list control, the list itself is set first, and then the controls inside its
            // open detail rows get the same flag.
            if (element is IListBinding)
            {
                bool readOnly = (bool)param;
                IListBinding source = element as IListBinding;
                source.IsBrowsing = readOnly;

                var list = element as ItemsControl;
                if (list != null)
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        // ContainerFromIndex returns null for items whose container has not been
                        // generated. Only realised rows with an open detail are walked.
                        var item = list.ItemContainerGenerator.ContainerFromIndex(i) as ListItem;
                        if (item != null && item.IsDetailOpen)
                        {
                            var detailContainer = item.FindVisualChild<ModalDetailContainerUC>();
                            // The list's IsBrowsing value is passed on, so the detail controls
                            // follow the list's read-only state.
                            if (detailContainer != null)
                                WindowUtility.RecursiveActionOnChildren(detailContainer.Content as FrameworkElement, ReadOnlyActionRoutine, source.IsBrowsing);
                        }
                    }
                return;
            }
 
        }

        /// <summary>
        /// Imposta se lo stato di visualizzazione dei controlli deve essere di sola lettura oppure attivo per l'utente.
        /// </summary>
        /// <param name="inBrowseMode">Indica se il Controllo deve essere di sola lettura</param>
        private void SetControlsInBrowseMode(bool inBrowseMode)
        {
            // visualizza il pannello correnete in base allo stato della form
            WindowUtility.RecursiveActionOnChildren(mMainContainer, ReadOnlyActionRoutine, inBrowseMode);
            // The fixed area may be absent. The main container, dynamic controls and accordion
            // items are walked without a null check.
            if (mFixedContent != null)
                WindowUtility.RecursiveActionOnChildren(mFixedContent, ReadOnlyActionRoutine, inBrowseMode);

            foreach (DynamicContentItem item in mUIManager.DynamicContainers)
            {
                // Every dynamic container listed by the UI manager must have an entry in
                // mDynamicUserControls under its name.
                WindowUtility.RecursiveActionOnChildren(mDynamicUserControls[item.Name], ReadOnlyActionRoutine, inBrowseMode);
            }
            
            foreach (ESAccordionItem item in mAccordionItemList)
            {
                WindowUtility.RecursiveActionOnChildren(item.Content as FrameworkElement, ReadOnlyActionRoutine, inBrowseMode);
            }
        }
        #endregion

        #region SetData Helpers
        public string SetDataAssemblyQualifiedName
        {
            get { return (string)GetValue(SetDataAssemblyQualifiedNameProperty); }
            set { SetValue(SetDataAssemblyQualifiedNameProperty, value); }
        }

        public static readonly DependencyProperty SetDataAssemblyQualifiedNameProperty =
            DependencyProperty.Register("SetDataAssemblyQualifiedName", typeof(string), typeof(WindowActiveCardBase),
            new FrameworkPropertyMetadata(string.Empty, SetDataAssemblyQualifiedNamePropertyChanged));

        /// <summary>
        /// Any change of the dependency property rebuilds the SetData container. Each non-empty
        /// value outside design mode creates a new SideLeft container and replaces the stored
        /// reference.
        /// </summary>
        private static void SetDataAssemblyQualifiedNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as WindowActiveCardBase).EnsureSetDataAssemblyQualifiedName();
        }

        private void EnsureSetDataAssemblyQualifiedName()
        {
            // Design mode is skipped, so the designer does not instantiate the named type.
            if (!String.IsNullOrEmpty(SetDataAssemblyQualifiedName) && !WpfUtility.IsDesignMode(this))
            {
                DynamicContentItem dyn = new DynamicContentItem("SetData", SetDataAssemblyQualifiedName, DynamicContainerPlacement.SideLeft);
                mSetDataDynamicContainer = mDynamicContainerHelper.DynamicUserControlFactory(dyn);
            }
        }
        #endregion

        #region EstroWindow Override
        /// <summary>
        /// Gets the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The as-cast leaves the badge null when the template lacks that element. Later uses
            // either check for null or run only from its Click handler, which is attached only
            // when the badge exists.
            this.mMemoBadge = this.Template.FindName("MemoBadge", this) as WPF.Core.MemoBadge;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                // Marks Save as a command that requires validation.
                mValidationCommands.Add("Save");

                // Certifica l'associazione di tastiera per i comandi
                RoutedCommand c = (RoutedCommand)EstroAppCommands.InsertCommand;
                // Maps each standard command's first input gesture to the command name.
                // InputGestures[0] requires every listed command to have at least one gesture.
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.ModifyCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.DeleteCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.SaveCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.CancelCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.PrintCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);
                
                c = (RoutedCommand)EstroAppCommands.SearchCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.MovePreviousCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                c = (RoutedCommand)EstroAppCommands.MoveNextCommand;
                mKeyGestures.Add(c.InputGestures[0] as KeyGesture, c.Name);

                // The print split button is wired only when the configuration lists reports.
                if (mConfig.Reports != null && mConfig.Reports.Count > 0)
                {
                    var printSplitButton = Template.FindName("Print", this) as System.Windows.Controls.Ribbon.RibbonSplitButton;
                    if (printSplitButton != null)
                    {
                        // per l'identificazione del report di default non utilizzare il metodo IsDefault in quanto determina il default
                        // impostando a default tutti gli item esclusi gli item che hanno il default disabilitato
                        List<Report> reports = null;
                        // The default report goes first, followed by the others without any entry
                        // of the same name. For example, reports A, B, C with default B give the
                        // order B, A, C.
                        if (mConfig.DefaultReport != null)
                        {
                            reports = new List<Report>();
                            reports.Add(mConfig.DefaultReport);
                            reports.AddRange(mConfig.Reports.Where(a => a.Name != mConfig.DefaultReport.Name));
                        }
                        else reports = mConfig.Reports.ToList();

                        // If printing is denied for the user or the area, the button is disabled
                        // and no report menu is built.
                        if (UserContextCore.Current.UserSecurity.PrintDeny || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint)
                        {
                            printSplitButton.IsEnabled = false;
                        }
                        else
                        {
                            RibbonHelper.DefinePrintMenuButton(this.CommandBindings, printSplitButton, reports,
                                (object sender, ExecutedRoutedEventArgs e) =>
                                {
                                    // in caso di stampa apri dialogo report
                                    mLastReportSelected = null;
                                    // The command parameter carries a report name. A name with no
                                    // match in Reports leaves the selection null, so the default
                                    // report is printed.
                                    if (e.Command == EstroAppCommands.PrintCommand && !string.IsNullOrEmpty(e.Parameter as string))
                                    {
                                        mLastReportSelected = mConfig.Reports.FirstOrDefault(a => a.Name == (e.Parameter as string));
                                    }
                                    CommandExecuted(sender, e);
                                }, CommandCanExecute);
                        }
                    }
                }

                // The DMS panel needs the main ribbon. Without it mDMSPanel stays null, and
                // UpdateDMSPanel and Dispose skip it.
                if (mConfig.DMSConfig.Enabled && mMainRibbon != null)
                {
                    mDMSPanel = DMSHelper.CreatePanel(mUIManager, mConfig.ItemName, mConfig.PrimaryKey, mConfig.DMSConfig, mPartDMSPanelHost, mContentGrid, mMainRibbon, mServiceClient, mCTS.Token, activeCardExceptionHandler);
                }
                
                if (mMemoBadge != null)
                {
                    mMemoBadge.Click += MemoBadge_Click;
                }
            }
        }

        protected override void OnRibbonInitialized()
        {
            // Chooses which application menu items the base builds, combined as bit flags, before
            // the base initialises the ribbon.
            mRibbonApplicationMenuItems = RibbonApplicationMenuItems_Info |
                                            RibbonApplicationMenuItems_AlternativeReports |
                                            RibbonApplicationMenuItems_Recents |
                                            RibbonApplicationMenuItems_Memo;
            base.OnRibbonInitialized();
        }

        /// <summary>
        /// After the base setup, each menu item control is given card data: reports, configuration
        /// with an entity getter, the recent-items reader, or memo commands. A control of an
        /// unexpected type is skipped by its as-cast.
        /// </summary>
        protected override void OnInitializeRibbonApplicationMenuItem(int ribbonApplicationMenuItem, object uiControl)
        {
            base.OnInitializeRibbonApplicationMenuItem(ribbonApplicationMenuItem, uiControl);

            switch (ribbonApplicationMenuItem)
            {
                case RibbonApplicationMenuItems_AlternativeReports:
                    var c1 = uiControl as WPF.Core.UCAlternativeReports;
                    if (c1 != null)
                        c1.Init(mConfig.Reports, CommandExecuted, CommandCanExecute);
                    break;
                case RibbonApplicationMenuItems_Info:
                    var c2 = uiControl as WPF.Core.UCConfig;
                    if (c2 != null)
                    {
                        c2.Init(mConfig, GetEntity<AbstractBindableEntity>);
                    }
                    break;
                case RibbonApplicationMenuItems_Recents:
                    var c3 = uiControl as WPF.Core.UCRecent;
                    if (c3 != null)
                        c3.Init(mServiceClient.ReadRecentItemsAsync, CommandExecuted, CommandCanExecute);
                    break;
                case RibbonApplicationMenuItems_Memo:
                    var c4 = uiControl as WPF.Core.UCMemo;
                    if (c4 != null)
                        c4.Init(CommandExecuted, CommandCanExecute);
                    break;
            }
        }

        /// <summary>
        /// Read-only dynamic containers in xaml
        /// </summary>
        protected override List<UIExtensionDynamicContainer> GetXAMLContainers()
        {
            // These overrides hand the base the containers and grid overrides declared in the
            // configuration's extension section, unchanged.
            return mConfig.Extension.UIXAMLContainers;
        }

        /// <summary>
        /// Read-only dynamic containers in user control
        /// </summary>
        protected override List<UIContainer> GetExtensionUIContainers()
        {
            return mConfig.Extension.UIContainers;
        }

        public override List<UIGridContainer> GetOverrideGridsAdvancedColumns()
        {
            return mConfig.Extension.UIOverrideGridContainers;
        }

        /// <summary>
        /// Determina se l'item di menu può svolgere una determinata operazione. Per il significato dei parametri vedi EstroWindow.AllowAction
        /// </summary>
        protected override bool AllowAction(string action)
        {
            // Listed actions return directly from their case. Any other action falls through to
            // the Invalid check and then to the base rules.
            switch (action)
            {
                case "Insert":
                    // Insert needs a non-read-only user, the area insert right and the menu insert
                    // right. The card must be in None or Invalid and the card attribute must be
                    // None.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action))
                        && (mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid)
                        && mConfig.Attribute == CardAttribute.None;
                case "Search":
                    // Search is allowed whenever nothing is being edited, including with no valid
                    // record.
                    return (mCardStatus == CardStatus.None || mCardStatus == CardStatus.Invalid);
                case "Modify":
                    return (!UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionModify && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action))
                        && (mCardStatus == CardStatus.None);
                case "Delete":
                    // Delete also needs browsing and the delete rights. An OnlyModify card allows
                    // it only when the menu item's attribute is ModifyDelete.
                    return (!UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionDelete && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action))
                        && (mCardStatus == CardStatus.None ) && (mConfig.Attribute != CardAttribute.OnlyModify || mMenuItemConfig.Attribute == CardAttribute.ModifyDelete);
                case "Duplicate":
                    // Duplicate needs the insert rights and a card that is neither ModifyDelete
                    // nor OnlyModify, and it works only while browsing.
                    return (UserContextCore.Current.UserSecurity.ReadOnly || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionInsert || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert")
                        || mConfig.Attribute == CardAttribute.ModifyDelete || mConfig.Attribute == CardAttribute.OnlyModify) ? false : mCardStatus == CardStatus.None;
                case "Print":
                    // Print also needs a default report and, when a report list exists, at least
                    // one report in it.
                    return (UserContextCore.Current.UserSecurity.PrintDeny || !UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionPrint || !UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, action)
                        || mConfig.DefaultReport == null || (mConfig.Reports != null && mConfig.Reports.Count == 0)) ? false : mCardStatus == CardStatus.None;
                case "Save":
                    // Save needs a non-read-only user with the menu right for Insert or Modify.
                    // The state must be neither None nor Invalid, so Insert, Modify and
                    // SelectTemplate qualify.
                    return (UserContextCore.Current.UserSecurity.ReadOnly) ? false : !(UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Insert")
                        || UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Modify")) ? false : mCardStatus == CardStatus.None ? false : mCardStatus != CardStatus.Invalid;
                case "Cancel":
                    // Cancel is available in the same editing states as Save, without any security
                    // check.
                    return mCardStatus == CardStatus.None ? false : mCardStatus != CardStatus.Invalid;
                case "MovePrevious":
                    // Navigation needs a data list for the item that can move in that direction,
                    // and it works only while browsing.
                    return (EstroApplication.Current.DataLists[mConfig.ItemName] == null) ? false : !EstroApplication.Current.DataLists[mConfig.ItemName].CanShowPrevious() ? false
                        : mCardStatus == CardStatus.None;
                case "MoveNext":
                    return (EstroApplication.Current.DataLists[mConfig.ItemName] == null) ? false : !EstroApplication.Current.DataLists[mConfig.ItemName].CanShowNext() ? false
                        : mCardStatus == CardStatus.None;
                case "OpenMemo":
                    // Memo actions are blocked for a new or invalid record. SaveMemo needs insert
                    // or modify rights, and CancelMemo needs delete rights.
                    return mCardStatus == CardStatus.Invalid ? false : mCardStatus != CardStatus.Insert;
                case "SaveMemo":
                    var securityS = UserContextCore.Current.GetSecurity(mMenuItemConfig.Area);
                    return mCardStatus == CardStatus.Invalid ? false : (mCardStatus != CardStatus.Insert && !UserContextCore.Current.UserSecurity.ReadOnly && (securityS.ActionInsert || securityS.ActionModify));
                case "CancelMemo":
                    var securityC = UserContextCore.Current.GetSecurity(mMenuItemConfig.Area);
                    return mCardStatus == CardStatus.Invalid ? false : (mCardStatus != CardStatus.Insert && !UserContextCore.Current.UserSecurity.ReadOnly && securityC.ActionDelete);
                case "Refresh":
                    // Refresh needs a non-read-only user with both the area and the menu modify
                    // rights, and it works only while browsing.
                    return (UserContextCore.Current.UserSecurity.ReadOnly) ? false : !(UserContextCore.Current.GetSecurity(mMenuItemConfig.Area).ActionModify 
                        && UserContextCore.Current.GetUserMenuSecurity(mMenuItemConfig.Name, "Modify")) ? false : (mCardStatus == CardStatus.None);
            }

            // For actions not handled above, the Invalid state blocks everything before the base
            // rules are consulted.
            if (mCardStatus == CardStatus.Invalid)
            {
                return false;
            }

            return base.AllowAction(action);
        }

        /// <summary>
        /// Read the entity from the Web Service and bind it to the View
        /// </summary>
        private void ReadAndRebindAsync(object pkvalue, CardAction cardAction, Action<AbstractActiveCardEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // Sets entity state and card status from cardAction, rebinds, and records the key. It
            // then clears the deleted key and refreshes DMS and the memo badge. A null entity
            // skips the switch, is still rebound to clear the view, and leaves the card Invalid.
            Action<AbstractActiveCardEntity> rebind = e =>
            {
                if (e != null)
                switch (cardAction)
                {
                    case CardAction.Modify:
                        e.EntityState = CardEntityState.Modified;
                        mCardStatus = CardStatus.Modify;
                        break;
                    case CardAction.Insert:
                        e.EntityState = CardEntityState.Added;
                        mCardStatus = CardStatus.Insert;
                        break;
                    case CardAction.None:
                        e.EntityState = CardEntityState.None;
                        mCardStatus = CardStatus.None;
                        break;
                }

                ReBind(e);
                mCurrentPKValue = pkvalue;
                mLastPKValueDeleted = null;
                UpdateDMSPanel();
                EnsureMemoBadge(e);

                if (e == null)
                {
                    mCardStatus = CardStatus.Invalid;
                }

                if (callback != null)
                    callback(e);

                // Makes WPF re-query CanExecute, so the ribbon buttons reflect the new mCardStatus
                // right away.
                CommandManager.InvalidateRequerySuggested();
            };

            // A null key reads a fresh entity through the parameterless overload, which gets no
            // exception callback. The boolean passed with a key is true only for a browse read.
            if (pkvalue == null)
            {
                mServiceClient.ReadAsync(rebind);
            }
            else
            {
                mServiceClient.ReadAsync(pkvalue, cardAction == CardAction.None, rebind, exceptionCallback);
            }
        }

        private void UpdateDMSPanel()
        {
            if (mConfig.DMSConfig.Enabled && mDMSPanel != null)
            {
                // The DMS link is the current key converted to a string, and the panel is reloaded
                // for it.
                mDMSPanel.IDLink = Convert.ToString(mCurrentPKValue);
                mDMSPanel.ForceReload();
            }
        }

        /// <summary>
        /// In the cases below, a refused check, a No answer or a failed save ends the chain without
        /// calling callback. The busy indicator is shown around each service call and hidden in its
        /// result callback.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, Action callback)
        {
            ResultEntity resultSrv = new ResultEntity();
            var cardEntity = (UIManager.Entity as AbstractActiveCardEntity);
            switch (action)
            {
                case "None":
                    callback();
                    break;
                case "Insert":
                    SetBusyIndicator();
                    // Insert checks the permission with a null key. If the check returns messages
                    // but is accepted, they stay visible through CanRemoveErrorMessage. A fresh
                    // entity is then read as Insert and the controls are unlocked. A refusal locks
                    // the controls instead.
                    mServiceClient.CheckAllowActionAsync(
                            null,
                            CardEntityState.Added,
                            false,
                            r =>
                            {
                                UnsetBusyIndicator();
                                ShowResultAndContinue(r, b =>
                                {
                                    if (b)
                                    {
                                        if (r.HasMessages)
                                            CanRemoveErrorMessage = false;
                                        SetBusyIndicator();
                                        ReadAndRebindAsync(null, CardAction.Insert, e =>
                                        {
                                            SetControlsInBrowseMode(false);
                                            FocusFirstElement(false, true);
                                            UnsetBusyIndicator();
                                            callback();
                                        });
                                    }
                                    else
                                    {
                                        SetControlsInBrowseMode(true);
                                    }
                                });
                            }
                    );
                    break;

                case "Duplicate":
                    SetBusyIndicator();
                    // Duplicate checks insert permission against the current record and copies it
                    // through ReadFromEntityAsync. The copy becomes an Insert with a null key, so
                    // Save takes the insert path and DMS is relinked to no key.
                    mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Added, false, r =>
                    {
                        UnsetBusyIndicator();
                        ShowResultAndContinue(r, b =>
                        {
                            if (b)
                            {
                                CanRemoveErrorMessage = false;
                                SetBusyIndicator();
                                mServiceClient.ReadFromEntityAsync(UIManager.Entity.Fields[mConfig.PrimaryKey], e =>
                                {
                                    ReBind(e);
                                    mCardStatus = CardStatus.Insert;
                                    e.EntityState = CardEntityState.Added;
                                    mCurrentPKValue = null;
                                    UpdateDMSPanel();
                                    SetControlsInBrowseMode(false);
                                    UnsetBusyIndicator();
                                    callback();
                                });
                            }
                        });
                    });

                    break;
                case "Modify":
                    // in caso di modifica non considerare il valore di ritorno, ma leggere comunque i dati con un check preventivo sull'update maschera
                    SetBusyIndicator();
                    // Modify rereads the record as Modify after the check. That marks the entity
                    // Modified and sets the card status before the controls are unlocked.
                    mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Modified, true, r =>
                    {
                        UnsetBusyIndicator();
                        ShowResultAndContinue(r, b =>
                        {
                            if (b)
                            {
                                if (r.HasMessages)
                                    CanRemoveErrorMessage = false;
                                SetBusyIndicator();
                                ReadAndRebindAsync(mCurrentPKValue,
                                    CardAction.Modify,
                                    e =>
                                    {
                                        SetControlsInBrowseMode(false);
                                        FocusFirstElement(false, true);
                                        UnsetBusyIndicator();
                                        callback();
                                    });
                            }
                        });
                    });
                    break;
                case "Delete":
                    // Delete asks for confirmation, checks the Deleted permission and then
                    // deletes. After the delete result, the deleted key is kept so
                    // ShowFirstItemAsync can choose a neighbour. callback runs before the data
                    // list refresh, which is repositioned on the key returned.
                    ShowUserMessage(new TextItem("Sei sicuro di cancellare?", -1),
                            UserMessageButton.YesNo, userResult =>
                            {
                                if (userResult == UserMessageResult.Yes)
                                {
                                    SetBusyIndicator();
                                    mServiceClient.CheckAllowActionAsync(mCurrentPKValue, CardEntityState.Deleted, false, r1 =>
                                    {
                                        UnsetBusyIndicator();
                                        ShowResultAndContinue(r1, b1 =>
                                        {
                                            if (b1)
                                            {
                                                SetBusyIndicator();
                                                mServiceClient.DeleteAsync(UIManager.Entity as AbstractActiveCardEntity, r2 =>
                                                {
                                                    ShowResultAndContinue(r2, b2 =>
                                                    {
                                                        mLastPKValueDeleted = mCurrentPKValue;
                                                        if (!b2)
                                                            UnsetBusyIndicator();
                                                        if (b2)
                                                        {
                                                            // se sta elaborando position all'elemento precedente
                                                            ShowFirstItemAsync(v =>
                                                            {
                                                                UnsetBusyIndicator();
                                                                callback();                   
                                                                DatalistRefreshAndRepositionAsync(v, () => { });
                                                            });
                                                            
                                                        }
                                                    });
                                                });
                                            }
                                        });
                                    });
                                }
                            },
                            ServiceExceptionHandler
                            );
                    break;

                case "Save":
                    // Client-side validation comes first. Only errors are accepted here, and
                    // warnings or infos throw NotSupportedException, so they have to come from the
                    // server save.
                    resultSrv = ValidateEntity();
                    if (resultSrv.MessageList.HasWarnings || resultSrv.MessageList.HasInfos)
                        throw new NotSupportedException("Nella OnIsValid è possibile inserire solamente Errori. Warning e Info non sono supportati in quanto devono essere gestiti sul server");

                    ShowResultAndContinue(resultSrv, b =>
                    {
                        if (b)
                        {
                            ((IUIManager)UIManager).EnableNotification = false;
                            // Notifications from the UI manager stay off from here until the save
                            // chain ends. Each branch below switches them back on.
                            SetBusyIndicator();
                            mServiceClient.SaveAsync(cardEntity, false, r1 =>
                            {
                                UnsetBusyIndicator();
                                if (r1 != null && (r1.MessageList.HasErrors || r1.MessageList.HasWarnings))
                                {
                                    // When ShowResultErrors returns false, the warnings are
                                    // offered for confirmation. On Yes the entity is saved again
                                    // with WarningOff set and the second SaveAsync argument true.
                                    if (!ShowResultErrors(r1, new TextItem("Non è possibile salvare", -1)))
                                    {
                                        ShowResultWarnings(r1, (rw) =>
                                        {
                                            if (rw == UserMessageResult.Yes)
                                            {
                                                cardEntity.WarningOff = true;
                                                // mErrorOccured stays true while the confirmed
                                                // resave is pending and is cleared only if that
                                                // resave shows no errors.
                                                mErrorOccured = true;
                                                SetBusyIndicator();
                                                mServiceClient.SaveAsync(cardEntity, true, result2 =>
                                                {
                                                    UnsetBusyIndicator();
                                                    if (!ShowResultErrors(result2, new TextItem("Non è possibile salvare", -1)))
                                                    {
                                                        mErrorOccured = false;
                                                        // The key is read back from the entity after saving.
                                                        // For an insert or duplicate, mCurrentPKValue was
                                                        // null until this point.
                                                        mCurrentPKValue = UIManager.Entity.Fields[mConfig.PrimaryKey];
                                                        AfterSaveOperation(result2);
                                                        callback();
                                                    }
                                                    ((IUIManager)UIManager).EnableNotification = true;
                                                });
                                            }
                                            else
                                            {
                                                ((IUIManager)UIManager).EnableNotification = true;
                                            }
                                        });
                                        return;
                                    }
                                    ((IUIManager)UIManager).EnableNotification = true;
                                    return;
                                }

                                mCurrentPKValue = UIManager.Entity.Fields[mConfig.PrimaryKey];
                                AfterSaveOperation(r1);
                                ((IUIManager)UIManager).EnableNotification = true;
                                callback();
                            });
                        }
                    });
                    break;

                case "Cancel":
                    ShowUserMessage(new TextItem("Sei sicuro di abbandonare la registrazione?", -1),
                        UserMessageButton.YesNo, userResult =>
                        {
                            if (userResult == UserMessageResult.Yes)
                            {
                                // Cancel clears the error messages first. A key that
                                // DBHelper.IsDefaultValues accepts returns to browsing without a
                                // server call: to the first data-list item if the list exists,
                                // otherwise to a blank entity marked Invalid.
                                ResetControlsErrorMessage();
                                if (DBHelper.IsDefaultValues(mCurrentPKValue))
                                {
                                    SetControlsInBrowseMode(true);
                                    if (EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                                    {
                                        ShowFirstItemAsync(v => callback());
                                    }
                                    else
                                    {
                                        SetBusyIndicator();
                                        ReadAndRebindAsync(null, CardAction.Insert, e =>
                                        {
                                            // The blank entity is only shown. Marking it Invalid
                                            // leaves just Insert and Search enabled according to
                                            // AllowAction.
                                            mCardStatus = CardStatus.Invalid;
                                            e.EntityState = CardEntityState.None;
                                            UnsetBusyIndicator();
                                            callback();
                                        });
                                    }
                                }
                                else
                                {
                                    // For a stored record, the server edit is released first and
                                    // the record is then reread in browse state, dropping unsaved
                                    // changes.
                                    mServiceClient.CancelupdateAsync(UIManager.Entity.Fields[mConfig.PrimaryKey], r =>
                                    {
                                        SetBusyIndicator();
                                        ReadAndRebindAsync(mCurrentPKValue, CardAction.None, e =>
                                        {
                                            ResetControlsErrorMessage();
                                            SetControlsInBrowseMode(true);
                                            FocusFirstElement(false);
                                            UnsetBusyIndicator();
                                            callback();
                                        });
                                    });
                                }
                            }
                        },
                        ServiceExceptionHandler);
                    break;

                case "Print":
                    // The split-button choice wins. Otherwise the configured default report is
                    // printed.
                    if (mLastReportSelected != null)
                    {
                        // stampa report preso dal SplitButton
                        CreateAndShowReportAsync(mLastReportSelected.Name, PrintAction.Print, callback);
                    }
                    else
                    {
                        // stampa report di default
                        CreateAndShowReportAsync(mConfig.DefaultReport.Name, PrintAction.Print, callback);
                    }
                    break;
                case "Search":
                    // Search opens the data list, creating it if needed, and calls back at once
                    // rather than when a row is picked.
                    ShowDataList();
                    callback();
                    break;

                case "MovePrevious":
                    // The navigation helpers pass the new key to their callback, and these cases
                    // ignore it.
                    ShowPreviousItemAsync(v => callback());
                    break;

                case "MoveNext":
                    ShowNextItemAsync(v => callback());
                    break;

                case "OpenMemo":
                // Both reload the memo text for the entity's IdMemoNote into the memo menu
                // control.
                case "CancelMemo":
                    SetBusyIndicator();
                    mServiceClient.ReadMemoFieldAsync(cardEntity.IdMemoNote, memoValue =>
                    {
                        UnsetBusyIndicator();
                        (GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Memo) as WPF.Core.UCMemo).SetMemoText(memoValue);
                    });
                    break;
                case "SaveMemo":
                    SetBusyIndicator();
                    // The memo text comes from the memo control's text box. The server returns the
                    // memo id, which is stored on the entity and updates the badge.
                    string text = (this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Memo) as WPF.Core.UCMemo).tbxMemo.Text;
                    mServiceClient.UpdateMemoFieldAsync(mCurrentPKValue, (UIManager.Entity as AbstractActiveCardEntity).IdMemoNote, text, idMemo => 
                    {
                        UnsetBusyIndicator();
                        cardEntity.IdMemoNote = idMemo;
                        FocusFirstElement(false);
                        EnsureMemoBadge(cardEntity);
                        callback();
                    });
                    break;

                case "Refresh":
                    SetBusyIndicator();
                    // Refresh rereads the current key in browse state and locks the controls.
                    ReadAndRebindAsync(
                        mCurrentPKValue,
                        CardAction.None,
                        e =>
                        {
                            SetControlsInBrowseMode(true);
                            FocusFirstElement(false);
                            UnsetBusyIndicator();
                            callback();
                        });
                    break;

                default:
                    // Actions not handled by the card go to the base implementation.
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }
        }

        /// <summary>
        /// Shows the server infos and locks the controls. For a newly added entity it also
        /// refreshes the data list on the new key and relinks DMS. The Added check must come before
        /// the state is reset to None below.
        /// </summary>
        private void AfterSaveOperation(ResultEntity result)
        {
            AbstractActiveCardEntity entity = UIManager.Entity as AbstractActiveCardEntity;

            // informa l'utente ove necessario dei risultati ottenuti dal server
            ShowResultInfos(result);

            SetControlsInBrowseMode(true);

            if (entity.EntityState == CardEntityState.Added)
            {
                DatalistRefreshAndRepositionAsync(mCurrentPKValue, () => { });
                UpdateDMSPanel();
            }
            mCardStatus = CardStatus.None;
            entity.EntityState = CardEntityState.None;

            FocusFirstElement(false);
        }

        /// <summary>
        /// A null key reads a fresh entity and then marks the card Invalid and read-only, which
        /// gives an empty card. A non-null key rereads that record in browse state.
        /// </summary>
        private void RepositionFromDatalist(object pkValue, Action callback)
        {
            if (pkValue == null)
            {
                SetBusyIndicator();
                ReadAndRebindAsync(null, CardAction.None, e =>
                {
                    UnsetBusyIndicator();
                    mCardStatus = CardStatus.Invalid;
                    SetControlsInBrowseMode(true);
                    if (callback != null)
                        callback();
                });
            }
            else
            {
                // metodo di lettura chiamato spesso da una lettura su datalist comapco
                SetBusyIndicator();
                ReadAndRebindAsync(pkValue, CardAction.None, e =>
                {
                    UnsetBusyIndicator();
                    if (callback != null)
                        callback();
                },
                    // gestore di stuazioni di anomalia che potrebbero scaturire da questa chiamata
                    ex =>
                    {
                        // An ItemNotFoundException from the server falls back to the empty card
                        // and then reports it through activeCardExceptionHandler, which also marks
                        // the card Invalid. Other errors go to ServiceExceptionHandler, and
                        // callback is not called.
                        var sex = ex as ServerException;
                        // caso di anomalia gestita per la rimozione di un item tramite cancellazione da active card
                        // in questo caso si ritenta la lettura sul valore null (impostando il pkValue a null)
                        if (sex != null && sex.OriginalType == typeof(ItemNotFoundException))
                        {                            
                            UnsetBusyIndicator();
                            RepositionFromDatalist(null, () => 
                            {
                                activeCardExceptionHandler(ex);
                                callback();
                            });
                        }
                        // caso di anomalia generica
                        else ServiceExceptionHandler(ex);
                    }
                    );
            }
        }

        private void DatalistRefreshAndRepositionAsync(object pkValue, Action callback)
        {
            // Looks up the item's data list and creates it asynchronously when missing. The action
            // then runs on the list, and creation errors are shown to the user. The helpers below
            // follow the same pattern.
            Action<DataListItem> action = datalist => datalist.RefreshAndRepositionAsync(pkValue, callback);
            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, action, e => ShowUserMessage(e, () => { }));
            else
                action(EstroApplication.Current.DataLists[mConfig.ItemName]);
        }

        private void ShowFirstItemAsync(Action<object> callback)
        {
            // After a delete the removed key is passed so the list can pick a remaining item. The
            // chosen key, or null when none remains, is then read through RepositionFromDatalist.
            Action<DataListItem> action = datalist => datalist.GetFirstPrimaryKeyAsync(mLastPKValueDeleted, v =>
            {
                RepositionFromDatalist(v, () => callback(v));
            });
            
            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, action, e => ShowUserMessage(e, () => { }));
            else
                action(EstroApplication.Current.DataLists[mConfig.ItemName]);
        }

        private void ShowPreviousItemAsync(Action<object> callback)
        {
            Action<DataListItem> action = datalist => datalist.GetPreviousPrimaryKeyAsync(v =>
            {
                RepositionFromDatalist(v, () => callback(v));
            });

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, action, e => ShowUserMessage(e, () => { }));
            else
                action(EstroApplication.Current.DataLists[mConfig.ItemName]);
        }

        private void ShowNextItemAsync(Action<object> callback)
        {
            Action<DataListItem> action = datalist => datalist.GetNextPrimaryKeyAsync(v =>
            {
                RepositionFromDatalist(v, () => callback(v));
            });

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, action, e => ShowUserMessage(e, () => { }));
            else
                action(EstroApplication.Current.DataLists[mConfig.ItemName]);
        }

        private void ShowDataList()
        {
            Action<DataListItem> action = datalist => datalist.Show();

            if (!EstroApplication.Current.DataLists.Contains(mConfig.ItemName))
                EstroApplication.Current.CreateDataListAsync(mConfig.ItemName, action, e => ShowUserMessage(e, () => { }));
            else
                action(EstroApplication.Current.DataLists[mConfig.ItemName]);
        }

        // Widget opertion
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

        // eventi di rendering
        protected override void OnWindowRendered()
        {
            base.OnWindowRendered();
            // Once cancellation has been requested nothing is touched. Otherwise the read-only
            // flag, true only in state None, is applied to the whole visual tree.
            if (!mCTS.Token.IsCancellationRequested)
                WindowUtility.RecursiveActionOnChildren(this, ReadOnlyActionRoutine, mCardStatus == CardStatus.None);
        }

        // richiamato all'atto del caricamento di un dinamico con cui è possibile effettuare
        // le impostazioni che le maschere legacy si portavano dietro con RecursiveActionOnChildren
        protected override void OnDynamicContentLoaded(DynamicContentItem dyn)
        {
            // Reapplies the current read-only flag to the area where the new dynamic content was
            // placed. Placements not listed are left as they are.
            switch (dyn.Placement)
            {
                case DynamicContainerPlacement.Tab:
                    WindowUtility.RecursiveActionOnChildren(mDynamicContent, ReadOnlyActionRoutine, IsReadonlyMode);
                    return;
                case DynamicContainerPlacement.FixedBottom:
                    WindowUtility.RecursiveActionOnChildren(mFixedContent, ReadOnlyActionRoutine, IsReadonlyMode);
                    return;
                case DynamicContainerPlacement.SideLeft:
                    // The accordion item is matched by assembly-qualified name, and a matching
                    // item must exist.
                    WindowUtility.RecursiveActionOnChildren((mAccordionItemList.FirstOrDefault(a => a.DynamicInfo.QualifiedAssemblyName == dyn.QualifiedAssemblyName)).Content as FrameworkElement, ReadOnlyActionRoutine, IsReadonlyMode);
                    return;
            }
        }

        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            // The grid definitions, template config and format conditions live on mConfig, so user
            // changes to them are kept with the configuration.
            if (mConfig.UserGridDefinitions != null)
            {
                return mConfig.UserGridDefinitions;
            }
            return null;
        }
        internal override ITemplateConfig GetTemplateConfig()
        {
            return mConfig;
        }

        internal override void DiscardUserGridDefinitions()
        {
            mConfig.UserGridDefinitions = null;
        }

        // Richiede la configurazione per il widget richiesto (ActiveCard, MultiContent)
        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
            mServiceClient.GetWidgetConfigAsync(widgetName, uiCallback);
        }

        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            return mServiceClient;
        }

        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
            this.mConfig.UserGridDefinitions = extensions;
        }

        protected override void Dispose()
        {
            // Disposes the DMS panel and clears references. The Click handler is detached before
            // the badge is disposed, and the base runs last.
            if (mDMSPanel != null) DMSHelper.Dispose(mDMSPanel);
            mDMSPanel = null;
            mServiceClient = null;
            mSetDataDynamicContainer = null;
            mLastReportSelected = null;
            if (mMemoBadge != null)
            {
                mMemoBadge.Click -= MemoBadge_Click;
            }
            mMemoBadge?.DisposeIfPossible();
            base.Dispose();
        }
        #endregion

        #region Session Manager reference (Open Window)
        public void ShowItem(object pkValue)
        {
            bool isThrow = true;
            try
            {
                // A null configuration means first launch. The configuration is read, and a
                // default key makes a new item, which becomes SelectTemplate when ClientParam is a
                // CardAction. The window is then shown.
                if (mConfig == null)
                {
                    // launch by shortcut
                    mServiceClient.ReadConfigAsync(c =>
                    {
                        mConfig = c;
                        mCurrentPKValue = pkValue;
                        mCardStatus = CardStatus.None;
                        if (DBHelper.IsDefaultValues(pkValue))
                        {
                            mCardStatus = CardStatus.Insert;
                            if (ClientParam != null && typeof(CardAction).IsAssignableFrom(ClientParam.GetType()))
                            {
                                mCardStatus = CardStatus.SelectTemplate;
                            }
                        }

                        Show();
                    });
                }
                else
                {
                    // launch by menu
                    if (WindowState == WindowState.Minimized)
                    {
                        WindowState = WindowState.Normal;
                    }
                    Activate();

                    EstroApplication.Current.UnsetWaitCursor();

                    // if current in modify or in insert then restore attention to the window
                    if (mCardStatus == CardStatus.Modify || mCardStatus == CardStatus.Insert)
                    {
                        ControlHelper.Beep();
                    }
                    // if not reread the data or initialize as new
                    else
                    {
                        // Otherwise the client parameter is forwarded. A null key starts an
                        // Insert, and a different key repositions on it. An equal key does
                        // nothing.
                        UIManager.ClientParam = ClientParam;
                        if (pkValue == null)
                        {
                            ExecuteActionAsync("Insert", () => { EstroApplication.Current.UnsetWaitCursor(); });
                        }
                        else if (pkValue != mCurrentPKValue)
                        {
                            RepositionFromDatalist(pkValue, () => { EstroApplication.Current.UnsetWaitCursor(); });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!isThrow)
                    ShowUserMessage(ex, () => { });
                else
                    throw;
            }
        }
        #endregion

        #region Abstract implementation
        protected override void ReadEntityAsync(Action<AbstractBindableEntity> callback)
        {
            mLastPKValueDeleted = null;
            // For Insert and SelectTemplate, insert permission is checked first. Errors are shown,
            // the controls are locked, the card becomes Invalid and callback receives null.
            if (mCardStatus == CardStatus.Insert || mCardStatus == CardStatus.SelectTemplate)
            {
                mServiceClient.CheckAllowActionAsync(
                            null,
                            CardEntityState.Added,
                            false,
                            r =>
                            {
                                if (r.MessageList.HasErrors)
                                {
                                    ShowUserMessageCore(new TextItem("Si sono verificati i seguenti errori:", -1),
                                        r.MessageList.Where(a => a.Type == MessageType.Error));
                                    DispatcherExt.SafeInvoke(Dispatcher, () => SetControlsInBrowseMode(true), mCTS.Token);
                                    mCardStatus = CardStatus.Invalid;
                                    callback(null);
                                }
                                else
                                {
                                    // Only Insert reads a fresh entity. SelectTemplate hands back
                                    // null without reading one.
                                    if (mCardStatus == CardStatus.Insert)
                                    {
                                        mServiceClient.ReadAsync(ent =>
                                                {
                                                    callback(ent);
                                                    UpdateDMSPanel();
                                                    EnsureMemoBadge(ent);
                                                    // The after-action for Insert is queued at
                                                    // Background priority. It therefore runs after the
                                                    // dispatcher has processed higher-priority work,
                                                    // such as binding and rendering of the entity just
                                                    // passed to callback.
                                                    DispatcherExt.SafeBeginInvoke(Dispatcher, () => ExecuteAfterActionOnManagerAsync(CardAction.Insert.ToString(), () => { }), DispatcherPriority.Background, mCTS.Token);
                                                });
                                    }
                                    else
                                    {
                                        callback(null);
                                    }
                                }
                            }
                    );
            }
            else
            {
                // A stored record is read by its current key, with the same flag a browse read
                // uses.
                mServiceClient.ReadAsync(mCurrentPKValue, true, v =>
                {
                    callback(v);
                    UpdateDMSPanel();
                    EnsureMemoBadge(v);
                });
            }
        }
        #endregion

        #region IControlBind Implementation

        /// <summary>
        /// Create the type of Service Client to used
        /// </summary>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            // The base is initialised first. The service client is then created with the menu item
            // name, the window's cancellation token and the card exception handler, and registered
            // with the base. ShowItem and every command depend on it.
            base.Init(menuItemConfig);
            mServiceClient = new ActiveCardServiceClient(menuItemConfig.Name, CancellationToken, activeCardExceptionHandler);
            SetServiceManager(mServiceClient);
        }

        protected override bool IsEditable()
        {
            // Only Insert and Modify count as editable, so SelectTemplate and Invalid do not.
            return mCardStatus == CardStatus.Insert || mCardStatus == CardStatus.Modify;
        }

        private void activeCardExceptionHandler(Exception ex)
        {
            var sex = ex as ServerException;
            // A missing record stops the busy indicator, marks the card Invalid and tells the
            // user.
            if (sex != null && sex.OriginalType == typeof(ItemNotFoundException))
            {
                UnsetBusyIndicator();
                mCardStatus = CardStatus.Invalid;
                ShowUserMessage(new TextItem("L'item richiesto non è più disponibile.", -1), () => { });
                return;
            }

            // errore non gestito
            if (mConfig == null)
            {
                EstroApplication.Current.UnsetWaitCursor();
                UserMessage.Show(ex);
                this.Close();
            }
            else ServiceExceptionHandler(ex);
        }

        internal override List<UserFormatCondition> GetUserFormatConditions()
        {
            // With a configuration loaded, format conditions are read from it. Setting them writes
            // to the configuration and also passes them to the base.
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

        private void EnsureMemoBadge(AbstractBindableEntity entity)
        {
            if (mMemoBadge != null)
            {
                var cardEntity = entity as AbstractActiveCardEntity;
                if (cardEntity != null)
                {
                    // An IdMemoNote of zero or less counts as no memo. For example, 0 shows an
                    // empty badge and 17 shows a filled one.
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                        mMemoBadge.IsEmpty = cardEntity.IdMemoNote <= 0, CancellationToken);
                }
            }
        }

        private void MemoBadge_Click(object sender, RoutedEventArgs e)
        {
            // Reads the memo text for the current entity's IdMemoNote and shows it in the badge
            // popup.
            SetBusyIndicator();
            var cardEntity = (UIManager.Entity as AbstractActiveCardEntity);
            mServiceClient.ReadMemoFieldAsync(cardEntity.IdMemoNote, (memoValue) => 
            {
                UnsetBusyIndicator();
                mMemoBadge.Show(memoValue);
            });
        }

        protected override bool IsWindowPopupOpened()
        {
            // An open memo badge popup counts as an open popup for the window, ahead of the base
            // check.
            if (mMemoBadge != null)
            {
                return mMemoBadge.IsPopupOpened;
            }
            return base.IsWindowPopupOpened();
        }

        #endregion
    }
}
