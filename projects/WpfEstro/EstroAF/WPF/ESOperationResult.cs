/*
 * Shows an operation's result as a two-section accordion. The first section holds the positive
 * list. The second holds a grid with the negative list stacked above the error list. OnInitialized
 * builds the sections, then a DataBind-priority dispatcher callback copies this control's
 * ItemsSource bindings and headers onto the inner lists. OnApplyTemplate applies the control
 * descriptor, column definitions and context menus built from the XAML-filled lists. It also sets
 * the starting visibility and hooks SelectionChanged so that picking a section swaps which lists
 * are visible. Descriptor PropertyChanged events keep both sections' enabled and visible state in
 * step, and Dispose detaches all of this and releases the children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using Pellarex.EstroAF.Builder;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaktionslogik für ESOperationResult.xaml
    /// </summary>
    public partial class ESOperationResult : UserControl, IDisposable
    {
        /// <summary>
        /// Built in DefineResultContent, so these fields stay null until OnInitialized runs; every
        /// Ensure helper and the descriptor path check them for null.
        /// </summary>
        private ESListView mPositiveList;
        private ESListView mNegativeList;
        private ESListView mErrorList;
        /// <summary>
        /// The two accordion sections; their DynamicInfo objects are what the accordion selects and
        /// what HeaderSelectionChanged compares against.
        /// </summary>
        private ESAccordionItem mPositiveItem;
        private ESAccordionItem mNegativeItem;

        /// <summary>
        /// The column and row-action lists are created empty here so XAML content can add
        /// definitions into them before OnApplyTemplate turns them into column definitions and
        /// context menus.
        /// </summary>
        public ESOperationResult()
        {
            InitializeComponent();

            PositiveColumns = new List<Pellarex.EstroAF.Core.AbstractDefinition>();
            NegativeColumns = new List<Pellarex.EstroAF.Core.AbstractDefinition>();
            ErrorColumns = new List<Pellarex.EstroAF.Core.AbstractDefinition>();

            PositiveRowActions = new List<AbstractMenuAction>();
            NegativeRowActions = new List<AbstractMenuAction>();
            ErrorRowActions = new List<AbstractMenuAction>();
        }

        #region ControlDescriptorProperty
        public OperationResultControlDescriptor ControlDescriptor
        {
            get { return (OperationResultControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// The change callback only takes effect once the inner lists and items exist; a descriptor
        /// set earlier is picked up again by the EnsureControlDescriptor call in OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(OperationResultControlDescriptor), typeof(ESOperationResult), new UIPropertyMetadata(null,
              (d, e) =>
              {
                  (d as ESOperationResult).EnsureControlDescriptor();
              }
          ));

        /// <summary>
        /// Does nothing unless the descriptor and all five child fields are set. It hands each list
        /// its sub-descriptor, then mirrors the two Show flags onto the sections. It also
        /// subscribes to the descriptor's PropertyChanged, which Dispose removes.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null && mPositiveList != null && mNegativeList != null && mErrorList != null && mPositiveItem != null && mNegativeItem != null)
            {
                var cd = ControlDescriptor;

                if (cd != null)
                {
                    mPositiveList.ControlDescriptor = cd.PositiveControlDescriptor;
                    mNegativeList.ControlDescriptor = cd.NegativeControlDescriptor;
                    mErrorList.ControlDescriptor = cd.ErrorControlDescriptor;
                }

                // A hidden section is also disabled; the "IsVisible" entry on DynamicInfo carries
                // the visibility to the accordion's item presentation.
                mPositiveItem.IsEnabled = ControlDescriptor.ShowPositiveResult;
                ((Pellarex.EstroAF.Core.IEnumItem)mPositiveItem.DynamicInfo).Set("IsVisible", ControlDescriptor.ShowPositiveResult);

                mNegativeItem.IsEnabled = ControlDescriptor.ShowNegativeResult;
                ((Pellarex.EstroAF.Core.IEnumItem)mNegativeItem.DynamicInfo).Set("IsVisible", ControlDescriptor.ShowNegativeResult);

                // With only the negative result shown, the selection moves off the default
                // positive section so the visible section is the selected one; the both-false case
                // leaves the selection unchanged.
                if (ControlDescriptor.ShowNegativeResult && !ControlDescriptor.ShowPositiveResult)
                {
                    mPositiveItem.DynamicInfo.IsSelected = false;
                    mNegativeItem.DynamicInfo.IsSelected = true;
                }

                ((System.ComponentModel.INotifyPropertyChanged)ControlDescriptor).PropertyChanged += ESOperationResult_ControlDescriptor_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts only to the two Show flags, and only when the sender is an
        /// OperationResultControlDescriptor; other property names fall through to default.
        /// </summary>
        private void ESOperationResult_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OperationResultControlDescriptor opd = sender as OperationResultControlDescriptor;

            if (opd is not null)
            {
                switch (e.PropertyName)
                {
                    case "ShowPositiveResult":

                        // The section update is queued through the control's Dispatcher rather
                        // than applied inline in the event.
                        this.Dispatcher.SafeBeginInvoke(() =>
                        {
                            mPositiveItem.IsEnabled = opd.ShowPositiveResult;
                            ((Pellarex.EstroAF.Core.IEnumItem)mPositiveItem.DynamicInfo).Set("IsVisible", opd.ShowPositiveResult);

                            // Hiding the section that is currently selected would leave nothing
                            // visible selected. For example, ShowPositiveResult becoming false
                            // while the positive item is selected selects the negative item and
                            // forces ShowNegativeResult to true.
                            if (!opd.ShowPositiveResult && mPositiveItem.IsSelected)
                            {
                                mNegativeItem.IsSelected = true;
                                opd.ShowNegativeResult = true;
                            }
                        });

                        break;

                    case "ShowNegativeResult":

                        this.Dispatcher.SafeBeginInvoke(() =>
                        {
                            mNegativeItem.IsEnabled = opd.ShowNegativeResult;
                            ((Pellarex.EstroAF.Core.IEnumItem)mNegativeItem.DynamicInfo).Set("IsVisible", opd.ShowNegativeResult);

                            // Mirror of the positive case: hiding the selected negative section
                            // selects the positive one and forces ShowPositiveResult to true.
                            if (!opd.ShowNegativeResult && mNegativeItem.IsSelected)
                            {
                                mPositiveItem.IsSelected = true;
                                opd.ShowPositiveResult = true;
                            }
                        });

                        break;

                    default:
                        break;
                }
            }
        }
        #endregion

        #region ColumnDefinitions
        /// <summary>
        /// When still null or empty at template time, these are replaced by definitions built from
        /// the matching Columns list in ReadFromXAML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Pellarex.EstroAF.Core.ColumnDefinitions PositiveColumnDefinitions { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Pellarex.EstroAF.Core.ColumnDefinitions NegativeColumnDefinitions { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Pellarex.EstroAF.Core.ColumnDefinitions ErrorColumnDefinitions { get; set; }

        /// <summary>
        /// Tolerates a null list because the lists exist only after OnInitialized.
        /// </summary>
        private void EnsureColumnDefinitions(ESListView list, Pellarex.EstroAF.Core.ColumnDefinitions definitions)
        {
            if (list is not null)
            {
                list.ColumnDefinitions = definitions;
            }
        }
        #endregion

        #region Headers
        public string PositiveDescription
        {
            get { return (string)GetValue(PositiveDescriptionProperty); }
            set { SetValue(PositiveDescriptionProperty, value); }
        }

        /// <summary>
        /// Headers set before OnInitialized find a null list and are dropped here, but the deferred
        /// callback in DefineResultContent and OnApplyTemplate apply them again.
        /// </summary>
        public static readonly DependencyProperty PositiveDescriptionProperty = DependencyProperty.Register("PositiveDescription", typeof(string), typeof(ESOperationResult), new UIPropertyMetadata(null,
              (d, e) =>
              {
                  (d as ESOperationResult).EnsureHeader((d as ESOperationResult).mPositiveList, e.NewValue as string);
              }
            ));

        public string NegativeDescription
        {
            get { return (string)GetValue(NegativeDescriptionProperty); }
            set { SetValue(NegativeDescriptionProperty, value); }
        }

        public static readonly DependencyProperty NegativeDescriptionProperty = DependencyProperty.Register("NegativeDescription", typeof(string), typeof(ESOperationResult), new UIPropertyMetadata(null,
              (d, e) =>
              {
                  (d as ESOperationResult).EnsureHeader((d as ESOperationResult).mNegativeList, e.NewValue as string);
              }
            ));

        public string ErrorDescription
        {
            get { return (string)GetValue(ErrorDescriptionProperty); }
            set { SetValue(ErrorDescriptionProperty, value); }
        }

        public static readonly DependencyProperty ErrorDescriptionProperty = DependencyProperty.Register("ErrorDescription", typeof(string), typeof(ESOperationResult), new UIPropertyMetadata(null,
              (d, e) =>
              {
                  (d as ESOperationResult).EnsureHeader((d as ESOperationResult).mErrorList, e.NewValue as string);
              }
            ));

        /// <summary>
        /// Only the list's Description is set here; the accordion header text for the two sections
        /// is set separately in DefineResultContent.
        /// </summary>
        private void EnsureHeader(ESListView list, string header)
        {
            if (list is not null)
            {
                list.Description = header;
            }
        }
        #endregion

        #region ItemsSources - binding mode must OneWay!
        /// <summary>
        /// These properties have no change callback, so a value set directly is never forwarded.
        /// Only a binding on them reaches the inner lists, because CopyPagedDataBinding reads the
        /// binding's path and rebinds the list to it.
        /// </summary>
        public Pellarex.EstroAF.Core.IPagedData PositiveItemsSource
        {
            get { return (Pellarex.EstroAF.Core.IPagedData)GetValue(PositiveItemsSourceProperty); }
            set { SetValue(PositiveItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty PositiveItemsSourceProperty = DependencyProperty.Register("PositiveItemsSource", typeof(Pellarex.EstroAF.Core.IPagedData), typeof(ESOperationResult), new UIPropertyMetadata(null, null, null));

        public Pellarex.EstroAF.Core.IPagedData NegativeItemsSource
        {
            get { return (Pellarex.EstroAF.Core.IPagedData)GetValue(NegativeItemsSourceProperty); }
            set { SetValue(NegativeItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty NegativeItemsSourceProperty = DependencyProperty.Register("NegativeItemsSource", typeof(Pellarex.EstroAF.Core.IPagedData), typeof(ESOperationResult), new UIPropertyMetadata(null, null, null));

        public Pellarex.EstroAF.Core.IPagedData ErrorItemsSource
        {
            get { return (Pellarex.EstroAF.Core.IPagedData)GetValue(ErrorItemsSourceProperty); }
            set { SetValue(ErrorItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ErrorItemsSourceProperty = DependencyProperty.Register("ErrorItemsSource", typeof(Pellarex.EstroAF.Core.IPagedData), typeof(ESOperationResult), new UIPropertyMetadata(null, null, null));
        #endregion

        #region ContextMenu
        /// <summary>
        /// Like the column definitions, an empty or null menu here is rebuilt in OnApplyTemplate
        /// from the matching RowActions list.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> PositiveContextMenu { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> NegativeContextMenu { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> ErrorContextMenu { get; set; }

        private void EnsureContextMenu(ESListView list, Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> ctx)
        {
            if (list is not null)
            {
                list.ContextMenuCollection = ctx;
            }
        }
        #endregion

        /// <summary>
        /// Filled from XAML content; read once in OnApplyTemplate and only used when the
        /// corresponding ColumnDefinitions or ContextMenu is empty.
        /// </summary>
        public List<Pellarex.EstroAF.Core.AbstractDefinition> PositiveColumns { get; set; }
        public List<Pellarex.EstroAF.Core.AbstractDefinition> NegativeColumns { get; set; }
        public List<Pellarex.EstroAF.Core.AbstractDefinition> ErrorColumns { get; set; }
        public List<AbstractMenuAction> PositiveRowActions { get; set; }
        public List<AbstractMenuAction> NegativeRowActions { get; set; }
        public List<AbstractMenuAction> ErrorRowActions { get; set; }

        /// <summary>
        /// Content is built here rather than in the constructor so that mainAccordion, created by
        /// InitializeComponent, and any XAML-set properties are available.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            DefineResultContent();
        }

        /// <summary>
        /// Creates both accordion sections and their lists and assigns them as the accordion's
        /// ItemsSource. The binding copy and header text are deferred to a dispatcher callback.
        /// </summary>
        private void DefineResultContent()
        {
            var items = new List<ESAccordionItem>();

            mPositiveItem = new ESAccordionItem();

            mPositiveList = new ESListView();
            mPositiveList.VerticalAlignment = VerticalAlignment.Stretch;
            mPositiveList.HorizontalAlignment = HorizontalAlignment.Stretch;
            mPositiveList.Margin = new Thickness(0, 8, 0, 8);

            mPositiveItem.Content = mPositiveList;

            // The positive section starts selected and the negative one unselected;
            // OnApplyTemplate may reverse this when only the negative result is shown.
            mPositiveItem.DynamicInfo = new Pellarex.EstroAF.Core.DynamicContentItem()
            {
                Name = "PositiveResult",
                IsSelected = true,
                IsLoaded = true
            };

            mPositiveItem.Accordion = mainAccordion;

            // Columns are generated when each list loads, from the ColumnDefinitions assigned in
            // OnApplyTemplate.
            ListViewElement.SetGenerateColumnsOnLoaded(mPositiveList, true);
            ESAccordionElement.SetRunBindingActionRoutineOnFirstShow(mPositiveItem, true);

            items.Add(mPositiveItem);


            // Two equal star rows split the negative section's height evenly between the negative
            // list and the error list.
            var grd = new Grid();
            grd.HorizontalAlignment = HorizontalAlignment.Stretch;
            grd.VerticalAlignment = VerticalAlignment.Stretch;
            grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(.5, GridUnitType.Star) });
            grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(.5, GridUnitType.Star) });

            mNegativeItem = new ESAccordionItem();

            mNegativeList = new ESListView();
            mNegativeList.Margin = new Thickness(0, 8, 0, 4);
            mNegativeList.HorizontalAlignment = HorizontalAlignment.Stretch;
            mNegativeList.VerticalAlignment = VerticalAlignment.Stretch;
            ListViewElement.SetGenerateColumnsOnLoaded(mNegativeList, true);

            mNegativeItem.Accordion = mainAccordion;

            Grid.SetRow(mNegativeList, 0);

            grd.Children.Add(mNegativeList);

            // The error list has no accordion section of its own; it lives in row 1 of the
            // negative section's grid and is shown and hidden together with the negative list.
            mErrorList = new ESListView();
            mErrorList.Margin = new Thickness(0, 4, 0, 8);
            mErrorList.HorizontalAlignment = HorizontalAlignment.Stretch;
            mErrorList.VerticalAlignment = VerticalAlignment.Stretch;
            ListViewElement.SetGenerateColumnsOnLoaded(mErrorList, true);

            Grid.SetRow(mErrorList, 1);

            grd.Children.Add(mErrorList);

            mNegativeItem.Content = grd;
            mNegativeItem.DynamicInfo = new Pellarex.EstroAF.Core.DynamicContentItem()
            {
                Name = "NegativeResult",
                IsSelected = false,
                IsLoaded = true
            };

            ESAccordionElement.SetRunBindingActionRoutineOnFirstShow(mNegativeItem, true);

            items.Add(mNegativeItem);

            // Only two items go into the accordion; the error list is reached through the negative
            // item's grid content.
            mainAccordion.ItemsSource = items;

            // Runs later at DataBind priority, after the current initialization pass, so the
            // bindings and description values set on this control can be read.
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                CopyPagedDataBinding(mPositiveList, PositiveItemsSourceProperty);
                CopyPagedDataBinding(mNegativeList, NegativeItemsSourceProperty);
                CopyPagedDataBinding(mErrorList, ErrorItemsSourceProperty);

                EnsureHeader(mPositiveList, PositiveDescription);
                EnsureHeader(mNegativeList, NegativeDescription);
                EnsureHeader(mErrorList, ErrorDescription);

                // Only the two sections get header text; ErrorDescription appears solely as the
                // error list's own Description.
                mPositiveItem.DynamicInfo.Text = PositiveDescription;
                mNegativeItem.DynamicInfo.Text = NegativeDescription;
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Caps each section's width at the control's new width, so section content does not make
        /// the sections wider than the control itself.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            if (sizeInfo.WidthChanged)
            {
                if (mPositiveItem != null)
                {
                    mPositiveItem.MaxWidth = sizeInfo.NewSize.Width;
                }

                if (mNegativeItem != null)
                {
                    mNegativeItem.MaxWidth = sizeInfo.NewSize.Width;
                }
            }
        }

        /// <summary>
        /// Copies only the path of the binding on this control's property into a new OneWay binding
        /// on the list's ItemsSource. It carries no source, so the path resolves against the list's
        /// DataContext. When the property is not bound, the list is left untouched.
        /// </summary>
        private void CopyPagedDataBinding(ESListView list, DependencyProperty property)
        {
            var bExp = BindingOperations.GetBindingExpression(this, property);

            if (bExp is not null)
            {
                var binding = new Binding(bExp.ParentBinding.Path.Path);
                binding.Mode = BindingMode.OneWay;

                list.SetBinding(ListView.ItemsSourceProperty, binding);

                (list as IListBinding).PropertyPath = bExp.ParentBinding.Path.Path;
                (list as IListBinding).IsDataBindingInitialized = true;
            }
        }

        /// <summary>
        /// In normal use this applies, in order: the descriptor, headers, column definitions,
        /// context menus, the starting visibility and the SelectionChanged hook. The context menus
        /// must be built before their Ensure calls assign them.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!this.IsDesignMode())
            {
                EnsureControlDescriptor();

                EnsureHeader(mPositiveList, PositiveDescription);
                EnsureHeader(mNegativeList, NegativeDescription);
                EnsureHeader(mErrorList, ErrorDescription);
                // On the first call an empty definition set is built from the Columns list. Later
                // template applications find it non-empty and keep it, so combo items are not
                // added twice.
                PositiveColumnDefinitions = ReadFromXAML(PositiveColumnDefinitions, PositiveColumns);
                NegativeColumnDefinitions = ReadFromXAML(NegativeColumnDefinitions, NegativeColumns);
                ErrorColumnDefinitions = ReadFromXAML(ErrorColumnDefinitions, ErrorColumns);
                EnsureColumnDefinitions(mPositiveList, PositiveColumnDefinitions);
                EnsureColumnDefinitions(mNegativeList, NegativeColumnDefinitions);
                EnsureColumnDefinitions(mErrorList, ErrorColumnDefinitions);
                PositiveContextMenu = ReadFromXAML(PositiveContextMenu, PositiveRowActions);
                NegativeContextMenu = ReadFromXAML(NegativeContextMenu, NegativeRowActions);
                ErrorContextMenu = ReadFromXAML(ErrorContextMenu, ErrorRowActions);
                EnsureContextMenu(mPositiveList, PositiveContextMenu);
                EnsureContextMenu(mNegativeList, NegativeContextMenu);
                EnsureContextMenu(mErrorList, ErrorContextMenu);

                // Start state: the positive section is selected and only its list is visible, unless
                // the descriptor shows only the negative result. This matches IsSelected on the
                // DynamicInfo objects.
                var negativeOnly = ControlDescriptor != null && ControlDescriptor.ShowNegativeResult && !ControlDescriptor.ShowPositiveResult;
                if (negativeOnly) { mNegativeItem.IsSelected = true; } else { mPositiveItem.IsSelected = true; }
                mPositiveList.Visibility = negativeOnly ? Visibility.Collapsed : Visibility.Visible;
                mNegativeList.Visibility = negativeOnly ? Visibility.Visible : Visibility.Collapsed;
                mErrorList.Visibility = negativeOnly ? Visibility.Visible : Visibility.Collapsed;

                // SelectionChanged bubbles up from any selector inside this control, including the
                // inner lists, which is why the handler checks the added item against the
                // sections' DynamicInfo.
                this.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(HeaderSelectionChanged));

            }
            else
            {
                // In the designer, each list is capped at 120 units high and only the column
                // definitions as currently set are applied; no descriptor, menus or selection hook
                // are set up.
                mPositiveList.MaxHeight = 120;
                mNegativeList.MaxHeight = 120;
                mErrorList.MaxHeight = 120;
                EnsureColumnDefinitions(mPositiveList, PositiveColumnDefinitions);
                EnsureColumnDefinitions(mNegativeList, NegativeColumnDefinitions);
                EnsureColumnDefinitions(mErrorList, ErrorColumnDefinitions);
            }
        }

        /// <summary>
        /// Only the first added item is examined. Selecting the positive section's DynamicInfo
        /// shows the positive list and collapses the other two. Selecting the negative one shows
        /// the negative and error lists together. Any other selection, such as a row in a list,
        /// matches neither and changes nothing.
        /// </summary>
        private void HeaderSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] == mPositiveItem?.DynamicInfo)
                {
                    mPositiveList.Visibility = Visibility.Visible;
                    mNegativeList.Visibility = Visibility.Collapsed;
                    mErrorList.Visibility = Visibility.Collapsed;
                }

                if (e.AddedItems[0] == mNegativeItem?.DynamicInfo)
                {
                    mPositiveList.Visibility = Visibility.Collapsed;
                    mNegativeList.Visibility = Visibility.Visible;
                    mErrorList.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// A non-empty explicit menu is returned as is. A null or empty one is replaced by a menu
        /// built from the row actions whose IsLicenseOk returns true. With no such actions, the
        /// result is an empty collection rather than the original value.
        /// </summary>
        private Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> ReadFromXAML(Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> ctxMenu, List<AbstractMenuAction> rowActions)
        {
            if (ctxMenu == null || (ctxMenu != null && ctxMenu.Count == 0))
            {
                return ReadContextItemCollection(rowActions.Where(a => a.IsLicenseOk()));
            }

            return ctxMenu;
        }

        /// <summary>
        /// Each action becomes one top-level entry: a separator entry when IsSeparator is set,
        /// otherwise an item carrying the MenuAction's name, title and icon URI. Entries keep the
        /// order of the input sequence.
        /// </summary>
        private Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem> ReadContextItemCollection(IEnumerable<AbstractMenuAction> menuActions)
        {
            var ret = new Pellarex.EstroAF.Core.EnumCollection<Pellarex.EstroAF.Core.ContextItem>();

            foreach (var vm in menuActions)
            {
                var cvm = vm as MenuAction;
                Pellarex.EstroAF.Core.ContextItem ci = null;

                if (vm.IsSeparator)
                {
                    ci = new Pellarex.EstroAF.Core.ContextItem() { ItemType = Pellarex.EstroAF.Core.MenuItemType.Separator };
                }
                else
                {
                    ci = new Pellarex.EstroAF.Core.ContextItem
                    {
                        Id = cvm.Name,
                        Text = cvm.Title,
                        Icon = BuilderUtil.GetUri(cvm.ImageQualifiedName),
                        ItemType = Pellarex.EstroAF.Core.MenuItemType.Item
                    };
                }

                // Sub-actions are filtered by IsLicenseOk like the top level. They become SubItem
                // entries, or separators, under the parent entry.
                if (cvm != null && cvm.SubMenuActions.Count > 0)
                {
                    foreach (var svm in cvm.SubMenuActions.Where(a => a.IsLicenseOk()))
                    {
                        var scvm = svm as SubMenuAction;

                        if (svm.IsSeparator)
                        {
                            ci.SubItems.Add(new Pellarex.EstroAF.Core.ContextItem() { ItemType = Pellarex.EstroAF.Core.MenuItemType.Separator });
                        }
                        else
                        {
                            ci.SubItems.Add(new Pellarex.EstroAF.Core.ContextItem
                            {
                                Id = scvm.Name,
                                Text = scvm.Title,
                                Icon = BuilderUtil.GetUri(scvm.ImageQualifiedName),
                                ItemType = Pellarex.EstroAF.Core.MenuItemType.SubItem,
                            });
                        }
                    }
                }

                ret.Add(ci);
            }

            return ret;
        }

        /// <summary>
        /// A null or empty definition set is rebuilt from the Columns list. Before that, each combo
        /// and graphic-combo column has its items filled from the enum named by EnumName. If the
        /// list is empty too, the original def is returned unchanged.
        /// </summary>
        private Pellarex.EstroAF.Core.ColumnDefinitions ReadFromXAML(Pellarex.EstroAF.Core.ColumnDefinitions def, List<Pellarex.EstroAF.Core.AbstractDefinition> columns)
        {
            if (def == null || (def != null && def.Count == 0))
            {
                var ret = new Pellarex.EstroAF.Core.ColumnDefinitions();

                // Matches on the exact runtime type name, so a type deriving from either
                // definition with a different name is not filled here, though it is still added
                // below.
                foreach (var col in columns.Where(a => a.GetType().Name == nameof(ComboDefinition) || a.GetType().Name == nameof(GraphicComboDefinition)))
                {
                    var comboColumn = col as ComboDefinition;
                    var graphicComboColumn = col as GraphicComboDefinition;

                    if (comboColumn != null)
                    {
                        var items = EstroAF.Core.EnumHelper.GetEnums(comboColumn.EnumName);

                        foreach (var itm in items)
                        {
                            comboColumn.Items.Add(new Pellarex.EstroAF.Core.ComboItem()
                            {
                                Text = itm.Text,
                                Value = itm.Value
                            });
                        }
                    }

                    if (graphicComboColumn != null)
                    {
                        var items = EstroAF.Core.EnumHelper.GetEnums(graphicComboColumn.EnumName);

                        foreach (var itm in items)
                        {
                            // The qualified image name is split at commas. The first part becomes
                            // the image name and the second the assembly, each trimmed; for
                            // example "Img , Asm" gives "Img" and "Asm".
                            var arr = itm.ImageQualifiedName.Split(',');

                            graphicComboColumn.ImageDefinition.Add(new Pellarex.EstroAF.Core.GraphicComboItem()
                            {
                                Text = itm.Text,
                                Value = itm.Value,
                                ImageName = arr[0].Trim(),
                                ImageAssembly = arr[1].Trim(),
                            });
                        }
                    }
                }

                // Every column is added, combo or not, in its original order, after the combo
                // columns have been filled in place.
                foreach (var col in columns)
                {
                    ret.Add(col);
                }

                if (ret.Count > 0)
                {
                    return ret;
                }
            }

            return def;
        }

        #region IDisposable
        /// <summary>
        /// The explicit interface member forwards to the protected Dispose, so callers holding the
        /// control as IDisposable reach the same cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Tears down in order: the selection handler and other tree handlers, then the descriptor
        /// subscription, then bindings. After that it disposes the lists and sections, detaches
        /// them from the accordion and clears the fields, so no Ensure helper acts on them
        /// afterward.
        /// </summary>
        protected void Dispose()
        {
            this.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(HeaderSelectionChanged));

            this.VisualTreeRemoveAllEventHandlers();

            if (ControlDescriptor != null)
            {
                ((System.ComponentModel.INotifyPropertyChanged)ControlDescriptor).PropertyChanged -= ESOperationResult_ControlDescriptor_PropertyChanged;
            }

            BindingOperations.ClearAllBindings(this);
            BindingOperations.ClearAllBindings(mPositiveList);
            BindingOperations.ClearAllBindings(mNegativeItem);
            BindingOperations.ClearAllBindings(mErrorList);

            (mPositiveList as IDisposable).Dispose();
            (mNegativeList as IDisposable).Dispose();
            (mErrorList as IDisposable).Dispose();

            (mPositiveItem as IDisposable).Dispose();
            (mNegativeItem as IDisposable).Dispose();

            // ItemsSource is cleared first; the two Items.Remove calls then run against the
            // accordion's own item collection.
            mainAccordion.ItemsSource = null;
            mainAccordion.Items.Remove(mPositiveItem);
            mainAccordion.Items.Remove(mNegativeItem);

            mPositiveItem = null;
            mPositiveList = null;

            mNegativeItem = null;
            mNegativeList = null;

            mErrorList = null;

            // Dropping the template releases the visual tree it built for this control.
            Template = null;
        }
        #endregion
    }
}
