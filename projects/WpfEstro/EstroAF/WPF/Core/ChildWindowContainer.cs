/*
 * Shows content as a child window drawn over an overlay inside its visual parent, with a draggable
 * title bar, centered or top-centered. OnApplyTemplate looks up the template parts, hooks the
 * title-bar thumb drag and the parent's SizeChanged and LayoutUpdated events, and routes Escape
 * and the title bar's close button to one close command. Positioning is deferred: a flag is set
 * when the parent gets a non-zero size, or by Relocate, and the next parent layout pass consumes
 * it once Content exists. Closing, through the command or a changed ChildResult, collapses the
 * control and raises the direct Close event. Dispose detaches handlers and clears content and
 * template.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shell;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Abort disposes the container, while OnClose only hides it, so a closed container still holds
    /// its parent subscriptions until Dispose runs.
    /// </summary>
    public class ChildWindowContainer : ContentControl, IResult, IDisposable
    {
        /// <summary>
        /// The change handler copies the value into mXamlOverlayBackground and reapplies the
        /// brushes, so a null value falls back to the themed overlay brush.
        /// </summary>
        public static readonly DependencyProperty OverlayBackgroundProperty = DependencyProperty.Register(
            "OverlayBackground",
            typeof(Brush),
            typeof(ChildWindowContainer),
            new FrameworkPropertyMetadata(null, OnOverlayBackgroundPropertyChanged));

        /// <summary>
        /// With Direct routing, only handlers attached to this container receive the event; OnClose
        /// raises it with the container as source.
        /// </summary>
        public static readonly RoutedEvent CloseEvent =
            EventManager.RegisterRoutedEvent("Close", RoutingStrategy.Direct, typeof (EventHandler), typeof (ChildWindowContainer));


        /// <summary>
        /// Only values above zero are pushed to PART_ChildBounds.MinWidth; zero or negative values
        /// are not applied.
        /// </summary>
        public static readonly DependencyProperty ChildMinWidthProperty = DependencyProperty.Register(
            "ChildMinWidth",
            typeof(double),
            typeof(ChildWindowContainer),
            new PropertyMetadata(0.0,OnChildMinWidthPropertyChanged));

        public static readonly DependencyProperty ShowContentOnlyProperty = DependencyProperty.Register(
            "ShowContentOnly",
            typeof(bool),
            typeof(ChildWindowContainer), new PropertyMetadata(false));

        private Canvas mPartOverlayPanel;
        private Thumb mPartTitleBarThumb;
        private Border mPartChildBounds;
        private Border mPartContentBounds;
        private FrameworkElement mParentElement;
        /// <summary>
        /// Pending-reposition flag, set by a real parent size or by Relocate and cleared by the
        /// LayoutUpdated handler when it positions the child.
        /// </summary>
        private bool mParentSizeChanged;
        /// <summary>
        /// Brushes as assigned before initialization, captured in OnInitialized; in
        /// EnsureVisualState, null means use the themed default.
        /// </summary>
        private Brush mXamlBackground;
        private Brush mXamlBorderBrush;
        private Brush mXamlOverlayBackground;
        /// <summary>
        /// Caption height of the hosting window's WindowChrome, 0 without chrome. Dragging cannot
        /// move the child above it, and centering subtracts it from the usable height.
        /// </summary>
        private double mWindowCaptionHeight;
        private WindowTitleBar mWindowTitleBar;
        private bool? mDialogResult;
        private bool mIsCloseButtonVisibile = true;
        private bool mIsTitleVisible = true;
        private string mTitle;

        public ChildWindowContainer()
        {
            // Nulling the brushes here means OnInitialized captures only values assigned after
            // construction, so unset ones fall back to theme resources.
            DefaultStyleKey = typeof (ChildWindowContainer);
            BorderBrush = null;
            Background = null;
            StartupLocation = ChildWindowStartupLocation.Center;
        }

        public ChildWindowStartupLocation StartupLocation { get; set; }

        public Brush OverlayBackground
        {
            get { return (Brush)GetValue(OverlayBackgroundProperty); }
            set { SetValue(OverlayBackgroundProperty, value); }
        }

        private static void OnOverlayBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var this_ = (ChildWindowContainer)d;
            this_.mXamlOverlayBackground = this_.OverlayBackground;
            this_.EnsureVisualState();
        }

        public event EventHandler Close
        {
            add
            {
                AddHandler(CloseEvent, value);

            }
            remove
            {
                RemoveHandler(CloseEvent, value);
            }
        }

        public double ChildMinWidth
        {
            get { return (double)GetValue(ChildMinWidthProperty); }
            set { SetValue(ChildMinWidthProperty, value); }
        }

        private static void OnChildMinWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var this_ = (ChildWindowContainer)d;
            this_.EnsureChildMinWidth();
        }

        internal System.Threading.CancellationToken CancellationToken { get; set; }

        public bool? ChildResult
        {
            get { return mDialogResult; }
            set
            {
                // Any different value, including a change back to null, is stored and closes the
                // container; assigning the current value does nothing, so it cannot close twice in
                // a row.
                if (mDialogResult != value)
                {
                    mDialogResult = value;
                    OnClose();
                }
            }
        }

        public string Title
        {
            get { return mTitle; }
            set
            {
                if (mTitle != value)
                {
                    mTitle = value;
                    // The update is passed to Dispatcher.SafeBeginInvoke with CancellationToken
                    // instead of being applied directly. OnApplyTemplate also calls EnsureTitle,
                    // so a title set before the template exists is still shown.
                    Dispatcher.SafeBeginInvoke(new Action(this.EnsureTitle), CancellationToken);
                }

            }
        }

        public bool IsCloseButtonVisible
        {
            get { return mIsCloseButtonVisibile; }
            set
            {
                if (mIsCloseButtonVisibile != value)
                {
                    mIsCloseButtonVisibile = value;
                    Dispatcher.SafeBeginInvoke(new Action(this.EnsureCloseButtonVisibility), CancellationToken);
                }
            }
        }

        public bool IsTitleVisible
        {
            get { return mIsTitleVisible; }
            set
            {
                if (mIsTitleVisible != value)
                {
                    mIsTitleVisible = value;
                    Dispatcher.SafeBeginInvoke(new Action(this.EnsureTitleVisibility), CancellationToken);
                }
            }
        }


        public bool IsStaticChildWindow { get; set; }

        public bool ShowContentOnly
        {
            get { return (bool)GetValue(ShowContentOnlyProperty); }
            set { SetValue(ShowContentOnlyProperty, value); }
        }

        #region Public Methods
        /// <summary>
        /// Undoes what OnApplyTemplate attached: bindings, handlers, the thumb drag, the parent's
        /// LayoutUpdated and SizeChanged, command bindings and the title bar, then drops Content
        /// and Template. Removing the parent subscriptions stops the parent from keeping this
        /// instance reachable and calling back into it. Removing a SizeChanged handler that was
        /// never added is harmless.
        /// </summary>
        public void Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            EventHelper.RemoveAllEventHandlers(this);

            if (mPartTitleBarThumb != null) { mPartTitleBarThumb.DragDelta -= new DragDeltaEventHandler(mPartTitleBarThumb_DragDelta); }
            mPartTitleBarThumb = null;

            if (mParentElement != null) 
            { 
                mParentElement.LayoutUpdated -= new EventHandler(mParentElement_LayoutUpdated);
                mParentElement.SizeChanged -= new SizeChangedEventHandler(mParentElement_SizeChanged);
            }

            CommandBindings.Clear();

            mWindowTitleBar?.DisposeIfPossible();
            mWindowTitleBar = null;

            Content = null;
            Template = null;
        }
        #endregion

        /// <summary>
        /// Captures the brushes as set by markup or code, so later theme fallbacks apply only where
        /// these are null.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = Background;
            mXamlOverlayBackground = OverlayBackground;
            mXamlBorderBrush = BorderBrush;

            base.OnInitialized(e);

            InitResources();
        }

        public override void OnApplyTemplate()
        {
            // A missing part yields null, and each later use of these fields checks for null, so a
            // template may omit any of them.
            mPartOverlayPanel = (Template.FindName("PART_OverlayPanel", this) as Canvas);
            mPartTitleBarThumb = (Template.FindName("PART_TitleBarThumb", this) as Thumb);
            mPartChildBounds = (Template.FindName("PART_ChildBounds", this) as Border);
            mPartContentBounds = (Template.FindName("PART_ContentBounds", this) as Border);
            mWindowTitleBar = Template.FindName("titleBar", this) as WindowTitleBar;

            base.OnApplyTemplate();

            // In design mode no handlers or commands are attached, but the Ensure calls at the end
            // still apply title, visibility, brushes and minimum width.
            if (!WpfUtility.IsDesignMode(this))
            {
                
                if (mPartTitleBarThumb != null) { mPartTitleBarThumb.DragDelta += new DragDeltaEventHandler(mPartTitleBarThumb_DragDelta); }

                mParentSizeChanged = false;

                mParentElement = VisualTreeHelper.GetParent(this) as FrameworkElement;

                if (mParentElement != null)
                {
                    #region LayoutUpdated
                    // A parent with no size yet has to report a non-zero size through SizeChanged
                    // first; a parent that is already sized is flagged for placement on the next
                    // layout pass.
                    if(mParentElement.ActualWidth == 0d || mParentElement.ActualHeight ==0d)
                    {
                        mParentElement.SizeChanged += new SizeChangedEventHandler(mParentElement_SizeChanged);
                    }
                    else
                    {
                        mParentSizeChanged = true;// Just calculate if necessary
                    }
                    // LayoutUpdated fires after every layout pass, and the handler does work only
                    // while mParentSizeChanged is set.
                    mParentElement.LayoutUpdated += new EventHandler(mParentElement_LayoutUpdated);
                    #endregion

                    // The caption height comes from the WindowChrome of the window that hosts the
                    // parent; without chrome it stays 0.
                    var caption = Window.GetWindow(mParentElement);
                    if (caption != null)
                    {
                        var chrome = WindowChrome.GetWindowChrome(caption);

                        if (chrome != null)
                            mWindowCaptionHeight = chrome.CaptionHeight;
                    }
                }

                if (mWindowTitleBar != null)
                {
                    

                    // Escape is the input gesture of the close command. The binding is added to
                    // this container and also handed to the title bar, so its close button runs
                    // the same handler.
                    var inputs = new InputGestureCollection();
                    inputs.Add(new KeyGesture(Key.Escape));
                    CommandBinding mWindowTitleBarCloseCommand = new CommandBinding(
                        new RoutedUICommand("Chiudi", "CloseContainer", typeof(ChildWindowContainer), inputs),
                        CloseContainerExcuted, CloseContainerCanExecute);

                    this.CommandBindings.Add(mWindowTitleBarCloseCommand);

                    mWindowTitleBar.CommandTarget = this;
                    mWindowTitleBar.ReplaceCloseCommandBinding(mWindowTitleBarCloseCommand);
                }
            }

            // These run after the template lookup, so values set before the template existed reach
            // the new parts.
            EnsureTitle();
            EnsureCloseButtonVisibility();
            EnsureTitleVisibility();

            EnsureVisualState();

            EnsureChildMinWidth();
        }

        private void EnsureChildMinWidth()
        {
            // The part exists only after OnApplyTemplate, which calls this method again, so an
            // earlier property change is not lost.
            if (ChildMinWidth > 0 && mPartChildBounds != null)
            {
                mPartChildBounds.MinWidth = ChildMinWidth;
            }
        }

        private void CloseContainerExcuted(object sender, ExecutedRoutedEventArgs e)
        {
            OnClose();
        }

        private void CloseContainerCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always executable, so Escape closes the container whenever the command routes
            // through it.
            e.CanExecute = true;
        }

        #region Parent Event Handler
        private void mParentElement_LayoutUpdated(object sender, EventArgs e)
        {
            // Positions at most once per flag. The flag is cleared only when Content exists, so a
            // layout pass with no content leaves it set for the next pass. TopCenter uses the
            // top-aligned placement, and every other location centers.
            if (mParentSizeChanged)
            {
                if (Content != null)
                {
                    mParentSizeChanged = false;
                    if (StartupLocation == ChildWindowStartupLocation.TopCenter)
                    {
                        AlignTopCenterContent();
                        return;
                    }

                    CenterContent();
                }
            }
        }

        private void mParentElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Zero-size notifications are ignored, so a parent that is collapsed or not yet laid
            // out does not trigger placement.
            if (e.NewSize.Width > 0 && e.NewSize.Height > 0)
            {
                mParentSizeChanged = true;
            }
        }
        #endregion

        private void mPartTitleBarThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves PART_ChildBounds by rewriting its Canvas.Left and Top with the clamped
            // position from RestrictBound.
            if (mPartChildBounds != null)
            {
                double left = 0;
                double top = 0;

                RestrictBound(e, out left, out top);

                mPartChildBounds.SetValue(Canvas.LeftProperty, left);
                mPartChildBounds.SetValue(Canvas.TopProperty, top);
            }
        }

        #region Methods
        private void RestrictBound(DragDeltaEventArgs dragEventArg, out double left, out double top)
        {
            // These default values are overwritten by tempLeft and tempTop before the method
            // returns.
            left = (double)Canvas.LeftProperty.DefaultMetadata.DefaultValue;
            top = (double)Canvas.TopProperty.DefaultMetadata.DefaultValue;

            double tempLeft = (double)mPartChildBounds.GetValue(Canvas.LeftProperty);
            // Only an axis that actually moved is clamped. Max is applied last, so a child wider
            // than the parent pins to 0. Example: parent 800, child 300, Left 450, drag +100 gives
            // min(550, 500) = 500.
            if (dragEventArg.HorizontalChange != 0)
            {
                tempLeft += dragEventArg.HorizontalChange;
                tempLeft = Math.Max(0, Math.Min(tempLeft, mParentElement.ActualWidth - mPartChildBounds.ActualWidth));
            }

            double tempTop = (double)mPartChildBounds.GetValue(Canvas.TopProperty);
            if (dragEventArg.VerticalChange != 0)
            {
                tempTop += dragEventArg.VerticalChange;
                // Vertically the range runs from the caption height to the parent height minus the
                // child height, which keeps the child below the window caption.
                tempTop = Math.Max(mWindowCaptionHeight, Math.Min(tempTop, mParentElement.ActualHeight - mPartChildBounds.ActualHeight));
            }

            left = tempLeft;
            top = tempTop;
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        private void EnsureVisualState()
        {
            // Called from the OverlayBackground change handler too; before initialization it
            // returns, and OnApplyTemplate applies the brushes later.
            if (!IsInitialized) { return; }

            // An explicit brush wins; null falls back to ControlTheme resources, so clearing
            // OverlayBackground restores the theme overlay.
            if (mPartOverlayPanel != null) { mPartOverlayPanel.Background = mXamlOverlayBackground ?? ControlTheme.ThemedResources.OverlayBackground; }
            
            if (mPartContentBounds != null)
            {
                mPartContentBounds.Background = mXamlBackground ?? ControlTheme.ThemedResources.ApplicationBackground;
                mPartContentBounds.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ApplicationBorder;
            }

        }

        private void EnsureTitle()
        {
            // A null title is shown as an empty string.
            if (mWindowTitleBar != null)
                mWindowTitleBar.Title = mTitle != null ? mTitle : string.Empty;
        }

        private void EnsureCloseButtonVisibility()
        {
            if (mWindowTitleBar != null)
            {
                mWindowTitleBar.CloseButtonVisibility = mIsCloseButtonVisibile ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void EnsureTitleVisibility()
        {
            if (mWindowTitleBar != null)
            {
                mWindowTitleBar.TitleVisibility = mIsTitleVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void OnClose()
        {
            // Hides the container before Close handlers run; it is not disposed here.
            Visibility = Visibility.Collapsed;
            this.RaiseEvent(new RoutedEventArgs(CloseEvent, this));
        }

        #region Position Control
        /// <summary>
        /// Centra il conteneribile secondo l'area messa a disposizione dal parent 
        /// </summary>
        private void CenterContent()
        {
            var childElement = Content as FrameworkElement;

            // A hidden PART_ChildBounds is not moved, and the caller has already cleared the
            // pending flag, so placement waits for another Relocate or parent resize.
            if (mPartChildBounds != null && mPartOverlayPanel != null && childElement != null && mPartChildBounds.IsVisible)
            {
                double parentWidth = mParentElement.ActualWidth;
                // The usable height excludes the window caption.
                double parentHeight = mParentElement.ActualHeight - mWindowCaptionHeight;

                if (childElement.ActualHeight < parentHeight && childElement.ActualWidth < parentWidth)
                {
                    // Fit case: for a parent of 1000x700 with caption 30 and a child of 400x200,
                    // Top = (670 - 200) / 2 = 235 and Left = (1000 - 400) / 2 = 300.
                    mPartChildBounds.SetValue(Canvas.TopProperty, (parentHeight - childElement.ActualHeight) / 2);
                    mPartChildBounds.SetValue(Canvas.LeftProperty, (parentWidth - childElement.ActualWidth) / 2);
                }
                else
                {
                    // When the child is too large on either axis, it is re-measured into 90% of
                    // the usable area. Its Max size is then locked to the result, so later layouts
                    // keep it in that box: usable 1000x670 allows at most 900x603.
                    childElement.Measure(new Size(parentWidth * 0.9, parentHeight * 0.9));//meglio al 90%

                    childElement.MaxHeight = childElement.DesiredSize.Height;
                    childElement.MaxWidth = childElement.DesiredSize.Width;

                    mPartChildBounds.SetValue(Canvas.TopProperty, (parentHeight - childElement.DesiredSize.Height) / 2);
                    mPartChildBounds.SetValue(Canvas.LeftProperty, (parentWidth - childElement.DesiredSize.Width) / 2);
                }
            }
        }

        /// <summary>
        /// Allinea il conteneribile in alto al centro dell'area messa a disposizione dal parent 
        /// </summary>
        private void AlignTopCenterContent()
        {
            var childElement = Content as FrameworkElement;

            if (mPartChildBounds != null && mPartOverlayPanel != null && childElement != null && mPartChildBounds.IsVisible)
            {
                double parentWidth = mParentElement.ActualWidth;
                double parentHeight = mParentElement.ActualHeight - mWindowCaptionHeight;
                if (childElement.ActualHeight < parentHeight && childElement.ActualWidth < parentWidth)
                {
                    // Example: parent 1000 wide, child 400 wide, padding 10 on each side gives
                    // Left = (1000 - 400 - 20) / 2 = 290.
                    mPartChildBounds.SetValue(Canvas.TopProperty, mWindowCaptionHeight);
                    // Horizontal padding is subtracted before halving. Top is always the caption height.
                    mPartChildBounds.SetValue(Canvas.LeftProperty, (parentWidth - childElement.ActualWidth - Padding.Left - Padding.Right) / 2);
                }
                else
                {
                    // Same 90% shrink and Max lock as CenterContent, with the top still pinned at
                    // the caption height.
                    childElement.Measure(new Size(parentWidth * 0.9, parentHeight * 0.9));//meglio al 90%

                    childElement.MaxHeight = childElement.DesiredSize.Height;
                    childElement.MaxWidth = childElement.DesiredSize.Width;

                    mPartChildBounds.SetValue(Canvas.TopProperty, mWindowCaptionHeight);
                    mPartChildBounds.SetValue(Canvas.LeftProperty, (parentWidth - childElement.DesiredSize.Width - Padding.Left - Padding.Right) / 2);
                }
            }
        }
        #endregion

        #region Internal Methods
        internal void Abort()
        {
            // Hides and disposes without raising Close, unlike OnClose.
            Visibility = Visibility.Collapsed;
            Dispose();
        }

        internal void Relocate()
        {
            var childElement = Content as FrameworkElement;
            if (childElement != null)
            {
                // Re-measures with unlimited space, but any MaxWidth or MaxHeight locked by an
                // earlier shrink still limits the result. The move itself happens on the parent's
                // next LayoutUpdated.
                childElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                mParentSizeChanged = true;
            }
        }
        #endregion

        #endregion

    }
}
