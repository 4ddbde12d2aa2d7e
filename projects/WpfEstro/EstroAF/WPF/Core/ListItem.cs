/*
 * A WPF list view row that adds an expandable detail area under its grid cells, with an OK/Cancel
 * toolbar and designer option menus, and repaints its colours from theme resources as selection,
 * focus, error and copy selection change. OnApplyTemplate looks up the named template parts, wires
 * their events and gives the detail area a back-reference to this row. After that, all work goes
 * through those cached parts and through the owning ListViewBase, which loads, closes, cancels and
 * sizes details and supplies the cancellation token. Checking the detail button opens the detail,
 * either inline or modally. Closing asks the owner first and only then resets the button and
 * disposes the content. EnsureVisualState is the one repaint path that every state change calls,
 * and Dispose unhooks the handlers and tears down the content, cells and template.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Implements IDisposable so the owner can tear the row down explicitly; after Dispose,
    /// mIsDisposed makes the toggle handler and pending LoadDetail callbacks return early.
    /// </summary>
    public class ListItem : ListViewItem, IDisposable
    {
        /// <summary>
        /// Selected background, resolved once in InitResources from the Control.Background.Focused
        /// resource; EnsureVisualState replaces it with the inactive selection brush when selection
        /// isn't active or focus is elsewhere.
        /// </summary>
        private Brush mBackgroundSelected = null;
        /// <summary>
        /// Template border named Bounds; its Background and BorderBrush carry every row colour, and
        /// when the template lacks it no row background is painted at all.
        /// </summary>
        protected Border mBounds = null;
        protected GridViewRowPresenter mPartRowPresenter = null;
        /// <summary>
        /// While true, EnsureVisualState leaves the background alone so the error brush from
        /// EnsureErrorBackground stays visible; only the copy-selection brush still overrides it.
        /// </summary>
        private bool mHasError = false;
        /// <summary>
        /// When set, the copy-selection brush wins over every other background choice in
        /// EnsureVisualState, error included.
        /// </summary>
        private bool mIsSelectedForCopy = false;

        /// <summary>
        /// IsChecked on this toggle is the single record of whether the detail is open; both
        /// Checked and Unchecked route to PartDetailButton_CheckedOrUnchecked.
        /// </summary>
        private RowItemDetaiButton mPartDetailButton = null;
        private RowItemDetailArea mPartDetailArea = null;
        private Panel mPartDetailToolbar = null;
        private ImageIcon mPartDetailOkButton = null;
        private ImageIcon mPartDetailCancelButton = null;
        private Rectangle mPartDetailButtonSeparator = null;
        private ToggleButton mBtnDesignerOptions = null;
        private ContextMenu mCtxDesignerOptions = null;
        private MenuItem mPartDetailColumnConfigurator = null;
        private MenuItem mPartDetailFormatCondition = null;

        /// <summary>
        /// Blocks re-entry into CloseDetailCore while the owner's DetailClosed request is pending;
        /// both the result callback and the error callback clear it.
        /// </summary>
        private bool mIsClosingDetail = false;
        /// <summary>
        /// Set first thing in Dispose and checked by handlers and callbacks that can still run
        /// after the row has been torn down.
        /// </summary>
        private bool mIsDisposed = false;

        /// <summary>
        /// Points the default style key at this type, so the ListItem style rather than the
        /// ListViewItem style supplies the template with the PART_ names OnApplyTemplate looks up.
        /// </summary>
        static ListItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListItem), new FrameworkPropertyMetadata(typeof(ListItem)));
        }

        public ListItem()
        {
            // At runtime the minimum height follows the theme's content height; the designer gets
            // a fixed 18.
            if (!Pellarex.EstroAF.WPF.WpfUtility.IsDesignMode(this))
            {
                MinHeight = ControlTheme.ThemedResources.ContentHeight;
            }
            else
            {
                MinHeight = 18;
            }
        }

        /// <summary>
        /// The owner's token, or CancellationToken.None before the row is attached; it is passed to
        /// every SafeInvoke and SafeBeginInvoke call in this class.
        /// </summary>
        internal System.Threading.CancellationToken CancellationToken
        {
            get
            {
                if (mOwner != null)
                {
                    return mOwner.CancellationToken;
                }
                return System.Threading.CancellationToken.None;
            }
        }

        private ListViewBase mOwner = null;

        /// <summary>
        /// Set by the owning list and cleared by Dispose after SizeChanged is unhooked. The detail
        /// handlers and OnApplyTemplate dereference it directly, so it must be set before the
        /// template is applied when the template has a detail button.
        /// </summary>
        internal ListViewBase Owner
        {
            get
            {
                return mOwner;
            }
            set
            {
                mOwner = value;
            }
        }

        /// <summary>
        /// Repaints only on an actual change: turning the error on paints the error brush, and the
        /// EnsureVisualState that follows keeps it; turning it off lets EnsureVisualState restore
        /// the normal colours.
        /// </summary>
        internal bool HasError
        {
            get
            {
                return mHasError;
            }
            set
            {
                if (mHasError != value)
                {
                    mHasError = value;

                    EnsureErrorBackground();
                }
            }
        }

        /// <summary>
        /// A template without the detail button, or an indeterminate (null) check state, both count
        /// as closed.
        /// </summary>
        public bool IsDetailOpen
        {
            get
            {
                if (mPartDetailButton != null)
                {
                    if (mPartDetailButton.IsChecked != null)
                    {
                        return mPartDetailButton.IsChecked.Value;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The content of the row's detail area; null, and not settable, when the template has no
        /// detail area.
        /// </summary>
        public object DetailContent
        {
            get { return mPartDetailArea?.Content; }
            set
            {
                if (mPartDetailArea != null)
                {
                    mPartDetailArea.Content = value;
                }
            }
        }

        /// <summary>
        /// Repaints through the dispatcher only when the value changes, so setting the same value
        /// again does nothing.
        /// </summary>
        public bool IsSelectedForCopy
        {
            get
            {
                return mIsSelectedForCopy;
            }
            set
            {
                if (mIsSelectedForCopy != value)
                {
                    mIsSelectedForCopy = value;

                    this.Dispatcher.SafeInvoke(new Action(EnsureVisualState), CancellationToken);
                }
            }
        }

        internal GridViewRowPresenter RowPresenter
        {
            get
            {
                return mPartRowPresenter;
            }
        }

        /// <summary>
        /// Resources are resolved before the template is applied, so EnsureVisualState already has
        /// the selected brush on its first run. DataContextChanged is hooked only at runtime, and
        /// Dispose removes it.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            InitResources();

            if (!Pellarex.EstroAF.WPF.WpfUtility.IsDesignMode(this))
            {
                this.DataContextChanged += new DependencyPropertyChangedEventHandler(ListItem_DataContextChanged);
            }
        }

        /// <summary>
        /// Repaints after the row gets a new data context.
        /// </summary>
        private void ListItem_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            this.Dispatcher.SafeInvoke(() => { EnsureVisualState(); }, CancellationToken);
        }

        /// <summary>
        /// Every part lookup is optional, and a missing part only skips its own wiring. Event
        /// wiring happens only outside the designer, while the closing EnsureVisualState runs in
        /// both modes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartRowPresenter = this.Template.FindName("PART_GridViewRowPresenter", this) as GridViewRowPresenter;
            mBounds = this.Template.FindName("Bounds", this) as Border;

            mPartDetailButton = this.Template.FindName("PART_RowItemDetail", this) as RowItemDetaiButton;
            mPartDetailArea = this.Template.FindName("PART_RowItemDetailArea", this) as RowItemDetailArea;
            mPartDetailToolbar = this.Template.FindName("PART_DetailToolbar", this) as Panel;
            mPartDetailOkButton = this.Template.FindName("PART_DetailOkButton", this) as ImageIcon;
            mPartDetailCancelButton = this.Template.FindName("PART_DetailCancelButton", this) as ImageIcon;
            mPartDetailButtonSeparator = this.Template.FindName("PART_DetailButtonSeparator", this) as Rectangle;
            mBtnDesignerOptions = this.Template.FindName("PART_BtnDesignerOptions", this) as ToggleButton;
            mCtxDesignerOptions = this.Template.FindName("PART_CtxDesignerOptions", this) as ContextMenu;
            mPartDetailColumnConfigurator = this.Template.FindName("PART_DetailColumnConfigurator", this) as MenuItem;
            mPartDetailFormatCondition = this.Template.FindName("PART_DetailConditionFormatting", this) as MenuItem;

            base.OnApplyTemplate();

            if (!Pellarex.EstroAF.WPF.WpfUtility.IsDesignMode(this))
            {
                if (mPartDetailButton != null)
                {
                    mPartDetailButton.Checked += new RoutedEventHandler(PartDetailButton_CheckedOrUnchecked);
                    mPartDetailButton.Unchecked += new RoutedEventHandler(PartDetailButton_CheckedOrUnchecked);

                    // The owner's DetailButtonWidth sizes the button, and a value of zero or less
                    // collapses it.
                    mPartDetailButton.Visibility = (Owner.DetailButtonWidth > 0 ? Visibility.Visible : Visibility.Collapsed);
                    mPartDetailButton.Width = Owner.DetailButtonWidth;

                    // In the owner's design mode the detail button is disabled, so the detail
                    // can't be toggled from this row.
                    if (this.Owner.IsDesignModeActive)
                    {
                        mPartDetailButton.IsEnabled = false;
                    }
                }

                if (this.mPartDetailArea != null)
                {
                    mPartDetailArea.Owner = this;
                }

                if (this.mPartDetailToolbar != null)
                {
                    // The toolbar stays hidden until an inline detail has loaded; Hidden, unlike
                    // Collapsed, keeps its layout space.
                    mPartDetailToolbar.Visibility = Visibility.Hidden;
                }

                if (mPartDetailOkButton != null)
                {
                    mPartDetailOkButton.Cursor = System.Windows.Input.Cursors.Hand;
                    mPartDetailOkButton.PreviewMouseUp += DetailButtonOkCancel_PreviewMouseUp;
                }

                if (mPartDetailCancelButton != null)
                {
                    mPartDetailCancelButton.Cursor = System.Windows.Input.Cursors.Hand;
                    mPartDetailCancelButton.PreviewMouseUp += DetailButtonOkCancel_PreviewMouseUp;
                }

                if (mBtnDesignerOptions != null)
                {
                    mBtnDesignerOptions.Click += BtnDesignerOptions_Click;
                    mBtnDesignerOptions.ContextMenuOpening += BtnDesignerOptions_ContextMenuOpening;
                }

                if (mCtxDesignerOptions != null && mBtnDesignerOptions != null)
                {
                    // Anchors the designer options menu to its toggle so the menu opens beside it.
                    mCtxDesignerOptions.PlacementTarget = mBtnDesignerOptions;
                }

                if (mPartDetailColumnConfigurator != null)
                {
                    // Whether the item is really enabled also depends on the user's
                    // GridPersonalizationDeny flag; see SetEnableOnDetailColumnConfigurator.
                    SetEnableOnDetailColumnConfigurator(true);

                    mPartDetailColumnConfigurator.Click += new RoutedEventHandler(PartDetailColumnConfiguratorContainer_Clicked);
                }

                if (mPartDetailFormatCondition != null)
                {
                    mPartDetailFormatCondition.IsEnabled = true;

                    mPartDetailFormatCondition.Click += PartDetailFormatCondition_Clicked;
                }
            }

            EnsureVisualState();
        }

        /// <summary>
        /// Opens the designer options menu on a normal click.
        /// </summary>
        private void BtnDesignerOptions_Click(object sender, RoutedEventArgs e)
        {
            if (mCtxDesignerOptions != null)
            {
                mCtxDesignerOptions.IsOpen = true;
            }
        }

        /// <summary>
        /// Marking the event handled stops the default right-click opening, so the menu opens only
        /// through Click.
        /// </summary>
        private void BtnDesignerOptions_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Disables the item while the owner's format-conditions dialog runs, then re-enables and
        /// unchecks it as soon as OpenDetailFormatConditions returns. The detail content is passed
        /// as a UserControl, or as null when it is some other type.
        /// </summary>
        private void PartDetailFormatCondition_Clicked(object sender, RoutedEventArgs e)
        {
            Dispatcher.SafeInvoke(() =>
            {
                this.mPartDetailFormatCondition.IsEnabled = false;

                this.Owner.OpenDetailFormatConditions(this.mPartDetailArea.Content as UserControl);

                this.mPartDetailFormatCondition.IsEnabled = true;

                this.mPartDetailFormatCondition.IsChecked = false;
            }, CancellationToken);
        }

        /// <summary>
        /// The configurator is enabled only when asked to be and the current user's
        /// GridPersonalizationDeny is false. For example, enabled=true with deny=true still leaves
        /// it disabled.
        /// </summary>
        private void SetEnableOnDetailColumnConfigurator(bool enabled)
        {
            mPartDetailColumnConfigurator.IsEnabled = (enabled && Pellarex.EstroAF.Core.UserContextCore.Current.UserSecurity.GridPersonalizationDeny == false);
        }

        /// <summary>
        /// Unlike the format-conditions item, this one is re-enabled through a completion callback
        /// handed to the owner and marshalled back through the dispatcher, so it stays disabled
        /// until the configurator reports that it is done.
        /// </summary>
        private void PartDetailColumnConfiguratorContainer_Clicked(object sender, RoutedEventArgs e)
        {
            Dispatcher.SafeInvoke(() =>
            {
                SetEnableOnDetailColumnConfigurator(false);

                this.Owner.OpenDetailColumnConfigurator(this.mPartDetailArea.Content as UserControl, new Action(() =>
                {
                    this.Dispatcher.SafeInvoke(() => { SetEnableOnDetailColumnConfigurator(true); }, CancellationToken);
                }));
            }, CancellationToken);
        }

        /// <summary>
        /// OK closes through the owner's DetailClosed check, and Cancel discards through
        /// CancelRowDetail. Marking the event handled stops any further handling of that mouse-up.
        /// </summary>
        private void DetailButtonOkCancel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender == mPartDetailOkButton)
            {
                e.Handled = true;

                CloseDetail();
            }

            if (sender == mPartDetailCancelButton)
            {
                e.Handled = true;

                Cancel();
            }
        }

        /// <summary>
        /// Forwards to the owner, and returns NaN while the row is detached.
        /// </summary>
        internal double GetVisibileWidth()
        {
            if (mOwner != null)
            {
                return mOwner.GetVisibileWidth();
            }
            return double.NaN;
        }

        /// <summary>
        /// The central open and close path: checking the button opens the detail and unchecking
        /// closes it. It returns early after Dispose, without an owner, or in the owner's design
        /// mode, and does nothing unless the detail area, button, OK and Cancel parts all exist.
        /// </summary>
        private void PartDetailButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            if (mIsDisposed) return;

            if (this.Owner == null || this.Owner.IsDesignModeActive)
            {
                return;
            }

            if (mPartDetailArea != null && mPartDetailButton != null && mPartDetailOkButton != null && mPartDetailCancelButton != null)
            {
                if (mOwner != null && !mOwner.IsDesignModeActive)
                {
                    if (mPartDetailButton.IsChecked != null && mPartDetailButton.IsChecked.Value)
                    {
                        // While the detail loads, the toggle and both toolbar buttons stay
                        // disabled so the user can't toggle again or confirm a half-loaded detail;
                        // each LoadDetail callback enables them again.
                        mPartDetailButton.IsEnabled = false;

                        mPartDetailOkButton.IsEnabled = false;
                        mPartDetailCancelButton.IsEnabled = false;

                        SetEnableOnDetailColumnConfigurator(false);

                        // Opening selects and focuses the row so it shows the selected colours.
                        this.IsSelected = true;

                        this.Focus();

                        // Modal mode passes null instead of this row to LoadDetail. When the
                        // callback runs, the button is unchecked again because the detail lives
                        // outside the row, and the resulting Unchecked event does nothing in modal
                        // mode. OK is enabled only when the owner isn't browsing; otherwise it is
                        // dimmed to half opacity.
                        if (mOwner.OpenDetailInModalWindow)
                        {
                            mOwner.LoadDetail(null, this.DataContext, (x =>
                            {
                                if (mIsDisposed) return;

                                mPartDetailButton.IsEnabled = true;
                                mPartDetailButton.IsChecked = false;

                                mPartDetailOkButton.IsEnabled = (mOwner.IsBrowsing == false);
                                mPartDetailOkButton.Opacity = (mOwner.IsBrowsing == false ? 1 : 0.5);
                                mPartDetailCancelButton.IsEnabled = true;
                            }));
                        }
                        else
                        {
                            // Inline mode shows a loading state first. After SafeSleep(100), the
                            // area and toolbar become visible only if the button is still checked
                            // and the row isn't disposed, so toggling off during the delay leaves
                            // them hidden.
                            mPartDetailArea.IsLoading = true;

                            this.Dispatcher.SafeSleep(100, new Action(() =>
                            {
                                if (mPartDetailButton != null)
                                {
                                    if (mPartDetailButton.IsChecked != null)
                                    {
                                        if (mPartDetailButton.IsChecked.Value)
                                        {
                                            if (mOwner != null && mIsDisposed == false)
                                            {
                                                if (mPartDetailArea != null)
                                                {
                                                    mPartDetailArea.Visibility = Visibility.Visible;
                                                }
                                                if (mPartDetailToolbar != null)
                                                {
                                                    // The toolbar is shown only when the owner asks for
                                                    // Visible; an owner value of Hidden or Collapsed
                                                    // collapses it here.
                                                    mPartDetailToolbar.Visibility = (mOwner.DetailToolbarVisibility == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed);
                                                }
                                            }
                                        }
                                    }
                                }
                            }));

                            // The callback gets the loaded content, which may be null. A
                            // FrameworkElement is sized to the viewport width minus the button
                            // width minus 2 (800 - 24 - 2 = 774), and its height is fitted once it
                            // loads. SizeChanged is removed before it is added so that repeated
                            // opens keep only one handler.
                            mOwner.LoadDetail(this, this.DataContext, new Action<object>((uc =>
                            {
                                if (mIsDisposed) return;

                                var element = uc as System.Windows.FrameworkElement;
                                if (element != null)
                                {
                                    var viewPort = mOwner.GetViewportSize();
                                    if (viewPort != Size.Empty)
                                    {
                                        element.Width = viewPort.Width - mPartDetailButton.ActualWidth - 2;
                                        element.Loaded += Element_Loaded;
                                        mOwner.SizeChanged -= Owner_SizeChanged;
                                        mOwner.SizeChanged += Owner_SizeChanged;
                                    }
                                }
                                // NaN puts the row back on automatic height so it can grow around
                                // the detail.
                                this.Height = Double.NaN;

                                mPartDetailArea.Content = uc;
                                mPartDetailArea.IsLoading = false;

                                // Null content means there is nothing to show, so the button is
                                // reset. Unchecking it raises Unchecked, which runs the closing
                                // branch below and hides the area.
                                if (uc == null)
                                {
                                    mPartDetailButton.IsChecked = false;
                                    mPartDetailButton.IsEnabled = true;
                                }
                                else
                                {
                                    // With a visible owner toolbar the button stays disabled, so
                                    // the detail can only be left through OK or Cancel; otherwise
                                    // the button itself closes it.
                                    mPartDetailButton.IsEnabled = (mOwner.DetailToolbarVisibility != Visibility.Visible);

                                    var userControl = uc as UserControl;

                                    if (userControl != null)
                                    {
                                        // The column configurator is enabled only when the loaded
                                        // content hosts at least one nested ListViewBase.
                                        var listViews = WpfUtility.FindChildrenControls<ListViewBase>(userControl.Content as DependencyObject);

                                        if (listViews != null && listViews.Length > 0)
                                        {
                                            SetEnableOnDetailColumnConfigurator(true);
                                        }
                                    }
                                }

                                mPartDetailOkButton.IsEnabled = (mOwner.IsBrowsing == false);
                                mPartDetailOkButton.Opacity = (mOwner.IsBrowsing == false ? 1 : 0.5);
                                mPartDetailCancelButton.IsEnabled = true;
                            })));
                        }
                    }
                    else
                    {
                        // An inline close hides the area and toolbar and keeps the row selected.
                        // Only when the owner's toolbar visibility is Collapsed does unchecking
                        // ask the owner to close; in toolbar mode, OK reaches CloseDetailCore
                        // first, and that unchecks the button once the close succeeds.
                        if (mOwner.OpenDetailInModalWindow == false)
                        {
                            mPartDetailArea.Visibility = Visibility.Hidden;
                            mPartDetailToolbar.Visibility = Visibility.Hidden;

                            this.IsSelected = true;

                            if (mOwner.DetailToolbarVisibility == Visibility.Collapsed)
                            {
                                CloseDetailCore();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once and then unhooks itself. It sets the content height to the detail area's
        /// actual height minus 2, floored at zero: an area of 300 gives 298, and an area of 1 gives
        /// 0.
        /// </summary>
        private void Element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            element.Loaded -= Element_Loaded;

            if (mOwner != null && mPartDetailArea != null && mPartDetailButton != null)
            {
                element.Height = Math.Max(mPartDetailArea.ActualHeight - 2, 0);
            }
        }

        /// <summary>
        /// Re-fits the content width whenever the owner resizes, deferred through SafeBeginInvoke.
        /// This path subtracts 8 more than the first sizing does: a viewport of 800 with a 24-wide
        /// button gives 800 - 24 - 8 - 2 = 766.
        /// </summary>
        private void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (mOwner != null && mPartDetailArea != null && mPartDetailButton != null)
            {
                this.Dispatcher.SafeBeginInvoke(new Action(() =>
                {
                    var viewPort = mOwner.GetViewportSize();
                    if (viewPort != Size.Empty)
                    {
                        var element = mPartDetailArea.Content as FrameworkElement;
                        if (element != null)
                        {
                            element.Width = viewPort.Width - mPartDetailButton.ActualWidth - 8 - 2;
                        }
                    }
                }), CancellationToken);
            }
        }

        /// <summary>
        /// Asks the owner whether the current content may close, and the owner answers through the
        /// bool callback or the error callback. Only a true answer resets the button and disposes
        /// the content; on false the detail stays open and a pending ForceCloseDetail callback
        /// stays pending. Both paths clear mIsClosingDetail. Without an owner, or while a close is
        /// pending, the call does nothing.
        /// </summary>
        private void CloseDetailCore()
        {
            if (mOwner != null && !mIsClosingDetail)
            {
                mIsClosingDetail = true;

                mOwner.DetailClosed(mPartDetailArea.Content, new Action<bool>((closed) =>
                {
                    if (closed)
                    {
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            if (mPartDetailArea != null && mPartDetailButton != null)
                            {
                                mPartDetailButton.IsEnabled = true;
                                mPartDetailButton.IsChecked = false;

                                if (mForceCloseDetailCallback != null)
                                {
                                    // On success the pending force-close callback receives null,
                                    // is invoked once and is then cleared.
                                    mForceCloseDetailCallback(null);

                                    mForceCloseDetailCallback = null;
                                }

                                DisposeDetailContent();
                            }
                        }, CancellationToken);
                    }

                    mIsClosingDetail = false;
                }), new Action<Exception>((ex) =>
                {
                    mIsClosingDetail = false;

                    // On error the pending force-close callback receives the exception and is
                    // cleared.
                    if (mForceCloseDetailCallback != null)
                    {
                        mForceCloseDetailCallback(ex);

                        mForceCloseDetailCallback = null;
                    }
                }));
            }
        }


        /// <summary>
        /// Disposes the content when it is IDisposable and clears the area in every case.
        /// </summary>
        private void DisposeDetailContent()
        {
            IDisposable disposable = mPartDetailArea.Content as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

            mPartDetailArea.Content = null;
        }

        /// <summary>
        /// Discards the detail without the DetailClosed check. It releases the owner's input on the
        /// window, unchecks the button, which runs the toggle handler's closing branch, and hands
        /// the content to CancelRowDetail as an IDisposable (null when it isn't one) before
        /// clearing the area.
        /// </summary>
        private void Cancel()
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                mOwner.ReleaseInputOnWindow();

                mPartDetailButton.IsEnabled = true;
                mPartDetailButton.IsChecked = false;

                mOwner.CancelRowDetail(mPartDetailArea.Content as IDisposable);

                mPartDetailArea.Content = null;
            }, CancellationToken);
        }

        /// <summary>
        /// Asks each IBindingCell under the row presenter to refresh its UI state; this needs both
        /// an owner and a presenter.
        /// </summary>
        private void ForceVisualStateOnCells()
        {
            if (mOwner != null)
            {
                if (mPartRowPresenter != null)
                {
                    var cellList = mPartRowPresenter.FindVisualChilds<ContentControl>(a => (a is IBindingCell));

                    foreach (IBindingCell cell in cellList)
                    {
                        cell.UpdateUIState();
                    }
                }
            }
        }

        /// <summary>
        /// A selection change repaints the row and then refreshes each cell.
        /// </summary>
        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            EnsureVisualState();
            ForceVisualStateOnCells();
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);

            EnsureVisualState();
            ForceVisualStateOnCells();
        }

        /// <summary>
        /// Focus decides both the inactive selection background and the foreground colour, so focus
        /// changes repaint.
        /// </summary>
        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            EnsureVisualState();
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            EnsureVisualState();
        }

        /// <summary>
        /// A double click inside the detail button's bounds (0 ≤ X &lt; width and 0 ≤ Y ≤ height)
        /// is marked handled before the base handler runs, so handlers that ignore handled events
        /// skip double clicks on the toggle.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (mPartDetailButton != null && mPartDetailButton.Visibility == Visibility.Visible)
            {
                var p = e.GetPosition(mPartDetailButton);

                if (p.X >= 0 && p.X < mPartDetailButton.ActualWidth && p.Y >= 0 && p.Y <= mPartDetailButton.ActualHeight)
                {
                    e.Handled = true;
                }
            }

            base.OnPreviewMouseDoubleClick(e);
        }

        /// <summary>
        /// Called only from OnInitialized, so each row resolves the brush once.
        /// </summary>
        private void InitResources()
        {
            mBackgroundSelected = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
        }

        /// <summary>
        /// Does nothing before the row is initialized. Alternation index 0 picks the first
        /// background and any other index the second. In the designer, two fixed light brushes are
        /// used by alternation index and no other part is touched.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
            {
                return;
            }

            int itemIndex = ItemsControl.GetAlternationIndex(this);

            if (Pellarex.EstroAF.WPF.WpfUtility.IsDesignMode(this))
            {
                if (mBounds != null)
                {
                    mBounds.Background = (itemIndex == 0 ? new SolidColorBrush(Color.FromRgb(233, 238, 242)) : new SolidColorBrush(Color.FromRgb(240, 245, 249)));
                    mBounds.BorderBrush = Brushes.Gray;
                }
            }
            else
            {
                var background = (itemIndex == 0 ? ControlTheme.ThemedResources.ListItemFirstBackground : ControlTheme.ThemedResources.ListItemSecondBackground);

                if (mBounds != null)
                {
                    mBounds.Opacity = this.IsEnabled ? 1 : 0.5;

                    // Background precedence, where later steps win: the selected or alternation
                    // background, then the inactive selection brush when the detail is open with
                    // focus inside it, then the same brush for a selected row without active
                    // selection or focus. Error skips all of these; copy selection comes last and
                    // applies even on error.
                    if (!mHasError)
                    {
                        if (mPartDetailArea != null && mPartDetailButton != null)
                        {
                            if (mPartDetailButton.IsChecked != null)
                            {
                                if (mPartDetailButton.IsChecked.Value == true && mPartDetailArea.IsKeyboardFocusWithin)
                                {
                                    mBounds.Background = ControlTheme.ThemedResources.ListItemSelectionInactiveBackground;
                                }
                                else
                                {
                                    mBounds.Background = (IsSelected ? mBackgroundSelected : background);
                                }
                            }
                            else
                            {
                                mBounds.Background = (IsSelected ? mBackgroundSelected : background);
                            }
                        }
                        else
                        {
                            mBounds.Background = (IsSelected ? mBackgroundSelected : background);
                        }
                    }

                    mBounds.BorderBrush = ControlTheme.ThemedResources.ControlBorder;

                    // For example, a selected row whose list has lost focus gets the inactive
                    // brush instead of mBackgroundSelected.
                    if (IsSelected == true)
                    {
                        if (!Selector.GetIsSelectionActive(this) || !IsKeyboardFocusWithin)
                        {
                            if (mHasError == false)
                            {
                                mBounds.Background = ControlTheme.ThemedResources.ListItemSelectionInactiveBackground;
                            }
                        }
                    }

                    if (IsSelectedForCopy)
                    {
                        mBounds.Background = ControlTheme.ThemedResources.ListItemSelectionInactiveBackground;
                    }
                }

                // The detail button and toolbar always take the plain alternation background,
                // never the selected one, and then the child parts refresh their own state.
                if (mPartDetailButton != null)
                {
                    mPartDetailButton.BorderBrush = Brushes.Transparent;
                    mPartDetailButton.Background = background;
                    mPartDetailButton.EnsureVisualState();
                }

                if (mPartDetailArea != null)
                {
                    mPartDetailArea.EnsureVisualState();
                }

                if (mPartDetailOkButton != null)
                {
                    mPartDetailOkButton.IconBrush = ControlTheme.ThemedResources.IconColorDarkGreen;
                }

                if (mPartDetailCancelButton != null)
                {
                    mPartDetailCancelButton.IconBrush = ControlTheme.ThemedResources.IconColorRed;
                }

                if (mPartDetailToolbar != null)
                {
                    mPartDetailToolbar.Background = background;
                }

                if (mPartDetailButtonSeparator != null)
                {
                    mPartDetailButtonSeparator.Fill = ControlTheme.ThemedResources.PanelForegroundAlternative;
                }

                EnsureForeground();
            }
        }

        /// <summary>
        /// Sets the foreground as the inherited TextElement.Foreground on the row presenter, so the
        /// cells pick it up. It is the selected font colour while the row or anything inside it has
        /// keyboard focus, the normal font colour otherwise, and black in the designer.
        /// </summary>
        private void EnsureForeground()
        {
            if (Pellarex.EstroAF.WPF.WpfUtility.IsDesignMode(this))
            {
                if (mPartRowPresenter != null)
                {
                    TextElement.SetForeground(mPartRowPresenter, Brushes.Black);
                }
            }
            else
            {
                if (mPartRowPresenter != null)
                {
                    if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                    {
                        TextElement.SetForeground(mPartRowPresenter, ControlTheme.ThemedResources.FontColorSelected);

                    }
                    else
                    {
                        TextElement.SetForeground(mPartRowPresenter, ControlTheme.ThemedResources.FontColor);
                    }
                }
            }
        }

        /// <summary>
        /// Sets mIsDisposed first so callbacks still waiting on the dispatcher or on LoadDetail
        /// return early. Removing a handler with a newly created delegate works because delegate
        /// equality compares target and method. Bindings are cleared, and the template is dropped
        /// last, after the cells have been disposed.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;

            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(ListItem_DataContextChanged);

            if (mPartDetailButton != null)
            {
                mPartDetailButton.Checked -= new RoutedEventHandler(PartDetailButton_CheckedOrUnchecked);
                mPartDetailButton.Unchecked -= new RoutedEventHandler(PartDetailButton_CheckedOrUnchecked);
                mPartDetailButton.Dispose();
            }

            mPartDetailButton = null;

            if (mPartDetailOkButton != null)
            {
                mPartDetailOkButton.PreviewMouseUp -= DetailButtonOkCancel_PreviewMouseUp;
            }

            mPartDetailOkButton = null;

            if (mPartDetailCancelButton != null)
            {
                mPartDetailCancelButton.PreviewMouseUp -= DetailButtonOkCancel_PreviewMouseUp;
            }

            mPartDetailCancelButton = null;

            if (mPartDetailArea != null)
            {
                var disposable = mPartDetailArea.Content as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            if (mPartDetailColumnConfigurator != null)
            {
                mPartDetailColumnConfigurator.Click -= new RoutedEventHandler(PartDetailColumnConfiguratorContainer_Clicked);
            }

            mPartDetailColumnConfigurator = null;

            if (mPartDetailFormatCondition != null)
            {
                mPartDetailFormatCondition.Click -= PartDetailFormatCondition_Clicked;
            }

            mPartDetailFormatCondition = null;

            if (mBtnDesignerOptions != null)
            {
                mBtnDesignerOptions.Click -= BtnDesignerOptions_Click;
                mBtnDesignerOptions.ContextMenuOpening -= BtnDesignerOptions_ContextMenuOpening;
                mBtnDesignerOptions.DisposeIfPossible();
            }

            mBtnDesignerOptions = null;

            if (Owner != null)
            {
                Owner.SizeChanged -= Owner_SizeChanged;
                Owner = null;
            }

            BindingOperations.ClearAllBindings(this);

            this.VisualTreeRemoveAllEventHandlers();

            if (mPartRowPresenter != null)
            {
                // Cells are collected into a list first and then disposed; each is cast to
                // IDisposable.
                var cellList = mPartRowPresenter.FindVisualChilds<ContentControl>(a => (a is IBindingCell))?.ToList();

                if (cellList != null)
                {
                    cellList.ForEach(a => ((IDisposable)a).Dispose());
                }
            }

            this.Template = null;
        }

        /// <summary>
        /// Paints the error brush at once when the error turns on, and the EnsureVisualState that
        /// follows keeps it because it skips background changes while mHasError is set.
        /// </summary>
        private void EnsureErrorBackground()
        {
            if (mHasError)
            {
                if (mBounds != null)
                {
                    mBounds.Background = ControlTheme.ThemedResources.ListItemError;
                }
            }

            EnsureVisualState();
        }

        /// <summary>
        /// Reaches CloseDetailCore only while the button is checked, so closing a row that is
        /// already closed does nothing; the OK button uses this path.
        /// </summary>
        internal void CloseDetail()
        {
            if (mPartDetailButton != null)
            {
                if (mPartDetailButton.IsChecked != null)
                {
                    if (mPartDetailButton.IsChecked.Value)
                    {
                        CloseDetailCore();
                    }
                }
            }
        }

        /// <summary>
        /// Checking an enabled button raises Checked, which runs the opening path; a disabled
        /// button (while loading, in toolbar mode or in design mode) makes this do nothing.
        /// </summary>
        internal void OpenDetail()
        {
            if (mPartDetailButton != null && mPartDetailButton.IsEnabled)
            {
                mPartDetailButton.IsChecked = true;
            }
        }

        /// <summary>
        /// One-shot completion for ForceCloseDetail; CloseDetailCore calls it once, with null or
        /// with the exception, and then clears it.
        /// </summary>
        private Action<Exception> mForceCloseDetailCallback = null;

        /// <summary>
        /// Wraps both callbacks into one: success calls callback and failure calls errorCallback.
        /// Any earlier pending callback is replaced. If a close is already pending, that close's
        /// completion calls the new callback. If the owner refuses, neither callback runs until a
        /// later close succeeds or fails.
        /// </summary>
        internal void ForceCloseDetail(Action callback, Action<Exception> errorCallback)
        {
            mForceCloseDetailCallback = new Action<Exception>((ex) =>
            {
                if (ex == null)
                {
                    callback();
                }
                else
                {
                    errorCallback(ex);
                }
            });

            CloseDetailCore();
        }
        
        /// <summary>
        /// Decides whether a mouse event belongs to this row's detail. It returns false when any of
        /// the area, OK, Cancel, column configurator or format-condition parts is missing. A hit on
        /// OK, Cancel or the designer options toggle counts at once.
        /// </summary>
        internal bool HasClickedOnDetailArea(MouseButtonEventArgs e)
        {
            if (mPartDetailArea == null || mPartDetailOkButton == null || mPartDetailCancelButton == null || mPartDetailColumnConfigurator == null || mPartDetailFormatCondition == null)
                return false;

            var posToDetail = e.GetPosition(this.mPartDetailArea);

            var inputElementOk = mPartDetailOkButton.InputHitTest(e.GetPosition(mPartDetailOkButton));
            var inputElementCancel = mPartDetailCancelButton.InputHitTest(e.GetPosition(mPartDetailCancelButton));
            var inputElementBtnDesignerOptions = mBtnDesignerOptions.InputHitTest(e.GetPosition(mBtnDesignerOptions));

            if (inputElementOk != null || inputElementCancel != null || inputElementBtnDesignerOptions != null) return true;

            // Inside the area's bounds, a hit is enough when neither scrollbar is shown. With a
            // scrollbar visible, a window-level hit test decides, and the element under the
            // pointer must lie in this area or in its first visible nested RowItemDetailArea.
            var insideDetailArea = mPartDetailArea.InputHitTest(posToDetail) != null;
            if (insideDetailArea)
            {
                if (Owner.IsHorizontalScrollbarVisible() || Owner.IsVerticalScrollbarVisible())
                {
                    var window = Window.GetWindow(Owner);
                    DependencyObject objecOnDetail = window.InputHitTest(e.GetPosition(window)) as DependencyObject;
                    if (objecOnDetail == null)
                        return false;

                    var detailArea = objecOnDetail.GetVisualParent<RowItemDetailArea>();
                    if (detailArea == this.mPartDetailArea)
                        return true;

                    var visibleDetailArea = this.mPartDetailArea.FindVisualChild<RowItemDetailArea>(a => a.IsVisible);
                    if (visibleDetailArea != null && visibleDetailArea == detailArea)
                        return true;

                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Outside the area, the click still counts when its original source lies inside
                // the child of any open Popup whose root is hosted in an HwndSource; this check
                // does not look at which element opened the popup.
                var widgets = PresentationSource.CurrentSources.OfType<HwndSource>().Select(h => h.RootVisual).OfType<FrameworkElement>()
                    .Select(f => f.Parent).OfType<Popup>().Where(t => t.IsOpen).ToList().FirstOrDefault(a =>
                    {
                        return a.Child.FindVisualChild<DependencyObject>(b => b == e.OriginalSource) != null;
                    });

                if (widgets != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Lets the owner request a full repaint of the row.
        /// </summary>
        internal void ForceVisualState()
        {
            EnsureVisualState();
        }
    }
}
