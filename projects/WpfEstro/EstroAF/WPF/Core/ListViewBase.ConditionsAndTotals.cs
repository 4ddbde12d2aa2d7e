/*
 * Keeps the list's selection, conditional formatting, totals row and read-only state in step with
 * the data it is bound to. For 1:N sources it writes the master's current index back to the data
 * object. From the IsSelected values of the bound rows it works out a three-state value for the
 * select column. Row formatting is collected into a queue and run in one batch after a short
 * System.Timers.Timer delay, then marshalled back to the UI thread through the Dispatcher. The
 * totals row and the main list share horizontal scrolling through paired ScrollChanged handlers.
 * EnsureIsSelectedColumnsCore, the condition-list VerifyColumnConditionOnRow and
 * GenerateTotalGridView throw NotImplementedException here, so a subclass has to override them
 * before they are reached.
 */
using ICSharpCode.WpfDesign;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using System.ComponentModel;
using static Pellarex.EstroAF.WPF.ContextMenuHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Rappresenta la griglia di base del framework
    /// <para>Supporta le seguenti funzionalità:</para>
    /// <list>
    /// <item>
    /// <description>Master / Multiple Details</description>
    /// </item>
    /// <item>
    /// <description>Dinamic alternated color based on records field</description>
    /// </item>
    /// <item>
    /// <description>Column columnsData filtering</description>
    /// </item>
    /// </list>
    /// </summary>
    /// <remarks>
    /// Styles:
    /// <code>
    /// &lt;Style TargetType="ListViewBase"&gt;
    ///     &lt;Setter Property="DetailButtonWidth" Value="150" /&gt;
    ///     &lt;Setter Property="Padding" Value="-1" /&gt;
    ///     &lt;Setter Property="ControlBorder" Value="White" /&gt;
    ///     &lt;Setter Property="ControlBackground" Value="White" /&gt;
    ///     &lt;Setter Property="Locked" Value="White" /&gt;
    ///     &lt;Setter Property="MouseOverBorderBrush" Value="White" /&gt;
    ///     &lt;Setter Property="MouseOverBorderBrush" Value="White" /&gt;
    ///     &lt;Setter Property="FocusBorderBrush" Value="White" /&gt;
    ///     &lt;Setter Property="OddRowBackgroundBrush" Value="White" /&gt;
    ///     &lt;Setter Property="EvenRowBackgroundBrush" Value="White" /&gt;
    ///     &lt;Setter Property="HotTrackedRowBackgroundBrush" Value="White" /&gt;
    ///     &lt;Setter Property="DefaultBackgroundBrush" Value="White" /&gt;
    ///     &lt;Setter Property="CaptionBackgroundBrush" Value="White" /&gt;
    ///     &lt;Setter Property="CaptionFontFamily" Value="New Times Roman" /&gt;
    ///     &lt;Setter Property="CaptionFontSize" Value="+2"/&gt;
    ///     &lt;Setter Property="CaptionFontStyle" Value="Bold"/&gt;
    ///     &lt;Setter Property="CaptionFontWeight" Value="Bold" /&gt;
    ///     &lt;Setter Property="CaptionBackground" Value="White" /&gt;
    ///     &lt;Setter Property="HeaderBackgroundBrush" Value="White" /&gt;
    ///     &lt;Setter Property="FontFamily" Value="New Times Roman" /&gt;
    ///     &lt;Setter Property="FontSize" Value="+1"/&gt;
    ///     &lt;Setter Property="FontStyle" Value="Bold"/&gt;
    ///     &lt;Setter Property="FontWeight" Value="Bold" /&gt;
    ///     &lt;Setter Property="DetailPanelBackgroundBrush" Value="White"/&gt;
    ///     &lt;Setter Property="DetailButtonForegroundBrush"  Value="White"/&gt;
    ///  &lt;/Style&gt;
    /// </code>
    /// </remarks>
    public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        /// <summary>
        /// Acts only when the list shows the master side of a 1:N source, that is when the property
        /// path ends in ".Master". It resolves the owning IPagedData1N or IObservableList1N from
        /// the DataContext, looks up the position of currentItem in the list returned by
        /// GetBindingList(null), and stores that index as MasterCurrentPosition. Any other binding
        /// kind or path leaves the data untouched.
        /// </summary>
        protected void UpdateMasterCurrentPositionOn1N(object currentItem)
        {
            if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N)
            {
                if (iThis.PropertyPath.EndsWith(".Master"))
                {
                    IPagedData1N pagedData = ReflectionHelper.EvaluatePropertyPath<IPagedData1N>(this.DataContext, iThis.PropertyPath, 1, false);
                    if (pagedData != null)
                    {
                        pagedData.MasterCurrentPosition = GetBindingList(null).IndexOf(currentItem);
                    }
                }
            }
            else if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.BindableList1N)
            {
                if (iThis.PropertyPath.EndsWith(".Master"))
                {
                    IObservableList1N observableList = ReflectionHelper.EvaluatePropertyPath<IObservableList1N>(this.DataContext, iThis.PropertyPath, 1, false);
                    if (observableList != null)
                    {
                        observableList.MasterCurrentPosition = GetBindingList(null).IndexOf(currentItem);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the item only for the two 1:N binding kinds, so calls for any other kind do
        /// nothing. The argument is passed on as the current item whose index becomes the master
        /// position.
        /// </summary>
        internal void EnsureSelectedItemOn1N(object fieldAccessor)
        {
            if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.BindableList1N || iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N)
            {
                UpdateMasterCurrentPositionOn1N(fieldAccessor);
            }
        }

        /// <summary>
        /// Force the changed event 
        /// </summary>
        protected void ExecutePendingSelectionChanged()
        {
            // Does something only while a selection change is still waiting on
            // mCurrentChangedTimer. Stopping the timer first keeps it from raising the same change
            // a second time. Then the current-item change is raised, followed by the master
            // position update for the object that WpfUtility.GetItemObject returns for the
            // selected item.
            if (mCurrentChangedTimer.IsEnabled)
            {
                mCurrentChangedTimer.Stop();
                object currentItem = SelectedItem;
                CurrentItemChangedExpired(currentItem);
                UpdateMasterCurrentPositionOn1N(WpfUtility.GetItemObject(currentItem));
            }
        }

        /// <summary>
        /// Aggiorna la colonna icona o checkbox in base al tipo di Enum Management se Tempo, Processabile o Stato
        /// </summary>
        protected void EnsureIsSelectedColumns()
        {
            if (!string.IsNullOrEmpty(iThis.PropertyPath) && this.DataContext != null && CurrentColumnDefinitions != null)
            {
                if (CurrentColumnDefinitions.OfType<SelectDefinition>().Count() == 0)
                {
                    return;
                }

                PropertyInfo pi = ReflectionHelper.GetProperty(DataContext.GetType(), iThis.PropertyPath, -1);
                if (typeof(IPagedData).IsAssignableFrom(pi.PropertyType))
                {
                    IPagedData pd = ReflectionHelper.EvaluatePropertyPath<IPagedData>(this.DataContext, iThis.PropertyPath, -1, false);
                    if (pd != null)
                    {
                        // Rows come from the typed Data list, but only when its row type exposes
                        // an IsSelected property. Otherwise they come from the DataTable, whose
                        // IListSource list yields DataRowView items. If neither source gives rows,
                        // testRows stays null and no state is set.
                        IEnumerable<object> testRows = null;
                        if (pd.Data != null)
                        {
                            PropertyInfo isSelectedProperty = ReflectionHelper.GetProperty(TypeHelper.GetRowType(pd.Data), "IsSelected", -1);
                            if (isSelectedProperty !=null )
                            {
                                testRows = pd.Data.OfType<object>();
                            }
                        }
                        else if (pd.DataTable != null)
                        {
                            testRows = ((IListSource)pd.DataTable).GetList().OfType<object>();
                        }
                        if (testRows != null)
                        {
                            // Keeps only the rows marked Selected. The next steps remove entities
                            // that are neither Added nor CreatedByParent, or, when no entities are
                            // present, DataRowViews whose row is neither Detached nor Deleted.
                            // counter therefore counts only the selected rows that survive this
                            // filter.
                            testRows = testRows.Where(a => GetValueFromItem<TempTableColumnIsSelected>(a, "IsSelected") == TempTableColumnIsSelected.Selected);
                            IEnumerable<IUpdatableEntity> entitiesToCheck = testRows.OfType<IUpdatableEntity>();
                            int counter;
                            if (entitiesToCheck.Count() > 0)
                            {
                                testRows = testRows.Except(entitiesToCheck.Where(a => a.State != EntityState.Added && a.State != EntityState.CreatedByParent));
                            }
                            else
                            {
                                IEnumerable<DataRowView> dataRowViewsToCheck = testRows.OfType<DataRowView>();
                                if (dataRowViewsToCheck.Count() > 0)
                                {
                                    testRows = testRows.Except(dataRowViewsToCheck.Where(a => a.Row.RowState != DataRowState.Detached && a.Row.RowState != DataRowState.Deleted));
                                }
                            }
                            counter = testRows.Count();
                            if (pd.Records - (counter + pd.SelectedRecords) == 0)
                            {
                                if (pd.Records == 0)
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                }
                                else
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Selected);
                                }
                            }
                            else
                            {
                                if ((counter + pd.SelectedRecords) > 0)
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.PartiallySelected);
                                }
                                else
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                }
                            }
                        }
                    }
                }
                else if (pi.PropertyType.IsGenericType)
                {
                    IList al = ReflectionHelper.EvaluatePropertyPath<IList>(this.DataContext, iThis.PropertyPath, -1, false);
                    if (al != null)
                    {
                        if (al is DataTable)
                        {
                            if (al.Count == 0)
                            {
                                EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                return;
                            }
                            // Counts the rows marked Selected whose entity state is neither Added
                            // nor CreatedByParent. Example: 5 rows with 5 counted gives Selected,
                            // 5 rows with 2 counted gives PartiallySelected, and 5 rows with 0
                            // counted gives Unselected.
                            int counter = al.Cast<DataRow>().Count(a => DataTableHelper.GetField<TempTableColumnIsSelected>(a, "IsSelected") == TempTableColumnIsSelected.Selected &&
                                ((IUpdatableEntity)(object)a).State != EntityState.Added && ((IUpdatableEntity)(object)a).State != EntityState.CreatedByParent);
                            if (al.Count - counter == 0)
                            {
                                EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Selected);
                            }
                            else
                            {
                                if (counter > 0)
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.PartiallySelected);
                                }
                                else
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                }
                            }
                        }
                        else
                        {
                            Type t = TypeHelper.GetRowType(al);
                            // Runs only when the property type is exactly ObservableList of the
                            // row type and that row type has an IsSelected property. Any other
                            // generic collection leaves the select column state as it is.
                            if (pi.PropertyType == typeof(ObservableList<>).MakeGenericType(t) && ReflectionHelper.GetProperty(t, "IsSelected", -1) != null)
                            {
                                if (al.Count == 0)
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                    return;
                                }
                                int counter = al.Cast<IFieldAccessor>().Count(a => a.Property<TempTableColumnIsSelected>("IsSelected") == TempTableColumnIsSelected.Selected &&
                                    ((IUpdatableEntity)a).State != EntityState.Added && ((IUpdatableEntity)a).State != EntityState.CreatedByParent);
                                if (al.Count - counter == 0)
                                {
                                    EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Selected);
                                }
                                else
                                {
                                    if (counter > 0)
                                    {
                                        EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.PartiallySelected);
                                    }
                                    else
                                    {
                                        EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Receives the state computed by EnsureIsSelectedColumns and OnReceiveWeakEvent. It throws
        /// here, so a subclass override has to handle the value.
        /// </summary>
        protected virtual void EnsureIsSelectedColumnsCore(TempTableColumnIsSelected selectedState)
        {
            throw new NotImplementedException();
        }

        protected void CheckConditionsOnItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // The handler removes itself before it runs, so each subscription triggers a single
            // full check even though StatusChanged can be raised several times.
            ItemContainerGenerator.StatusChanged -= CheckConditionsOnItemContainerGeneratorStatusChanged;
            CheckConditionOnItems();
        }

        #region Condition

        private void InitConditionTimer()
        {
            // The condition timer sets the 50 ms debounce window used by
            // VerifyColumnConditionOnRow. Elapsed on a System.Timers.Timer is raised on a thread
            // pool thread, which is why the handlers go back to the UI thread through the
            // Dispatcher.
            mConditionTimer = new System.Timers.Timer(50);
            mConditionTimer.Elapsed += ConditionTimer_Elapsed;
            mBindingCellStoryboardTimer = new System.Timers.Timer(250);
            mBindingCellStoryboardTimer.Elapsed += BindingCellStoryboardTimer_Elapsed;

            mCalcRangeConditionMinMaxTimer = new System.Timers.Timer(50);
            mCalcRangeConditionMinMaxTimer.Elapsed += CalcRangeConditionMinMaxTimer_Elapsed;
        }

        private void ConditionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops the timer first so that a burst of queued rows is evaluated once, not again on
            // every interval.
            mConditionTimer.Stop();
            EvaluateItems();
        }

        private void EvaluateItems()
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                List<ListViewItem> itemsToEval = null;
                lock (mSyncObjItemToEvaluate)
                {
                    // Copies and clears the queue inside the lock. Rows queued while this batch
                    // runs land in the next batch rather than changing the list that is being
                    // enumerated.
                    itemsToEval = mItemToEvaluate.ToList();
                    mItemToEvaluate.Clear();
                }
                foreach (var item in itemsToEval)
                {
                    // Each row's formats are reset before the current conditions are applied
                    // again, so formats left over from conditions that no longer match are
                    // removed. The batch always evaluates with column index 0.
                    ConditionHelper.ResetFormats(item);
                    VerifyColumnConditionOnRow(item, iThis.CurrentFormatConditions, 0);
                }
            }, CancellationToken);
        }

        protected void CheckConditionOnItems(bool needReset = false, int columnIndex = 0)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                // A GridView with no columns has nothing to format, so the check stops at once.
                if ((this.View as GridView) != null && (this.View as GridView).Columns.Count == 0)
                {
                    return;
                }

                if (needReset)
                {
                    (this.Dispatcher).SafeBeginInvoke(() =>
                    {
                        // esegue subito il "reset" del formato
                        for (int i = 0; i < this.Items.Count; i++)
                        {
                            // ContainerFromIndex returns null for rows that have not been
                            // generated, for example virtualized rows. VerifyColumnConditionOnRow
                            // ignores null, so only realized rows are queued.
                            ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                            ConditionHelper.ResetFormats(item);
                            if (iThis.CurrentFormatConditions != null && iThis.CurrentFormatConditions.Count > 0)
                            {
                                // Formats are reset at once for every realized row. The rows are
                                // queued for evaluation only when conditions exist, and the
                                // evaluation itself happens later through the debounce timer.
                                VerifyColumnConditionOnRow(item, columnIndex);
                            }
                        }
                    }, DispatcherPriority.Background);
                }
                else if (iThis.CurrentFormatConditions != null && iThis.CurrentFormatConditions.Count > 0)
                {
                    (this.Dispatcher).SafeBeginInvoke(() =>
                    {
                        // escuegue successivamente le evaluazioni
                        for (int i = 0; i < this.Items.Count; i++)
                        {
                            ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                            VerifyColumnConditionOnRow(item, columnIndex);
                        }
                    }, DispatcherPriority.Background);
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Debounces evaluation. Each call stops the timer, adds the row once even if it is already
        /// queued, and starts the timer again, so calls that keep arriving within 50 ms push
        /// evaluation back until they stop. The columnIndex argument is not passed on to the queue.
        /// Calls with a null row, or while CurrentFormatConditions is null, are ignored.
        /// </summary>
        internal void VerifyColumnConditionOnRow(ListViewItem item, int columnIndex = 0)
        {
            if (item != null && iThis.CurrentFormatConditions != null)
            {
                mConditionTimer.Stop();
                lock (mSyncObjItemToEvaluate)
                {
                    if (!mItemToEvaluate.Contains(item))
                    {
                        mItemToEvaluate.Add(item);
                    }
                }
                mConditionTimer.Start();
            }
        }

        /// <summary>
        /// Applies the given conditions to one row. It throws here and has to come from a subclass.
        /// </summary>
        internal virtual void VerifyColumnConditionOnRow(ListViewItem item, List<AbstractEvaluateCondition> conditions,int columnIndex = 0)
        {
            throw new NotImplementedException("Definire in sottoclasse");
        }

        #endregion

        public string AutoProperty
        {
            get { return iThis.AutoProperty; }
            set { iThis.AutoProperty = value; }
        }

        /// <summary>
        /// Override di WPF
        /// </summary>
        /// <param name="element"></param>
        /// <param name="item"></param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // Releasing a container does not call the base method. Anything other than a ListItem
            // is ignored. When the control is already disposed and virtualizing, the container is
            // disposed at once. Otherwise it is recorded in mUnloadedFromVirtualization so that it
            // can be found again if it is reused.
            ListItem li = element as ListItem;
            if (li == null) return;
            if (mDisposed && VirtualizingPanel.GetIsVirtualizing(this))
            {
                li.Dispose();
                return;
            }
            mUnloadedFromVirtualization.Add(li);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            ListItem li = element as ListItem;
            // A container that is handed out again is taken out of the unloaded set, so only
            // containers that are really out of use stay recorded there.
            if (li != null && mUnloadedFromVirtualization.Contains(li))
            {
                mUnloadedFromVirtualization.Remove(li);
            }

            // Evita che alcune righe nella GridView vengano selezionate a caso
            li.IsSelected = false;
            // The copy marker is restored from membership of the container's DataContext in
            // mAdvancedCopyAndPasteItems, and any open detail is closed. This way a reused
            // container does not keep state from its earlier row.
            object obj = li.DataContext;
            if (obj != null && mAdvancedCopyAndPasteItems.Contains(obj))
                li.IsSelectedForCopy = true;
            else
                li.IsSelectedForCopy = false;
            li.CloseDetail();
            base.PrepareContainerForItemOverride(element, item);
            // In design mode the ListItem style is looked up from resources. Otherwise the row
            // refreshes its visual state.
            if (WpfUtility.IsDesignMode(element))
            {
                (element as ListItem).Style = WpfUtility.SafeFindResource<Style>(this, typeof(ListItem), false);
            }
            else
                li.ForceVisualState();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each container is a ListItem that points back to this list through Owner, which is
            // what the ListItem casts in Clear and Prepare rely on.
            return new ListItem()
            {
                Owner = this
            };
        }

        protected void EnsureTotal()
        {
            // The totals view is shown only when it exists, a pager source is set and the list has
            // items. It is indented on the left by DetailButtonWidth.
            if (mViewTotal != null && PagerSource != null)
            {
                if (Items.Count == 0)
                {
                    mViewTotal.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mViewTotal.Visibility = Visibility.Visible;
                    mViewTotal.Padding = new Thickness(DetailButtonWidth, 0, 0, 0);
                    mViewTotal.ItemsSource = ItemsTotal;
                    if (ItemsTotal.Count > 0)
                    {
                        // Removing the handler before adding it keeps exactly one subscription,
                        // however often EnsureTotal is called.
                        mMainScrollViewer.HorizonalScrollbar.IsVisibleChanged -= mainScrollBar_IsVisibleChanged;
                        mMainScrollViewer.HorizonalScrollbar.IsVisibleChanged += mainScrollBar_IsVisibleChanged;
                    }
                }
            }
        }

        private void mainScrollBar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the main horizontal scrollbar appears, it is hidden and the totals ScrollViewer
            // gets an Auto horizontal scrollbar instead, so horizontal scrolling is driven from
            // the totals row. The work is posted at Background priority, after layout has settled.
            if ((sender as ScrollBar).IsVisible)
            {
                (this.Dispatcher).SafeBeginInvoke(
                    () =>
                    {
                        ScrollViewer.SetHorizontalScrollBarVisibility(mMainScrollViewer, ScrollBarVisibility.Hidden);
                        mTotalScrollViewer = WpfUtility.FindVisualChild<ScrollViewer>(mViewTotal);
                        Action hookScrollvierEvents = () =>
                        {
                            // The totals right margin is set to the width of the main vertical
                            // scrollbar while that scrollbar is visible, and to 0 otherwise, so
                            // both views have the same visible width. ScrollChanged handlers are
                            // removed before they are added to avoid duplicates.
                            if (mMainScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                            {
                                var scrollBarV = mMainScrollViewer.Template.FindName("PART_VerticalScrollBar", mMainScrollViewer) as ScrollBar;
                                mTotalScrollViewer.Margin = new Thickness(mTotalScrollViewer.Margin.Left, mTotalScrollViewer.Margin.Top, scrollBarV.ActualWidth, mTotalScrollViewer.Margin.Bottom);
                            }
                            else
                            {
                                mTotalScrollViewer.Margin = new Thickness(mTotalScrollViewer.Margin.Left, mTotalScrollViewer.Margin.Top, 0, mTotalScrollViewer.Margin.Bottom);
                            }
                            ScrollViewer.SetHorizontalScrollBarVisibility(mTotalScrollViewer, ScrollBarVisibility.Auto);
                            mTotalScrollViewer.ScrollChanged -= scrollbarTotal_ScrollChanged;
                            mTotalScrollViewer.ScrollChanged += scrollbarTotal_ScrollChanged;
                            mMainScrollViewer.ScrollChanged -= mMainScrollViewer_ScrollChanged;
                            mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChanged;
                        };
                        if (mTotalScrollViewer == null)
                        {
                            // The handler variable starts as null so that the lambda can refer to
                            // itself and unsubscribe once the totals ScrollViewer shows up in the
                            // visual tree. Until then it runs on every LayoutUpdated.
                            EventHandler mViewTotal_LayoutUpdated = null;
                            mViewTotal_LayoutUpdated = (s, x) =>
                            {
                                mTotalScrollViewer = WpfUtility.FindVisualChild<ScrollViewer>(mViewTotal);
                                if (mTotalScrollViewer != null)
                                {
                                    mViewTotal.LayoutUpdated -= mViewTotal_LayoutUpdated;
                                    hookScrollvierEvents();
                                }
                            };
                            mViewTotal.LayoutUpdated += mViewTotal_LayoutUpdated;
                        }
                        else
                        {
                            ScrollViewer.SetHorizontalScrollBarVisibility(mTotalScrollViewer, ScrollBarVisibility.Auto);
                            hookScrollvierEvents();
                        }
                    }, DispatcherPriority.Background, CancellationToken);
            }
        }

        private BaseListColumnControl GetSelectedColumnControl()
        {
            // Returns the first column control in the visual tree whose IsSelected is true, or
            // null if there is none.
            return WpfUtility.FindVisualChild<BaseListColumnControl>(this, a => a.IsSelected);
        }

        private void mMainScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // After disposal, scroll events are ignored.
            if (mDisposed) return;
            // In design mode a horizontal move of more than 1 pixel redraws the adorner's column
            // buttons for the selected column and returns without syncing the totals row.
            if (IsDesignModeActive && Math.Abs(e.HorizontalChange) > 1)
            {
                BaseListColumnControl bc = GetSelectedColumnControl();
                if (bc != null)
                    mDesignerInfo.Adorner.ShowColumnButtons(bc);
                return;
            }
            else
            {
                if (mViewTotal != null && mViewTotal.View != null && ItemsTotal != null && ItemsTotal.Count > 0 && mTotalScrollViewer != null)
                {
                    // Keeps the totals row at the same horizontal offset as the main list.
                    // scrollbarTotal_ScrollChanged does the reverse.
                    mTotalScrollViewer.ScrollToHorizontalOffset(mMainScrollViewer.HorizontalOffset);
                }
            }
            if (mMainScrollViewer.VerticalOffset >= 0 && mMainScrollViewer.ViewportHeight > 0)
            {
                // The offset and viewport height are used as an item index and an item count.
                // Convert.ToInt32 rounds them. Example: offset 12 and viewport 20 refresh
                // containers 12 to 31. Indexes with no container give null and are skipped.
                int firstVisibleItemIndex = Convert.ToInt32(mMainScrollViewer.VerticalOffset);
                int visibleItemsCount = Convert.ToInt32(mMainScrollViewer.ViewportHeight);
                var range = Enumerable.Range(firstVisibleItemIndex, visibleItemsCount);
                foreach (int i in range)
                {
                    var item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListItem;
                    if (item != null)
                    {
                        item.ForceVisualState();
                    }
                }
            }
        }

        private void scrollbarTotal_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (mDisposed) return;
            // Copies the totals row's horizontal offset back to the main list.
            mMainScrollViewer.ScrollToHorizontalOffset(mTotalScrollViewer.HorizontalOffset);
        }

        protected void EnsureTotalGridView()
        {
            // Builds the totals GridView only once, when no view exists yet and there are totals
            // to show.
            if (mViewTotal != null && mViewTotal.View == null && ItemsTotal != null && ItemsTotal.Count > 0)
            {
                GridView gv = GenerateTotalGridView();
                mViewTotal.View = gv;
            }
        }

        protected virtual GridView GenerateTotalGridView()
        {
            throw new NotImplementedException();
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // A change of "PagedData.Data" also covers normal paging. If a filter on the pager
            // source is being applied, the after-filter step runs first, synchronously on the UI
            // thread.
            if (managerType == typeof(PropertyChangedEventManager) && ((System.ComponentModel.PropertyChangedEventArgs)e).PropertyName == "PagedData.Data")
            {
                // questo caso riguarda anche il paging standard
                if (mExecutingFilterOnPagerSource)
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        OnAfterApplyFilterOnItems(GetFilterCondition());
                    }, CancellationToken);
                }
                // The page-change and select-all flags are cleared after the general handler runs,
                // whatever it returns.
                bool result = OnReceiveWeakEvent(managerType, sender, e);
                mIsChangingPage = false;
                mIsSelectingAll = false;
                return result;
            }
            else
                return OnReceiveWeakEvent(managerType, sender, e);
        }

        protected virtual bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(EntityListChangedEventManager))
            {
                System.ComponentModel.ListChangedEventArgs arg = e as System.ComponentModel.ListChangedEventArgs;
                if (arg != null)
                {
                    // When the first item is added or the last item is deleted, horizontal
                    // scrollbar visibility is checked again at Render priority, and true is
                    // returned without any further handling of this event.
                    if ((arg.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded && this.Items.Count == 1) ||
                        (arg.ListChangedType == System.ComponentModel.ListChangedType.ItemDeleted && this.Items.Count == 0))
                    {
                        (this.Dispatcher).SafeBeginInvoke(() =>
                            {
                                EnsureHorizonalScrollBarVisibility();
                            }, DispatcherPriority.Render, CancellationToken);
                        return true;
                    }
                    // A change to a TempTableColumnIsSelected property with no pager source
                    // triggers a recount over the whole bound list. The list comes from the
                    // property path if there is one, and from ItemsSource otherwise.
                    if (arg.PropertyDescriptor != null && arg.PropertyDescriptor.PropertyType == typeof(TempTableColumnIsSelected) && PagerSource == null)
                    {
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            GridView gv = this.View as GridView;
                            if (gv != null)
                            {
                                if (gv.Columns.FirstOrDefault(a => ((IBindingColumn)a).Definition.GetType() == typeof(SelectDefinition)) != null)
                                {
                                    IList nl = null;
                                    if (this.DataContext != null && !string.IsNullOrEmpty(iThis.PropertyPath))
                                    {
                                        nl = ReflectionHelper.EvaluatePropertyPath<IList>(this.DataContext, iThis.PropertyPath, -1, false);
                                    }
                                    else
                                    {
                                        nl = this.ItemsSource as IList;
                                    }
                                    if (nl != null)
                                    {
                                        // Example: with 3 rows, 0 selected gives Unselected, 3
                                        // gives Selected and 1 gives PartiallySelected. An empty
                                        // list gives 0 and is reported as Unselected, because that
                                        // case is checked first.
                                        int gCounter = nl.Cast<object>().Count(a => (TempTableColumnIsSelected)arg.PropertyDescriptor.GetValue(a) == TempTableColumnIsSelected.Selected);
                                        if (gCounter == 0)
                                        {
                                            EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
                                        }
                                        else if (gCounter == nl.Count)
                                        {
                                            EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Selected);
                                        }
                                        else
                                        {
                                            EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.PartiallySelected);
                                        }
                                    }
                                }
                            }
                        }, CancellationToken);
                    }
                }
            }
            if (managerType == typeof(PropertyChangedEventManager))
            {
                System.ComponentModel.PropertyChangedEventArgs arg = e as System.ComponentModel.PropertyChangedEventArgs;
                // When the master position changes on the slave side of a PagedData1N source that
                // has filters, the filters are reset and the filter bar is rebuilt for the current
                // columns. The subclass hook is called last. This path returns false like every
                // case except the add/delete one above.
                if (arg != null && arg.PropertyName == "MasterCurrentPosition" && iThis.PropertyPath.EndsWith(".Slave") &&
                    iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N && PagerSource.Filters != null && PagerSource.Filters.Count > 0)
                {
                    // come se selezionasse il filtro senza utilizzarle dalle combo
                    ResetFilters();
                    ResetFilterBoxEditingControl();
                    EnsureFilterBarHandler(FilterOptions.ShowFilters);
                    InitFilterBarValueOnCurrentColumns();
                    OnSlaveFilterBarUpdated();
                }
            }
            return false;
        }

        /// <summary>
        /// Empty hook, called at the end of the slave filter-bar rebuild in OnReceiveWeakEvent.
        /// </summary>
        protected virtual void OnSlaveFilterBarUpdated()
        {
        }

        private void InitResources()
        {
            // Font properties are set up before the subclass hook runs, so overrides see them
            // already applied.
            WpfUtility.InitFontProperties(this);
            OnInitResources();
        }

        /// <summary>
        /// Empty hook, called by InitResources after the font setup.
        /// </summary>
        protected virtual void OnInitResources()
        {
        }

        private void EnsureVisualState()
        {
            // Nothing is applied before the control is initialized. The panel background comes
            // from mXamlBackground or is Transparent.
            if (!this.IsInitialized) return;
            if (mPartPanel != null)
            {
                mPartPanel.Background = mXamlBackground ?? Brushes.Transparent;
            }
            // At run time the brushes come from the current theme, and a border brush set in XAML
            // takes priority for the row panel. In design mode fixed colors are used instead.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mRowPanelBorders != null)
                {
                    mRowPanelBorders.Stroke = mXamlBorderBrush ?? ControlTheme.ThemedResources.PanelBackground;
                }
                if (mDetailPanelBounds != null)
                {
                    mDetailPanelBounds.Background = ControlTheme.ThemedResources.ControlBackgroundAlternative;
                    mDetailPanelBounds.BorderBrush = ControlTheme.ThemedResources.ControlBorderAlternative;
                }
                if (mMainScrollViewer != null)
                {
                    mMainScrollViewer.Background = ControlTheme.ThemedResources.AreaEmpty;
                }
                ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButton);
                if (mBtnDesignerOk != null)
                {
                    ImageIconElement.SetIconBrush(mBtnDesignerOk, ControlTheme.ThemedResources.IconColorGreen);
                }
                if (mBtnDesignerCancel != null)
                {
                    ImageIconElement.SetIconBrush(mBtnDesignerCancel, ControlTheme.ThemedResources.IconColorRed);
                }
                if (mPartOuterBorder != null)
                {
                    mPartOuterBorder.Stroke = ControlTheme.ThemedResources.ControlBorder;
                }
            }
            else
            {
                if (mRowPanelBorders != null)
                {
                    mRowPanelBorders.Stroke = mXamlBorderBrush ?? new SolidColorBrush(Color.FromRgb(53, 89, 126));
                }
                if (mMainScrollViewer != null)
                {
                    mMainScrollViewer.Background = Brushes.DarkGray;
                }
                ImageIconElement.SetIconBrush(this, new SolidColorBrush(Color.FromRgb(53, 89, 126)));
                if (mPartOuterBorder != null)
                {
                    mPartOuterBorder.Stroke = Brushes.Gray;
                }
            }
            // A disabled control is made fully transparent, not just dimmed. The subclass hook
            // runs before the foreground step, which calls its own hook.
            this.Opacity = this.IsEnabled ? 1 : 0;
            OnEnsureVisualState();
            EnsureForegroundColor();
        }

        private void EnsureForegroundColor()
        {
            // The caption gets the theme's alternative font color and header font size at run
            // time, and a fixed dark blue at size 16 in design mode.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mCaptionElement != null)
                {
                    mCaptionElement.Foreground = ControlTheme.ThemedResources.FontColorAlternative;
                    mCaptionElement.FontSize = ControlTheme.ThemedResources.HeaderFontSize;
                }
            }
            else
            {
                if (mCaptionElement != null)
                {
                    mCaptionElement.Foreground = Brushes.DarkBlue;
                    mCaptionElement.FontSize = 16;
                }
            }
            OnEnsureForeground();
        }

        /// <summary>
        /// Empty hook, called at the end of EnsureForegroundColor.
        /// </summary>
        protected virtual void OnEnsureForeground()
        {

        }

        /// <summary>
        /// Empty hook, called by EnsureVisualState just before the foreground colors are applied.
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {

        }

        internal static void ChangeCheckedForSelectionState(object rowDataContext, ListViewItem item, SelectDefinition colDef)
        {
            // Toggles the row's selection field named by the column definition. Selected becomes
            // Unselected, and any other value, PartiallySelected included, becomes Selected.
            TempTableColumnIsSelected sCard = GetValueFromItem<TempTableColumnIsSelected>(rowDataContext, colDef.RealBindingName);
            if (sCard == TempTableColumnIsSelected.Selected)
            {
                SetValueOnItem(rowDataContext, colDef.RealBindingName, TempTableColumnIsSelected.Unselected);
            }
            else
            {
                SetValueOnItem(rowDataContext, colDef.RealBindingName, TempTableColumnIsSelected.Selected);
            }
        }

        public bool IsReadOnly
        {
            get { return iThis.IsReadonly; }
            set { iThis.IsReadonly = value; }
        }

        bool IListBinding.IsReadonly
        {
            get { return mIsReadonly; }
            // Runs only when the requested value differs from the stored one. The stored value is
            // worked out on the UI thread, so it can differ from what was requested.
            set
            {
                if (mIsReadonly != value)
                {
                    bool iro = value;
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        // Without a ControlDescriptor, IsLocked becomes the requested value OR
                        // XAMLIsReadOnly. The effective value is then IsLocked OR IsBrowsing, and
                        // OverrideIsReadOnly forces it to true. Example: requesting false with
                        // XAMLIsReadOnly set still stores true. The IsLocked setter also writes
                        // iThis.IsReadonly.
                        if (this.ControlDescriptor == null)
                            IsLocked = iro || XAMLIsReadOnly;
                        iro = IsLocked || IsBrowsing;
                        mIsReadonly = iro;
                        if (iThis.OverrideIsReadOnly)
                        {
                            mIsReadonly = true;
                        }
                        OnIsReadOnlyChanged();
                    }, CancellationToken);
                }
            }
        }

        bool IListBinding.OverrideIsReadOnly
        {
            get { return mOverrideIsReadOnly; }
            // Stores the override flag. If it differs from the current IsReadOnly, it is written
            // through iThis.IsReadonly. When the flag is true, that setter always stores
            // read-only.
            set
            {
                mOverrideIsReadOnly = value;
                if (value != IsReadOnly)
                {
                    iThis.IsReadonly = value;
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la visualizzazione nella modalità consultazione
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsBrowsing
        {
            get { return iThis.IsBrowsing; }
            set { iThis.IsBrowsing = value; }
        }


        internal bool IsLocked
        {
            get { return mIsLocked; }
            // Only a real change is applied. On the UI thread the lock is copied to the
            // ControlDescriptor, when one exists, and to iThis.IsReadonly.
            set
            {
                if (mIsLocked != value)
                {
                    mIsLocked = value;
                    (this.Dispatcher).SafeInvoke(() =>
                    {
                        if (this.ControlDescriptor != null)
                            this.ControlDescriptor.IsReadOnly = value;
                        iThis.IsReadonly = value;
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Empty hook, called after the IsReadonly setter has stored its new effective value.
        /// </summary>
        protected virtual void OnIsReadOnlyChanged()
        {
        }

    }
}
