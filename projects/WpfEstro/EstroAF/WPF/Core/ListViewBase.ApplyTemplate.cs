/*
 * Sets up the list control's template, designer toolbar and filter bar, and moves filter state
 * between the bar, the items source and a paging source. OnApplyTemplate looks up the named
 * template parts into fields. Outside design mode it wires their handlers, pulls container
 * settings from the behaviour that InitBehaviour must create, and applies the initial filter
 * options. FilterOptions property changes then go to EnableOrDisableFilterBar and
 * EnableOrDisableFilterBarOperatorPanel. The filter bar either restores the unfiltered source or
 * reloads pages through the pager, depending on whether PagerSource is set. PostExecuteAction
 * defers a callback through the shared 200 ms action timer.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using Drawing = System.Drawing;
    using DragEventArgs = global::System.Windows.DragEventArgs;
    using Timer = System.Timers.Timer;
    using ControlBehaviours;
    using Pellarex.EstroAF.Core;

    public partial class ListViewBase : System.Windows.Controls.ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        #region Methods

        /// <summary>
        /// Every template part is optional: each lookup yields null when the template lacks that
        /// name or type, so later code checks each field before use. Most wiring is skipped in
        /// design mode, but the caption, row detail and visual state are refreshed in both modes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // 9 is the fallback character width for the designer, where the runtime measurement is
            // not made.
            CharWidth = 9;

            if (!WpfUtility.IsDesignMode(this))
                CharWidth = WpfUtility.GetCharWidth(this);

            base.OnApplyTemplate();

            mPartPanel = this.Template.FindName("PART_MainGrid", this) as Grid;

            mBusyIndicator = this.Template.FindName("BusyIndicator", this) as BusyIndicator;
            mBtnGridAction = this.Template.FindName("btnGridActions", this) as ToggleButton;
            mBtnShowDetail = this.Template.FindName("btnShowDetail", this) as ToggleButton;

            mMainScrollViewer = this.Template.FindName("PART_MainScrollViewer", this) as ScrollViewer;

            mCaptionElement = this.Template.FindName("CaptionElement", this) as System.Windows.Controls.TextBlock;

            mListViewPager = this.Template.FindName("ListViewPager", this) as ListViewPager;

            mDetailPanelScrollViewer = this.Template.FindName("DetailPanelScrollViewer", this) as ScrollViewer;
            mDetailPanel = this.Template.FindName("DetailPanel", this) as StackPanel;
            mDetailPanelBounds = this.Template.FindName("DetailPanelBounds", this) as Border;

            mViewTotal = this.Template.FindName("Total", this) as System.Windows.Controls.ListView;
            mRowPanelBorders = this.Template.FindName("RowPanelBorder", this) as System.Windows.Shapes.Rectangle;

            mBtnDesignerOk = this.Template.FindName("btnDesignerOk", this) as ToggleButton;
            mBtnDesignerCancel = this.Template.FindName("btnDesignerCancel", this) as ToggleButton;
            mBtnDesignerOptions = this.Template.FindName("btnDesignerOptions", this) as ToggleButton;
            mContextMenuDesignerOptions = this.Template.FindName("ctxDesignerOptions", this) as System.Windows.Controls.ContextMenu;
            mCtxDesignerOtherUserOk = this.Template.FindName("ctxDesignerOtherUserOk", this) as System.Windows.Controls.MenuItem;
            mCtxDesignerOpenDetailInModalWindow = this.Template.FindName("ctxDesignerOpenDetailInModalWindow", this) as System.Windows.Controls.MenuItem;
            mCtxDesignerDelete = this.Template.FindName("ctxDesignerDelete", this) as System.Windows.Controls.MenuItem;
            mRectDesignerSeparator = this.Template.FindName("rectDesignerSep", this) as Shape;
            mRectDesignerSeparator2 = this.Template.FindName("rectDesignerSep2", this) as Shape;
            mDesignerCustomizationOwner = this.Template.FindName("btnDesignerCustomizationOwner", this) as ToggleButton;
            mBtnDesignerSqlAvandanced = this.Template.FindName("btnDesignerSqlAdvanced", this) as ToggleButton;
            mPartOuterBorder = this.Template.FindName("PART_OuterBorder", this) as Shape;
            mPartBtnGridConfiguration = this.Template.FindName("btnGridConfiguration", this) as ToggleButton;
            mPartExportExcel = this.Template.FindName("btnExportExcel", this) as ToggleButton;

            EnsureDescription();

            EnsureListViewPager();
            EnsurePagerVisibility();

            // InitBehaviour has to run before GetBehaviour is used below, because the base version
            // throws and a subclass supplies the behaviour.
            if (!WpfUtility.IsDesignMode(this))
            {
                InitBehaviour();

                // 13/05/2014 02:44
                // mContainerSettings puo' essere null, ad esempio quando siamo in un dashboard container 
                // in cui non ci sono riferimenti a questi dati
                mContainerSettings = GetBehaviour().GetContainerSettings();

                if (mMainScrollViewer != null)
                {
                    mMainScrollViewer.CanContentScroll = true;

                    // Removing the handler before adding it means a second template application
                    // does not attach ScrollChanged twice.
                    mMainScrollViewer.ScrollChanged -= mMainScrollViewer_ScrollChanged;
                    mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChanged;
                }

                EnsureIsLoadingPage();

                if (mBtnGridAction != null)
                {
                    ReadGridActionFromXAML();

                    mBtnGridAction.ToolTip = new TextItem("Azioni sull'elenco", -1).Text;
                    mBtnGridAction.Checked += mGridActionButton_Checked;
                    // A template without a context menu gets an empty one and a collapsed button,
                    // so the Closed subscription below always has a menu to attach to.
                    if (mBtnGridAction.ContextMenu == null)
                    {
                        mBtnGridAction.ContextMenu = new ContextMenu();
                        mBtnGridAction.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        mBtnGridAction.Visibility = Visibility.Visible;
                    }
                    mBtnGridAction.ContextMenu.Closed += mGriActionButtonContextMenu_ContextMenuClosed;

                    EnsureExcelExportMenuItem();
                }
                if (mBtnShowDetail != null)
                {
                    mBtnShowDetail.ToolTip = new TextItem("Visualizza dettaglio di riga", -1).Text;
                    mBtnShowDetail.Checked += mBtnShowDetail_CheckedOrUnchecked;
                    mBtnShowDetail.Unchecked += mBtnShowDetail_CheckedOrUnchecked;

                    EnsureIsDetailPanelOpen();
                }

                // The 200 ms current-changed timer uses a TimeSpan interval and Tick, while
                // mActionTimer counts in milliseconds and is the one PostExecuteAction uses; it
                // must exist before that method is called.
                mCurrentChangedTimer.Interval = TimeSpan.FromMilliseconds(200);
                mCurrentChangedTimer.Tick += mCurrentChangedTimer_Tick;
                mActionTimer = new Timer(200);

                // Action columns are collected from the column definitions and declared to the
                // behaviour only when there is at least one.
                if (Columns != null)
                {
                    var actions = Columns.OfType<ActionDefinition>().Select(a => a.Action).ToList();
                    if (actions != null && actions.Count > 0)
                        GetBehaviour().DeclareActions(actions);
                }
                SetVisibilityOnGridDesignerButtons();

                // Delete is disabled while the customization has no owner; otherwise it follows
                // the designer info's CanDelete, with a separate branch for the user named
                // superuser (compared case-insensitively).
                if (mCtxDesignerDelete != null && mDesignerInfo != null)
                {
                    if (string.IsNullOrEmpty(mDesignerInfo.CustomizationOwner))
                        mCtxDesignerDelete.IsEnabled = false;
                    else
                    {
                        if (UserContext.Current != null && UserContext.Current.User.ToLower() == "superuser")
                            mCtxDesignerDelete.IsEnabled = (mDesignerInfo?.CanDelete ?? true);
                        else
                            mCtxDesignerDelete.IsEnabled = mDesignerInfo.CanDelete;
                    }
                }
                if (mCtxDesignerOpenDetailInModalWindow != null && mDesignerInfo != null)
                    SetBtnDesignerOpenDetailInModalWindowVisibility(mDesignerInfo);
                if (mCtxDesignerOtherUserOk != null)
                {
                    mCtxDesignerOtherUserOk.ToolTip = new TextItem("Salva la personalizzazione per altri utenti", -1).Text;
                    mCtxDesignerOtherUserOk.Click += CtxDesignerOtherUserOk_Click;
                    // Saving for other users starts disabled; only its tooltip and click handler
                    // are set here.
                    mCtxDesignerOtherUserOk.IsEnabled = false;
                }
                // The advanced SQL button is hidden and disabled from the start, whatever the
                // template declares.
                if (mBtnDesignerSqlAvandanced != null)
                {
                    mBtnDesignerSqlAvandanced.ToolTip = new TextItem("Gestisci la vista in modalità avanzata", -1).Text;
                    mBtnDesignerSqlAvandanced.IsEnabled = false;
                    mBtnDesignerSqlAvandanced.Visibility = System.Windows.Visibility.Collapsed;
                }
                if (mBtnDesignerOptions != null)
                {
                    mBtnDesignerOptions.Click += BtnDesignerOptions_Click;
                    // Right-click opening is cancelled in BtnDesignerOptions_ContextMenuOpening,
                    // so the menu opens only through the click handler, and PlacementTarget
                    // anchors it to the button.
                    mBtnDesignerOptions.ContextMenuOpening += BtnDesignerOptions_ContextMenuOpening;
                }
                if (mContextMenuDesignerOptions != null)
                    mContextMenuDesignerOptions.PlacementTarget = mBtnDesignerOptions;

                InitDesignerCustomizationOwner();

                // This reads item visibility at the moment it runs, so it comes after the designer
                // setup calls above.
                HideBtnDesignerOptionsIfContextMenuIsEmpty();

                InitConditionTimer();

                if (FilterOptions != null)
                {
                    // Filters are shown only when the control is not hosted, the container is not
                    // a card or active card (null settings count as not a card), and
                    // EnabledFilterBar is true. Operators are shown only if filters are shown and
                    // the panel was visible before.
                    FilterOptions.ShowFilters = (!IsHosted() && !(mContainerSettings?.IsCardOrActiveCard ?? false) && EnabledFilterBar);
                    FilterOptions.ShowFilterOperators = FilterOptions.ShowFilters && mIsFilterOperatorPanelVisibile;
                    // These properties are set before the PropertyChanged handler is attached, so
                    // EnsureFilterOptions applies them directly.
                    EnsureFilterOptions();
                    FilterOptions.PropertyChanged += FilterOptions_PropertyChanged;
                }

                if (mPartBtnGridConfiguration != null)
                {
                    mPartBtnGridConfiguration.ToolTip = new TextItem("Configurazione dell'elenco", -1).Text;
                    mPartBtnGridConfiguration.Click += PartBtnGridConfiguration_Click;
                    // A MenuItem click bubbles up to the ContextMenu, so one handler serves every
                    // item. This line needs the template to give the button a ContextMenu.
                    mPartBtnGridConfiguration.ContextMenu.AddHandler(System.Windows.Controls.MenuItem.ClickEvent, new RoutedEventHandler(GridConfiguration_ContextMenu_Click));
                }


                if (mPartExportExcel != null)
                {
                    mPartExportExcel.ToolTip = new TextItem("Esporta il contenuto dell'elenco in formato Excel", -1).Text;
                    mPartExportExcel.Click += PartExportExcel_Click;
                }
            }

            // These three calls run in design mode as well.
            EnsureIsCaptionAreaVisible();
            EnsureRowDetail();
            EnsureVisualState();
        }

        /// <summary>
        /// Gives false when the control is disposed, when any step from the container settings to
        /// the selected item's UI extension container is null, or when reading them throws, because
        /// the exception is swallowed.
        /// </summary>
        private bool IsFromScript()
        {
            try
            {
                if (this.mDisposed)
                    return false;
                Pellarex.EstroAF.Core.DynamicContentItem item = mContainerSettings?.Manager?.DynamicContainers?.SelectedItem;
                if (item != null && item.UIExtensionContainer != null)
                    return item.UIExtensionContainer.IsFromScript;
            }
            catch (Exception)
            {
            }
            return false;
        }



        /// <summary>
        /// Collapses the options button when it is currently visible and none of its menu's
        /// MenuItem entries is visible. Items that are not MenuItems, such as separators, do not
        /// keep the button visible.
        /// </summary>
        private void HideBtnDesignerOptionsIfContextMenuIsEmpty()
        {
            if (mBtnDesignerOptions != null && mBtnDesignerOptions.Visibility == Visibility.Visible && mContextMenuDesignerOptions != null)
            {
                if (!mContextMenuDesignerOptions.Items.OfType<MenuItem>().Any(a => a.Visibility == Visibility.Visible))
                    mBtnDesignerOptions.Visibility = Visibility.Collapsed;
            }
        }

        private void PartExportExcel_Click(object sender, RoutedEventArgs e)
        {
            ExceuteExportExcel();
        }

        /// <summary>
        /// Marking the event handled stops the usual right-click opening of the designer options
        /// menu.
        /// </summary>
        private void BtnDesignerOptions_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Opening by IsOpen is the only route to the designer options menu, because
        /// ContextMenuOpening is suppressed.
        /// </summary>
        private void BtnDesignerOptions_Click(object sender, RoutedEventArgs e)
        {
            if (mContextMenuDesignerOptions != null)
                mContextMenuDesignerOptions.IsOpen = true;
        }

        /// <summary>
        /// The clicked item is found through OriginalSource, because sender is the ContextMenu that
        /// carries the handler.
        /// </summary>
        private void GridConfiguration_ContextMenu_Click(object sender, RoutedEventArgs arg)
        {
            var menu = arg.OriginalSource as MenuItem;
            if (menu != null)
            {
                var parameter = menu.CommandParameter as string;
                if (parameter != null)
                {
                    // The item's CommandParameter chooses the action: "DESIGNER" opens the column
                    // configurator and "FORMATCONDITIONS" opens the format condition editor. Any
                    // other value, or a parameter that is not a string, does nothing.
                    switch (parameter)
                    {
                        case "DESIGNER":
                            OpenColumnGridConfigurator();
                            break;
                        case "FORMATCONDITIONS":
                            OpenFormatConditionEditor();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The configuration menu opens on a left click, relying on the ContextMenu that
        /// OnApplyTemplate required.
        /// </summary>
        private void PartBtnGridConfiguration_Click(object sender, RoutedEventArgs e)
        {
            mPartBtnGridConfiguration.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Only ShowFilters and ShowFilterOperators are acted on. Other property names are ignored.
        /// </summary>
        private void FilterOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ShowFilters":
                    EnableOrDisableFilterBar();
                    break;
                case "ShowFilterOperators":
                    EnableOrDisableFilterBarOperatorPanel();
                    break;
            }
        }


        private void EnsureFilterOptions()
        {
            //S40-Q07 139171
            this.EnableOrDisableFilterBar();
            this.EnableOrDisableFilterBarOperatorPanel();
        }

        /// <summary>
        /// The handler returns early, doing nothing, when the control is disposed, when the current
        /// user is not superuser (compared case-insensitively), or when advanced SQL is not enabled
        /// in the designer info.
        /// </summary>
        private void BtnDesignerSqlAvandanced_Clicked(object sender, RoutedEventArgs e)
        {
            if (mDisposed)
                return;
            if (UserContext.Current == null || UserContext.Current.User.ToLower() != "superuser")
                return;
            if (!mDesignerInfo.EnableAdvancedSql)
                return;

            mBtnDesignerSqlAvandanced.IsChecked = false;
            // The control stays disabled until the callback of the advanced SQL dialog re-enables
            // it on the dispatcher.
            IsEnabled = false;
            GetBehaviour().ShowDesignerAdvancedSql(mDesignerInfo.Adorner.AdornedElement, !mDesignerInfo.UseSimpleMode, (result) =>
            {
                Dispatcher.SafeInvoke(() =>
                {
                    IsEnabled = true;
                    // A null result means the dialog gave nothing back, and the button's check
                    // state is put back to match UseSimpleMode.
                    if (result != null)
                    {
                        // Deleting the advanced SQL returns the grid to simple mode and runs the
                        // designer close callback.
                        if (result.DeleteAdvancedSql)
                        {
                            Dispatcher.SafeInvoke(() =>
                            {
                                mBtnDesignerSqlAvandanced.IsChecked = false;
                                mDesignerInfo.UseSimpleMode = true;
                                mDesignerInfo.CloseCallback();
                            }, CancellationToken);
                        }
                        // A null or empty column list leaves the current columns and data as they
                        // are.
                        if ((result.SelectedColumns?.Count ?? 0) > 0)
                        {
                            Dispatcher.SafeInvoke(() =>
                            {
                                KeepStandardColumnDefinitionToPreserve(result.SelectedColumns);
                                var columns = new ColumnDefinitions(result.SelectedColumns.ToArray());
                                // FirstFocusableProperty is taken from the current definitions so
                                // that focus behaviour survives the column swap.
                                columns.FirstFocusableProperty = this.CurrentColumnDefinitions.FirstFocusableProperty;
                                iThis.SetColumnDefinitions(columns);
                                // When the result carries data, the rows of its DefaultView become
                                // the items source as DataRowView objects.
                                if (result.Data != null)
                                    this.ItemsSource = (result.Data.DefaultView).OfType<DataRowView>().AsEnumerable();

                                mBtnDesignerSqlAvandanced.IsChecked = true;
                                mDesignerInfo.UseSimpleMode = false;
                            }, CancellationToken);

                        }
                    }
                    else
                        mBtnDesignerSqlAvandanced.IsChecked = !mDesignerInfo.UseSimpleMode;
                }, CancellationToken);
            });
        }

        /// <summary>
        /// Mutates the caller's list in place, swapping new definitions back to the control's
        /// original ones where their properties match (case-insensitive) and keeping each slot's
        /// position.
        /// </summary>
        private void KeepStandardColumnDefinitionToPreserve(List<Pellarex.EstroAF.Core.AbstractDefinition> columns)
        {
            ColumnDefinitions orginal = iThis.GetOriginalColumnDefinitions();
            // The first pass pairs original combo definitions with new integer definitions. For
            // example, with new list [Integer "Status", Text "Name"] and an original Combo
            // "status", the list becomes [Combo status, Text "Name"], and the combo takes the new
            // description, widths and Include flag.
            foreach (var item in orginal.OfType<ComboDefinition>().Join(columns.Where(x => !string.IsNullOrEmpty(x.Property) && x is IntegerDefinition), a => a.Property.ToLower(), b => b.Property.ToLower(), (c, d) => new { CurrentDefinition = c, NewDefinition = d }))
            {
                //per memorizzare l'ordine delle colonne
                int indexToInsertAt = columns.IndexOf(item.NewDefinition);

                // Remove and Insert at the saved index keep column order, which the user may have
                // changed in the dialog.
                columns.Remove(item.NewDefinition);
                columns.Insert(indexToInsertAt, item.CurrentDefinition);
                item.CurrentDefinition.Description = item.NewDefinition.Description;
                item.CurrentDefinition.CharNumber = item.NewDefinition.CharNumber;
                item.CurrentDefinition.PixelWidth = item.NewDefinition.PixelWidth;
                item.CurrentDefinition.Include = item.NewDefinition.Include;

            }

            // The second pass does the same for numeric definitions: an original numeric
            // definition replaces a numeric one with the same property and takes the new display
            // settings. Definitions with an empty Property never match.
            foreach (var item in orginal.OfType<Pellarex.EstroAF.Core.AbstractNumericDefinition>().Join(columns.Where(a => a is Pellarex.EstroAF.Core.AbstractNumericDefinition).Where(x => !string.IsNullOrEmpty(x.Property)), a => a.Property.ToLower(), b => b.Property.ToLower(), (c, d) => new { CurrentDefinition = c, NewDefinition = d }))
            {
                //per memorizzare l'ordine delle colonne
                int index = columns.IndexOf(item.NewDefinition);
                columns.Remove(item.NewDefinition);
                columns.Insert(index, item.CurrentDefinition);
                item.CurrentDefinition.Description = item.NewDefinition.Description;
                item.CurrentDefinition.CharNumber = item.NewDefinition.CharNumber;
                item.CurrentDefinition.PixelWidth = item.NewDefinition.PixelWidth;
                item.CurrentDefinition.Include = item.NewDefinition.Include;
            }

        }



        /// <summary>
        /// Only the filter box that has keyboard focus gets its operator panel opened or closed.
        /// The flag is stored in any case so OnApplyTemplate can restore it.
        /// </summary>
        private void EnableOrDisableFilterBarOperatorPanel()
        {
            GridViewHeaderRowPresenter headerRowPresenter = WpfUtility.FindVisualChild<GridViewHeaderRowPresenter>(this);
            if (headerRowPresenter != null)
            {
                FilterBox fb = GetFilterBoxWithKeyboardFocus(headerRowPresenter.Columns.OfType<IFilterColumn>());
                if (fb != null)
                {
                    if (FilterOptions.ShowFilterOperators)
                        fb.OpenFilterOperatorPanel();
                    else
                        fb.CloseFilterOperatorPanel();
                }
            }
            mIsFilterOperatorPanelVisibile = FilterOptions.ShowFilterOperators;
        }

        /// <summary>
        /// Returns the FilterBox of the first filter column whose control hosts a FilterBox with
        /// keyboard focus inside it, or null when none qualifies.
        /// </summary>
        private FilterBox GetFilterBoxWithKeyboardFocus(IEnumerable<IFilterColumn> columns)
        {
            return columns.Where(a => a.UIControl != null).Where(a => a.UIControl.FilterBox is FilterBox && (a.UIControl.FilterBox as FilterBox).IsKeyboardFocusWithin).Select(a => a.UIControl.FilterBox).FirstOrDefault() as FilterBox;
        }

        #region mBtnDesignerOpenDetailInModalWindow.Visibility

        /// <summary>
        /// The modal-detail menu entry is shown only when the designer parameters allow changing
        /// that option.
        /// </summary>
        private void SetBtnDesignerOpenDetailInModalWindowVisibility(GridDesignerParameters designerInfo)
        {
            if (designerInfo.CanChangeOpenDetailInModalWindow)
                mCtxDesignerOpenDetailInModalWindow.Visibility = Visibility.Visible;
            else
                mCtxDesignerOpenDetailInModalWindow.Visibility = Visibility.Collapsed;
        }

        #endregion mBtnDesignerOpenDetailInModalWindow.Visibility

        /// <summary>
        /// The base implementation throws, so every subclass used at runtime must override it and
        /// set up the behaviour that GetBehaviour returns.
        /// </summary>
        protected virtual void InitBehaviour()
        {
            throw new NotImplementedException("Inizializzare il behaviuor");
        }

        /// <summary>
        /// Stops the action timer and replaces its single Elapsed handler before restarting it. A
        /// call made within 200 ms of the last one therefore cancels the earlier callback, and only
        /// the latest runs. The handler stops the timer first so the callback runs once.
        /// </summary>
        internal void PostExecuteAction(Action callback)
        {
            mActionTimer.Stop();
            mActionTimer.Elapsed -= mActionTimer_Elapsed;
            mActionTimer_Elapsed = (o, e) =>
            {
                mActionTimer.Stop();
                callback();
            };
            mActionTimer.Elapsed += mActionTimer_Elapsed;
            mActionTimer.Start();
        }

        /// <summary>
        /// Runs on the dispatcher and sets ShowFilter on every filter column of the GridView. The
        /// main scroll viewer can take focus only while filters are shown.
        /// </summary>
        protected void ShowFilterEditingControls(bool value)
        {
            Dispatcher.SafeInvoke(() =>
            {
                var gv = View as GridView;
                if (gv != null && gv.Columns.Count > 0)
                {
                    gv.Columns.OfType<IFilterColumn>().ToList().ForEach(a => a.ShowFilter = value);
                }
                if (mMainScrollViewer != null)
                    mMainScrollViewer.Focusable = value;
            }, CancellationToken);
        }

        /// <summary>
        /// Turns on both filters and operators. The visible change comes through
        /// FilterOptions_PropertyChanged when these properties raise change notifications.
        /// </summary>
        public void ShowFilterBar()
        {
            FilterOptions.ShowFilters = true;
            FilterOptions.ShowFilterOperators = true;
        }

        /// <summary>
        /// Only ShowFilters is cleared, so ShowFilterOperators keeps its last value for the next
        /// time the bar is shown.
        /// </summary>
        public void HideFilterBar()
        {
            FilterOptions.ShowFilters = false;
        }

        /// <summary>
        /// Applies the filter bar state. Without a pager, hiding the bar restores the source held
        /// before filtering and clears all conditions. With a pager, it clears filters and reloads
        /// data through the pager or the paged master/slave object.
        /// </summary>
        private void EnableOrDisableFilterBar()
        {
            if (mDisposed)
                return;
            // The effective state needs both the control-level EnabledFilterBar switch and the
            // user-facing ShowFilters option.
            bool value = EnabledFilterBar && FilterOptions.ShowFilters;
            ShowFilterEditingControls(value);

            EnsureFilterBarHandler(value);
            InitFilterBarValueOnCurrentColumns();
            OnFilterBarVisibilityChanged();
            if (PagerSource == null)
            {
                if (!FilterOptions.ShowFilters)
                {
                    // Exception: value must be greater or equal to 0 and must be less than the source collection count.
                    // Parameter name: value
                    if (IsLoaded)
                        ItemContainerGenerator.StatusChanged += GotFocusOnHideFilter_ItemContainerGenerator_StatusChanged;

                    // The saved source is restored only when filtering had wrapped the items in a
                    // ListCollectionView.
                    if (ItemsSource is ListCollectionView)
                        SetCurrentValue(ItemsSourceProperty, mSourceBeforeShowFilters);
                    ResetFilters();

                    ResetFilterBoxEditingControl();
                    // An empty condition list tells listeners that no filter now applies.
                    OnAfterApplyFilterOnItems(new List<LinqCondition>());
                    return;
                }
            }
            else
            {
                // With a pager and existing filters, the values are reloaded into the bar only
                // when it is shown, so hiding leaves the bar empty.
                if (PagerSource.Filters != null)
                {
                    ResetFilters();
                    ResetFilterBoxEditingControl();
                    //Nella funzione EnsurePagerSourceValues facevo un ciclo di sincronizzazione dei filtri di PagerSource con la barra dei filtri e 
                    //nel caso di campi characters stavo mettendo value = string.empty. 
                    //Per non toccare il codice, ho ritardato il metodo InitFilterBarValueOnCurrentColumns() in modo da evitare che questo contenga 
                    //string.empty e sovrascriva il valore precedentemente memorizzato. In questo modo dopo aver rimosso il test sulla stringa vuota,
                    //posso fare qui il medesimo calcolo.
                    if (FilterOptions.ShowFilters)
                        InitFilterBarValueOnCurrentColumns();
                }
                if (!FilterOptions.ShowFilters)
                {
                    OnAfterApplyFilterOnItems(new List<LinqCondition>());
                }

                // For master/slave paged data, showing filters reloads the master's current page
                // when bound to ".Master", or reloads the slave when the master has a current row.
                // It returns without going to page 1.
                if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N)
                {
                    IPagedData1N obj = ReflectionHelper.EvaluatePropertyPath<IPagedData1N>(this.DataContext, iThis.PropertyPath);
                    if (obj != null && FilterOptions != null && FilterOptions.ShowFilters)
                    {
                        if (iThis.PropertyPath.EndsWith(".Master"))
                        {
                            NavigationCommands.GoToPage.Execute(obj.Master.Page, mListViewPager);
                            return;
                        }
                        if (!obj.Master.IsEmpty)
                        {
                            obj.ReloadSlave();
                            return;
                        }
                    }
                }
                else
                {
                    //S42-A59 0000001
                    // Exception: value must be greater or equal to 0 and must be less than the source collection count.
                    // Parameter name: value
                    if (IsLoaded)
                        ItemContainerGenerator.StatusChanged += GotFocusOnHideFilter_ItemContainerGenerator_StatusChanged;
                    // Other paged bindings, and master/slave bindings where neither reload
                    // applies, restart from page 1 through the pager.
                    NavigationCommands.GoToPage.Execute(1, mListViewPager);
                }
            }
        }

        /// <summary>
        /// Unsubscribes itself once containers are generated, so each subscription focuses a row
        /// only once.
        /// </summary>
        private void GotFocusOnHideFilter_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= GotFocusOnHideFilter_ItemContainerGenerator_StatusChanged;
                FocusRowAfterShowFilterVisibilityChanged();
            }
        }

        /// <summary>
        /// By default the first row gets focus after the filter bar visibility changes. Subclasses
        /// may pick another row.
        /// </summary>
        protected virtual void FocusRowAfterShowFilterVisibilityChanged()
        {
            this.GoToFirstRow();
        }

        /// <summary>
        /// Hook called after each filter bar state change, before data reloads. It does nothing by
        /// default.
        /// </summary>
        protected virtual void OnFilterBarVisibilityChanged()
        { }

        /// <summary>
        /// Inizializza i dati all'interno della barra di ricerca
        /// </summary>
        protected void InitFilterBarValueOnCurrentColumns()
        {
            ColumnDefinitions orCulumnDefinitions = this.CurrentColumnDefinitions;
            if (orCulumnDefinitions != null)
            {
                // The view is treated as a GridView. Included definitions with no binding column
                // of the same RealBindingName are skipped.
                IEnumerable<IBindingColumn> bindingColumns = (View as GridView).Columns.OfType<IBindingColumn>();
                foreach (var pair in orCulumnDefinitions.GetIncluded())
                {
                    var columnDefinition = pair.Value;
                    IFilterColumn filterBoxColumn = bindingColumns.FirstOrDefault(a => a.Definition.RealBindingName == columnDefinition.RealBindingName) as IFilterColumn;
                    // 15-06-2017
                    // Le descrizioni multiple creano degli alias, quindi la RealBindingName potrebbe non combaciare
                    if (filterBoxColumn != null)
                        InitFilterBarValue(columnDefinition, filterBoxColumn);
                }
            }
        }

        /// <summary>
        /// Rilegge i filtri dell'oggetto PagerSource i cui parametri iniziano con "FB"
        /// e ne riporta operatore e valori nei FilterBarValues corrispondenti della barra dei filtri.
        /// </summary>
        private void InitFitlerBarValueFromPagerSourceFilters()
        {
            // Nothing happens without a PagerSource or its filter list.
            if (PagerSource != null && PagerSource.Filters != null)
            {
                foreach (var filter in PagerSource.Filters.OfType<DataParameter>().Where(a => a.Name.StartsWith("FB")).ToList())
                {
                    // The "FB" prefix is dropped to find the bar value: a parameter named "FBCode"
                    // fills the value whose definition property is "Code". Unmatched parameters
                    // are ignored.
                    FilterBarValue foundFilter = mFilters.FirstOrDefault(a => a.Definition.Property == filter.Name.Substring(2));
                    if (foundFilter != null)
                    {
                        foundFilter.Operator = filter.Operator;
                        switch (filter.Operator)
                        {
                            case Operator.StartsWith:
                            case Operator.Like:
                                {
                                    string operatorValue = filter.Value as string;
                                    if (operatorValue == null || string.IsNullOrEmpty(operatorValue))
                                        continue;

                                    // Two or more percent signs select a contains pattern,
                                    // otherwise a starts-with pattern. For example, "%ab%" gives
                                    // "%{0}%" and value "ab", while "ab%" gives "{0}%" and value
                                    // "ab". A null or empty string leaves the value untouched
                                    // after the operator is set.
                                    if (operatorValue.Count(a => a == '%') > 1)
                                        foundFilter.LikePattern = "%{0}%";
                                    else
                                        foundFilter.LikePattern = "{0}%";
                                    foundFilter.Value = operatorValue.Replace("%", "");
                                    continue;
                                }
                            // A Between value is expected as an object array whose first two items
                            // are the lower and upper bounds. Any other type is skipped.
                            case Operator.Between:
                                {
                                    object[] operatorValue = filter.Value as object[];
                                    if (operatorValue == null)
                                        continue;
                                    foundFilter.Value = operatorValue[0];
                                    foundFilter.OtherValue = operatorValue[1];
                                    continue;
                                }
                            // Other operators copy the parameter value unchanged.
                            default:
                                {
                                    foundFilter.Value = filter.Value;
                                    break;
                                }
                        }
                    }
                }
            }
        }

        #endregion Methods
    }
}
