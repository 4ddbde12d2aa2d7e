/*
 * Defines part of a WPF ListView subclass that acts as a data grid, holding its state fields,
 * read-only dependency properties, construction and first-time setup, context-menu building and
 * items-source change handling. Row and grid menus are built from actions declared in XAML,
 * filtered by IsLicenseOk and turned into ContextItem entries. The Merge methods can then append
 * ContextMenuInfo entries, with a separator between the two groups. The static constructor
 * overrides metadata so that Background, scrollbar visibility, ItemsSource and IsEnabled changes
 * go through this class's callbacks. When ItemsSource changes, OnItemsSourceChanged moves the
 * ListChanged subscription to the new IBindingList, resets the filter bar and sort arrow, disposes
 * rows left over from virtualization, and queues the range-condition check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections;
using System;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Shapes;
using Pellarex.EstroAF.Core;
using ControlDescriptorJSON = Pellarex.EstroAF.ControlDescriptor;
using System.Windows.Automation.Peers;
using System.Windows.Data;
using System.Linq;
using System.Threading;
using System.Windows.Automation.Provider;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Timers;
using System.Security.Claims;
using ICSharpCode.AvalonEdit.Editing;
 
 
namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ListViewBase : ListView , System.Windows.IWeakEventListener, Pellarex.EstroAF.WPF.IListBinding, IDisposable, IControlDesign
    {

        #region proprieta' e attributi
        /// <summary>
        /// Column definitions for the grid; the constructor starts this as an empty list so XAML or
        /// code can add to it.
        /// </summary>
        public List<AbstractDefinition> Columns { get; set; }
        public string FirstEditableColumn { get; set; }
        public List<AbstractMenuAction> RowActions { get; set; }
        public List<AbstractMenuAction> GridActions { get; set; }
        public List<AbstractEvaluateCondition> FormatConditions { get; set; }
        public List<AbstractDefinition> DetailColumns { get; set; }

        /// <summary>
        /// The constructor sets this to true, so sorting is on unless it is turned off later.
        /// </summary>
        public bool CanSort { get; set; }

        private EnumCollection<ContextItem> mContextMenuCollection;

        protected List<RowTotal> ItemsTotal { get; set; }

        /// <summary>
        /// These hold the brushes as they stood when OnInitialized ran, which are the XAML-assigned
        /// values, because the constructor first sets all three brushes to null.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlForeground;

        /// <summary>
        /// Copied from IListBinding.IsReadonly in OnInitialized, and read by CheckBindingProperties
        /// to detect IsReadOnly and a ControlDescriptor binding being set together.
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }


        private DispatcherTimer mCurrentChangedTimer = new DispatcherTimer();

        /// <summary>
        /// Starts at -1, the index ListView itself uses to mean no selection.
        /// </summary>
        protected int mLastSelectedIndex = -1;



        /// <summary>
        /// Attiva/Disattiva l'esportazione verso excel della griglia
        /// </summary>
        public bool EnableExcelExport
        {
            // Returns the stored flag; the default is true.
            get
            {
                return mEnableExcelExport;
            }
            set
            {
                // EnsureExcelExportMenuItem runs only when the value actually changes, so
                // assigning the same value again does nothing.
                if (mEnableExcelExport != value)
                {
                    mEnableExcelExport = value;
                    EnsureExcelExportMenuItem();
                }
            }

        }
        private bool mEnableExcelExport = true;

        /// <summary>
        /// Indica se la caption della griglia e' visualizzata oppure no
        /// </summary>
        public bool IsCaptionAreaVisible
        {
            get
            {
                return mIsCaptionAreaVisible;
            }
            // Like EnableExcelExport, this calls EnsureIsCaptionAreaVisible only on a real change;
            // the default is visible.
            set
            {
                if (mIsCaptionAreaVisible != value)
                {
                    mIsCaptionAreaVisible = value;
                    EnsureIsCaptionAreaVisible();
                }

            }
        }
        private bool mIsCaptionAreaVisible = true;


        private string mDescription = "";

        protected List<string> mActualHiddenColumn = new List<string>();

        #region Conditional Formatting variables
        private bool mEnableConditionFormatting = true;
        private bool mEnabledColumnConfiguration = true;
        private bool mEnabledFilterBar = true;

        #endregion
        #region Condition variables
        private object mSyncObjItemToEvaluate = new object();
        private List<System.Windows.Controls.ListViewItem> mItemToEvaluate = new List<System.Windows.Controls.ListViewItem>();
        /// <summary>
        /// OnItemsSourceChanged takes a snapshot of this list, then disposes and removes those
        /// entries on the dispatcher.
        /// </summary>
        private List<ListItem> mUnloadedFromVirtualization = new List<ListItem>();
        #endregion
        #region DataContex Variables

        private int mSelectedIndexBeforeItemsSourceChanged = -1;

        #endregion

        #region FilterBar VAriables
        private bool mIsFilterOperatorPanelVisibile = true;
        private DispatcherTimer mFilterBoxTimer = new DispatcherTimer();
        #endregion

        private bool mCanFocusFirstRowAfterStatusChanged = true;

        #region Filter Property
        /// <summary>
        /// Filtro
        /// </summary>
        private static readonly DependencyPropertyKey FilterOptionsPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly(
            "FilterOptions", typeof(ListViewFilterOptions), typeof(ListViewBase), new PropertyMetadata(null));

        /// <summary>
        /// Registered read-only with a null default. Each instance gets its own
        /// ListViewFilterOptions from the constructor through the private key, so instances never
        /// share one options object.
        /// </summary>
        public static readonly DependencyProperty FilterOptionsProperty = FilterOptionsPropertyKey.DependencyProperty;

        public ListViewFilterOptions FilterOptions
        {
            // Can only be null if something holding the private key sets it to null, because the
            // constructor always assigns an instance.
            get { return (ListViewFilterOptions)GetValue(FilterOptionsProperty); }
        }
        #endregion
    
        #region IsColumnConfigurationEnabled Property
        /// <summary>
        /// Se uno la gestione delle colonne e' abilitata
        /// </summary>
        private static readonly DependencyPropertyKey IsColumnConfigurationEnabledPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly(
            "IsColumnConfigurationEnabled", typeof(bool), typeof(ListViewBase), new PropertyMetadata(true));

        /// <summary>
        /// Read-only property with a default of true; only code that holds the private key can
        /// change it.
        /// </summary>
        public static readonly DependencyProperty IsColumnConfigurationEnabledProperty = IsColumnConfigurationEnabledPropertyKey.DependencyProperty;

        public bool IsColumnConfigurationEnabled
        {
            get { return (bool)GetValue(IsColumnConfigurationEnabledProperty); }
        }
        private bool mAllowFilterBar = true;

        #endregion

        #region IsConditionFormattingEnabled Property
        /// <summary>
        /// Se uno la gestione della formattazione condizionale e' abilitata
        /// </summary>
        private static readonly DependencyPropertyKey IsConditionFormattingEnabledPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly(
            "IsConditionFormattingEnabled", typeof(bool), typeof(ListViewBase), new PropertyMetadata(true));

        /// <summary>
        /// Read-only property with a default of true, settable only through its private key.
        /// </summary>
        public static readonly DependencyProperty IsConditionFormattingEnabledProperty = IsConditionFormattingEnabledPropertyKey.DependencyProperty;

        public bool IsConditionFormattingEnabled
        {
            get { return (bool)GetValue(IsConditionFormattingEnabledProperty); }
        }
        #endregion

        #region IsExcelExportMenuItemVisibility Property
        private static readonly DependencyPropertyKey IsExcelExportMenuItemVisibilityPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly(
            "IsExcelExportMenuItemVisibility", typeof(Visibility), typeof(ListViewBase), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Read-only Visibility with a default of Visible, settable only through its private key.
        /// </summary>
        public static readonly DependencyProperty IsExcelExportMenuItemVisibilityProperty =
            IsExcelExportMenuItemVisibilityPropertyKey.DependencyProperty;

        public Visibility IsExcelExportMenuItemVisibility
        {
            get { return (Visibility)GetValue(IsExcelExportMenuItemVisibilityProperty); }
        }
        #endregion

        #region IsExcelExportMenuItemEnabled Property
        private static readonly DependencyPropertyKey IsExcelExportMenuItemEnabledPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly(
            "IsExcelExportMenuItemEnabled", typeof(bool), typeof(ListViewBase), new PropertyMetadata(true));

        /// <summary>
        /// Read-only flag with a default of true, settable only through its private key.
        /// </summary>
        public static readonly DependencyProperty IsExcelExportMenuItemEnabledProperty =
            IsExcelExportMenuItemEnabledPropertyKey.DependencyProperty;

        public bool IsExcelExportMenuItemEnabled
        {
            get { return (bool)GetValue(IsExcelExportMenuItemEnabledProperty); }
        }

        #endregion

        internal bool ShowFilterPanel
        {
            get
            {
                // Reports false when FilterOptions is null, rather than throwing.
                return FilterOptions?.ShowFilterOperators ?? false;
            }
        }


        /// <summary>
        /// Partizione richiedente il filtro
        /// </summary>
        protected ToggleButton mPartBtnGridConfiguration;
        /// <summary>
        /// Pulsante per avviare l'esportazione su excel
        /// </summary>
        protected ToggleButton mPartExportExcel;

        /// <summary>
        /// Timer utilizzato per l'applicazione delle formattazioni condizionali
        /// </summary>
        private System.Timers.Timer mConditionTimer;
        #endregion
        /// <summary>
        /// Applica solo per le colonne valorizzate come modificabili
        /// </summary>
        private bool mIsReadonly;

        private bool mOverrideIsReadOnly;

        /// <summary>
        /// Changes to this property go to OnControlDescriptorPropertyChanged.
        /// CheckBindingProperties checks whether a binding is set on it.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty =
            DependencyProperty.Register
            (
                "ControlDescriptor",
                typeof(ControlDescriptor),
                typeof(ListViewBase),
                new FrameworkPropertyMetadata(null, OnControlDescriptorPropertyChanged)
            );

        private bool mIsLocked;
        private string mAutoProperty;

        #region AbstractDetailedControl

        protected System.Timers.Timer mActionTimer;

        private bool mIsDataBindingInitialized;
        private ElapsedEventHandler mActionTimer_Elapsed;

        private System.Timers.Timer mHiddenColumnsChangedTimer;
        private AbstractDefinition mDefinitionUnderContextMenu;
        protected List<IWeakEventListener> mListener;
        private bool mIsBrowsing;
        private IPagerSource mPagerSource;
        private bool mIsDetailPanelOpen;

        #region DetailButtonWidth

        private static readonly DependencyPropertyKey DetailButtonWidthPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly(
           "DetailButtonWidth", typeof(double), typeof(ListViewBase), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Read-only double with a default of 0.0, settable only through its private key.
        /// </summary>
        public static readonly DependencyProperty DetailButtonWidthProperty = DetailButtonWidthPropertyKey.DependencyProperty;

        #endregion
        #endregion

        #region Private Attributes

        /// <summary>
        /// Bottone di configurazione della griglia
        /// </summary>
        private ToggleButton mBtnGridAction;
        private ToggleButton mBtnShowDetail;
        private ToggleButton mBtnDesignerOk;
        private System.Windows.Controls.ContextMenu mContextMenuDesignerOptions;
        private System.Windows.Controls.MenuItem mCtxDesignerOtherUserOk;
        private System.Windows.Controls.MenuItem mCtxDesignerOpenDetailInModalWindow;
        private System.Windows.Controls.MenuItem mCtxDesignerDelete;
        private ToggleButton mBtnDesignerCancel;
        private ToggleButton mBtnDesignerOptions;
        private Shape mRectDesignerSeparator;
        private Shape mRectDesignerSeparator2;
        private ToggleButton mDesignerCustomizationOwner;
        private ToggleButton mBtnDesignerSqlAvandanced;
        private Popup mPopupDesignerUserWithCustomization;
        private Popup mPopupDesignerSaveForUser;
        private ESButton mPopupDesignerSaveForUserBtnOk;
        private GridDesignerParameters mDesignerInfo;
        #endregion

        protected Grid mPartPanel;

        protected ListViewPager mListViewPager;

        private BusyIndicator mBusyIndicator;

        /// <summary>
        /// Scroll viewer che include la sezione di dettaglio
        /// </summary>
        private ScrollViewer mDetailPanelScrollViewer;
        protected StackPanel mDetailPanel;
        protected Border mDetailPanelBounds;
        protected Rectangle mRowPanelBorders;
        protected ScrollViewer mMainScrollViewer;
        protected ScrollViewer mTotalScrollViewer;

        protected ListView mViewTotal;
        private bool mIsLoadingPage;
        protected List<MessageItem> mErrors;
        private Visibility mPagerVisibility;
        protected TextBlock mCaptionElement;
        private string mLicenseGroup;

        #region Properties

        protected bool mIsApplingSortOnPagerSource;
        private ListViewSortCriteria mSortCriteria;
        private IEnumerable mSourceBeforeShowFilters;

        internal bool mIsChangingPage;
        protected ContainerSettings mContainerSettings { get; set; }
        /// <summary>
        /// Read-only internal view of the protected mContainerSettings.
        /// </summary>
        internal ContainerSettings ContainerSettings
        {
            get { return mContainerSettings; }
        }

        #endregion
        #region Bindable Dependency Properties

        internal CancellationToken CancellationToken
        {
            // Falls back to CancellationToken.None when there are no container settings. In that
            // case the dispatcher work queued in OnItemsSourceChanged cannot be cancelled.
            get { return mContainerSettings?.CancellationToken ?? CancellationToken.None; }
        }

        #endregion
        protected Shape mPartOuterBorder;

        #region AbstractDetailedControl
        private bool mAllowDetail;
        private string mDetailItemName;
        private object mContextOfItemWithDetailOpened;
        #endregion
        protected System.Collections.Generic.List<string> mScriptHiddenColumns = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<ScriptAction> mScriptGridActions = new List<ScriptAction>();
        private System.Collections.Generic.List<ScriptAction> mScriptRowActions = new List<ScriptAction>();
        #region Filter Variables

        protected bool mFilterBoxHandlerInitialized;
        private bool mGoToFirstRowAfterLoading;


        private System.Collections.Generic.IEnumerable<FilterBarValue> mFilters;


        /// <summary>
        /// Permette di aggiungere delle condizioni di filtro a quelli inseriti dall'utente
        /// </summary>
        private DataParameters mFilterParameters;

        /// <summary>
        /// Indica se il filtro e' in esecuzione
        /// </summary>
        protected bool mExecutingFilterOnPagerSource;

        /// <summary>
        /// Contiene i parametri di filtro da aggiungere al clausola where della query
        /// </summary>
        private DataParameters mExternalFilters;
        #endregion

        #region AbstractColumnConfigurator

        private System.Timers.Timer mBindingCellStoryboardTimer;
        private List<BindingCellAnimation> mBindingCellStoryboardToExecute = new List<BindingCellAnimation>();
        private object mSyncBindingCellStoryboardToRun = new object();
        private Action mDetailColumnConfiguratorEndOperationCallback;
        private UserControl mDetailUCForDesigner;
        #endregion

        #region RangeCondition

        private List<AbstractEvaluateCondition> mOverrideFormatConditions;
        private System.Timers.Timer mCalcRangeConditionMinMaxTimer;
        private List<RangeCondition> mRangeConditionsToCheck;
        private Action<List<AbstractEvaluateCondition>> mRangeConditionsToCheckCallback;
        private UserControl mDetailUCForFormatConditionEditor;
        #endregion
        #region AdvanceCopyAndPaste
        /// <summary>
        /// Unlike the read-only properties above, this is a normal writable dependency property,
        /// with a default of false.
        /// </summary>
        public static readonly DependencyProperty EnableAdvancedCopyAndPasteProperty = DependencyProperty.Register
            (
                "EnableAdvancedCopyAndPaste",
                typeof(bool),
                typeof(Pellarex.EstroAF.WPF.Core.ListViewBase),
                new FrameworkPropertyMetadata
                (
                    false
                )
            );

        private object mAdvCopyAndPasteLastSelectedItem;
        private List<object> mAdvancedCopyAndPasteItems = new List<object>();
        #endregion

        private ColumnDefinitions mColumnDefinitions;

        protected ColumnDefinitions mOverrideColumnDefinitions;

        /// <summary>
        /// Checked by OnItemsSourceChanged and ListViewBase_BindingListChanged so they skip their
        /// work once the control is disposed.
        /// </summary>
        protected bool mDisposed;

        /// <summary>
        /// While true, OnItemsSourceChanged does not reset the sort arrow.
        /// </summary>
        private bool mIsSelectingAll;


        #region Constructors
        /// <summary>
        /// Creates every collection so that XAML content and later code can add to them without
        /// null checks. Also gives each instance its own FilterOptions object.
        /// </summary>
        public ListViewBase()
        {
            mErrors = new List<MessageItem>();
            Columns = new List<Pellarex.EstroAF.Core.AbstractDefinition>();
            RowActions = new List<AbstractMenuAction>();
            GridActions = new List<AbstractMenuAction>();
            FormatConditions = new List<AbstractEvaluateCondition>();
            DetailColumns = new List<AbstractDefinition>();
            HiddenColumns = new Items.ItemList<string>();
            // Until IsInitialized is true, the Background coerce callback from the static
            // constructor replaces any assigned value with the property's default metadata value.
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
            mFilters = new List<FilterBarValue>();

            CanSort = true;

            // No property is ordered at start, so the grid begins unsorted.
            mSortCriteria = new ListViewSortCriteria { OrderedByProperty = null };
            // FilterOptions is read-only, so it can only be set through the private key.
            this.SetValue(FilterOptionsPropertyKey, new ListViewFilterOptions());
        }
        #endregion

        #region Data Management

        /// <summary>
        /// Builds the row context menu from the license-approved RowActions. When RowActions is
        /// empty, ContextMenuCollection is left as it is.
        /// </summary>
        protected void ReadContextMenuFromXAML()
        {
            if (RowActions.Count > 0)
            {
                EnumCollection<ContextItem> items = ReadContextItemCollection(RowActions.Where(a => a.IsLicenseOk()));
                this.ContextMenuCollection = items;
            }
        }

        /// <summary>
        /// Appends the license-approved GridActions to the grid-action button's existing menu and
        /// puts back the menu instance the helper returns. This reads mBtnGridAction without a null
        /// check, so the button must already be assigned whenever GridActions is not empty.
        /// </summary>
        protected void ReadGridActionFromXAML()
        {
            if (GridActions.Count > 0)
            {
                EnumCollection<ContextItem> items = this.ReadContextItemCollection(GridActions.Where(a => a.IsLicenseOk()));

                ContextMenu ctx = ContextMenuHelper.AppenContextMenuItems(this.mBtnGridAction.ContextMenu as ContextMenu, items, this.GetBehaviour(), this.GridActionCommandExecuted, this.GridActionCommandCanExecute);
                this.mBtnGridAction.ContextMenu = ctx;
            }
        }

        /// <summary>
        /// Aggiunge alla lista statica delle azioni di griglia delle azioni provenienti dal protocollo Entita:
        /// </summary>
        /// <param name="contextMenuInfos"></param>
        public void MergeGridActions(List<ContextMenuInfo> contextMenuInfos)
        {
            // An empty list only removes a trailing Separator. For example, items [A, B,
            // Separator] become [A, B], which undoes the separator an earlier merge added before
            // the dynamic entries. The button state is then refreshed.
            if (contextMenuInfos.Count == 0)
            {
                if (this.mBtnGridAction != null && this.mBtnGridAction.ContextMenu != null && this.mBtnGridAction.ContextMenu.Items.Count > 0)
                {
                    var separator = this.mBtnGridAction.ContextMenu.Items[this.mBtnGridAction.ContextMenu.Items.Count - 1] as Separator;
                    if (separator != null)
                    {
                        this.mBtnGridAction.ContextMenu.Items.Remove(separator);
                    }
                }
                EnsureGridActionButton();
                return;
            }

            // Past this point mBtnGridAction is read without a null check, so a non-empty merge
            // needs the button to exist already.
            if (this.mBtnGridAction.ContextMenu != null)
            {
                // The Closed handler is detached before the rebuild and attached again afterwards,
                // so it is hooked exactly once however many merges occur. It also ends up on
                // whichever menu instance AppenContextMenuItems returns and the button is given.
                this.mBtnGridAction.ContextMenu.Closed -= new RoutedEventHandler(mGriActionButtonContextMenu_ContextMenuClosed);
            }

            // The menu is rebuilt from scratch each time: first the license-approved static
            // GridActions, then the dynamic entries. Earlier dynamic entries are therefore
            // replaced, not added to.
            EnumCollection<ContextItem> items = new EnumCollection<ContextItem>();
            if (GridActions.Count > 0)
            {
                foreach (var itemMenu in ReadContextItemCollection(GridActions.Where(a => a.IsLicenseOk())))
                {
                    items.Add(itemMenu);
                }
            }

            CreateContextMenu(contextMenuInfos, items);
            // Clears the current items before appending, so running several merges in a row never
            // leaves duplicate entries.
            this.mBtnGridAction.ContextMenu.Items.Clear();

            ContextMenu ctx = ContextMenuHelper.AppenContextMenuItems(this.mBtnGridAction.ContextMenu as ContextMenu, items, this.GetBehaviour(), this.GridActionCommandExecuted, this.GridActionCommandCanExecute);
            this.mBtnGridAction.ContextMenu = ctx;
            this.mBtnGridAction.ContextMenu.Closed += new RoutedEventHandler(mGriActionButtonContextMenu_ContextMenuClosed);

            EnsureGridActionButton();
        }

        /// <summary>
        /// Aggiunge nla context menu delle azioni di riga le azioni provenienti dal portocollo Entita:
        /// </summary>
        /// <param name="contextMenuInfos"></param>
        public void MergeRowActions(List<ContextMenuInfo> contextMenuInfos)
        {
            // Unlike MergeGridActions, an empty list leaves the existing row menu completely
            // untouched.
            if (contextMenuInfos.Count == 0)
                return;

            EnumCollection<ContextItem> items = new EnumCollection<ContextItem>();
            if (RowActions.Count > 0)
            {
                foreach (var itemMenu in ReadContextItemCollection(RowActions.Where(a => a.IsLicenseOk())))
                {
                    items.Add(itemMenu);
                }
            }

            CreateContextMenu(contextMenuInfos, items);
            // Replaces the whole row menu collection with the static actions plus the dynamic
            // ones.
            ContextMenuCollection = items;
        }

        /// <summary>
        /// Adds a separator only when there are existing items and the last one is not already a
        /// separator. For example, [A, B] plus [X] gives [A, B, Separator, X]; [A, Separator] plus
        /// [X] gives [A, Separator, X]; and an empty list plus [X] gives [X].
        /// </summary>
        private static void CreateContextMenu(List<ContextMenuInfo> contextMenuInfos, EnumCollection<ContextItem> items)
        {
            if (contextMenuInfos.Count > 0)
            {
                bool addSeparator = false;
                if (items.LastOrDefault() is ContextItem lastItem)
                {
                    if (lastItem.ItemType != MenuItemType.Separator)
                        addSeparator = true;
                }
            
                if (addSeparator)
                {
                    ContextItem separator = new ContextItem { ItemType = MenuItemType.Separator };
                    items.Add(separator);
                }

                foreach (var itemMenu in contextMenuInfos)
                {
                    ContextItem contextMenu = CreateSingleContextMenu(itemMenu);
                    items.Add(contextMenu);
                }
            }
        }

        /// <summary>
        /// Item entries take their Id from Action. SubItem entries get no Id and hold the converted
        /// Childs instead. A MenuType that matches no case returns a ContextItem with default
        /// values.
        /// </summary>
        private static ContextItem CreateSingleContextMenu(ContextMenuInfo menu)
        {
            ContextItem contextMenuItem = new ContextItem();

            switch (menu.MenuType)
            {
                case ContextMenuInfoType.Item:
                    contextMenuItem.ItemType = MenuItemType.Item;
                    contextMenuItem.Id = menu.Action;
                    contextMenuItem.Text = menu.Description;

                    break;

                case ContextMenuInfoType.SubItem:
                    contextMenuItem.ItemType = MenuItemType.SubItem;
                    contextMenuItem.Text = menu.Description;

                    // Recursive, so submenus can be nested to any depth that the Childs tree has.
                    foreach (ContextMenuInfo item in menu.Childs)
                    {
                        contextMenuItem.SubItems.Add(CreateSingleContextMenu(item));
                    }

                    break;

                case ContextMenuInfoType.Separator:
                    contextMenuItem.ItemType = MenuItemType.Separator;
                    contextMenuItem.Text = menu.Description;//no verra' visualizzato ma lo mettiamo per completezza
                    break;
            }
            return contextMenuItem;
        }

        /// <summary>
        /// Converte dalla definizione di AbstractMenuAction da XMAL a ContextItem per la context menu sotto il bottone di riga e colonna
        /// </summary>
        /// <param name="menuActions"></param>
        /// <returns></returns>
        private EnumCollection<ContextItem> ReadContextItemCollection(IEnumerable<AbstractMenuAction> menuActions)
        {
            // Top-level entries are typed as Item or Separator, while their children are typed as
            // SubItem or Separator. Only children are filtered by IsLicenseOk here; the caller
            // filters the top level.
            EnumCollection<ContextItem> collection = new EnumCollection<ContextItem>();

            foreach (AbstractMenuAction action in menuActions)
            {
                // item is null when the action is not a MenuAction. Every action that is not a
                // separator must therefore be a MenuAction, because its Name, Title and
                // ImageQualifiedName are read from item.
                MenuAction item = action as MenuAction;
                ContextItem coll = null;

                if (action.IsSeparator)
                {
                    coll = new ContextItem() { ItemType = MenuItemType.Separator };
                }
                else
                {
                    coll = new ContextItem()
                    {
                        Id = item.Name,
                        Text = item.Title,
                        Icon = Pellarex.EstroAF.Builder.BuilderUtil.GetUri(item.ImageQualifiedName),
                        ItemType = MenuItemType.Item
                    };
                }

                // Submenus come only from MenuAction. Each license-approved child is added to the
                // entry built just above, whether that entry is a separator or an item.
                if (item != null && item.SubMenuActions.Count > 0)
                {
                    foreach (AbstractSubMenuAction subItem in item.SubMenuActions.Where(a => a.IsLicenseOk()))
                    {
                        SubMenuAction subMenuAction = subItem as SubMenuAction;
                        if (subItem.IsSeparator)
                        {
                            coll.SubItems.Add(new ContextItem() { ItemType = MenuItemType.Separator });
                        }
                        else
                        {
                            coll.SubItems.Add(new ContextItem()
                            {
                                Id = subMenuAction.Name,
                                Text = subMenuAction.Title,
                                Icon = Pellarex.EstroAF.Builder.BuilderUtil.GetUri(subMenuAction.ImageQualifiedName),
                                ItemType = MenuItemType.SubItem
                            });
                        }
                    }
                }

                collection.Add(coll);
            }
            return collection;
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Returns this typed as IListBinding, so members of that interface, such as IsReadonly in
        /// OnInitialized, can be reached through it.
        /// </summary>
        protected IListBinding iThis
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// The brushes are captured before base.OnInitialized. After that come the read-only
        /// snapshot, the license check (skipped in design mode or when LicenseGroup is empty), the
        /// binding check (unless IgnoreDebugAlert is set) and finally InitResources.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            this.mXamlBackground = this.Background;
            this.mXamlForeground = this.Foreground;
            this.mXamlBorderBrush = this.BorderBrush;
            base.OnInitialized(e);

            XAMLIsReadOnly = iThis.IsReadonly;
            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
            {
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
            }

            if (!Pellarex.EstroAF.Core.DebugSettings.IgnoreDebugAlert)
            {
                CheckBindingProperties();
            }

            InitResources();


        }

        /// <summary>
        /// Only does anything when ControlDescriptor is set through a binding. It then records an
        /// error if IsReadOnly was also set in XAML, and calls the derived-class hook in both
        /// cases.
        /// </summary>
        private void CheckBindingProperties()
        {

            if (BindingOperations.GetBinding(this, ListViewBase.ControlDescriptorProperty) != null)
            {
                if (XAMLIsReadOnly)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Error, this.Description));
                }
                OnCheckBindingProperties();
            }
        }

        /// <summary>
        /// Hook for subclasses, called only when ControlDescriptor is bound and debug alerts are
        /// not ignored.
        /// </summary>
        protected virtual void OnCheckBindingProperties()
        {

        }

        #endregion

        /// <summary>
        /// Returns NaN until mMainScrollViewer is assigned, so callers must handle a width that is
        /// not a number.
        /// </summary>
        internal double GetVisibileWidth()
        {
            if (this.mMainScrollViewer != null)
            {
                return this.mMainScrollViewer.ViewportWidth;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// The IsEnabled metadata is overridden only for this type, so d is a ListViewBase or a
        /// subclass of it, and the visual state is refreshed on every enabled change.
        /// </summary>
        private static void ListViewBase_IsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ListViewBase).EnsureVisualState();
        }

        /// <summary>
        /// Runs once per type and redirects the inherited properties to this class's callbacks. It
        /// also sets Background's default to Transparent.
        /// </summary>
        static ListViewBase()
        {

            Type type = typeof(ListViewBase);
            // The coerce callback returns the assigned brush only once the control is initialized;
            // before that it returns the base property's default value.
            System.Windows.Controls.Control.BackgroundProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(Brushes.Transparent, null, (d, v) =>
            {
                return (d as ListViewBase).IsInitialized ? v : Control.BackgroundProperty.DefaultMetadata.DefaultValue;
            }));

            // Adds a change callback while keeping the base default visibility for each scrollbar.
            System.Windows.Controls.ScrollViewer.HorizontalScrollBarVisibilityProperty.OverrideMetadata(
               type, new FrameworkPropertyMetadata(ScrollViewer.HorizontalScrollBarVisibilityProperty.DefaultMetadata.DefaultValue,
                    new PropertyChangedCallback(HorizontalScrollbarVisibilityChanged))
            );

            System.Windows.Controls.ScrollViewer.VerticalScrollBarVisibilityProperty.OverrideMetadata(
              type, new FrameworkPropertyMetadata(ScrollViewer.VerticalScrollBarVisibilityProperty.DefaultMetadata.DefaultValue,
                   new PropertyChangedCallback(VerticalScrollbarVisibilityChanged))
            );

            // Adds a coerce callback for ItemsSource that leaves the default null in place.
            System.Windows.Controls.ItemsControl.ItemsSourceProperty.OverrideMetadata(
                type,
                new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(OnItemsSourceCoerce))
            );

            UIElement.IsEnabledProperty.OverrideMetadata(
                type,
                new FrameworkPropertyMetadata(UIElement.IsEnabledProperty.DefaultMetadata.DefaultValue, ListViewBase_IsEnabledPropertyChanged));
        }


        /// <summary>
        /// Returns the value unchanged, so coercion never changes what ItemsSource receives.
        /// </summary>
        private static object OnItemsSourceCoerce(DependencyObject d, object value)
        {
            return value;
        }

        /// <summary>
        /// Metodo invocato quando viene cambiato il datasource
        /// Deve reimpostare i filtri
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // The base change runs first, so the new source is already in place when the rest of
            // this method works.
            base.OnItemsSourceChanged(oldValue, newValue);

            // The handler is removed from the old binding list before it is added to the new one.
            // This keeps a single subscription and stops a discarded list from changing the
            // selection.
            var bindingList = GetBindingList(oldValue);
            if (bindingList != null)
            {
                bindingList.ListChanged -= ListViewBase_BindingListChanged;
            }

            bindingList = GetBindingList(newValue);
            if (bindingList != null)
            {
                bindingList.ListChanged += ListViewBase_BindingListChanged;
            }

            // The filter bar is reset and reloaded from the current columns and pager-source
            // filters only if all of these hold: the control is not disposed, filters exist, the
            // change was not caused by a pager-source filter run, and the view is a GridView. A
            // filter run therefore keeps the values the user typed.
            if (!mDisposed && mFilters != null && !mExecutingFilterOnPagerSource && View is System.Windows.Controls.GridView)
            {
                ClearFilterBarValues();
                InitFilterBarValueOnCurrentColumns();
                InitFitlerBarValueFromPagerSourceFilters();
            }

            // The sort arrow stays as it is during a page change or a select-all, so paging keeps
            // the visible sort indicator.
            if (!this.mIsChangingPage && !mIsSelectingAll && View is System.Windows.Controls.GridView gridView)
            {
                if (gridView.Columns.Count > 0)
                {
                    ResetSortArrowIfVisible(null);
                }
            }

            if (mUnloadedFromVirtualization.Count > 0)
            {
                // The snapshot fixes which entries get disposed, and only those are removed later.
                // Entries added before the queued callback runs are kept for a later pass.
                List<ListItem> currentList = mUnloadedFromVirtualization.ToList();
                DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
                {
                    currentList.ForEach(a => a.Dispose());
                    currentList.ForEach(a =>
                    {
                        if (mUnloadedFromVirtualization.Contains(a))
                            mUnloadedFromVirtualization.Remove(a);
                    });
                    currentList.Clear();
                }, CancellationToken
                );

            }
            // Clears the column remembered for the context menu, because it may not belong to the
            // new data.
            mDefinitionUnderContextMenu = null;
            //Avvia il calcolo delle formattazioni condizionali di tipo range sull'intero datasource

            DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
            {
                // Queued on the dispatcher so it runs after the current change finishes. Pending
                // work is dropped if the container's token is cancelled.
                CheckRangeConditionOnUserFormatConditions();
            }, CancellationToken
                );
        }

        /// <summary>
        /// Reset clears the selection. ItemAdded selects the new item only when nothing is
        /// selected; for example, adding at NewIndex 3 to a list with no selection selects
        /// blist[3]. All other change types are ignored.
        /// </summary>
        private void ListViewBase_BindingListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (mDisposed)
                return;

            // The cast holds because this handler is only ever attached to lists returned by
            // GetBindingList.
            IBindingList blist = (IBindingList)sender;

            switch (e.ListChangedType)
            {
                case System.ComponentModel.ListChangedType.Reset:
                    this.SelectedItem = null;
                    break;

                case System.ComponentModel.ListChangedType.ItemAdded:
                    {
                        if (this.SelectedItem == null)
                        {
                            this.SelectedItem = blist[e.NewIndex];
                        }
                    }
                    break;
            }
        }
    }

}
