/*
 * Progress bar used inside a BusyIndicator whose template and indeterminate storyboard are picked
 * from resources by style name, e.g. "BusyIndicatorProgressBar.ThreeDots.Template" and
 * "BusyIndicatorProgressBar.ThreeDots.Animation". OnInitialized reads the storyboard and hooks
 * SizeChanged. OnApplyTemplate finds the IndeterminateRoot panel and the owning BusyIndicator,
 * then hands the storyboard to a BusyIndicatorAnimationAdapter, which rescales marked keyframes to
 * the current size; each later resize rescales them again and restarts the storyboard.
 * EnsureProgressbarState runs or stops the storyboard and shows or hides the panel according to
 * IsIndeterminate. Runtime-only steps are skipped in design mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Represents the ProgressBar part of the BusyIndicator
    /// </summary>
    public class BusyIndicatorProgressBar : ProgressBar, IDisposable
    {
        /// <summary>
        /// Created on the first template apply, and only when a storyboard was found; while it is
        /// null, resizing does nothing.
        /// </summary>
        private BusyIndicatorAnimationAdapter mAnimationAdapter;
        private Storyboard mAnimation;
        /// <summary>
        /// Nearest BusyIndicator ancestor; when it is null, CancellationToken returns
        /// CancellationToken.None.
        /// </summary>
        private BusyIndicator mOwner;
        private Panel mIndeterminatePanel;

        public static readonly DependencyProperty ProgressBarStyleProperty = DependencyProperty.Register("ProgressBarStyle", typeof(BusyIndicatorProgressBarStyle), typeof(BusyIndicatorProgressBar), new PropertyMetadata(BusyIndicatorProgressBarStyle.ThreeDots, ProgressBarStylePropertyChanged));

        static BusyIndicatorProgressBar()
        {
            Type ownerType = typeof(BusyIndicatorProgressBar);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
            // Adds a change callback to the inherited IsIndeterminate so that toggling it shows or
            // hides the indeterminate panel.
            ProgressBar.IsIndeterminateProperty.AddOwner(ownerType, new FrameworkPropertyMetadata(ProgressBar.IsIndeterminateProperty.DefaultMetadata.DefaultValue, OnIsIndeterminateChanged));
        }

        /// <summary>
        /// get the CancellationToken from owner
        /// </summary>
        private CancellationToken CancellationToken => mOwner != null ? mOwner.CancellationToken : CancellationToken.None;

        public BusyIndicatorProgressBarStyle ProgressBarStyle
        {
            get { return (BusyIndicatorProgressBarStyle)GetValue(ProgressBarStyleProperty); }
            set { SetValue(ProgressBarStyleProperty, value); }
        }

        private static void ProgressBarStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (WpfUtility.IsDesignMode(d))
            {
                return;
            }
            BusyIndicatorProgressBar _this = (BusyIndicatorProgressBar)d;
            // Sets the new template before reading the matching storyboard; OnApplyTemplate for
            // that template builds adapters from whatever mAnimation holds when it runs.
            _this.Template = WpfUtility.SafeFindResource<ControlTemplate>(_this, string.Format("BusyIndicatorProgressBar.{0}.Template", _this.ProgressBarStyle.ToString()), false);
            _this.ReadAnimationFromResources();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Read here, before the first template apply, so OnApplyTemplate has a storyboard to
            // adapt.
            ReadAnimationFromResources();
            EnsureVisualState();
            if (!WpfUtility.IsDesignMode(this))
            {
                SizeChanged += BusyIndicatorProgressbar_SizeChanged;
            }
        }

        private void EnsureVisualState()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                Foreground = ControlTheme.ThemedResources.FontColor;
            }
            else
            {
                Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Read Storyboard for animation
        /// </summary>
        private void ReadAnimationFromResources()
        {
            string animationName = string.Format("BusyIndicatorProgressBar.{0}.Animation", ProgressBarStyle.ToString());
            mAnimation = WpfUtility.SafeFindResource<Storyboard>(this, animationName, true);
        }

        void BusyIndicatorProgressbar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Zero sizes are skipped, since scaling by 0 would set every adapted keyframe to 0;
            // the restart lets the storyboard use the new keyframe values.
            if (e.NewSize.Width > 0)
            {
                if (e.NewSize.Height > 0)
                {
                    if (mAnimationAdapter != null)
                    {
                        mAnimationAdapter.UpdateDimensions(e.NewSize.Width, e.NewSize.Height);
                        StartAnimation();
                    }
                }
            }
        }

        public override void OnApplyTemplate()
        {
            // Named element shown only while indeterminate; if the template has none,
            // EnsureProgressbarState changes nothing.
            mIndeterminatePanel = this.Template.FindName("IndeterminateRoot", this) as Panel;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                mOwner = WpfUtility.GetVisualParent<BusyIndicator>(this);
                CreateAnimationAdapter();
            }
            EnsureProgressbarState();
        }

        private void CreateAnimationAdapter()
        {
            if (mAnimation != null)
            {
                if (mAnimationAdapter == null)
                {
                    mAnimationAdapter = new BusyIndicatorAnimationAdapter();
                }
                // The storyboard starts at once; EnsureProgressbarState, called next in
                // OnApplyTemplate, stops it again when IsIndeterminate is false.
                mAnimationAdapter.CreateAdapters(mAnimation);
                StartAnimation();
            }
        }

        private static void OnIsIndeterminateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BusyIndicatorProgressBar)d).EnsureProgressbarState();
        }

        private void EnsureProgressbarState()
        {
            if (mAnimation != null)
            {
                if (!WpfUtility.IsDesignMode(this))
                {
                    if (mIndeterminatePanel != null)
                    {
                        if (IsIndeterminate)
                        {
                            mIndeterminatePanel.Visibility = Visibility.Visible;
                            StartAnimation();
                        }
                        else
                        {
                            // Stops the storyboard and rewinds it to time 0 so the next start
                            // begins from the first frame, then hides the panel.
                            mAnimation.Stop(this);
                            mAnimation.Seek(TimeSpan.FromMilliseconds(0));
                            mIndeterminatePanel.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        private void StartAnimation()
        {
            // Runs against the template's name scope so that targets named inside the template
            // resolve; making it controllable lets the Stop and Seek calls above act on it.
            mAnimation.Begin(this, this.Template, true);
        }

        public void Dispose()
        {
            SizeChanged -= BusyIndicatorProgressbar_SizeChanged;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
    }

}
