/*
 * Adds expandable row details and a per-column filter bar to the list view. A row detail opens
 * through LoadDetail. LoadDetail can first consult the descriptor's OnDetailGetEntity hook through
 * the IUIManager in DataContext, then hands the work to the behaviour's GetDetailContent. Closing
 * or cancelling a detail can run the OnDetailClose hook through CallDetailCloseOnUIManager before
 * the caller is told. While a detail is open, window-level preview handlers swallow clicks and
 * some Tab presses outside it. Filter-box edits are validated and written into mFilters, then
 * turned into LinqCondition lists that go either to the pager or to a Filter predicate on the
 * items' collection view.
 */
namespace Pellarex.EstroAF.WPF.Core {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.WPF.DescriptorExt;
    using Rectangle = System.Windows.Shapes.Rectangle;

    public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign {

        /// <summary>
        /// Runs after layout passes until the first column's filter UI control exists. It then
        /// detaches itself and sizes the header background rectangle from the PART_Header text
        /// block. The handler is removed before PART_Header is looked up, so if that part is
        /// missing the rectangle is never resized.
        /// </summary>
        private void ListViewBase_LayoutUpdated(object sender, EventArgs e) {
            if (mDisposed) {
                return;
            }
            if (!WpfUtility.IsDesignMode(this)) {
                if (mMainScrollViewer != null) {
                    if (mMainScrollViewer.Template != null) {
                        // Both the header row presenter and the template's HeaderBackgroundRect
                        // must exist; otherwise the handler stays attached and retries on the next
                        // layout pass.
                        GridViewHeaderRowPresenter gridHeader = WpfUtility.FindVisualChild<GridViewHeaderRowPresenter>(this);
                        Rectangle backgroundShape = mMainScrollViewer.Template.FindName("HeaderBackgroundRect", mMainScrollViewer) as Rectangle;
                        if (gridHeader != null && backgroundShape != null) {
                            if (gridHeader.Columns != null) {
                                if (gridHeader.Columns.FirstOrDefault() is IFilterColumn col) {
                                    if (col.UIControl != null) {
                                        LayoutUpdated -= ListViewBase_LayoutUpdated;

                                        Control control = (Control)col.UIControl;
                                        if (control != null) {

                                            if (control.Template.FindName("PART_Header", control) is TextBlock headerTextblock) {

                                                // The background is one unit taller than the header
                                                // text, e.g. an ActualHeight of 22 gives a rectangle
                                                // height of 23.
                                                backgroundShape.Height = headerTextblock.ActualHeight + 1;

                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Read-only value written only through DetailButtonWidthPropertyKey in EnsureRowDetail: 20
        /// when details are allowed, 0 otherwise, so the detail button column collapses when no
        /// detail is configured.
        /// </summary>
        public double DetailButtonWidth {
            get { return (double)GetValue(DetailButtonWidthProperty); }
        }

        /// <summary>
        /// Keeps DetailButtonWidth in step with AllowDetail; it has to be called again after every
        /// AllowDetail change.
        /// </summary>
        private void EnsureRowDetail() {
            if (this.AllowDetail) {
                SetValue(DetailButtonWidthPropertyKey, 20d);
            } else {
                SetValue(DetailButtonWidthPropertyKey, 0D);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool AllowDetail {
            get {
                return mAllowDetail;
            }
            set {
                if (mAllowDetail != value) {
                    mAllowDetail = value;
                    // The width update is queued through the dispatcher with the control's
                    // cancellation token, and only when the value really changes.
                    this.Dispatcher.SafeInvoke(EnsureRowDetail, this.CancellationToken);
                }
            }
        }

        public string DetailItemName {
            get {
                return mDetailItemName;
            }
            set {
                if (mDetailItemName != value) {
                    mDetailItemName = value;
                    // The detail name drives AllowDetail: "Orders" enables details, while null or
                    // an empty string disables them and shrinks the detail button width to 0.
                    AllowDetail = !string.IsNullOrEmpty(value);
                }
            }
        }

        public bool OpenDetailInModalWindow {
            get {
                return iThis.OpenDetailInModalWindow;
            }
        }

        public Visibility DetailToolbarVisibility { get; set; }

        /// <summary>
        /// Selects the row's item and pushes it as current item to the descriptor before anything
        /// else, so the hook and the behaviour see the right row. If the descriptor has
        /// OnDetailGetEntity, that hook runs through the UI manager. It can veto the detail by
        /// setting CancelMessage. Without the hook, the content is requested directly with no
        /// client parameter and ShowMessage as the error handler.
        /// </summary>
        internal virtual void LoadDetail(ListItem item, object contextItem, Action<object> callback) {
            this.SelectedItem = contextItem;
            EnsureCurrentItemOnControlDescriptor();
            var listControlDescriptor = this.ControlDescriptor as ListControlDescriptorBase;
            if (listControlDescriptor != null && listControlDescriptor.OnDetailGetEntity != null) {
                (this.DataContext as IUIManager).CallControlDescriptorDelegate(() => {
                    var arg = new OpenDetailArg(contextItem);
                    listControlDescriptor.OnDetailGetEntity(arg);
                    if (arg.CancelMessage == null) {
                        // Success path: DetailOpened receives the same OpenDetailArg the hook
                        // filled in, on the dispatcher thread.
                        Dispatcher.SafeInvoke(() => DetailOpened(contextItem, arg, item, callback), CancellationToken);
                    } else {
                        Dispatcher.SafeInvoke(() => {
                            // A null result tells the caller that no detail content was produced;
                            // the veto message is shown after that.
                            callback(null);
                            ShowMessage(new TextItem("Operazione non consentita"), new MessageList(new[] { arg.CancelMessage }));
                        }, CancellationToken);
                    }
                }, true, CancellationToken);
            } else {
                GetDetailContent(contextItem, null, item, callback, ShowMessage);
            }
        }

        /// <summary>
        /// Each scroll change queues its own worker, which waits 200 ms and then asks the
        /// behaviour, on the dispatcher, to reposition the detail wrap-up area. DetailClosed
        /// detaches this handler.
        /// </summary>
        private void DetailOpenedMainScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            ThreadPoolHelper.QueueUserWorkItem(() => {
                Thread.Sleep(200);
                Dispatcher.SafeInvoke(() => {
                    GetBehaviour().ReplaceDetailWrapUpArea();
                }, CancellationToken);
            }, CancellationToken);
        }


        private void GetDetailContent(object contextItem, object clientParam, ListItem item, Action<object> callback, Action<Exception> errorCallback) {
            // The behaviour gets the main scroll viewer instead of the row item whenever either of
            // its scrollbars is visible.
            object scrollContainerOrItem = item;
            if (mMainScrollViewer != null) {
                if (mMainScrollViewer.HorizonalScrollbar.IsVisible || mMainScrollViewer.VerticalScrollbar.IsVisible) {
                    scrollContainerOrItem = mMainScrollViewer;
                }
            }           
            // The first callback delivers the detail content. An exception thrown by the caller's
            // callback is caught and shown on the dispatcher instead of propagating into the
            // behaviour. The second callback runs when the detail finishes with a result. It calls
            // the caller back with null only after OnDetailClose has run. If the descriptor has no
            // such hook, the caller gets no close notification from here.
            GetBehaviour().GetDetailContent(DetailItemName, iThis.OpenDetailInModalWindow, IsReadOnly, contextItem, clientParam, scrollContainerOrItem, (obj) => {
                try {
                    callback(obj);
                }catch(Exception e) {
                    this.Dispatcher.SafeInvoke(() => {
                        SafeShowUserMessage(e);
                    }, CancellationToken);
                }
            }, (result) => {
                var listControlDescriptor = this.ControlDescriptor as ListControlDescriptorBase;
                if (listControlDescriptor != null && listControlDescriptor.OnDetailClose != null) {
                    CallDetailCloseOnUIManager(result, () => {
                        Dispatcher.SafeInvoke(() => {
                            callback(null);
                        }, CancellationToken);
                    }, errorCallback);
                }
            });
        }

        /// <summary>
        /// Asks the behaviour to close the detail. Only a real close releases the window input
        /// lock, detaches the scroll handler and runs OnDetailClose, and the caller hears true only
        /// after that hook. A refused close reports false and skips the hook.
        /// </summary>
        internal void DetailClosed(object ucDetail, Action<bool> callback, Action<Exception> errorCallback) {
            GetBehaviour().CloseDetailContent(ucDetail, (closed, result) => {
                if (closed) {
                    ReleaseInputOnWindow();
                    if (mMainScrollViewer != null) {
                        mMainScrollViewer.ScrollChanged -= DetailOpenedMainScrollViewer_ScrollChanged;
                    }

                    var listControlDescriptor = this.ControlDescriptor as ListControlDescriptorBase;
                    if (listControlDescriptor != null && listControlDescriptor.OnDetailClose != null) {
                        CallDetailCloseOnUIManager(result, () => {
                            callback(true);
                        }, errorCallback);
                    } else {
                        callback(true);
                    }
                } else {
                    callback(closed);
                }
            }, errorCallback);
        }

        /// <summary>
        /// Runs OnDetailClose through the UI manager and then calls callback on the dispatcher;
        /// callback may be null, as in CancelRowDetail. The inner catch covers exceptions from the
        /// hook itself. The outer catch covers exceptions from the call into the UI manager,
        /// including a DataContext that is not an IUIManager. In both cases errorCallback is used
        /// when given, otherwise ShowMessage.
        /// </summary>
        private void CallDetailCloseOnUIManager(object result, Action callback, Action<Exception> errorCallback) {
            var listControlDescriptor = (this.ControlDescriptor as ListControlDescriptorBase);
            var uiManager = this.DataContext as IUIManager;
            try {
                uiManager.CallControlDescriptorDelegate(() => {
                    try {
                        listControlDescriptor.OnDetailClose(result);
                        Dispatcher.SafeInvoke(() => {
                            if (callback != null) {
                                callback();
                            }
                        }, CancellationToken);
                    } catch (Exception e1) {
                        if (errorCallback != null) {
                            errorCallback(e1);
                        } else {
                            ShowMessage(e1);
                        }
                    }
                }, true, CancellationToken);
            } catch (Exception e2) {
                if (errorCallback != null) {
                    errorCallback(e2);
                } else {
                    ShowMessage(e2);
                }
            }
        }

        /// <summary>
        /// Does nothing when nothing is selected or the selected item has no generated container,
        /// e.g. a row virtualized out of view.
        /// </summary>
        internal void OpenDetail() {
            if (this.SelectedItem != null) {
                var item = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as ListItem;
                if (item != null) {
                    item.OpenDetail();
                }
            }
        }

        /// <summary>
        /// Mirrors OpenDetail: the close is sent to the selected row's container, if one has been
        /// generated.
        /// </summary>
        internal void CloseDetail() {
            if (this.SelectedItem != null) {
                var item = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as ListItem;
                if (item != null) {
                    item.CloseDetail();
                }
            }
        }

        /// <summary>
        /// True only when details are enabled, the source sits inside a RowItemDetailArea, and the
        /// ListViewBase found above the source is a different instance, such as a list nested in
        /// the detail. Input that resolves to this list itself returns false.
        /// </summary>
        protected bool IsMyInputForMyDetailArea(DependencyObject source) {
            RowItemDetailArea detailArea = WpfUtility.GetVisualParent<RowItemDetailArea>(source);
            if (!string.IsNullOrEmpty(DetailItemName) && detailArea != null) {
                var ownerListViewBase = WpfUtility.GetVisualParent<ListViewBase>(source);
                if (ownerListViewBase == this) {
                    return false;
                } else {
                    return true;
                }
            } else {
                return false;
            }
        }

        /// <summary>
        /// Hooks preview mouse and key handlers on the whole window so they see input before any
        /// element does. ReleaseInputOnWindow removes the same four handlers, so the two calls have
        /// to stay paired.
        /// </summary>
        private void LockInputOnWindow() {
            this.Dispatcher.SafeInvoke(() => {
                var window = Window.GetWindow(this);

                Mouse.AddPreviewMouseDownHandler(window, LockMouseHandler);
                Mouse.AddPreviewMouseUpHandler(window, LockMouseHandler);
                Keyboard.AddPreviewKeyDownHandler(window, LockPreviewKeyDownHandler);
                Keyboard.AddPreviewKeyUpHandler(window, LockPreviewKeyDownHandler);
            }, CancellationToken);
        }

        /// <summary>
        /// Registered for both key down and key up. Only input that IsMyInputForMyDetailArea
        /// accepts is examined. Key up is swallowed when CanHandleKeyboardInput refuses it, which
        /// the base implementation never does.
        /// </summary>
        private void LockPreviewKeyDownHandler(object sender, KeyEventArgs e) {
            if (mDisposed) {
                return;
            }

            if (IsMyInputForMyDetailArea(e.OriginalSource as DependencyObject)) {
                if (e.RoutedEvent == Keyboard.PreviewKeyUpEvent) {
                    if (!CanHandleKeyboardInput(e, Keyboard.PreviewKeyUpEvent)) {
                        e.Handled = true;
                    }
                }

                if (e.RoutedEvent == Keyboard.PreviewKeyDownEvent) {
                    // Keeps Tab inside the detail grid. With 5 columns, Tab on index 4 or
                    // Shift+Tab on index 0 is marked handled, so focus cannot leave the grid. A
                    // current column that is not a GridColumn is always blocked.
                    if (e.Key == Key.Tab) {
                        bool shifted = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
                        var detailGrid = WpfUtility.GetVisualParent<ESGrid>(e.OriginalSource as DependencyObject);
                        if (detailGrid != null) {
                            var item = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as ListItem;
                            if (item != null &&
                                item.IsDetailOpen &&
                                detailGrid.CurrentCell != null &&
                                detailGrid.CurrentCell != null) {
                                GridView view = detailGrid.CurrentCell.ParentGrid.View as GridView;
                                if (view != null) {
                                    var column = view.Columns.OfType<GridColumn>().FirstOrDefault(a => a.Definition == detailGrid.CurrentCell.ColumnDefinition);
                                    if (column != null) {
                                        var columnIndex = view.Columns.IndexOf(column);
                                        if ((columnIndex == 0 && shifted) || (columnIndex == view.Columns.Count - 1 && !shifted)) {
                                            e.Handled = true;
                                        }
                                    } else {
                                        e.Handled = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        internal void ReleaseInputOnWindow() {
            this.Dispatcher.SafeInvoke(() => {
                var window = Window.GetWindow(this);

                Mouse.RemovePreviewMouseDownHandler(window, LockMouseHandler);
                Mouse.RemovePreviewMouseUpHandler(window, LockMouseHandler);
                Keyboard.RemovePreviewKeyDownHandler(window, LockPreviewKeyDownHandler);
                Keyboard.RemovePreviewKeyUpHandler(window, LockPreviewKeyDownHandler);

                // Cleared together with the handlers, on the dispatcher, so the flag and the lock
                // change state at the same time.
                mContextOfItemWithDetailOpened = false;
            }, CancellationToken);
        }

        /// <summary>
        /// Swallows window mouse down and up events while a detail is open. Only a container found
        /// for mContextOfItemWithDetailOpened activates the lock. Clicks pass through when a nested
        /// modal is open, when they land in the detail area or on a scrollbar, on the window's
        /// close, minimize, maximize or restore buttons, or when the design-mode check allows them.
        /// </summary>
        private void LockMouseHandler(Object sender, MouseButtonEventArgs e) {
            if (mDisposed) {
                return;
            }

            var buttonItem = this.ItemContainerGenerator.ContainerFromItem(mContextOfItemWithDetailOpened) as ListItem;
            if (buttonItem != null) {
                if (!GetBehaviour().IsNestedModalOpened()) {
                    if (!buttonItem.HasClickedOnDetailArea(e) && !ClickOnScrollbar(e)) {
                        var buttonBase = WpfUtility.GetVisualParent<ButtonBase>(e.OriginalSource as DependencyObject);
                        if (buttonBase != null &&
                            (buttonBase.Command == SystemCommands.CloseWindowCommand ||
                            buttonBase.Command == SystemCommands.MinimizeWindowCommand ||
                            buttonBase.Command == SystemCommands.MaximizeWindowCommand ||
                            buttonBase.Command == SystemCommands.RestoreWindowCommand)) {
                            return;
                        } else {
                            if (HasClickedOnListViewBaseInDesignMode(e)) {
                                return;
                            } else {
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the clicked element's ListViewBase is in design mode, or the click is inside a
        /// GridAdorner, or any descendant ListViewBase of this list has design mode active. The
        /// last case holds wherever the click landed. A source that is not a DependencyObject gives
        /// false.
        /// </summary>
        private bool HasClickedOnListViewBaseInDesignMode(MouseButtonEventArgs e) {
            DependencyObject source = e.OriginalSource as DependencyObject;
            if (source != null) {
                ListViewBase lvb = WpfUtility.GetVisualParent<ListViewBase>(source);
                GridAdorner adorner = WpfUtility.GetVisualParent<GridAdorner>(source);
                ListViewBase lvbChild = WpfUtility.FindVisualChild<ListViewBase>(this, (a) => {
                    if (a != null) {
                        ListViewBase alias = (ListViewBase)a;
                        return alias.IsDesignModeActive;
                    } else {
                        return false;
                    }
                });
                if (lvb == null || !lvb.IsDesignModeActive) {
                    if (adorner == null) {
                        if (lvbChild == null || !lvbChild.IsDesignModeActive) {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any ScrollBar ancestor counts, including scrollbars of nested controls, so dragging any
        /// scrollbar is never blocked by the input lock.
        /// </summary>
        private bool ClickOnScrollbar(MouseButtonEventArgs e) {
            var source = e.OriginalSource as DependencyObject;
            if (source != null) {
                var scrollbar = WpfUtility.GetVisualParent<System.Windows.Controls.Primitives.ScrollBar>(source);
                if (scrollbar != null) {
                    return true;
                }
            }
            return false;
        }

        internal bool IsShortcut(Key key, ModifierKeys modifiers) {
            return WpfUtility.IsWindowShortcut(GetBehaviour(), key, modifiers);
        }

        /// <summary>
        /// Extension point for key-up filtering inside a nested detail list; returning false makes
        /// LockPreviewKeyDownHandler swallow the key up.
        /// </summary>
        protected virtual bool CanHandleKeyboardInput(KeyEventArgs e, RoutedEvent keyboardEvent) {
            return true;
        }

        /// <summary>
        /// After the behaviour cancels the content, OnDetailClose runs with a null result. There is
        /// no success callback here, and errors are shown with ShowMessage.
        /// </summary>
        internal void CancelRowDetail(IDisposable content) {
            GetBehaviour().CancelRowDetail(content, () => {
                var listControlDescriptor = this.ControlDescriptor as ListControlDescriptorBase;
                if (listControlDescriptor != null && listControlDescriptor.OnDetailClose != null) {
                    CallDetailCloseOnUIManager(null, null, ShowMessage);
                }
            });
        }

        /// <summary>
        /// Uses the computed visibility, which reflects the scrollbar actually shown after layout
        /// rather than an Auto setting. False when there is no main scroll viewer.
        /// </summary>
        internal bool IsHorizontalScrollbarVisible() {
            if (mMainScrollViewer != null) {
                if (mMainScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }

        internal bool IsVerticalScrollbarVisible() {
            if (mMainScrollViewer != null) {
                if (mMainScrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }

        public bool AllowFilterBar {
            get {
                return mAllowFilterBar;
            }
            set {
                if (mAllowFilterBar != value) {
                    mAllowFilterBar = value;
                }
            }
        }

        /// <summary>
        /// mFilters stays the working list; reading and writing this property converts to and from
        /// DataParameters through the helper methods.
        /// </summary>
        public DataParameters Filters {
            get {
                return GetDataParametersFromFilter(mFilters);
            }
            set {
                SetDataParametersToFilter(value);
            }
        }

        /// <summary>
        /// Only acts for a GridView with a timer and a main scroll viewer, outside design mode and
        /// when not hosted. Handlers are always removed first, so repeated calls never attach
        /// twice, and passing false leaves them detached. Boxes without a Definition become
        /// read-only and get key and focus handlers but not the lost-focus handlers that apply a
        /// filter.
        /// </summary>
        protected void EnsureFilterBarHandler(bool hookHandler) {
            GridView gridView = this.View as GridView;
            if (gridView != null &&
                mFilterBoxTimer != null && 
                mMainScrollViewer != null &&
                !WpfUtility.IsDesignMode(this) && !IsHosted()) {
                IFilterBox filterBox = null;

                if (mFilterBoxTimer.IsEnabled) {
                    mFilterBoxTimer.Stop();
                }
                mFilterBoxTimer.Tick -= mFilterBoxTimer_Tick;
                // The tick handler is detached and reattached around the interval change, so it
                // stays attached exactly once and fires 1000 ms after the timer is started.
                mFilterBoxTimer.Interval = TimeSpan.FromMilliseconds(1000);
                mFilterBoxTimer.Tick += mFilterBoxTimer_Tick;

                foreach (var column in gridView.Columns.OfType<IFilterColumn>().Where(a => a.UIControl != null)) {
                    filterBox = column.UIControl.FilterBox;

                    if (filterBox != null) {
                        filterBox.IsReadOnly = (filterBox.Definition == null);
                        Control element = filterBox as Control;

                        if (element != null) {
                            element.PreviewLostKeyboardFocus -= box_PreviewLostKeyboardFocus;
                            element.LostKeyboardFocus -= box_LostKeyboardFocus;
                            element.PreviewKeyDown -= box_PreviewKeyDown;
                            element.GotKeyboardFocus -= box_GotKeyboardFocus;
                            if (hookHandler) {
                                if (!filterBox.IsReadOnly) {
                                    element.PreviewLostKeyboardFocus += box_PreviewLostKeyboardFocus;
                                    element.LostKeyboardFocus += box_LostKeyboardFocus;
                                }
                                element.PreviewKeyDown += box_PreviewKeyDown;
                                element.GotKeyboardFocus += box_GotKeyboardFocus;
                            }
                        }
                        // Set once per box that has a FilterBox; if no column has one, the flag
                        // keeps its previous value.
                        mFilterBoxHandlerInitialized = hookHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the timer first so each start yields a single tick. The box to filter comes from
        /// the timer's Tag. First-row focusing stays off until FilterBoxGetFocus sees regenerated
        /// containers, and keyboard focus then returns to the box's editor.
        /// </summary>
        void mFilterBoxTimer_Tick(object sender, EventArgs e) {
            mFilterBoxTimer.Stop();
            if (mDisposed) {
                return;
            }
            FilterBox currentBox = mFilterBoxTimer.Tag as FilterBox;

            if (currentBox != null) {
                mCanFocusFirstRowAfterStatusChanged = false;
                ApplyFilterValue(currentBox);
                this.ItemContainerGenerator.StatusChanged += FilterBoxGetFocus;

                currentBox.EditingControl.Focus();
            }
        }

        /// <summary>
        /// Waits for the ContainersGenerated status, then unsubscribes itself. First-row focusing
        /// is re-enabled at Background priority, so higher-priority dispatcher work queued by the
        /// regeneration runs first.
        /// </summary>
        private void FilterBoxGetFocus(object sender, EventArgs e) {
            if (this.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated) {
                this.ItemContainerGenerator.StatusChanged -= FilterBoxGetFocus;
                Dispatcher.SafeBeginInvoke(() => {
                    mCanFocusFirstRowAfterStatusChanged = true;
                }, DispatcherPriority.Background, CancellationToken);
            }

        }

        /// <summary>
        /// Focus moving to a control inside the same filter box applies nothing. For combo filters,
        /// focus moving into the box's own combo items is also ignored when the stored value and
        /// the box value match as strings, e.g. stored 3 and box value "3". Every other focus loss
        /// applies the filter.
        /// </summary>
        private void box_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            var box = sender as FilterBox;

            if (e.NewFocus is IControlBinding
                && box == WpfUtility.GetVisualParent<FilterBox>(e.NewFocus as Control)
                ) {
                return;
            }

            if (e.NewFocus is ComboBoxItem
                && box.Definition is ComboDefinition) {
                var comboBox = ItemsControl.ItemsControlFromItemContainer((ComboBoxItem)e.NewFocus) as ESComboBox;
                if (comboBox != null) {
                    if (box.EditingControl == comboBox) {
                        var filterBarValue = mFilters.FirstOrDefault(a => a.Definition.RealBindingName == box.Definition.RealBindingName);
                        if (filterBarValue != null) {
                            if ((Convert.ToString(filterBarValue.Value)
                                == Convert.ToString(box.Value))
                                ) {
                                return;
                            }
                        }
                    }
                }
            }

            ApplyFilterValue(box);
        }

        

        /// <summary>
        /// Applies the selected filter operator to the box and then runs the shared validation and
        /// filtering step.
        /// </summary>
        private void ApplyFilterValue(FilterBox box) {
            box.ApplyOperator(box.FilterOperator, false);
            ApplyFilterCore(box);
        }

        /// <summary>
        /// False only when there is no active condition and the list either has no ItemsSource or
        /// no items. With an active condition it stays true even for an empty list, so clearing the
        /// last condition still re-filters.
        /// </summary>
        private bool HasConditionOrItemsToFilter() {
            if (GetFilterCondition().Count == 0) {
                if (this.ItemsSource == null || this.Items.Count == 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 本來應該只有 一個比較好，但因為同時修改OPERATOR及VALUE時會造成兩次過濾，所以特別寫了這個共用的方法
        /// </summary>
        /// <param name="box"></param>
        internal void ApplyFilterCore(FilterBox box) {
            IControlBinding uiControl = box.EditingControl as IControlBinding;
            if (uiControl != null) {
                uiControl.Validate(isValid => {
                    if (isValid) {
                        try {
                            // Filtering needs a changed box and either ForceReadValues or
                            // something to filter. An unchanged box instead consumes a pending
                            // go-to-first-row request.
                            if (box.FilterChanged && (box.ForceReadValues || HasConditionOrItemsToFilter())) {
                                // A Between filter whose second bound still holds its default
                                // value waits, so a half-entered range filters nothing.
                                if (box.Operator == Operator.Between && DBHelper.IsDefaultValues(box.OtherValue)) {
                                    return;
                                }
                                ApplyFilterOnProperty(box);
                            } else {
                                if (mGoToFirstRowAfterLoading) {
                                    mGoToFirstRowAfterLoading = false;
                                    if (this.Items.Count > 0) {
                                        GoToFirstRow();
                                    }
                                }
                            }
                        } catch (Exception e) {
                            // The exception gets the box's binding name, or "null" when there is
                            // no Definition, and is rethrown unchanged.
                            if (box.Definition != null) {
                                e.AddInfo("FilterBox.Definition", box.Definition.RealBindingName);
                            } else {
                                e.AddInfo("FilterBox.Definition", "null");
                            }
                            throw;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Selects the container at index 0 only if it has been generated. Keyboard focus moves
        /// there only when the list is not hosted and is paged.
        /// </summary>
        private void GoToFirstRow() {
            if (this.Items.Count > 0) {
                var listItem = this.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem;
                if (listItem != null) {
                    listItem.IsSelected = true;
                    if (!IsHosted() && PagerSource != null) {
                        listItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Records the applied value and second value on the box, copies the box state into the
        /// matching mFilters entry, and re-runs all filters.
        /// </summary>
        private void ApplyFilterOnProperty(FilterBox currentBox) {
            currentBox.LastValue = currentBox.Value;
            currentBox.LastOtherValue = currentBox.OtherValue;
            SetFilterBarValueForProperty(currentBox.Definition.RealBindingName, currentBox.Value, currentBox.Operator, currentBox.OtherValue, currentBox.LikePattern);
            ExecuteFilters();
        }

        /// <summary>
        /// Raises the filter-bar changed event, then filters in one of two ways. With a pager, the
        /// timer is stopped and mFilters goes to the pager; only the before hook runs. Otherwise,
        /// when conditions and rows exist, a predicate is set as the collection view's Filter. With
        /// no conditions or no rows, the source saved before filtering is restored.
        /// </summary>
        private void ExecuteFilters() {
            var eventArgs = new FilterBarEventArgs(mFilters);
            OnFilterBarValueChanged(eventArgs);

            var conditions = GetFilterCondition();
            if (PagerSource != null) {
                OnBeforeApplyFilterOnItems(conditions);
                mFilterBoxTimer.Stop();
                ApplyFilterToPager(mFilters);
            } else {
                var bindingList = GetBindingList(null);
                var type = TypeHelper.GetRowType(bindingList);
                try {
                    if (conditions.Count > 0 && bindingList.Count > 0) {
                        // If ItemsSource is not already a ListCollectionView, it is replaced by
                        // one that wraps it; the original is saved for later restoring.
                        // mExecutingFilterOnPagerSource is set only while the swap runs.
                        ICollectionView defaultView = this.ItemsSource as ListCollectionView;
                        if (defaultView == null) {
                            this.mExecutingFilterOnPagerSource = true;
                            this.SetCurrentValue(ItemsSourceProperty, SaveItemsSourceAndCreateListCollectionView(this.ItemsSource));
                            this.mExecutingFilterOnPagerSource = false;
                        }

                        // For an ItemsSource that is already a collection view, WPF returns that
                        // same view here, so the filter goes on the wrapper.
                        defaultView = CollectionViewSource.GetDefaultView(this.ItemsSource);
                        if (defaultView.CanFilter) {
                            Delegate predicate = null;
                            var dataView = bindingList as System.Data.DataView;
                            // DataView rows and typed rows need different predicate builders; both
                            // yield a Delegate taking one row.
                            if (dataView != null) {
                                predicate = LinqHelper.CreatePredicate(dataView, conditions);
                            } else {
                                predicate = LinqHelper.CreatePredicate(type, conditions);
                            }
                            OnBeforeApplyFilterOnItems(conditions);
                            // The predicate is called through DynamicInvoke for every item the
                            // view evaluates, and its result is cast to bool.
                            defaultView.Filter = (x) => {
                                return (bool)predicate.DynamicInvoke(x);
                            };
                            OnAfterApplyFilterOnItems(conditions);
                        }
                    } else {
                        OnBeforeApplyFilterOnItems(conditions);
                        SetCurrentValue(ItemsSourceProperty, mSourceBeforeShowFilters);
                        OnAfterApplyFilterOnItems(conditions);
                    }

                } catch (Exception e) {
                    // The debug text starts with the row type, then one line per condition, e.g.
                    // "condition 1: Price Between 10 AND 20". Operators outside the listed cases
                    // show only property and operator.
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine("rowType: " + (type == null ? "null" : type.FullName));
                    if (conditions.Count > 0) {
                        e.AddInfo("conditions", conditions.Count.ToString());
                        int i = 0;
                        string text = null;
                        foreach (var condition in conditions) {
                            text = condition.Property + " " + condition.Operator.ToString() + " ";
                            switch (condition.Operator) {
                            case Operator.Equal:
                            case Operator.NotEqual:
                            case Operator.Greater:
                            case Operator.GreatEqual:
                            case Operator.Less:
                            case Operator.LessEqual:
                            case Operator.StartsWith:
                            case Operator.Like:
                                text += Convert.ToString(condition.Value);
                                break;
                            case Operator.Between:
                                text += Convert.ToString(condition.Value) + " AND " + Convert.ToString(condition.OtherValue);
                                break;
                            default:
                                break;
                            }
                            builder.AppendLine(string.Format("condition {0}: {1}", i, text));
                            i++;
                        }

                        e.AddDebugData(builder.ToString());
                        builder.Clear();
                    } else {
                        e.AddInfo("conditions", "0");
                    }
                    throw;
                }

            }
        }

        /// <summary>
        /// Returns an empty list when mFilters is null. A combo entry is kept unless its value
        /// converts to short.MinValue, and array values are always kept. A decimal entry is kept
        /// even with a default value when its filter box uses the Empty operator; any other entry
        /// is kept only when it is not at its default value.
        /// </summary>
        internal List<LinqCondition> GetFilterCondition() {
            if (mFilters == null) {
                return new List<LinqCondition>();
            }
            return mFilters.Where(a => {
                if (a.Definition is ComboDefinition) {
                    return Convert.ToInt16(a.Value) != short.MinValue;
                } else {
                    if (a.Value != null) {
                        if (a.Value.GetType().IsArray) {
                            return true;
                        }
                    }
                    if (a.Definition.GetDataType() == DataType.Decimal) {
                        // Finds the grid column bound to the same definition, to read its filter
                        // box operator.
                        var column = ((GridView)this.View).Columns.OfType<IBindingColumn>().FirstOrDefault(b => b.Definition == a.Definition) as IFilterColumn;
                        if (column != null && column.UIControl != null) {
                            var filterBox = column.UIControl.FilterBox as FilterBox;
                            if (filterBox != null && filterBox.FilterOperator == FilterOperator.Empty) {
                                return true;
                            }
                        }
                    }
                    return !a.IsDefaultValue;
                }
            })
            .Select(a => new LinqCondition {
                Property = a.Definition.Property,
                Operator = a.Operator,
                Value = a.Value,
                OtherValue = a.OtherValue,
                LikePattern = a.LikePattern,
                DataType = a.Definition.GetDataType(),
            }).ToList();
        }

        /// <summary>
        /// Called before items are filtered locally or sent to the pager.
        /// </summary>
        protected virtual void OnBeforeApplyFilterOnItems(List<LinqCondition> conditions) {
        }

        /// <summary>
        /// Called after the local filter is set or the saved source is restored; the pager path
        /// never calls it.
        /// </summary>
        protected virtual void OnAfterApplyFilterOnItems(List<LinqCondition> conditions) {
        }

        /// <summary>
        /// Does nothing when there are no filter entries. Otherwise the property must have an entry
        /// with that RealBindingName, or First throws InvalidOperationException. The entry's value,
        /// operator, second value and like pattern are overwritten together.
        /// </summary>
        private void SetFilterBarValueForProperty(string propertyName, object value, Operator op, object otherValue, string likePattern) {
            if (mFilters.Count() == 0) {
                return;
            }
            var item = mFilters.First(a => a.Definition.RealBindingName == propertyName);
            item.Value = value;
            item.Operator = op;
            item.OtherValue = otherValue;
            item.LikePattern = likePattern;
        }
    }

}
