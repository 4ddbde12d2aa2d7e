/*
 * A WPF tree view that shows either a ready collection of TreeItem nodes or a flat ItemList. For
 * an ItemList, TreeViewBuilder turns the list into a hierarchy through the configured member
 * paths, and weak collection and property listeners keep that hierarchy in step with the list.
 * Selection changes are debounced by a timer, written to the bound TreeViewControlDescriptor as
 * its current item, and raised again as SelectedItemChanged carrying the underlying context
 * objects. Expanding to a node whose containers do not exist yet is split between ExpandTo and
 * ReceiveWeakEvent, which share the pending path and generator fields. OnApplyTemplate wires
 * template parts, commands, menus and the first build, and IDisposable.Dispose undoes that wiring.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using MenuItem = System.Windows.Controls.MenuItem;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using Border = System.Windows.Controls.Border;

namespace Pellarex.EstroAF.WPF
{
    public partial class ESTreeView : TreeView, IWeakEventListener, IDisposable
    {
        /// <summary>
        /// Nodes still to expand, with the next one on top. ExpandTo fills it when a container
        /// generator is not ready, and ReceiveWeakEvent consumes it once that generator reports
        /// ContainersGenerated. Null means no deferred expansion is pending, which sends
        /// ReceiveWeakEvent to its select-first-root branch instead.
        /// </summary>
        Stack<TreeItem> mPathToExpand;
        /// <summary>
        /// Generator whose StatusChanged the pending expansion waits on; ReceiveWeakEvent resumes
        /// the path only when the event sender is this same generator.
        /// </summary>
        ItemContainerGenerator mGeneratorExpanding;
        /// <summary>
        /// Token passed to every dispatcher call in this class; with no container settings it is
        /// CancellationToken.None, so those calls cannot be cancelled.
        /// </summary>
        internal CancellationToken CancellationToken { get { return mContainerSettings == null ? CancellationToken.None : mContainerSettings.CancellationToken; } }
        /// <summary>
        /// Template parts looked up by their PART_ names in OnApplyTemplate; each stays null when
        /// the template lacks it, and their uses check for null.
        /// </summary>
        TextBlock mPartDescription;
        MenuItem mPartAddButton;
        MenuItem mPartRemoveButton;
        ToggleButton mPartButtonTreeActions;
        Border mPartTitleBorder;
        Border mPartBorder;
        ItemsPresenter mPartItemsPresenter;
        /// <summary>
        /// Brushes captured in OnInitialized. Because the constructor nulls Background, BorderBrush
        /// and Foreground first, a null here means markup set nothing, and the ?? fallbacks use the
        /// theme brush instead.
        /// </summary>
        Brush mXamlBackground;
        Brush mXamlBorderBrush;
        Brush mXamlForeground;
        Brush mXamlDescriptionForeground;
        ContainerSettings mContainerSettings;
        /// <summary>
        /// Context of the previously selected node, kept by OnSelectedItemChanged so the debounced
        /// SelectedItemChanged raised later from the timer can still report the old value.
        /// </summary>
        object mLastOldItemSelected;

        /// <summary>
        /// Action name registered on the add button in OnApplyTemplate; changing it after the
        /// template is applied has no effect on the button.
        /// </summary>
        public string AddNewAction { get; set; }
        public static readonly DependencyProperty AllowAddNewProperty =
            DependencyProperty.Register("AllowAddNew", typeof(bool), typeof(ESTreeView), new UIPropertyMetadata(true));
        /// <summary>
        /// Read only in OnApplyTemplate: false disables the add button instead of registering
        /// AddNewAction. No change callback exists, so later changes do not reach the button.
        /// </summary>
        public bool AllowAddNew
        {
            get { return (bool)GetValue(AllowAddNewProperty); }
            set { SetValue(AllowAddNewProperty, value); }
        }

        /// <summary>
        /// Action name registered on the remove button in OnApplyTemplate, with the same timing
        /// rule as AddNewAction; AllowRemove false disables that button instead.
        /// </summary>
        public string DeleteAction { get; set; }
        public static readonly DependencyProperty AllowRemoveProperty =
            DependencyProperty.Register("AllowRemove", typeof(bool), typeof(ESTreeView), new UIPropertyMetadata(true));
        public bool AllowRemove
        {
            get { return (bool)GetValue(AllowRemoveProperty); }
            set { SetValue(AllowRemoveProperty, value); }
        }

        /// <summary>
        /// Plain .NET event raised by RaiseUserSelect when no descriptor UserSelect delegate
        /// exists, or when that delegate clears CloseWindow.
        /// </summary>
        private event EventHandler<UserSelectArg> mUserSelect;
        public event EventHandler<UserSelectArg> UserSelect
        {
            add { mUserSelect += value; }
            remove { mUserSelect -= value; }
        }

        /// <summary>
        /// NodeValueMemberPath, HierarchyLevelMemberPath, HierarchyParentMemberPath and ItemsSource
        /// share OnTreeItemCollectionChanged, so changing any of them rehooks TreeItem handlers.
        /// ItemList has its own callback, which rebuilds the tree.
        /// </summary>
        static ESTreeView()
        {
            ShowFolderExpanderProperty = DependencyProperty.Register("ShowFolderExpander", typeof(bool), typeof(ESTreeView),
                new FrameworkPropertyMetadata(true));

            ItemTemplateTypeProperty = DependencyProperty.Register("ItemTemplateType", typeof(TreeViewItemTemplate), typeof(ESTreeView),
                new UIPropertyMetadata(TreeViewItemTemplate.WithoutImage));

            // The coerce callback turns XML icon definitions into TreeItemType definitions before
            // they are stored; other values are stored as given.
            IconTypeDefinitionsProperty = DependencyProperty.Register("IconTypeDefinitions", typeof(IEnumerable), typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, null, OnIconTypeDefinitionsCoerce));

            ItemTypeMemberPathProperty = DependencyProperty.Register("ItemTypeMemberPath", typeof(string), typeof(ESTreeView),
                new UIPropertyMetadata(null));

            NodeValueMemberPathProperty = DependencyProperty.Register("NodeValueMemberPath", typeof(string), typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, OnTreeItemCollectionChanged, null));

            HierarchyLevelMemberPathProperty = DependencyProperty.Register("HierarchyLevelMemberPath", typeof(string), typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, OnTreeItemCollectionChanged, null));

            HierarchyParentMemberPathProperty = DependencyProperty.Register("HierarchyParentMemberPath", typeof(string), typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, OnTreeItemCollectionChanged, null));

            NodeDisplayMemberPathProperty = DependencyProperty.Register("NodeDisplayMemberPath", typeof(string), typeof(ESTreeView),
                new UIPropertyMetadata(null));

            IsCheckedMemberPathProperty = DependencyProperty.Register("IsCheckedMemberPath", typeof(string), typeof(ESTreeView),
                new UIPropertyMetadata(null));

            ItemListProperty = DependencyProperty.Register("ItemList", typeof(IList), typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, OnItemListPropertyChanged));

            // ItemsSource gets this control's own metadata: XML data is coerced into a TreeItem
            // collection through TreeViewBuilder.Convert, and every change runs
            // OnTreeItemCollectionChanged.
            ItemsControl.ItemsSourceProperty.AddOwner(
                typeof(ESTreeView),
                new FrameworkPropertyMetadata(
                    null,
                    OnTreeItemCollectionChanged,
                    OnItemsSourcePropertyCoerce));

            // DisplayMemberPath is coerced back to its default whatever is assigned. Items are
            // displayed through the ItemTemplate chosen in EnsureItemTemplate, and an ItemsControl
            // cannot use both at once.
            ItemsControl.DisplayMemberPathProperty.AddOwner(
                typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(OnDisplayMemberPathCoerce)));

            // Both events use direct routing, so only handlers attached to this control receive
            // them.
            ItemChangedEvent = EventManager.RegisterRoutedEvent("ItemChanged", RoutingStrategy.Direct, typeof(EventHandler<TreeItemArgs>), typeof(ESTreeView));
            ItemCheckedEvent = EventManager.RegisterRoutedEvent("ItemChecked", RoutingStrategy.Direct, typeof(EventHandler<TreeItemArgs>), typeof(ESTreeView));

            ShowCheckBoxProperty = DependencyProperty.Register("ShowCheckBox", typeof(bool), typeof(ESTreeView),
                new FrameworkPropertyMetadata(false, ShowCheckBoxPropertyChanged));

            // ShowCheckBoxVisibility is read-only to callers and is written only from
            // ShowCheckBoxPropertyChanged through this key.
            ShowCheckBoxVisibilityPropertyKey =
                DependencyProperty.RegisterReadOnly("ShowCheckBoxVisibility", typeof(Visibility), typeof(ESTreeView),
                    new UIPropertyMetadata(Visibility.Collapsed));
            ShowCheckBoxVisibilityProperty = ShowCheckBoxVisibilityPropertyKey.DependencyProperty;

            ControlDescriptorProperty = DependencyProperty.Register(
                            "ControlDescriptor",
                            typeof(ControlDescriptor),
                            typeof(ESTreeView),
                            new FrameworkPropertyMetadata(
                                null,
                                OnControlDescriptorPropertyChanged));

            ContextMenuCollectionProperty = DependencyProperty.Register("ContextMenuCollection", typeof(IEnumerable), typeof(ESTreeView),
                new FrameworkPropertyMetadata(null, OnContextMenuCollectionPropertyChanged, OnContextMenuCollectionPropertyCoerce));


            // Besides storing the value, the change callback copies it into
            // mXamlDescriptionForeground and reapplies the foregrounds. A later binding update
            // therefore overrides the brush captured at initialization.
            DescriptionForegroundProperty = DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESTreeView),
                new UIPropertyMetadata(null, (o, e) => { (o as ESTreeView).mXamlDescriptionForeground = e.NewValue as Brush; (o as ESTreeView).EnsureForeground(); }, null));

            // Columns is read-only, and only EnsureItemList sets it, when
            // NodeDescriptionMemberPath is given. A null value selects the single-column item
            // templates and the default container style.
            ColumnsPropertyKey = DependencyProperty.RegisterReadOnly("Columns", typeof(GridViewColumnCollection), typeof(ESTreeView),
                new PropertyMetadata(null));
            ColumnsProperty = ColumnsPropertyKey.DependencyProperty;
        }

        #region TreeViewItem Template
        public static readonly DependencyProperty ShowFolderExpanderProperty;

        public bool ShowFolderExpander
        {
            get { return (bool)GetValue(ShowFolderExpanderProperty); }
            set { SetValue(ShowFolderExpanderProperty, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly DependencyProperty ItemTemplateTypeProperty;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly DependencyProperty IconTypeDefinitionsProperty;

        public static readonly DependencyProperty ItemTypeMemberPathProperty;
        public static readonly DependencyProperty NodeValueMemberPathProperty;

        public static readonly DependencyProperty HierarchyLevelMemberPathProperty;
        public static readonly DependencyProperty HierarchyParentMemberPathProperty;

        public static readonly DependencyProperty NodeDisplayMemberPathProperty;
        public static readonly DependencyProperty IsCheckedMemberPathProperty;

        public static readonly DependencyProperty ItemListProperty;

        public static RoutedEvent ItemChangedEvent;
        public static RoutedEvent ItemCheckedEvent;

        #endregion

        #region CheckBox 
        public static readonly DependencyProperty ShowCheckBoxProperty;

        private static readonly DependencyPropertyKey ShowCheckBoxVisibilityPropertyKey;

        public static readonly DependencyProperty ShowCheckBoxVisibilityProperty;

        public bool ShowCheckBox
        {
            get { return (bool)GetValue(ShowCheckBoxProperty); }
            set { SetValue(ShowCheckBoxProperty, value); }
        }

        private static void ShowCheckBoxPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESTreeView treeView = (ESTreeView)d;

            // Maps the flag onto the read-only visibility property that templates can bind to:
            // true gives Visible, false gives Collapsed.
            treeView.SetValue(ShowCheckBoxVisibilityPropertyKey, treeView.ShowCheckBox ? Visibility.Visible : Visibility.Collapsed);
        }
        public Visibility ShowCheckBoxVisibility
        {
            get { return (Visibility)GetValue(ShowCheckBoxVisibilityProperty); }
        }
        #endregion CheckBox 

        /// <summary>
        /// Collection currently observed for adds and removes. While it is non-null, EnsureItemList
        /// treats the tree as already built and returns early.
        /// </summary>
        private INotifyCollectionChanged mObservable;
        /// <summary>
        /// Behaviour that owns action registration, command checks, messages and closing the
        /// container; every action and message in this class goes through it.
        /// </summary>
        private TreeViewBehaviour mBehaviour = new TreeViewBehaviour();
        /// <summary>
        /// Debounce timer for selection: every selection change restarts it. Its 200 ms interval
        /// and its Tick handler are set in OnApplyTemplate.
        /// </summary>
        private DispatcherTimer mSelectionTimer = new DispatcherTimer();

        /// <summary>
        /// Starts with empty action and icon lists for XAML to fill, and nulls the three brushes so
        /// OnInitialized can tell a markup value from no value.
        /// </summary>
        public ESTreeView()
        {
            RowActions = new List<AbstractMenuAction>();
            IconDefinitions = new List<IconDefinition>();

            AddNewAction = "AddNode";
            DeleteAction = "RemoveNode";

            Background = null;
            BorderBrush = null;
            Foreground = null;
        }

        /// <summary>
        /// The brushes are captured before base.OnInitialized, when XAML attribute values have
        /// already replaced the nulls set in the constructor; EnsureItemTemplate then chooses the
        /// template from the initial settings.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;
            mXamlDescriptionForeground = DescriptionForeground;

            base.OnInitialized(e);

            InitResources();

            EnsureItemTemplate();
        }

        /// <summary>
        /// Chooses one of four DataTemplate resources from the template kind and from whether
        /// Columns exist; for example, WithImage with columns gives
        /// "TreeItemTemplate.WithColumns.WithImage". EnsureItemList calls it again after setting
        /// Columns so the template follows the new columns.
        /// </summary>
        private void EnsureItemTemplate()
        {
            switch (ItemTemplateType)
            {
                case TreeViewItemTemplate.WithoutImage:
                    if (Columns == null)
                        ItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "TreeItemTemplate.WithoutImage", false);
                    else
                        ItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "TreeItemTemplate.WithColumns.WithoutImage", false);
                    break;

                case TreeViewItemTemplate.WithImage:
                    if (Columns == null)
                        ItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "TreeItemTemplate.WithImage", false);
                    else
                        ItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "TreeItemTemplate.WithColumns.WithImage", false);

                    // Outside design mode the image template needs both ItemTypeMemberPath and
                    // IconTypeDefinitions. If either is missing an exception is thrown, which
                    // aborts OnInitialized when the template type comes from markup.
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (!string.IsNullOrEmpty(ItemTypeMemberPath) && (IconTypeDefinitions != null))
                        {
                            // Nothing to do.
                        }
                        else
                        {
                            throw new Exception("Per utilizzare il template con le immagini è necessario valorizzare entrambe le prorietà 'ItemTypeMemberPath' e 'IconTypeDefinitions'");
                        }
                    }
                    break;
            }
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TreeViewItemTemplate ItemTemplateType
        {
            get { return (TreeViewItemTemplate)GetValue(ItemTemplateTypeProperty); }
            set { SetValue(ItemTemplateTypeProperty, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable IconTypeDefinitions
        {
            get { return (IEnumerable)GetValue(IconTypeDefinitionsProperty); }
            set { SetValue(IconTypeDefinitionsProperty, value); }
        }

        /// <summary>
        /// Accepts XML icon definitions in two shapes: a ReadOnlyObservableCollection of XmlNode
        /// whose first node is an XmlElement, or a whole XmlDocument, whose root element is
        /// converted. An empty collection, a first node that is not an element, or any other value
        /// is stored unchanged.
        /// </summary>
        private static object OnIconTypeDefinitionsCoerce(DependencyObject d, object value)
        {
            XmlDocument xmlDoc = null;
            if (value != null && value is ReadOnlyObservableCollection<XmlNode>)
            {
                ReadOnlyObservableCollection<XmlNode> col = (ReadOnlyObservableCollection<XmlNode>)value;
                if (col.Count > 0)
                {
                    XmlElement xe = col[0] as XmlElement;
                    if (xe != null)
                        return TreeViewBuilder.ConvertItemTypeDefinitons(xe);
                }
            }
            if ((value != null) && (value is XmlDocument))
            {
                xmlDoc = value as XmlDocument;
                if (xmlDoc != null)
                {
                    return TreeViewBuilder.ConvertItemTypeDefinitons(xmlDoc.DocumentElement);
                }
            }

            return value;
        }

        public string ItemTypeMemberPath
        {
            get { return (string)GetValue(ItemTypeMemberPathProperty); }
            set { SetValue(ItemTypeMemberPathProperty, value); }
        }

        public string NodeValueMemberPath
        {
            get { return (string)GetValue(NodeValueMemberPathProperty); }
            set { SetValue(NodeValueMemberPathProperty, value); }
        }

        public string HierarchyLevelMemberPath
        {
            get { return (string)GetValue(HierarchyLevelMemberPathProperty); }
            set { SetValue(HierarchyLevelMemberPathProperty, value); }
        }

        public string HierarchyParentMemberPath
        {
            get { return (string)GetValue(HierarchyParentMemberPathProperty); }
            set { SetValue(HierarchyParentMemberPathProperty, value); }
        }

        /// <summary>
        /// Ignores the requested value and returns the metadata default of DisplayMemberPath, so
        /// every assignment is discarded.
        /// </summary>
        public static object OnDisplayMemberPathCoerce(DependencyObject d, object value)
        {
            return ItemsControl.DisplayMemberPathProperty.DefaultMetadata.DefaultValue;
        }

        public string NodeDisplayMemberPath
        {
            get { return (string)GetValue(NodeDisplayMemberPathProperty); }
            set { SetValue(NodeDisplayMemberPathProperty, value); }
        }

        string mDescription = string.Empty;
        /// <summary>
        /// Setting a different text schedules EnsureDescription, which shows the text in
        /// PART_Description or collapses that part when the text is empty. The descriptor's
        /// "Script@Description" value also arrives through this setter.
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    mDescription = value;
                    EnsureDescription();
                }
            }
        }

        public string IsCheckedMemberPath
        {
            get { return (string)GetValue(IsCheckedMemberPathProperty); }
            set { SetValue(IsCheckedMemberPathProperty, value); }
        }

        public IList ItemList
        {
            get { return (IList)GetValue(ItemListProperty); }
            set { SetValue(ItemListProperty, value); }
        }

        /// <summary>
        /// Detaching the collection listener and clearing mObservable is what allows EnsureItemList
        /// to rebuild, since it does nothing while mObservable is non-null.
        /// </summary>
        public static void OnItemListPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Remove Notify Collection Change listener.
            var tv = d as ESTreeView;

            if (tv.mObservable != null)
            {
                CollectionChangedEventManager.RemoveListener(tv.mObservable, tv);
                tv.mObservable = null;
            }

            tv.EnsureItemList();
        }

        /// <summary>
        /// Takes the same two XML shapes as the icon coercion, but here the first collection item
        /// must be an XmlDocument, and its root element is converted into a TreeItem collection.
        /// Non-XML values, such as an EnumCollection of TreeItem set in code, are stored as they
        /// are.
        /// </summary>
        public static object OnItemsSourcePropertyCoerce(DependencyObject d, object value)
        {
            XmlDocument xmlDoc = null;
            if (value != null && value is ReadOnlyObservableCollection<XmlNode>)
            {
                ReadOnlyObservableCollection<XmlNode> col = (ReadOnlyObservableCollection<XmlNode>)value;
                if (col.Count > 0)
                {
                    xmlDoc = col[0] as XmlDocument;
                    if (xmlDoc != null)
                    {
                        return TreeViewBuilder.Convert(xmlDoc.DocumentElement);
                    }
                }
            }
            if ((value != null) && (value is XmlDocument))
            {
                xmlDoc = value as XmlDocument;
                if (xmlDoc != null)
                {
                    return TreeViewBuilder.Convert(xmlDoc.DocumentElement);
                }
            }

            return value;
        }

        /// <summary>
        /// Runs for ItemsSource and for the three hierarchy member paths, and also when
        /// RefreshItemSource clears and resets ItemsSource.
        /// </summary>
        public static void OnTreeItemCollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var esTreeView = d as ESTreeView;
            esTreeView.EnsureTreeItemCollection();

            // When ItemsSource is cleared after containers were generated, a StatusChanged
            // listener is added. With no expansion path pending, ReceiveWeakEvent then expands and
            // selects the first root once the new containers are generated.
            if (esTreeView.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated && e.NewValue == null)
            {
                // Necessario per la restore dell'albero quando ritorno dal coloreggiatore
                StatusChangedEventManager.AddListener(esTreeView.ItemContainerGenerator, esTreeView);
            }
        }

        /// <summary>
        /// Only IsChecked changes are forwarded; OnItemChecked writes the value back to the node's
        /// context and raises ItemChanged.
        /// </summary>
        private void OnTreeItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
                OnItemChecked(sender as TreeItem);
        }

        /// <summary>
        /// Acts only when ItemsSource is an EnumCollection of TreeItem. Each root and each entry of
        /// its SubNodes gets OnTreeItemPropertyChanged exactly once, because the handler is removed
        /// before it is added. The method can therefore run on every ItemsSource change without
        /// stacking handlers.
        /// </summary>
        private void EnsureTreeItemCollection()
        {
            var enumCollection = ItemsSource as EnumCollection<TreeItem>;
            if (enumCollection != null)
            {
                // Refresh ItemsPropertyChanged.
                Action<TreeItem> refreshPropertyChanged = (TreeItem a) =>
                {
                    a.PropertyChanged -= OnTreeItemPropertyChanged;
                    a.PropertyChanged += OnTreeItemPropertyChanged;
                };

                // Connect Handlers.
                var refreshHandlers = new Action<TreeItem>((TreeItem item) =>
                {
                    refreshPropertyChanged(item);

                    if (item.SubNodes.Count > 0)
                    {
                        item.SubNodes.ToList().ForEach((TreeItem b) => { refreshPropertyChanged(b); });
                    }
                });

                enumCollection.ToList().ForEach((TreeItem a) => { refreshHandlers(a); });

                // The expand and collapse menu entries are enabled only while this collection has
                // items.
                EnsureContextMenuOptions();
            }
        }

        /// <summary>
        /// Rebuilds the tree from ItemList. It runs only while no list is observed, and needs a
        /// non-empty list plus NodeValueMemberPath and NodeDisplayMemberPath. Otherwise it clears
        /// ItemsSource and writes a null current item to the descriptor.
        /// </summary>
        private void EnsureItemList()
        {
            if (this.mObservable == null)
            {
                var list = this.ItemList;
                if (list != null && list.Count > 0 && !string.IsNullOrEmpty(this.NodeValueMemberPath) && !string.IsNullOrEmpty(this.NodeDisplayMemberPath))
                {
                    var nodes = TreeViewBuilder.Convert(list,
                                                        this.HierarchyParentMemberPath,
                                                        this.HierarchyLevelMemberPath,
                                                        this.NodeValueMemberPath,
                                                        this.NodeDisplayMemberPath,
                                                        this.ItemTypeMemberPath,
                                                        this.IsCheckedMemberPath,
                                                        this.NodeDescriptionMemberPath,
                                                        this.IconTypeDefinitions as List<TreeItemType>);
                    // A rebuild discards any deferred expansion left from the previous tree before
                    // listening to the generator again.
                    this.mPathToExpand = null;
                    this.mGeneratorExpanding = null;

                    // With no pending path set, ReceiveWeakEvent uses this listener to expand and
                    // select the first root once containers are generated.
                    StatusChangedEventManager.AddListener(this.ItemContainerGenerator, this);

                    // Paths.
                    TreeItem selectedItem = null;
                    // The old selection is carried over by key. The keys from the selected node up
                    // to its root are collected, reversed into root-first order, and then matched
                    // level by level in the new nodes. Example: old selection C under B under A
                    // gives A, B, C; if B is missing from the new tree, the walk stops and A is
                    // reselected.
                    var entity = this.SelectedItem as TreeItem;

                    if (entity != null)
                    {
                        List<string> paths = new List<string>();
                        paths.Add(entity.Key);

                        while (entity.Parent != null)
                        {
                            paths.Add(entity.Parent.Key);
                            entity = entity.Parent;
                        }

                        paths.Reverse();

                        IEnumerable<TreeItem> nodeDataNode = nodes;
                        foreach (var keyValue in paths)
                        {
                            var node = nodeDataNode.FirstOrDefault((TreeItem a) => { return a.Key == keyValue; });
                            if (node == null)
                                break;

                            selectedItem = node;
                            nodeDataNode = node.Childs;
                        }
                    }

                    // Autoresize Width columns.
                    if (!string.IsNullOrEmpty(this.NodeDescriptionMemberPath))
                    {
                        // Widths start as NaN, which leaves GridViewColumn auto-sized when there
                        // are no nodes; with nodes each width is at least 150.
                        double widthCodeColumn = double.NaN;
                        double widthDescriptionColumn = double.NaN;

                        if (nodes.Count > 0)
                        {
                            var charWidth = WpfUtility.GetCharWidth(this);

                            var levels = 0;
                            // levels: subnodes of the roots are grouped by text length, the
                            // highest Level in each group is taken, and the value of the last
                            // group in order of first appearance is kept; it is 0 when no root has
                            // subnodes.
                            var nodetextLength = nodes.SelectMany((TreeItem a) => { return a.SubNodes; }).Select((TreeItem a) => { return new { Length = a.Text.Length, Level = a.Level }; });
                            if (nodetextLength.Any())
                                levels = nodetextLength.GroupBy((a) => { return a.Length; }).Select((a) => { return a.Max((b) => { return b.Level; }); }).LastOrDefault();

                            // Code column width is (3 * levels + longest trimmed root text) * char
                            // width * 0.75, with a floor of 150. Example: levels 2, longest root
                            // text 20 characters, char width 8 gives (6 + 20) * 8 * 0.75 = 156.
                            widthCodeColumn = Math.Max(150, ((3 * levels) + nodes.Where((a) => !string.IsNullOrEmpty(a.Text)).Max((a) => { return a.Text.Trim().Length; })) * charWidth * 0.75);
                            // Example: longest root description 30 chars at char width 8 gives (1
                            // + 30) * 8 = 248. With no root Description the length counts
                            // as 0.
                            widthDescriptionColumn = Math.Max(150, (1 + nodes.Where((a) => !string.IsNullOrEmpty(a.Description)).Select((a) => { return a.Description.Length; }).DefaultIfEmpty(0).Max()) * charWidth);
                        }

                        // Setting the read-only Columns value switches GetContainerForItemOverride
                        // to the column style. EnsureItemTemplate is then rerun so the item
                        // template matches the new columns.
                        var gridViewColumnCollection = new GridViewColumnCollection();
                        gridViewColumnCollection.Add(new GridViewColumn() { Header = "Codice", CellTemplate = (DataTemplate)TryFindResource("TreeViewItem_WidthColumns_NodeCellTemplate"), Width = widthCodeColumn });
                        gridViewColumnCollection.Add(new GridViewColumn() { Header = "Decrizione", DisplayMemberBinding = new Binding("Description"), Width = widthDescriptionColumn });

                        // RO
                        SetValue(ColumnsPropertyKey, gridViewColumnCollection);
                        EnsureItemTemplate();
                    }

                    // Set Binding on TV.
                    ItemsSource = nodes;

                    // Register PropertyChanged on Item
                    var items = ItemList as IEnumerable;
                    // Each list item that implements INotifyPropertyChanged is listened to for its
                    // display and value properties, and for its type and checked properties when
                    // those paths are set. A change reaches ReceiveWeakEvent and then RefreshItem;
                    // items without the interface are not refreshed on property changes.
                    foreach (object item in items)
                    {
                        var treeItem = item as INotifyPropertyChanged;
                        
                        if (treeItem != null)
                        {
                            PropertyChangedEventManager.AddListener(treeItem, this, this.NodeDisplayMemberPath);
                            PropertyChangedEventManager.AddListener(treeItem, this, this.NodeValueMemberPath);
                            if (!string.IsNullOrEmpty(this.ItemTypeMemberPath))
                                PropertyChangedEventManager.AddListener(treeItem, this, this.ItemTypeMemberPath);

                            if (!String.IsNullOrEmpty(this.IsCheckedMemberPath))
                                PropertyChangedEventManager.AddListener(treeItem, this, this.IsCheckedMemberPath);
                        }
                    }

                    // Register CollectionChanged on Item
                    this.mObservable = this.ItemList as INotifyCollectionChanged;
                    // When the list does not implement INotifyCollectionChanged, mObservable stays
                    // null, so every later EnsureItemList call rebuilds the tree.
                    if (this.mObservable != null)
                    {
                        CollectionChangedEventManager.AddListener(this.mObservable, this);
                    }


                    // Reselects the carried-over node and expands its ancestors; ExpandTo may
                    // defer part of this until containers exist.
                    if (selectedItem != null)
                    {
                        this.ExpandTo(selectedItem);
                    }

                    // The early return skips the clearing below, which is only for lists that
                    // cannot be built.
                    return;
                }
            }

            this.ItemsSource = null;
            EnsureCurrentItemOnControldescriptor(null, this.ControlDescriptor as TreeViewControlDescriptor);
        }

        /// <summary>
        /// Resolves an IBindingList from the source, which defaults to ItemList. An IListSource is
        /// asked for its list; otherwise the source itself is cast. Returns null when neither gives
        /// an IBindingList.
        /// </summary>
        protected IBindingList GetBindingList(object source = null)
        {
            if (source == null)
                source = ItemList;

            IBindingList bindingList = null;
            IListSource listSource = source as IListSource;
            if (listSource != null)
                bindingList = listSource.GetList() as IBindingList;
            else
                bindingList = source as IBindingList;

            return bindingList;
        }

        /// <summary>
        /// Space toggles the check on the selected node only when checkboxes are shown and the
        /// control is enabled. The key is not marked handled, so TreeView still processes it.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Gestione Space per CheckBox nodo selezionato.
            if (this.ShowCheckBox && this.IsEnabled && e.Key == Key.Space)
            {
                TreeItem selectedNode = SelectedItem as TreeItem;
                if (selectedNode != null)
                    selectedNode.IsChecked = !selectedNode.IsChecked;
            }

            // Return commits the selected node: it is written to the descriptor, user selection
            // fires, and the key is marked handled so it goes no further.
            if (e.Key == Key.Return && SelectedItem != null)
            {
                EnsureCurrentItemOnControldescriptor(SelectedItem, this.ControlDescriptor as TreeViewControlDescriptor);
                FireUserSelect(SelectedItem);
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Raised from OnItemChecked with the node's key when a check changes while checkboxes are
        /// shown.
        /// </summary>
        public event EventHandler<TreeItemArgs> ItemChanged
        {
            add { AddHandler(ItemChangedEvent, value); }
            remove { RemoveHandler(ItemChangedEvent, value); }
        }

        /// <summary>
        /// base.OnSelectedItemChanged is not called, so TreeView does not raise SelectedItemChanged
        /// here with TreeItem values; the timer raises it later with context objects.
        /// </summary>
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.OldValue != null)
            {
                var oldItem = e.OldValue as TreeItem;
                if (oldItem != null)
                {
                    // With no ItemList, the old TreeItem is unwrapped to its Context. With an
                    // ItemList, its Context goes through GetItemContext, which returns it
                    // unchanged unless it is itself a TreeViewItem or TreeItem.
                    if (this.ItemList == null)
                    {
                        mLastOldItemSelected = GetItemContext(oldItem);
                    }
                    else
                    {
                        mLastOldItemSelected = GetItemContext(oldItem.Context);
                    }
                }
            }

            OnSelectedItemChanged();
        }

        /// <summary>
        /// Runs once per burst of selection changes. It stops the timer, writes the selection to
        /// the descriptor, and calls the descriptor's CurrentItemChanged through the IUIManager in
        /// the DataContext. Afterwards it asks the behaviour to requery its actions and WPF to
        /// requery commands. With no TreeViewControlDescriptor, only the behaviour requery runs.
        /// </summary>
        private void mSelectionTimer_Elapsed(object sender, EventArgs e)
        {
            mSelectionTimer.Stop();

            var itemSelected = SelectedItem as TreeItem;
            var descriptor = ControlDescriptor as TreeViewControlDescriptor;
            if (descriptor != null)
            {
                EnsureCurrentItemOnControldescriptor(itemSelected, descriptor);

                if (descriptor.CurrentItemChanged != null)
                {
                    Dispatcher
                        .SafeInvoke(() => DataContext as IUIManager, CancellationToken)
                        .CallControlDescriptorDelegate(()=>
                        {
                            descriptor.CurrentItemChanged(
                                new CurrentPositionArg()
                                {
                                    DataSlave = null,
                                    CurrentItem = GetItemContext(itemSelected)
                                });

                            this.Dispatcher.SafeBeginInvoke(() =>
                            {
                                if (mBehaviour != null)
                                    mBehaviour.QueryAllowAction();

                                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                            }, CancellationToken);
                        }, false, CancellationToken);
                }
            }
            else
            {
                if (mBehaviour != null)
                    mBehaviour.QueryAllowAction();
            }

            // The event carries context objects unwrapped by GetItemContext for both old and new
            // values, so handlers see the list items or contexts rather than TreeItems.
            RoutedPropertyChangedEventArgs<object> args = new RoutedPropertyChangedEventArgs<object>(mLastOldItemSelected, GetItemContext(itemSelected), TreeView.SelectedItemChangedEvent);
            this.RaiseEvent(args);
        }

        /// <summary>
        /// Restarting the timer debounces selection: changes less than the interval apart produce a
        /// single Tick, for the last of them.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            mSelectionTimer.Stop();
            mSelectionTimer.Start();
        }

        /// <summary>
        /// Writes the item's context into the descriptor's "UICurrentItem" through
        /// ITrustedSetterDescriptor. Nothing is written when the descriptor is null or lacks that
        /// interface.
        /// </summary>
        private void EnsureCurrentItemOnControldescriptor(object item, TreeViewControlDescriptor descriptor)
        {
            var writer = descriptor as ITrustedSetterDescriptor;
            if (writer != null)
            {
                var itemContext = GetItemContext(item);
                writer.Set("UICurrentItem", itemContext);
            }
        }

        /// <summary>
        /// Unwraps in two steps: a TreeViewItem becomes its DataContext, then a TreeItem becomes
        /// its Context. Example: a container whose DataContext is a TreeItem built from a list row
        /// returns that row. Any other object, or null, is returned unchanged.
        /// </summary>
        private object GetItemContext(object item)
        {
            var obj = item;

            var viewItem = obj as TreeViewItem;
            if (viewItem != null)
                obj = viewItem.DataContext;

            var treeItem = obj as TreeItem;
            if (treeItem != null)
                obj = treeItem.Context;

            return obj;
        }

        public static readonly DependencyProperty ControlDescriptorProperty;
        public event EventHandler<TreeItemArgs> ItemChecked
        {
            add { AddHandler(ItemCheckedEvent, value); }
            remove { RemoveHandler(ItemCheckedEvent, value); }
        }

        /// <summary>
        /// Runs through the dispatcher and only while checkboxes are shown. When
        /// IsCheckedMemberPath names a property of the context, the node's IsChecked is written to
        /// it by reflection; ItemChangedEvent is then raised with the node's key either way.
        /// </summary>
        private void OnItemChecked(TreeItem item)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                if (this.ShowCheckBox)
                {
                    PropertyInfo propertyInfo;
                    if (!String.IsNullOrEmpty(this.IsCheckedMemberPath))
                    {
                        propertyInfo = item.Context.GetType().GetProperty(this.IsCheckedMemberPath);
                        if (propertyInfo != null)
                        {
                            propertyInfo.SetValue(item.Context, item.IsChecked);
                        }
                    }
                        
                    TreeItemArgs args = new TreeItemArgs(ItemChangedEvent, item.Key);

                    this.RaiseEvent(args);
                }
            }, this.CancellationToken);
        }

        /// <summary>
        /// A disabled or read-only tree marks every mouse press handled, which stops selection and
        /// expansion by mouse.
        /// </summary>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!this.IsEnabled || this.IsReadOnly)
            {
                e.Handled = true;
                return;
            }

            var descriptor = ControlDescriptor as TreeViewControlDescriptor;
            if (descriptor != null)
            {
                // With a BeforeNodeChanged delegate, selection by mouse waits for the delegate.
                // The press is handled, and the delegate receives the old and new nodes. Only when
                // it leaves CancelMessage null is the clicked container selected; otherwise the
                // message is shown through the behaviour.
                if (descriptor.BeforeNodeChanged != null)
                {
                    var arg = new BeforeNodeChangedArg()
                    {
                        OldNode = descriptor.CurrentItem
                    };

                    var point = e.GetPosition(this);

                    var element = this.InputHitTest(point) as DependencyObject;
                    if (element != null)
                    {
                        var item = element.GetVisualParent<TreeViewItem>();
                        // A press outside any node returns here without calling base.
                        if (item == null)
                            return;

                        // The new node is the TreeViewItem container when the tree was built from
                        // TreeItems directly, and the context object when it came from ItemList.
                        if (this.ItemList == null)
                        {
                            // AutoNode
                            arg.NewNode = item;
                        }
                        else
                        {
                            arg.NewNode = ((TreeItem)item.DataContext).Context;
                        }

                        (this.DataContext as IUIManager).CallControlDescriptorDelegate(() =>
                        {
                            descriptor.BeforeNodeChanged(arg);
                            if (arg.CancelMessage != null)
                            {
                                MessageList messageList = new MessageList();
                                messageList.Add(new MessageItem(arg.CancelMessage.Text, -1));
                                mBehaviour.ShowMessage(new TextItem("Attenzione", -1), messageList);
                            }
                            else
                            {
                                this.Dispatcher.SafeInvoke(() =>
                                {
                                    item.IsSelected = true;
                                }, CancellationToken);
                            }

                        }, CancellationToken);

                        // Marking the press handled stops TreeView from selecting the node itself,
                        // so selection happens only through the delegate path above.
                        e.Handled = true;
                    }
                }
            }

            base.OnPreviewMouseDown(e);
        }

        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// When the descriptor is replaced or cleared, the handler on the old one is detached.
        /// </summary>
        private static void OnControlDescriptorPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as ESTreeView;
            var descriptor = e.NewValue as TreeViewControlDescriptor;

            // EnusureControlDescriptor reads the new value through the ControlDescriptor property,
            // which already holds it when this callback runs.
            if (e.NewValue != null)
            {
                treeView.EnusureControlDescriptor();
            }
            if (e.OldValue != null)
            {
                descriptor = e.OldValue as TreeViewControlDescriptor;
                if (descriptor != null)
                {
                    descriptor.PropertyChanged -= treeView.ESTreeView_ControlDescriptor_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Subscribes to the descriptor's PropertyChanged and copies its IsReadOnly at once; the
        /// only caller is the property change callback, with a non-null descriptor.
        /// </summary>
        private void EnusureControlDescriptor()
        {
            this.ControlDescriptor.PropertyChanged += ESTreeView_ControlDescriptor_PropertyChanged;
            IsReadOnly = ControlDescriptor.IsReadOnly;
        }

        /// <summary>
        /// Handling is marshalled through the dispatcher. Only IsReadOnly and the
        /// "Script@Description" value, read through ITrustedSetterDescriptor, are acted on; other
        /// property names are ignored.
        /// </summary>
        private void ESTreeView_ControlDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                switch (e.PropertyName)
                {
                    case "IsReadOnly":
                        IsReadOnly = ControlDescriptor.IsReadOnly;
                        break;

                    case "Script@Description":
                        Description = (string)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@Description");
                        break;
                }
            }, CancellationToken);
        }

        bool mIsReadOnly = false;
        /// <summary>
        /// A plain property rather than a dependency property. Only a real change repaints the
        /// foregrounds, and OnPreviewMouseDown reads it to block mouse input.
        /// </summary>
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            set
            {
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    EnsureReadOnlyForeground();
                }
            }
        }

        /// <summary>
        /// Queued on the dispatcher. Every realized container is painted gray when read-only, or
        /// with the captured foreground or theme font color otherwise, walking nested items
        /// recursively. Unrealized containers come back null and are skipped.
        /// </summary>
        private void EnsureReadOnlyForeground()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                if (mPartDescription != null)
                    mPartDescription.Foreground = IsReadOnly ? Brushes.Gray : mXamlForeground ?? ControlTheme.ThemedResources.FontColor;

                Action<ItemsControl> setForeground = null;
                setForeground = (ItemsControl c) =>
                {
                    if (c != null)
                    {
                        if (IsReadOnly)
                            c.Foreground = Brushes.Gray;
                        else
                            c.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;

                        for (int i = 0; i < c.Items.Count; i++)
                        {
                            TreeViewItem tv = c.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                            setForeground(tv);
                        }
                    }
                };


                // If containers are still being generated, a one-shot StatusChanged handler
                // removes itself and reruns the whole method, which waits again if generation is
                // still not finished.
                if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    setForeground(this);
                else
                {
                    EventHandler statusChangedHandler = null;
                    statusChangedHandler = (object o, EventArgs e) =>{
                        this.ItemContainerGenerator.StatusChanged -= statusChangedHandler;

                        // Restart.
                        EnsureReadOnlyForeground();
                    };

                    this.ItemContainerGenerator.StatusChanged += statusChangedHandler;
                }
            }, CancellationToken);
        }

        public static readonly DependencyProperty ContextMenuCollectionProperty;
        public EnumCollection<ContextItem> ContextMenuCollection
        {
            get { return (EnumCollection<ContextItem>)GetValue(ContextMenuCollectionProperty); }
            set { SetValue(ContextMenuCollectionProperty, value); }
        }

        /// <summary>
        /// A non-null collection outside design mode replaces ContextMenu with one built by
        /// ContextMenuHelper, whose commands go through CommandExecuted and CommandCanExecute.
        /// Setting null leaves the current menu in place.
        /// </summary>
        private static void OnContextMenuCollectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as ESTreeView;

            if (treeView != null)
            {
                if (e.NewValue != null)
                {
                    if (!WpfUtility.IsDesignMode(treeView))
                    {
                        var menu = ContextMenuHelper.Create(e.NewValue as EnumCollection<ContextItem>,
                                                            treeView.mBehaviour,
                                                            treeView.CommandExecuted,
                                                            treeView.CommandCanExecute);

                        treeView.ContextMenu = menu;
                    }
                }
            }
        }

        /// <summary>
        /// XML menu definitions are converted to an EnumCollection of ContextItem at run time and
        /// coerced to null in design mode; other values pass through unchanged.
        /// </summary>
        private static object OnContextMenuCollectionPropertyCoerce(
            DependencyObject d,
            object value)
        {
            var treeView = d as ESTreeView;

            if (treeView != null && value != null && value is IList<XmlNode>)
            {
                if (!WpfUtility.IsDesignMode(treeView))
                {
                    return WpfUtility.ConvertToEnumMenuItemCollection((ReadOnlyObservableCollection<XmlNode>)value);
                }
                else
                    return null;
            }
            return value;
        }

        public static readonly DependencyProperty DescriptionForegroundProperty;
        /// <summary>
        /// Node found by FindItem below the first level. ExpandTo and ReceiveWeakEvent select it
        /// and scroll to it when the expansion reaches it, then clear this field.
        /// </summary>
        private TreeItem mFindItem;
        /// <summary>
        /// Entries added by AppendExpandCollapseOption, kept so EnsureContextMenuOptions can enable
        /// them and ExpandCollapseItems_Click can tell them apart by reference.
        /// </summary>
        private MenuItem mExpandAllMenuItem;
        private MenuItem mCollapseAllMenuItem;
        private MenuItem mExpandNodesMenuItem;
        private MenuItem mCollapseNodesMenuItem;

        /// <summary>
        /// The command's Name is the action name passed to the behaviour; nothing runs while the
        /// control is hidden or disabled.
        /// </summary>
        private void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsVisible && IsEnabled)
                ExecuteAction(((RoutedUICommand)e.Command).Name);
        }

        /// <summary>
        /// Answers only for UIElement senders and leaves CanExecute untouched otherwise; a visible,
        /// enabled control still needs CanExecuteAction to agree.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is UIElement)
            {
                e.CanExecute = IsVisible && IsEnabled;

                if (e.CanExecute)
                    e.CanExecute = CanExecuteAction(((RoutedUICommand)e.Command).Name);
            }
        }

        /// <summary>
        /// Requires a visible control with items and a selection. The selection is written to the
        /// descriptor first, so the behaviour decides on the same current item the user sees.
        /// </summary>
        internal bool CanExecuteAction(string action)
        {
            if (IsVisible && ItemsSource != null && SelectedItem != null)
            {
                EnsureCurrentItemOnControldescriptor(SelectedItem, this.ControlDescriptor as TreeViewControlDescriptor);
                return mBehaviour.CanExecuteAction(action);
            }

            return false;
        }

        /// <summary>
        /// Uses the same guard and descriptor update as CanExecuteAction, then passes the action
        /// name and the selected item to the behaviour.
        /// </summary>
        internal void ExecuteAction(string action)
        {
            if (IsVisible && ItemsSource != null && SelectedItem != null)
            {
                EnsureCurrentItemOnControldescriptor(SelectedItem, this.ControlDescriptor as TreeViewControlDescriptor);
                mBehaviour.ExecuteAction(action, SelectedItem, null);
            }
        }

        /// <summary>
        /// Right-clicking a node selects it before the menu opens, so menu commands act on the
        /// clicked node rather than on the previous selection.
        /// </summary>
        protected override void OnContextMenuOpening(System.Windows.Controls.ContextMenuEventArgs e)
        {
            var treeView = this.ControlDescriptor;

            var rtb = e.OriginalSource as UIElement;
            if (rtb != null)
            {
                var item = rtb.GetVisualParent<TreeViewItem>();
                if (item != null)
                {
                    var itemContext = item.DataContext;
                    item.IsSelected = true;
                }
            }

            base.OnContextMenuOpening(e);
        }

        /// <summary>
        /// Parts are looked up before base.OnApplyTemplate, and a part missing from the template
        /// stays null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartDescription = this.Template.FindName("PART_Description", this) as TextBlock;
            mPartAddButton = this.Template.FindName("PART_ButtonAdd", this) as MenuItem;
            mPartRemoveButton = this.Template.FindName("PART_ButtonRemove", this) as MenuItem;
            mPartButtonTreeActions = this.Template.FindName("PART_ButtonTreeActions", this) as ToggleButton;
            mPartBorder = this.Template.FindName("PART_Border", this) as Border;
            mPartTitleBorder = this.Template.FindName("PART_TitleBorder", this) as Border;
            mPartItemsPresenter = this.Template.FindName("PART_ItemsPresenter", this) as ItemsPresenter;

            base.OnApplyTemplate();

            // Outside design mode the rest wires the behaviour's commands, the selection timer,
            // the add and remove buttons, the tree actions menu, the first build of the nodes and
            // the menus.
            if (!WpfUtility.IsDesignMode(this))
            {
                WpfUtility.InitCommandReceiver(this, mBehaviour);

                // Tick is hooked here, so selection debouncing starts only once the template has
                // been applied.
                mSelectionTimer.Interval = TimeSpan.FromMilliseconds(200);
                mSelectionTimer.Tick += mSelectionTimer_Elapsed;

                if (mPartAddButton != null)
                {
                    if (AllowAddNew)
                    {
                        // The behaviour turns the action name into the command the button invokes,
                        // and CommandTarget makes that routed command start at this tree.
                        mPartAddButton.Command = mBehaviour.RegisterAction(AddNewAction);
                        mPartAddButton.CommandTarget = this;
                    }
                    else
                        mPartAddButton.IsEnabled = false;
                }

                if (mPartRemoveButton != null)
                {
                    if (AllowRemove)
                    {
                        mPartRemoveButton.Command = mBehaviour.RegisterAction(DeleteAction);
                        mPartRemoveButton.CommandTarget = this;
                    }
                    else
                        mPartRemoveButton.IsEnabled = false;
                }

                if (mPartButtonTreeActions != null)
                {
                    // Only items of the framework's own MenuItem type in the actions menu get the
                    // click handler, which dispatches on each item's CommandParameter.
                    var content = mPartButtonTreeActions.ContextMenu.Items.OfType<Pellarex.EstroAF.WPF.Core.MenuItem>().ToList();
                    content.ForEach((Pellarex.EstroAF.WPF.Core.MenuItem a) => 
                    { 
                        a.Click += ContextMenuItemClicked; 
                    });

                    // Press mode opens the menu when the mouse button goes down rather than on
                    // release.
                    mPartButtonTreeActions.ClickMode = ClickMode.Press;
                    mPartButtonTreeActions.ToolTip = new TextItem("Azioni su elenco", -1).Text;
                    mPartButtonTreeActions.Click += PartButtonTreeActions_Click;
                }


                // The first build follows the data source. With no ItemList, the existing TreeItem
                // collection only gets its handlers; with an ItemList, the list is converted
                // through EnsureItemList.
                if (this.ItemList == null)
                    this.EnsureTreeItemCollection();
                else
                    this.EnsureItemList();

                if (this.IsReadOnly)
                    this.EnsureReadOnlyForeground();

                // Order matters here. ReadContextMenuFromXAML can set ContextMenuCollection, which
                // replaces ContextMenu, so the expand and collapse entries are appended afterwards
                // onto the menu that will actually be shown.
                ReadContextMenuFromXAML();
                ReadIconDefinitionFromXAML();

                // Appendo la possibilita di Espandere / Raggruppare i nodi.
                AppendExpandCollapseOption();
            }

            // These two run in design mode as well, so the designer shows the description and the
            // colours.
            EnsureDescription();
            EnsureVisualState();
        }

        /// <summary>
        /// Opens the attached menu on demand and marks the click handled so it does not bubble
        /// further.
        /// </summary>
        private void PartButtonTreeActions_Click(object sender, RoutedEventArgs e)
        {
            if (mPartButtonTreeActions?.ContextMenu != null)
                mPartButtonTreeActions.ContextMenu.IsOpen = true;

            e.Handled = true;
        }

        /// <summary>
        /// Items without a CommandParameter are ignored. The node variants act on the selected
        /// node, and the All variants act on the realized roots.
        /// </summary>
        private void ContextMenuItemClicked(object sender, RoutedEventArgs e)
        {
            var item = (Pellarex.EstroAF.WPF.Core.MenuItem)sender;

            if (item.CommandParameter == null)
                return;

            TreeItem currentSelectedItem = this.SelectedItem as TreeItem;

            switch (item.CommandParameter.ToString())
            {
                case "CheckNodes":
                    this.SetIsCheckOnNodes(true, currentSelectedItem);
                    break;

                case "UncheckNodes":
                    this.SetIsCheckOnNodes(false, currentSelectedItem);
                    break;

                case "CheckNodesAll":
                    this.SetIsCheckOnAllNodes(true);
                    break;

                case "UncheckNodesAll":
                    this.SetIsCheckOnAllNodes(false);
                    break;

                case "ExpandNodes":
                    this.SetIsExpandOnNodes(true, currentSelectedItem);
                    break;

                case "CollapseNodes":
                    this.SetIsExpandOnNodes(false, currentSelectedItem);
                    break;

                case "ExpandAll":
                    this.ExpandAll();
                    break;

                case "CollapseAll":
                    this.CollapseAll();
                    break;
            }
        }

        /// <summary>
        /// Root nodes are expanded or collapsed through their own container. For deeper nodes, the
        /// container is found by descending from the root along the ancestor chain, because the
        /// tree's own generator only holds containers for root items.
        /// </summary>
        private void SetIsExpandOnNodes(bool expanded, TreeItem item)
        {
            if (item == null)
                return;

            var treeViewItem = this.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

            if (item.Parent == null)
            {
                if (treeViewItem != null)
                {
                    treeViewItem.IsExpanded = expanded;
                    // Collapsing recurses into each child TreeItem of the container; those calls
                    // take the non-root branch.
                    if (expanded)
                        ExpandSubtree(treeViewItem);
                    else foreach (TreeItem childItem in treeViewItem.Items)
                            this.SetIsExpandOnNodes(false, childItem);
                }
            }
            else
            {
                // Is alredy Expanded.
                if ((treeViewItem != null) && (expanded))
                {
                    treeViewItem.IsExpanded = expanded;
                    ExpandSubtree(treeViewItem);
                }
                else
                {
                    // Get Parent.
                    var anticestor = item;
                    // The stack is filled upward starting from the parent, so the root ends up on
                    // top. Example: for D under C under B under A, the stack pops A, then B, then
                    // C.
                    Stack<TreeItem> parents = new Stack<TreeItem>();
                    do
                    {
                        parents.Push(anticestor.Parent);
                        anticestor = anticestor.Parent;
                    }
                    while (anticestor.Parent != null);

                    // Parent List.
                    TreeViewItem rootParent = (TreeViewItem)this.ItemContainerGenerator.ContainerFromItem(parents.Pop());

                    // Descends one ancestor container at a time until the node's own container
                    // turns up in a parent's generator. Continuing the example, D is looked for
                    // under A, then B, then C.
                    do
                    {
                        treeViewItem = (TreeViewItem)rootParent.ItemContainerGenerator.ContainerFromItem(item);
                        if (treeViewItem != null)
                            break;
                        else
                            rootParent = (TreeViewItem)rootParent.ItemContainerGenerator.ContainerFromItem(parents.Pop());
                    }
                    while (treeViewItem == null);

                    // Revert Expanding for each parent.
                    List<TreeViewItem> parentList = new List<TreeViewItem>();
                    // Collects every realized descendant container. Reversing the list changes
                    // deeper containers first, and the node itself is set last.
                    AddChildrenToList(treeViewItem, parentList);

                    if (parentList.Count > 0)
                    {
                        parentList.Reverse();
                        foreach (var parent in parentList)
                            parent.IsExpanded = expanded;

                        treeViewItem.IsExpanded = expanded;
                    }
                    else
                    {
                        // Expand Subnodes.
                        if (expanded)
                            ExpandSubtree(treeViewItem);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers containers branch by branch: all realized children of a node first, then each
        /// child's descendants. Children with no container come back null and are left out together
        /// with their subtrees.
        /// </summary>
        private static void AddChildrenToList(TreeViewItem viewItem, List<TreeViewItem> children)
        {
            // Get Children.
            List<TreeViewItem> childList = new List<TreeViewItem>();
            for (int i = 0; i < viewItem.Items.Count; i++)
            {
                TreeViewItem childItem = (TreeViewItem)viewItem.ItemContainerGenerator.ContainerFromIndex(i);
                if (childItem != null)
                    childList.Add(childItem);
            }

            // Here insert.
            children.AddRange(childList);
            foreach (var child in childList)
                AddChildrenToList(child, children);
        }

        /// <summary>
        /// Sets the node and, unless it is a leaf, each entry of its SubNodes. Every change raises
        /// PropertyChanged and goes through OnItemChecked.
        /// </summary>
        private void SetIsCheckOnNodes(bool isChecked, TreeItem item)
        {
            if (item != null)
            {
                item.IsChecked = isChecked;

                if (!item.IsLeaf)   
                {
                    foreach (var node in item.SubNodes)
                        node.IsChecked = isChecked;
                }
            }
        }

        /// <summary>
        /// Does nothing until the control is initialized. Design mode uses fixed colours; otherwise
        /// the theme applies, with captured XAML brushes taking precedence. The method ends by
        /// reapplying the text colours.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartTitleBorder != null)
                    mPartTitleBorder.Background = new SolidColorBrush(Color.FromRgb(53, 89, 126));

                if (mPartBorder != null)
                {
                    mPartBorder.Background = Brushes.White;
                    mPartBorder.BorderBrush = Brushes.Gray;
                }

                return;
            }

            if (mPartTitleBorder != null)
                mPartTitleBorder.Background = ControlTheme.ThemedResources.IconColorControlButton;

            if (mPartBorder != null)
            {
                mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
            }

            Pellarex.EstroAF.WPF.Core.ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorWhite);
            EnsureForeground();
        }

        /// <summary>
        /// Description text uses the captured description brush or the theme's opposite font
        /// colour, at the theme header size. Node text gets foreground, size and weight as
        /// inherited values on the items presenter, so node templates pick them up unless they set
        /// their own.
        /// </summary>
        private void EnsureForeground()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartDescription != null)
                {
                    mPartDescription.Foreground = Brushes.White;
                    TextElement.SetFontSize(mPartDescription, 16);
                }

                if (mPartItemsPresenter != null)
                    TextElement.SetForeground(mPartItemsPresenter, Brushes.Black);

                return;
            }

            if (mPartDescription != null)
            {
                mPartDescription.Foreground = mXamlDescriptionForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
                TextElement.SetFontSize(mPartDescription, ControlTheme.ThemedResources.HeaderFontSize);
                TextElement.SetFontWeight(mPartDescription, FontWeight);
            }

            if (mPartItemsPresenter != null)
            {
                TextElement.SetForeground(mPartItemsPresenter, mXamlForeground ?? ControlTheme.ThemedResources.FontColor);
                TextElement.SetFontSize(mPartItemsPresenter, FontSize);
                TextElement.SetFontWeight(mPartItemsPresenter, FontWeight);
            }
        }

        /// <summary>
        /// Turns IconDefinitions declared in XAML into TreeItemType entries and switches to the
        /// image template. Declaring icons without ItemTypeMemberPath throws, and an empty list
        /// changes nothing.
        /// </summary>
        private void ReadIconDefinitionFromXAML()
        {
            if (IconDefinitions.Count > 0)
            {
                List<TreeItemType> itemTypes = new List<TreeItemType>();

                if (string.IsNullOrEmpty(ItemTypeMemberPath))
                    throw new Exception("per utilizzare le IconDefinitions occorre inserire la prop ItemTypeMemberPath");

                ItemTemplateType = TreeViewItemTemplate.WithImage;

                foreach (var iconDefinition in IconDefinitions)
                {
                    // Image name and assembly file.
                    string[] imageParts = new string[] { string.Empty, string.Empty };
                    // ImageQualifiedName holds an image and an assembly separated by a comma:
                    // "folder.png, Icons" gives Image "folder.png" and ImageAssemblyFile "Icons",
                    // both trimmed. Without a name, both parts are empty.
                    if (!string.IsNullOrEmpty(iconDefinition.ImageQualifiedName))
                        imageParts = iconDefinition.ImageQualifiedName.Split(',');

                    itemTypes.Add(new TreeItemType()
                    {
                        Value = iconDefinition.Value,
                        ImageAssemblyFile = imageParts[1].Trim(),
                        Image = imageParts[0].Trim()
                    });
                }

                IconTypeDefinitions = itemTypes;
            }
        }

        /// <summary>
        /// Queued on the dispatcher and effective only when PART_Description exists by then;
        /// OnApplyTemplate calls it again once the part has been found.
        /// </summary>
        private void EnsureDescription()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                if (mPartDescription != null)
                {
                    mPartDescription.Text = Description;

                    if (string.IsNullOrEmpty(Description))
                        mPartDescription.Visibility = Visibility.Collapsed;
                    else
                        mPartDescription.Visibility = Visibility.Visible;
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Expands the ancestors of a node and, depending on the case, selects it. Containers exist
        /// only after their parent is expanded and generated. Whenever a generator is not ready,
        /// the remaining path goes into mPathToExpand and ReceiveWeakEvent takes over. Nothing
        /// happens without a TreeItem collection or a node.
        /// </summary>
        public void ExpandTo(TreeItem item)
        {
            var entities = this.ItemsSource as EnumCollection<TreeItem>;
            if (entities == null || item == null)
                return;

            // Leaf case: the path is stacked with the root on top, each level is expanded in turn,
            // and the leaf itself is selected.
            if (item.IsLeaf)
            {
                // Path from root to leaf.
                Stack<TreeItem> path = new Stack<TreeItem>();
                path.Push(item);
                for (var ancestor = item.Parent; ancestor != null; ancestor = ancestor.Parent)
                    path.Push(ancestor);

                this.mPathToExpand = path;

                var node = path.Pop();
                var generator = this.ItemContainerGenerator;
                while (node != null)
                {
                    var container = generator.ContainerFromItem(node) as TreeViewItem;
                    // No container yet: the node goes back on the stack, and the walk resumes when
                    // this generator reports its status.
                    if (container == null)
                    {
                        // Wait for the containers.
                        path.Push(node);
                        this.mGeneratorExpanding = generator;
                        StatusChangedEventManager.AddListener(this.mGeneratorExpanding, this);
                        return;
                    }

                    container.IsExpanded = true;

                    if (path.Count == 0)
                    {
                        container.IsSelected = true;
                        return;
                    }

                    // A child generator that has not started means the children are not realized
                    // yet; the remaining path, still in mPathToExpand, is left to
                    // ReceiveWeakEvent.
                    if (container.ItemContainerGenerator.Status == GeneratorStatus.NotStarted)
                    {
                        this.mGeneratorExpanding = container.ItemContainerGenerator;
                        StatusChangedEventManager.AddListener(this.mGeneratorExpanding, this);
                        return;
                    }

                    node = path.Pop();
                    generator = container.ItemContainerGenerator;
                }

                return;
            }

            // Root node.
            var rootItem = entities.FirstOrDefault(a => a.Key == item.Key);
            // Root matched by key: it is expanded and selected at once when its container exists,
            // otherwise after the tree's generator finishes.
            if (rootItem != null)
            {
                var rootContainer = this.ItemContainerGenerator.ContainerFromItem(rootItem) as TreeViewItem;
                if (rootContainer != null)
                {
                    rootContainer.IsExpanded = true;
                    rootContainer.IsSelected = true;
                    rootItem.IsSelected = true;
                    return;
                }

                Stack<TreeItem> rootPath = new Stack<TreeItem>();
                rootPath.Push(rootItem);
                this.mPathToExpand = rootPath;
                this.mGeneratorExpanding = this.ItemContainerGenerator;
                StatusChangedEventManager.AddListener(this.ItemContainerGenerator, this);
                return;
            }

            // Inner node.
            Stack<TreeItem> nodePath = new Stack<TreeItem>();
            // Inner node: every level of the path is expanded, but the node is selected only when
            // it is mFindItem, as set by FindItem.
            nodePath.Push(item);
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
                nodePath.Push(parent);

            // Unlike the leaf case, this branch waits on generator status rather than on a missing
            // container.
            if (this.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                this.mPathToExpand = nodePath;
                this.mGeneratorExpanding = this.ItemContainerGenerator;
                StatusChangedEventManager.AddListener(this.ItemContainerGenerator, this);
                return;
            }

            var nextNode = nodePath.Pop();
            var nextGenerator = this.ItemContainerGenerator;
            while (nextNode != null)
            {
                if (nextGenerator.Status != GeneratorStatus.ContainersGenerated)
                {
                    nodePath.Push(nextNode);
                    this.mPathToExpand = nodePath;
                    this.mGeneratorExpanding = nextGenerator;
                    StatusChangedEventManager.AddListener(nextGenerator, this);
                    return;
                }

                var nextContainer = nextGenerator.ContainerFromItem(nextNode) as Pellarex.EstroAF.WPF.Core.TreeViewItem;
                if (nextContainer == null)
                    break;

                nextContainer.IsExpanded = true;

                // Selection and scrolling are tied to a find request, and they clear it, so a
                // later ExpandTo on the same node only expands.
                if (this.mFindItem != null && this.mFindItem == nextNode)
                {
                    // Selection Item.
                    nextContainer.IsSelected = true;
                    nextNode.IsSelected = true;

                    this.BringIntoView(nextContainer);
                    this.mFindItem = null;
                }

                if (nodePath.Count > 0)
                {
                    nextNode = nodePath.Pop();
                    nextGenerator = nextContainer.ItemContainerGenerator;
                }
                else
                {
                    nextNode = null;
                    nextGenerator = null;
                }
            }
        }

        /// <summary>
        /// Builds ContextMenuCollection from the RowActions declared in XAML, skipping actions
        /// whose IsLicenseOk returns false. Separators become separator rows, and licensed sub
        /// actions become sub items of their row. Nothing is set when there are no row actions.
        /// </summary>
        protected void ReadContextMenuFromXAML()
        {
            if (RowActions.Count > 0)
            {
                EnumCollection<ContextItem> menuItems = new EnumCollection<ContextItem>();

                foreach (var item in RowActions.Where((AbstractMenuAction a) => a.IsLicenseOk()))
                {
                    var menuAction = item as MenuAction;

                    ContextItem menuRow = null;
                    if (item.IsSeparator)
                    {
                        menuRow = new ContextItem() { ItemType = MenuItemType.Separator };
                    }
                    else
                    {
                        menuRow = new ContextItem()
                        {
                            Id = menuAction.Name,
                            Text = menuAction.Title,
                            Icon = BuilderUtil.GetUri(menuAction.ImageQualifiedName),
                            ItemType = MenuItemType.Item
                        };
                    }

                    if (menuAction != null && menuAction.SubMenuActions.Count > 0)
                    {
                        foreach (var subMenuActionItem in menuAction.SubMenuActions.Where((AbstractSubMenuAction a) => a.IsLicenseOk()))
                        {
                            var menuSubAction = subMenuActionItem as SubMenuAction;

                            if (subMenuActionItem.IsSeparator)
                            {
                                var submenuRow = new ContextItem() { ItemType = MenuItemType.Separator };
                                menuRow.SubItems.Add(submenuRow);
                            }
                            else
                            {
                                var subMenuRow = new ContextItem()
                                {
                                    Id = menuSubAction.Name,
                                    Text = menuSubAction.Title,
                                    Icon = BuilderUtil.GetUri(menuSubAction.ImageQualifiedName),
                                    ItemType = MenuItemType.SubItem
                                };
                                menuRow.SubItems.Add(subMenuRow);
                            }
                        }
                    }

                    menuItems.Add(menuRow);
                }

                ContextMenuCollection = menuItems;
            }
        }

        /// <summary>
        /// Filled from XAML and read once, by ReadContextMenuFromXAML in OnApplyTemplate.
        /// </summary>
        public List<AbstractMenuAction> RowActions { get; set; }

        /// <summary>
        /// Filled from XAML and read once, by ReadIconDefinitionFromXAML in OnApplyTemplate.
        /// </summary>
        public List<IconDefinition> IconDefinitions { get; set; }

        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }

        /// <summary>
        /// Every container is the framework's TreeViewItem with this view as Owner; when columns
        /// exist, it also gets the column style.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var treeViewItem = new Pellarex.EstroAF.WPF.Core.TreeViewItem()
            {
                Owner = this
            };

            if (Columns != null && Columns.Count > 0)
                treeViewItem.Style = (Style)TryFindResource("TreeViewItem_WidthColumns");

            return treeViewItem;
        }

        /// <summary>
        /// Containers are disposed when the generator unlinks them from their items, for example
        /// when RefreshItemSource resets ItemsSource.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            var treeViewItem = element as Pellarex.EstroAF.WPF.Core.TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Dispose();
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var treeViewItem = element as Pellarex.EstroAF.WPF.Core.TreeViewItem;
            // With columns, containers get a padding of 2 on each side.
            if (treeViewItem != null && Columns != null && Columns.Count > 0)
                treeViewItem.Padding = new Thickness(2);
        }

        /// <summary>
        /// Brings into view a rectangle as wide as the container and (2 + child count) container
        /// heights tall. With 3 children and a height of 20, that is (2 + 3) * 20 = 100, so
        /// expanded children come into view along with the node.
        /// </summary>
        internal void BringIntoView(Pellarex.EstroAF.WPF.Core.TreeViewItem treeViewItem)
        {
            Rect bounds = new Rect(new Point(0, 0), new Size(treeViewItem.RenderSize.Width, (2 + treeViewItem.Items.Count) * treeViewItem.RenderSize.Height));
            treeViewItem.BringIntoView(bounds);
        }

        /// <summary>
        /// Looks up a context object among the roots and their SubNodes by reference, returning
        /// false for null or when no node has that context.
        /// </summary>
        public bool IsLeaf(object treeItemContext)
        {
            if (treeItemContext == null)
                return false;

            foreach (TreeItem item in ItemsSource as EnumCollection<TreeItem>)
            {
                if (item.Context == treeItemContext)
                    return item.IsLeaf;

                foreach (var subItem in item.SubNodes)
                {
                    if (subItem.Context == treeItemContext)
                        return subItem.IsLeaf;
                }
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive substring search over the roots and their SubNodes, in order. Matches
        /// are counted from 1, and the first whose count exceeds position is selected, so position
        /// is the number of matches to skip. Returns that count, or 0 when nothing matches or
        /// position is negative. Example: position 1 skips the first match and returns 2 for the
        /// second.
        /// </summary>
        public int FindItem(string text, int position = 0)
        {
            mFindItem = null;

            if (position < 0)
                return 0;

            var count = 0;
            foreach (var firstItem in this.Items)
            {
                var firstItemTreeItem = (TreeItem)firstItem;

                // I Livello di Ricerca.
                if (firstItemTreeItem.Text.ToLower().Contains(text.ToLower()))
                {
                    // A root match is selected both on the TreeItem and, when realized, on its
                    // container.
                    if (count++ >= position)
                    {
                        ExpandTo(firstItemTreeItem);
                        firstItemTreeItem.IsSelected = true;

                        var firstTreeItem = this.ItemContainerGenerator.ContainerFromItem(firstItemTreeItem) as TreeViewItem;
                        if (firstTreeItem != null)
                            firstTreeItem.IsSelected = true;

                        return count;
                    }
                }

                // II Livello di Ricerca.
                foreach (TreeItem item in firstItemTreeItem.SubNodes)
                {
                    if (item.Text.ToLower().Contains(text.ToLower()))
                    {
                        // A second-level match is stored in mFindItem, so ExpandTo, now or after
                        // generation, selects it and scrolls to it once its ancestors are
                        // expanded.
                        if (count++ >= position)
                        {
                            mFindItem = item;

                            ExpandTo(item);
                            item.IsSelected = true;

                            return count;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Appends the ExpandNodes, CollapseNodes, ExpandAllItems and CollapseAllItems entries. It
        /// creates an empty menu if none exists and adds a separator when the menu already has
        /// items. All four start disabled, and EnsureContextMenuOptions enables them from the
        /// current items.
        /// </summary>
        private void AppendExpandCollapseOption()
        {
            var contextMenu = this.ContextMenu;
            if (contextMenu == null)
            {
                contextMenu = new System.Windows.Controls.ContextMenu();
                this.ContextMenu = contextMenu;
            }

            if (contextMenu.HasItems)
                contextMenu.Items.Add(new System.Windows.Controls.Separator() { Background = ControlTheme.ThemedResources.ControlBorder });

            // Expand Nodes.
            var menuItem = new MenuItem();
            menuItem.Header = new TextItem("Espandi nodi", -1).Text;
            menuItem.Name = "ExpandNodes";
            menuItem.Click += ExpandCollapseItems_Click;
            menuItem.IsEnabled = false;
            menuItem.HorizontalAlignment = HorizontalAlignment.Left;
            contextMenu.Items.Add(menuItem);
            this.mExpandNodesMenuItem = menuItem;

            // Collapse Nodes.
            menuItem = new MenuItem();
            menuItem.Header = new TextItem("Raggruppa nodi", -1).Text;
            menuItem.Name = "CollapseNodes";
            menuItem.Click += ExpandCollapseItems_Click;
            menuItem.IsEnabled = false;
            menuItem.HorizontalAlignment = HorizontalAlignment.Left;
            contextMenu.Items.Add(menuItem);
            this.mCollapseNodesMenuItem = menuItem;

            contextMenu.Items.Add(new System.Windows.Controls.Separator());

            // Expand All.
            menuItem = new MenuItem();
            menuItem.Header = new TextItem("Espandi tutto", -1).Text;
            menuItem.Name = "ExpandAllItems";
            menuItem.Click += ExpandCollapseItems_Click;
            menuItem.IsEnabled = false;
            menuItem.HorizontalAlignment = HorizontalAlignment.Left;
            contextMenu.Items.Add(menuItem);
            this.mExpandAllMenuItem = menuItem;

            // Collapse All.
            menuItem = new MenuItem();
            menuItem.Header = new TextItem("Raggruppa tutto", -1).Text;
            menuItem.Name = "CollapseAllItems";
            menuItem.IsEnabled = false;
            menuItem.HorizontalAlignment = HorizontalAlignment.Left;
            menuItem.Click += ExpandCollapseItems_Click;
            contextMenu.Items.Add(menuItem);
            this.mCollapseAllMenuItem = menuItem;

            EnsureContextMenuOptions();
        }

        /// <summary>
        /// All four entries follow one rule: enabled only when ItemsSource is a non-empty TreeItem
        /// collection.
        /// </summary>
        private void EnsureContextMenuOptions()
        {
            EnumCollection<TreeItem> enumCollection = ItemsSource as EnumCollection<TreeItem>;

            if (this.mExpandAllMenuItem != null)
                this.mExpandAllMenuItem.IsEnabled = (enumCollection != null) && (enumCollection.Count > 0);

            if (this.mCollapseAllMenuItem != null)
                this.mCollapseAllMenuItem.IsEnabled = (enumCollection != null) && (enumCollection.Count > 0);

            if (this.mExpandNodesMenuItem != null)
                this.mExpandNodesMenuItem.IsEnabled = (enumCollection != null) && (enumCollection.Count > 0);

            if (this.mCollapseNodesMenuItem != null)
                this.mCollapseNodesMenuItem.IsEnabled = (enumCollection != null) && (enumCollection.Count > 0);
        }

        /// <summary>
        /// Entries are matched by reference against the stored fields, not by Name. The node
        /// entries act on the selected node and do nothing without a selection.
        /// </summary>
        private void ExpandCollapseItems_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;

            if (menuItem == this.mExpandAllMenuItem)
                this.ExpandAll();

            if (menuItem == this.mCollapseAllMenuItem)
                this.CollapseAll();

            if (menuItem == this.mExpandNodesMenuItem)
            {
                var selectedItem = this.SelectedItem as TreeItem;
                if (selectedItem != null)
                    this.SetIsExpandOnNodes(true, selectedItem);
            }

            if (menuItem == this.mCollapseNodesMenuItem)
            {
                var selectedItem = this.SelectedItem as TreeItem;
                if (selectedItem != null)
                    this.SetIsExpandOnNodes(false, selectedItem);
            }
        }

        /// <summary>
        /// Covers only roots whose containers are realized, plus each one's SubNodes; every change
        /// goes through OnItemChecked.
        /// </summary>
        public void SetIsCheckOnAllNodes(bool isChecked)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                TreeViewItem tv = this.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (tv != null)
                {
                    TreeItem item = tv.DataContext as TreeItem;
                    if (item != null)
                    {
                        item.IsChecked = isChecked;

                        foreach (var subItem in item.SubNodes)
                        {
                            subItem.IsChecked = isChecked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks only the realized root containers, expanding each and passing it to ExpandSubtree.
        /// </summary>
        public void ExpandAll()
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                TreeViewItem tv = this.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (tv != null)
                {
                    // Expand Item.
                    if (!tv.IsExpanded)
                        tv.IsExpanded = true;

                    ExpandSubtree(tv);
                }
            }
        }

        /// <summary>
        /// Collapses the realized root containers and, through CollapseSubtree, every realized
        /// descendant.
        /// </summary>
        public void CollapseAll()
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                TreeViewItem tv = this.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (tv != null)
                {
                    // Collapse Item.
                    if (tv.IsExpanded)
                        tv.IsExpanded = false;

                    CollapseSubtree(tv);
                }
            }
        }

        /// <summary>
        /// Depth-first over realized containers; items without a container are skipped together
        /// with their descendants.
        /// </summary>
        private void CollapseSubtree(TreeViewItem item)
        {
            for (int i = 0; i < item.Items.Count; i++)
            {
                TreeViewItem tv = item.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                if (tv != null)
                {
                    if (tv.IsExpanded)
                        tv.IsExpanded = false;

                    CollapseSubtree(tv);
                }
            }
        }

        /// <summary>
        /// A plain property, so setting it does not rebuild the tree. EnsureItemList reads it to
        /// decide whether to create Columns and passes it to TreeViewBuilder.Convert.
        /// </summary>
        public string NodeDescriptionMemberPath { get; set; }

        public static readonly DependencyProperty ColumnsProperty;

        private static readonly DependencyPropertyKey ColumnsPropertyKey;
        public GridViewColumnCollection Columns
        {
            get { return (GridViewColumnCollection)GetValue(ColumnsProperty); }
        }

        #region IWeakEventListener Members

        /// <summary>
        /// Handles three weak events. Generator status changes either continue a pending ExpandTo
        /// path or, with none pending, expand and select the first root. Collection changes add or
        /// remove nodes, and property changes of list items refresh the matching node. The method
        /// returns true in every case.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(StatusChangedEventManager))
            {
                if (this.mPathToExpand != null && this.mGeneratorExpanding != null)
                {
                    // Resumes only for the awaited generator, with path left and containers ready.
                    // Example with path B, C waiting on A's generator: B is expanded; its children
                    // are not generated yet, so the wait moves to B's generator. On that
                    // generator's next event, C is expanded and, being last, selected.
                    if (((this.mGeneratorExpanding == sender && this.mPathToExpand.Count > 0)) && this.mGeneratorExpanding.Status == GeneratorStatus.ContainersGenerated)
                    {
                        var nextNode = this.mPathToExpand.Pop();
                        while (nextNode != null)
                        {
                            var nextGroup = this.mGeneratorExpanding.ContainerFromItem(nextNode) as Pellarex.EstroAF.WPF.Core.TreeViewItem;
                            if (nextGroup != null)
                            {
                                nextGroup.IsExpanded = true;

                                if (this.mFindItem != null && (this.mFindItem == nextNode))
                                {
                                    // Selection Item.
                                    nextGroup.IsSelected = true;
                                    nextNode.IsSelected = true;

                                    this.BringIntoView(nextGroup);
                                    this.mFindItem = null;
                                }

                                if (nextGroup.ItemContainerGenerator.Status == GeneratorStatus.NotStarted && mPathToExpand.Count > 0)
                                {
                                    nextNode = null;
                                    this.mGeneratorExpanding = nextGroup.ItemContainerGenerator;
                                    StatusChangedEventManager.AddListener(this.mGeneratorExpanding, this);
                                    break;
                                }
                                else
                                {
                                    // With more than one node left, the walk continues at once;
                                    // otherwise the current container is selected and the walk
                                    // ends.
                                    if (this.mPathToExpand.Count > 1)
                                    {
                                        nextNode = this.mPathToExpand.Pop();
                                    }
                                    else
                                    {
                                        nextNode = null;
                                        nextGroup.IsSelected = true;
                                    }
                                }
                            }
                            else
                            {
                                nextNode = null;
                            }
                        }

                        // Removes the listener from the generator that raised this event; a newly
                        // awaited generator was registered above.
                        StatusChangedEventManager.RemoveListener(sender, this);
                        return true;
                    }
                }
                else if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                {
                    // Queued so the first container exists when it is read. The first root is
                    // expanded if it has items, the listener is removed, and the root is selected.
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        var treeViewItem = this.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                        if (treeViewItem == null)
                            return;

                        if (treeViewItem != null && treeViewItem.Items.Count > 0)
                            treeViewItem.IsExpanded = true;

                        StatusChangedEventManager.RemoveListener(this.ItemContainerGenerator, this);
                        treeViewItem.IsSelected = true;
                    }, CancellationToken);

                    return true;
                }
            }

            if (managerType == typeof(CollectionChangedEventManager))
            {
                NotifyCollectionChangedEventArgs arg = e as NotifyCollectionChangedEventArgs;

                if (arg != null && this.mObservable != null)
                {
                    // Only Add and Remove are handled, and only the first changed item of each
                    // notification is used; other actions leave the tree as it is.
                    switch (arg.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            var itemContextAdd = arg.NewItems[0];
                            Dispatcher.SafeInvoke(() => { AddItem(itemContextAdd); }, CancellationToken);
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                            Dispatcher.SafeInvoke(() => 
                            {
                                var itemContextRemove = arg.OldItems[0];
                                RemoveItem(itemContextRemove); 
                            }, CancellationToken);
                            break;
                    }
                }
            }


            // The sender is the list item whose display, value, type or checked property changed.
            if (managerType == typeof(PropertyChangedEventManager))
            {
                // PropertyChanged dalla ItemList
                Dispatcher.SafeInvoke(() => { RefreshItem(sender); }, CancellationToken);
            }

            return true;
        }

        /// <summary>
        /// Finds the node whose Context is the changed list item, first among the roots and then in
        /// their SubNodes, and reloads its key, text, type and check state. It then picks the image
        /// from the icon definition whose Value equals the node's ItemType. Nothing happens when
        /// the tree was not built from ItemList.
        /// </summary>
        private void RefreshItem(object itemContext)
        {
            if (itemContext == null)
                return;

            if (this.ItemsSource == null)
                return;

            var list = this.ItemList;
            if (list == null)
                return;

            if (String.IsNullOrEmpty(this.NodeValueMemberPath))
                return;

            if (String.IsNullOrEmpty(this.NodeDisplayMemberPath))
                return;

            var entities = this.ItemsSource as EnumCollection<TreeItem>;
            if (entities == null)
                return;

            // Find TreeItem to refresh.
            var nodeToRefresh = entities.FirstOrDefault(a => a.Context == itemContext);
            if (nodeToRefresh == null)
            {
                foreach (TreeItem item in entities)
                {
                    nodeToRefresh = item.SubNodes.FirstOrDefault(a => a.Context == itemContext);
                    if (nodeToRefresh != null)
                        break;
                }
            }

            if (nodeToRefresh != null)
            {
                RefreshNodeItem(itemContext, nodeToRefresh);

                // Item has ItemType.
                if (!string.IsNullOrEmpty(ItemTypeMemberPath))
                {
                    var nodeDefinitions = IconTypeDefinitions as List<TreeItemType>;
                    if (nodeDefinitions != null)
                    {
                        var itemDefinition = nodeDefinitions.FirstOrDefault(a => a.Value == nodeToRefresh.ItemType);

                        nodeToRefresh.ImageAssemblyFile = itemDefinition.ImageAssemblyFile;
                        nodeToRefresh.Image = itemDefinition.Image;
                    }
                }
            }
        }

        /// <summary>
        /// Properties are looked up on the first generic argument of the ItemList type, non-public
        /// ones included. The key goes through Convert.ToString, and the text must be a string,
        /// since anything else gives null. The type must be a boxed int and the check state a bool.
        /// </summary>
        private void RefreshNodeItem(object itemContext, TreeItem nodeToRefresh)
        {
            // Sub Nodes.
            if (nodeToRefresh != null)
            {
                PropertyInfo[] propertyInfoItems = ItemList.GetType().GetGenericArguments()[0].GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                PropertyInfo valuePropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.NodeValueMemberPath);
                PropertyInfo displayPropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.NodeDisplayMemberPath);
                PropertyInfo itemTypePropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.ItemTypeMemberPath);

                // Refresh.
                ((IEnumItem)nodeToRefresh).Set("Key", Convert.ToString(valuePropertyInfo.GetValue(itemContext, null)));
                ((IEnumItem)nodeToRefresh).Set("Text", displayPropertyInfo.GetValue(itemContext, null) as string);

                if (itemTypePropertyInfo != null)
                    nodeToRefresh.ItemType = (int)itemTypePropertyInfo.GetValue(itemContext, null);

                if (!string.IsNullOrEmpty(this.IsCheckedMemberPath))
                {
                    var checkPropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.IsCheckedMemberPath);
                    if (checkPropertyInfo != null)
                        nodeToRefresh.IsChecked = (bool)checkPropertyInfo.GetValue(itemContext, null);
                }
            }
        }

        /// <summary>
        /// Creates a node for an item added to ItemList. The HierarchyParentMemberPath value is the
        /// parent's key, looked up among the roots and then their SubNodes; if nothing matches, the
        /// item gets no node. An empty parent key makes a root. The tree is then reset through
        /// RefreshItemSource and expanded to the new node.
        /// </summary>
        private void AddItem(object itemContext)
        {
            if (itemContext == null)
                return;

            if (this.ItemsSource == null)
                return;

            var list = this.ItemList;
            if (list == null)
                return;

            if (String.IsNullOrEmpty(this.NodeValueMemberPath))
                return;

            if (String.IsNullOrEmpty(this.NodeDisplayMemberPath))
                return;

            var entities = this.ItemsSource as EnumCollection<TreeItem>;
            if (entities == null)
                return;

            PropertyInfo[] propertyInfoItems = list.GetType().GetGenericArguments()[0].GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            PropertyInfo parentPropertyInfo = null;
            if (!string.IsNullOrEmpty(this.HierarchyParentMemberPath))
                parentPropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.HierarchyParentMemberPath);

            PropertyInfo valuePropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.NodeValueMemberPath);
            PropertyInfo displayPropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.NodeDisplayMemberPath);
            PropertyInfo itemTypePropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.ItemTypeMemberPath);

            bool isChecked = false;
            if (!string.IsNullOrEmpty(this.IsCheckedMemberPath))
            {
                var checkPropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.IsCheckedMemberPath);
                if (checkPropertyInfo != null)
                    isChecked = (bool)checkPropertyInfo.GetValue(itemContext, null);
            }

            // Item has ItemType.
            int itemType = -1;
            {
                // ItemType stays -1 when no ItemTypeMemberPath property exists; here it is read
                // with Convert.ToInt32, so other numeric types are accepted.
                if (itemTypePropertyInfo != null)
                    itemType = Convert.ToInt32(itemTypePropertyInfo.GetValue(itemContext, null));
            }

            // Item has ItemType.
            List<TreeItemType> nodeDefinitions = IconTypeDefinitions as List<TreeItemType>;

            string parentName = string.Empty;

            if (parentPropertyInfo != null)
                parentName = Convert.ToString(parentPropertyInfo.GetValue(itemContext, null));

            // Register event for changed
            INotifyPropertyChanged notifyPropertyChanged = itemContext as INotifyPropertyChanged;
            // The new item is listened to for display and value changes, and for type changes when
            // ItemTypeMemberPath is set.
            if (notifyPropertyChanged != null)
            {
                PropertyChangedEventManager.AddListener(notifyPropertyChanged, this, this.NodeDisplayMemberPath);
                PropertyChangedEventManager.AddListener(notifyPropertyChanged, this, this.NodeValueMemberPath);

                if (!string.IsNullOrEmpty(this.ItemTypeMemberPath))
                    PropertyChangedEventManager.AddListener(notifyPropertyChanged, this, this.ItemTypeMemberPath);
            }


            // SubNode.
            if (!string.IsNullOrEmpty(parentName))
            {
                // Search to first level.
                TreeItem parent = entities.FirstOrDefault(a => a.Key == parentName);
                if (parent == null)
                {
                    // Search to II level.
                    foreach (TreeItem firstItem in entities)
                    {
                        parent = firstItem.SubNodes.FirstOrDefault(a => a.Key == parentName);
                        if (parent != null)
                            break;
                    }
                }

                if (parent != null)
                {
                    var newItem = TreeItem.Create(Convert.ToString(valuePropertyInfo.GetValue(itemContext, null)),
                                                  displayPropertyInfo.GetValue(itemContext, null) as string,
                                                  parent,
                                                  itemContext,
                                                  itemType,
                                                  isChecked,
                                                  IconTypeDefinitions as List<TreeItemType>);

                    // The child goes into its parent's Childs, and RefreshItemSource then
                    // regenerates the containers so it appears.
                    parent.Childs.Add(newItem);
                    RefreshItemSource(entities);

                    ExpandTo(newItem);
                }
            }
            else
            {
                // RootItem.
                var newItem = TreeItem.Create(Convert.ToString(valuePropertyInfo.GetValue(itemContext, null)),
                                              displayPropertyInfo.GetValue(itemContext, null) as string,
                                              null,
                                              itemContext,
                                              itemType,
                                              isChecked,
                                              nodeDefinitions);


                ((ITrustedCollectionAccessor<TreeItem>)entities).Add(newItem);
                RefreshItemSource(entities);

                ExpandTo(newItem);
            }
        }

        /// <summary>
        /// Stops listening to the removed list item and finds its node by Context among the roots
        /// and their SubNodes. The node is removed from the root collection or from its parent's
        /// Childs, and after a child removal the parent is expanded to. A node that is not found
        /// leaves the tree unchanged.
        /// </summary>
        private void RemoveItem(object itemContext)
        {
            if (itemContext == null)
                return;

            if (this.ItemsSource == null)
                return;

            var list = this.ItemList;
            if (list == null)
                return;

            if (String.IsNullOrEmpty(this.NodeValueMemberPath))
                return;

            if (String.IsNullOrEmpty(this.NodeDisplayMemberPath))
                return;

            var entities = this.ItemsSource as EnumCollection<TreeItem>;
            if (entities == null)
                return;

            PropertyInfo[] propertyInfoItems = list.GetType().GetGenericArguments()[0].GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            PropertyInfo valuePropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.NodeValueMemberPath);
            PropertyInfo displayPropertyInfo = propertyInfoItems.FirstOrDefault(a => a.Name == this.NodeDisplayMemberPath);

            if (itemContext is INotifyPropertyChanged)
            {
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)itemContext, this, this.NodeDisplayMemberPath);
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)itemContext, this, this.NodeValueMemberPath);
                if (!string.IsNullOrEmpty(this.ItemTypeMemberPath))
                    PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)itemContext, this, this.ItemTypeMemberPath);
            }


            // Search Node.
            TreeItem nodeToDelete = entities.FirstOrDefault(a => a.Context == itemContext);
            if (nodeToDelete == null)
            {
                foreach (TreeItem item in entities)
                {
                    nodeToDelete = item.SubNodes.FirstOrDefault(a => a.Context == itemContext);
                    if (nodeToDelete != null)
                        break;
                }
            }

            if (nodeToDelete != null)
            {
                if (nodeToDelete.Parent == null)
                {
                    ((ITrustedCollectionAccessor<TreeItem>)entities).Remove(nodeToDelete);
                    RefreshItemSource(entities);
                }
                else
                {
                    var parent = nodeToDelete.Parent;
                    parent.Childs.Remove(nodeToDelete);
                    RefreshItemSource(entities);

                    ExpandTo(parent);
                }
            }
        }

        /// <summary>
        /// Clearing ItemsSource before setting the same collection again forces the containers to
        /// be regenerated, since assigning an equal value raises no change. Each root's SubNodes is
        /// set to null through IEnumItem.Set in between. Both steps run
        /// OnTreeItemCollectionChanged: the clear can add the StatusChanged listener, and the set
        /// rehooks the TreeItem handlers.
        /// </summary>
        private void RefreshItemSource(EnumCollection<TreeItem> Collection)
        {
            this.ClearValue(ItemsControl.ItemsSourceProperty);

            foreach (var item in Collection)
                ((IEnumItem)item).Set("SubNodes", null);

            this.SetValue(ItemsControl.ItemsSourceProperty, Collection);
        }
        #endregion IWeakEventListener Members

        /// <summary>
        /// Moves focus inside the tree: to the element recorded as focused for this scope, or else
        /// to the first root container.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            if (this.Items.Count > 0)
            {
                IInputElement element = FocusManager.GetFocusedElement(this);
                if (element != null)
                {
                    element.Focus();
                }
                else
                {
                    var item = this.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                    if (item != null)
                        item.Focus();
                }
            }
        }

        /// <summary>
        /// With a descriptor UserSelect delegate, the selection goes to it through the IUIManager
        /// with CloseWindow preset to true. Afterwards the container is closed if CloseWindow is
        /// still set, and the .NET UserSelect event is raised if the delegate cleared it. Without
        /// that delegate, the event is raised directly.
        /// </summary>
        private void FireUserSelect(object item)
        {
            var descriptor = ControlDescriptor as TreeViewControlDescriptor;
            if (descriptor != null && descriptor.UserSelect != null)
            {
                var arg = new UserSelectArg
                {
                    CurrentItem = GetItemContext(item),
                    CloseWindow = true
                };

                (DataContext as IUIManager).CallControlDescriptorDelegate(new Action<object>(x => 
                {
                    descriptor.UserSelect((UserSelectArg)x);

                    if (arg.CloseWindow)
                        Dispatcher.SafeInvoke(() => { mBehaviour.CloseContainer(); }, CancellationToken);
                    else
                        Dispatcher.SafeInvoke(() => { RaiseUserSelect(); }, CancellationToken);

                }), arg, true, CancellationToken);
            }
            else
                RaiseUserSelect();
        }

        /// <summary>
        /// Event subscribers get CloseWindow preset to false and must set it to close the
        /// container. An exception from a handler is shown through the behaviour instead of
        /// propagating.
        /// </summary>
        private void RaiseUserSelect()
        {
            if (mUserSelect != null)
            {
                var itemSelected = SelectedItem as TreeItem;
                if (itemSelected != null)
                {
                    UserSelectArg args = new UserSelectArg { CurrentItem = GetItemContext(itemSelected), CloseWindow = false };
                    try
                    {
                        mUserSelect(this, args);
                        if (args.CloseWindow)
                            Dispatcher.SafeInvoke(() => 
                            { 
                                mBehaviour.CloseContainer(); 
                            }, CancellationToken);
                    }
                    catch (Exception ex)
                    {
                        mBehaviour.ShowMessage(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Only double clicks on a TextBlock inside a node commit the selection; clicks elsewhere
        /// are not handled here.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var point = e.GetPosition(this);

            var element = this.InputHitTest(point) as DependencyObject;
            if (element != null && element is TextBlock)
            {
                var item = element.GetVisualParent<TreeViewItem>();
                if (item != null)
                {
                    e.Handled = true;

                    EnsureCurrentItemOnControldescriptor(item, this.ControlDescriptor as TreeViewControlDescriptor);
                    FireUserSelect(item);
                    return;
                }
            }

            base.OnPreviewMouseDoubleClick(e);
        }

        #region IDisposable Members

        /// <summary>
        /// Undoes the wiring made in OnApplyTemplate, EnsureTreeItemCollection and
        /// EnusureControlDescriptor. It stops the timer, drops listeners and handlers, releases the
        /// template parts, and finally clears ItemsSource and Template.
        /// </summary>
        void IDisposable.Dispose()
        {
            mLastOldItemSelected = null;
            mSelectionTimer.Stop();
            mSelectionTimer.Tick -= mSelectionTimer_Elapsed;

            // Remove Notify Collection Change listener.
            if (mObservable != null)
            {
                CollectionChangedEventManager.RemoveListener(mObservable, this);
                mObservable = null;
            }

            if (mPartAddButton != null)
            {
                var temp = mPartAddButton.CommandBindings[0];

                mPartAddButton.CommandBindings.Clear();
                mPartAddButton.Command = null;
                mPartAddButton.DisposeIfPossible();
                mPartAddButton = null;
            }

            if (mPartRemoveButton != null)
            {
                var temp = mPartRemoveButton.CommandBindings[0];

                mPartRemoveButton.CommandBindings.Clear();
                mPartRemoveButton.Command = null;
                mPartRemoveButton.DisposeIfPossible();
                mPartRemoveButton = null;
            }

            if (mPartButtonTreeActions != null)
            {
                if (mPartButtonTreeActions.ContextMenu != null)
                {
                    mPartButtonTreeActions.Click -= PartButtonTreeActions_Click;

                    var contextMenu = mPartButtonTreeActions.ContextMenu as Pellarex.EstroAF.WPF.Core.ContextMenu;
                    if (contextMenu != null)
                    {
                        var items = contextMenu.Items.OfType<Pellarex.EstroAF.WPF.Core.MenuItem>().ToList();
                        items.ForEach((Pellarex.EstroAF.WPF.Core.MenuItem a) => { a.Click -= ContextMenuItemClicked; });

                        contextMenu.Dispose();
                    }
                }

                mPartButtonTreeActions.DisposeIfPossible();
                mPartButtonTreeActions = null;
            }

            // Only the handlers on root TreeItems are removed here.
            var enumCollection = ItemsSource as EnumCollection<TreeItem>;
            if (enumCollection != null)
            {
                foreach (TreeItem item in enumCollection)
                    item.PropertyChanged -= this.OnTreeItemPropertyChanged;
            }

            if (this.ControlDescriptor != null)
            {
                this.ControlDescriptor.PropertyChanged -= this.ESTreeView_ControlDescriptor_PropertyChanged;
            }

            // Clearing ControlDescriptor also runs OnControlDescriptorPropertyChanged, which
            // removes the same handler again; removing a handler that is not attached does
            // nothing.
            ControlDescriptor = null;

            if (this.mExpandAllMenuItem != null)
            {
                this.mExpandAllMenuItem.Click -= this.ExpandCollapseItems_Click;
            }

            this.mExpandAllMenuItem = null;

            if (this.mCollapseAllMenuItem != null)
            {
                this.mCollapseAllMenuItem.Click -= this.ExpandCollapseItems_Click;
            }

            this.mCollapseAllMenuItem = null;

            if (this.mExpandNodesMenuItem != null)
            {
                this.mExpandNodesMenuItem.Click -= this.ExpandCollapseItems_Click;
            }

            this.mExpandNodesMenuItem = null;

            if (this.mCollapseNodesMenuItem != null)
            {
                this.mCollapseNodesMenuItem.Click -= this.ExpandCollapseItems_Click;
            }

            this.mCollapseAllMenuItem = null;

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            ItemsSource = null;
            Template = null;
        }

        #endregion IDisposable Members
    }
}
