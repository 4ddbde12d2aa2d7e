/*
 * Shows a paged data list: it loads a DataListConfig, lets the user pick one of its views, pages
 * rows from the server into PART_GrdList through a DataListPagerSource, and raises events when a
 * row is opened or an item is inserted. Setup runs in order: Init builds the service client,
 * OnSettingsLoad restores the view, OnApplyTemplate adds ribbon buttons, creates the pager source
 * and fills panelList, ContentRendered requests page 1, and OnFirstPageLoaded builds columns,
 * formatting and user grid definitions. Ribbon commands reach CommandExecuted and
 * CanCommandExecute by action name, while OnUICommandExecute answers keyed requests from hosted
 * controls, some of them blocking on a wait handle. Record navigation and repositioning share
 * mNextItemToSelect and mRepositionEndCallback with a container-generator handler that selects the
 * row once containers exist. mConfig, mPagerSource and mDisposed are read by most methods, and
 * async callbacks check mDisposed so nothing runs on a disposed window.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Xml;
using Ribbon = Pellarex.EstroAF.WPF.Core.Ribbon;
using RibbonApplicationMenu = Pellarex.EstroAF.WPF.Core.RibbonApplicationMenu;
namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Window per gestione elenchi
    /// </summary>
    public partial class WindowDataList : WindowBase
    {
        /// <summary>
        /// Signature of OnSelectItem, which SelectRow raises with the DataRow behind the grid's
        /// selected row.
        /// </summary>
        public delegate void SelectRowEventHandler(object source, SelectedRowEventArgs e);
        /// <summary>
        /// Signature of OnInsertItem, raised with empty EventArgs by the Insert command.
        /// </summary>
        public delegate void InsertRowEventHandler(object source, EventArgs e);
        /// <summary>
        /// Signature of OnInsertItemFromTemplate, raised by the SelectTemplate command with the
        /// template name stored by SelectTemplateDelegate.
        /// </summary>
        public delegate void InsertRowFromTemplateEventHandler(object source, InsertItemFromTemplateEventArgs e);

        /// <summary>
        /// Created in Init from the menu item name. Config reads, templates, grid customizations,
        /// document navigation, autocomplete and column removal all go through it. The pager source
        /// created in OnApplyTemplate is built on it, so Init must run before the template is
        /// applied.
        /// </summary>
        private DataListServiceClient mServiceClient;

        /// <summary>
        /// Key into mConfig.Views for the view on screen. It is set by SetCurrentList and by Init
        /// when still empty, and OnSettingsSave writes it to the user settings so the next open
        /// restores it.
        /// </summary>
        public string CurrentListName { get; set; }

        /// <summary>
        /// When true, OnFirstPageLoaded queues CheckBinding on a worker thread. CheckBinding clears
        /// it after a real comparison, and a view change or a refresh sets it again so the new
        /// columns are checked once.
        /// </summary>
        private bool mCheckBinding = true;
        /// <summary>
        /// Separates the first ContentRendered, which requests page 1, from later ones, which only
        /// resync panelList with CurrentList.
        /// </summary>
        private bool mFirstTime = true;

        /// <summary>
        /// Template name handed over by SelectTemplateDelegate and read back by
        /// GetSelectedTemplateName while the SelectTemplate command runs.
        /// </summary>
        protected string mSelectTemplateName = string.Empty;

        /// <summary>
        /// Pages rows for the current view. It is created in OnApplyTemplate, attached to
        /// PART_GrdList in ContentRendered, and disposed and nulled in Dispose; RefreshList and
        /// RefreshAsync do nothing while it is null.
        /// </summary>
        private DataListPagerSource mPagerSource;

        /// <summary>
        /// Row to select after a refresh. RefreshAndRepositionAsync and RefreshAndShowOther set it,
        /// and PART_GrdListItemContainerGeneratorStatusChanged selects it and clears it once the
        /// containers exist.
        /// </summary>
        private DataRowView mNextItemToSelect;
        /// <summary>
        /// Callback posted to the dispatcher after the repositioned row has been selected; it is
        /// cleared together with mNextItemToSelect.
        /// </summary>
        private Action mRepositionEndCallback;
        /// <summary>
        /// Data list configuration: views, templates, grid definitions and format conditions. It is
        /// null until ShowItem's ReadConfigAsync returns, and DatalistGetCustomization and
        /// OpenDataListViewConfigurator replace it wholesale.
        /// </summary>
        private DataListConfig mConfig;
        public DataListConfig Config
        {
            get { return mConfig; }
        }
        /// <summary>
        /// Last outcome of the column selector, the advanced SQL editor or a column removal.
        /// SaveGridCustomDefinition reads its SQL, mode, table and key; it is reset when the view
        /// changes or a designer session starts.
        /// </summary>
        private DataListViewCustomizationResult mLastDataListViewCustomizationResult;

        /// <summary>
        /// Raised by SelectRow without a null check, so a handler must be attached before a row can
        /// be opened.
        /// </summary>
        public event SelectRowEventHandler OnSelectItem;
        public event InsertRowEventHandler OnInsertItem;
        public event InsertRowFromTemplateEventHandler OnInsertItemFromTemplate;

        /// <summary>
        /// Popup found by name in the control template; OnApplyTemplate points its
        /// SelectTemplateDelegate at this window's SelectTemplateDelegate.
        /// </summary>
        private TemplatePopup mTemplatePopup;

        /// <summary>
        /// Set in OnClosed. ShowItem and its config callback check it, so a closed window is not
        /// shown again by a late call.
        /// </summary>
        private bool mClosedExcuted;

        /// <summary>
        /// Costruttore
        /// </summary>
        public WindowDataList()
        {
            // Setting DefaultStyleKey before InitializeComponent makes the window take the style
            // keyed on its own type. That style supplies the template parts OnApplyTemplate looks
            // up by name.
            this.DefaultStyleKey = typeof(WindowDataList);
            InitializeComponent();
            CurrentListName = string.Empty;
            // Placement, size limits and handlers are skipped in design mode, so the designer
            // neither resizes the window nor starts a data load.
            if (!WpfUtility.IsDesignMode(this))
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // Both minimum sizes are 80% of the work area; a 1920×1040 work area gives a
                // minimum of 1536×832.
                this.MinWidth = SystemParameters.WorkArea.Width * 0.8;
                this.MinHeight = (SystemParameters.WorkArea.Height) * 0.8;

                // ContentRendered starts the first page load and is detached again in OnClosed.
                // The key handler is detached in Dispose.
                this.ContentRendered += WindowDataList_ContentRendered;
                this.PreviewKeyDown += WindowDataList_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Refreshes icons
        /// </summary>
        protected override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // Ribbon images depend on the theme, so they are reloaded after the base has switched
            // themes.
            RibbonHelper.RefreshIcons(mMainRibbon);
        }

        protected override void OnInitResources()
        {
            // Adds nothing to the base resource setup.
            base.OnInitResources();
        }

        /// <summary>
        /// Restituisce il nome della vista che si trova al momento 
        /// selezionata tra quelle a disposizione
        /// </summary>
        public DataListView CurrentList
        {
            // Null while mConfig is null. Otherwise the result of the Views lookup by
            // CurrentListName is returned as it is.
            get { return mConfig?.Views[this.CurrentListName]; }
        }

        private void WindowDataList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The modifiers are read from the keyboard state, not from the event. Only
            // Ctrl+Alt+Enter is handled; other keys pass through.
            bool isCtrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            bool isAltPressed = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;
            if (isCtrlPressed && isAltPressed && e.Key == Key.Return)
            {
                // The key is marked handled so Enter does not reach the grid. The list name of the
                // view selected in panelList is copied to the clipboard and shown in a message
                // box.
                e.Handled = true;
                DataListView view = this.panelList.SelectedItem as DataListView;
                Clipboard.SetText(view.ListName);
                MessageBox.Show($"ListName: {view.ListName}\r\n\r\nIl nome dell'item è stato copiato nella clipboard", "Proprietà");
                return;
            }
        }

        /// <summary>
        /// Configura la finestra per la gestione dell'item
        /// </summary>
        /// <param name="menuItemConfig"></param>
        public override void Init(MenuItemConfig menuItemConfig)
        {
            // base.Init runs first because the service client below uses the window's cancellation
            // token and exception handler.
            base.Init(menuItemConfig);
            mServiceClient = new DataListServiceClient(menuItemConfig.Name,
                                                        this.CancellationToken,
                                                        this.ServiceExceptionHandler);
        }

        public void SetCurrentList(string listName)
        {
            // An unknown name, including the empty string OnSettingsLoad passes, falls back to the
            // first view. With an empty Views collection First throws.
            if (mConfig.Views.FirstOrDefault(a => a.ListName == listName) == null)
            {
                this.CurrentListName = mConfig.Views.First().ListName;
            }
            else
            {
                this.CurrentListName = listName;
            }
        }

        /// <summary>
        /// Restituisce vero se il datalist ha come valore di ItemType = DataListCustomizable
        /// </summary>
        public bool IsActiveCard
        {
            // True only for menu items of type DataListCustomizable.
            get { return this.mMenuItemConfig.Type == ItemType.DataListCustomizable; }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Recorded before the base close, so ShowItem and its pending config callback stop
            // acting on this window.
            mClosedExcuted = true;
            ContentRendered -= WindowDataList_ContentRendered;
            base.OnClosed(e);
        }

        /// <summary>
        /// Determina se è possibile visualizzare il record precedente rispetto 
        /// a quello correntemente in visualizzazione.
        /// </summary>
        /// <returns>True indica è possibile passare la record precedente</returns>
        public bool CanGetPrevious()
        {
            // Used to enable backward navigation. It is false while no pager source or grid
            // exists.
            if (this.mPagerSource == null || this.PART_GrdList == null)
            {
                return false;
            }

            // Only the first row of the first page has no predecessor. Page 2 at index 0 returns
            // true, because GetPreviousItemAsync can load page 1.
            if (mPagerSource.PagedData.Page == 1 && this.PART_GrdList.SelectedIndex == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determina se è possibile visualizzare la record successivo rispetto 
        /// a quello correntemente in visualizzazione.
        /// </summary>
        /// <returns>True indica è possibile passare la record successivo</returns>
        public bool CanGetNext()
        {
            // Three end cases return false, each requiring the selected row to be the grid's last
            // item: the last page; two pages whose record count equals the grid's item count; or a
            // page other than the last where Records minus (Items.Count − 1) × Page is zero.
            if (this.mPagerSource == null || this.PART_GrdList == null)
            {
                return false;
            }

            // Caso 1: ultima pagina e posizione == count
            if (mPagerSource.PagedData.Page == mPagerSource.PagedData.Pages && this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
            {
                return false;
            }

            // Caso 2: pagina 1 di 2 e records == count e posizione == count
            if (mPagerSource.PagedData.Pages == 2 &&
                mPagerSource.PagedData.Records == this.PART_GrdList.Items.Count &&
                this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
            {
                return false;
            }

            // Caso 3: non ultima pagina e records - (count -1) * pagina == 0 e posizione == count
            if (mPagerSource.PagedData.Page != mPagerSource.PagedData.Pages &&
                    mPagerSource.PagedData.Records - (this.PART_GrdList.Items.Count - 1) * mPagerSource.PagedData.Page == 0 &&
                    this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
            {
                return false;
            }
            // Any other position allows moving forward, if necessary by loading the next page.
            return true;
        }

        /// <summary>
        /// Returns through the callback the row a caller should show first, such as after a delete;
        /// lastPkValueDeleted is the key of the removed row so it is not handed back. Returns
        /// without calling the callback when no page is loaded, no view matches or the window is
        /// disposed.
        /// </summary>
        public void GetFirstItemAsync(object lastPkValueDeleted, Action<DataRow> callback)
        {
            if (mPagerSource == null || mPagerSource.PagedData == null || this.CurrentList == null || mDisposed)
            {
                return;
            }

            try
            {
                // On page 1 with a selection, row 0 is selected. It is returned unless its key
                // equals the deleted one. In that case row 1 is returned, or null if row 1 also
                // matches or does not exist. Keys are compared as strings, so 5 and "5" count as
                // equal.
                if (mPagerSource.PagedData.Page == 1 && PART_GrdList.Items.Count > 0 && PART_GrdList.SelectedIndex >= 0)
                {
                    object selectedItem = PART_GrdList.Items[0];
                    this.PART_GrdList.SelectedItem = selectedItem;
                    if (lastPkValueDeleted != null && Convert.ToString(((DataRowView)selectedItem).GetField<object>(this.CurrentList.PrimaryKeyColumn)) == Convert.ToString(lastPkValueDeleted))
                    {
                        if (this.PART_GrdList.Items.Count > 1)
                        {
                            DataRow dr = ((DataRowView)PART_GrdList.Items[1]).Row;
                            if (Convert.ToString(dr.GetField<object>(this.CurrentList.PrimaryKeyColumn)) == Convert.ToString(lastPkValueDeleted))
                            {
                                dr = null;
                            }
                            callback(dr);
                        }
                        else
                        {
                            callback(null);
                        }
                    }
                    else
                    {
                        callback(((DataRowView)selectedItem).Row);
                    }
                }
                else if (mPagerSource.PagedData.Page != 1)
                {
                    // Se la lista non è nella prima pagina, vado alla prima pagina
                    this.PART_GrdList.PagerSource.GetFirstPageAsync(() =>
                    {
                        IList rows = this.PART_GrdList.PagerSource.PagedData.GetList();
                        callback(((DataRowView)rows[0]).Row);
                    }, null);
                }
                else
                {
                    // Page 1 with no rows or no selected row gives null.
                    callback(null);
                }
            }
            catch (Exception e)
            {
                // The deleted key is written into the debug text before AddDebugInfo adds the
                // pager and grid state and the exception is rethrown.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("lastPkValueDeleted: " + Convert.ToString(lastPkValueDeleted));
                AddDebugInfo(e, sb);
                throw;
            }
        }

        /// <summary>
        /// Moves the grid selection back one row and returns that row. At index 0 of a later page
        /// it loads the previous page, returns that page's last row and hooks
        /// NavigationAutoSelectionPrev so the grid selects that row once its containers are
        /// generated.
        /// </summary>
        public void GetPreviousItemAsync(Action<DataRow> callback)
        {
            try
            {
                // Nothing precedes the first row of page 1, so the callback gets null.
                if (this.mPagerSource.PagedData.Page == 1 && PART_GrdList.SelectedIndex == 0)
                {
                    callback(null);
                    return;
                }

                if (PART_GrdList.SelectedIndex > 0)
                {
                    // A container is needed to set IsSelected. If no container exists for the
                    // previous index, neither branch calls the callback.
                    ListBoxItem previousItem = this.PART_GrdList.ItemContainerGenerator.ContainerFromIndex(this.PART_GrdList.SelectedIndex - 1) as ListBoxItem;
                    if (previousItem != null)
                    {
                        previousItem.IsSelected = true;
                        callback(((DataRowView)previousItem.DataContext).Row);
                        return;
                    }
                }
                else if (PART_GrdList.SelectedIndex == 0)
                {
                    this.mPagerSource.GetPrevPageAsync(() =>
                    {
                        IList rows = mPagerSource.PagedData.GetList();
                        // Needs more than one row on the fetched page; a page with a single row
                        // returns null.
                        if (rows != null && rows.Count > 1)
                        {
                            // Selection has to wait for the new page's containers, so the handler
                            // is attached before the callback runs.
                            this.PART_GrdList.ItemContainerGenerator.StatusChanged += NavigationAutoSelectionPrev;
                            callback(((DataRowView)rows[rows.Count - 1]).Row);
                        }
                        else
                        {
                            callback(null);
                        }
                    }, null);
                }
            }
            catch (Exception e)
            {
                AddDebugInfo(e);
                throw;
            }
        }

        /// <summary>
        /// Mirror of GetPreviousItemAsync: moves the selection one row forward, or from the last
        /// row of a page loads the next page and returns that page's first row.
        /// </summary>
        public void GetNextItemAsync(Action<DataRow> callback)
        {
            // Only the last row of the last page counts as the end here. The other two end cases
            // that CanGetNext checks are not tested.
            try
            {
                // Caso 1: ultima pagina e posizione == count
                if (mPagerSource.PagedData.Page == mPagerSource.PagedData.Pages && this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
                {
                    callback(null);
                    return;
                }

                // Needs a generated container for the next index. Without one, neither branch
                // calls the callback.
                if (this.PART_GrdList.SelectedIndex + 1 < this.PART_GrdList.Items.Count)
                {
                    ListBoxItem nextItem = this.PART_GrdList.ItemContainerGenerator.ContainerFromIndex(this.PART_GrdList.SelectedIndex + 1) as ListBoxItem;
                    if (nextItem != null)
                    {
                        nextItem.IsSelected = true;
                        callback(((DataRowView)nextItem.DataContext).Row);
                        return;
                    }
                }
                else if (this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
                {
                    // From the last row of a page the next page is loaded.
                    // NavigationAutoSelectionNext then selects index 0 once its containers are
                    // generated.
                    this.mPagerSource.GetNextPageAsync(() =>
                    {
                        IList rows = mPagerSource.PagedData.GetList();
                        // An empty next page gives null and no selection handler is attached.
                        if (rows != null && rows.Count > 0)
                        {
                            this.PART_GrdList.ItemContainerGenerator.StatusChanged += NavigationAutoSelectionNext;
                            callback(((DataRowView)rows[0]).Row);
                        }
                        else
                        {
                            callback(null);
                        }
                    }, null);
                }
            }
            catch (Exception e)
            {
                AddDebugInfo(e);
                throw;
            }
        }

        /// <summary>
        /// Aggiunge le informazioni di debug all'eccezione
        /// </summary>
        /// <param name="ex"></param>
        private void AddDebugInfo(Exception ex, StringBuilder sb = null)
        {
            // Adds the item and list names and a snapshot of pager and grid state to the exception
            // before callers rethrow. An sb passed in keeps what the caller already wrote. Any
            // failure while collecting is swallowed, so the original exception is the one that
            // propagates.
            try
            {
                // "nd" is written when no config or view is available.
                ex.AddInfo("ItemName", mConfig != null ? mConfig.ItemName : "nd");
                ex.AddInfo("ListName", CurrentList == null ? "nd" : CurrentList.ListName);

                if (sb == null)
                {
                    sb = new StringBuilder();
                }

                sb.AppendLine("mPagerSource " + (mPagerSource == null ? "null" : "valido"));
                if (mPagerSource != null)
                {
                    // Writes the row count of the loaded page table, or null when no page is
                    // loaded yet.
                    sb.AppendLine(string.Format("mPagerSource.PagedData " + (mPagerSource.PagedData == null ? "null" : mPagerSource.PagedData.DataTable.Rows.Count.ToString() + " item")));
                }
                sb.AppendLine("PART_GrdList.Items.Count: " + PART_GrdList.Items.Count.ToString());
                sb.AppendLine("PART_GrdList.SelectedIndex: " + PART_GrdList.SelectedIndex.ToString());
                sb.AppendLine("PART_GrdList.SelectedItem: " + (PART_GrdList.SelectedItem == null ? "null" : "not null"));
                // Text is attached as debug data, then the builder is emptied.
                ex.AddDebugData(sb.ToString());
                sb.Clear();
            }
            catch (Exception)
            {
                // Nothing TO DO
            }
        }

        /// <summary>
        /// Runs on every generator status change until containers are generated, then detaches
        /// itself. Each run selects index 0, the first row of the page just loaded by
        /// GetNextItemAsync.
        /// </summary>
        private void NavigationAutoSelectionNext(object sender, EventArgs e)
        {
            if (this.PART_GrdList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.PART_GrdList.ItemContainerGenerator.StatusChanged -= NavigationAutoSelectionNext;
            }

            this.PART_GrdList.SelectedIndex = 0;
        }

        /// <summary>
        /// Finds the application menu entry with the given ID and returns the control instance it
        /// hosts. Returns null when the ribbon's menu is not the Core RibbonApplicationMenu or no
        /// entry has that ID.
        /// </summary>
        private object GetRibbonApplicationUIItemControl(int ribbonApplicationMenuItem)
        {
            RibbonApplicationMenu ribbonMenu = this.mMainRibbon.ApplicationMenu as RibbonApplicationMenu;
            if (ribbonMenu != null)
            {
                ApplicationMenuItem menuItemFound = ribbonMenu.ItemsSource.OfType<ApplicationMenuItem>().FirstOrDefault(a => a.ID == ribbonApplicationMenuItem);
                if (menuItemFound != null)
                {
                    return menuItemFound.UIInstance;
                }
            }
            return null;
        }

        /// <summary>
        /// Refreshes the template list shown in the ribbon's templates entry. This is a no-op until
        /// the ribbon and that entry's control exist.
        /// </summary>
        internal void InvalidateTemplatePanel()
        {
            if (this.mMainRibbon != null)
            {
                // The cast assumes the templates entry hosts a UCTemplates control;
                // OnRibbonInitialized registers it with that type name.
                UCTemplates control = (UCTemplates)GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Templates);
                if (control != null)
                {
                    control.UpdateTemplateList();
                }
            }
        }

        /// <summary>
        /// Mirror of NavigationAutoSelectionNext: selects the last row of the page just loaded by
        /// GetPreviousItemAsync.
        /// </summary>
        private void NavigationAutoSelectionPrev(object sender, EventArgs e)
        {
            if (this.PART_GrdList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.PART_GrdList.ItemContainerGenerator.StatusChanged -= NavigationAutoSelectionPrev;
            }

            this.PART_GrdList.SelectedIndex = this.PART_GrdList.Items.Count - 1;
        }

        /// <summary>
        /// ID of the templates entry in the application menu. OnRibbonInitialized, the
        /// InitializeApplicationMenuItem handler and the template commands all look it up by this
        /// value.
        /// </summary>
        private const Int32 RibbonApplicationMenuItems_Templates = 2;

        /// <summary>
        /// Guards CommandExecuted against re-entry while a command is running; the finally there
        /// resets it.
        /// </summary>
        private bool mCommandInAction;

        /// <summary>
        /// Set first in Dispose. Handlers and async callbacks check it and return.
        /// </summary>
        private bool mDisposed = false;

        protected override void Dispose()
        {
            // Marked first so that callbacks arriving during teardown stop early.
            mDisposed = true;

            // Tears down in order: handlers on the window, the grid, its item container generator,
            // panelList and the ribbon are detached, then command bindings are unhooked and
            // cleared, document navigation is closed, remaining handlers and bindings are
            // stripped, and finally content, configuration, grid, panel, pager and popup are
            // released.
            this.PreviewKeyDown -= WindowDataList_PreviewKeyDown;
            this.PART_GrdList.UserSelect -= PART_GrdList_UserSelect;
            this.PART_GrdList.ItemContainerGenerator.StatusChanged -= PART_GrdListItemContainerGeneratorStatusChanged;
            this.PART_GrdList.ItemContainerGenerator.StatusChanged -= NavigationAutoSelectionPrev;
            this.PART_GrdList.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;

            this.panelList.SelectionChanged -= panelList_SelectionChanged;

            Ribbon ribbon = this.mMainRibbon as Ribbon;
            if (ribbon != null)
            {
                ribbon.InitializeApplicationMenuItem -= estroRibbon_InitializeApplicationMenuItem;
            }

            // Deregistro i command binding gestiti
            foreach (CommandBinding commandBinding in this.CommandBindings)
            {
                commandBinding.Executed -= OnCommandExecuted;
                commandBinding.CanExecute -= OnCommandCanExecute;
            }
            this.CommandBindings.Clear();
            // Document navigation was only enabled when the config carries a navigation config.
            // Config is read here, before mConfig is set to null below.
            if (this.Config != null && this.Config.DocumentNavigationConfig != null)
            {
                this.DisposeDocumentNavigationTab();
            }

            // Clears remaining handlers and bindings in the visual tree. Content is dropped after
            // this, before the memory footprint is reduced.
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            System.Windows.Data.BindingOperations.ClearAllBindings(this);

            Content = null;
            MemoryHelper.ReduceMemoryFootprint();

            mMenuItemConfig = null;
            mConfig = null;
            // The grid is disposed before its bindings are cleared. Then the panel, the pager
            // source (through IDisposable) and the popup are disposed. Nulling the pager source
            // makes later RefreshList and RefreshAsync calls do nothing.
            PART_GrdList?.Dispose();
            System.Windows.Data.BindingOperations.ClearAllBindings(this.PART_GrdList);
            this.panelList.Dispose();
            ((IDisposable)mPagerSource)?.Dispose();
            mPagerSource = null;
            mTemplatePopup?.Dispose();
            mTemplatePopup = null;
            base.Dispose();
        }

        /// <summary>
        /// Runs after the window has drawn its content. It applies the online-days filter, binds
        /// the pager source to the grid and, on the first call, requests page 1 with
        /// OnFirstPageLoaded as callback. Later calls only resync panelList.
        /// </summary>
        private void WindowDataList_ContentRendered(object sender, EventArgs e)
        {
            if (this.PART_GrdList != null)
            {
                // The filter is set before the pager is attached, so the first page request
                // already carries it.
                SetDatalistOnlineDays(this.CurrentList);
                this.PART_GrdList.HoldFields = false;
                this.PART_GrdList.IsLoadingPage = true;
                this.PART_GrdList.PagerSource = mPagerSource;
                this.PART_GrdList.IsDataBindingInitialized = true;
            }

            // mPagerSource and CurrentList must both be non-null here; they come from
            // OnApplyTemplate and from the settings or Init.
            mPagerSource.ListName = CurrentList.ListName;

            // comuque non previsto
            if (!mFirstTime && this.panelList.SelectedItem != this.CurrentList && this.panelList.Visibility != Visibility.Collapsed)
            {
                // On later renders a mismatch only moves panelList's selection. Its
                // SelectionChanged handler then loads that view.
                this.panelList.SelectedItem = this.CurrentList;
            }
            else
            {
                // A window busy indicator is shown while the grid's own indicator is switched off.
                // OnFirstPageLoaded reverses both.
                SetBusyIndicator(-1);
                this.PART_GrdList.DisableBusyIndicator = true;

                // Se ci sono delle configurazioni di colonne allora imposto sulla lista di partenza la
                // abilitazine del ridimensionamento delle colonne
                if (mConfig.UserGridDefinitions.GridDefinitionInfoList.Count > 0 &&
                    mConfig.UserGridDefinitions.GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath.ToLower() == this.CurrentList.ListName.ToLower()) != null)
                {
                    // Column sizes stay fixed when a saved grid definition exists for the current
                    // view. PropertyPath is matched to the list name without regard to case.
                    PART_GrdList.IsColumnSizeFixed = true;
                }
                // Page 1 is requested asynchronously. The busy state lasts until OnFirstPageLoaded
                // runs.
                mPagerSource.GetFirstPageAsync(OnFirstPageLoaded, ServiceExceptionHandler);
                mFirstTime = false;
            }
            // The wait cursor set by whoever opened the window is cleared once content is
            // rendered.
            EstroApplication.Current.UnsetWaitCursor();
        }

        /// <summary>
        /// Imposta il filtro per i giorni in linea.
        /// Il vincolo è che nell'elenco ci sia una colonna di tipo Datetime.
        /// </summary>
        /// <param name="view">L'elenco corrente</param>
        private void SetDatalistOnlineDays(DataListView view)
        {
            // Applies only to views that name an OnlineDayColumn, and only when the user value
            // GiorniInLinea is above zero. Otherwise the pager filters are left as they are.
            if (view != null && !string.IsNullOrEmpty(view.OnlineDayColumn))
            {
                // Convert.ToInt32 turns a null value into 0, which skips the filter.
                int onlineDays = Convert.ToInt32(UserContext.Current.GetData("GiorniInLinea"));
                if (onlineDays > 0)
                {
                    DataParameters filters = new DataParameters();
                    string tableName = view.TableName;
                    if (view.IsFromCatalog)
                    {
                        // Catalog views send the filter without a table name.
                        tableName = null;
                    }
                    // The window runs from the application date minus the days (exclusive) to the
                    // following day (inclusive). With application day D and 30 days, rows dated
                    // after D−30 and up to D+1 pass.
                    DateTime currentYear = (DateTime)UserContext.Current.GetData("DataApp");
                    DateTime start = currentYear.Date.AddDays(-1 * onlineDays);
                    filters.Add(new DataParameter("DLDaysMin",
                                                  view.OnlineDayColumn,
                                                  tableName,
                                                  DataType.Date,
                                                  Operator.Greater,
                                                  start)); // Giorni minimi: oggi - giorni in linea
                    filters.Add(new DataParameter("DLDaysMax",
                                                  view.OnlineDayColumn,
                                                  tableName,
                                                  DataType.Date,
                                                  Operator.LessEqual,
                                                  currentYear.Date.AddDays(1))); // Giorni massimi: oggi + 1
                    // The same parameters go to the pager, which sends them with page requests,
                    // and to the grid as its external filter. This replaces any filters the pager
                    // held.
                    this.mPagerSource.Filters = filters;
                    PART_GrdList.SetExternalFilter(filters);
                }
            }
        }

        /// <summary>
        /// Callback for every page-1 load: first render, view change, refresh and
        /// post-customization. It clears the busy state, sets description and PropertyPath, builds
        /// column definitions from the view's XML or from the loaded table, applies format
        /// conditions and user grid definitions, optionally checks bindings, and finally focuses
        /// the first row.
        /// </summary>
        private void OnFirstPageLoaded()
        {
            // A load can complete after Dispose or while no view matches CurrentListName. In both
            // cases nothing is touched.
            if (mDisposed)
            {
                return;
            }

            DataListView currentView = this.CurrentList;
            if (currentView == null)
            {
                return;
            }

            UnsetBusyIndicator();
            this.PART_GrdList.DisableBusyIndicator = false;

            // The description comes from a localizable TextItem with the view's description as its
            // argument.
            PART_GrdList.Description = new TextItem("Elenco {0}", -1, currentView.Description).Text;
            ((IListBinding)PART_GrdList).PropertyPath = currentView.ListName; // È necessario impostare questa proprietà prima di settare sia le definizioni che l'origine dati
            // This raises SelectionChanged only when the selection differs; that handler would
            // then reload the view.
            panelList.SelectedItem = currentView;
            // The page's DataTable view supplies the column list for default definitions and for
            // the binding check.
            var dataView = mPagerSource.PagedData.DataTable.DefaultView;

            // Format conditions are applied before the column definitions are built.
            ApplyFormatConditions(currentView);

            // Imposto le definizioni delle colonne sulla grid all'origine dati
            // Se non è impostata la visuallizzazione sql
            // Imposta la definizione delle colonne
            if (string.IsNullOrEmpty(currentView.ColumnDefinitions))
            {
                // Without XML definitions, one definition is generated for each table column,
                // skipping the column named N°.
                ColumnDefinitions currentDefinitions = ColumnDefinitionBuilder.CreateDefinitions(dataView.Table.Columns, a => a.ColumnName != "N°");

                // Creo una relazione tra le definizioni di default e quelle del cbx che mi arrivano
                // se i nomi sono gli stessi li scambio
                // Predicato le proprietà del definizioni e sui nomi dei combo, per prendere tutto quello che 
                // è combo e non standardCombo
                if (currentView.IsFromCatalog)
                {
                    // For catalog views with standard combo definitions, integer columns whose
                    // property matches a combo (case-insensitive) become combo definitions. Each
                    // keeps the original property and width and takes the combo's description and
                    // enum name.
                    if (currentView.StandardComboDefinitions?.Count > 0)
                    {
                        var dfs = from a in currentDefinitions
                                  where a is IntegerDefinition
                                  join b in currentView.StandardComboDefinitions
                                  on a.Property.ToLower() equals b.Property.ToLower()
                                  select new
                                  {
                                      def = a,
                                      cbx = b
                                  };

                        // ToList materializes the pairs first, so the loop below can change
                        // currentDefinitions while walking results.
                        var results = (from a in dfs
                                       select new
                                       {
                                           cbxDefinition = new
                                           {
                                               ComboDefinition = new ComboDefinition()
                                               {
                                                   Property = a.def.Property,
                                                   Description = a.cbx.Description,
                                                   EnumName = a.cbx.EnumName,
                                                   CharNumber = a.def.CharNumber,
                                               },
                                               DefinitionToReplace = a.def
                                           }
                                       }).ToList();

                        foreach (var item in results)
                        {
                            var cbxDefinition = item.cbxDefinition;
                            int indexToReplace = currentDefinitions.IndexOf(cbxDefinition.DefinitionToReplace);
                            // An index of −1 ends the loop. Any matches after that point keep
                            // their integer definitions.
                            if (indexToReplace == -1)
                            {
                                break;
                            }

                            // Nuovo comboDefinition e la aggiungo ai combo
                            List<EnumEntry> list = EnumHelper.GetEnums(cbxDefinition.ComboDefinition.EnumName);
                            // Combo items come from the enum named by the standard combo. A null
                            // list leaves the combo with no items.
                            if (list != null)
                            {
                                list.ForEach(a =>
                                {
                                    // Ho il valore e il tipo;e restituisco
                                    cbxDefinition.ComboDefinition.Items.Add(new ComboItem()
                                    {
                                        Text = a.Text,
                                        Value = a.Value
                                    });
                                });
                            }

                            // Elimino elemento e l'aggiungo alla stessa posizione
                            currentDefinitions.Remove(cbxDefinition.DefinitionToReplace);
                            // Removing and reinserting at the saved index keeps the column order
                            // unchanged.
                            currentDefinitions.Insert(indexToReplace, cbxDefinition.ComboDefinition);
                        }
                    }
                }
                ((IListBinding)this.PART_GrdList).SetColumnDefinitions(currentDefinitions);
            }
            else
            {
                // The XML is parsed first only to reject Items elements, since combo columns must
                // use EnumName. Malformed XML is rethrown with the list name in the message.
                XmlDocument xmlTest = new XmlDocument();
                ColumnDefinitions currentDefinitions;
                try
                {
                    xmlTest.LoadXml(currentView.ColumnDefinitions);
                    if (xmlTest.FirstChild.SelectNodes(".//Items").Count > 0)
                    {
                        StringBuilder msg = new StringBuilder();
                        msg.AppendLine("Definizione delle colonne del DataList non corretto.");
                        msg.AppendLine("Non possibile utilizzare la definzione Items nelle colonne");
                        msg.AppendLine("di tipo Combo. ");
                        msg.AppendLine("Utilizzare l'attributo EnumName.");
                        throw new NotSupportedException(msg.ToString());
                    }
                }
                catch (XmlException ex)
                {
                    throw new Exception(new TextItem("Non è possibile convertire la ColunmDefinition per l'elenco dati {0}", -1, CurrentListName).Text, ex);
                }
                // Conversion reuses the document element already parsed above.
                currentDefinitions = ColumnDefinitionBuilder.ConvertToColumnDefinition(xmlTest.DocumentElement, true);
                ((IListBinding)this.PART_GrdList).SetColumnDefinitions(currentDefinitions);
            }

            // Saved user grid customizations are applied on top. When they override the column
            // definitions, those are checked against the loaded table's columns and any errors are
            // shown.
            if (mConfig.UserGridDefinitions.GridDefinitionInfoList.Count > 0)
            {
                MessageList ml = new MessageList();
                WindowUtility.ApplyUserGridDefinitions(mConfig.UserGridDefinitions, this.PART_GrdList, this, ml, false);
                if (((IListBinding)PART_GrdList).OverrideColumnDefinitions != null)
                {
                    ml = WindowUtility.CheckColumnDefinitionInDataTable(PART_GrdList, mPagerSource.PagedData.DataTable);
                    if (ml.HasErrors)
                    {
                        ShowUserMessage(new TextItem("Colonne elenco"), ml);
                    }
                }
            }

            // Column names are captured on the UI thread, and only when the page has rows. With
            // null columns CheckBinding does nothing, so mCheckBinding stays set for the next
            // load.
            if (mCheckBinding)
            {
                var definitions = PART_GrdList.ColumnDefinitions;
                List<string> columns = null;
                if (PART_GrdList.Items.Count > 0)
                {
                    columns = dataView.Table.Columns.OfType<DataColumn>().Select(a => a.ColumnName).ToList();
                }

                // The comparison runs on the thread pool under the window's cancellation token.
                ThreadPoolHelper.QueueUserWorkItem((o) =>
                {
                    CheckBinding(definitions, columns);
                }, this.CancellationToken);
            }

            // Focusing the first row has to wait for container generation, which this handler
            // does.
            this.PART_GrdList.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        /// <summary>
        /// Detaches itself once containers are generated and focuses the first row's container, if
        /// one exists.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.PART_GrdList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.PART_GrdList.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                if (this.PART_GrdList.Items.Count > 0)
                {
                    ListViewItem item = this.PART_GrdList.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
                    if (item != null)
                    {
                        item.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Imposta la formattazione sull'elenco utilizzando prima la formattazione
        /// del datalist view poi quella del DataListConfig
        /// </summary>
        /// <param name="currentView"></param>
        private void ApplyFormatConditions(DataListView currentView)
        {
            // DataListView
            if (!string.IsNullOrEmpty(currentView.FormatConditions))
            {
                // The view's own conditions are parsed first, and a parse error is wrapped with a
                // general message. Conditions saved in the config for this view then go on top,
                // after any earlier overrides are cleared.
                List<AbstractEvaluateCondition> evalConditions = null;
                try
                {
                    evalConditions = ListViewBase.ParseFormatConditions(currentView.FormatConditions);
                }
                catch (Exception ex)
                {
                    throw new Exception("La conversione della formattazione non è andata a buon fine", ex);
                }
                this.PART_GrdList.FormatConditions = evalConditions;
            }

            // DatalistConfig
            if (this.mConfig.FormatConditions != null && this.mConfig.FormatConditions.Count > 0)
            {
                ((IListBinding)PART_GrdList).SetOverrideFormatConditions(null);
                // filtro per nome vista
                var items = this.mConfig.FormatConditions.Where(a => a.PropertyPath.ToLower() == currentView.ListName.ToLower()).ToList();
                // Only conditions whose PropertyPath equals the list name, ignoring case, are
                // applied.
                if (items.Count > 0)
                {
                    WindowUtility.AppyUserFormatConditions(items, this.PART_GrdList, currentView.ListName);
                }
            }
        }

        protected override void OnLoadNavigazioneDocumentoDataIfDifferent(Action<DocumentNavigationConfig, int> callback)
        {
            // Gives document navigation the selected row's key, converted to int.
            DataRowView dataRow = this.PART_GrdList.SelectedItem as DataRowView;
            if (dataRow != null)
            {
                int id = Convert.ToInt32(dataRow[CurrentList.PrimaryKeyColumn]);
                callback(this.Config.DocumentNavigationConfig, id);
            }
            else
            {
                // With no selection −1 is passed, so the callback always receives a value.
                callback(this.Config.DocumentNavigationConfig, -1); // Qualunque cosa diversa da null
            }
        }

        protected override void OnExecuteRefreshDocumentNavigation(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {
            // Document navigation reads go straight to the service client with the caller's
            // callback.
            mServiceClient.DocumentNavigation.ReadAsync(entity, callback, null);
        }

        protected override void OnExecuteNavigazioneDocumentiReadDocumentDetail(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {
            // Detail reads follow the same path as the refresh above.
            mServiceClient.DocumentNavigation.ReadDocumentDetailAsync(entity, callback, null);
        }
        /// <summary>
        /// Verifica che le colonne presenti tra le definition abbiano le stesse 
        /// proprietà delle colonne del datable
        /// </summary>
        /// <param name="definitions"></param>
        /// <param name="columns"></param>
        private void CheckBinding(ColumnDefinitions definitions, List<string> columns)
        {
            // Each definition whose RealBindingName is not among the table's column names becomes
            // one error. All errors are shown together. For example, a definition bound to Code on
            // a table without a Code column gives one message.
            if (columns != null)
            {
                List<AbstractDefinition> shouldNotBePresentDefitnitions =
                (from a in definitions
                 where columns.Contains(a.RealBindingName) == false
                 select a).ToList();

                MessageList ml = new MessageList();
                shouldNotBePresentDefitnitions.ForEach(a => ml.Add(new MessageItem("La definizione per la colonna {0} non è valida", -1, MessageType.Error, a.RealBindingName)));
                if (ml.HasErrors)
                {
                    ShowUserMessage(new TextItem("Definzione colonne non valida"), ml);
                }
                // Cleared only after a real comparison, so later page loads of the same view skip
                // the check.
                mCheckBinding = false;
            }
        }

        public override void OnApplyTemplate()
        {
            // Finds the template popup and then lets the base apply the template.
            this.mTemplatePopup = this.Template.FindName("TemplatePopup", this) as TemplatePopup;
            base.OnApplyTemplate();

            // OnApplyTemplate adds the ribbon buttons, creates the pager source, wires commands
            // and the application menu, fills panelList and configures the grid. mConfig must
            // already be set, as ShowItem does before Show.
            if (!WpfUtility.IsDesignMode(this))
            {
                // Aggiungo il bottone per l'importazione se il menu item è sull'area archivio 
                // e l'utente ha abilitata l'importazione
                if (UserContextCore.Current.IsModuleActive(93) && this.Config.ItemType == ItemType.Card)
                {
                    // Both buttons go into the Azioni group, which is created on the first ribbon
                    // tab if missing.
                    RibbonGroup groupAzioni = GetOrCreateRibbonGroupAzioni();
                    RibbonButton button = new RibbonButton();
                    button.Name = "Import";
                    button.Command = EstroAppCommands.ImportCommand;
                    button.Label = "Importa";
                    button.ToolTipTitle = "Importa da XML o EXCEL";
                    button.ToolTipDescription = "Importa da file in formato XML o EXCEL";
                    button.SmallImageSource = RibbonHelper.GetImageSource("Import");
                    button.LargeImageSource = RibbonHelper.GetImageSource("Import");
                    this.CommandBindings.Add(new CommandBinding(button.Command, OnCommandExecuted, OnCommandCanExecute));
                    groupAzioni.Items.Add(button);

                    // Aggiungo il bottone per l'esportazione se il menu item è sull'area archivio 
                    // e l'utente ha abilitata l'importazione
                    button = new RibbonButton();
                    button.Name = "ExportItem";
                    button.Command = EstroAppCommands.ExportItemCommand;
                    button.Label = "Esporta";
                    button.ToolTipTitle = "Esportazione in XML o EXCEL";
                    button.ToolTipDescription = "Esportazione su file in formato XML o EXCEL";
                    button.SmallImageSource = RibbonHelper.GetImageSource("ExportItem");
                    button.LargeImageSource = RibbonHelper.GetImageSource("ExportItem");
                    this.CommandBindings.Add(new CommandBinding(button.Command, OnCommandExecuted, OnCommandCanExecute));
                    groupAzioni.Items.Add(button);
                }

                // The list-management button needs module 98, the user name superuser (any case),
                // and no IsConfigurator value in the user context.
                if (UserContextCore.Current.IsModuleActive(98) && UserContext.Current.User.ToLower() == "superuser" && UserContext.Current.GetData("IsConfigurator") == null)
                {
                    // Pulsante per aprire la finestra di modifica dell'elenco dati
                    RibbonGroup groupCustomizeDL = GetOrCreateRibbonGroupAzioni();
                    RibbonButton cdlButton = new RibbonButton();
                    cdlButton.Name = "CustomizeDataList";
                    cdlButton.Command = EstroAppCommands.CustomizeDataListCommand;
                    cdlButton.Label = "Gestione";
                    cdlButton.ToolTipTitle = "Gestione elenchi";
                    cdlButton.ToolTipDescription = "Consente di personalizzare le viste dell'elenco dati e/o crearne nuove";
                    cdlButton.SmallImageSource = RibbonHelper.GetImageSource("CustomizeDataList");
                    cdlButton.LargeImageSource = RibbonHelper.GetImageSource("CustomizeDataList");
                    this.CommandBindings.Add(new CommandBinding(cdlButton.Command, OnCommandExecuted, OnCommandCanExecute));
                    groupCustomizeDL.Items.Add(cdlButton);
                }

                // The pager source is built on the service client created in Init.
                this.mPagerSource = new DataListPagerSource(mServiceClient);

                // Init stores the pager source, config and menu item. It fills CurrentListName
                // from the first view when the settings left it empty.
                Init(this.mPagerSource, this.mConfig, this.mMenuItemConfig);
                // Ribbon buttons declared in the template get the same executed and can-execute
                // handlers as the bindings added above.
                RibbonHelper.AttachCommandDelegate(this.mMainRibbon, this.CommandBindings, OnCommandExecuted, OnCommandCanExecute);
                OnRibbonInitialized();

                // The view panel is shown only when there is more than one view, and views marked
                // IsESCodeOnly are left out.
                if (this.mConfig.Views.Count > 1)
                {
                    IEnumerable<DataListView> views = this.mConfig.Views.Where(a => !a.IsESCodeOnly);
                    this.panelList.ItemsSource = views;
                    // The restored view is reselected only when user settings are enabled and it
                    // is among the listed views; otherwise the first view is selected.
                    if (this.IsUserSettingsEnabled &&
                        this.CurrentList != null &&
                        views.Contains(this.CurrentList))
                    {
                        this.panelList.SelectedItem = this.CurrentList;
                    }
                    else
                    {
                        this.panelList.SelectedIndex = 0;
                    }
                    // The handler is attached after the initial selection, so that selection does
                    // not start a load; ContentRendered requests the first page.
                    this.panelList.SelectionChanged += panelList_SelectionChanged;
                }
                else
                {
                    this.panelList.Visibility = Visibility.Collapsed;
                }

                // CurrentList must resolve here. It comes from the settings or from Init.
                this.PART_GrdList.AllowDetail = this.CurrentList.HasDetail;
                this.PART_GrdList.DetailToolbarVisibility = Visibility.Collapsed;
                // Grid export follows the user's ExportDeny right.
                this.PART_GrdList.EnableExcelExport = !UserContextCore.Current.UserSecurity.ExportDeny;

                this.PART_GrdList.UserSelect += PART_GrdList_UserSelect;

                // Column configuration and conditional formatting are turned off in configurator
                // mode.
                this.PART_GrdList.EnabledColumnConfiguration = !IsConfigurator();
                this.PART_GrdList.EnableConditionFormatting = !IsConfigurator();
                this.PART_GrdList.Focus();

                // Attivazione della navigazione documenti

                if (this.Config.DocumentNavigationConfig != null)
                {
                    // Navigation is enabled only when the config carries a navigation config;
                    // Dispose checks the same condition.
                    this.EnableDocumentNavigation(OnCommandExecuted, OnCommandCanExecute);
                }

                if (this.mTemplatePopup != null)
                {
                    // A choice in the popup then runs the SelectTemplate command through
                    // SelectTemplateDelegate.
                    this.mTemplatePopup.SelectTemplateDelegate = SelectTemplateDelegate;
                }
            }
        }

        internal virtual void SelectTemplateDelegate(TemplateEntity entity)
        {
            // Stores the chosen template's name and runs the SelectTemplate command, which raises
            // OnInsertItemFromTemplate with it. A null entity does nothing.
            if (entity != null)
            {
                mSelectTemplateName = entity.TemplateName;
                CommandExecuted("SelectTemplate", null);
            }
        }

        private RibbonGroup GetOrCreateRibbonGroupAzioni()
        {
            // Returns the ribbon group named Azioni, creating it on the first tab when missing, so
            // the import, export and list-management buttons share one group.
            RibbonGroup groupAzioni = RibbonHelper.GetGroup(this.mMainRibbon, "Azioni", 0);
            if (groupAzioni == null)
            {
                // Il gruppo non esiste quindi lo creo
                groupAzioni = new RibbonGroup()
                {
                    Header = "Azioni",
                    Name = "Azioni"
                };
                ((RibbonTab)this.mMainRibbon.Items[0]).Items.Add(groupAzioni);
            }

            return groupAzioni;
        }

        private void OnRibbonInitialized()
        {
            Ribbon ribbon = this.mMainRibbon as Ribbon;
            // Items of type DataListCustomizable get no templates menu. For the others, the
            // application menu gets a single templates entry, selected, whose control is created
            // from the UCTemplates type name.
            if (ribbon != null && this.mConfig.ItemType != ItemType.DataListCustomizable)
            {
                RibbonApplicationMenu ribbonMenu = ribbon.ApplicationMenu as RibbonApplicationMenu;
                if (ribbonMenu != null)
                {
                    List<ApplicationMenuItem> items = new List<ApplicationMenuItem>();
                    items.Add(new ApplicationMenuItem() { ID = RibbonApplicationMenuItems_Templates, Description = "Modelli", AssemblyQualifiedName = "Pellarex.EstroAF.WPF.Core.UCTemplates", IsSelected = true });
                    ribbonMenu.ItemsSource = items;
                    // When that control is created the handler below initializes it. Dispose
                    // detaches the handler.
                    ribbon.InitializeApplicationMenuItem += estroRibbon_InitializeApplicationMenuItem;
                }

                // The menu's content panel is the template part named PART_ApplicationMenuPanel.
                ribbon.ApplicationMenuPanel = this.Template.FindName("PART_ApplicationMenuPanel", this) as Panel;
            }
        }

        private void estroRibbon_InitializeApplicationMenuItem(object sender, InizializeApplicationMenuItemArgs e)
        {
            // The templates control receives the config, the command handlers and
            // SelectTemplateDelegate. Other IDs are ignored.
            switch (e.UIItem.ID)
            {
                case RibbonApplicationMenuItems_Templates:
                    UCTemplates control = e.UIItem.UIInstance as UCTemplates;
                    if (control != null)
                    {
                        control.Init(mConfig, OnCommandExecuted, OnCommandCanExecute, SelectTemplateDelegate);
                    }
                    break;
                default:
                    break;
            }
        }

        private void panelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching view resets the grid's filters, sort, format and column overrides and item
            // source, clears the pager filters, reapplies online days for the new view and reloads
            // page 1. OnFirstPageLoaded then rebuilds the columns.
            if (mDisposed)
            {
                return;
            }

            // A customization result belongs to the previous view, so it is dropped.
            mLastDataListViewCustomizationResult = null;
            DataListView item = this.panelList.SelectedItem as DataListView;
            if (item != null)
            {
                // SetCurrentList updates CurrentListName, which CurrentList reads below.
                SetCurrentList(item.ListName);
                if (!string.IsNullOrEmpty(CurrentList.Description))
                {
                    PART_GrdList.Description = new TextItem("Elenco {0}", -1, CurrentList.Description).Text;
                }
                else
                {
                    // Views without a description get a single space as description.
                    PART_GrdList.Description = " ";
                }

                PART_GrdList.HoldFields = false;
                this.PART_GrdList.ResetFilters();
                this.PART_GrdList.HidePagerRowsNumber();
                this.PART_GrdList.ResetSortingCriteria();
                ((IListBinding)PART_GrdList).SetOverrideFormatConditions(null);
                // The grid stays empty until OnFirstPageLoaded sets up the new view.
                PART_GrdList.ItemsSource = null;
                ((IListBinding)PART_GrdList).OverrideColumnDefinitions = null;
                // Pager filters are cleared before SetDatalistOnlineDays, so only the online-days
                // filter of the new view, if any, remains.
                mPagerSource.Filters = null;
                SetDatalistOnlineDays(item);
                // The new view's columns are compared against its table once the page arrives.
                mCheckBinding = true;

                mPagerSource.ListName = item.ListName;
                this.PART_GrdList.AllowDetail = item.HasDetail;

                SetBusyIndicator(-1);
                this.PART_GrdList.DisableBusyIndicator = true;

                // Page 1 is loaded explicitly. The busy indicator set above is cleared in
                // OnFirstPageLoaded.
                mPagerSource.GetPageAsync(1, OnFirstPageLoaded, ServiceExceptionHandler);
            }
        }

        private void PART_GrdList_UserSelect(object sender, EventArgs e)
        {
            // A user selection on the grid opens the row through SelectRow, unless the window is
            // disposed.
            if (mDisposed)
            {
                return;
            }

            SelectRow();
        }

        private void GetExportedFileAsync(string excellFilePath, string columnDefinitions, int maxRowNumber, Dictionary<string, List<EnumEntry>> enumDefinitions, string exportTemplateName, DataParameters filters)
        {
            // Asks the server for a spreadsheet file of the current view with the chosen columns,
            // filters, enum lists, row limit and export template. It writes the returned bytes to
            // the path, shows any warnings and opens the file.
            SetBusyIndicator(-1);
            mPagerSource.ExcelExportAsync(this.CurrentListName, CurrentList.Header, columnDefinitions, filters, enumDefinitions, maxRowNumber, exportTemplateName, r =>
            {
                try
                {
                    // A write failure is reported as the file being open in another program and
                    // ends the callback. The finally clears the busy indicator in both cases.
                    r.BytesToFile(excellFilePath);
                }
                catch (Exception e)
                {
                    ShowUserMessage(new Exception("Non è stato possibile salvare il file in quanto aperto da un'altra applicazione.", e), null, DialogWindowMode.OnlyExternal);
                    return;
                }
                finally
                {
                    UnsetBusyIndicator();
                }

                // Warnings returned by the server are shown after the file has been written.
                if (r.MessageList.HasWarnings)
                {
                    ShowUserMessage(new TextItem("Esportazione Excel"), r.MessageList.Where(a => a.Type == MessageType.Warning));
                }

                try
                {
                    // The file is opened only if it exists after writing. A failure to start a
                    // viewer is shown with the path and passed to ServiceExceptionHandler when the
                    // message closes.
                    if (!string.IsNullOrEmpty(excellFilePath) && File.Exists(excellFilePath))
                    {
                        Process excelProc = new Process();
                        excelProc.StartInfo.FileName = excellFilePath;
                        excelProc.Start();
                    }
                }
                catch (Exception operationException)
                {
                    ShowUserMessage(new Exception(new TextItem("Non è stato possibile avviare Excel per la visualizzazione del file esportato \"{0}\" ! Verificare che l'applicativo od un viewer Microsoft sia correttamente installato !", -1, excellFilePath).Text), () => ServiceExceptionHandler(operationException), DialogWindowMode.OnlyExternal);
                }
            }, e =>
            {
                // Server errors clear the busy state, are shown and then passed to
                // ServiceExceptionHandler.
                UnsetBusyIndicator();
                ShowUserMessage(e, () => ServiceExceptionHandler(e), DialogWindowMode.OnlyExternal);
            });
        }

        private void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Maps the routed command to its action name and runs it. Commands without an action
            // name are ignored.
            string commandName = RibbonHelper.GetActionFromCommand(e.Command);
            if (!string.IsNullOrEmpty(commandName))
            {
                CommandExecuted(commandName, e.Source);
            }
        }

        private void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Commands without an action name leave CanExecute at its default.
            string commandName = RibbonHelper.GetActionFromCommand(e.Command);
            if (!string.IsNullOrEmpty(commandName))
            {
                e.CanExecute = CanCommandExecute(commandName);
            }
        }

        private void CommandExecuted(string commandName, object source)
        {
            // Central dispatcher for ribbon actions and CtrlExecuteAction. A command that arrives
            // while another runs is dropped, not queued.
            if (mCommandInAction)
            {
                return;
            }

            mCommandInAction = true;
            // Every command sets a busy indicator. The finally clears it, except for Import and
            // ExportItem, whose dialog callbacks clear it.
            SetBusyIndicator(-1);

            // The settings are cast once; the null-conditional reads below allow them to be null.
            DatalistSettings dlSettings = (DatalistSettings)this.Settings;

            try
            {
                switch (commandName)
                {
                    case "Insert":
                        if (this.OnInsertItem != null)
                        {
                            this.OnInsertItem(this, new EventArgs());
                        }
                        break;
                    case "Open":
                        SelectRow();
                        break;
                    case "SelectTemplate":
                        // Reads the name stored by SelectTemplateDelegate and closes the
                        // application menu. Nothing is raised without a handler or a name.
                        string templateName = GetSelectedTemplateName();
                        if (this.OnInsertItemFromTemplate != null && !string.IsNullOrEmpty(templateName))
                        {
                            this.OnInsertItemFromTemplate(this, new InsertItemFromTemplateEventArgs(templateName));
                        }
                        break;
                    case "DeleteTemplate":
                        DeleteTemplateAsync();
                        break;
                    case "MakeDefaultTemplate":
                        // The default template comes from the ribbon's selection after a
                        // confirmation; the empty callback means nothing follows.
                        MakeDefaultTemplateAsync(true, () => { });
                        break;
                    case "Refresh":
                        // Refresh resets filters and sorting and reloads page 1.
                        Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Window, commandName);
                        this.ReadFirstPage();
                        break;
                    case "Import":
                        // The import dialog starts from the last path and type saved in the
                        // settings, with UIImportExportType.Excel when none is saved.
                        ImportItemInput input = new ImportItemInput()
                        {
                            ImportItemName = this.mConfig.ItemName,
                            SourcePath = dlSettings?.LastImportPath,
                            UIImportType = dlSettings?.LastImportType ?? UIImportExportType.Excel,
                            IsExcelImportEnabled = this.mConfig.ExcelImportExport
                        };
                        // ShowModalAsync returns before the dialog closes, so the busy indicator
                        // is cleared in its callbacks.
                        this.ShowModalAsync(
                            "Import",
                            input,
                            null,
                            false,
                            (r) =>
                            {
                                ImportItemResult result = r as ImportItemResult;
                                if (result != null)
                                {
                                    if (dlSettings != null)
                                    {
                                        // The chosen path and type are saved for the next import.
                                        // After a successful import the current page is reloaded.
                                        dlSettings.LastImportPath = result.SourcePath;
                                        dlSettings.LastImportType = result.ImportType;
                                    }

                                    if (result.ImportSuccessful)
                                    {
                                        this.RefreshList();
                                    }
                                }
                                UnsetBusyIndicator();
                            },
                            (e) =>
                           {
                               UnsetBusyIndicator();
                               ShowUserMessage(e, () => { });
                           });
                        break;
                    case "ExportItem":
                        // Export works on the selected row. Its key becomes PkValue, the current
                        // pager filters are cloned into the input, and the last export path,
                        // schema and type come from the settings.
                        DataRowView row = this.PART_GrdList.SelectedItem as DataRowView;
                        if (row != null)
                        {
                            string keyValue = Convert.ToString(row[this.CurrentList.PrimaryKeyColumn]);
                            List<string> keys = new List<string>();
                            keys.Add(keyValue);
                            ExportItemInput exportItemInput = new ExportItemInput()
                            {
                                ExportItemName = mConfig.ItemName,
                                ExportListName = this.CurrentListName,
                                PkValue = string.Join(", ", keys)
                            };

                            if (this.mPagerSource.Filters != null)
                            {
                                exportItemInput.Parameters = this.mPagerSource.Filters.Clone() as DataParameters;
                            }

                            exportItemInput.LastExportPath = dlSettings?.LastExportPath;
                            exportItemInput.LastExportSchema = dlSettings?.LastExportSchema;
                            exportItemInput.LastExportType = dlSettings?.LastExportType ?? UIImportExportType.Excel;
                            exportItemInput.IsExcelExportEnabled = this.mConfig.ExcelImportExport;

                            GenericParamEntity entity = new GenericParamEntity();
                            // Parametri da passare alla export
                            entity.Parameters.Add(new DataParameter("ItemName", DataType.String, mConfig.ItemName));

                            this.ShowModalAsync(
                                "Export",
                                exportItemInput,
                                entity,
                                false,
                                (r) =>
                                {
                                    ExportItemResult result = r as ExportItemResult;
                                    if (result != null && dlSettings != null)
                                    {
                                        dlSettings.LastExportPath = result.ExportPath;
                                        dlSettings.LastExportSchema = result.ExportSchemaName;
                                        dlSettings.LastExportType = result.ExportType;
                                    }

                                    UnsetBusyIndicator();

                                    // After the export dialog closes, this window is activated
                                    // again through the dispatcher.
                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        return this.Activate();
                                    }, this.CancellationToken);
                                },
                                (e) =>
                                {
                                    UnsetBusyIndicator();
                                    ShowUserMessage(e, () => { });
                                });
                        }
                        else
                        {
                            // Without a selected row only a message is shown. Busy state is
                            // cleared here because the finally skips ExportItem.
                            this.ShowUserMessage(new TextItem("Selezionare il record da esportare"), (Action)null);
                            UnsetBusyIndicator();
                        }
                        break;
                    case "ZoomIn":
                    case "ZoomOut":
                    case "Execute":
                    case "ScaleToFit":
                    case "AdaptToScreen":
                    case "ShowRealSize":
                        // Document navigation actions are forwarded with their name.
                        ExecuteNavigazioneDocumentiAction(commandName, null);
                        break;
                    case "CardNavigate":
                        this.ExecuteOpenCardFromNavigazioneDocumenti(null);
                        break;
                    case "CustomizeDataList":

                        // Items managed through the SDK cannot be customized through the list
                        // manager; only a message is shown.
                        if (Config.IsFromSDK)
                        {
                            ShowUserMessage(new TextItem("Questa voce di menù è gestita tramite SDK, pertanto non è possibile personalizzare l'elenco dati tramite 'Gestione elenchi'."), () => { });
                            break;
                        }

                        OpenDataListViewConfigurator();

                        break;
                    default:
                        break;
                }
            }
            finally
            {
                // Import and ExportItem clear the busy indicator in their dialog callbacks, so it
                // is left set for them here.
                if (commandName != "ExportItem" && commandName != "Import")
                {
                    UnsetBusyIndicator();
                }

                mCommandInAction = false;
            }
        }

        private void DeleteTemplateAsync()
        {
            // Deletes the template selected in the ribbon menu. When none remain, the
            // application's DataListItem for this item is told to update its template list.
            DeleteTemplateAsyncCore(() =>
            {
                if (this.mConfig.Templates.Count == 0)
                {
                    // Scateno l'evento
                    DataListItem dataListItem = EstroApplication.Current.DataLists[this.mConfig.ItemName];
                    if (dataListItem != null)
                    {
                        dataListItem.UpdateTemplateList(mConfig.Templates);
                    }
                }
            });
        }

        /// <summary>
        /// Cancella un template della datalist
        /// </summary>
        protected void DeleteTemplateAsyncCore(Action callback = null)
        {
            // The template name is taken from the templates control. The template named base (any
            // case) cannot be deleted, an empty selection asks the user to pick one, and any other
            // name needs a Yes/No confirmation before the server delete.
            RibbonApplicationMenu ribbonMenu = this.mMainRibbon.ApplicationMenu as RibbonApplicationMenu;
            if (ribbonMenu != null)
            {
                // First throws when no templates entry exists.
                ApplicationMenuItem item = ribbonMenu.ItemsSource.OfType<ApplicationMenuItem>().First(a => a.ID == RibbonApplicationMenuItems_Templates);
                if (item != null)
                {
                    string templateName = ((UCTemplates)item.UIInstance).SelectedTemplateName;
                    if (templateName?.ToLower() == "base")
                    {
                        this.ShowUserMessage(new TextItem("Non è possibile cancellare il Template Base"),
                            UserMessageButton.OK,
                            result =>
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            }, this.ServiceExceptionHandler);
                        return;
                    }
                    else if (!string.IsNullOrEmpty(templateName))
                    {
                        this.ShowUserMessage(
                            new TextItem("Sei sicuro di voler cancellare il template '{0}'?", -1, templateName),
                            UserMessageButton.YesNo,
                            result =>
                            {
                                if (result == UserMessageResult.Yes)
                                {
                                    this.mServiceClient.Template.DeleteTemplateAsync(templateName, () =>
                                    {
                                        // After the server delete the local entry is found by item
                                        // and template name and removed. HasTemplate is cleared
                                        // when the list becomes empty, which disables
                                        // SelectTemplate, DeleteTemplate and MakeDefaultTemplate.
                                        TemplateEntity entity = mConfig.Templates.Find(tE => tE.ItemName.Equals(mConfig.ItemName) && tE.TemplateName.Equals(templateName));
                                        mConfig.Templates.Remove(entity);
                                        if (mConfig.Templates.Count == 0)
                                        {
                                            mConfig.HasTemplate = false;
                                        }
                                        ((UCTemplates)item.UIInstance).UpdateTemplateList();
                                        if (callback != null)
                                        {
                                            callback();
                                        }
                                        // Makes WPF re-evaluate command states with the new
                                        // template set.
                                        CommandManager.InvalidateRequerySuggested();
                                    });
                                }
                                else
                                {
                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                }
                            }, this.ServiceExceptionHandler);
                        return;
                    }
                    else
                    {
                        this.ShowUserMessage(new TextItem("Selezionare un template da cancellare"),
                                                    UserMessageButton.OK,
                                                    r => callback(), ServiceExceptionHandler);
                        return;
                    }
                }
            }
            // When the menu is not the Core type, the callback runs directly.
            if (callback != null)
            {
                callback();
            }
        }

        private void MakeDefaultTemplateAsync(bool showMessage, Action callback, string templateName = null)
        {
            // After the core step, the application's DataListItem and CardItem for this item are
            // told which template is now default, or the data list gets the empty list. The
            // callback runs in both branches.
            MakeDefaultTemplateAsyncCore(showMessage, templateName, () =>
            {
                if (this.mConfig.Templates.Count == 0)
                {
                    // Scateno l'evento
                    DataListItem dataListItem = EstroApplication.Current.DataLists[this.mConfig.ItemName];
                    if (dataListItem != null)
                    {
                        dataListItem.UpdateTemplateList(mConfig.Templates);
                    }
                    callback();
                }
                else
                {
                    // Scateno l'evento
                    DataListItem dataListItem = EstroApplication.Current.DataLists[this.mConfig.ItemName];
                    if (dataListItem != null)
                    {
                        // The default is the first template flagged TemplateDefault; none flagged
                        // means no update.
                        TemplateEntity defaultTemplate = this.mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                        if (defaultTemplate != null)
                        {
                            dataListItem.UpdateDefaultTemplateItem(defaultTemplate.TemplateName);
                        }
                    }
                    CardItem cardItem = EstroApplication.Current.Cards[this.mConfig.ItemName];
                    if (cardItem != null)
                    {
                        TemplateEntity defaultTemplate = mConfig.Templates.Where(a => a.TemplateDefault).FirstOrDefault();
                        if (defaultTemplate != null)
                        {
                            cardItem.UpdateDefaultTemplateItem(defaultTemplate.TemplateName);
                        }
                    }
                    callback();
                }
            });
        }

        protected void MakeDefaultTemplateAsyncCore(bool showMessage, string templateName = null, Action callback = null)
        {
            // An explicit templateName wins over the ribbon selection. With showMessage a Yes/No
            // confirmation comes before MakeDefaultTemplateInternal; No and an empty selection
            // only run the callback.
            RibbonApplicationMenu ribbonMenu = this.mMainRibbon.ApplicationMenu as RibbonApplicationMenu;
            if (ribbonMenu != null)
            {
                ApplicationMenuItem item = ribbonMenu.ItemsSource.OfType<ApplicationMenuItem>().First(a => a.ID == RibbonApplicationMenuItems_Templates);
                if (item != null)
                {
                    string internalTemplateName = ((UCTemplates)item.UIInstance).SelectedTemplateName;
                    // Se il templateName è ! null allora ha la precedenza rispetto a quello risolto mediante la ribbon
                    // Questa situazione si presenta perchè quando lanciamo l'evento dalla finestra da cui abbiamo salvato il
                    // template la ribbon potrebbe non essere ancora stata caricata con i nuovi template.
                    if (!string.IsNullOrWhiteSpace(templateName))
                    {
                        internalTemplateName = templateName;
                    }
                    if (!string.IsNullOrEmpty(internalTemplateName))
                    {
                        if (showMessage)
                        {
                            this.ShowUserMessage(
                                            new TextItem("Sei sicuro di voler rendere il modello '{0}' come predefinito per il Nuovo da Modello?", -1, internalTemplateName),
                                            UserMessageButton.YesNo,
                                            result =>
                                            {
                                                if (result == UserMessageResult.Yes)
                                                {
                                                    MakeDefaultTemplateInternal(item, mConfig, internalTemplateName, this.mServiceClient, callback);
                                                }
                                                else if (callback != null)
                                                {
                                                    callback();
                                                }
                                            }, this.ServiceExceptionHandler);
                        }
                        else
                        {
                            MakeDefaultTemplateInternal(item, mConfig, internalTemplateName, this.mServiceClient, callback);
                        }
                        return;
                    }
                    else
                    {
                        this.ShowUserMessage(new TextItem("Selezionare un template da rendere di default"),
                                                    UserMessageButton.OK,
                                                    r =>
                                                    {
                                                        if (callback != null)
                                                        {
                                                            callback();
                                                        }
                                                    },
                                                    this.ServiceExceptionHandler);
                        return;
                    }
                }
            }
            if (callback != null)
            {
                callback();
            }
        }

        private void MakeDefaultTemplateInternal(ApplicationMenuItem item, ITemplateConfig config, string templateName, DataListServiceClient manager, Action callback = null)
        {
            // All local default flags are cleared before the server call. The chosen template is
            // flagged again only when the server confirms, and only if it is found locally.
            config.Templates.ForEach(a => a.TemplateDefault = false);

            manager.Template.MakeDefaultTemplateAsync(templateName, () =>
            {
                // Quando il template risiede sul server il templateDefault modificato è un'informazione non di cache
                TemplateEntity entity = config.Templates.Find(tE => tE.ItemName.Equals(config.ItemName) && tE.TemplateName.Equals(templateName));
                if (entity != null)
                {
                    entity.TemplateDefault = true;
                }
                ((UCTemplates)item.UIInstance).UpdateTemplateList();
                if (callback != null)
                {
                    callback();
                }
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private string GetSelectedTemplateName()
        {
            // Reading the name also closes the application menu, so the menu is gone before the
            // insert starts.
            CloseApplicationMenu();
            return mSelectTemplateName;
        }

        private bool CanCommandExecute(string commandName)
        {
            // Evaluates each action from user security, the menu item's type and attribute, and
            // window state. Unknown names and a null name give false.
            try
            {
                if (!string.IsNullOrEmpty(commandName))
                {
                    switch (commandName)
                    {
                        case "Insert":
                            // Insert needs write access, the area's insert right and the menu's
                            // Insert right. Card and DataListCustomizable items also need an
                            // attribute other than OnlyModify or ModifyDelete.
                            bool en = !UserContextCore.Current.UserSecurity.ReadOnly &&
                                            UserContextCore.Current.GetSecurity(this.mMenuItemConfig.Area).ActionInsert &&
                                            UserContextCore.Current.GetUserMenuSecurity(this.mMenuItemConfig.Name, commandName);

                            // Se il tipo di dialogo è elenco allora non è importante verificare se l'attributo della card è readonly perchè
                            // l'operazione non comporta la scrittura su tabella ma su file
                            if (this.mMenuItemConfig.Type == ItemType.Card || this.mMenuItemConfig.Type == ItemType.DataListCustomizable)
                            {
                                en &= this.mMenuItemConfig.Attribute != CardAttribute.OnlyModify && this.mMenuItemConfig.Attribute != CardAttribute.ModifyDelete;
                            }
                            return en;
                        case "InsertModel":
                            // InsertModel uses the Insert rights, is never available for
                            // DataListCustomizable items, and also needs a default template name.
                            bool canExecute = !UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetSecurity(this.mMenuItemConfig.Area).ActionInsert && UserContextCore.Current.GetUserMenuSecurity(this.mMenuItemConfig.Name, "Insert");
                            if (this.mMenuItemConfig.Type == ItemType.DataListCustomizable)
                            {
                                return false;
                            }
                            else if (this.mMenuItemConfig.Type == ItemType.Card)
                            {
                                canExecute &= this.mMenuItemConfig.Attribute != CardAttribute.OnlyModify && this.mMenuItemConfig.Attribute != CardAttribute.ModifyDelete;
                            }
                            return canExecute && !string.IsNullOrWhiteSpace(mConfig.DefaultTemplateName);
                        case "Open":
                        case "Execute":
                            // Open and Execute need a selected row.
                            return this.PART_GrdList.SelectedItem != null;
                        case "SelectTemplate":
                            // SelectTemplate needs the insert rights and HasTemplate. Unlike
                            // Insert it does not check the read-only flag.
                            bool canExec = UserContextCore.Current.GetSecurity(this.mMenuItemConfig.Area).ActionInsert && UserContextCore.Current.GetUserMenuSecurity(this.mMenuItemConfig.Name, "Insert") && this.mConfig.HasTemplate;
                            if (this.mMenuItemConfig.Type == ItemType.Card || this.mMenuItemConfig.Type == ItemType.DataListCustomizable)
                            {
                                canExec &= this.mMenuItemConfig.Attribute != CardAttribute.OnlyModify && this.mMenuItemConfig.Attribute != CardAttribute.ModifyDelete;
                            }
                            return canExec;
                        case "DeleteTemplate":
                            if (UserContextCore.Current.UserSecurity.ReadOnly ||
                                UserContextCore.Current.UserSecurity.TemplateDeny ||
                                !this.mConfig.HasTemplate)
                            {
                                return false;
                            }
                            // When the templates control exists it decides. Without it deletion is
                            // allowed.
                            UCTemplates control = this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Templates) as UCTemplates;
                            if (control != null)
                            {
                                return control.CanDeleteTemplate();
                            }
                            return true;
                        case "MakeDefaultTemplate":
                            if (UserContextCore.Current.UserSecurity.ReadOnly ||
                                UserContextCore.Current.UserSecurity.TemplateDeny ||
                                !this.mConfig.HasTemplate)
                            {
                                return false;
                            }
                            // MakeDefaultTemplate also asks CanDeleteTemplate, and is disabled
                            // while the control does not exist.
                            UCTemplates uCTemplates = this.GetRibbonApplicationUIItemControl(RibbonApplicationMenuItems_Templates) as UCTemplates;
                            if (uCTemplates != null)
                            {
                                return uCTemplates.CanDeleteTemplate();
                            }
                            return false;
                        case "Refresh":
                            return true;
                        case "Import":
                            // Import uses the Insert rights; only Card items also check the
                            // attribute.
                            bool canImport = !UserContextCore.Current.UserSecurity.ReadOnly &&
                              UserContextCore.Current.GetSecurity(this.mMenuItemConfig.Area).ActionInsert &&
                                         UserContextCore.Current.GetUserMenuSecurity(this.mMenuItemConfig.Name, "Insert");

                            if (this.mMenuItemConfig.Type == ItemType.Card)
                            {
                                // Se il tipo di dialogo è elenco allora non è importante verificare se l'attributo della card è readonly perchè
                                // l'operazione non comporta la scrittura su tabella ma su file
                                canImport &= this.mMenuItemConfig.Attribute != CardAttribute.OnlyModify && this.mMenuItemConfig.Attribute != CardAttribute.ModifyDelete;
                            }
                            return canImport;
                        case "ExportItem":
                            // Export needs the export right and at least one row in the grid.
                            return !UserContextCore.Current.UserSecurity.ExportDeny && PART_GrdList.Items.Count > 0;
                        case "CustomizeDataList":
                            return true;
                        case "ZoomIn":
                        case "ZoomOut":
                        case "ScaleToFit":
                        case "AdaptToScreen":
                        case "ShowRealSize":
                        case "CardNavigate":
                            // Navigation actions follow the visibility of the navigation item.
                            return this.IsNavigationItemVisile();
                        default:
                            return false;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // After an exception this handler is detached from every binding, so later
                // requeries stop calling it. The error is shown and the command reports false.
                foreach (CommandBinding item in this.CommandBindings)
                {
                    item.CanExecute -= OnCommandCanExecute;
                }
                base.ShowUserMessage(ex, () => { });
                return false;
            }
        }

        /// <summary>
        /// Metodo scatenato dalla pressione del tasto indentato al click sulla card
        /// </summary>
        private void SelectRow()
        {
            // Raises OnSelectItem with the selected row. With no selection nothing happens.
            if (PART_GrdList.SelectedItem != null)
            {
                DataRowView selectedItem = PART_GrdList.SelectedItem as DataRowView;
                OnSelectItem(this, new SelectedRowEventArgs(selectedItem.Row));
            }
        }

        /// <summary>
        /// Caricamento del file delle impostazioni dell'item
        /// </summary>
        protected override void OnSettingsLoad()
        {
            // Loads this item's settings. When none exist or user settings are disabled, a new
            // settings object with one grid setting (filter operator panel visible) is used
            // instead.
            mSettings = UserSettings.Current.Load<DatalistSettings>(mMenuItemConfig.Name);

            // Carico una setting nuova con il nome Item per evitare il CTRL_LOAD_SETTING_FILE_FAILED
            if (mSettings == null || !this.IsUserSettingsEnabled)
            {
                mSettings = new DatalistSettings()
                {
                    Name = this.mMenuItemConfig.Name,
                    GridSettings = new List<GridSetting>() { new GridSetting() { IsFilterOperatorPanelVisibile = true } }
                };
            }

            DatalistSettings datalistSettings = mSettings as DatalistSettings;
            if (datalistSettings != null)
            {
                if (!string.IsNullOrEmpty(datalistSettings.ListName))
                {
                    // The saved view is restored through SetCurrentList, which falls back to the
                    // first view for an unknown or empty name; mConfig must be loaded here.
                    SetCurrentList(((DatalistSettings)this.mSettings).ListName);
                }
                else
                {
                    SetCurrentList("");
                }
                // Only the first grid setting is read, for the filter operator panel.
                GridSetting gridSetting = datalistSettings.GridSettings.FirstOrDefault();
                if (gridSetting != null)
                {
                    PART_GrdList.IsFilterOperatorPanelVisibile = gridSetting.IsFilterOperatorPanelVisibile;
                }
            }
            base.OnSettingsLoad();
        }

        protected override void OnSettingsSave()
        {
            ((DatalistSettings)this.mSettings).ListName = this.CurrentListName;
            WindowUtility.ReadGridSettings(this, PART_GrdList, this.mSettings);
            base.OnSettingsSave();
        }

        protected override object OnUICommandExecute(IUICommand command)
        {
            // Answers keyed requests from hosted controls after the base; a handled key sets
            // Processed. ShowCard and ShowUserMessage1, 4 and 5 block the calling thread until a
            // UI callback signals, and server errors come back as StopCallingThreadException.
            var result = base.OnUICommandExecute(command);
            if (!command.Processed)
            {
                Exception lastServerException = null;
                // A new manual-reset handle for each call. The blocking cases wait on it until
                // their dialog or server callback sets it.
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                switch (command.Key)
                {
                    case "CtrlGetFormatInfo":
                        // Params[0] is the name looked up in the user's format list; the
                        // FormatInfo is returned.
                        FormatInfo formatInfo = UserContext.Current.FormatInfoList[command.Params[0] as string];
                        result = formatInfo;
                        command.Processed = true;
                        break;
                    case "ShowCard":
                        // Creates the card through the dispatcher and shows it with Params[1] and
                        // Params[2]. The wait ends when it is shown or creation fails.
                        DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                        {
                            string itemName = command.Params[0] as string;
                            EstroApplication.Current.CreateCardAsync(itemName, r =>
                            {
                                r.Show(command.Params[1], command.Params[2]);
                                ewh.Set();
                            }, e =>
                            {
                                lastServerException = e;
                                ewh.Set();
                            });
                        }, this.mCTS.Token);
                        ewh.WaitOne();
                        // A creation failure is rethrown wrapped in StopCallingThreadException.
                        if (lastServerException != null)
                        {
                            throw new StopCallingThreadException(lastServerException);
                        }
                        command.Processed = true;
                        break;
                    case "CtrlCurrentChanged":
                        command.Processed = true;
                        break;
                    case "CtrlQueryAllowAction":
                        command.Processed = true;
                        break;
                    case "CtrlGetExportedGridFile":
                        // Params[0] goes to the selector's Init, Params[2] holds the grid's column
                        // definitions and Params[3] the grid's filters.
                        var columnSelector = new WPF.UserControls.ExcelColumnSelector();

                        ColumnDefinitions definitions = command.Params[2] as ColumnDefinitions;
                        Dictionary<string, List<EnumEntry>> enmDefinitions = new Dictionary<string, List<EnumEntry>>();
                        var filters = command.Params[3] as DataParameters;
                        // Collects enum entries for combo columns that name an enum, keyed by enum
                        // name, for the export request. Combos without an enum name are skipped.
                        foreach (AbstractDefinition item in definitions)
                        {
                            ComboDefinition cbx = item as ComboDefinition;
                            if (cbx != null)
                            {
                                // Lo associo a EnumHelper.GetEnums
                                string enumName = cbx.EnumName;
                                // Alcuni combo possono non avere un EnumName
                                if (!string.IsNullOrWhiteSpace(enumName))
                                {
                                    enmDefinitions[enumName] = EnumHelper.GetEnums(enumName);
                                }
                            }
                        }
                        if (mSettings != null)
                        {
                            // A saved row limit above the selector's MAX_ROWNUMBER replaces its
                            // default. After the dialog, a chosen limit above it is saved and
                            // anything else is stored as 0.
                            if (mSettings.ExcelMaxRowNumber > WPF.UserControls.ExcelColumnSelector.MAX_ROWNUMBER)
                            {
                                columnSelector.MaxRowNumber = mSettings.ExcelMaxRowNumber;
                            }
                        }
                        columnSelector.Init(definitions, command.Params[0].ToString(), null, "");
                        this.ShowChildWindowAsync(columnSelector, () =>
                        {
                            string excellFilePath = columnSelector.FilePath;
                            int maxRowNumber = columnSelector.MaxRowNumber;
                            if (mSettings != null)
                            {
                                if (maxRowNumber > WPF.UserControls.ExcelColumnSelector.MAX_ROWNUMBER)
                                {
                                    mSettings.ExcelMaxRowNumber = maxRowNumber;
                                }
                                else
                                {
                                    mSettings.ExcelMaxRowNumber = 0;
                                }
                            }

                            ColumnDefinitions currentDefinitions = columnSelector.CurrentDefinitions;
                            string exportTemplateName = columnSelector.ExcelTemplateName;
                            // Export runs only when the user chose to continue. The XML of the
                            // chosen columns goes to GetExportedFileAsync.
                            if (columnSelector.Continue)
                            {
                                // Richiamo l'esportazione in excel
                                string columnDefinitionsXml = ColumnDefinitionBuilder.ToXml(currentDefinitions);
                                this.GetExportedFileAsync(excellFilePath, columnDefinitionsXml, maxRowNumber, enmDefinitions, exportTemplateName, filters);

                                // Da qua in poi non diamo la possibilità all'utente di interagire
                                result = excellFilePath;
                            }
                        }, e => ServiceExceptionHandler(e));
                        command.Processed = true;
                        break;
                    case "CtrlRegisterAction":
                        // Returns the command binding handler for the named action, built with
                        // this window's handlers.
                        var eventHandler = WPF.Core.WindowUtility.GetActionCommandBinding((string)command.Params[0], this.GetType(), this.CommandBindings, OnCommandExecuted, OnCommandCanExecute);
                        command.Processed = true;
                        return eventHandler;
                    case "CtrlExecuteAction": // Esegue comando della windowbase
                        // Runs a window action by name through the same dispatcher as the ribbon.
                        CommandExecuted(command.Params[0] as string, null);
                        command.Processed = true;
                        break;
                    case "CtrlGetDetailContent":
                        {
                            // Params: 0 detail name, 3 row, 5 key value, 6 callback that receives
                            // the detail container. The container shares this window's pager
                            // source.
                            DataRowView dr = command.Params[3] as DataRowView;
                            object pkValue = command.Params[5];
                            Action<object> detailCallback = command.Params[6] as Action<object>;

                            string detailName = command.Params[0] as string;

                            IDetailContainer detailContainer = DetailContainerFactory.Create(detailName);
                            detailContainer.CommandReceiver = this;
                            detailContainer.ExceptionCallback = ServiceExceptionHandler;
                            ((DatalistDetailUC)detailContainer).PagerSource = this.mPagerSource;

                            // The row's key is read through a property descriptor for the view's
                            // primary key column.
                            object id = TypeHelper.GetPropertyDescriptor(dr, CurrentList.PrimaryKeyColumn).GetValue(dr);
                            detailContainer.Show(id, pkValue, () =>
                            {
                                detailCallback((IDetailContainer)detailContainer);
                            });
                            command.Processed = true;
                        }
                        break;
                    case "CtrlCloseDetailContent":
                        {
                            IDetailContainer detailContainer = command.Params[0] as IDetailContainer;
                            Action<bool, object> closeDetailCallback = command.Params[1] as Action<bool, object>;
                            // On close the caller's callback runs through the dispatcher, then the
                            // container is disposed.
                            detailContainer.Close((b, r) =>
                            {
                                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                                {
                                    if (closeDetailCallback != null)
                                    {
                                        closeDetailCallback(b, r);
                                    }

                                    IDisposable cmd = detailContainer;
                                    cmd?.Dispose();
                                },
                                this.CancellationToken);
                            }, e => ServiceExceptionHandler(e));
                        }
                        command.Processed = true;
                        break;
                    case "ShowUserMessage1": // ShowUserMessage
                        // ShowUserMessage1 shows an exception and waits until it is dismissed.
                        this.ShowUserMessage(command.Params[0] as Exception, () => ewh.Set(), DialogWindowMode.OnlyExternal);
                        ewh.WaitOne();
                        command.Processed = true;
                        break;
                    case "ShowUserMessage4": // ShowUserMessage
                        // ShowUserMessage4 shows a text and waits until it is dismissed.
                        this.ShowUserMessage(command.Params[0] as TextItem, () => ewh.Set());
                        ewh.WaitOne();
                        command.Processed = true;
                        break;
                    case "ShowUserMessage5": // ShowUserMessage
                        // Starts as Cancel, is replaced by the button pressed, and is returned
                        // after the wait. A dialog error is rethrown wrapped.
                        UserMessageResult resultUserMessage = UserMessageResult.Cancel;

                        this.ShowUserMessage(
                            command.Params[0] as TextItem,
                            (UserMessageButton)command.Params[1],
                            r =>
                            {
                                resultUserMessage = r;
                                ewh.Set();
                            },
                            ex =>
                            {
                                lastServerException = ex;
                                ewh.Set();
                            },
                            DialogWindowMode.OnlyExternal);
                        ewh.WaitOne();
                        if (lastServerException != null)
                        {
                            throw new StopCallingThreadException(lastServerException);
                        }
                        command.Processed = true;
                        return resultUserMessage;
                    case "ShowUserMessage6": // ShowUserMessage
                        // ShowUserMessage6 shows a message list without waiting.
                        this.ShowUserMessage(command.Params[0] as TextItem, command.Params[1] as MessageList);
                        command.Processed = true;
                        break;
                    case "CtrlPrepareWindowForGridDesigner":

                        try
                        {
                            Action<GrigDesignerOpenParameters> lockCallback = command.Params[1] as Action<GrigDesignerOpenParameters>;

                            // For the superuser, lists named ending with CreatedByMe or
                            // ModifiedByMe cannot be customized, and SDK lists ask for
                            // confirmation first and open the designer only on Yes.
                            string listPropertyPathForLock = this.CurrentListName;
                            // Limitazione per gli elenchi ByMe
                            if (UserContext.Current.User.ToLower() == "superuser")
                            {
                                if (this.CurrentListName.EndsWith("CreatedByMe") || this.CurrentListName.EndsWith("ModifiedByMe"))
                                {
                                    MessageList toUserML = new MessageList();
                                    toUserML.Add(new MessageItem("Questo elenco è generato automaticamente pertanto non è possibile procedere con la personalizzazione", -1, MessageType.Info));
                                    this.ShowUserMessage(new TextItem("Operazione non consentita"), toUserML);
                                    command.Processed = true;
                                    // This break inside the try leaves the switch; the finally
                                    // still sets Processed.
                                    break;
                                }

                                if (this.mConfig.IsFromSDK)
                                {
                                    this.ShowUserMessage(new TextItem("L'elenco è gestito tramite SDK e quindi non è possibile aggiungere nuove colonne.\nE' abilitata la personalizzazione grafica delle colonne che viene ereditata da tutti gli utenti.\nVuoi proseguire?"), UserMessageButton.YesNo, (r) =>
                                    {
                                        if (r == UserMessageResult.Yes)
                                        {
                                            this.DoCtrlPrepareWindowForGridDesigner(listPropertyPathForLock, lockCallback);
                                        }
                                    }, this.ShowExceptionInExternalWindow, DialogWindowMode.OnlyExternal);
                                    command.Processed = true;
                                    return null;
                                }
                            }

                            // Other users go straight to preparing the designer.
                            this.DoCtrlPrepareWindowForGridDesigner(listPropertyPathForLock, lockCallback);

                            command.Processed = true;
                            return null;
                        }
                        catch (Exception operationExceptioException)
                        {
                            // Errors are shown in an external window; the finally marks the
                            // command processed either way.
                            this.ShowUserMessage(operationExceptioException, null, DialogWindowMode.OnlyExternal);
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                        break;

                    case "CtrlNotifyWindowGridDesignerClosed":
                        {
                            // The designer closing clears the busy state left by
                            // DoCtrlPrepareWindowForGridDesigner.
                            if (IsBusy())
                            {
                                UnsetBusyIndicator();
                            }
                        }
                        command.Processed = true;
                        break;
                    case "CtrlOpenColumnSelector":
                        try
                        {
                            IListBinding designUIControl = command.Params[0] as IListBinding; //DataListColumnsEditor è il controllo su cui poi andrà applicata la definizione scelta con il designer...
                            Action<DataListViewCustomizationResult> openCSCallback = command.Params[1] as Action<DataListViewCustomizationResult>;

                            // The factory picks the selector for this window. Only a
                            // DataListGridColumnSelector gets the item name and view, and only
                            // then is its result kept for a later save.
                            IGridDesignerColumnSelector gridColumnSelector = GridDesignerColumnSelectorFactory.Create(this);
                            IDialogControl dLColumnSelector = gridColumnSelector as IDialogControl;

                            bool defineSDPView = false;
                            DataListGridColumnSelector datalistCS = gridColumnSelector as DataListGridColumnSelector;
                            if (datalistCS != null)
                            {
                                datalistCS.ItemName = this.MenuItemConfig.Name;
                                datalistCS.DataListView = this.CurrentList;
                                defineSDPView = true;
                                mLastDataListViewCustomizationResult = null;
                            }

                            gridColumnSelector.Init(designUIControl, new List<UIGridContainer>(), ShowExceptionInExternalWindow);

                            this.ShowChildWindowAsync(dLColumnSelector, () =>
                            {
                                try
                                {
                                    if (defineSDPView)
                                    {
                                        this.mLastDataListViewCustomizationResult = gridColumnSelector.Result;
                                    }

                                    // The caller's callback gets the result, or null when nothing
                                    // was chosen or an error occurred; busy state and wait cursor
                                    // are reset afterwards.
                                    if (gridColumnSelector.Result != null)
                                    { 
                                        openCSCallback.Invoke(gridColumnSelector.Result);
                                    }
                                    else
                                    {
                                        openCSCallback.Invoke(null);
                                    }
                                }
                                catch (Exception operationException)
                                {
                                    this.ShowUserMessage(operationException, null, DialogWindowMode.OnlyExternal);

                                    openCSCallback.Invoke(null);
                                }
                                finally
                                {
                                    this.SetBusyIndicator(0);
                                    EstroApplication.Current.UnsetWaitCursor();
                                }
                            },
                            e => { this.ShowUserMessage(e, null, DialogWindowMode.OnlyExternal); },
                            DialogWindowMode.OnlyExternal);
                        }
                        catch (Exception opException)
                        {
                            this.ShowUserMessage(opException, null, DialogWindowMode.OnlyExternal);
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                        break;
                    case "CtrlSaveUserGridCustomDefinition":
                        {
                            try
                            {
                                IListBinding designUIControl = command.Params[0] as IListBinding; //DataListColumnsEditor è il controllo su cui poi andrà applicata la definizione scelta con il designer...
                                IListBinding uiControl = command.Params[1] as IListBinding;
                                bool openDetailInModalWindow = (bool)command.Params[2];
                                List<string> userNameList = (List<string>)command.Params[3];
                                Action saveCallback = (Action)command.Params[4]; //Indica l'azione da eseguire in caso di avvenuto salvataggio delle nuove colonne su db
                                Action<Exception> saveExceptionCallback = (Action<Exception>)command.Params[5]; //In caso di errore nel salvataggio delle nuove colonne..

                                // Params: 0 designer control, 1 grid control, 2
                                // open-detail-in-modal flag, 3 user names, 4 save callback, 5 save
                                // error callback.
                                this.SaveGridCustomDefinition(designUIControl, uiControl, openDetailInModalWindow, userNameList, saveCallback, saveExceptionCallback);
                            }
                            catch (Exception opException)
                            {
                                this.ShowUserMessage(opException, null, DialogWindowMode.OnlyExternal);
                            }
                            finally
                            {
                                command.Processed = true;
                            }
                        }
                        break;
                    case "CtrlRemoveUserGridCustomDefinition":
                        {
                            IListBinding uiRemoveGridDefList = command.Params[0] as IListBinding;
                            string remGridDefUserName = command.Params[1] as string;
                            Action<bool> uiRemoveCallback = command.Params[2] as Action<bool>;

                            // The confirmation text depends on who is removing: one's own
                            // customization, another user's, or, for the superuser, both column
                            // and list customizations.
                            TextItem resRemMess = new TextItem("La personalizzazione delle colonne sarà rimossa, si vuole procedere con l'operazione?");
                            if (UserContext.Current != null)
                            {
                                if (UserContext.Current.User.ToLower() != remGridDefUserName.ToLower())
                                {
                                    resRemMess = new TextItem("La personalizzazione delle colonne per l'utente {0} sarà rimossa, si vuole procedere con l'operazione?", -1, remGridDefUserName);
                                }
                            }
                            if (UserContext.Current?.User.ToLower() == "superuser")
                            {
                                resRemMess = new TextItem("La personalizzazione delle colonne e dell'elenco dati sarà rimossa, si vuole procedere con l'operazione?");
                            }

                            this.ShowUserMessage(resRemMess, UserMessageButton.YesNo, (gridDesignerRemoveResult) =>
                            {
                                // Busy state and cursor are reset as soon as the user answers. On
                                // Yes the removal runs and the callback gets true, otherwise
                                // false.
                                this.SetBusyIndicator(0);
                                EstroApplication.Current.UnsetWaitCursor();

                                if (gridDesignerRemoveResult == UserMessageResult.Yes)
                                {
                                    this.RemoveGridCustomDefinition(uiRemoveGridDefList, remGridDefUserName, () =>
                                    {
                                        this.UnsetBusyIndicator();
                                        uiRemoveCallback(true);
                                    });
                                }
                                else
                                {
                                    uiRemoveCallback(false);
                                }
                            }, ex =>
                            {
                                this.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                uiRemoveCallback(false);
                            }, DialogWindowMode.OnlyExternal);

                            command.Processed = true;
                        }
                        break;
                    case "CtrlShowDesignerAdvancedSql":
                        {
                            IListBinding showDesingerAdvSqlUIControl = command.Params[0] as IListBinding;
                            bool advancedModeConfirmed = (bool)command.Params[1];
                            Action<DataListViewCustomizationResult> designerAdvancedSqlCloseCallback = (Action<DataListViewCustomizationResult>)command.Params[2];

                            // An already confirmed request opens the advanced SQL editor directly.
                            // Otherwise the user must accept that simple column mode will be
                            // turned off, and No returns null to the caller.
                            if (advancedModeConfirmed)
                            {
                                ShowDesingerAdvancedSql(showDesingerAdvSqlUIControl, designerAdvancedSqlCloseCallback);
                            }
                            else
                            {
                                this.ShowUserMessage(new TextItem("Utilizzando la modalità \"Sql Avanzata\" sarà possibile agire solo sulla SQL, \nla modalità di gestione colonne semplificata (tasto + e - sopra la colonna) verrà disabilita.\nVuoi proseguire? "), UserMessageButton.YesNo, (userMsgResult) =>
                                {
                                    if (userMsgResult == UserMessageResult.Yes)
                                    {
                                        ShowDesingerAdvancedSql(showDesingerAdvSqlUIControl, designerAdvancedSqlCloseCallback);
                                    }
                                    else
                                    {
                                        designerAdvancedSqlCloseCallback?.Invoke(null);
                                    }
                                }, ex =>
                                {
                                    base.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                }, DialogWindowMode.OnlyExternal);
                            }

                            command.Processed = true;
                        }
                        break;
                    case "CtrlGetUserGridSettings":
                        {
                            string itemName = command.Params[0] as string;
                            Action<Dictionary<string, UserGridDefinitions>> callback = command.Params[1] as Action<Dictionary<string, UserGridDefinitions>>;
                            Action<Exception> exceptionCallback = command.Params[2] as Action<Exception>;
                            // User grid settings are read through the grid service with the
                            // caller's callbacks.
                            GetUserGridSettings(this.mServiceClient.Grid, itemName, callback, exceptionCallback);
                            command.Processed = true;
                        }
                        break;
                    case "CtrlApplyUserGridDefinitions":
                        {
                            IListBinding datagrid = command.Params[0] as IListBinding;
                            UserGridDefinitions def = (UserGridDefinitions)command.Params[1];
                            MessageList messages = new MessageList();
                            // Applies the definitions to the given grid and shows any errors.
                            WindowUtility.ApplyUserGridDefinitions(def, datagrid, this, messages, false);
                            if (messages.HasErrors)
                            {
                                this.ShowUserMessage(new TextItem("Personalizzazione utente"), messages);
                            }
                            command.Processed = true;
                            break;
                        }
                    case "CtrlVerifySql":
                        {
                            string msg = command.Params[0] as string;
                            // Validates the SQL text in Params[0] and returns the result directly.
                            var sqlValidationResult = SqlSelectHelper.ValidateSql(msg, "");
                            command.Processed = true;
                            return sqlValidationResult;
                        }
                    case "CtrlShowConditionalFormattingEditor":
                        {
                            IListBinding uiControl = command.Params[0] as IListBinding;
                            List<UserFormatCondition> dbConditions = mConfig.FormatConditions;
                            // The editor works on the config's format conditions and writes the
                            // edited list back into mConfig.
                            ShowConditionalFormattingEditor(this.mServiceClient.Grid, this.CurrentListName, uiControl, dbConditions, c => mConfig.FormatConditions = c, ServiceExceptionHandler);
                            command.Processed = true;
                            break;
                        }
                    case "CtrlCalculateRangeConditionBounds":
                        {
                            List<string> overrideColumns = command.Params[1] as List<string>;
                            DataParameters rangeFilters = command.Params[2] as DataParameters;
                            var callback = command.Params[3] as Action<List<RangeConditionBound>>;
                            // Range bounds are computed on the server for the current list,
                            // columns and filters; errors are shown externally.
                            this.mServiceClient.Grid.CalculateRangeBounds
                            (
                                this.CurrentListName,
                                RangeConditionPagedData.Datalist,
                                typeof(DataRow),
                                overrideColumns,
                                rangeFilters,
                                callback,
                                ex =>
                                {
                                    ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                                }
                            );
                            command.Processed = true;
                            break;
                        }
                    case "CtrlIsWindowShortcut":
                        {
                            // Reports that no shortcut belongs to this window.
                            command.Processed = true;
                            return false;
                        }
                    case "Ctrl_AutoCompleteAsync":
                        {
                            // Autocomplete is forwarded to the server with the caller's five
                            // parameters unchanged.
                            mServiceClient.Controls.ESAutoCompleteReadAsync((string)command.Params[0], (string)command.Params[1], (DataParameters)command.Params[2], (Action<List<AutoCompleteItem>>)command.Params[3], (Action<Exception>)command.Params[4]);
                            command.Processed = true;
                            break;
                        }
                    default:
                        break;
                }
            }
            return result;
        }

        private void DoCtrlPrepareWindowForGridDesigner(string listPropertyPathForLock, Action<GrigDesignerOpenParameters> lockCallback)
        {
            // Builds the open parameters for the grid designer and hands them to lockCallback. A
            // busy window returns without calling it. The busy state set here stays until
            // CtrlNotifyWindowGridDesignerClosed.
            if (IsBusy())
            {
                return;
            }

            SetBusyIndicator(-1);
            EstroApplication.Current.UnsetWaitCursor();
            GridDefinitionInfo info = GetUserGridDefinitions()?.GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == listPropertyPathForLock);
            GrigDesignerOpenParameters openParam = new GrigDesignerOpenParameters();
            // A saved definition for this list provides owner and delete right. Without one,
            // catalog lists are owned by SuperUser and only the superuser may delete.
            if (info != null)
            {
                openParam.CustomizationOwner = info.Owner;
                openParam.CanDelete = info.CanDelete;
                openParam.CanChangeOpenDetailInModalWin = false;
            }
            else
            {
                openParam.CanChangeOpenDetailInModalWin = false;
                openParam.CanDelete = false;
                if (CurrentList.IsFromCatalog)
                {
                    openParam.CustomizationOwner = "SuperUser";
                    openParam.CanDelete = UserContext.Current.User.ToLower() == "superuser";
                }
            }

            openParam.IsFromSDK = this.Config.IsFromSDK;

            // Column removal and advanced SQL are enabled only for the superuser with module 98 on
            // non-SDK lists. Saving for other users is then disabled, and catalog lists created as
            // new cannot be deleted.
            if (UserContext.Current.User.ToLower() == "superuser" && UserContextCore.Current.IsModuleActive(98) && this.Config.IsFromSDK == false)
            {
                // Definisco il delegate per l'eliminazione di una specifica colonna
                openParam.RemoveColumnDelegate = this.ColumnDesignerRemoveColumn;

                // Viste personalizzate SQL
                openParam.EnableAdvancedSql = true;
                openParam.UseSimpleMode = this.CurrentList.UseSimpleMode;

                openParam.DisableSaveForOTherUser = openParam.EnableAdvancedSql;
                if (this.CurrentList.IsFromCatalog && this.CurrentList.IsCustomNew)
                {
                    openParam.CanDelete = false; //disabilitazione del pulsante delete
                }
            }

            lockCallback(openParam);
            // The designer session starts without an earlier customization result.
            mLastDataListViewCustomizationResult = null;
        }

        /// <summary>
        /// Richiama la finestra per la definizione della SQL Avanzata
        /// </summary>
        /// <param name="showDesingerAdvSqlUIControl"></param>
        /// <param name="designerAdvancedSqlCloseCallback"></param>
        private void ShowDesingerAdvancedSql(IListBinding showDesingerAdvSqlUIControl, Action<DataListViewCustomizationResult> designerAdvancedSqlCloseCallback)
        {
            // Opens the advanced SQL editor on the current view, seeded with the last
            // customization result. On close, a delete request first removes the user's
            // customization, a normal result is kept for saving, and no result gives null; the
            // editor's children are disposed in each case.
            DataListAdvancedSqlEditor advSqlEditor = new DataListAdvancedSqlEditor();
            advSqlEditor.Init(Config.ItemName, CurrentList, this.mServiceClient, mLastDataListViewCustomizationResult);
            this.ShowChildWindowAsync(advSqlEditor, () =>
            {
                if (advSqlEditor.Result != null)
                {
                    if (advSqlEditor.Result.DeleteAdvancedSql)
                    {
                        SetBusyIndicator(-1);
                        //Cancello la sql avanzata...
                        RemoveGridCustomDefinition(showDesingerAdvSqlUIControl, UserContext.Current.User, () =>
                        {
                            UnsetBusyIndicator();
                            designerAdvancedSqlCloseCallback?.Invoke(advSqlEditor.Result);
                            WindowUtility.RecursiveActionOnChildren(advSqlEditor, WindowUtility.DisposeActionRoutine);
                        });
                    }
                    else
                    {
                        mLastDataListViewCustomizationResult = advSqlEditor.Result;
                        designerAdvancedSqlCloseCallback?.Invoke(advSqlEditor.Result);
                        WindowUtility.RecursiveActionOnChildren(advSqlEditor, WindowUtility.DisposeActionRoutine);
                    }
                }
                else
                {
                    designerAdvancedSqlCloseCallback?.Invoke(null);
                    WindowUtility.RecursiveActionOnChildren(advSqlEditor, WindowUtility.DisposeActionRoutine);
                }
            }, ex =>
            {
                this.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                designerAdvancedSqlCloseCallback?.Invoke(null);
            }, DialogWindowMode.OnlyExternal);
        }

        private void ColumnDesignerRemoveColumn(string columnName, List<AbstractDefinition> definitions, Action<bool> callback)
        {
            // Asks the server to remove a column from the list structure, sending the remaining
            // properties. On success the returned SQL and the definitions become the pending
            // result in simple mode and the callback gets true; errors give false.
            this.mServiceClient.RemoveColumnFromListNameStructureAsync(this.CurrentListName, columnName, definitions.Select(a => a.Property).ToList(), (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    this.ShowUserMessage(new TextItem("Operazione fallita"), result.MessageList);
                    callback.Invoke(false);
                }
                else
                {
                    this.mLastDataListViewCustomizationResult = new DataListViewCustomizationResult()
                    {
                        Sql = result.Data.Get<string>("Sql"),
                        SelectedColumns = definitions,
                        UseSimpleMode = true
                    };
                    callback.Invoke(true);
                }
            }, (ex) =>
            {
                this.ShowExceptionInExternalWindow(ex);
                callback.Invoke(false);
            });
        }

        private void ShowExceptionInExternalWindow(Exception ex)
        {
            this.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
        }

        /// <summary>
        /// Restituisce il record correntemente in visualizzazione.
        /// </summary>
        /// <returns>DataRow rappresntativo del record correntemente visualizzato</returns>
        public void GetCurrentItemAsync(Action<DataRow> callback)
        {
            try
            {
                // Returns the selected row through the callback. With no selection the cast gives
                // null; the exception then gets debug info and is rethrown.
                DataRowView dataRow = this.PART_GrdList.SelectedItem as DataRowView;
                callback(dataRow.Row);
            }
            catch (Exception ex)
            {
                AddDebugInfo(ex);
                throw;
            }
        }

        /// <summary>
        /// Determina se è possibile visualizzare il record precedente rispetto 
        /// a quello correntemente in visualizzazione.
        /// </summary>
        /// <returns>True indica è possibile passare la record precedente</returns>
        public bool CanShowPrevious()
        {
            // Like CanGetPrevious but also requires loaded page data. Index −1 (no selection) on
            // page 1 also counts as having no previous row.
            if (this.mPagerSource == null || this.mPagerSource.PagedData == null || this.PART_GrdList == null)
            {
                return false;
            }

            if (mPagerSource.PagedData.Page == 1 && PART_GrdList.SelectedIndex <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determina se è possibile visualizzare la record successivo rispetto 
        /// a quello correntemente in visualizzazione.
        /// </summary>
        /// <returns>True indica è possibile passare la record successivo</returns>
        public bool CanShowNext()
        {
            // Same three end cases as CanGetNext, plus the check for loaded page data. Case 3 with
            // 20 records, 11 items on page 2 of 3 and the last row selected gives 20 − 10 × 2 = 0,
            // so false.
            if (this.mPagerSource == null || this.mPagerSource.PagedData == null || this.PART_GrdList == null)
            {
                return false;
            }

            // Caso 1: ultima pagina e posizione == count
            if (mPagerSource.PagedData.Page == mPagerSource.PagedData.Pages && this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
            {
                return false;
            }

            // Caso 2: pagina 1 di 2 e records == count e posizione == count
            if (mPagerSource.PagedData.Pages == 2 &&
                mPagerSource.PagedData.Records == this.PART_GrdList.Items.Count &&
                this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
            {
                return false;
            }

            // Caso 3: non ultima pagina e records - (count -1) * pagina == 0 e posizione == count
            if (mPagerSource.PagedData.Page != mPagerSource.PagedData.Pages &&
                    mPagerSource.PagedData.Records - (this.PART_GrdList.Items.Count - 1) * mPagerSource.PagedData.Page == 0 &&
                    this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
            {
                return false;
            }

            return true;
        }

        public void RefreshAndRepositionAsync(object primaryKey, Action callback)
        {
            // With no key, the current page is reloaded. With a key, the pager finds and reads the
            // page holding it. The matching row, or else the page's first row, becomes
            // mNextItemToSelect and is selected once containers exist; the callback runs right
            // away, before that selection.
            try
            {
                //Verifico se la riga è negli elementi visibili
                if (primaryKey == null)
                {
                    this.RefreshAsync(callback);
                }
                else
                {
                    this.mPagerSource.FindAndReadAsync(this.CurrentListName, primaryKey, r =>
                    {
                        // A cancelled token skips everything, including the callback.
                        if (!CancellationToken.IsCancellationRequested)
                        {
                            var v = mPagerSource.PagedData.DataTable.DefaultView;
                            // Keys are compared with object Equals, so the boxed types must match:
                            // a boxed int 5 does not equal a boxed long 5.
                            DataRowView toFind = v.OfType<DataRowView>().FirstOrDefault(a => a[CurrentList.PrimaryKeyColumn].Equals(primaryKey));
                            mNextItemToSelect = null;

                            if (toFind != null)
                            {
                                mNextItemToSelect = toFind;
                            }
                            //pezza riga aggiunta alla fine
                            else if (toFind == null && v.Count > 0)
                            {
                                mNextItemToSelect = v[0];
                            }

                            if (mNextItemToSelect != null)
                            {
                                this.PART_GrdList.ItemContainerGenerator.StatusChanged += PART_GrdListItemContainerGeneratorStatusChanged;
                            }

                            callback();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                AddDebugInfo(ex);
                throw;
            }
        }

        private void PART_GrdListItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Selects mNextItemToSelect only if the grid still contains it, then posts
            // mRepositionEndCallback. Both fields are cleared whether or not the row was found.
            if (PART_GrdList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.PART_GrdList.ItemContainerGenerator.StatusChanged -= PART_GrdListItemContainerGeneratorStatusChanged;
                if (mNextItemToSelect != null && this.PART_GrdList.Items.Contains(mNextItemToSelect))
                {
                    this.PART_GrdList.SelectedItem = mNextItemToSelect;
                    if (mRepositionEndCallback != null)
                    {
                        this.Dispatcher.SafeBeginInvoke(this.mRepositionEndCallback, CancellationToken);
                    }
                }
                // pulizia
                mNextItemToSelect = null;
                mRepositionEndCallback = null;
            }
        }

        internal void RefreshAndShowOther(object primaryKey, Action endCallback)
        {
            // Chooses the row to show after the record shown elsewhere changes or disappears. If
            // the selected row has this key, or the key is null, a neighbour is chosen and the
            // page reloaded. rehresh then looks it up and schedules selection, and endCallback is
            // posted after selection.
            DataRowView selectedItem = (DataRowView)this.PART_GrdList.SelectedItem;
            object pkToSelect = null;
            // With no key to select, the grid is emptied and endCallback runs at once.
            Action rehresh = () =>
            {
                if (pkToSelect != null)
                {
                    var v = mPagerSource.PagedData.DataTable.DefaultView;
                    if (v != null)
                    {
                        DataRowView toFind = v.OfType<DataRowView>().FirstOrDefault(a => a[CurrentList.PrimaryKeyColumn].Equals(pkToSelect));
                        mNextItemToSelect = toFind;
                        if (toFind != null)
                        {
                            mNextItemToSelect = toFind;
                            this.PART_GrdList.ItemContainerGenerator.StatusChanged += PART_GrdListItemContainerGeneratorStatusChanged;
                        }
                    }
                }
                else if (endCallback != null)
                {
                    this.PART_GrdList.ItemsSource = null;
                    endCallback();
                }
            };

            // Se il record è ancora in lista allora visualizzo il relativo dettaglio
            if (selectedItem != null)
            {
                if (selectedItem[CurrentList.PrimaryKeyColumn].Equals(primaryKey) || primaryKey == null) // Non è cambiato nulla quindi non faccio nessuna operazione 
                                                                                                         // Oppure il record non è più visibile quindi lo rimuovo dalla lista.
                {
                    // At the last row the previous row is chosen: with 10 items and index 9, row
                    // 8's key is used.
                    if (this.PART_GrdList.SelectedIndex > 0 && this.PART_GrdList.SelectedIndex == this.PART_GrdList.Items.Count - 1)
                    {
                        // Non sono presenti record disponibili quindi visualizzo la riga precendente
                        selectedItem = (DataRowView)this.PART_GrdList.Items[this.PART_GrdList.SelectedIndex - 1]; //Visualizzo la pezza
                        pkToSelect = selectedItem[CurrentList.PrimaryKeyColumn];
                        this.mRepositionEndCallback = endCallback; // Salvo il delegate che poi verrà chiamato alla fine dell'operzione RefresAsync
                        this.RefreshAsync(rehresh);
                    }
                    else if (this.PART_GrdList.SelectedIndex >= 0)
                    {
                        // pagina ancora presente ci spostiamo sulla riga successiva a quella che abbiamo cancellato...
                        if (this.PART_GrdList.Items.Count > 1)
                        {
                            selectedItem = (DataRowView)this.PART_GrdList.Items[this.PART_GrdList.SelectedIndex + 1]; //Visualizzo la pezza
                            pkToSelect = selectedItem[CurrentList.PrimaryKeyColumn];
                        }
                        this.mRepositionEndCallback = endCallback; // Salvo il delegate che poi verrà chiamato alla fine dell'operzione RefresAsync
                        this.RefreshAsync(rehresh);
                    }
                }
                else if (this.PART_GrdList.SelectedItem != null)
                {
                    // Recupero la chiave se già caricato in memoria evito la chiamata al server..
                    DataRowView next = (DataRowView)this.PART_GrdList.SelectedItem;
                    // When the selected row's key differs from primaryKey, that row is kept and
                    // reselected after the refresh.
                    pkToSelect = next[CurrentList.PrimaryKeyColumn];
                    this.mRepositionEndCallback = endCallback; // Salvo il delegate che poi verrà chiamato alla fine dell'operzione RefresAsync
                    this.RefreshAsync(rehresh);
                }
            }
            else
            {
                // With nothing selected, rehresh runs without a refresh.
                rehresh.Invoke();
            }
        }

        /// <summary>
        /// Ricarica la lista con i dati sul server
        /// </summary>
        internal void RefreshList()
        {
            // Reloads the page shown, with no completion callback; used after a successful import.
            if (this.mPagerSource != null)
            {
                this.mPagerSource.GetPageAsync(this.mPagerSource.PagedData.Page, null, ServiceExceptionHandler);
            }
        }

        /// <summary>
        /// Ricarica la lista con i dati sul server
        /// </summary>
        private void RefreshAsync(Action callback)
        {
            if (this.mPagerSource != null)
            {
                // Same as RefreshList with a completion callback. PagedData must already be
                // loaded.
                this.mPagerSource.GetPageAsync(this.mPagerSource.PagedData.Page, callback, ServiceExceptionHandler);
            }
        }

        internal void ShowModalAsync(string itemName, object clientInput, GenericParamEntity serverInput, bool isReadonly, Action<object> callback, Action<Exception> exceptionCallback)
        {
            // Through the dispatcher, creates the named modal item, loads its window, passes
            // server and client inputs, makes this window its owner and shows it over an overlay.
            // On close the overlay is hidden and the window's Output goes to the callback.
            // Creation errors reset the cursor and go to exceptionCallback.
            DispatcherExt.SafeInvoke(this.Dispatcher, () =>
            {
                EstroApplication.Current.SetWaitCursor();
                EstroApplication.Current.CreateModalAsync(itemName, (item) =>
                {
                    item.SourceEntity = null;
                    item.LoadWindowAsync((win) =>
                    {
                        EstroApplication.Current.UnsetWaitCursor();
                        ShowModalOverlayArea();
                        win.InputEntity = null;
                        win.ServerParam = serverInput;
                        win.ClientParam = clientInput;
                        win.ShowInTaskbar = false;
                        win.Owner = this;
                        win.ShowItem(() =>
                        {
                            this.HideModalOverlayArea();
                            callback(win.Output);
                            HideNotificationMessages();
                        }, false);
                    });
                }, (e) =>
                {
                    EstroApplication.Current.UnsetWaitCursor();
                    exceptionCallback(e);
                });
            }, this.mCTS.Token);
        }

        private void Init(DataListPagerSource pagerSource, DataListConfig config, MenuItemConfig menuItemConfig)
        {
            // Points the pager at the default view and keeps CurrentListName from the settings
            // when set, otherwise the first view's name.
            this.mPagerSource = pagerSource;
            this.mPagerSource.ListName = config.DefaultView.ListName;

            mConfig = config;

            if (string.IsNullOrEmpty(CurrentListName))
            {
                CurrentListName = mConfig.Views.FirstOrDefault()?.ListName;
            }
            this.mMenuItemConfig = menuItemConfig;
        }

        private void ReadFirstPage()
        {
            // Refresh path: resets filters and sorting while holding fields, reapplies online
            // days, asks for a binding check and reloads page 1 through OnFirstPageLoaded.
            this.PART_GrdList.HoldFields = true;
            this.PART_GrdList.ResetFilters();
            this.PART_GrdList.HidePagerRowsNumber();
            this.PART_GrdList.ResetSortingCriteria();
            SetDatalistOnlineDays(CurrentList);
            this.mCheckBinding = true;

            SetBusyIndicator(-1);
            this.PART_GrdList.DisableBusyIndicator = true;

            this.mPagerSource.GetPageAsync(1, this.OnFirstPageLoaded, ServiceExceptionHandler);
        }

        public void ShowItem()
        {
            // Calls after close or dispose do nothing.
            if (mDisposed || mClosedExcuted)
            {
                return;
            }

            bool alreadyOpened = false;
            try
            {
                // datalist lato server
                if (this.mConfig == null)
                {
                    this.mServiceClient.ReadConfigAsync((c) =>
                    {
                        if (!mDisposed && !mClosedExcuted)
                        {
                            this.mConfig = c;
                            this.Show();
                        }
                    });
                }
                else
                {
                    alreadyOpened = true;
                    if (this.WindowState == WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Normal;
                    }
                    this.Visibility = Visibility.Visible;
                    this.Activate();
                }
                EstroApplication.Current.UnsetWaitCursor();
            }
            catch (Exception ex)
            {
                // The state flags are attached to the exception before it is shown.
                ex.AddInfo("mDisposed", mDisposed);
                ex.AddInfo("mClosedExcuted", mClosedExcuted);
                ex.AddInfo("alreadyOpened", alreadyOpened);
                this.ShowUserMessage(ex, () => { });
            }
        }

        private void RemoveGridCustomDefinition(IListBinding uiControl, string userName, Action callback)
        {
            try
            {
                // The customization is keyed by the menu item name with the DL@ prefix and the
                // current list name. For the superuser the refresh after removal goes through
                // DatalistGetCustomization, so a new config can be taken in.
                GridCustomDefinitionParameters parameters = new GridCustomDefinitionParameters()
                {
                    ItemName = "DL@" + this.MenuItemConfig.Name,
                    PropertyPath = this.CurrentListName,
                    UserName = userName,
                    UIControl = uiControl,
                    SaveCallback = callback,
                    SaveExceptionCallback = ex =>
                    {
                        this.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                    },
                    GridServiceClient = this.mServiceClient.Grid,
                    UpdateConfigDelegate = UpdateConfig,
                    UnboundWindow = true
                };

                if (UserContext.Current?.User.ToLower() == "superuser")
                {
                    parameters.AlternativeRefreshColumnDefinitions = (result, datalistGetColunDefinition) => { DatalistGetCustomization(result, datalistGetColunDefinition, parameters); };
                }

                RemoveGridCustomDefinition(parameters);
            }
            catch (Exception ex)
            {
                if (this.mMenuItemConfig != null)
                {
                    ex.AddInfo("DataList", this.mMenuItemConfig.Name);
                }
                this.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
            }
        }

        private void SaveGridCustomDefinition(
            IListBinding designUIControl,
            IListBinding uiControl,
            bool openDetailInModalWindow,
            List<string> userNameList,
            Action saveCallback,
            Action<Exception> saveExceptionCallback)
        {
            try
            {
                // No user name is sent because data lists share one file. The designer's columns,
                // the current grid definitions and the pending customization result are included,
                // with simple mode when no result is pending.
                GridCustomDefinitionParameters parameters = new GridCustomDefinitionParameters()
                {
                    ItemName = "DL@" + this.MenuItemConfig.Name,
                    PropertyPath = this.CurrentListName,
                    UserName = null, // Nelle datalst abbiamo un unico file condiviso per tutti gli utenti
                    DesignUIControl = designUIControl,
                    UIControl = uiControl,
                    OpenDetailInModalWindow = openDetailInModalWindow,
                    SaveCallback = saveCallback,
                    SaveExceptionCallback = saveExceptionCallback,
                    XamlColumnDefitions = this.PART_GrdList.ColumnDefinitions,
                    GridServiceClient = this.mServiceClient.Grid,
                    userGridDefinitions = this.mConfig.UserGridDefinitions,
                    UpdateConfigDelegate = UpdateConfig,
                    UnboundWindow = true,

                    DataListViewCustomization = new DataListViewCustomization()
                    {
                        Sql = this.mLastDataListViewCustomizationResult?.Sql,
                        UseSimpleMode = this.mLastDataListViewCustomizationResult?.UseSimpleMode ?? true,
                        TableName = this.mLastDataListViewCustomizationResult?.TableName,
                        PrimaryKey = this.mLastDataListViewCustomizationResult?.PrimaryKey
                    }
                };

                if (UserContext.Current?.User.ToLower() == "superuser")
                {
                    parameters.AlternativeRefreshColumnDefinitions = (result, datalistGetColunDefinition) => { DatalistGetCustomization(result, datalistGetColunDefinition, parameters); };
                }
                SaveGridCustomDefinition(userNameList, parameters);
            }
            catch (Exception ex)
            {
                // Errors go to the caller's error callback when one is given, otherwise to an
                // external message.
                if (saveExceptionCallback != null)
                {
                    saveExceptionCallback(ex);
                }
                else
                {
                    this.ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                }
            }
        }

        private void DatalistGetCustomization(ResultEntity result, Action<UserGridDefinitions> datalistGetColunDefinition, GridCustomDefinitionParameters parameters)
        {
            // Applies what the server returned after a save or removal. #NewConfig replaces
            // mConfig and resets the config cache; #NewUserGridDefinitions updates the config and
            // the caller; #NewListName repoints the parameters and rebinds the panel at the same
            // index.
            if (result.Data.Contains("#NewConfig"))
            {
                var newConfig = (DataListConfig)SerializeHelper.DataContractDeserialize(result.Data.Get<string>("#NewConfig"));
                this.mServiceClient.ResetConfigCache();
                this.mConfig = newConfig;

                // Without a new list name the panel is rebuilt and the first view selected, which
                // reloads it through SelectionChanged.
                if (!result.Data.Contains("#NewListName"))
                {
                    this.panelList.ItemsSource = this.mConfig.Views.Where(a => !a.IsESCodeOnly).ToList();
                    this.panelList.SelectedIndex = 0;
                }
            }
            if (result.Data.Contains("#NewUserGridDefinitions"))
            {
                var newUserGridDefinitions = (UserGridDefinitions)SerializeHelper.DataContractDeserialize(result.Data.Get<string>("#NewUserGridDefinitions"));
                parameters.UpdateConfigDelegate(newUserGridDefinitions);
                datalistGetColunDefinition(newUserGridDefinitions);
            }
            if (result.Data.Contains("#NewListName"))
            {
                parameters.PropertyPath = result.Data.Get<string>("#NewListName");
                // Rebinding ItemsSource resets the selection, so the index is saved first and
                // restored.
                int savedIndex = this.panelList.SelectedIndex;
                this.panelList.ItemsSource = this.mConfig.Views.Where(a => !a.IsESCodeOnly).ToList();
                this.panelList.SelectedIndex = savedIndex;
            }
            else if (this.CurrentList == null)
            {
                this.panelList.ItemsSource = this.mConfig.Views.Where(a => !a.IsESCodeOnly).ToList();
                this.panelList.SelectedIndex = 0;
            }
            else
            {
                this.OnFirstPageLoaded();
            }
        }

        private void UpdateConfig(UserGridDefinitions userGridDefinitions)
        {
            // Used by the save and remove flows to store new grid definitions in the config.
            this.mConfig.UserGridDefinitions = userGridDefinitions;
        }

        private UserGridDefinitions GetUserGridDefinitions()
        {
            // Null when the config holds no definitions; mConfig itself must be set.
            if (this.mConfig.UserGridDefinitions != null)
            {
                return this.mConfig.UserGridDefinitions;
            }

            return null;
        }

        private void OpenDataListViewConfigurator()
        {
            // Opens the list manager. When it returns an updated config, that config replaces
            // mConfig, the cache is reset and the view panel is rebound.
            DataListViewConfigurator dataListConfigurator = new DataListViewConfigurator();
            dataListConfigurator.Init(this.Config.ItemName, this.mServiceClient, this.ShowExceptionInExternalWindow);

            this.ShowChildWindowAsync(dataListConfigurator, () =>
             {
                 if (dataListConfigurator.UpdatedConfig != null)
                 {
                     this.mConfig = dataListConfigurator.UpdatedConfig;

                     this.mServiceClient.ResetConfigCache();

                     this.Dispatcher.SafeInvoke(() =>
                     {
                         // Setting the index to −1 first means selecting index 0 raises
                         // SelectionChanged even when the first view was already selected, so page
                         // 1 is reloaded.
                         this.panelList.SelectedIndex = -1;
                         this.panelList.ItemsSource = this.mConfig.Views.Where(a => !a.IsESCodeOnly).ToList();
                         this.panelList.SelectedIndex = 0;
                     }, this.CancellationToken);
                 }
             }, e =>
             {
                 this.ShowExceptionInExternalWindow(e);
             }, DialogWindowMode.OnlyExternal);
        }

        internal override ITemplateConfig GetTemplateConfig()
        {
            // The base's template handling works on the data list config.
            return this.mConfig;
        }
    }
}
