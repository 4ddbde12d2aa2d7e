/*
 * Implements a WPF busy overlay that turns an IsBusy flag into two stages of visibility. Setting
 * IsBusy shows a pre-overlay at once. It then either shows the full overlay, busy content and an
 * animated progress bar straight away, or after a DispatcherTimer delay of DisplayAfter.
 * OnApplyTemplate finds the named template parts, and ChangeVisualState pushes the IsBusy and
 * IsContentVisible state onto them. An optional cancellation token can stop the delayed display
 * from appearing, and Dispose releases the timer and the progress bar.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Shapes;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class BusyIndicator : ContentControl, IDisposable
    {
        /// <summary>
        /// Null in design mode, because the constructor skips creating it, and null after Dispose;
        /// OnIsBusyChanged checks for null, so delay handling stops in both cases.
        /// </summary>
        protected DispatcherTimer mDisplayAfterTimer;
        /// <summary>
        /// Template parts found in OnApplyTemplate; each stays null if the template has no element
        /// of that name and type.
        /// </summary>
        private Shape mPreOverlay;
        private Shape mOverlay;
        private Panel mBusyContent;
        private BusyIndicatorProgressBar mProgressBar;

        /// <summary>
        /// Register the PreOverlayStyle property.
        /// </summary>
        public static readonly DependencyProperty PreOverlayStyleProperty = DependencyProperty.Register("PreOverlayStyle",
            typeof(Style),
            typeof(BusyIndicator),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Register the OverlayStyle property.
        /// </summary>
        public static readonly DependencyProperty OverlayStyleProperty = DependencyProperty.Register("OverlayStyle",
            typeof(Style),
            typeof(BusyIndicator),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Register the BusyContent property.
        /// </summary>
        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register("BusyContent",
            typeof(Object),
            typeof(BusyIndicator),
            new FrameworkPropertyMetadata(null, OnBusyContentPropertyChanged));

        /// <summary>
        /// The key is private, so only EnsureBusyContent can write IsBusyContentVisible; outside
        /// code reads it through the public property registered below.
        /// </summary>
        private static readonly DependencyPropertyKey IsBusyContentVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsBusyContentVisible",
                                                typeof(bool),
                                                typeof(BusyIndicator),
                                                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsBusyContentVisibleProperty
            = IsBusyContentVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// Register the BusyContentTemplate property.
        /// </summary>
        public static readonly DependencyProperty BusyContentTemplateProperty = DependencyProperty.Register("BusyContentTemplate",
            typeof(DataTemplate),
            typeof(BusyIndicator),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Register the BusyContentWidth property.
        /// </summary>
        public static readonly DependencyProperty BusyContentWidthProperty = DependencyProperty.Register("BusyContentWidth",
            typeof(double),
            typeof(BusyIndicator),
            new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Register the BusyContentHeight property.
        /// </summary>
        public static readonly DependencyProperty BusyContentHeightProperty = DependencyProperty.Register("BusyContentHeight",
            typeof(double),
            typeof(BusyIndicator),
            new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// Register the IsBusy property.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy",
            typeof(bool),
            typeof(BusyIndicator),
            new FrameworkPropertyMetadata(false,
                                          FrameworkPropertyMetadataOptions.AffectsRender,
                                          OnIsBusyPropertyChanged));

        /// <summary>
        /// Register the CanLayout property: when false the indicator asks for no room of its own,
        /// so it only overlays what shares its cell.
        /// </summary>
        public static readonly DependencyProperty CanLayoutProperty = DependencyProperty.Register("CanLayout",
            typeof(bool),
            typeof(BusyIndicator),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Kept in a plain field because the progress bar may not exist yet; EnsureProgressBarStyle
        /// copies it across once the template is applied.
        /// </summary>
        private BusyIndicatorProgressBarStyle mProgressBarStyle;

        /// <summary>
        /// Lags behind IsBusy by DisplayAfter: it drives the overlay, busy content and progress
        /// bar, while IsBusy alone drives the pre-overlay.
        /// </summary>
        protected bool IsContentVisible { get; set; }

        /// <summary>
        /// None is never cancelled, so until SetCancellationToken is called the delayed display
        /// always appears when the timer ticks.
        /// </summary>
        private CancellationToken mCancellationToken = System.Threading.CancellationToken.None;
        internal CancellationToken CancellationToken
        {
            get { return this.mCancellationToken; }
        }

        static BusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(typeof(BusyIndicator)));
        }

        /// <summary>
        /// With the default 500 ms delay, busy periods shorter than half a second only ever show
        /// the pre-overlay.
        /// </summary>
        private TimeSpan mDisplayAfter = TimeSpan.FromMilliseconds(500);

        public BusyIndicator()
        {
            // The timer exists only outside the designer, so in design mode IsBusy changes have no
            // effect on what is shown.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.mDisplayAfterTimer = new DispatcherTimer();
                this.mDisplayAfterTimer.Tick += this.DisplayAfterTimerElapsed;
            }
        }

        /// <summary>
        /// Gets or sets the PreOverlayStyle property.
        /// </summary>
        public Style PreOverlayStyle
        {
            get { return (Style)GetValue(PreOverlayStyleProperty); }
            set { SetValue(PreOverlayStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the OverlayStyle property.
        /// </summary>
        public Style OverlayStyle
        {
            get { return (Style)GetValue(OverlayStyleProperty); }
            set { SetValue(OverlayStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the BusyContent property.
        /// </summary>
        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        private static void OnBusyContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BusyIndicator).EnsureBusyContent();
        }

        public bool IsBusyContentVisible
        {
            get { return (bool)GetValue(IsBusyContentVisibleProperty); }
        }

        /// <summary>
        /// Reports whether there is any busy content; it is also called from OnApplyTemplate,
        /// because changes made before a template exists are skipped here.
        /// </summary>
        private void EnsureBusyContent()
        {
            if (this.Template != null && !WpfUtility.IsDesignMode(this))
            {
                if (this.BusyContent == null)
                {
                    SetValue(IsBusyContentVisiblePropertyKey, false);
                }
                else
                {
                    SetValue(IsBusyContentVisiblePropertyKey, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the BusyContentTemplate property.
        /// </summary>
        public DataTemplate BusyContentTemplate
        {
            get { return (DataTemplate)GetValue(BusyContentTemplateProperty); }
            set { SetValue(BusyContentTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the BusyContentWidth property.
        /// </summary>
        public double BusyContentWidth
        {
            get { return (double)GetValue(BusyContentWidthProperty); }
            set { SetValue(BusyContentWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the BusyContentHeight property.
        /// </summary>
        public double BusyContentHeight
        {
            get { return (double)GetValue(BusyContentHeightProperty); }
            set { SetValue(BusyContentHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the CanLayout property.
        /// </summary>
        public bool CanLayout
        {
            get { return (bool)GetValue(CanLayoutProperty); }
            set { SetValue(CanLayoutProperty, value); }
        }

        /// <summary>
        /// The base still measures the content, but when CanLayout is false the parent is asked for
        /// 0×0, so the indicator takes no room of its own.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desired = base.MeasureOverride(constraint);
            return CanLayout ? desired : new Size(0, 0);
        }

        /// <summary>
        /// Gets or sets the IsBusy property.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                // Off the UI thread, both accessors are sent through the control's Dispatcher
                // instead, because dependency properties may only be touched on their owning
                // thread.
                if (CheckAccess())
                {
                    return (bool)this.GetValue(BusyIndicator.IsBusyProperty);
                }
                else
                {
                    return DispatcherExt.SafeInvoke<BusyIndicator, bool>(this.Dispatcher,
                        a => (bool)a.GetValue(BusyIndicator.IsBusyProperty),
                        this);
                }
            }
            set
            {
                if (CheckAccess())
                {
                    this.SetValue(BusyIndicator.IsBusyProperty, value);
                }
                else
                {
                    DispatcherExt.SafeInvoke<BusyIndicator>(this.Dispatcher,
                        a => a.SetValue(BusyIndicator.IsBusyProperty, value),
                        this);
                }
            }
        }

        /// <summary>
        /// Change callback. Called when the IsBusy property changes. Will toggle the progress bar on and off if needed
        /// </summary>
        /// <param name="d">THe busy indicator instance</param>
        /// <param name="e">The event args</param>
        private static void OnIsBusyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as BusyIndicator).OnIsBusyChanged();
        }

        /// <summary>
        /// A plain CLR property: a new value takes effect only on the next change of IsBusy to
        /// true, because that is the only point where it is copied into the timer interval.
        /// </summary>
        public TimeSpan DisplayAfter
        {
            get { return this.mDisplayAfter; }
            set { this.mDisplayAfter = value; }
        }

        /// <summary>
        /// Example: with DisplayAfter at 500 ms, IsBusy goes true and the timer starts. If IsBusy
        /// goes false 200 ms later, the timer is stopped before it ticks, so the overlay and busy
        /// content never appear and only the pre-overlay is shown briefly.
        /// </summary>
        private void OnIsBusyChanged()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                return;
            }

            if (mDisplayAfterTimer == null)
            {
                return;
            }

            if (this.IsBusy)
            {
                // A zero delay skips the timer and shows the content immediately, in the same
                // ChangeVisualState call below.
                if (this.DisplayAfter.Equals(TimeSpan.Zero))
                {
                    this.IsContentVisible = true;
                }
                else
                {
                    // set up a timer so as to not flicker constantly
                    // when the 'after' feature is enabled
                    this.mDisplayAfterTimer.Interval = this.DisplayAfter;
                    this.mDisplayAfterTimer.Start();
                }
            }
            else
            {
                this.mDisplayAfterTimer.Stop();
                this.IsContentVisible = false;
            }

            // This runs in both branches, so the pre-overlay tracks IsBusy at once even while the
            // content waits for the timer.
            ChangeVisualState();
        }

        public BusyIndicatorProgressBarStyle ProgressBarStyle
        {
            get { return this.mProgressBarStyle; }
            set
            {
                // Assigning the same style again does nothing; a new style is passed on only if
                // the progress bar has already been found in the template.
                if (this.mProgressBarStyle != value)
                {
                    this.mProgressBarStyle = value;
                    this.EnsureProgressBarStyle();
                }
            }
        }

        private void EnsureProgressBarStyle()
        {
            if (this.mProgressBar == null)
            {
                return;
            }
            mProgressBar.ProgressBarStyle = this.ProgressBarStyle;
        }

        /// <summary>
        /// Callback for the DisplayAfter timer
        /// </summary>
        /// <param name="sender">Reference to the sending timer</param>
        /// <param name="arg">The event</param>
        private void DisplayAfterTimerElapsed(object sender, EventArgs arg)
        {
            // Stopping the timer first makes it fire once per busy period instead of repeating
            // every interval.
            this.mDisplayAfterTimer.Stop();
            // The token is checked only at this moment; cancelling it after the content is shown
            // does not hide it again.
            if (!this.CancellationToken.IsCancellationRequested)
            {
                this.IsContentVisible = true;
                this.ChangeVisualState();
            }
        }

        /// <summary>
        /// This is used to hide or show controls depending on whether the
        /// busy indicator is set to busy or not
        /// </summary>
        protected virtual void ChangeVisualState()
        {
            // Does nothing until the template has supplied the pre-overlay, overlay and busy
            // content; OnApplyTemplate calls this again once they exist.
            if (this.mPreOverlay == null || this.mBusyContent == null || this.mOverlay == null)
            {
                return;
            }

            if (this.IsBusy)
            {
                this.mPreOverlay.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed, so the parts keep their layout space and showing
                // them does not cause a relayout.
                this.mPreOverlay.Visibility = Visibility.Hidden;
            }

            if (this.IsContentVisible)
            {
                this.mBusyContent.Visibility = Visibility.Visible;
                // The progress bar animates only while the content is visible and goes back to
                // determinate when it is hidden.
                this.mProgressBar.IsIndeterminate = true;
                this.mOverlay.Visibility = Visibility.Visible;
            }
            else
            {
                this.mBusyContent.Visibility = Visibility.Hidden;
                this.mProgressBar.IsIndeterminate = false;
                this.mOverlay.Visibility = Visibility.Hidden;
            }
        }

        public override void OnApplyTemplate()
        {
            // The 'as' casts give null when an element is missing or of another type, and
            // ChangeVisualState and EnsureProgressBarStyle check for that null.
            this.mPreOverlay = this.Template.FindName("preoverlay", this) as Shape;
            this.mOverlay = this.Template.FindName("overlay", this) as Shape;
            this.mBusyContent = this.Template.FindName("busycontent", this) as Panel;
            this.mProgressBar = this.Template.FindName("progressbar", this) as BusyIndicatorProgressBar;
            base.OnApplyTemplate();

            // Brings newly created parts in line with any IsBusy, BusyContent or style values set
            // before the template existed.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.ChangeVisualState();
                this.EnsureBusyContent();
            }

            this.EnsureProgressBarStyle();
        }

        /// <summary>
        /// Tidy up our resources when being disposed.
        /// </summary>
        public void Dispose()
        {
            // Removing the Tick handler lets the timer drop its reference to this control; with
            // the timer null afterwards, later IsBusy changes return early in OnIsBusyChanged.
            if (this.mDisplayAfterTimer != null)
            {
                this.mDisplayAfterTimer.Stop();
                this.mDisplayAfterTimer.Tick -= this.DisplayAfterTimerElapsed;
            }
            this.mDisplayAfterTimer = null;

            if (this.mProgressBar != null)
            {
                ((IDisposable)this.mProgressBar).Dispose();
            }
            this.mProgressBar = null;

            this.mCancellationToken = System.Threading.CancellationToken.None;
            // Clearing the template removes the visual parts so the disposed control no longer
            // shows anything.
            Template = null;
        }

        public void SetCancellationToken(CancellationToken cancellationToken)
        {
            mCancellationToken = cancellationToken;
        }
    }
}
