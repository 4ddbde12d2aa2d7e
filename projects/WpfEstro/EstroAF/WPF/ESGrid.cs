using Microsoft.Win32.SafeHandles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;
using System.Runtime.CompilerServices;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// ESGrid derives from ListViewBase and implements IGridBinding; the iThis property returns the
    /// instance typed as IGridBinding so the explicitly implemented interface members can be
    /// reached from inside the class.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ESGrid : ListViewBase, IGridBinding
    {
        /// <summary>
        /// Number of visible columns GenerateGridView creates before it stops. Hidden columns are
        /// still added but do not count toward it, and CompleteGridView later adds the remaining
        /// definitions starting at mColumnCounter.
        /// </summary>
        private const int GRIDVIEW_FIRST_STEP = 15;
        /// <summary>
        /// Debounce timer for HighLight. Each call restarts it, so only the hasFocus value stored
        /// in Tag by the last call within 50 ms reaches the current column's IsFocusWithInCell.
        /// </summary>
        private DispatcherTimer mHighListTimer;
        /// <summary>
        /// Items seen as an editable collection with add-new support.
        /// LinkBindingListToCollectionView assigns it, and it is used to add, commit and cancel the
        /// pending new row; it is null before the first link and after OnDispose.
        /// </summary>
        private IEditableCollectionViewAddNewItem mEditView;
        /// <summary>
        /// cella corrente
        /// </summary>
        internal Cell CurrentCell;
        /// <summary>
        /// Guard set while the pending new row is committed and a fresh one is added. CommitNew and
        /// AddNew raise list notifications of their own, and this flag stops
        /// bindingList_ListChanged and Table_RowChanged from starting the same sequence again in
        /// response.
        /// </summary>
        private bool mCommitingNew = false;
        /// <summary>
        /// Count of included definitions that GenerateGridView has turned into columns, hidden ones
        /// included; CompleteGridView resumes from this index and then resets it to 0. Example: 20
        /// included definitions, all visible, make the first pass create 15 columns and leave the
        /// counter at 15, so CompleteGridView adds indexes 15 to 19.
        /// </summary>
        private int mColumnCounter = 0;
        /// <summary>
        /// True while columns are being built; SetColumnFormatInfo does not refresh cell text
        /// meanwhile. CompleteGridView clears it only in the callback that runs after the deferred
        /// filter bar step.
        /// </summary>
        private Boolean mIsGeneratingGridView = false;
        /// <summary>
        /// Master data collection whose CollectionChanged ShowNewRecord subscribes to when a linked
        /// master list is empty or has one more row than its data. The handler and OnDispose detach
        /// it.
        /// </summary>
        private INotifyCollectionChanged mMasterINotifyCollectionChanged;
        /// <summary>
        /// Binding name of the column whose cell gets focus after a page scroll or a row move;
        /// GetCellByCurrentColumn looks it up.
        /// </summary>
        private string mScrollViewerColumnToFocus;
        /// <summary>
        /// Position of the selected row relative to the main scroll viewer, saved before PageUp or
        /// PageDown and used after the scroll to find the row now shown at the same height.
        /// </summary>
        private Point? mPositionBeforeScrollPage;
        /// <summary>
        /// System timer whose Elapsed event runs off the UI thread, which is why FocusTimer_Elapsed
        /// sends mFocusAction through the dispatcher. InitFocusTimer creates it from
        /// OnApplyTemplate.
        /// </summary>
        private System.Timers.Timer mFocusTimer;
        /// <summary>
        /// Action FocusNextItemVisible queues to run when the focus timer fires, 100 ms after a
        /// directional focus move.
        /// </summary>
        private Action mFocusAction;
        /// <summary>
        /// True while FocusNextItemVisible waits for a scroll to realize the next row container;
        /// further calls return at once until that scroll arrives.
        /// </summary>
        private bool mScrollingForFocus;
        /// <summary>
        /// True while new page data from the pager source is being applied. During that time
        /// CreateNewRecord queues AddNew at Background priority instead of running it
        /// synchronously.
        /// </summary>
        private bool mIsChangingData;


        #region Constructors

        /// <summary>
        /// Registers the three bubbling routed events and overrides metadata so each ESGrid uses
        /// its own default style, cycles directional keyboard navigation, is not focusable itself,
        /// starts with MinHeight 80 and single selection, and reacts to ItemsSource and View
        /// changes. The coerce callbacks pin AlternationCount to 2 and
        /// IsSynchronizedWithCurrentItem to false, and turn Multiple selection into Extended,
        /// whatever value is assigned.
        /// </summary>
        static ESGrid()
        {
            // evento aggiuntivo con carico delle dipendenze di riga
            BeforeDataEditEvent = EventManager.RegisterRoutedEvent("BeforeDataEdit", RoutingStrategy.Bubble, typeof(EventHandler<BeforeDataEditEventArgs>), typeof(ESGrid));
            AfterDataEditEvent = EventManager.RegisterRoutedEvent("AfterDataEdit", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(ESGrid));
            BeforeDeleteEvent = EventManager.RegisterRoutedEvent("BeforeDelete", RoutingStrategy.Bubble, typeof(EventHandler<BeforeDeleteEventArgs>), typeof(ESGrid));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(typeof(ESGrid)));
            KeyboardNavigation.DirectionalNavigationProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(KeyboardNavigationMode.Cycle));
            ItemsControl.ItemsSourceProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(null, OnItemsSourcePropertyChanged, null));
            FrameworkElement.MinHeightProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(80.0));
            ListBox.SelectionModeProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(SelectionMode.Single, null, OnSelectionModePropertyCorce));

            ListView.ViewProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(null, null, ViewPropertyCoerce));
            UIElement.FocusableProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(false));
            Selector.IsSynchronizedWithCurrentItemProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(false, null, IsSynchronizedWithCurrentItemPropertyCoerce));
            ItemsControl.AlternationCountProperty.OverrideMetadata(typeof(ESGrid), new FrameworkPropertyMetadata(2, null, AlternationCountPropertyCoerce));
        }

        /// <summary>
        /// Coerces any assigned value to 2, so row alternation always cycles over two indexes.
        /// </summary>
        private static object AlternationCountPropertyCoerce(DependencyObject d, object value)
        {
            return 2;
        }

        /// <summary>
        /// Coerces any assigned value to false, so selection is never tied to the collection view's
        /// current item through this property.
        /// </summary>
        private static object IsSynchronizedWithCurrentItemPropertyCoerce(DependencyObject d, object value)
        {
            return false;
        }


        /// <summary>
        /// GridColumns created for the current view, in creation order. An empty list means the
        /// view still has to be built, which GenerateGridView, EnsureItemsSource and
        /// ESGrid_LayoutUpdated test; OnDispose sets it to null.
        /// </summary>
        private List<GridColumn> mColumns = new List<GridColumn>();
        private Dictionary<String, short> mViewNamesUserKeys = new Dictionary<string, short>();
        
        /// <summary>
        /// Behaviour that carries commands, actions, messages and current-item changes. Many
        /// members test its CommandReceiver to learn whether the grid has been wired up yet;
        /// OnDispose disposes it and sets it to null.
        /// </summary>
        private GridBehaviour mGridBehaviour = new GridBehaviour();

        /// <summary>
        /// Time at which the container generator first reported GeneratingContainers;
        /// DateTime.MinValue means no generation pass is being timed.
        /// </summary>
        private DateTime mStart = DateTime.MinValue;
        private Boolean mAllowAddNew = true;
        private Boolean mAllowDelete = true;
        /// <summary>
        /// True until EnsureItemsSource first builds the view, which then also runs
        /// CompleteGridView; later builds there only refresh the totals view.
        /// </summary>
        private Boolean mGridViewToBeCompleted = true;
        /// <summary>
        /// Whether CreateNewRecord may add a row. EnableNewRecord sets it, and CreateNewRecord also
        /// clears it until its queued AddNew has run, so a second call in between does nothing.
        /// </summary>
        private Boolean mCanDefineNewRecord = true;
        /// <summary>
        /// Visible-column index of the focused cell, recorded when Up or Down is handled.
        /// </summary>
        public int NextColumnIndex = -1;
        /// <summary>
        /// Cleared while an inserted or deleted row waits for its containers, so Alt+Insert and
        /// Alt+Delete are ignored until focus has been placed again.
        /// </summary>
        private bool CanAcceptInputKey = true;
        /// <summary>
        /// Re-entrance guard for SetKeyOnCodeCell; it is false while that method loops over the
        /// rows.
        /// </summary>
        private Boolean mSetKeyOnCodeCell = true;

        /// <summary>
        /// Outside the designer, collapses the pager, installs an empty GridView with the header
        /// style, hooks focus, mouse, container generator, edit and load events, and creates the 50
        /// ms highlight timer. In design mode none of this runs.
        /// </summary>
        public ESGrid()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                this.PagerVisibility = Visibility.Collapsed;
                
                DefineDefautView();
                GotFocus += ESGrid_GotFocus;
                LostKeyboardFocus += ESGrid_LostKeyboardFocus;
                PreviewMouseDown += ESGrid_PreviewMouseDown;
                MouseUp += ESGrid_MouseUp;

                ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                AfterDataEdit += ESGrid_AfterDataEdit;
                Loaded += ESGrid_Loaded;

                mHighListTimer = new DispatcherTimer();
                mHighListTimer.Interval = TimeSpan.FromMilliseconds(50);
                mHighListTimer.Tick += mHighListTimer_Tick;
            }
        }

        /// <summary>
        /// Runs once per debounce: it stops itself, then sets IsFocusWithInCell on the current
        /// cell's column to the flag HighLight stored, dispatched asynchronously. Nothing happens
        /// once disposed or when there is no current cell or column.
        /// </summary>
        private void mHighListTimer_Tick(object sender, EventArgs e)
        {
            if (mDisposed)
            {
                return;
            }

            mHighListTimer.Stop();
            if ((this.CurrentCell == null) || (this.CurrentCell.GridColumn == null) || mDisposed)
            {
                return;
            }
            // Tag holds the focus flag written by the most recent HighLight call.
            bool columnIsFocused = (bool)mHighListTimer.Tag;
            DispatcherExt.SafeBeginInvoke(Dispatcher, () => this.CurrentCell.GridColumn.IsFocusWithInCell = columnIsFocused, this.CancellationToken);
        }

        /// <summary>
        /// Restarts the debounce timer with the newest focus flag. Example: HighLight(true)
        /// followed 20 ms later by HighLight(false) applies only false, 50 ms after the second
        /// call.
        /// </summary>
        internal void HighLight(bool hasFocus)
        {
            mHighListTimer.Stop();
            mHighListTimer.Tag = hasFocus;
            mHighListTimer.Start();
        }

        /// <summary>
        /// Once loaded, reevaluates the selection column header, which EnsureSelectColumnDefinition
        /// only does on a loaded grid.
        /// </summary>
        private  void ESGrid_Loaded(object sender, RoutedEventArgs e)
        {
            EnsureSelectColumnDefinition();
        }

        /// <summary>
        /// A right-button press selects the row under the pointer and is marked handled, so the
        /// default list view handling of that press does not run.
        /// </summary>
        private void ESGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                // The hit test walks up from the element under the pointer to its row container; a
                // press outside any row is only marked handled.
                Point relativePoint = e.GetPosition(this);
                DependencyObject parent = this.InputHitTest(relativePoint) as DependencyObject;
                if (parent != null)
                {
                    ListViewItem row = WpfUtility.GetVisualParent<ListViewItem>(parent);
                    if (row != null)
                    {
                        row.IsSelected = true;
                    }
                }
                e.Handled = true;
            }
        }

        private void ESGrid_AfterDataEdit(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Coerces a newly assigned View outside the designer. When it is a GridView whose only
        /// column has exactly the type GridViewColumn, checked by type name so GridColumn instances
        /// are kept, that column is removed and the grid header style applied; any other value
        /// passes through unchanged.
        /// </summary>
        public static object ViewPropertyCoerce(DependencyObject d, object value)
        {
            ESGrid view = (ESGrid)d;
            GridView newView = null;
            if (value is GridView && !WpfUtility.IsDesignMode(view))
            {
                newView = (GridView)value;
                if (newView.Columns.Count == 1)
                { // Oltre la prima colonna vuota era presente anche un'altra
                    // che non so da dove nasca.
                    // comque me la cancello
                    if (newView.Columns[0].GetType().Name == "GridViewColumn")
                    {
                        newView.Columns.RemoveAt(0);
                        Style style = WpfUtility.SafeFindResource<Style>(view, "ESGrid.GridViewHeaderStyle", false);
                        newView.ColumnHeaderContainerStyle = style;
                        return newView;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Clears the focus highlight only when focus has left the whole grid, not when it moves
        /// between cells inside it.
        /// </summary>
        private void ESGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!this.IsKeyboardFocusWithin)
            {
                HighLight(false);
            }

        }

        /// <summary>
        /// Tracks container generation. It records when the first generation pass starts; once
        /// containers exist it applies, at Background priority, the error messages
        /// SetErrorOnControl queued while rows were not realized, then resets the start time and
        /// raises the current-position change. Exceptions thrown in these steps are caught and
        /// dropped.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (mDisposed)
            {
                return;
            }

            try
            {
                // Only the first GeneratingContainers after a completed pass sets the start time,
                // because a running pass leaves mStart different from MinValue.
                if (this.ItemContainerGenerator.Status == GeneratorStatus.GeneratingContainers && mStart == DateTime.MinValue)
                {
                    mStart = DateTime.Now;
                }
                if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                {
                    DispatcherExt.SafeBeginInvoke(Dispatcher,new Action(
                     () =>
                     {
                         if (PendingMessages != null && PendingMessages.Count > 0)
                         {
                             SetErrorOnControl(PendingMessages);
                             PendingMessages.Clear();
                             PendingMessages = null;
                         }
                     }), DispatcherPriority.Background, this.CancellationToken);
                    mStart = DateTime.MinValue;
                    OnCurrentPositionChanged();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Attached at the end of EnsureItemsSource's deferred step and detached as soon as View is
        /// a GridView. While columns are still absent, it caps MaxWidth at the current width and
        /// restores infinity at Render priority, which holds the grid at its current width for that
        /// layout pass.
        /// </summary>
        private void ESGrid_LayoutUpdated(object sender, EventArgs e)
        {
            if (WpfUtility.IsDesignMode(this) || mDisposed)
            {
                return;
            }

            if (this.IsLoaded && IsDataBindingInitialized)
            {
                if (this.CurrentColumnDefinitions != null &&  // Le definitionamo ancora
                    IsLoaded &&                              // Sono visualizzato
                    mColumns.Count == 0 &&                      // Ma non ho le colonne
                    ((GridView)this.View).Columns.Count == 0 && // Ho la vista vuota
                    mGridBehaviour.CommandReceiver != null // Ho il command receiver pronto
                    )
                {
                    this.MaxWidth = this.ActualWidth;
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher,
                        () =>
                        {
                            this.MaxWidth = Double.PositiveInfinity;
                        },
                        DispatcherPriority.Render);

                }
                if (View is GridView)
                {
                    this.LayoutUpdated -= ESGrid_LayoutUpdated;
                }
            }
        }

        /// <summary>
        /// Shows one message on the current cell's editing control; a null message or no current
        /// cell does nothing.
        /// </summary>
        private void SetErrorOnControl(TextItem textItem)
        {
            if (textItem != null)
            {
                if (CurrentCell != null)
                {
                    CurrentCell.SetErrorOnEditingControl(textItem);
                }
            }
        }

        /// <summary>
        /// Stores the cancel text on the requesting cell. A null message clears it to an empty
        /// string, so an edit that is allowed also wipes an earlier refusal.
        /// </summary>
        private void SetUserMessageOnCell(Cell requestingCell, TextItem message)
        {
            if (requestingCell != null)
            {
                if (message != null)
                {
                    requestingCell.UserCancelMessage = message.Text;
                }
                else
                {
                    requestingCell.UserCancelMessage = string.Empty;
                }
            }
        }

        /// <summary>
        /// Callback chiamata dal behaviour.
        /// </summary>
        /// <param name="callback"></param>
        internal void OnBeforeDataEdit(Cell cell, Action<BeforeDataEditEventArgs> callback)
        {
            if (cell == null)
            {
                return;
            }
            // The DataContext is read through the dispatcher, so this method can be reached from a
            // thread other than the UI thread.
            object dataContext = DispatcherExt.SafeInvoke(this.Dispatcher, () => cell.DataContext, this.CancellationToken);
            if (dataContext == null)
            {
                return;
            }
            GridControlDescriptor descriptor = GetControlDescriptor();
            // The args carry the cell, its current value, the data item and the column's real
            // binding name.
            BeforeDataEditEventArgs args = new BeforeDataEditEventArgs(ESGrid.BeforeDataEditEvent, cell, null, cell.Value, dataContext, cell.ColumnDefinition.RealBindingName);
            // Script name stored on the descriptor under this key; empty or absent means there is
            // no script to run.
            string vbBeforeDataEdit = descriptor?.Get("Script@BeforeDataEdit") as string;
            if ((descriptor != null) && !IsReadOnly)
            {
                if ((descriptor.BeforeDataEdit != null) || (!string.IsNullOrEmpty(vbBeforeDataEdit)))
                {
                    EnsureCurrentItemOnControlDescriptor();
                    // Modifica!!! Qui va inviato l'oggetto reale
                    BeforeDataEditArg arg = new BeforeDataEditArg { Property = args.ColumnName };
                    arg.CurrentItem = WpfUtility.GetItemObject(dataContext);
                    if (!string.IsNullOrEmpty(iThis.AutoProperty))
                    {
                        arg.DataSlave = iThis.AutoProperty;
                    }
                    else
                    {
                        // Se il Dataslave fosse AutoProperty non si arriverebbe all'oggetto corrente
                        arg.DataSlave = iThis.PropertyPath.Replace("Entity.", "");
                    }
                    // Necessario che gli eventi siano chiamati in modalità sincrona
                    IUIManager uiManager = this.DataContext as IUIManager;
                    // The previous EnableWCF value is kept here so the finally block can put it
                    // back even when the delegate throws.
                    bool valueBackup = uiManager.EnableWCF;
                    uiManager.EnableWCF = false;
                    try
                    {
                        if (descriptor.BeforeDataEdit != null)
                        {
                            descriptor.BeforeDataEdit(arg);
                        }
                        if (!string.IsNullOrEmpty(vbBeforeDataEdit))
                        {
                            // The script path returns here; EndOnBeforeDataEdit, and so callback,
                            // then runs on the thread-pool work item after the script.
                            CallVBScriptBeforeDataEdit(uiManager, vbBeforeDataEdit, arg, () => EndOnBeforeDataEdit(cell, args, arg, callback), this.CancellationToken);
                            return;
                        }
                        EndOnBeforeDataEdit(cell, args, arg, callback);
                    }
                    catch (Exception exc)
                    {
                        // A throwing delegate is shown as a message, and callback is not invoked
                        // for that edit.
                        GetBehaviour().ShowMessage(exc);
                    }
                    finally
                    {
                        uiManager.EnableWCF = valueBackup;
                    }
                }
                else
                {
                    RaiseEvent(args);
                    callback(args);
                }
            }
            else
            {
                RaiseEvent(args);
                callback(args);
            }
        }

        /// <summary>
        /// Maps the descriptor's verdict onto the routed args: any CancelMessage cancels. The
        /// message goes to UserCancelMessage when the source is a Cell, or, when cancelling, to an
        /// IControlBinding detail control's ErrorMessage on the UI thread; callback runs in every
        /// case.
        /// </summary>
        private void EndOnBeforeDataEdit(Cell cell, BeforeDataEditEventArgs args, BeforeDataEditArg arg, Action<BeforeDataEditEventArgs> callback)
        {
            args.Cancel = arg.CancelMessage != null;
            if (args.OriginalSource is Cell)
            {
                SetUserMessageOnCell(cell, arg.CancelMessage);
            }
            else
            {
                IControlBinding detailControl = args.OriginalSource as IControlBinding;
                if ((detailControl != null) && args.Cancel)
                {
                    DispatcherExt.SafeInvoke(this.Dispatcher, () => detailControl.ErrorMessage = arg.CancelMessage.Text, this.CancellationToken);
                }
            }
            callback(args);
        }

        /// <summary>
        /// Runs the script and then the continuation on one thread-pool work item tied to the
        /// cancellation token, so the continuation sees whatever the script wrote into arg.
        /// </summary>
        private void CallVBScriptBeforeDataEdit(IUIManager uiManager, string vbBeforeDataEdit, BeforeDataEditArg arg, Action callback, CancellationToken token)
        {
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                uiManager.CallScriptBeforeDataEdit(vbBeforeDataEdit, arg);
                callback();
            }, token);
        }

        /// <summary>
        /// Binding name of the current column: taken from CurrentCell when it is set, otherwise
        /// from the column flagged IsFocusWithInCell, read directly on the UI thread or sent to it
        /// from other threads. The result is an empty string when no column has focus.
        /// </summary>
        private string CurrentColumnName()
        {
            if (CurrentCell != null)
            {
                return CurrentCell.ColumnDefinition.RealBindingName;
            }
            if (Thread.CurrentThread.ManagedThreadId == this.Dispatcher.Thread.ManagedThreadId)
            {
                return GetColumnNameFromFocusedColumn((GridView)View) ?? "";
            }
            return DispatcherExt.SafeInvoke(this.Dispatcher, a => GetColumnNameFromFocusedColumn(a) ?? "", (GridView)View);
        }

        /// <summary>
        /// Binding name of the first column whose cell holds focus, or an empty string when none
        /// does.
        /// </summary>
        private string GetColumnNameFromFocusedColumn(GridView view)
        {
            GridColumn cols = view.Columns.OfType<GridColumn>().FirstOrDefault(a => a.IsFocusWithInCell);

            if (cols != null)
            {
                return cols.Definition.RealBindingName;
            }
            return String.Empty;
        }
        /// <summary>
        /// Drops the weak property listeners from the pager source that is being replaced;
        /// OnPagerSourceChanged adds them to the new one. These four names are the ones
        /// OnReceiveWeakEvent handles.
        /// </summary>
        protected override void OnPagerSourceChanging()
        {
            base.OnPagerSourceChanging();
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.TotalIsSelectedState");
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.Data");
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "IsFetching");
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "LastException");
        }

        /// <summary>
        /// Subscribes to the new pager source and, when it already has data, cancels a pending new
        /// row, reloads ItemsSource from the pager and restores the previous SelectedIndex.
        /// Example: with row 3 selected before the switch, index 3 is selected again afterwards,
        /// whatever item now sits there.
        /// </summary>
        protected override void OnPagerSourceChanged()
        {
            base.OnPagerSourceChanged();
            if (PagerSource != null)
            {
                PropertyChangedEventManager.AddListener(PagerSource, this, "PagedData.TotalIsSelectedState");
                PropertyChangedEventManager.AddListener(PagerSource, this, "PagedData.Data");
                PropertyChangedEventManager.AddListener(PagerSource, this, "IsFetching");
                PropertyChangedEventManager.AddListener(PagerSource, this, "LastException");

                if (PagerSource.PagedData != null)
                {
                    if (mEditView != null && mEditView.IsAddingNew)
                    {
                        mEditView.CancelNew();
                    }

                    // -1 marks that no row was selected, in which case the selection is left as
                    // the reload sets it.
                    int restoreIndex = -1;
                    if (SelectedIndex >= 0)
                    {
                        restoreIndex = SelectedIndex;
                    }
                    if (PagerSource.PagedData == null)
                    {
                        ItemsSource = null;
                    }
                    else
                    {
                        SetItemSourceFromPagerSource();
                    }

                    if (restoreIndex != -1)
                    {
                        SelectedIndex = restoreIndex;
                    }
                }
            }
        }

        internal CodeConfig GetCodeConfig(string viewName)
        {
            return mGridBehaviour.GetCodeConfig(viewName);
        }

        /// <summary>
        /// Becoming editable adds the pending new row when a binding list exists; becoming
        /// read-only while browsing cancels it. Once data binding is initialized, the detail
        /// panel's read-only state follows.
        /// </summary>
        protected override void OnIsReadOnlyChanged()
        {
            base.OnIsReadOnlyChanged();
            if (!IsReadOnly)
            {
                if (GetBindingList(null) != null)
                {
                    EnsureAddingNewRow();
                }
            }
            else
            {
                if (IsBrowsing)
                {
                    HideNewRecord();
                }
            }

            if (iThis.IsDataBindingInitialized)
            {
                EnsureIsReadOnlyOnDetailPanel();
            }
        }

        /// <summary>
        /// Setting a different value on a loaded grid applies it at once on the UI thread: false
        /// cancels a pending new row and true shows one. Before loading only the field changes, and
        /// EnsureAddingNewRow reads it later.
        /// </summary>
        public Boolean AllowAddNew
        {
            get { return mAllowAddNew; }
            set 
            {
                if (mAllowAddNew != value)
                {
                    mAllowAddNew = value;
                    if (IsLoaded)
                    {
                        DispatcherExt.SafeInvoke(this.Dispatcher, () => EnsureAllowAddNew(), this.CancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Brings the pending new row in line with AllowAddNew; ShowNewRecord still applies its own
        /// read-only, paging and filter checks before adding.
        /// </summary>
        private void EnsureAllowAddNew()
        {
            if (AllowAddNew == false)
            {
                if (mEditView != null)
                {
                    if (mEditView.IsAddingNew)
                    {
                        mEditView.CancelNew();
                    }
                }
            }
            else
            {
                ShowNewRecord();
            }
        }

        public Boolean AllowDelete
        {
            get { return mAllowDelete; }
            set 
            {
                if (mAllowDelete != value)
                {
                    mAllowDelete = value;
                }
            }
        }


        #region Event

         #region BeforeDataEdit

        /// <summary>
        /// Registered in the static constructor with bubbling routing and raised by
        /// OnBeforeDataEdit when no descriptor delegate or script handles the edit.
        /// </summary>
        public static readonly RoutedEvent BeforeDataEditEvent;
         
        public event EventHandler<BeforeDataEditEventArgs> BeforeDataEdit
        {
            add
            {
                AddHandler(BeforeDataEditEvent, value);
            }
            remove
            {
                RemoveHandler(BeforeDataEditEvent, value);
            }
        }

        #endregion

        #region AfterDataEdit

        /// <summary>
        /// Registered in the static constructor with bubbling routing; the constructor subscribes
        /// ESGrid_AfterDataEdit to it.
        /// </summary>
        public static readonly RoutedEvent AfterDataEditEvent;
        
        public event EventHandler<RoutedEventArgs> AfterDataEdit
        {
            add
            {
                AddHandler(AfterDataEditEvent, value);
            }
            remove
            {
                RemoveHandler(AfterDataEditEvent, value);
            }
        }

        #endregion

        #region BeforeDelete

        /// <summary>
        /// Raised by DoDeleteRowCore before removal when the descriptor has no BeforeDelete
        /// delegate or script; setting Cancel keeps the row.
        /// </summary>
        public static readonly RoutedEvent BeforeDeleteEvent;

        public event EventHandler<BeforeDeleteEventArgs> BeforeDelete
        {
            add
            {
                AddHandler(BeforeDeleteEvent, value);
            }
            remove
            {
                RemoveHandler(BeforeDeleteEvent, value);
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Installs an empty GridView carrying the header style; ViewPropertyCoerce and the
        /// generation code later replace or fill it.
        /// </summary>
        private void DefineDefautView()
        {
            GridView view = new GridView();
            Style style = WpfUtility.SafeFindResource<Style>(this, "ESGrid.GridViewHeaderStyle", false);
            view.ColumnHeaderContainerStyle = style;
            this.View = view;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Reacts to a new ItemsSource: forgets the current cell, detaches the list and DataTable
        /// row handlers from the old source, links the new source to the editable view, and runs
        /// the full EnsureItemsSource only when data binding is initialized. Otherwise, and when
        /// the source becomes null, only the selection column, and for null also the scroll bar,
        /// are refreshed. A disposed grid attaches nothing.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESGrid g = d as ESGrid;
            // The current cell belongs to the old rows, so it is dropped before anything else.
            g.CurrentCell = null;
            if (e.OldValue != null)
            {
                IBindingList entityView = g.GetBindingList(e.OldValue);
                if (entityView != null)
                {
                    entityView.ListChanged -= g.bindingList_ListChanged;
                }
                DataView dataView = entityView as DataView;
                if (dataView != null)
                {
                    dataView.Table.RowChanged -= g.Table_RowChanged;
                }
            }
            if (g.mDisposed)
            {
                return;
            }
            if (e.NewValue != null)
            {
                g.LinkBindingListToCollectionView();
            }
            if ((e.NewValue != null) && g.IsDataBindingInitialized)
            {
                g.EnsureItemsSource();
            }
            else
            {
                g.EnsureSelectColumnDefinition();
            }
            if (e.NewValue == null)
            {
                g.EnsureSelectColumnDefinition();
                g.EnsureHorizonalScrollBarVisibility();
            }
        }

        /// <summary>
        /// Together with CancelNewAction, handed to an ICollectionViewAction source so it can start
        /// or cancel the pending new row on this grid's editable view.
        /// </summary>
        private void AddNewAction()
        {
            mEditView.AddNew();
        }

        private void CancelNewAction()
        {
            mEditView.CancelNew();
        }
        
        /// <summary>
        /// Resets the grid for new data: clears the current cell and, in the cases below, the
        /// filter box; adds the pending new row, selects row 0, syncs descriptor and behaviour with
        /// the selected item, and refreshes scroll bars, selection columns, formatting hooks and
        /// toolbar buttons. A deferred step then builds the view if columns are still absent, hooks
        /// LayoutUpdated and clears the busy indicator.
        /// </summary>
        private void EnsureItemsSource()
        {
            Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Grid, "EnsureItemsSource");
            if (CurrentCell != null)
            {
                CurrentCell = null;
            }
            if (WpfUtility.IsDesignMode(this))
                return;
            // The filter box keeps its contents while a pager filter is being applied, while the
            // pager is fetching, or when the page data asks to keep control state.
            if (!mExecutingFilterOnPagerSource)
            {
                if ((PagerSource == null) || (!PagerSource.IsFetching && (PagerSource.PagedData != null) && !PagerSource.PagedData.KeepControlState))
                {
                    ResetFilterBoxEditingControl();
                }
            }
            this.EnsureSelectColumnDefinition();
            this.EnsureAddingNewRow();

            this.SelectedIndex = 0; // Attenzione i codici... 
            mLastSelectedIndex = -1;

            // The pager is shown only when a pager source exists.
            PagerVisibility = PagerSource == null ? Visibility.Collapsed : Visibility.Visible;          
                       
            // Nuovo behaviour inserito con messaggi
            EnsureCurrentItemOnControlDescriptor();

            // Aggiunto per sincroncizzare il current record con il componente
            this.BehaviourCurrentChanged(this.SelectedItem, this.iThis.PropertyPath);
                        
            this.EnsureHorizonalScrollBarVisibility();

            EnsureIsSelectedColumns();

            // When format conditions exist, an extra generator handler is hooked so they are
            // evaluated once row containers are generated.
            if (iThis.CurrentFormatConditions != null && iThis.CurrentFormatConditions.Count > 0 && !WpfUtility.IsDesignMode(this))
            {
                this.ItemContainerGenerator.StatusChanged += CheckConditionsOnItemContainerGeneratorStatusChanged;
            }
            EnsureConfigurationButton();
            EnsureConditionFormattingButton();
            EnsureExcelExportMenuItem();
            Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Grid, "EnsureItemsSource");

            SetBusyIndicator();

            DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(
                delegate()
                {
                    LoadLazyTempTableIfAny();
                    // Builds the view only when definitions exist, the grid is loaded, no columns
                    // have been generated and the behaviour is wired. The first such build also
                    // completes the remaining columns and the totals; later builds only refresh
                    // the totals.
                    if (CurrentColumnDefinitions != null &&  // Le definitionamo ancora
                        IsLoaded && // Sono visualizzato
                        mColumns.Count == 0 && // Ma non ho le colonne
                        ((GridView)this.View).Columns.Count == 0 && // Ho la vista vuota
                        mGridBehaviour.CommandReceiver != null // Ho il command receiver pronto
                        )
                    {
                        View = GenerateGridView();

                        if (mGridViewToBeCompleted)
                        {
                            mGridViewToBeCompleted = false;
                            CompleteGridView();
                            ExecuteEnsureTotalGridView();
                        }
                        else
                        {
                            EnsureTotalGridView();
                        }
                    }
                    LayoutUpdated += ESGrid_LayoutUpdated;

                    // For the slave list of a 1:N paged binding, the busy indicator stays on while
                    // the master position is fixed; in every other case it is cleared.
                    if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N && iThis.PropertyPath.EndsWith(".Slave"))
                    {
                        IPagedData1N pagData = ReflectionHelper.EvaluatePropertyPath<IPagedData1N>(
                                                    DataContext,
                                                    iThis.PropertyPath.Replace(".Slave", ""),
                                                    -1, false);
                        if (pagData == null || (pagData != null && !pagData.IsMasterPositionFixed))
                        {
                            UnsetBusyIndicator();
                        }
                    }
                    else
                    {
                        UnsetBusyIndicator();
                    }

                }), CancellationToken);
        }

        /// <summary>
        /// Points mEditView at Items and subscribes to the binding list's ListChanged and, for a
        /// DataView, its table's RowChanged. Each handler is removed before it is added, so
        /// repeated calls leave a single subscription. A source implementing ICollectionViewAction
        /// receives the add and cancel delegates.
        /// </summary>
        private void LinkBindingListToCollectionView()
        {
            // Items is the grid's own collection view; the pending new row is handled on it rather
            // than on the source.
            mEditView = Items;
            IBindingList bindingList = GetBindingList(null);
            if (bindingList != null)
            {
                bindingList.ListChanged -= bindingList_ListChanged;
                bindingList.ListChanged += bindingList_ListChanged;
                DataView dataView = bindingList as DataView;
                if (dataView != null)
                {
                    // Necessario per gestire il caso DataTable
                    dataView.Table.RowChanged -= Table_RowChanged;
                    dataView.Table.RowChanged += Table_RowChanged;
                }
            }
            ICollectionViewAction action = bindingList as ICollectionViewAction;
            if (action != null)
            {
                action.SetActionDelegate(AddNewAction, CancelNewAction);
            }
        }

        /// <summary>
        /// Keeps a pending new row in place. An added item rechecks AllowAddNew synchronously on
        /// the UI thread, and a change to the pending new item commits it and starts another, so
        /// the first edit in the new row turns it into a real row and a fresh empty row follows.
        /// </summary>
        private void bindingList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }
            IBindingList list = (IBindingList) sender;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // Attenziona alla modifica di IsEnabled su ESExpander.
                    // In alcuni casi ho notato che è impostata come AllowAddNew prima di quanto ci aspettavamo,
                    // quindi a volte la NewRow non si crea più.
                    // chiamando su EnsureItemsSource		this.SelectedIndex = 0; ritardiamo l'assegnazione causando il bug
                    // Se lo si vuole lasciare su EnsureItemsSource, va gestita la problematica del rinfrescamento del dataset
                    // per cui è necessario aggiorare il binding del control decriptor
                    DispatcherExt.SafeInvoke(Dispatcher, new Action(() => EnsureAllowAddNew()), this.CancellationToken);
                    break;
                case ListChangedType.ItemChanged:
                    // The changed item is compared by reference with the view's pending new item.
                    if (list[e.NewIndex] == mEditView.CurrentAddItem)
                    {
                        if (!mCommitingNew)
                        {
                            // Non sarebbe chiaro,
                            // in quanto eseguo il CommitNew due volte (e quindi controlli associati)
                            // in més alla modifica programmatica del CurrentRecord.
                            // Il bind del datatemplate pertanto riferisce sempre il record già commitato
                            // La soluzione è gestire il refresh di ListViewRow su previewkeydown
                            DispatcherExt.SafeInvoke(Dispatcher,new Action(
                                delegate()
                                {
                                    mCommitingNew = true;
                                    mEditView.CommitNew();
                                    mEditView.AddNew();
                                    mCommitingNew = false;
                                }), this.CancellationToken);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// DataTable counterpart of the ItemChanged case: adding a row to the table commits the
        /// pending new row and starts another, under the same guard flag.
        /// </summary>
        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Add && !mCommitingNew)
            {
                // Per DataTable !
                DispatcherExt.SafeInvoke(Dispatcher,new Action(
                   delegate()
                   {
                       mCommitingNew = true;
                       mEditView.CommitNew();
                       mEditView.AddNew();
                       mCommitingNew = false;
                   }), this.CancellationToken);
            }
        }

        /// <summary>
        /// Shows the pending new row only outside the designer when definitions, source and a wired
        /// behaviour exist and AllowAddNew is set, and then only for an editable grid or a
        /// read-only grid with no items.
        /// </summary>
        private void EnsureAddingNewRow()
        {
            if (!WpfUtility.IsDesignMode(this) &&
                CurrentColumnDefinitions != null &&  // Le definitionamo ancora
                this.ItemsSource != null && // Abbiamo la sorgente
                mGridBehaviour != null &&
                mGridBehaviour.CommandReceiver != null && // Ho il command receiver pronto
                AllowAddNew 
                )
            {
                // A read-only grid with no items still gets a new row, matching the rule in
                // ShowNewRecord.
                if (!IsReadOnly || (this.Items.Count == 0 && IsReadOnly))
                {
                    ShowNewRecord();
                }
            }
        }

        /// <summary>
        /// A left-button release on an editable grid selects the focused row and focuses the cell
        /// under the pointer; right and middle releases are ignored.
        /// </summary>
        private void ESGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }

            if (e.ChangedButton == MouseButton.Right || e.ChangedButton == MouseButton.Middle)
                return;
            ListViewItem item = Keyboard.FocusedElement as ListViewItem;
            if (item != null && !IsReadOnly)
            {
                item.IsSelected = true;
                FrameworkElement element = item.InputHitTest(e.GetPosition(item)) as FrameworkElement;
                if (element != null)
                {
                    Cell cell = WpfUtility.GetVisualParent<Cell>(element);
                    if (cell != null)
                    {
                        cell.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Copies descriptor state onto the grid: IsReadOnly becomes IsLocked, and for a
        /// GridControlDescriptor AllowAddNew and AllowDelete follow, which through the AllowAddNew
        /// setter may add or cancel the pending row.
        /// </summary>
        protected override void EnsureControlDescriptor()
        {
            if ((ControlDescriptor != null) && !mDisposed)
            {
                    IsLocked = ControlDescriptor.IsReadOnly;
                if (ControlDescriptor is GridControlDescriptor)
                {
                    GridControlDescriptor descriptor = this.GetControlDescriptor();
                    AllowAddNew = descriptor.AllowAddNew;
                    AllowDelete = descriptor.AllowDelete;
                    EnsureCurrentItemOnControlDescriptor();
                }
            }
        }

        /// <summary>
        /// Applies single descriptor property changes; names other than these three go to the base
        /// class.
        /// </summary>
        protected override void OnControlDescriptor_PropertyChanged(string propertyName)
        {
            GridControlDescriptor descriptor = this.GetControlDescriptor();
            switch (propertyName)
            {
                case "IsReadOnly":
                    if (ControlDescriptor != null)
                    {
                        IsLocked = ControlDescriptor.IsReadOnly;
                    }
                    break;
                case "AllowAddNew":
                    if (descriptor != null)
                    {
                        AllowAddNew = descriptor.AllowAddNew;
                    }
                    break;
                case "AllowDelete":
                    if (descriptor != null)
                    {
                        AllowDelete = descriptor.AllowDelete;
                    }
                    break;
                default:
                    base.OnControlDescriptor_PropertyChanged(propertyName);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the view when hidden columns change. While the grid is invisible it waits for
        /// the next IsVisibleChanged, whose handler detaches itself before rebuilding.
        /// </summary>
        protected override void OnHiddenColumnsChanged()
        {
            base.OnHiddenColumnsChanged();
            if (this.IsVisible)
            {
                DemandUpdateView();
            }
            else
            { // In caso di visibilità qualcuno richiede una dilazione
                this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ESGrid_IsVisibleChanged);
            }
        }

        /// <summary>
        /// Rebuilds in two dispatcher steps: GenerateGridView at Normal priority, then at
        /// Background the remaining columns, totals and format conditions. If the grid itself has
        /// focus, focus returns to the current cell's column in the selected row, waiting for
        /// container generation when that row is not yet realized.
        /// </summary>
        private void DemandUpdateView()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, 
                new Action(
                    delegate
                    {
                        if (mDisposed)
                        {
                            return;
                        }
                        View = GenerateGridView();
                        DispatcherExt.SafeBeginInvoke(Dispatcher, 
                            new Action(
                                delegate
                                {
                                    if (mDisposed)
                                    {
                                        return;
                                    }
                                    CompleteGridView();
                                    ExecuteEnsureTotalGridView();
                                    CheckConditionOnItems(false, 0);
                                    AbstractDefinition currentCellDefinition = null;
                                    if (CurrentCell != null)
                                    {
                                        currentCellDefinition = CurrentCell.ColumnDefinition;
                                    }
                                    if (currentCellDefinition != null)
                                    {
                                        if (IsFocused || IsKeyboardFocused)
                                        {
                                            // The column is found by the binding name of the
                                            // current cell's definition.
                                            GridColumn column = mColumns.FirstOrDefault(a => a.Definition.RealBindingName == currentCellDefinition.RealBindingName);
                                            if (column != null)
                                            {
                                                ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as ListViewItem;
                                                if (item == null)
                                                {
                                                    ItemContainerGenerator.StatusChanged += GenerateItemAndSelectNewCurrentCell;
                                                }
                                                else
                                                {
                                                    SelectCellByColumn(column, item);
                                                }
                                            }
                                        }
                                    }
                                }), DispatcherPriority.Background, this.CancellationToken);
                    }
                )
                ,
                DispatcherPriority.Normal,
                this.CancellationToken
                );
        }

        /// <summary>
        /// One-shot handler: it removes itself first, so a later visibility change does not trigger
        /// another rebuild.
        /// </summary>
        private void ESGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(ESGrid_IsVisibleChanged); ;

            if (mDisposed)
            {
                return;
            }
            DemandUpdateView();
        }

        /// <summary>
        /// Generator handler that waits for ContainersGenerated, detaches itself and focuses the
        /// current column in the selected row.
        /// </summary>
        private void GenerateItemAndSelectNewCurrentCell(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= GenerateItemAndSelectNewCurrentCell;

                if (CurrentCell != null)
                {
                    AbstractDefinition currentCellDefinition = CurrentCell.ColumnDefinition;
                    GridColumn column = mColumns.FirstOrDefault(a => a.Definition.RealBindingName == currentCellDefinition.RealBindingName);
                    if (column != null)
                    {
                        ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as ListViewItem;
                        SelectCellByColumn(column, item);
                    }
                }
            }
        }

        /// <summary>
        /// Moves logical focus within the grid to the cell of column in row; the index used is the
        /// column's position among columns with nonzero width.
        /// </summary>
        private void SelectCellByColumn(GridColumn column, ListViewItem row)
        {
            GridViewRowPresenter presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(row);
            if (presenter != null)
            {
                int colIndex = GetColumnIndex(column);
                Cell cell = WpfUtility.FindVisualChildAtIndex<Cell>(presenter, colIndex);
                if (cell != null)
                {
                    FocusManager.SetFocusedElement(this, cell);
                }
            }
        }

        /// <summary>
        /// Calls ResetIsSelected on the selection column when no row has Unselected in that column,
        /// or when there is no binding list. Example: three rows all Selected reset it, while one
        /// Unselected row leaves it as it is. It needs existing columns and definitions and a
        /// loaded grid outside the designer.
        /// </summary>
        private void EnsureSelectColumnDefinition()
        {
            GridView view = this.View as GridView;
            if (view != null)
            {
                if (view.Columns.Count > 0)
                {
                    if (CurrentColumnDefinitions != null &&  // Le definitionamo ancora
                        this.IsLoaded && // Sono visualizzato
                        !WpfUtility.IsDesignMode(this)
                        )
                    {
                        SelectDefinition definition = CurrentColumnDefinitions.FirstOrDefault(a => a.Type == typeof(SelectDefinition)) as SelectDefinition;
                        if (definition != null)
                        {
                            GridColumn column = view.Columns.OfType<GridColumn>().FirstOrDefault(a => a.Definition == definition);
                            if (column != null)
                            {
                                IList list = GetBindingList(null);
                                if (list != null)
                                {
                                    IEnumerable<Object> els = list.Cast<object>();
                                    if (els != null)
                                    {
                                        if (els.Count(a => TypeHelper.GetValue<TempTableColumnIsSelected>(a, column.Definition.RealBindingName) == TempTableColumnIsSelected.Unselected) == 0) // Non ci sono deselezioni di elementi
                                        {
                                            column.ResetIsSelected();
                                        }
                                    }
                                }
                                else
                                {
                                    column.ResetIsSelected();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the view to assign to View. When columns exist it only applies hidden-column
        /// changes to the current view: hidden columns get width 0 and are disabled, and shown
        /// columns with zero width get their computed width back. Otherwise it builds a new
        /// GridView from the included definitions, stopping after GRIDVIEW_FIRST_STEP visible
        /// columns and leaving the rest to CompleteGridView. It returns null when disposed or after
        /// showing a failure.
        /// </summary>
        private GridView GenerateGridView()
        {
            if (mDisposed)
            {
                return null;
            }

            try
            {
                if (mColumns.Count > 0)
                {
                    GridView view = this.View as GridView;
                    // Nothing changed in the hidden columns, so the current view is returned
                    // untouched.
                    if (!CheckHiddenColumns(view))
                    {
                        return view;
                    }
                    foreach (GridColumn col in view.Columns)
                    {
                        if (!IsVisibleColumn(col.Definition.RealBindingName))
                        {
                            col.Width = 0;
                            col.IsEnabled = false;
                        }
                        else
                        {
                            // A column that was hidden and should now show has ActualWidth 0 and
                            // gets its computed width back; visible columns keep their current
                            // width.
                            if (col.ActualWidth == 0)
                            {
                                col.Width = CalculateColumnWidth(col.Definition);
                                col.IsEnabled = true;
                            }
                        }
                    }
                    // Attenzione alla logica di EnsureTotalGridView
                    UpdateActionHiddenColumns();
                    return view;
                }

                Style style = WpfUtility.SafeFindResource<Style>(this, "ESGrid.GridViewHeaderStyle", false);

                ClearFilterBarValues();
                GridView newView = new GridView();
                // Column reordering is allowed only while design mode is active.
                newView.AllowsColumnReorder = IsDesignModeActive;
                Boolean isDesignMode = WpfUtility.IsDesignMode(this);
                int columnCount = 0;
                if (CurrentColumnDefinitions != null)
                {
                    mIsGeneratingGridView = true;
                    // State for a fresh build: no columns, counter at 0, horizontal scroll bar set
                    // to Auto.
                    mColumns.Clear();
                    mColumnCounter = 0;
                    ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Auto);

                    foreach (KeyValuePair<string, AbstractDefinition> pair in (CurrentColumnDefinitions.GetIncluded()))
                    {
                        AbstractDefinition def = pair.Value;


                        // Checked before each column is created, so the loop stops after the 15th
                        // visible column; hidden columns in between do not count toward the limit.
                        if (columnCount == GRIDVIEW_FIRST_STEP)
                        {
                            break;
                        }
                        GridColumn column = new GridColumn(def, this);
                        column.HeaderContainerStyle = style;
                        column.CellTemplate = def.GetDataTemplate(this);

                        ((IFilterColumn)column).ShowFilter = EnabledFilterBar && FilterOptions.ShowFilters;

                        // Outside the designer, selection columns take their header state from
                        // EnsureSelectAllItems.
                        if (column.IsSelectionColumn && !isDesignMode)
                        {
                            column.SelectionState = EnsureSelectAllItems;
                        }
                        InitFilterBarValue(def, column);
                        column.Width = CalculateColumnWidth(def);
                        if (!isDesignMode)
                        {
                            column.PrepareEditingControl();
                        }
                        newView.Columns.Add(column);
                        // Hidden columns stay in the view with width 0 and disabled, so the view
                        // keeps one column per processed definition.
                        if (IsVisibleColumn(def.RealBindingName))
                        {
                            column.IsEnabled = true;
                            ++columnCount;
                        }
                        else
                        {
                            column.IsEnabled = false;
                            column.Width = 0;
                        }
                        mColumns.Add(column);

                        mColumnCounter++;

                        // Numeric columns without a format resolve theirs by FormatInfoName. A
                        // failure is annotated with the property and format name and shown, and
                        // generation carries on with the next definition.
                        if (!isDesignMode)
                        {
                            try
                            {
                                AbstractNumericDefinition nDef = def as AbstractNumericDefinition;
                                if (nDef != null)
                                {
                                    if (nDef.FormatInfo == null)
                                    {
                                        SetColumnFormatInfo(nDef);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                exc.AddInfo("Proprieta", def.Property);
                                AbstractNumericDefinition nDef = def as AbstractNumericDefinition;
                                if (nDef != null)
                                {
                                    // Anche se viene mostrato il messaggio, l'errore NON viene loggato, NON viene segnalato in quanto può essere dovuto ad un numero di elementi in memoria esigui 
                                    exc.AddInfo("FormatInfoName", nDef.FormatInfoName ?? "");
                                }
                                SafeShowUserMessage(exc);
                            }
                        }
                    }

                    // With no rows yet, scroll bar visibility is recomputed later at Background
                    // priority.
                    if (!isDesignMode && this.Items.Count == 0)
                    {
                        // First time !
                        DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() => EnsureHorizonalScrollBarVisibility()), DispatcherPriority.Background, this.CancellationToken);
                    }
                }
                // The flag is cleared here so the deferred step below installs the filter bar
                // handler while it remains false and filters are shown.
                mFilterBoxHandlerInitialized = false;
                newView.ColumnHeaderContainerStyle = style;
                DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(() =>
                {
                    try
                    {
                        if (!mFilterBoxHandlerInitialized)
                        {
                            if (FilterOptions != null && FilterOptions.ShowFilters)
                            {
                                EnsureFilterBarHandler(true);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SafeShowUserMessage(e);
                    }

                }), DispatcherPriority.Background, this.CancellationToken);

                this.FixBackgroundHeight();
                UpdateActionHiddenColumns();
                EnsureSelectionDefinitionMode();
                mIsGeneratingGridView = false;
                return newView;
            }
            catch (Exception e)
            {
                // Adds a description of the column list, the view and the disposal state to the
                // exception before it is shown; failures while describing are ignored.
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("mColumns " + (mColumns == null ? "nullo" : "valido con " + mColumns.Count + " colonne"));
                    GridView view = this.View as GridView;
                    if (view != null)
                    {
                        sb.AppendLine("GridView: " + (view == null ? "non definita" : "definita con " + view.Columns.Count + " colonne"));
                    }
                    else
                    {
                        sb.AppendLine("View non definita");
                    }
                    sb.AppendLine("Disposed " + mDisposed);
                    e.AddDebugData(sb.ToString());
                    sb.Clear();
                }
                catch (Exception)
                {
                }
                SafeShowUserMessage(e);
                return null;
            }
        }

        /// <summary>
        /// At Background priority, adds the included definitions from mColumnCounter onward, then
        /// evaluates format conditions from the previous column count, resets mColumnCounter,
        /// refreshes scroll bars, detaches ESGrid_LayoutUpdated and installs filter handlers. It
        /// returns early when the first pass recorded no columns, or when there is no view or
        /// definition set. EnsureUIModeOnColumns runs in every case through finally.
        /// </summary>
        private void CompleteGridView()
        {
            DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(() => 
            {
                if (mDisposed)
                {
                    return;
                }

                try
                {
                    GridView view = (GridView)this.View;
                    Style style = WpfUtility.SafeFindResource<Style>(this, "ESGrid.GridViewHeaderStyle", false);

                    if (mColumnCounter == 0)
                    {
                        return;
                    }

                    if (mColumnCounter == 0 && CurrentColumnDefinitions == null)
                    {
                        return;
                    }

                    if (view == null || CurrentColumnDefinitions == null)
                        return;

                    int columnCount = view.Columns.Count;
                    mIsGeneratingGridView = true;
                    Dictionary<string, AbstractDefinition> included = CurrentColumnDefinitions.GetIncluded();
                    // Indexes into GetIncluded() by enumeration position, the same position
                    // GenerateGridView counted in mColumnCounter.
                    for (int i = mColumnCounter; i < included.Count; i++)
                    {
                        AbstractDefinition def = included.ElementAt(i).Value;
                        // Quando lo popoliamo non abbiamo ancora lo stile
                        GridColumn gc = new GridColumn(def, this);
                        gc.HeaderContainerStyle = style;
                        gc.CellTemplate = def.GetDataTemplate(this);
                        if (gc.IsSelectionColumn)
                        {
                            gc.SelectionState = EnsureSelectAllItems;
                        }
                        gc.Width = CalculateColumnWidth(def);

                        ((IFilterColumn)gc).ShowFilter = EnabledFilterBar && FilterOptions.ShowFilters;

                        InitFilterBarValue(def, gc);

                        if (mColumns != null)
                        {
                            mColumns.Add(gc);
                        }

                        // La disposizione della griglia consente di uscire anche da due componenti annidati
                        // una cosa del tipo... lista/ lista/ lista/ colonne
                        // per cui in caso di chiusura della sequenza precedente questa rende null il filtro
                        if (mDisposed)
                        {
                            return;
                        }

                        gc.PrepareEditingControl();
                        view.Columns.Add(gc);
                        // Hidden columns are added as well, with width 0 and disabled.
                        if (!IsVisibleColumn(def.RealBindingName))
                        {
                            gc.Width = 0;
                            gc.IsEnabled = false;
                        }

                        if (def is AbstractNumericDefinition && !WpfUtility.IsDesignMode(this) && (((AbstractNumericDefinition)def).FormatInfo == null))
                        {
                            SetColumnFormatInfo((AbstractNumericDefinition)def);
                        }
                    }
                    CheckConditionOnItems(false, columnCount);
                    mColumnCounter = 0;
                    this.EnsureHorizonalScrollBarVisibility();

                    LayoutUpdated -= ESGrid_LayoutUpdated;

                    EnsureSelectionDefinitionMode();
                    // mIsGeneratingGridView is cleared only when the deferred filter bar step
                    // reaches its callback, so format refreshes stay suppressed until then.
                    EnsureFilterBarHandlerOnGridViewCompletionAsync(()=> mIsGeneratingGridView = false);
                }
                catch (Exception exc)
                {
                    SafeShowUserMessage(exc);
                }
                finally
                {
                    EnsureUIModeOnColumns();
                }
            }), DispatcherPriority.Background, this.CancellationToken);
        }
        /// <summary>
        /// Background step after CompleteGridView: reinstalls the filter bar handler only when it
        /// was already initialized and filters are shown and enabled, then runs callback. Errors
        /// are shown, and EnsureUIModeOnColumns runs in every case.
        /// </summary>
        private void EnsureFilterBarHandlerOnGridViewCompletionAsync(Action callback)
        {
            DispatcherExt.SafeBeginInvoke(this.Dispatcher,new Action(
                delegate()
                {
                    try
                    {
                        if (mFilterBoxHandlerInitialized)
                        {
                            if (FilterOptions != null && FilterOptions.ShowFilters)
                            {
                                if (EnabledFilterBar)
                                {
                                    EnsureFilterBarHandler(true);
                                }
                            }
                        }
                        callback();
                    }
                    catch (Exception e)
                    {
                        SafeShowUserMessage(e);
                    }
                    finally
                    {
                        EnsureUIModeOnColumns();
                    }
                }), DispatcherPriority.Background, this.CancellationToken);
        }

        /// <summary>
        /// Records whether CreateNewRecord may add a row.
        /// </summary>
        protected override void EnableNewRecord(Boolean enable)
        {
            mCanDefineNewRecord = enable;
        }

        /// <summary>
        /// Adds the pending new row through mEditView.AddNew when a binding list exists, adding is
        /// enabled, the pager is absent or on its last page, and FilterOptions exists with no
        /// filter condition. Outside the script designer, design mode blocks it. The action keeps
        /// the selected index, or uses 0 for an empty list, and restores the flag. It runs
        /// synchronously, or at Background priority while page data is changing or when the
        /// synchronous call throws InvalidOperationException.
        /// </summary>
        private void CreateNewRecord()
        {
            IBindingList entityView = this.GetBindingList(null);
            if (!WpfUtility.IsDesignMode(this) || mContainerSettings.IsScriptDesigner)
            {
                if (entityView != null && mCanDefineNewRecord)
                {
                    if (PagerSource == null
                        || (PagerSource != null && PagerSource.PagedData != null && PagerSource.PagedData.Page == PagerSource.PagedData.Pages))
                    {
                        if (FilterOptions != null && GetFilterCondition().Count == 0)
                        {
                            mCanDefineNewRecord = false;
                            Action action = new Action(
                              delegate()
                              {
                                  entityView = this.GetBindingList(null);
                                  if (entityView != null)
                                  {
                                      if (!mCanDefineNewRecord)
                                      {
                                          int selectedIndex = this.SelectedIndex;
                                          if (this.Items.Count == 0)
                                          {
                                              selectedIndex = 0;
                                          }
                                          mEditView.AddNew();
                                          this.SelectedIndex = selectedIndex;
                                          mCanDefineNewRecord = true;
                                          EnsureHorizonalScrollBarVisibility();
                                      }
                                  }
                              });
                            try
                            {
                                if (mIsChangingData)
                                {
                                    DispatcherExt.SafeBeginInvoke(Dispatcher, action, DispatcherPriority.Background, this.CancellationToken);
                                }
                                else
                                {
                                    DispatcherExt.SafeInvoke(Dispatcher, action, this.CancellationToken);
                                }
                            }
                            catch (InvalidOperationException) // Questa situazione si verifica soprattutto nella gestione degli "eventi" del CollectionViewSource
                            {
                                DispatcherExt.SafeBeginInvoke(Dispatcher, action, DispatcherPriority.Background, this.CancellationToken);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cell at the given row and column binding name; the name is turned into the column's
        /// index among columns with nonzero width.
        /// </summary>
        internal Cell this[int row, string column]
        {
            get
            {
                int columnIndex = GetColumnIndex(column);
                return this[row, columnIndex];
            }
        }

        /// <summary>
        /// Cell at the given row and column index; null when the row container is not realized or
        /// holds no row presenter.
        /// </summary>
        internal Cell this[int row, int column]
        {
            get
            {
                DependencyObject container = ItemContainerGenerator.ContainerFromIndex(row) as ListViewItem;
                if (container != null)
                {
                    FrameworkElement item = WpfUtility.FindVisualChild<GridViewRowPresenter>(container);
                    if (item != null)
                    {
                        return WpfUtility.FindVisualChildAtIndex<Cell>(item, column);
                    }
                }
                return null;
            }
        }
        
        /// <summary>
        /// The grid typed as IGridBinding, giving access to its explicitly implemented members such
        /// as AutoGenerateFieldInfoList.
        /// </summary>
        public IGridBinding iThis
        {
            get { return this; }
        }

        /// <summary>
        /// Decides whether to add the pending new row, then calls CreateNewRecord. Traced: an empty
        /// list allows it even when read-only; a non-empty list allows it only when the grid is
        /// editable and no new row is pending; no ItemsSource forbids it. For the slave side of a
        /// 1:N paged binding, an empty master forbids it, and so does a master whose current row is
        /// its last, is not Unchanged, and whose data count differs from its list count.
        /// </summary>
        private void ShowNewRecord()
        {
            bool canAddRecord = !IsReadOnly;
            if (this.Items.Count == 0)
            {
                canAddRecord = true;
            }
            if (Items.Count > 0 && mEditView != null)
            {
                canAddRecord = (!mEditView.IsAddingNew && !IsReadOnly); ;
            }
            if (ItemsSource == null)
            {
                canAddRecord = false;
            }

            // Caso definito solo per liste collegate
            if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N && iThis.PropertyPath.EndsWith(".Slave"))
            {
                IPagedData1N pagedList = ReflectionHelper.EvaluatePropertyPath<IPagedData1N>(DataContext, iThis.PropertyPath.Replace(".Slave", ""), -1, false);
                if (pagedList != null)
                {
                    IBindingList masterList = this.GetBindingList(pagedList.Master.Data);
                    int masterDataCount = pagedList.Master.Data.Count;

                    if (masterList != null && masterList.Count > 0 && pagedList.MasterCurrentPosition >= 0 && pagedList.MasterCurrentPosition < masterList.Count)
                    {
                        AbstractUpdatableEntity entity = masterList.OfType<AbstractUpdatableEntity>().ToList()[pagedList.MasterCurrentPosition];
                        if (masterList.IndexOf(entity) == (masterList.Count - 1))
                        {
                            if (entity.State != EntityState.Unchanged && masterDataCount != masterList.Count)
                                // Ogni volta che il master è anche null genera datarowview su null, ed entity state è entita già modificata
                                canAddRecord = false;
                        }
                    }

                    // When the master list is empty or has one more row than its data collection,
                    // the grid listens to that data's CollectionChanged so ShowNewRecord runs
                    // again once a row is added there; removing before adding keeps one
                    // subscription.
                    if (masterList != null)
                    {
                        // Caso Master vuoto con nuovissima riga accodata, SE il master dataset veniva creato con righe da 0 a n è necessario aggiungere un row handler sulla base dati del master
                        if (masterList.Count == 0 || (pagedList.Master.Data.Count == (masterList.Count - 1)))
                        {
                            try
                            {
                                this.mMasterINotifyCollectionChanged = (INotifyCollectionChanged)pagedList.Master.Data;
                                if(mMasterINotifyCollectionChanged != null)
                                {
                                    mMasterINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler(MasterINotifyCollectionChanged_CollectionChanged);
                                    mMasterINotifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler(MasterINotifyCollectionChanged_CollectionChanged);
                                }
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    if(masterList != null && masterList.Count == 0)
                {
                        canAddRecord = false;
                    }
                }
            }

            if (this.ItemsSource != null & canAddRecord)
            {
                CreateNewRecord();
            }
        }

        /// <summary>
        /// One-shot: on the first Add in the master data it unsubscribes and reevaluates the
        /// pending new row.
        /// </summary>
        private void MasterINotifyCollectionChanged_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Nuova riga inserita in memoria, potrebbero crearsi condizioni di AddNew
            // eliminiamo il subscribe delle notifiche e richiamiamo AddNew
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.mMasterINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler(MasterINotifyCollectionChanged_CollectionChanged);
                this.ShowNewRecord();
            }
        }

        /// <summary>
        /// Cancels the pending new row if one exists; otherwise nothing happens.
        /// </summary>
        private void HideNewRecord()
        {
            if (mEditView != null && mEditView.IsAddingNew)
            {
                mEditView.CancelNew();
            }
        }

        private AbstractDefinition GetColumnExtension(string columnName)
        {
            if (CurrentColumnDefinitions.ContainsKey(columnName))
            {
                return CurrentColumnDefinitions[columnName];
            }
            return null;
        }

        /// <summary>
        /// Focuses a cell in row 0: the FirstFocusableProperty column when one is set and visible,
        /// otherwise the first column with nonzero width. It does nothing when row 0 is not
        /// realized or when the chosen cell is newFocusedElement.
        /// </summary>
        private void FocusFirstCell(DependencyObject newFocusedElement)
        {
            ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
            if (item == null)
            {
                return;
            }
            Cell cell = null;
            if (!String.IsNullOrEmpty(CurrentColumnDefinitions.FirstFocusableProperty))
            {
                cell = WpfUtility.FindVisualChildInList<Cell>(WpfUtility.FindVisualChild<GridViewRowPresenter>(item), a => a.ActualWidth > 0 && a.ColumnDefinition.RealBindingName == CurrentColumnDefinitions.FirstFocusableProperty);
            }
            else
            {
                GridView view = this.View as GridView;
                if (view != null)
                {
                    if (view.Columns.Count > 0)
                    {
                        GridViewColumn column = view.Columns.Where(a => a.ActualWidth > 0).FirstOrDefault();
                        if (column != null)
                        {
                            cell = WpfUtility.FindVisualChildAtIndex<Cell>(item, view.Columns.IndexOf(column));
                        }
                    }
                }
            }
            if (cell != null && cell != newFocusedElement)
            {
                cell.Focus();
            }
        }

        /// <summary>
        /// When focus enters the grid, redirects focus from a decorator inside it to the first
        /// cell, returns early for a nested grid that shares this grid's current cell, and when a
        /// cell got focus selects its row and moves focus on if that cell sits in a row other than
        /// the selected one.
        /// </summary>
        private void ESGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            Cell editableElement = Keyboard.FocusedElement as Cell;
            if (editableElement == null && Mouse.LeftButton != MouseButtonState.Pressed && Mouse.RightButton != MouseButtonState.Pressed && (Keyboard.FocusedElement is IControlBinding))
            {
                // Annidamento griglie
                ESGrid grid = WpfUtility.GetHostParent<ESGrid>((Control)Keyboard.FocusedElement); 
                if (grid != null && grid.CurrentCell == CurrentCell)
                {
                    return;
                }
                if (!(Keyboard.FocusedElement is IControlBinding) && (WpfUtility.GetVisualParent<ESGrid>(Keyboard.FocusedElement as DependencyObject) == this) && this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                {
                    FocusFirstCell(null);
                }
            }
            if ((editableElement == null) && (Keyboard.FocusedElement is Decorator) && (WpfUtility.GetVisualParent<ESGrid>((Decorator)Keyboard.FocusedElement) != null))
            {
                FocusFirstCell(null);
            }
            if (editableElement != null)
            {
                // Selects the cell's row through its container's IsSelected property.
                editableElement.ItemContainer.SetValue(ListBoxItem.IsSelectedProperty, true);
                if (this.SelectedIndex != -1 && editableElement.RowIndex != this.SelectedIndex)
                {
                    editableElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
        #endregion

        #region Details

        /// <summary>
        /// Override definitions replace the columns: view and mColumns are cleared and rebuilt when
        /// the behaviour is wired, the totals view is cleared and regenerated, and the pending new
        /// row and selection column are rechecked.
        /// </summary>
        protected override void OnOverrideColumnDefinitionsChanged()
        {
            base.OnOverrideColumnDefinitionsChanged();
            GridView view = this.View as GridView;
            if (view != null)
            {
                view.Columns.Clear();
            }
            mColumns.Clear();
            // Without a wired behaviour the columns stay empty until EnsureItemsSource's deferred
            // step can build them.
            if (mGridBehaviour != null && mGridBehaviour.CommandReceiver != null)
            {
                this.View = GenerateGridView();
                this.CompleteGridView();
            }
            if (mViewTotal != null && mViewTotal.View != null)
            {
                GridView totalView = mViewTotal.View as GridView;
                if (totalView != null)
                {
                    totalView.Columns.Clear();
                    mViewTotal.View = null;
                    ExecuteEnsureTotalGridView();
                }
            }
            EnsureAddingNewRow();
            EnsureSelectColumnDefinition();
        }

        /// <summary>
        /// Queues EnsureTotalGridView at Background priority, after pending column work, and skips
        /// it when the grid has been disposed by then.
        /// </summary>
        private void ExecuteEnsureTotalGridView()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(
                delegate()
                {
                    if (mDisposed)
                    {
                        return;
                    }
                    EnsureTotalGridView();
                }), DispatcherPriority.Background, this.CancellationToken);
        }

        /// <summary>
        /// An action can run only while the grid is visible with data, outside design mode and not
        /// disposed; row actions also need a selected row. The descriptor's current item is synced
        /// before the behaviour is asked.
        /// </summary>
        protected override bool CanExecuteAction(String action, bool isRowAction)
        {
            if (mDisposed || IsDesignModeActive)
            {
                return false;
            }
            if (this.IsVisible && this.ItemsSource != null)
            {
                if ((isRowAction && this.SelectedItem != null) || !isRowAction)
                {
                    EnsureCurrentItemOnControlDescriptor();
                    return mGridBehaviour.CanExecuteAction(action);
                }
            }
            return false;
        }

        /// <summary>
        /// Runs a row action on the underlying object of the selected row after syncing the
        /// descriptor; without a selected row nothing runs.
        /// </summary>
        protected override void ExecuteAction(String action, Action callback = null)
        {
            if (mDisposed || IsDesignModeActive)
            {
                return;
            }
            if (this.IsVisible && this.ItemsSource != null && this.SelectedItem != null)
            {
                EnsureCurrentItemOnControlDescriptor();
                mGridBehaviour.ExecuteAction(action, WpfUtility.GetItemObject(this.SelectedItem), callback);
            }
        }

        protected override void ExecuteGridAction(String action)
        {
            if (this.IsVisible && this.ItemsSource != null)
            {
                mGridBehaviour.ExecuteGridAction(action);
            }
        }

        /// <summary>
        /// Applies a pending selection change first so the action targets the current selection,
        /// then, after PostExecuteAction, checks again and runs the action at Background priority.
        /// </summary>
        internal void EnsureAction(string action, Action callback = null)
        {
            if (this.SelectedItem == null || IsDesignModeActive)
                return;
            ExecutePendingSelectionChanged();
            PostExecuteAction(() =>
            {
                DispatcherExt.SafeBeginInvoke(Dispatcher,new Action(delegate()
                {
                    if (this.CanExecuteAction(action, true))
                    {
                        this.ExecuteAction(action, callback);
                    }
                }), DispatcherPriority.Background, this.CancellationToken);
            }
            );
        }

        /// <summary>
        /// Registers the grid behaviour as the command receiver of this grid.
        /// </summary>
        protected override void InitBehaviour()
        {
            WpfUtility.InitCommandReceiver((ListViewBase)this, (IUIControlBehaviour)mGridBehaviour);
        }

        /// <summary>
        /// After the template is applied, reads column definitions and the context menu from XAML.
        /// Outside the designer it hands the container settings to the busy indicator and pager,
        /// adds the new row, syncs the current item and descriptor, hooks the first scroll to focus
        /// an editable cell and creates the focus timer; in the designer it renders sample data
        /// instead.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ReadColumnDefinitionFromXAML();
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mContainerSettings != null)
                {
                    SetCancellationTokenOnBusyIndicator(mContainerSettings.CancellationToken);
                }
                if (mListViewPager != null)
                {
                    mListViewPager.ContainerSettings = mContainerSettings;
                }
                EnsureSelectColumnDefinition();
                EnsureAddingNewRow();
                BehaviourCurrentChanged(this.SelectedItem, iThis.PropertyPath);
                EnsureCurrentItemOnControlDescriptor();
                if (mMainScrollViewer != null)
                {
                    mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChangedFirst;
                }
                ReadContextMenuFromXAML();
                InitFocusTimer();
            }
            else
            {
                if (CurrentColumnDefinitions != null)
                {
                    GenerateViewForDesigner();
                }
            }
        }

        /// <summary>
        /// When filters are shown with active conditions, the pending new row is cancelled.
        /// </summary>
        protected override void OnFilterBarVisibilityChanged()
        {
            base.OnFilterBarVisibilityChanged();
            if (FilterOptions != null && FilterOptions.ShowFilters && GetFilterCondition().Count != 0)
            {
                HideNewRecord();
            }
        }

        protected override ListBehaviourBase GetBehaviour()
        {
            return mGridBehaviour;
        }

        /// <summary>
        /// Records the selected row's position in scroll viewer coordinates for
        /// mMainScrollViewer_ScrollChangedCurrentColumn; when that row is not realized the previous
        /// value is left in place.
        /// </summary>
        private void SaveCurrentItemCoordinate()
        {
            if (mMainScrollViewer == null)
            {
                return;
            }
            UIElement container = this.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex) as UIElement;
            if (container != null)
            {
                mPositionBeforeScrollPage = container.TranslatePoint(new Point(), mMainScrollViewer);
            }
        }

        /// <summary>
        /// One-shot after PageUp or PageDown: hit-tests the scroll viewer at the saved height,
        /// finds the row now there and focuses its cell in the remembered column, then clears the
        /// column name.
        /// </summary>
        private void mMainScrollViewer_ScrollChangedCurrentColumn(object sender, ScrollChangedEventArgs e)
        {
            mMainScrollViewer.ScrollChanged -= mMainScrollViewer_ScrollChangedCurrentColumn;
            DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() =>
            {
                DependencyObject hitElement = mMainScrollViewer.InputHitTest(new Point(30, mPositionBeforeScrollPage.Value.Y)) as DependencyObject;
                if (hitElement != null)
                {
                    ListViewItem row = WpfUtility.GetVisualParent<ListViewItem>(hitElement);
                    if (row != null)
                    {
                        Cell cell = GetCellByCurrentColumn(row);
                        if (cell != null)
                        {
                            cell.Focus();
                        }
                    }
                }
                mScrollViewerColumnToFocus = null;
            }), DispatcherPriority.Background, this.CancellationToken);
        }

        /// <summary>
        /// One-shot after the first scroll or Ctrl+Home: uses the vertical offset, rounded by
        /// Convert.ToInt32 to the nearest integer with halves going to the even value, as the row
        /// index and focuses that row's first editable cell. Example: an offset of 2.5 gives row 2,
        /// and 3.5 gives row 4.
        /// </summary>
        private void mMainScrollViewer_ScrollChangedFirst(object sender, ScrollChangedEventArgs e)
        {
            mMainScrollViewer.ScrollChanged -= mMainScrollViewer_ScrollChangedFirst;
            ScrollViewerFocusCell(Convert.ToInt32(e.VerticalOffset), GetFirstEditableCell);
        }

        /// <summary>
        /// One-shot after Ctrl+End: focuses the first editable cell of the last row.
        /// </summary>
        private void mMainScrollViewer_ScrollChangedLast(object sender, ScrollChangedEventArgs e)
        {
            mMainScrollViewer.ScrollChanged -= mMainScrollViewer_ScrollChangedLast;
            ScrollViewerFocusCell(this.Items.Count - 1, GetFirstEditableCell);
        }

        /// <summary>
        /// Focuses the cell that cellSelector picks in the row at offset; a row that is not
        /// realized is skipped.
        /// </summary>
        private void ScrollViewerFocusCell(int offset, Func<ListViewItem, Cell> cellSelector)
        {
            ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(offset) as ListViewItem;
            if (item != null)
            {
                Cell cell = cellSelector(item);
                if (cell != null)
                {
                    cell.Focus();
                }
            }
        }

        /// <summary>
        /// First editable, visible cell in item: the FirstFocusableProperty column when it
        /// qualifies, otherwise the first column that is not read-only and has nonzero width. Null
        /// without definitions, a row presenter or a qualifying column.
        /// </summary>
        internal Cell GetFirstEditableCell(ListViewItem item)
        {
            if (item == null || CurrentColumnDefinitions == null)
            {
                return null;
            }
            Cell cell = null;
            GridViewRowPresenter presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
            if (presenter == null || presenter.Columns == null)
            {
                return null;
            }
            GridColumn firstColumn = null;
            IEnumerable<GridColumn> columns = presenter.Columns.OfType<GridColumn>();
            if (!string.IsNullOrEmpty(CurrentColumnDefinitions.FirstFocusableProperty))
            {
                firstColumn = columns.FirstOrDefault(a => !a.Definition.IsReadOnly && a.ActualWidth > 0 && a.Definition.RealBindingName == CurrentColumnDefinitions.FirstFocusableProperty);
            }
            if (firstColumn == null)
            {
                firstColumn = columns.FirstOrDefault(a => !a.Definition.IsReadOnly && a.ActualWidth > 0);
            }
            if (firstColumn != null)
            {
                AbstractDefinition firstColDef = firstColumn.Definition;
                if (firstColDef != null)
                {
                    cell = WpfUtility.FindVisualChildInList<Cell>(presenter, a => a.ColumnDefinition != null && a.ColumnDefinition.RealBindingName == firstColDef.RealBindingName);
                }
            }
            return cell;
        }

        /// <summary>
        /// Scrolls horizontally so the cell is not hidden under the detail button area, then
        /// focuses it. Example: horizontal offset 200, margin 20 and a cell left edge at -50 give a
        /// new offset of 200 - 50 - 1 - 20 = 129; negative results are clamped to 0.
        /// </summary>
        internal void ShowCell(Cell nextElement)
        {
            if (mMainScrollViewer != null && nextElement != null)
            {
                Rect cellBounds = nextElement.TransformToAncestor(mMainScrollViewer).TransformBounds(new Rect(new Point(0, 0), nextElement.RenderSize));
                double leftMargin = string.IsNullOrEmpty(DetailItemName) ? 0 : DetailButtonWidth;
                // The visible area starts after the left margin, so a cell under the detail button
                // counts as hidden.
                Rect visibleBounds = Rect.Intersect(new Rect(new Point(leftMargin, 0), mMainScrollViewer.RenderSize), cellBounds);
                if (visibleBounds == Rect.Empty || visibleBounds.Left <= leftMargin)
                {
                    if (cellBounds.Left < leftMargin)
                    {
                        double offset = mMainScrollViewer.HorizontalOffset + cellBounds.Left - 1 - leftMargin;
                        mMainScrollViewer.ScrollToHorizontalOffset(Math.Max(0, offset));
                    }
                }
                nextElement.Focus();
            }
        }

        internal void DemandLineDown()
        {
            if (mMainScrollViewer != null)
            {
                mMainScrollViewer.LineDown();
            }
        }

        /// <summary>
        /// Cell of item in the column named by mScrollViewerColumnToFocus, or null when that column
        /// or its cell is not found.
        /// </summary>
        internal Cell GetCellByCurrentColumn(ListViewItem item)
        {
            Cell cell = null;
            GridViewRowPresenter presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
            if (presenter != null)
            {
                IEnumerable<GridColumn> columns = presenter.Columns.OfType<GridColumn>();
                GridColumn currentColumn = columns.FirstOrDefault(a => a.Definition.RealBindingName == mScrollViewerColumnToFocus);
                if (currentColumn != null)
                {
                    cell = WpfUtility.FindVisualChildInList<Cell>(presenter, a => a.ColumnDefinition.RealBindingName == currentColumn.Definition.RealBindingName);
                }
            }
            return cell;
        }

        /// <summary>
        /// Designer only: fills the grid with generated sample rows, rebuilds the columns, and
        /// shows the pager only when no PropertyPath is set.
        /// </summary>
        protected override void GenerateViewForDesigner()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                return;
            }
            DataTable designData = WpfUtility.GenerateDataForDesign(CurrentColumnDefinitions);
            this.ItemsSource = designData.DefaultView;
            mColumns.Clear();
            View = GenerateGridView();
            if (string.IsNullOrEmpty(iThis.PropertyPath))
            {
                PagerVisibility = Visibility.Visible;
            }
            else
            {
                PagerVisibility = Visibility.Collapsed;
            }
        }

        protected override object GetCurrentItemOnControlDescriptor()
        {
            GridControlDescriptor descriptor = GetControlDescriptor();
            if (descriptor != null)
            {
                return descriptor.CurrentItem;
            }
            return null;
        }

        /// <summary>
        /// Notifies descriptor code that the current item changed. When a CurrentPositionChanged
        /// delegate or script exists, both run inside IUIManager.CallControlDescriptorDelegate with
        /// the underlying item and a DataSlave of AutoProperty, or PropertyPath without "Entity.";
        /// the IUIManager is read from DataContext on the UI thread.
        /// </summary>
        protected override void NotifyControlDescriptorCurrentPositionChanged(object currentItem)
        {
            GridControlDescriptor descriptor = GetControlDescriptor();
            if (descriptor != null)
            {
                ITrustedSetterDescriptor trustedDescriptor = descriptor;
                string vbCurrentPositionChanged = (string)trustedDescriptor.Get("Script@CurrentPositionChanged");
                if (descriptor.CurrentPositionChanged != null || !string.IsNullOrEmpty(vbCurrentPositionChanged))
                {
                    IUIManager uiManager = DispatcherExt.SafeInvoke<IUIManager>(this.Dispatcher, () => this.DataContext as IUIManager);
                    CurrentPositionArg arg;
                    if (!string.IsNullOrEmpty(iThis.AutoProperty))
                    {
                        arg = new CurrentPositionArg { DataSlave = iThis.AutoProperty, CurrentItem = WpfUtility.GetItemObject(currentItem) };
                    }
                    else
                    {
                        arg = new CurrentPositionArg { DataSlave = iThis.PropertyPath.Replace("Entity.", ""), CurrentItem = WpfUtility.GetItemObject(currentItem) };
                    }
                    uiManager.CallControlDescriptorDelegate(() =>
                    {
                        descriptor?.CurrentPositionChanged?.Invoke(arg);
                        if (!string.IsNullOrEmpty(vbCurrentPositionChanged))
                        {
                            uiManager.CallScriptCurrentPositionChanged(vbCurrentPositionChanged, arg);
                        }
                    }, this.CancellationToken);
                }
            }
        }

        protected override bool HasBehaviour()
        {
            return mGridBehaviour != null;
        }

        /// <summary>
        /// Forwards the current item to the behaviour only outside the designer, after data binding
        /// is initialized, with a wired behaviour, a non-empty path and a non-null item.
        /// </summary>
        protected override void BehaviourCurrentChanged(object currentItem, string propertyPath)
        {
            if (!WpfUtility.IsDesignMode(this) &&
                IsDataBindingInitialized &&
                mGridBehaviour != null &&
                mGridBehaviour.CommandReceiver != null &&
                !string.IsNullOrEmpty(propertyPath) &&
                currentItem != null)
            {
                mGridBehaviour.CurrentChanged(currentItem, propertyPath);
            }
        }

        /// <summary>
        /// Ctrl+Alt+Enter on a cell shows a box with the bound property path, descriptor names,
        /// data field and row type, and copies the path to the clipboard. Otherwise, unless a page
        /// is loading or the key comes from this grid's detail area, it handles page keys,
        /// Ctrl+Home and Ctrl+End, Up and Down row moves, and pager moves at the first or last row.
        /// A disabled grid marks every key handled after the base call.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt &&
                e.Key == Key.Return &&
                CurrentCell != null)
            {
                e.Handled = true;
                // Example: PropertyPath "Entity.Orders" and column "Qty" give "Entity.Orders.Qty";
                // a path "AutoDT[Orders].Table.Qty" becomes "Orders.Qty".
                string propertyName = string.Format("{0}.{1}", iThis.PropertyPath ?? iThis.AutoProperty, CurrentCellBindingName);
                if (propertyName.StartsWith("AutoDT["))
                {
                    propertyName = propertyName.Replace("AutoDT[", "").Replace("].Table.", ".");
                }
                SafeClipboard.SetText(propertyName);
                string controlDescriptorName = "";
                if (!string.IsNullOrEmpty(CurrentCell.ColumnDefinition.ControlDescriptorName))
                {
                    controlDescriptorName = CurrentCell.ColumnDefinition.ControlDescriptorName;
                }
                string dbField = string.Empty;
                // The data field name comes from a FieldPropertyDescriptor found through the row's
                // ICustomTypeDescriptor, searched case-insensitively by the column's Property.
                ICustomTypeDescriptor typeDescriptor = CurrentCell.DataContext as ICustomTypeDescriptor;
                if (typeDescriptor != null)
                {
                    PropertyDescriptor propertyDescriptor = typeDescriptor.GetProperties().Find(CurrentCell.ColumnDefinition.Property, true);
                    if (propertyDescriptor != null)
                    {
                        FieldPropertyDescriptor fieldDescriptor = propertyDescriptor as FieldPropertyDescriptor;
                        if (fieldDescriptor != null)
                        {
                            dbField = fieldDescriptor.AutoProperty;
                        }
                    }
                }
                string gridDescriptorPath = string.Empty;
                // Path of the binding that supplies ControlDescriptor, if there is one.
                BindingExpression descriptorBinding = BindingOperations.GetBindingExpression(this, ListViewBase.ControlDescriptorProperty);
                if (descriptorBinding != null)
                {
                    gridDescriptorPath = descriptorBinding.ParentBinding.Path.Path;
                }
                string message = "Proprietà: " + propertyName + Environment.NewLine +
                    "ControlDescriptor: " + controlDescriptorName + Environment.NewLine +
                    "GridControlDescriptor: " + gridDescriptorPath + Environment.NewLine +
                    "Campo DB: " + dbField + Environment.NewLine;
                // Code columns add their view name, taken from the column's descriptor when
                // present; combo and graphic combo columns add their enum name.
                if (CurrentCell.ColumnDefinition is CodeDefinition)
                {
                    string viewName = null;
                    if (CurrentCell.ColumnDefinition.ControlDescriptor != null)
                    {
                        viewName = ((CodeControlDescriptor)CurrentCell.ColumnDefinition.ControlDescriptor).ViewName;
                    }
                    else
                    {
                        viewName = ((CodeDefinition)CurrentCell.ColumnDefinition).ViewName;
                    }
                    message = message + "ViewName: " + viewName + Environment.NewLine;
                }
                else
                {
                    ComboDefinition comboDefinition = CurrentCell.ColumnDefinition as ComboDefinition;
                    if (comboDefinition != null)
                    {
                        message = message + "nEnumName: " + comboDefinition.EnumName + Environment.NewLine;
                    }
                    else
                    {
                        GraphicComboDefinition graphicComboDefinition = CurrentCell.ColumnDefinition as GraphicComboDefinition;
                        if (graphicComboDefinition != null)
                        {
                            message = message + "nEnumName: " + graphicComboDefinition.EnumName + Environment.NewLine;
                        }
                    }
                }
                if (this.Items.Count > 0)
                {
                    message = message + "Tipo riga: " + this.Items[0].GetType().FullName + ", " + this.Items[0].GetType().Assembly.GetName().Name;
                }
                message = message + Environment.NewLine + Environment.NewLine + "Il nome della proprietà è stato copiato nella clipboard";
                System.Windows.MessageBox.Show(message, "Proprietà");
                return;
            }
            if (!IsLoadingPage && !IsMyInputForMyDetailArea(e.OriginalSource as DependencyObject))
            {
                if (e.Key == Key.Next)
                {
                    // PageDown goes to the next pager page when it can; otherwise the viewer pages
                    // down and, after the scroll, the cell at the same screen height in the
                    // current column gets focus. PageUp below mirrors this.
                    if (PagerSource != null && NavigationCommands.NextPage.CanExecute(null, mListViewPager))
                    {
                        NavigationCommands.NextPage.Execute(null, mListViewPager);
                        e.Handled = true;
                        return;
                    }
                    SaveCurrentItemCoordinate();
                    mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChangedCurrentColumn;
                    mScrollViewerColumnToFocus = CurrentColumnName();
                    mMainScrollViewer.PageDown();
                }
                if (e.Key == Key.Prior)
                {
                    if (PagerSource != null && NavigationCommands.PreviousPage.CanExecute(null, mListViewPager))
                    {
                        NavigationCommands.PreviousPage.Execute(null, mListViewPager);
                        e.Handled = true;
                        return;
                    }
                    SaveCurrentItemCoordinate();
                    mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChangedCurrentColumn;
                    mScrollViewerColumnToFocus = CurrentColumnName();
                    mMainScrollViewer.PageUp();
                }
                // Ctrl+Home and Ctrl+End scroll to the ends and, once the scroll is reported,
                // focus the first editable cell of the first or last row.
                if (e.Key == Key.Home && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChangedFirst;
                    mMainScrollViewer.ScrollToHome();
                    e.Handled = true;
                    return;
                }
                if (e.Key == Key.End && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    mMainScrollViewer.ScrollChanged += mMainScrollViewer_ScrollChangedLast;
                    mMainScrollViewer.ScrollToEnd();
                    e.Handled = true;
                    return;
                }
                // Up and Down are taken over only when the current cell may lose focus and is not
                // editing; the row above or below gets focus in the same column through
                // FocusNextItemVisible, and focus is set again on the dispatcher if needed. Up on
                // the first row and Down on the last are marked handled without moving.
                if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    if (CurrentCell != null && CurrentCell.CanLooseFocus && !CurrentCell.IsEditActive)
                    {
                        Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Grid, "Cell MoveDown");
                        ListViewItem currentRow = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as ListViewItem;
                        NextColumnIndex = GetColumnIndex();
                        e.Handled = true;
                        if (e.Key == Key.Up && CurrentCell.RowIndex > 0)
                        {
                            FocusNextItemVisible(-1, currentRow, nextItem =>
                            {
                                if (nextItem != null)
                                {
                                    DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() =>
                                    {
                                        Cell nextCell = GetCellByCurrentColumn(nextItem);
                                        if (nextCell != null && !nextCell.IsKeyboardFocused)
                                        {
                                            nextCell.Focus();
                                        }
                                    }), DispatcherPriority.Normal, this.CancellationToken);
                                }
                            });
                        }
                        if (e.Key == Key.Down && CurrentCell.RowIndex < this.Items.Count - 1)
                        {
                            FocusNextItemVisible(1, currentRow, nextItem =>
                            {
                                if (nextItem != null)
                                {
                                    DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() =>
                                    {
                                        Cell nextCell = GetCellByCurrentColumn(nextItem);
                                        if (nextCell != null && !nextCell.IsKeyboardFocused)
                                        {
                                            nextCell.Focus();
                                        }
                                    }), DispatcherPriority.Normal, this.CancellationToken);
                                }
                            });
                        }
                    }
                }
                // With a visible pager and no Shift, PageUp on row 0 goes to the previous page and
                // selects its last row once containers exist; PageDown on the last row goes to the
                // next page, selects row 0 and scrolls it into view.
                if (PagerVisibility == Visibility.Visible && (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                {
                    switch (e.Key)
                    {
                        case Key.Prior:
                            if (this.SelectedIndex == 0 && e.Key == Key.Prior && NavigationCommands.PreviousPage.CanExecute(null, mListViewPager))
                            {
                                // The handler removes itself as soon as containers for the new
                                // page exist.
                                EventHandler placeAtLast = null;
                                placeAtLast = (obj, ev) =>
                                {
                                    if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                                    {
                                        this.ItemContainerGenerator.StatusChanged -= placeAtLast;
                                        SetFocusOnCellByColumn();
                                        DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(() =>
                                        {
                                            this.SelectedIndex = this.Items.Count - 1;
                                            this.ScrollIntoView(this.Items[this.Items.Count - 1]);
                                        }), this.CancellationToken);
                                    }
                                };
                                this.ItemContainerGenerator.StatusChanged += placeAtLast;
                                NavigationCommands.PreviousPage.Execute(null, mListViewPager);
                                e.Handled = true;
                            }
                            break;
                        case Key.Next:
                            if (this.SelectedIndex == this.Items.Count - 1 && e.Key == Key.Next && NavigationCommands.NextPage.CanExecute(null, mListViewPager))
                            {
                                NavigationCommands.NextPage.Execute(null, mListViewPager);
                                this.SelectedIndex = 0;
                                // UpdateLayout realizes the first row so its cell can take focus;
                                // scrolling it into view runs at Loaded priority.
                                this.UpdateLayout();
                                SetFocusOnCellByColumn();
                                Action scrollToFirst = () => this.ScrollIntoView(this.Items[0]);
                                DispatcherExt.SafeInvoke(Dispatcher, scrollToFirst, DispatcherPriority.Loaded, this.CancellationToken);
                                e.Handled = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            base.OnPreviewKeyDown(e);
            if (!this.IsEnabled)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Creates the 100 ms focus timer once; later calls keep the existing one.
        /// </summary>
        private void InitFocusTimer()
        {
            if (mFocusTimer == null)
            {
                mFocusTimer = new System.Timers.Timer();
                mFocusTimer.Interval = 100;
                mFocusTimer.Elapsed += FocusTimer_Elapsed;
            }
        }

        /// <summary>
        /// Runs mFocusAction on the UI thread once per start, unless the grid is disposed.
        /// </summary>
        private void FocusTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            mFocusTimer.Stop();
            if (!mDisposed && mFocusAction != null)
            {
                DispatcherExt.SafeInvoke(Dispatcher, mFocusAction, this.CancellationToken);
            }
        }

        /// <summary>
        /// Moves focus delta rows from currentItem (-1 up, 1 down) and calls callback with the
        /// target row. A realized target outside the viewport, or an upward move into the filter
        /// bar, scrolls one line and runs callback on the next ScrollChanged; a target inside moves
        /// focus directionally and runs callback via the focus timer 100 ms later. An unrealized
        /// target scrolls a line and retries after the scroll. It returns at once during
        /// generation, while a retry is pending, or when currentItem is not the selected row.
        /// </summary>
        internal void FocusNextItemVisible(int delta, ListViewItem currentItem, Action<ListViewItem> callback)
        {
            mScrollViewerColumnToFocus = CurrentColumnName();
            mFocusTimer.Stop();
            if (this.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated || currentItem == null || mScrollingForFocus)
            {
                return;
            }
            int currentIndex = this.ItemContainerGenerator.IndexFromContainer(currentItem);
            int nextIndex = Math.Max(0, currentIndex + delta);
            if (this.SelectedIndex != currentIndex || nextIndex < 0 || nextIndex >= this.Items.Count || CurrentCell == null || mMainScrollViewer == null)
            {
                return;
            }
            ListViewItem nextItem = this.ItemContainerGenerator.ContainerFromIndex(nextIndex) as ListViewItem;
            if (nextItem != null)
            {
                bool nextIsFilterBar = false;
                if (delta < 0 && FilterOptions != null && FilterOptions.ShowFilters)
                {
                    // PredictFocus upward shows whether the next focus target sits inside the
                    // filter bar.
                    if (WpfUtility.GetVisualParent<FilterBox>(CurrentCell.PredictFocus(delta < 0 ? FocusNavigationDirection.Up : FocusNavigationDirection.Down)) != null)
                    {
                        nextIsFilterBar = true;
                    }
                }
                // The probed rectangle starts 5 units above the next row when moving up, or 5
                // units below its bottom edge when moving down, in scroll viewer coordinates.
                // Example moving down: a row 20 high with its top at 390 in a viewer 400 high
                // gives Y = 415, and 400 - 415 < 0 triggers a scroll unless that row is the last
                // one.
                Rect nextBounds = nextItem.TransformToAncestor(mMainScrollViewer).TransformBounds(new Rect(0, delta < 0 ? -5 : nextItem.ActualHeight + 5, nextItem.ActualWidth, nextItem.ActualHeight));
                if (nextIsFilterBar ||
                    (delta < 0 && nextBounds.Y < 0 ||
                     delta > 0 && mMainScrollViewer.ActualHeight - nextBounds.Y < 0 && this.ItemContainerGenerator.IndexFromContainer(nextItem) != this.Items.Count - 1))
                {
                    ScrollChangedEventHandler scrollToNext = null;
                    scrollToNext = (o, oe) =>
                    {
                        if (mMainScrollViewer != null)
                        {
                            mMainScrollViewer.ScrollChanged -= scrollToNext;
                        }
                        if (callback != null)
                        {
                            callback(nextItem);
                        }
                    };
                    mMainScrollViewer.ScrollChanged += scrollToNext;
                    if (delta < 0)
                    {
                        mMainScrollViewer.LineUp();
                    }
                    else
                    {
                        mMainScrollViewer.LineDown();
                    }
                    return;
                }
                CurrentCell.MoveFocus(new TraversalRequest(delta < 0 ? FocusNavigationDirection.Up : FocusNavigationDirection.Down));
                mFocusAction = () => callback(nextItem);
                mFocusTimer.Start();
                return;
            }
            if (nextIndex >= 0 && nextIndex < this.Items.Count)
            {
                mScrollingForFocus = true;
                ScrollChangedEventHandler scrollToNext = null;
                scrollToNext = (o, oe) =>
                {
                    if (mMainScrollViewer != null)
                    {
                        mMainScrollViewer.ScrollChanged -= scrollToNext;
                    }
                    mScrollingForFocus = false;
                    FocusNextItemVisible(delta, currentItem, callback);
                };
                mMainScrollViewer.ScrollChanged += scrollToNext;
                if (delta < 0)
                {
                    mMainScrollViewer.LineUp();
                }
                else
                {
                    mMainScrollViewer.LineDown();
                }
            }
        }

        /// <summary>
        /// Handles key releases coming from the current cell's edit adorner. A disabled or
        /// read-only grid lets shortcuts through and swallows other keys. Alt+Delete deletes the
        /// selected row or shows a refusal on the cell, and Alt+Insert inserts a row above the
        /// selection; with Alt held, WPF reports the actual key in SystemKey, which is why
        /// SystemKey is tested.
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            if (e.Handled || !IsMyCell(e.OriginalSource) || IsDesignModeActive)
            {
                return;
            }
            if (!this.IsEnabled || IsReadOnly)
            {
                if (IsShortcut(e.Key, Keyboard.Modifiers))
                {
                    return;
                }
                e.Handled = true;
                return;
            }
            if (e.SystemKey == Key.Delete && Keyboard.Modifiers == ModifierKeys.Alt && CanAcceptInputKey)
            {
                if (CanDeleteRow())
                {
                    DoDeleteRow();
                }
                else
                {
                    CurrentCell.ErrorMessage = new TextItem("Rimozione riga non consentita", -1).Text;
                    e.Handled = true;
                    return;
                }
            }
            if (e.SystemKey == Key.Insert && Keyboard.Modifiers == ModifierKeys.Alt && CanAcceptInputKey)
            {
                if (CanInsertRow())
                {
                    DoInsertAbove();
                    return;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// For key-up events only Alt+Delete and Alt+Insert are claimed, and only while
        /// CanAcceptInputKey is set; other events follow the base rule.
        /// </summary>
        protected override bool CanHandleKeyboardInput(KeyEventArgs e, RoutedEvent keyboardEvent)
        {
            if (keyboardEvent == Keyboard.PreviewKeyUpEvent)
            {
                if ((e.SystemKey == Key.Delete && Keyboard.Modifiers == ModifierKeys.Alt && CanAcceptInputKey) ||
                    (e.SystemKey == Key.Insert && Keyboard.Modifiers == ModifierKeys.Alt && CanAcceptInputKey))
                {
                    return true;
                }
                return false;
            }
            return base.CanHandleKeyboardInput(e, keyboardEvent);
        }

        /// <summary>
        /// True when source lies inside the edit adorner that belongs to the current cell.
        /// </summary>
        private bool IsMyCell(object source)
        {
            CellEditAdorner adorner = WpfUtility.GetVisualParent<CellEditAdorner>(source as DependencyObject);
            if (adorner != null && adorner.mCell == CurrentCell)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Variables

        public Dictionary<String, short> ViewNamesUserKeys
        {
            get { return mViewNamesUserKeys; }
        }

        #endregion

        #region Grid View implementation

        #region IGridBinding Members

        /// <summary>
        /// Set by OnModeChanged; AutoGenerateFieldInfoList reads it when page data arrives and
        /// clears it afterwards.
        /// </summary>
        Boolean IGridBinding.AutoGenerateFieldInfoList { get; set; }

        /// <summary>
        /// DefaultAutoGenerateColumn sets IGridBinding.AutoGenerateFieldInfoList, so the grid
        /// generates its column info from the row type of its data.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode",
                                                                    typeof(ESGridMode),
                                                                    typeof(ESGrid),
                                                                    new PropertyMetadata(ESGridMode.Default, OnModeChanged));

        public ESGridMode Mode
        {
            get { return (ESGridMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Only ESGridMode.DefaultAutoGenerateColumn sets the flag; any other mode clears it.
        /// </summary>
        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IGridBinding)d).AutoGenerateFieldInfoList = (ESGridMode)e.NewValue == ESGridMode.DefaultAutoGenerateColumn;
        }

        /// <summary>
        /// Panel of buttons (OK, Annulla, ...) the template shows beside the grid.
        /// </summary>
        public static readonly DependencyProperty ButtonsPanelProperty = DependencyProperty.Register("ButtonsPanel",
                                                                    typeof(UIElement),
                                                                    typeof(ESGrid),
                                                                    new PropertyMetadata(null));

        public UIElement ButtonsPanel
        {
            get { return (UIElement)GetValue(ButtonsPanelProperty); }
            set { SetValue(ButtonsPanelProperty, value); }
        }

        #endregion

        #region IGridBinding Members

        /// <summary>
        /// Error messages received before the row containers existed;
        /// ItemContainerGenerator_StatusChanged applies and clears them once generation completes.
        /// </summary>
        private MessageList PendingMessages
        {
            get;
            set;
        }


        /// <summary>
        /// Marks rows named by messages as in error and puts the message text in the row tooltip. A
        /// message applies when it has no LinkedSource, its property, prefixed with "Entity." if
        /// needed, starts with the grid's PropertyPath, and its last dot segment parses as an index
        /// in range. Example: PropertyPath "Entity.Orders" and property "Orders.2" mark the row at
        /// view index 2. Before containers exist the messages are queued instead, replacing any
        /// earlier queue; with no rows nothing happens.
        /// </summary>
        public void SetErrorOnControl(IEnumerable<MessageItem> errorList)
        {
            if (Items.Count == 0)
            {
                return;
            }

            if (this.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                PendingMessages = new MessageList();
                if(errorList!=null)
                PendingMessages.Add(errorList);
                return;
            }

            int index = 0;
            CollectionView view = CollectionViewSource.GetDefaultView(ItemsSource) as CollectionView;
            ListViewItem listItem = null;
            if (errorList == null)
                return;
            foreach (MessageItem item in errorList)
            {
                if (String.IsNullOrEmpty(item.LinkedSource))
                {
                    string property = item.Property;
                    if (!property.StartsWith("Entity."))
                    {
                        property = "Entity." + property;
                    }
                    if (property.StartsWith(iThis.PropertyPath) && int.TryParse(Regex.Split(item.Property, @"\.").Last(), out index))
                    {
                        if (index >= 0 && index < view.Count)
                        {
                            object currentItem = view.GetItemAt(index);
                            listItem = this.ItemContainerGenerator.ContainerFromItem(currentItem) as ListViewItem;
                            if (listItem != null)
                            {
                                SetError(listItem);
                                listItem.ToolTip = ((TextItem)item).Text;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row errors are shown only on an editable grid; SetError and ResetError treat the
        /// container as a Core.ListItem.
        /// </summary>
        internal void SetError(ListViewItem item)
        {
            if (IsReadOnly == false)
            {
                (item as Core.ListItem).HasError = true;
            }
        }

        internal void ResetError(ListViewItem item)
        {
            if (IsReadOnly == false)
            {
                (item as Core.ListItem).HasError = false;
            }
        }

        public string CurrentCellBindingName
        {
            get
            {
                if (CurrentCell != null)
                {
                    return CurrentCell.ColumnDefinition.RealBindingName;
                }
                return null;
            }
        }

        IBindingCell IGridBinding.GetCurrentCell()
        {
            return this.CurrentCell;
        }

        /// <summary>
        /// Replaces the definition set synchronously on the UI thread. The same instance is
        /// ignored; otherwise the old set is detached, view and mColumns cleared, the new set
        /// assigned and the view rebuilt when the behaviour is wired, followed by the totals and
        /// the selection column.
        /// </summary>
        protected override void OnSetColumnDefinitions(ColumnDefinitions definitions)
        {
            DispatcherExt.SafeInvoke(this.Dispatcher, new Action(() =>
            {
                if (this.ColumnDefinitions != definitions)
                {
                    this.ColumnDefinitions = null;

                    GridView view = this.View as GridView;
                    if (view != null)
                    {
                        view.Columns.Clear();
                    }
                    mColumns.Clear();
                    this.ColumnDefinitions = definitions;
                    if (mGridBehaviour != null && mGridBehaviour.CommandReceiver != null)
                    {
                        this.View = GenerateGridView();
                        CompleteGridView();
                    }
                    ExecuteEnsureTotalGridView();
                    EnsureSelectColumnDefinition();
                }
            }), this.CancellationToken);
        }

        private GridControlDescriptor GetControlDescriptor()
        {
            return ControlDescriptor as GridControlDescriptor;
        }

        internal void ShowCardOrActiveCard(string itemName, object actualValue, CodeDefinition definition)
        {
            mGridBehaviour.ShowCardOrActiveCard(itemName, actualValue, definition.ControlDescriptor as CodeControlDescriptor, definition.RealBindingName);
        }

        #endregion

        #endregion

        #region Mouse

        /// <summary>
        /// Set by IgnoreNextMouseUp and consumed by the CanEdit getter.
        /// </summary>
        private bool mSkipOneMouseUp = false;

        internal void IgnoreNextMouseUp()
        {
            mSkipOneMouseUp = true;
        }

        /// <summary>
        /// Reading the property consumes the flag: after IgnoreNextMouseUp the first read returns
        /// false and every later read returns true.
        /// </summary>
        internal bool CanEdit
        {
            get
            {
                bool can = !mSkipOneMouseUp;
                mSkipOneMouseUp = false;
                return can;
            }
        }

        private static object OnSelectionModePropertyCorce(DependencyObject d, object value)
        {
            if ((SelectionMode)value == SelectionMode.Multiple)
            {
                return  SelectionMode.Extended; // Questa modifica Permette CTRL + click
            }
            return (SelectionMode)value;
        }
        #endregion

        #region Misc

        // imposta la posizione corrente alla riga desiderata
        internal void PlaceOnWhenAvailable(int position, string columnName)
        {
            // Scrolls the row at position into view and runs layout at once so its container can
            // be realized before this returns.
            this.ScrollIntoView(this.Items[position]);
            this.UpdateLayout();
        }

        /// <summary>
        /// Holding Shift asks the behaviour to focus the last element instead of the first.
        /// </summary>
        internal void SetFocusOnFirstElement()
        {
            Boolean setLastFocus = false;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                setLastFocus = true;
            }
            mGridBehaviour.SetFocusOnFirstElement(setLastFocus);
        }

        /// <summary>
        /// Resolves the column's format from the container settings by FormatInfoName and stores it
        /// on the definition; then, when not generating, not disposed and after binding is
        /// initialized, refreshes the displayed text of that column's cells in each realized row.
        /// </summary>
        internal void SetColumnFormatInfo(AbstractNumericDefinition columnDefinition)
        {
            FormatInfo info = mContainerSettings.FormatInfoList[columnDefinition.FormatInfoName];
            
            ColumnDefinitionExtension.SetFormatInfo(columnDefinition, info);

            DispatcherExt.SafeInvoke(this.Dispatcher, new Action(
                delegate()
                {
                    if (!mDisposed &&
                        !mIsGeneratingGridView &&
                        IsDataBindingInitialized)
                    {
                        GridView view = this.View as GridView;
                        if (view != null && view.Columns.Count > 0)
                        {
                            foreach (var item in Items)
                            {
                                var row = ItemContainerGenerator.ContainerFromItem(item) as Core.ListItem;
                                if (row != null)
                                {
                                    var cell = WpfUtility.FindVisualChild<Cell>(row, a => a.ColumnDefinition == columnDefinition);
                                    if (cell != null)
                                    {
                                        cell.UpdateUIText();
                                    }
                                }
                            }
                        }
                    }
                }), this.CancellationToken);
        }

        /// <summary>
        /// After focusing the current row, moves to the next cell when the current cell is not in
        /// the last visible column, to the previous cell when it is in the last column of the last
        /// row, and otherwise to the first cell. Example: with 4 visible columns, index 2 moves
        /// right, and index 3 on the last row moves left.
        /// </summary>
        public void GoToNextCell()
        {
            if (CurrentCell != null)
            {
                if (CurrentCell.ItemContainer != null &&
                    CurrentCell.ItemContainer.IsLoaded)
                {
                    CurrentCell.ItemContainer.Focus();
                    int columnIndex = GetColumnIndex(CurrentCell.ColumnDefinition.RealBindingName);
                    // Only columns with nonzero width count toward the last-column test.
                    int columnsCount = ((GridView)View).Columns.Count(a => a.ActualWidth != 0);
                    if (columnIndex < (columnsCount - 1))
                    {
                        CurrentCell.GoToNextCell();
                    }
                    else if (CurrentCell.RowIndex == (Items.Count - 1))
                    {
                        CurrentCell.GoToPreviousCell();
                    }
                    else
                    {
                        CurrentCell.GoToFirstCell();
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once while a previous call is still running, since the flag is false during
        /// the loop.
        /// </summary>
        public void SetKeyOnCodeCell(string propertyName)
        {
            if (!mSetKeyOnCodeCell)
                return;
            ListViewItem item = null;
            mSetKeyOnCodeCell = false;
            for(int i = 0; i < this.Items.Count; i++)
            {
                item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if(item != null && item.IsVisible)
                {
                    DependencyObject presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                }
            }
            mSetKeyOnCodeCell = true;
        }
        #endregion
        /// <summary>
        /// At Background priority, once template, GridView, wired behaviour and definitions exist,
        /// sets the given state on the selection column header.
        /// </summary>
        protected override void EnsureIsSelectedColumnsCore(TempTableColumnIsSelected selectedState)
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, new Action(
                delegate()
                {
                    if (Template != null && View is GridView && mGridBehaviour.CommandReceiver != null && CurrentColumnDefinitions != null && CurrentColumnDefinitions.Count > 0)
                    {
                        GridColumn column = ((GridView)View).Columns.OfType<GridColumn>().FirstOrDefault(a => a.IsSelectionColumn);
                        if (column != null)
                        {
                            column.SetIsSelected2(selectedState);
                        }
                    }
                }), DispatcherPriority.Background, this.CancellationToken);
        }

        /// <summary>
        /// Handles weak PropertyChanged notifications the base does not consume. From the pager
        /// source: a total selection update goes to the selection column, an exception is shown
        /// unless a sort is being applied, new page data reloads the grid, and fetching drives
        /// IsLoadingPage. From a grid column, a width change resizes the matching totals column.
        /// Every path returns true.
        /// </summary>
        protected override bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (!base.OnReceiveWeakEvent(managerType, sender, e))
            {
                if (managerType == typeof(PropertyChangedEventManager))
                {
                    PropertyChangedEventArgs pcea = e as PropertyChangedEventArgs; 
                    if (sender is IPagerSource)
                    {
                        IPagerSource pagerSource = (IPagerSource)sender;
                        if (pcea.PropertyName == "PagedData.TotalIsSelectedState")
                        {
                            EnsureIsSelectedColumnsCore(pagerSource.PagedData.TotalIsSelectedState);
                        }
                        if (pcea.PropertyName == "LastException")
                        {
                            if (pagerSource.LastException != null)
                            {
                                if (!mIsApplingSortOnPagerSource)
                                {
                                    DispatcherExt.SafeInvoke(Dispatcher,
                                        new Action(
                                            delegate()
                                            {
                                                SafeShowUserMessage(pagerSource.LastException);
                                            }), CancellationToken);
                                }
                            }
                        }

                        if (pcea.PropertyName == "PagedData.Data")
                        {
                            // New page data: the current cell's edits are rejected, field info
                            // regenerated when requested, the source reloaded, and the pending new
                            // row added again for an editable 1:N binding on the last page. Focus
                            // returns to the current column; for a 1:N binding only on the slave
                            // list during a page change that is not a filter.
                            Boolean wasEditing = false;
                            // While set, CreateNewRecord queues AddNew instead of running it
                            // during the data swap.
                            mIsChangingData = true;

                            DispatcherExt.SafeInvoke(Dispatcher, new Action(
                                delegate()
                                {
                                    // Whether the new row must come back is decided before the
                                    // data is swapped, from the page position at that moment.
                                    if (iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N && !IsReadOnly && AllowAddNew && PagerSource.PagedData != null)
                                    {
                                        if (PagerSource.PagedData.Page == PagerSource.PagedData.Pages)
                                        {
                                            wasEditing = true;
                                        }
                                    }

                                    if (CurrentCell != null)
                                    {
                                        CurrentCell.RejectChanges();
                                        CurrentCell.IsEditing = false;

                                        CurrentCell = null;
                                    }

                                    // Keeps whether a pager filter was running before the flag is
                                    // reset below, for the focus decision.
                                    Boolean backuPExecutePagerSource = mExecutingFilterOnPagerSource;
                                    if (PagerSource.PagedData != null)
                                    {
                                        if (iThis.AutoGenerateFieldInfoList)
                                        {
                                            AutoGenerateFieldInfoList(PagerSource.PagedData.ListItemType);
                                            GridView view = View as GridView;
                                            if (view != null && view.Columns.Count > 0)
                                            {
                                                foreach (var column in ((GridView)View).Columns.OfType<GridColumn>().ToList())
                                                {
                                                    column.UpdateEditingControlMaxLength();
                                                }
                                            }
                                        }
                                        SetItemSourceFromPagerSource();
                                        mExecutingFilterOnPagerSource = false;
                                    }
                                    else
                                    {
                                        ItemsSource = null;
                                    }
                                    if (wasEditing)
                                    {
                                        if (!mEditView.IsAddingNew)
                                        {
                                            ShowNewRecord();
                                        }
                                    }
                                    mIsChangingData = false;
                                    if(iThis.ComplexBindingObjectEnum != ComplexBindingObjectEnum.PagedData1N )
                                    {
                                        SetFocusOnCellByColumn();
                                    }
                                    else if (iThis.PropertyPath.EndsWith(".Slave") == true && this.mIsChangingPage == true && backuPExecutePagerSource == false)
                                    {
                                        SetFocusOnCellByColumn();
                                    }

                                    // Page number, header selection and page totals are refreshed
                                    // after each data swap.
                                    mListViewPager.UpdatePageNumber();
                                    UpdateHeaderSelectDefinition();
                                    UpdatePageTotals();
                                }),CancellationToken);
                        }
                        if (pcea.PropertyName == "IsFetching")
                        {
                            this.IsLoadingPage = PagerSource.IsFetching;
                        }
                        return true;
                    }
                    else if (sender is GridColumn && pcea.PropertyName == "ActualWidth" && mViewTotal != null)
                    {
                        // Aggiorno larghezze colonne tabella totali
                        GridColumn column = sender as GridColumn;
                        ((GridView)mViewTotal.View).Columns.OfType<ViewTotalColumn>().FirstOrDefault(a => a.Definition == column.Definition).Width = column.ActualWidth;
                    }
                    return true;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// After a paged source restores the selected index, focuses the cell of the focused column
        /// in that row at Input priority.
        /// </summary>
        protected override void OnRestoredSelectedIndexAfterPagedItemsSourceChanged()
        {
            base.OnRestoredSelectedIndexAfterPagedItemsSourceChanged();
            if (SelectedIndex >= 0)
            {
                ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(SelectedIndex) as ListViewItem;
                if (item != null)
                {
                    GridViewRowPresenter presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                    if (presenter != null)
                    {
                        GridView view = this.View as GridView;
                        if (view != null && view.Columns.Count > 0)
                        {
                            Cell cel = WpfUtility.FindVisualChildAtIndex<Cell>(presenter, GetColumnIndex());
                            if (cel != null)
                            {
                                DispatcherExt.SafeBeginInvoke(Dispatcher,new Action(
                                   delegate()
                                   {
                                       cel.Focus();
                                   }), DispatcherPriority.Input);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds FieldInfoList from public string properties of rowType that carry
        /// StringLenAttribute with a positive length, then clears the auto-generate flag. Example:
        /// a property Name with length 40 adds an entry of length 40, while a length of 0 adds
        /// nothing. DataRowView and DataRow rows only clear the flag and leave FieldInfoList as it
        /// is.
        /// </summary>
        private void AutoGenerateFieldInfoList(Type rowType)
        {
            if (rowType == typeof(System.Data.DataRowView) || rowType == typeof(System.Data.DataRow)) // Ho un Strong Type
            {
                iThis.AutoGenerateFieldInfoList = false;
                return;
            }
            Dictionary<String, FieldColumnInfo> infoList = new Dictionary<String, FieldColumnInfo>();

            foreach (PropertyInfo infoBase in rowType.GetProperties().Where(a => a.PropertyType == typeof(String) && a.GetCustomAttribute<StringLenAttribute>() != null).ToList())
            {
                int len = infoBase.GetCustomAttribute<StringLenAttribute>().Len;
                if (len > 0)
                {
                    infoList.Add(infoBase.Name, new FieldColumnInfo(infoBase.Name, infoBase.PropertyType, len));
                }
            }
            iThis.FieldInfoList = infoList;
            iThis.AutoGenerateFieldInfoList = false;
        }

        /// <summary>
        /// Maximum lengths per property, read by GetMaxLenghtFromFieldDefinition and filled by
        /// AutoGenerateFieldInfoList.
        /// </summary>
        public Dictionary<String, FieldColumnInfo> FieldInfoList { get; set; }

        protected override DependencyProperty GetControlDescriptorPropertyName()
        {
            return ESGrid.ControlDescriptorProperty;
        }

        /// <summary>
        /// Once data binding is initialized, links the binding list and runs the full items source
        /// setup.
        /// </summary>
        protected override void OnIsDataBindingInitializedChanged()
        {
            base.OnIsDataBindingInitializedChanged();
            LinkBindingListToCollectionView();
            EnsureItemsSource();
        }

        /// <summary>
        /// Tears down in this order: timers, weak pager listeners, master and list subscriptions,
        /// event handlers, realized cells, the pending new row, columns and filter bar,
        /// definitions, the items source when it is disposable, then the base class, bindings,
        /// behaviour and template. Fields are nulled afterwards, which is why deferred callbacks
        /// check mDisposed before touching them.
        /// </summary>
        protected override void OnDispose()
        {
            if (mFocusTimer != null)
            {
                mFocusTimer.Stop();
                mFocusTimer.Elapsed -= FocusTimer_Elapsed;
                mFocusTimer.Dispose();
            }
            mFocusTimer = null;

            PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.TotalIsSelectedState");
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "PagedData.Data");
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "IsFetching");
            PropertyChangedEventManager.RemoveListener(PagerSource, this, "LastException");
            if (mMasterINotifyCollectionChanged != null)
            {
                mMasterINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler(MasterINotifyCollectionChanged_CollectionChanged);
            }
            mMasterINotifyCollectionChanged = null;

            IsVisibleChanged -= ESGrid_IsVisibleChanged;

            ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            IBindingList entityView = this.GetBindingList(null);
            if (entityView != null)
            {
                entityView.ListChanged -= bindingList_ListChanged;
                DataView dataView = entityView as DataView;
                if (dataView != null)
                {
                    dataView.Table.RowChanged -= Table_RowChanged;
                }
            }

            LayoutUpdated -= ESGrid_LayoutUpdated;

            PreviewMouseDown -= ESGrid_PreviewMouseDown;
            MouseUp -= ESGrid_MouseUp;
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            this.ItemContainerGenerator.StatusChanged -= this.SetFocus_ItemContainerGenerator_StatusChanged;

            // Cells of realized rows are disposed one by one; rows without a container have no
            // cells to dispose.
            for (int i = 0; i < this.Items.Count; i++)
            {
                ListViewItem listItem = this.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (listItem != null)
                {
                    WpfUtility.ApplyAllChildren<Cell>(WpfUtility.FindVisualChild<GridViewRowPresenter>(listItem), cell => ((IDisposable)cell).Dispose());
                }
            }
            if (mEditView != null && mEditView.IsAddingNew)
            {
                mEditView.CancelNew();
            }
            mEditView = null;

            GridView view = this.View as GridView;
            if (view != null)
            {
                if (view.Columns != null)
                {
                    DisposeFilterBar(view);

                    foreach (GridColumn column in view.Columns.OfType<GridColumn>())
                    {
                        // Numeric definitions lose their format info, and columns stop feeding
                        // width changes to the totals view before they are disposed.
                        AbstractNumericDefinition numDef = column.Definition as AbstractNumericDefinition;
                        if (numDef != null)
                        {
                            numDef.SetFormatInfo(null);
                        }

                        if (mViewTotal != null && mViewTotal.View != null)
                        {
                            PropertyChangedEventManager.RemoveListener(column, this, "ActualWidth");
                        }

                        IDisposable il = column;
                        if (il != null)
                        {
                            il.Dispose();
                        }
                    }
                    view.Columns.Clear();
                }
            }            
            if (mColumns != null)
            {
                mColumns.Clear();
            }
            mColumns = null;

            if (mViewNamesUserKeys != null)
            {
                mViewNamesUserKeys.Clear();
                mViewNamesUserKeys = null;
            }
            IDisposable iDisposable = ItemsSource as IDisposable;
            if (iDisposable != null)
            {
                iDisposable.Dispose();
            }
            if (CurrentColumnDefinitions != null)
            {
                if (ColumnDefinitions != null)
                {
                    ColumnDefinitions.Clear();
                }
                ColumnDefinitions = null;
                if (mOverrideColumnDefinitions != null)
                {
                    mOverrideColumnDefinitions.Clear();
                }
                mOverrideColumnDefinitions = null;
            }
            // Base disposal runs after this class's own teardown and before its bindings are
            // cleared.
            base.OnDispose();
            BindingOperations.ClearAllBindings(this);
            this.mMainScrollViewer = null;

            if (mHighListTimer != null)
            {
                mHighListTimer.Stop();
                mHighListTimer.Tick -= mHighListTimer_Tick;
            }
            mHighListTimer = null;
            CurrentCell = null;
            if (mGridBehaviour != null)
            {
                ((IDisposable)mGridBehaviour).Dispose();
            }
            mGridBehaviour = null;
            mListViewPager = null;
            this.Template = null;
        }

        /// <summary>
        /// True when the binding path ends with ".Master".
        /// </summary>
        internal bool IsRoleMaster()
        {
            return iThis.PropertyPath.EndsWith(".Master");
        }

        /// <summary>
        /// Builds the totals view with one ViewTotalColumn per visible included definition, sized
        /// like its grid column and kept in sync through an ActualWidth listener handled in
        /// OnReceiveWeakEvent. Without definitions or built columns the view is empty.
        /// </summary>
        protected override GridView GenerateTotalGridView()
        {
            GridView view = new GridView();

            if (CurrentColumnDefinitions != null)
            {
                GridView gridView = this.View as GridView;
                if (gridView != null && gridView.Columns.Count > 0)
                {
                    IEnumerable<GridColumn> linqGCols = gridView.Columns.OfType<GridColumn>().ToList();
                    foreach (KeyValuePair<string, AbstractDefinition> pair in (CurrentColumnDefinitions.GetIncluded()))
                    {
                        AbstractDefinition columnDefinition = pair.Value;
                        if (IsVisibleColumn(columnDefinition.RealBindingName))
                        {
                                    
                            ViewTotalColumn c = new ViewTotalColumn();
                            c.Definition = columnDefinition;
                            c.CellTemplate = TryFindResource(WpfResources.ViewTotalCellTemplateKey) as DataTemplate;
                            GridColumn gCol = linqGCols.FirstOrDefault(a => a.Definition == columnDefinition);
                            PropertyChangedEventManager.AddListener(gCol, this, "ActualWidth");
                            c.Width = gCol.ActualWidth;
                            view.Columns.Add(c);
                        }
                    }
                }
            }
            view.ColumnHeaderContainerStyle = null;
            return view;
        }

        #region Hide

        /// <summary>
        /// Hidden from designers and code completion; it reads and writes the inherited AllowDrop.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }

        #endregion

        /// <summary>
        /// Ottiene il maxlength dal field info indicizzato per il solo ultimo campo ottenuto dalla risoluzione del nome della proprietà 
        /// </summary>
        /// <param name="property">nome della proprietà</param>
        internal override int GetMaxLenghtFromFieldDefinition(string property)
        {
            // Resolves the row type for the lookup: without ItemsSource, from the property at
            // PropertyPath on DataContext (a generic list type or the IPagedData item type); for a
            // ListCollectionView, from its binding list; otherwise from the IList source. Returns
            // 0 without field info or a row type.
            if (FieldInfoList == null || FieldInfoList.Count == 0)
            {
                return 0;
            }

            Type rowType = null;
            if (ItemsSource == null)
            {
                PropertyInfo info = ReflectionHelper.GetProperty(DataContext.GetType(), iThis.PropertyPath, -1);
                if (info != null)
                {
                    if (info.PropertyType.IsGenericType)
                    {
                        rowType = TypeHelper.GetRowType(info.PropertyType);
                    }
                    else if (typeof(IPagedData).IsAssignableFrom(info.PropertyType))
                    {
                        IPagedData data = ReflectionHelper.EvaluatePropertyPath<IPagedData>(DataContext, iThis.PropertyPath, -1);
                        if (data != null)
                        {
                            rowType = data.ListItemType;
                        }
                    }
                }
            }
            else if (ItemsSource is System.Windows.Data.ListCollectionView)
            {
                rowType = TypeHelper.GetRowType(GetBindingList(ItemsSource));
            }
            else
            {
                rowType = TypeHelper.GetRowType(ItemsSource as IList);
            }
            if (rowType != null)
            {
                return EntityHelper.GetMaxLengthFromFieldColumnInfo(rowType, property, FieldInfoList);
            }
            return 0;
        }

        /// <summary>
        /// Row containers are not focusable, so keyboard focus lands on cells rather than on rows.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            DependencyObject container = base.GetContainerForItemOverride();
            ListItem item = container as ListItem;
            if (item != null)
            {
                item.Focusable = false;
            }
            return container;
        }

        /// <summary>
        /// Adds a binding error when AllowAddNew or AllowDelete is false, with the messages shown.
        /// </summary>
        protected override void OnCheckBindingProperties()
        {
            base.OnCheckBindingProperties();
            if (AllowAddNew == false)
            {
                mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà AllowAddNew che ControlDescriptor assegnate", -1, MessageType.Error, Description));
            }
            if (AllowDelete == false)
            {
                mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà AllowDelete che ControlDescriptor assegnate", -1, MessageType.Error, Description));
            }
        }

        /// <summary>
        /// Ends editing of the current cell when the detail to load belongs to another item.
        /// </summary>
        internal override void LoadDetail(ListItem item, object contextItem, Action<object> callback)
        {
            if (CurrentCell != null)
            {
                if (CurrentCell.DataContext != contextItem)
                {
                    if (CurrentCell.IsEditing)
                    {
                        CurrentCell.IsEditing = false;
                    }
                }
            }
            base.LoadDetail(item, contextItem, callback);
        }

        #region Frozen Column

        /// <summary>
        /// Refocuses the current column in the selected row after the filter row shows or hides.
        /// </summary>
        protected override void FocusRowAfterShowFilterVisibilityChanged()
        {
            SetFocusOnCellByColumn();
        }

        #endregion

        /// <summary>
        /// Applying filter conditions on an editable grid with a visible filter bar cancels the
        /// pending new row.
        /// </summary>
        protected override void OnBeforeApplyFilterOnItems(List<LinqCondition> conditions)
        {
            base.OnBeforeApplyFilterOnItems(conditions);
            if (!IsReadOnly && EnabledFilterBar && FilterOptions != null && FilterOptions.ShowFilters && conditions.Count > 0)
            {
                HideNewRecord();
            }
        }

        /// <summary>
        /// Forgets the current cell after filtering. Clearing all conditions on an editable grid
        /// that allows adding brings the pending new row back unless one is already pending.
        /// </summary>
        protected override void OnAfterApplyFilterOnItems(List<LinqCondition> conditions)
        {
            base.OnAfterApplyFilterOnItems(conditions);

            if (CurrentCell != null)
            {
                CurrentCell = null;
            }
            if (!IsReadOnly && EnabledFilterBar && FilterOptions != null && FilterOptions.ShowFilters && AllowAddNew)
            {
                if (conditions.Count == 0)
                {
                    // Controllo introdotto per evitara che sulle liste dataset, 
                    // effettuando una ricerca, e forzando un aggiornamento,
                    // poi usciti dal filtro il record che è ancora in stato di inserimento
                    // venga perso (in quanto"rigerito" nella vista
                    IEditableCollectionView view = CollectionViewSource.GetDefaultView(ItemsSource) as IEditableCollectionView;
                    if (view != null)
                    {
                        if (!view.IsAddingNew)
                        {
                            ShowNewRecord();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the first cell only once row containers have been generated.
        /// </summary>
        public void FocusFirstCellAvailable()
        {
            if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                FocusFirstCell(null);
            }
        }

        /// <summary>
        /// Pushes an updated definition into that column's cell in each realized row.
        /// </summary>
        internal void RefreshColumn(AbstractDefinition definition)
        {
            int colIndex = this.GetColumnIndex(definition.RealBindingName);
            for (int i = 0; i < this.Items.Count; i++)
            {
                ListItem item = ItemContainerGenerator.ContainerFromIndex(i) as ListItem;
                if (item != null)
                {
                    Cell cell = WpfUtility.FindVisualChildAtIndex<Cell>(item.RowPresenter, colIndex);
                    if (cell != null)
                    {
                        cell.UpdateColumnDefinition(definition);
                    }
                }
            }
        }

        // Nota tutte le colonne non sono caricata dal generico quando mostro i filtri per cui devo gestire l'indici colonna interno e verificare che questi siano visibili (in caso contrario uso il loro indice diverso)
        internal override void VerifyColumnConditionOnRow(ListViewItem item, List<AbstractEvaluateCondition> conditions, int columnIndex = 0)
        {
            // Evaluates the grid's current format conditions on the row's cells starting at
            // columnIndex.
            ConditionHelper.VerifyColumnCondition<Cell>(item, iThis.CurrentFormatConditions, columnIndex);
        }

        #region Frozen Column

        #region IGridBinding Members

        public string GetCurrentProperty()
        {
            return this.CurrentCell != null && this.CurrentCell.ColumnDefinition != null ? this.CurrentCell.ColumnDefinition.RealBindingName : null;
        }

        #endregion

        #endregion

        #region Event implementation
        
        /// <summary>
        /// A page change on an editing cell waits for validation and goes ahead only when it
        /// succeeds; otherwise it goes ahead at once.
        /// </summary>
        internal override void BeforeChangePage(Action callback)
        {
            if (CurrentCell != null)
            {
                if (CurrentCell.IsEditing)
                {
                    WpfUtility.ValidateCurrentControl(this, b => { if (b) { base.BeforeChangePage(callback); } });
                    return;
                }
            }
            base.BeforeChangePage(callback);
        }
        #endregion

        /// <summary>
        /// An update of the slave filter bar rechecks the pending new row.
        /// </summary>
        protected override void OnSlaveFilterBarUpdated()
        {
            ShowNewRecord();
        }

        /// <summary>
        /// Sorting runs without the pending new row, which is shown again afterwards when one was
        /// pending before; with no editable view nothing is restored.
        /// </summary>
        internal override void ApplySort(GridViewColumn gridColumn, AbstractDefinition definition, ListSortDirection? forceSortDirection = null)
        {
            bool? orginalAdd = this.mEditView?.IsAddingNew;

            HideNewRecord();
            base.ApplySort(gridColumn, definition, forceSortDirection);
            if (orginalAdd != null)
            {
                if ((bool)orginalAdd)
                {
                    ShowNewRecord();
                }
            }
        }

        /// <summary>
        /// Adds the insert and delete row items to the context menu once, and only for sources that
        /// implement IObservableListInitialization and allow inserts; later calls find the item by
        /// name and add nothing.
        /// </summary>
        protected override void AddOptionRowActions(ContextMenuEventArgs e)
        {
            base.AddOptionRowActions(e);
            if (!(this.ItemsSource is IObservableListInitialization observable && observable.CanInsert))
            {
                return;
            }
            var genericContextMenu = this.ContextMenu as Core.ContextMenu;
            if (genericContextMenu != null)
            {
                if (!genericContextMenu.Items.OfType<Core.MenuItem>().Any(a => a.Name == "cmdAddRowAbove"))
                {
                    Core.MenuItem miInsertRow = new Core.MenuItem() { Header = "Inserisci riga", Name = "cmdAddRowAbove", Command = new RoutedUICommand("Inserisci riga", "cmdAddRowAbove", typeof(ContextItem)) };
                    miInsertRow.CommandBindings.Add(new CommandBinding(miInsertRow.Command, GridRowActionCommandExecuted, GridRowActionCommandCanExecute));

                    Core.MenuItem miDeleteRow = new Core.MenuItem() { Header = "Cancella riga", Name = "cmdDeleteRow", Command = new RoutedUICommand("Cancella riga", "cmdDeleteRow", typeof(ContextItem)) };
                    miDeleteRow.CommandBindings.Add(new CommandBinding(miDeleteRow.Command, GridRowActionCommandExecuted, GridRowActionCommandCanExecute));
                    
                    genericContextMenu.Items.Add(new Separator());
                    genericContextMenu.Items.Add(miInsertRow);
                    genericContextMenu.Items.Add(miDeleteRow);
                }
            }
        }

        /// <summary>
        /// Runs the chosen row command when the grid is visible, enabled and not disposed.
        /// </summary>
        private void GridRowActionCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (mDisposed)
            {
                return;
            }
            if (IsVisible && IsEnabled)
            {
                string key = ((RoutedUICommand)e.Command).Name;
                switch (key)
                {
                    case "cmdAddRowAbove":
                        this.DoInsertAbove();
                        break;
                    case "cmdDeleteRow":
                        this.DoDeleteRow();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Insert needs AllowAddNew, an editable grid and a source. Delete also needs a selected
        /// index no higher than Count - 2 with AllowAddNew, or Count - 1 without it. Example: 5
        /// items with AllowAddNew allow indexes up to 3.
        /// </summary>
        private void GridRowActionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (sender is UIElement && !mDisposed)
            {
                e.CanExecute = Visibility == Visibility.Visible && IsEnabled;
                if (e.CanExecute)
                {
                    string key = ((RoutedUICommand)e.Command).Name;
                    switch (key)
                    {
                        case "cmdAddRowAbove":
                            e.CanExecute = AllowAddNew && !IsReadOnly && ItemsSource != null;
                            break;
                        case "cmdDeleteRow":
                            e.CanExecute = AllowDelete && !IsReadOnly && ItemsSource != null && (SelectedIndex <= this.Items.Count - (AllowAddNew ? 2 : 1));
                            break;
                        default:
                            e.CanExecute = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts above the selected row, at the index of its realized container.
        /// </summary>
        private void DoInsertAbove()
        {
            if (this.CanInsertRow())
            {
                var item = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as ListViewItem;
                int insertIndex = -1;
                if (item != null)
                {
                    insertIndex = this.ItemContainerGenerator.IndexFromContainer(item);
                }
                this.DoInsertCore(insertIndex);
            }
        }

        /// <summary>
        /// Refuses with a message while a filter or a sort is active, and silently when the source
        /// cannot insert or adding is off.
        /// </summary>
        private bool CanInsertRow()
        {
            if (GetFilterCondition().Count != 0)
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Non è possibile aggiungere righe quando è attivo un filtro", -1, MessageType.Warning));
                this.mGridBehaviour.ShowMessage(new TextItem("Operazione non consentita", -1), messageList);
                return false;
            }
            if (!(this.ItemsSource is IObservableListInitialization observable && observable.CanInsert) || !this.AllowAddNew)
            {
                return false;
            }
            if (this.IsSortCriteriaApplied())
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Non è possibile aggiungere righe quando è stato eseguito un ordinamento", -1, MessageType.Warning));
                this.mGridBehaviour.ShowMessage(new TextItem("Operazione non consentita", -1), messageList);
                return false;
            }
            return this.AllowAddNew;
        }

        /// <summary>
        /// Inserts a new row of the list's row type at insertIndex, created from its
        /// assembly-qualified name, selects it and, once containers are regenerated, focuses the
        /// column that had focus before. Insert and delete keys are blocked until then. Nothing
        /// happens when the selected row is already in the Added state.
        /// </summary>
        private void DoInsertCore(int insertIndex)
        {
            if ((this.SelectedItem as IUpdatableEntity).State == EntityState.Added) return;
            this.CanAcceptInputKey = false;
            IBindingList list = this.GetBindingList(null);
            var type = TypeHelper.GetRowType(list);
            var newRow = TypeHelper.Create(type.AssemblyQualifiedName);
            // Inserting into the binding list regenerates containers, which the handler below
            // waits for.
            list.Insert(insertIndex, newRow);
            this.SelectedIndex = insertIndex;
            int colIndex = this.GetColumnIndex();
            var visibleColumns = ((GridView)this.View).Columns.OfType<GridColumn>().Where(a => a.ActualWidth > 0).ToList();
            // The focused column is remembered by binding name so it can be found in the new row.
            var realBindingNameAtIndex = visibleColumns[colIndex].Definition.RealBindingName;
            EventHandler itemGeneratedDelegate = null;
            itemGeneratedDelegate = new EventHandler(
                delegate (object sender, EventArgs a)
                {
                    if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        this.ItemContainerGenerator.StatusChanged -= itemGeneratedDelegate;
                        var item = this.ItemContainerGenerator.ContainerFromIndex(insertIndex) as ListViewItem;
                        if (item != null)
                        {
                            var presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                            if (presenter != null)
                            {
                                Cell cel = WpfUtility.FindVisualChildInList<Cell>(presenter, x => x.GridColumn.Definition.RealBindingName == realBindingNameAtIndex);
                                if (cel != null)
                                {
                                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(() => cel.Focus()), System.Windows.Threading.DispatcherPriority.Input);
                                }
                            }
                        }
                        this.CanAcceptInputKey = true;
                    }
                });
            this.ItemContainerGenerator.StatusChanged += itemGeneratedDelegate;
        }

        private void DoDeleteRow()
        {
            if (this.CanDeleteRow())
            {
                this.DoDeleteRowCore();
            }
        }

        /// <summary>
        /// Removes the selected updatable row unless it is the pending new row. With descriptor
        /// BeforeDelete code, the delegate runs first and the script only when the delegate set no
        /// CancelMessage, inside IUIManager.CallControlDescriptorDelegate; the result is applied on
        /// the UI thread, showing a CancelMessage or removing the row. Without such code the routed
        /// BeforeDelete event is raised, and the row is removed unless cancelled.
        /// </summary>
        private void DoDeleteRowCore()
        {
            var row = this.SelectedItem as IUpdatableEntity;
            if (row != null)
            {
                bool canDelete = true;
                IEditableCollectionView itemsView = this.Items;
                // The view's pending new row is not deleted through this path.
                if (itemsView.IsAddingNew && itemsView.CurrentAddItem == row)
                    canDelete = false;
                if (canDelete)
                {
                    try
                    {
                        string vbBeforeDelete = string.Empty;
                        BeforeDeleteEventArgs arg = new BeforeDeleteEventArgs(ESGrid.BeforeDeleteEvent, this, row);
                        GridControlDescriptor descriptor = this.GetControlDescriptor();
                        if (descriptor != null)
                        {
                            vbBeforeDelete = descriptor?.Get("Script@BeforeDelete") as string;
                            if (this.ItemContainerGenerator.ContainerFromItem(row) is ListViewItem)
                            {
                                this.EnsureCurrentItemOnControlDescriptor();
                            }
                            BeforeDeleteArg delArg = null;
                            if (descriptor != null && !IsReadOnly)
                            {
                                if (descriptor.BeforeDelete != null || !String.IsNullOrEmpty(vbBeforeDelete))
                                {
                                    if (!string.IsNullOrEmpty(iThis.AutoProperty))
                                    {
                                        delArg = new BeforeDeleteArg { DataSlave = iThis.AutoProperty, CurrentItem = WpfUtility.GetItemObject(row) };
                                    }
                                    else
                                    {
                                        delArg = new BeforeDeleteArg { DataSlave = iThis.PropertyPath.Replace("Entity.", ""), CurrentItem = WpfUtility.GetItemObject(row) };
                                        // Se il Dataslave fosse AutoProperty non si arriverebbe all'oggetto corrente
                                    }
                                    IUIManager uiManager = this.DataContext as IUIManager;
                                    uiManager.CallControlDescriptorDelegate(() =>
                                    {
                                        descriptor?.BeforeDelete?.Invoke(delArg);
                                        if(delArg.CancelMessage == null && !string.IsNullOrEmpty(vbBeforeDelete))
                                        {
                                            uiManager.CallScriptBeforeDelete(vbBeforeDelete, delArg);
                                        }
                                        DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                                        {
                                            if (delArg.CancelMessage != null)
                                            {
                                                this.SetErrorOnControl(delArg.CancelMessage);
                                                return;
                                            }
                                            if (arg.Cancel)
                                            {
                                                return;
                                            }
                                            this.RemoveItemAtPosition(row);
                                        }, this.CancellationToken);
                                    }, true, this.CancellationToken);
                                }
                            }
                        }
                        if (descriptor == null || (descriptor != null && descriptor.BeforeDelete == null && String.IsNullOrEmpty(vbBeforeDelete)))
                        {
                            this.RaiseEvent(arg);
                            if (arg.Cancel)
                            {
                                return;
                            }
                            this.RemoveItemAtPosition(row);
                        }
                    }
                    catch (Exception exc)
                    {
                        this.SafeShowUserMessage(exc);
                    }
                }
            }
            // A selected DataRowView that is not new is removed from the binding list, and focus
            // goes back to the same column index.
            var dataRow = this.SelectedItem as System.Data.DataRowView;
            if (dataRow != null && !dataRow.IsNew)
            {
                int rowIndex = this.Items.IndexOf(row);
                int colIndex = this.GetColumnIndex();
                bool isLastRow = this.Items[this.Items.Count - 1] == row;
                IBindingList list = this.GetBindingList(null);
                list.Remove(dataRow);
                this.FocusCellAfterDelete(rowIndex, colIndex, isLastRow);
            }
        }

        /// <summary>
        /// Refuses with a message while a filter is active, or when deleting is allowed but a sort
        /// is applied; otherwise returns AllowDelete.
        /// </summary>
        private bool CanDeleteRow()
        {
            if (GetFilterCondition().Count != 0)
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Non è possibile rimuovere righe quando è attivo un filtro", -1, MessageType.Warning));
                this.mGridBehaviour.ShowMessage(new TextItem("Operazione non consentita", -1), messageList);
                return false;
            }
            if (this.AllowDelete && this.IsSortCriteriaApplied())
            {
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem("Non è possibile rimuovere righe quando è stato eseguito un ordinamento", -1, MessageType.Warning));
                this.mGridBehaviour.ShowMessage(new TextItem("Operazione non consentita", -1), messageList);
                return false;
            }
            return this.AllowDelete;
        }

        /// <summary>
        /// Removes row and restores focus in the same column. Current cell edits are rejected
        /// first; after removal and AfterDelete, focus goes to the new last row when the removed
        /// row was last, or, once containers are regenerated, to the row that moved into its index.
        /// Errors detach the generator handler and are shown.
        /// </summary>
        private void RemoveItemAtPosition(IUpdatableEntity row)
        {
            EventHandler itemGeneratedDelegate = null;
            try
            {
                int rowIndex = this.Items.IndexOf(row);
                this.CanAcceptInputKey = false;
                if (this.CurrentCell != null)
                {
                    this.CurrentCell.RejectChanges();
                }
                int colIndex = this.GetColumnIndex();
                var visibleColumns = ((GridView)this.View).Columns.OfType<GridColumn>().Where(a => a.ActualWidth > 0).ToList();
                var realBindingNameAtIndex = visibleColumns[colIndex].Definition.RealBindingName;
                // Computed before removal, while the row is still in Items.
                bool isLastRow = this.Items[this.Items.Count - 1] == row;
                IBindingList list = this.GetBindingList(null);
                list.Remove(row);
                this.OnAfterDelete(row);

                if (isLastRow)
                {
                    if (this.Items.Count > 0)
                    {
                        var lastRowPresenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(this.ItemContainerGenerator.ContainerFromIndex(this.Items.Count - 1) as ListViewItem);
                        if (lastRowPresenter != null)
                        {
                            var cell = WpfUtility.FindVisualChildInList<Cell>(lastRowPresenter, a => a.GridColumn.Definition.RealBindingName == realBindingNameAtIndex);
                            if (cell != null)
                            {
                                cell.Focus();
                            }
                        }
                    }
                    this.CanAcceptInputKey = true;
                    return;
                }

                itemGeneratedDelegate = new EventHandler(
                    delegate (object sender, EventArgs a)
                    {
                        if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                        {
                            this.ItemContainerGenerator.StatusChanged -= itemGeneratedDelegate;
                            // rowIndex now points at the row that moved up; when it lies beyond
                            // the new count, no focus is set.
                            if (rowIndex <= this.Items.Count - 1)
                            {
                                var item = this.ItemContainerGenerator.ContainerFromIndex(Math.Max(rowIndex, 0)) as ListViewItem;
                                if (item != null)
                                {
                                    this.CanAcceptInputKey = true;
                                    var presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                                    if (presenter != null)
                                    {
                                        DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(() =>
                                        {
                                            Cell cel = WpfUtility.FindVisualChildInList<Cell>(presenter, x => x.GridColumn.Definition.RealBindingName == realBindingNameAtIndex);
                                            if (cel != null)
                                            {
                                                cel.Focus();
                                            }
                                        }), this.CancellationToken);
                                    }
                                }
                            }
                        }
                    });
                this.ItemContainerGenerator.StatusChanged += itemGeneratedDelegate;
            }
            catch (Exception e)
            {
                this.ItemContainerGenerator.StatusChanged -= itemGeneratedDelegate;
                this.SafeShowUserMessage(e);
            }
            finally
            {
                this.CanAcceptInputKey = true;
            }
        }
        /// <summary>
        /// DataRowView variant of the focus restore, keyed by column index instead of binding name;
        /// errors detach the handler and are rethrown.
        /// </summary>
        private void FocusCellAfterDelete(int rowIndex, int columnIndex, bool isLastRow)
        {
            EventHandler itemGeneratedDelegate = null;
            try
            {
                if (isLastRow)
                {
                    if (this.Items.Count > 0)
                    {
                        var lastRowPresenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(this.ItemContainerGenerator.ContainerFromIndex(this.Items.Count - 1) as ListViewItem);
                        if (lastRowPresenter != null)
                        {
                            var cell = WpfUtility.FindVisualChildAtIndex<Cell>(lastRowPresenter, columnIndex);
                            if (cell != null)
                            {
                                cell.Focus();
                            }
                        }
                    }
                    this.CanAcceptInputKey = true;
                    return;
                }

                itemGeneratedDelegate = new EventHandler((object sender, EventArgs a) =>
                {
                    if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        this.ItemContainerGenerator.StatusChanged -= itemGeneratedDelegate;
                        if (rowIndex <= this.Items.Count - 1)
                        {
                            var item = this.ItemContainerGenerator.ContainerFromIndex(Math.Max(rowIndex, 0)) as ListViewItem;
                            if (item != null)
                            {
                                this.CanAcceptInputKey = true;
                                var presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                                if (presenter != null)
                                {
                                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(() =>
                                    {
                                        var cell = WpfUtility.FindVisualChildAtIndex<Cell>(presenter, columnIndex);
                                        if (cell != null)
                                        {
                                            cell.Focus();
                                        }
                                    }), this.CancellationToken);
                                }
                            }
                        }
                    }
                });
                this.ItemContainerGenerator.StatusChanged += itemGeneratedDelegate;
            }
            catch (Exception)
            {
                this.ItemContainerGenerator.StatusChanged -= itemGeneratedDelegate;
                throw;
            }
        }
        /// <summary>
        /// Calls the descriptor's AfterDelete with the removed item; unlike the BeforeDelete
        /// argument, DataSlave here is the full PropertyPath.
        /// </summary>
        private void OnAfterDelete(IUpdatableEntity removedItem)
        {
            IUIManager uiManager = this.DataContext as IUIManager;
            GridControlDescriptor descriptor = this.GetControlDescriptor();
            if (descriptor != null && descriptor.AfterDelete != null)
            {
                uiManager.CallControlDescriptorDelegate(() =>
                descriptor.AfterDelete(new AfterDeleteArg { CurrentItem = WpfUtility.GetItemObject(removedItem), DataSlave = this.iThis.PropertyPath }), this.CancellationToken);
            }
        }
        /// <summary>
        /// Focuses the current column's cell in the selected row and sets SelectedIndex again from
        /// that row. When the row is not realized it retries after the next completed container
        /// generation. The return value is 0 in every case.
        /// </summary>
        int SetFocusOnCellByColumn()
        {
            int colIndex = this.GetColumnIndex();
            var item = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as ListViewItem;
            if (item != null)
            {
                var presenter = WpfUtility.FindVisualChild<GridViewRowPresenter>(item);
                if (presenter != null)
                {
                    var cell = WpfUtility.FindVisualChildAtIndex<Cell>(presenter, colIndex);
                    if (cell != null)
                    {
                        this.SelectedIndex = this.ItemContainerGenerator.IndexFromContainer(item);
                        cell.Focus();
                    }
                }
            }
            else
            {
                this.ItemContainerGenerator.StatusChanged += this.SetFocus_ItemContainerGenerator_StatusChanged;
            }
            return 0;
        }
        /// <summary>
        /// One-shot retry for SetFocusOnCellByColumn, run once containers are generated.
        /// </summary>
        private void SetFocus_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                this.ItemContainerGenerator.StatusChanged -= this.SetFocus_ItemContainerGenerator_StatusChanged;
                this.SetFocusOnCellByColumn();
            }
        }
        /// <summary>
        /// Visible index of the column holding focus, or 0 when no column has focus.
        /// </summary>
        private int GetColumnIndex()
        {
            var view = (GridView)this.View;
            var focusedColumn = view.Columns.OfType<GridColumn>().FirstOrDefault(a => a.IsFocusWithInCell);
            if (focusedColumn == null)
            {
                return 0;
            }
            return this.GetColumnIndex(focusedColumn);
        }

        /// <summary>
        /// Visible index of the named column, or -1 when the column is not found or has zero width.
        /// </summary>
        internal int GetColumnIndex(string columnName)
        {
            var view = (GridView)this.View;
            var column = view.Columns.OfType<GridColumn>().FirstOrDefault(a => a.Definition.RealBindingName == columnName && (a.ActualWidth != 0));
            if (column != null)
            {
                return this.GetColumnIndex(column);
            }
            return -1;
        }

        /// <summary>
        /// Position among columns with nonzero width. Example: columns A (100), B (0) and C (80)
        /// give C the index 1, and B gets -1.
        /// </summary>
        private int GetColumnIndex(GridColumn column)
        {
            var view = (GridView)this.View;
            return view.Columns.OfType<GridColumn>().Where(a => a.ActualWidth != 0).ToList().IndexOf(column);
        }

        /// <summary>
        /// Routes visibility through the control descriptor when there is one, converting with
        /// BooleanToVisibilityConverter.ConvertBack so Visible becomes true and Hidden or Collapsed
        /// false; without a descriptor it sets Visibility directly. An unchanged value does
        /// nothing.
        /// </summary>
        public void SetVisibility(Visibility state)
        {
            if (this.Visibility != state)
            {
                if (this.ControlDescriptor != null)
                {
                    BooleanToVisibilityConverter boolConv = new BooleanToVisibilityConverter();
                    this.ControlDescriptor.SetIsVisible((bool)boolConv.ConvertBack(state, typeof(bool), null, null));
                }
                else
                {
                    this.SetValue(VisibilityProperty, state);
                }
            }
        }
    }
}
