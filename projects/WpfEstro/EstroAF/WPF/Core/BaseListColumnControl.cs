/*
 * A WPF header button that sits inside a GridViewColumnHeader template and adapts its named
 * template parts to the bound column's definition: plain header text, a three-state select
 * checkbox, a filter box, sort arrows or a mail icon. OnApplyTemplate does the wiring: it reads
 * the column from the templated parent and finds the owning ListViewBase. It then sets the UI mode
 * from that owner and hooks preview mouse handlers onto the header. In design mode a left-button
 * drag writes the header width back to the definition, and a double-click opens the owner's
 * description editor. Brushes captured at initialization take precedence over theme resources
 * whenever EnsureVisualState repaints, and Dispose unhooks handlers and drops references.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Properties;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Base column control for ContentControl-based header templates
    /// </summary>
    public class BaseListColumnControl : ButtonBase, IFilterBarContainer, IDisposable
    {
        /// <summary>
        /// Recorded in OnInitialized; when non-null they override the theme or designer fallback
        /// brushes in EnsureVisualState and EnsureForeground.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlForeground;
        /// <summary>
        /// Template parts are looked up by name in OnApplyTemplate and stay null if the template
        /// lacks them, which is why most uses are null-checked.
        /// </summary>
        protected Panel mPartPanel;
        protected TextBlock mPartHeader;
        protected TextBox mPartDesignerHeader;
        protected TristateCheckBox mPartSelectColumn;
        protected FilterBox mPartFilterBox;
        protected Path mSendMailImagePath;
        /// <summary>
        /// Set through an "as" cast in OnApplyTemplate, so it stays null for binding columns that
        /// do not implement IFilterColumn; cleared on Dispose.
        /// </summary>
        protected IFilterColumn mColumn;
        /// <summary>
        /// Found by walking up the visual tree; it supplies the design-mode flag and shows the
        /// designer buttons and description editor.
        /// </summary>
        protected ListViewBase mItemsOwner;
        protected GridViewColumnHeader mColumnHeader;
        protected Path mPartImageAsc;
        protected Path mPartImageDesc;
        protected UIMode mUIMode;

        /// <summary>
        /// Kept so that a state set before the template exists is replayed onto the checkbox when
        /// OnApplyTemplate runs.
        /// </summary>
        private TempTableColumnIsSelected mSelectedState;
        private bool mIsSelected;

        /// <summary>
        /// Press position relative to this control, stored only in design mode and cleared on
        /// button up; the move handler acts only while it has a value.
        /// </summary>
        private Point? mLeftButtonDownCoordinate = null;

        private bool disposedValue;

        public UIMode UIMode => mUIMode;

        /// <summary>
        /// The setter does nothing when the value is unchanged; otherwise the repaint runs on the
        /// dispatcher under CancellationToken. Selecting in design mode shows the designer buttons
        /// and any other case asks to hide them.
        /// </summary>
        public bool IsSelected
        {
            get => mIsSelected;
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    this.Dispatcher.SafeBeginInvoke(() =>
                   {
                       EnsureVisualState();
                       if (mUIMode == UIMode.Design && mIsSelected)
                           DrawButtonsDesignerLayer();
                       else
                           HideButtonsDesignerLayer();
                   }, this.CancellationToken);
                }
            }
        }
        /// <summary>
        /// Comes from the virtual GetCancellationToken, which returns CancellationToken.None unless
        /// overridden; it also goes to the filter box.
        /// </summary>
        protected CancellationToken CancellationToken => GetCancellationToken();
        /// <summary>
        /// Casts mColumn directly, so it requires mColumn to be a non-null IBindingColumn.
        /// </summary>
        internal AbstractDefinition Definition => (((IBindingColumn)mColumn).Definition);
        internal string Description
        {
            // Yields null when the column is not an IBindingColumn or has no definition.
            get => ((((IBindingColumn)mColumn))?.Definition?.Description);
            set
            {
                // Writes are ignored without a definition and applied only on change, and then
                // also mirrored to the header text.
                if (mColumn is IBindingColumn bc && bc?.Definition != null)
                {
                    if (bc.Definition.Description != value)
                    {
                        bc.Definition.Description = value;
                        if (mPartHeader != null)
                        {
                            mPartHeader.Text = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the displayed text; unlike the Description setter, the definition is left
        /// untouched.
        /// </summary>
        internal void SetDescriptionOnHeader(string description)
        {
            if (mPartHeader != null)
            {
                mPartHeader.Text = description;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Captured at initialization so that locally set brushes can win over the themed ones
            // in later repaints.
            mXamlBackground = this.Background;
            mXamlForeground = this.Foreground;

            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.mPartPanel = this.Template.FindName("PART_Panel", this) as Panel;
            this.mPartHeader = this.Template.FindName("PART_Header", this) as TextBlock;
            this.mPartDesignerHeader = this.Template.FindName("PART_DesignerHeader", this) as TextBox;
            this.mPartSelectColumn = this.Template.FindName("PART_SelectColumn", this) as TristateCheckBox;
            this.mPartFilterBox = this.Template.FindName("PART_FilterBox", this) as FilterBox;
            this.mPartImageAsc = this.Template.FindName("PART_ImageSortAsc", this) as Path;
            this.mPartImageDesc = this.Template.FindName("PART_ImageSortDesc", this) as Path;

            // Column wiring happens only under a GridViewColumnHeader that has a column; otherwise
            // only EnsureVisualState runs below.
            mColumnHeader = this.TemplatedParent as GridViewColumnHeader;
            if (mColumnHeader != null && mColumnHeader.Column != null)
            {
                // Header text is taken only when Column.Header is a string; any other header
                // object gives null text.
                this.mPartHeader.Text = mColumnHeader.Column.Header as string;
                if (mColumnHeader.Column is IBindingColumn bc)
                {
                    this.mColumn = bc as IFilterColumn; //Column can be null

                    // Default layout shows the text and hides the checkbox; a SelectDefinition
                    // swaps the two and restores the stored selection state.
                    mPartHeader.Visibility = Visibility.Visible;
                    mPartSelectColumn.Visibility = Visibility.Collapsed;
                    if (bc.Definition is SelectDefinition chkClmn)
                    {
                        mPartHeader.Visibility = Visibility.Collapsed;
                        mPartSelectColumn.Visibility = Visibility.Visible;
                        SetIsSelected(mSelectedState);
                        mPartSelectColumn.IsThreeState = true;
                        // Checkbox events and its enabled state are wired only outside the
                        // designer surface.
                        if (!WpfUtility.IsDesignMode(this))
                        {
                            mPartSelectColumn.Unchecked += mPartSelectColumn_Unchecked;
                            mPartSelectColumn.Checked += mPartSelectColumn_Checked;
                            mPartSelectColumn.MouseEnter += mPartSelectColumn_MouseEnter;
                            mPartSelectColumn.MouseLeave += mPartSelectColumn_MouseLeave;
                            SetEnableOnSelectDefinitionColumn(bc.IsSelectionEnabled);
                        }
                    }

                    // Visibility follows ShowFilter, but definition, enabled state, token and
                    // ShowFilter reach the filter box only when a visual parent header carries a
                    // binding column.
                    if (bc is IFilterColumn fc && mPartFilterBox != null)
                    {
                        this.mPartFilterBox.Visibility = fc.ShowFilter ? Visibility.Visible : Visibility.Collapsed;
                        GridViewColumnHeader gvch = WpfUtility.GetVisualParent<GridViewColumnHeader>(this);
                        if (gvch != null && gvch.Column != null && gvch.Column is IBindingColumn)
                        {
                            this.mPartFilterBox.Definition = bc.Definition;
                            this.mPartFilterBox.IsEnabled = fc.FilterIsEnabled;
                            this.mPartFilterBox.CancellationToken = this.CancellationToken;
                            this.mPartFilterBox.ShowFilter = fc.ShowFilter;
                        }
                    }

                    // A column that is not enabled gets a disabled gripper, so it cannot be
                    // resized by dragging.
                    EnableThumbGripper(bc.IsEnabled);

                    var bindingColumn = bc.Definition as TextDefinition;
                    // The mail icon is shown only for text definitions of type Email.
                    if (this.mSendMailImagePath != null && bindingColumn != null && bindingColumn.TextType == TextType.Email)
                    {
                        this.mSendMailImagePath.Visibility = Visibility.Visible;
                    }
                    // The owner is dereferenced right away, so this header must sit inside a
                    // ListViewBase.
                    this.mItemsOwner = WpfUtility.GetVisualParent<ListViewBase>(this);
                    this.SwitchUIMode(mItemsOwner.IsDesignModeActive ? UIMode.Design : UIMode.Normal);

                    // Preview handlers on the header drive design-mode drag tracking and
                    // double-click editing; Dispose removes each of them.
                    mColumnHeader.PreviewMouseDoubleClick += ColumnHeader_MouseDoubleClick;
                    mColumnHeader.PreviewMouseLeftButtonDown += MColumnHeader_PreviewMouseLeftButtonDown;
                    mColumnHeader.PreviewMouseLeftButtonUp += MColumnHeader_PreviewMouseLeftButtonUp;
                    mColumnHeader.PreviewMouseMove += MColumnHeader_PreviewMouseMove;
                    // Registers this control on the column so the column can reach its header UI.
                    if (mColumn != null)
                        mColumn.UIControl = this;
                }

            }
            EnsureVisualState();
        }

        /// <summary>
        /// Acts only in design mode after a stored press. Once the move passes the system drag
        /// threshold on either axis, designer buttons are hidden and the header width is stored.
        /// With a 4-pixel threshold, a press at x=100 and a move to x=105 give diff.X = -5, and
        /// Abs(-5) &gt;= 4 qualifies.
        /// </summary>
        private void MColumnHeader_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (mUIMode == UIMode.Design && mLeftButtonDownCoordinate.HasValue)
            {
                Point location = e.GetPosition(this);
                var diff = mLeftButtonDownCoordinate.Value - location;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (Math.Abs(diff.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) >= SystemParameters.MinimumVerticalDragDistance)
                    {
                        this.mItemsOwner.ShowDesignerButtons(null); //hide designer buttons
                        if (mColumnHeader.Column is IBindingColumn bc)
                        {

                            if (bc?.Definition != null)
                            {
                                // Width is clamped to Int32.MaxValue before Convert.ToInt32, which
                                // rounds half to even (120.5 gives 120, 121.5 gives 122); it is
                                // rewritten on every qualifying move, so the last move wins.
                                bc.Definition.PixelWidth = Convert.ToInt32(Math.Min(Int32.MaxValue, mColumnHeader.ActualWidth));
                            }
                        }
                    }
                }
            }
        }

        private void MColumnHeader_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the press position makes later moves without a new press do nothing.
            mLeftButtonDownCoordinate = null;
        }

        private void MColumnHeader_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mUIMode == UIMode.Design)
            {
                mLeftButtonDownCoordinate = e.GetPosition(this); //Store coordinates
            }
        }

        /// <summary>
        /// Same effect as double-clicking the column header; this handler is only detached in
        /// Dispose.
        /// </summary>
        private void PartDesignerHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            PrepareDesignerOperation();
        }

        /// <summary>
        /// Clicks do nothing in design mode or without a column. For text columns, the click counts
        /// as a mail click only if the pointer lies inside the visible icon's bounds. The upper
        /// edges are exclusive, so on a 16x16 icon (8,3) hits and (16,3) misses.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            if (mColumn == null || mUIMode == UIMode.Design)
                return;
            if (mColumn is IBindingColumn bc && bc.Definition is TextDefinition)
            {
                //Fires when the mail button is clicked
                if (this.mSendMailImagePath != null && mSendMailImagePath.Visibility == Visibility.Visible)
                {
                    Point p = Mouse.GetPosition(mSendMailImagePath);
                    if (p.X >= 0 && p.X < mSendMailImagePath.ActualWidth && p.Y >= 0 && p.Y < mSendMailImagePath.ActualHeight)
                    {
                        // Dispatch is by concrete column type; other column types ignore the
                        // click.
                        if (bc is ListViewColumn mc)
                        {
                            mc.OpenMailComposer();
                        }

                        else if (bc is GridColumn gc)
                        {
                            gc.OpenMailComposer();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the select column's status should be change, this method should be called.
        /// </summary>
        /// <param name="enabled"></param>
        public void SetEnableOnSelectDefinitionColumn(bool enabled)
        {
            // No-op after disposal or when the template has no select checkbox.
            if (!disposedValue)
                if (mPartSelectColumn != null)
                    mPartSelectColumn.IsEnabled = enabled;
        }

        /// <summary>
        /// The state is stored even without a checkbox so that OnApplyTemplate can apply it later;
        /// the converter maps it to a bool? for the three-state checkbox.
        /// </summary>
        internal void SetIsSelected(TempTableColumnIsSelected selectedState)
        {
            mSelectedState = selectedState;
            if (mPartSelectColumn != null)
            {
                var converter = new TempTableIsSelectedConverter();
                mPartSelectColumn.SetIsCheckedWithThreeState((bool?)converter.Convert(selectedState, typeof(bool?), null, null));
            }
        }

        /// <summary>
        /// Enables or disables the thumb gripper
        /// </summary>
        /// <param name="value"></param>
        internal void EnableThumbGripper(bool value)
        {
            // The gripper lives in the parent header's own template, so it is looked up there
            // rather than in this control's template.
            GridViewColumnHeader gvch = this.TemplatedParent as GridViewColumnHeader;
            if (gvch != null)
            {
                FrameworkElement grpr = gvch.Template.FindName("PART_HeaderGripper", gvch) as FrameworkElement;
                if (grpr != null)
                {
                    grpr.IsEnabled = value;
                }
            }
        }

        /// <summary>
        /// Override to tie dispatcher work and the filter box to a lifetime.
        /// </summary>
        protected virtual CancellationToken GetCancellationToken()
        {
            return CancellationToken.None;
        }

        /// <summary>
        /// Skipped before initialization, when the XAML brushes have not been captured yet.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            // Opacity is reset first so that a control re-enabled after being disabled returns to
            // full opacity.
            this.Opacity = 1;
            if (!WpfUtility.IsDesignMode(this))
            {
                if (this.IsEnabled)
                {
                    if (mPartPanel != null)
                    {
                        mPartPanel.Background = mXamlBackground ?? ControlTheme.ThemedResources.HeaderControlBackground;
                    }
                    if (mSendMailImagePath != null)
                    {
                        mSendMailImagePath.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
                    }
                }
                else
                {
                    // A disabled control is only dimmed; panel and icon brushes keep their
                    // previous values.
                    this.Opacity = 0.5;
                }
            }
            else
            {
                if (mPartPanel != null)
                {
                    // In the designer fixed fallback colors replace theme resources.
                    mPartPanel.Background = mXamlBackground ?? new SolidColorBrush(Color.FromRgb(53, 89, 126));
                }
                if (mSendMailImagePath != null)
                {
                    mSendMailImagePath.Fill = mXamlForeground ?? Brushes.Navy;
                }
            }

            // Runs on every path, including the disabled one.
            EnsureForeground();
        }

        /// <summary>
        /// At runtime the header font and sort arrows follow the theme; in the designer the header
        /// gets a fixed size of 14 and white text, and the arrows are left as they are.
        /// </summary>
        private void EnsureForeground()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartHeader != null)
                {
                    mPartHeader.FontSize = ControlTheme.ThemedResources.FontSize;
                    mPartHeader.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
                }
                if (mPartImageAsc != null)
                {
                    mPartImageAsc.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
                }
                if (mPartImageDesc != null)
                {
                    mPartImageDesc.Fill = mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite;
                }
            }
            else
            {
                if (mPartHeader != null)
                {
                    mPartHeader.FontSize = 14;
                    mPartHeader.Foreground = mXamlForeground ?? Brushes.White;
                }
            }
        }

        /// <summary>
        /// Design mode sets a 16-pixel minimum width on both the header and this control so a
        /// column cannot be dragged to zero. Normal mode resets only this control's minimum, and
        /// mColumnHeader must already be set.
        /// </summary>
        internal void SwitchUIMode(UIMode mode)
        {
            mUIMode = mode;
            if (mUIMode == UIMode.Design)
            {
                mColumnHeader.MinWidth = 16;
                this.MinWidth = 16;
            }
            else
            {
                this.MinWidth = 0;
            }
        }

        /// <summary>
        /// Opens the owner's description editor for this header, only in design mode and when the
        /// template has a header text part.
        /// </summary>
        protected void PrepareDesignerOperation()
        {
            if (mUIMode == UIMode.Design && mPartHeader != null)
            {
                this.mItemsOwner.ShowDescriptionEditor(this);
            }
        }

        private void ColumnHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PrepareDesignerOperation();
        }

        /// <summary>
        /// Asks the owner to show its designer buttons for this header, and only in design mode.
        /// </summary>
        private void DrawButtonsDesignerLayer()
        {
            if (this.mItemsOwner != null && mUIMode == UIMode.Design)
            {
                this.mItemsOwner.ShowDesignerButtons(this);
            }
        }

        private void HideButtonsDesignerLayer()
        {
            // The hide request is also limited to design mode, so in normal mode deselecting sends
            // nothing to the owner.
            if (this.mItemsOwner != null && mUIMode == UIMode.Design)
            {
                this.mItemsOwner.HideDesignerButtons();
            }
        }

        /// <summary>
        /// Explicit interface members expose the filter box and column to filter-bar code.
        /// </summary>
        IFilterBox IFilterBarContainer.FilterBox => mPartFilterBox;

        IFilterColumn IFilterBarContainer.Column => mColumn;

        #region Column get feature
        /// <summary>
        /// Leaving restores three-state so an indeterminate selection can be displayed again.
        /// </summary>
        private void mPartSelectColumn_MouseLeave(object sender, MouseEventArgs e)
        {
            mPartSelectColumn.IsThreeState = true;
        }

        /// <summary>
        /// While hovered the checkbox is two-state, so a user click toggles only between checked
        /// and unchecked.
        /// </summary>
        private void mPartSelectColumn_MouseEnter(object sender, MouseEventArgs e)
        {
            mPartSelectColumn.IsThreeState = false;
        }

        /// <summary>
        /// Forwards to a virtual hook that does nothing here; derived classes supply the select-all
        /// behavior.
        /// </summary>
        protected void mPartSelectColumn_Checked(object sender, RoutedEventArgs e)
        {
            this.OnSelectColumnHeaderChecked();
        }

        protected virtual void OnSelectColumnHeaderChecked()
        {
        }


        protected void mPartSelectColumn_Unchecked(object sender, RoutedEventArgs e)
        {
            this.OnSelectColumnHeaderUnchecked();
        }

        protected virtual void OnSelectColumnHeaderUnchecked()
        {
        }

        /// <summary>
        /// Setting IsChecked to false from true or null raises Unchecked, which reaches
        /// OnSelectColumnHeaderUnchecked.
        /// </summary>
        internal void ResetSelection()
        {
            if (mPartSelectColumn != null)
                this.mPartSelectColumn.IsChecked = false;
        }
        #endregion

        #region IDisposable Support
        protected virtual void OnDispose()
        {

        }

        /// <summary>
        /// Only the first call does any work; with disposing false it merely sets the flag.
        /// Handlers are detached before their fields are nulled, and the template is cleared before
        /// the OnDispose hook runs. So overrides of OnDispose already see the select checkbox,
        /// designer header, column header and column as null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mPartSelectColumn != null)
                    {
                        mPartSelectColumn.Unchecked -= mPartSelectColumn_Unchecked;
                        mPartSelectColumn.Checked -= mPartSelectColumn_Checked;
                        mPartSelectColumn.MouseEnter -= mPartSelectColumn_MouseEnter;
                        mPartSelectColumn.MouseLeave -= mPartSelectColumn_MouseLeave;
                        ((IDisposable)mPartSelectColumn).Dispose();
                    }
                    if (mPartDesignerHeader != null)
                    {
                        mPartDesignerHeader.MouseDoubleClick -= PartDesignerHeader_MouseDoubleClick;
                    }
                    mPartDesignerHeader = null;

                    if (mColumnHeader != null)
                    {
                        mColumnHeader.PreviewMouseDoubleClick -= ColumnHeader_MouseDoubleClick;
                        mColumnHeader.PreviewMouseLeftButtonDown -= MColumnHeader_PreviewMouseLeftButtonDown;
                        mColumnHeader.PreviewMouseLeftButtonUp -= MColumnHeader_PreviewMouseLeftButtonUp;
                        mColumnHeader.PreviewMouseMove -= MColumnHeader_PreviewMouseMove;
                    }

                    mColumnHeader = null;

                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    mPartSelectColumn = null;
                    mColumn = null;
                    this.Template = null;
                    OnDispose();
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point that runs the full managed cleanup path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Sets the visibility of arrows of sorting buttons on the header
        /// </summary>
        /// <param name="btnAscVisibility"></param>
        /// <param name="btnDescVisibilty"></param>
        internal void SetSortingButtonVisibility(Visibility btnAscVisibility, Visibility btnDescVisibilty)
        {
            // Both arrows must exist; if either is missing, neither visibility changes.
            if (this.mPartImageAsc != null && this.mPartImageDesc != null)
            {
                this.mPartImageAsc.Visibility = btnAscVisibility;
                this.mPartImageDesc.Visibility = btnDescVisibilty;
            }
        }
    }
}
