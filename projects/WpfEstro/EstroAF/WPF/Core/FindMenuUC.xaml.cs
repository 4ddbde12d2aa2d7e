/*
 * Provides a search panel with two tabbed lists: menu entries fetched by an asynchronous "Menu"
 * autocomplete query, and links supplied through the ItemLinks dependency property and filtered
 * locally by description. OnInitialized wires the lists, the search box and the view buttons, and
 * OnApplyTemplate creates the query behaviour before selecting the first tab, which triggers the
 * first refresh. Searching or switching tabs goes through RefreshViews, which starts a new query
 * only for the menu tab and only when the text changed, while the link view is always re-filtered.
 * Each refresh replaces a list's collection, then sorts its view once containers exist. A
 * selection in either list bubbles to one control-level handler that raises MenuItemClicked or
 * ItemLinkClicked, and disposal sets a flag that makes later callbacks do nothing.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1001:Implementare IDisposable", Justification = "<In sospeso>")]
    public partial class FindMenuOrLinkUC : UserControl, IDisposable, IComponentConnector
    {
        /// <summary>
        /// Backing property for ItemLinks; each new value hides or shows the links tab header and
        /// rebuilds the link list through OnItemsLinksChanged.
        /// </summary>
        public static readonly DependencyProperty ItemLinksProperty =
            DependencyProperty.Register(nameof(ItemLinks), typeof(List<ItemLink>), typeof(FindMenuOrLinkUC), new PropertyMetadata(null, OnItemsLinksChanged));

        /// <summary>
        /// Passed to every dispatcher call the control makes, for deferred view setup and for
        /// focusing the search box.
        /// </summary>
        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        /// <summary>
        /// Set once Dispose has run; the selection handler and both refresh methods return early
        /// when it is true, so a query that completes after disposal changes nothing.
        /// </summary>
        private bool disposedValue = false;

        public Action<string> MenuItemClicked { get; set; }
        public Action<ItemLink> ItemLinkClicked { get; set; }

        public FindMenuOrLinkUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text of the last menu query started; null means the next menu refresh always queries,
        /// even for text already seen.
        /// </summary>
        private string mLastSearchText;

        /// <summary>
        /// Replaced with a new instance on each refresh rather than edited in place, and
        /// ItemsSource is reassigned to match.
        /// </summary>
        private ObservableCollection<AutoCompleteItem> mMenuItemsCollection = new ObservableCollection<AutoCompleteItem>();
        private ObservableCollection<ItemLink> mItemLinkCollection = new ObservableCollection<ItemLink>();

        /// <summary>
        /// Created in OnApplyTemplate outside design mode; RefreshViews calls it without a null
        /// check, so a menu refresh needs the template to be applied first.
        /// </summary>
        private AutoCompleteBehaviour mBehaviour;

        public List<ItemLink> ItemLinks
        {
            get
            {
                return (List<ItemLink>)GetValue(ItemLinksProperty);
            }
            set
            {
                SetValue(ItemLinksProperty, value);
            }
        }

        private static void OnItemsLinksChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (FindMenuOrLinkUC)d;
            control.EnsureLinkHeaderVisibility();
            control.RefreshItemLinks();
        }

        /// <summary>
        /// Query text used for the menu list whenever the search box is empty.
        /// </summary>
        public string MenuItemBaseSearch { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!this.IsDesignMode())
            {

                // Header order is relied on elsewhere: index 0 is the links tab and index 1 the
                // menu tab.
                tabHeaders.ItemsSource = new List<MenuOrLinkHeader>
                {
                    new MenuOrLinkHeader { Description = "Collegamenti", IsLinkHeader = true},
                    new MenuOrLinkHeader { Description = "Menu"}
                };
                lstMenuItems.ItemContainerGenerator.StatusChanged += this.LstMenuItems_ItemContainerGenerator_StatusChanged;
                lstMenuItems.ItemsSource = mMenuItemsCollection;

                lstMenuLinks.ItemContainerGenerator.StatusChanged += this.LstMenuLinks_ItemContainerGenerator_StatusChanged;
                lstMenuLinks.ItemsSource = mItemLinkCollection;
                // Stays hidden until EnsureListControlsVisibility runs for a tab selection, and
                // only that method's links branch makes it visible.
                lstMenuLinks.Visibility = Visibility.Hidden;
                RefreshItemLinks();
                searchControl.Search += SearchControl_Search;
                btnBigItem.Click += BtnBigItem_Click;
                btnSmallItem.Click += BtnSmallItem_Click;

                // No tab is selected before the SelectionChanged handler is attached, so the
                // selection made in OnApplyTemplate is the first one that refreshes anything.
                tabHeaders.SelectedIndex = -1;

                tabHeaders.SelectionChanged += TabHeaders_SelectionChanged;

                // Catches SelectionChanged bubbling up from every child selector, the tab headers
                // included; the handler acts only on the two lists.
                AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new SelectionChangedEventHandler(Selector_SelectionChanged));
            }
        }

        private void Selector_SelectionChanged(object sender, SelectionChangedEventArgs arg)
        {
            if(disposedValue)
            {
                return;
            }

            if (arg.AddedItems.Count > 0)
            {
                // A menu entry is ignored while the busy indicator is on, so a click during a
                // running query raises nothing.
                if (arg.OriginalSource == lstMenuItems)
                {
                    if (!MenuItemBusyIndicator.IsBusy)
                    {
                        AutoCompleteItem selItem = (AutoCompleteItem)arg.AddedItems[0];
                        // ThirdValue is passed on cast to string; FirstValue is what the list is
                        // sorted by.
                        MenuItemClicked?.Invoke((string)selItem.ThirdValue);
                    }
                }
                else if (arg.OriginalSource == lstMenuLinks && arg.AddedItems.Count > 0)
                {
                    var itemLink = (ItemLink)arg.AddedItems[0];
                    // Links that carry a Command are never passed to ItemLinkClicked; when any
                    // link has one, RefreshItemLinks calls UseCommandHandlers on the list.
                    if (itemLink.Command == null)
                    {
                        ItemLinkClicked?.Invoke(itemLink);
                    }
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            EnsureLinkHeaderVisibility();

            if (!this.IsDesignMode())
            {
                // The command receiver is the hosting window only if it implements
                // IUICommandReceiver, otherwise null.
                mBehaviour = new AutoCompleteBehaviour
                {
                    CommandReceiver = Window.GetWindow(this) as IUICommandReceiver,
                    QueryName = "Menu",
                    IncludeUserData = true
                };
            }

            // Fires TabHeaders_SelectionChanged. With no links this moves on to the menu tab and
            // starts the first query, which is why the behaviour is created just before. If the
            // index is already 0, no event fires.
            tabHeaders.SelectedIndex = 0;

            EnsureVisualState();
        }

        /// <summary>
        /// The two view buttons act as a pair: each unchecks the other and switches both lists to
        /// the same view type.
        /// </summary>
        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            btnBigItem.IsChecked = false;
            lstMenuItems.ViewType = ViewType.SmallItems;
            lstMenuLinks.ViewType = ViewType.SmallItems;
        }

        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            btnSmallItem.IsChecked = false;
            lstMenuItems.ViewType = ViewType.BigItems;
            lstMenuLinks.ViewType = ViewType.BigItems;
        }

        private void RefreshMenuItems(List<AutoCompleteItem> list)
        {
            if(disposedValue)
            {
                return;
            }
            // Removing before adding keeps exactly one subscription however often the list is
            // refreshed.
            lstMenuItems.ItemContainerGenerator.StatusChanged -= LstMenuItems_ItemContainerGenerator_StatusChanged;
            lstMenuItems.SelectionChanged -= LstMenuItems_BlockSelectionChanged;
            mMenuItemsCollection = new ObservableCollection<AutoCompleteItem>(list ?? new List<AutoCompleteItem>());
            lstMenuItems.ItemContainerGenerator.StatusChanged += this.LstMenuItems_ItemContainerGenerator_StatusChanged;
            // When something was selected, the upcoming change of source and the reset to -1 raise
            // a SelectionChanged. The blocking handler marks the first such event handled and
            // removes itself, so the control-level handler, which ignores handled events, does not
            // see it.
            if (lstMenuItems.SelectedIndex != -1)
            {
                lstMenuItems.SelectionChanged += LstMenuItems_BlockSelectionChanged;
            }
            lstMenuItems.ItemsSource = mMenuItemsCollection;
            lstMenuItems.SelectedIndex = -1;
            // Clears the busy flag set by RefreshViews, so clicks on menu entries are accepted
            // again.
            MenuItemBusyIndicator.IsBusy = false;
            searchControl.Focus();
        }

        /// <summary>
        /// One-shot handler: the event it swallows fires on the list before bubbling to the
        /// control, so marking it handled keeps Selector_SelectionChanged from seeing it.
        /// </summary>
        private void LstMenuItems_BlockSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstMenuItems.SelectionChanged -= LstMenuItems_BlockSelectionChanged;
            e.Handled = true;
        }

        private void LstMenuItems_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lstMenuItems.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                lstMenuItems.ItemContainerGenerator.StatusChanged -= LstMenuItems_ItemContainerGenerator_StatusChanged;
                // Sorting is deferred until containers exist and then queued on the dispatcher;
                // the handler unsubscribes itself so it runs once per refresh.
                this.Dispatcher.SafeBeginInvoke(InitMenuItemsView, CancellationToken);
            }
        }

        private void RefreshItemLinks()
        {
            if(disposedValue)
            {
                return;
            }
            // The lists exist only after initialization. A change that arrives before that point
            // is applied from OnInitialized.
            if (this.IsInitialized)
            {
                lstMenuLinks.ItemContainerGenerator.StatusChanged -= LstMenuLinks_ItemContainerGenerator_StatusChanged;
                lstMenuLinks.SelectionChanged -= LstMenuLinks_BlockSelectionChanged;
                mItemLinkCollection = new ObservableCollection<ItemLink>(ItemLinks ?? new List<ItemLink>());
                lstMenuLinks.ItemContainerGenerator.StatusChanged += this.LstMenuLinks_ItemContainerGenerator_StatusChanged;
                if (lstMenuLinks.SelectedIndex != -1)
                {
                    // Same one-shot blocking as for menu items. Here the index is reset before the
                    // new source is assigned.
                    lstMenuLinks.SelectionChanged += LstMenuLinks_BlockSelectionChanged;
                }
                lstMenuLinks.SelectedIndex = -1;
                if (mItemLinkCollection.Any(a => a.Command != null))
                {
                    // Only called when at least one link has a Command; links without one go
                    // through ItemLinkClicked instead.
                    lstMenuLinks.UseCommandHandlers();
                }
                lstMenuLinks.ItemsSource = mItemLinkCollection;
            }
        }

        private void LstMenuLinks_BlockSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstMenuLinks.SelectionChanged -= LstMenuLinks_BlockSelectionChanged;
            e.Handled = true;
        }

        private void LstMenuLinks_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lstMenuLinks.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                lstMenuLinks.ItemContainerGenerator.StatusChanged -= LstMenuLinks_ItemContainerGenerator_StatusChanged;
                this.Dispatcher.SafeBeginInvoke(InitMenuLinkView, CancellationToken);
            }
        }

        /// <summary>
        /// Visibility is settled first, because it may switch to the menu tab and decide which list
        /// RefreshViews queries.
        /// </summary>
        private void TabHeaders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnsureListControlsVisibility();
            RefreshViews();
        }

        private void EnsureListControlsVisibility()
        {
            // With links, index 0 shows only the links list and index 1 only the menu list, so
            // exactly one of the two is visible.
            if (ItemLinks != null && ItemLinks.Count > 0)
            {
                lstMenuItems.Visibility = tabHeaders.SelectedIndex == 0 ? Visibility.Collapsed : Visibility.Visible;
                lstMenuLinks.Visibility = lstMenuItems.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                lstMenuItems.Visibility = Visibility.Visible;
                // With no links the links tab is not usable, so it moves to the menu tab. This
                // raises SelectionChanged again and re-enters this handler with index 1.
                if (tabHeaders.SelectedIndex == 0)
                {
                    tabHeaders.SelectedIndex = 1;
                }
            }
        }

        /// <summary>
        /// Metodo di inizializzazione del menu item view
        /// </summary>
        private void InitMenuItemsView()
        {
            ICollectionView icv = CollectionViewSource.GetDefaultView(lstMenuItems.ItemsSource);
            icv.SortDescriptions.Clear();
            icv.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(AutoCompleteItem.FirstValue), System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Metodo di inizializzazione del link item view
        /// </summary>
        private void InitMenuLinkView()
        {
            ICollectionView icv = CollectionViewSource.GetDefaultView(lstMenuLinks.ItemsSource);
            // The filter reads the search box each time the view is refreshed, so RefreshViews
            // only needs to call Refresh after the text changes.
            icv.Filter = a => FilterMenuLinkItem((ItemLink)a);
            icv.SortDescriptions.Clear();
            icv.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(ItemLink.Description), System.ComponentModel.ListSortDirection.Ascending));
        }

        /// <summary>
        /// Filtro dei link
        /// </summary>
        /// <param name="item">item</param>
        /// <returns>true se visibile, false altrimenti</returns>
        private bool FilterMenuLinkItem(ItemLink item)
        {
            // Empty text shows every link; otherwise it is a case-insensitive substring match,
            // e.g. "rep" keeps "Monthly Report".
            return searchControl.Text.Length <= 0 || item.Description.ToLower().Contains(searchControl.Text.ToLower());
        }

        private void SearchControl_Search(object sender, RoutedEventArgs arg)
        {
            RefreshViews();
        }

        private void RefreshViews()
        {
            // Only the menu tab (index 1) triggers a remote query; on the links tab only the local
            // filter is reapplied.
            var refreshMenuItems = tabHeaders.SelectedIndex == 1;
            RefreshViews(refreshMenuItems);
        }

        private void RefreshViews(bool refreshMenuItems)
        {
            string searchText = searchControl.Text;
            if (string.IsNullOrEmpty(searchText))
            {
                searchText = MenuItemBaseSearch;
            }
            // mLastSearchText changes only when the menu is refreshed. If "abc" is typed on the
            // links tab, nothing is queried; switching to the menu tab then finds "abc" differs
            // and queries it.
            if (mLastSearchText != searchText)
            {
                if (refreshMenuItems)
                {
                    // Recorded before the asynchronous call, so repeating the same search while a
                    // query is pending does not start a second one.
                    this.mLastSearchText = searchText;
                    MenuItemBusyIndicator.IsBusy = true;
                    mBehaviour.AutoCompleteAsync(searchText, RefreshMenuItems, ex =>
                    {
                        MenuItemBusyIndicator.IsBusy = false;
                        // Resetting to null lets the same text be retried after a failure.
                        this.mLastSearchText = null;
                        ShowException(ex);
                    });
                }
            }

            CollectionViewSource.GetDefaultView(lstMenuLinks.ItemsSource)?.Refresh();
        }

        private void EnsureLinkHeaderVisibility()
        {
            if (this.IsInitialized)
            {
                // Header containers may not exist yet; in that case it waits for generation and
                // then runs again from ItemContainerGenerator_StatusChanged.
                if (tabHeaders.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    var linkHeader = tabHeaders.Items.OfType<MenuOrLinkHeader>().FirstOrDefault(x => x.IsLinkHeader);
                    if (linkHeader != null)
                    {
                        var cc = tabHeaders.ItemContainerGenerator.ContainerFromItem(linkHeader) as ContentControl;
                        if (cc != null)
                        {
                            // The links header is collapsed when ItemLinks is null or empty, e.g.
                            // null → Collapsed, two links → Visible.
                            cc.Visibility = ItemLinks == null || ItemLinks.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                        }
                    }
                }
                else
                {
                    tabHeaders.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                }
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (tabHeaders.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                tabHeaders.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                this.EnsureLinkHeaderVisibility();
            }
        }

        private void ShowException(Exception ex)
        {
            // Errors go to the hosting window's own message display when it is a WindowBase,
            // otherwise to a plain message box.
            if (Window.GetWindow(this) is WindowBase window)
            {
                window.ShowUserMessage(ex);
            }
            else
            {
                MessageBox.Show(ExceptionHelper.ToString(ex));
            }
        }

        private void EnsureVisualState()
        {
            // The control's own BorderBrush and Background are copied to the inner border once,
            // when the template is applied.
            border.BorderBrush = BorderBrush;
            border.Background = Background;
            if (!this.IsDesignMode())
            {
                ImageIconElement.SetIconBrush(lstMenuItems, ControlTheme.ThemedResources.IconColorBlue);
                ImageIconElement.SetIconBrush(lstMenuLinks, ControlTheme.ThemedResources.IconColorBlue);
            }

            // Both lists use the control's font size for big and small views alike.
            lstMenuItems.BigFontSize = this.FontSize;
            lstMenuItems.SmallFontSize = this.FontSize;
            lstMenuLinks.BigFontSize = this.FontSize;
            lstMenuLinks.SmallFontSize = this.FontSize;
        }

        internal void FocusSearchControl()
        {
            // Guards against the named element not having been created; the focus call itself is
            // queued through the dispatcher.
            if (searchControl != null)
            {
                this.Dispatcher.SafeInvoke(() => { searchControl.Focus(); }, CancellationToken);
            }
        }

        #region disposable
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // A new delegate for the same method and target is equal to the one added, so
                    // this removes the handler attached in OnInitialized.
                    this.RemoveHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new SelectionChangedEventHandler(Selector_SelectionChanged));
                    MenuItemClicked = null;
                    ItemLinkClicked = null;
                    tabHeaders.SelectionChanged -= TabHeaders_SelectionChanged;
                    lstMenuItems.ItemContainerGenerator.StatusChanged -= this.LstMenuItems_ItemContainerGenerator_StatusChanged;
                    lstMenuItems.SelectionChanged -= this.LstMenuItems_BlockSelectionChanged;
                    lstMenuLinks.ItemContainerGenerator.StatusChanged -= this.LstMenuLinks_ItemContainerGenerator_StatusChanged;
                    lstMenuLinks.SelectionChanged -= this.LstMenuLinks_BlockSelectionChanged;
                    searchControl.Search -= SearchControl_Search;
                    btnBigItem.Click -= BtnBigItem_Click;
                    btnSmallItem.Click -= BtnSmallItem_Click;
                    ((IDisposable)mBehaviour)?.Dispose();
                    mBehaviour = null;
                    this.searchControl.Dispose();
                    this.lstMenuItems.Dispose();
                    this.lstMenuLinks.Dispose();
                    this.btnBigItem.Dispose();
                    this.btnSmallItem.Dispose();
                    BindingOperations.ClearAllBindings(this);
                    this.VisualTreeRemoveAllEventHandlers();
                }
                // Set even when disposing is false, so any later Dispose call does nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Non modificare questo codice. Inserire il codice di pulizia nel metodo 'Dispose(bool disposing)'
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Item shown in the tab headers; IsLinkHeader marks the links tab, which
    /// EnsureLinkHeaderVisibility hides when there are no links.
    /// </summary>
    public class MenuOrLinkHeader
    {
        public string Description { get; set; }

        public bool IsLinkHeader { get; set; }
    }
}
