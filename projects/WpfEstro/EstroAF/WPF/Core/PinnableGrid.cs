/*
 * Side panel that stacks its children vertically in a column 220 units wide and can fold down to a
 * narrow strip through a built-in pin toggle button. Clicking the button flips Expanded, whose
 * change callback starts one of two storyboards. These animate the panel's own Width, mirror and
 * fade the button's icon, and fade every other child. The storyboards are created in the
 * constructor, filled in OnInitialized, and extended in OnVisualChildrenChanged as children
 * arrive. Measure and arrange read the logical parent's size, and the panel re-runs layout
 * whenever that parent's size changes.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class PinnableGrid : Panel, IDisposable
    {
        #region static members
        /// <summary>
        /// Default tile width is 12; the collapsed width used by the storyboards is TileWidth + 6,
        /// so 18 by default. That value is read once, when the animations are built, so a later
        /// change here only re-runs arrange and leaves the collapsed width as it was.
        /// </summary>
        public static readonly DependencyProperty TileWidthProperty = DependencyProperty.Register(nameof(TileWidth), typeof(double), typeof(PinnableGrid), new FrameworkPropertyMetadata(12.0, OnTileWidthChanged));

        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register("IsPinned", typeof(bool), typeof(PinnableGrid), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty ExpandedProperty = DependencyProperty.Register(nameof(Expanded), typeof(bool), typeof(PinnableGrid), new FrameworkPropertyMetadata(false, OnExpandedChanged));
        #endregion

        #region instance members
        /// <summary>
        /// Both storyboards exist from construction onward, so OnVisualChildrenChanged can add fade
        /// animations even for children parsed from XAML before OnInitialized runs.
        /// </summary>
        private Storyboard mOpenAnimation;

        private Storyboard mCloseAnimation;

        private InnerToggleButton mExpandCollapseButton;

        /// <summary>
        /// Background as set in XAML, captured before the theme brush may replace it; a non-null
        /// value wins over the theme.
        /// </summary>
        private Brush mXamlBackground;

        public PinnableGrid()
        {
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            mCloseAnimation = new Storyboard();
            mOpenAnimation = new Storyboard();
        }

        public double TileWidth
        {
            get { return (double)GetValue(TileWidthProperty); }
            set { SetValue(TileWidthProperty, value); }
        }

        private static void OnTileWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PinnableGrid)d).InvalidateArrange();
        }

        public bool Expanded
        {
            get { return (bool)GetValue(ExpandedProperty); }
            set { SetValue(ExpandedProperty, value); }
        }

        /// <summary>
        /// Reads the new value through the property rather than e.NewValue; true plays the open
        /// storyboard, false the close one.
        /// </summary>
        private static void OnExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PinnableGrid grid = (PinnableGrid)d;

            if (grid.Expanded)
                grid.StartOpenAnimation();
            else
                grid.StartCloseAnimation();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            mXamlBackground = Background;

            // In the designer no button, theme background or animations are created, so
            // mExpandCollapseButton stays null and layout skips it.
            if (!WpfUtility.IsDesignMode(this))
            {
                // Expanded starts false, so this is a real change and reaches OnExpandedChanged;
                // both storyboards are still empty here, so the panel starts expanded without
                // animating.
                Expanded = true;

                mExpandCollapseButton = new InnerToggleButton();
                mExpandCollapseButton.Content = GetPinButtonContent();
                mExpandCollapseButton.Foreground = ControlTheme.ThemedResources.PanelForeground;
                mExpandCollapseButton.Click += ExpandCollapseButton_Click;
                // The field is assigned before the add, so OnVisualChildrenChanged recognises the
                // button and gives it no fade animation.
                Children.Add(mExpandCollapseButton);

                // if Xaml default background is not null, treat as user wants to use local background to override control theme
                Background = mXamlBackground ?? ControlTheme.ThemedResources.PanelBackground;

                GenerateAnimations();
            }
        }

        /// <summary>
        /// Copies the shared icon resource into a new Path, cloning its geometry and transform so
        /// that animating this grid's icon does not touch the resource or other grids. The resource
        /// must exist and have a RenderTransform, since both are dereferenced.
        /// </summary>
        private Path GetPinButtonContent()
        {
            var path = WpfUtility.SafeFindResource<Path>(this, "PinButtonIconPath", false);

            return new Path() { Data = path.Data.Clone(), Width = path.Width, Height = path.Height, Stretch = path.Stretch, Fill = path.Fill, RenderTransformOrigin = path.RenderTransformOrigin, RenderTransform = path.RenderTransform.Clone() };
        }

        /// <summary>
        /// Builds the fixed parts of both storyboards: each gets a ScaleX animation on the icon and
        /// a Width animation on the panel, and the open storyboard also fades the icon in. The icon
        /// animations target (RenderTransform).Children[0].ScaleX on the cloned Path, so the icon's
        /// transform must be a TransformGroup whose first child is a ScaleTransform.
        /// </summary>
        private void GenerateAnimations()
        {
            // translate transform for entire control
            TransformGroup transformGroup = new TransformGroup();
            var layoutTranslateTransform  = new TranslateTransform();
            transformGroup.Children.Add(layoutTranslateTransform);
            this.RenderTransform = transformGroup;

            this.RenderTransformOrigin = new Point(0.5, 0.5);

            // scale transform for expand/collapse button
            transformGroup = new TransformGroup();
            var expandButtonScaleTransform = new ScaleTransform() { ScaleX = 1, ScaleY = 1 };
            transformGroup.Children.Add(expandButtonScaleTransform);

            mExpandCollapseButton.RenderTransform = transformGroup;

            #region prepare close animations
            // expand/collapse indicator animation
            DoubleAnimationUsingKeyFrames da = new DoubleAnimationUsingKeyFrames();

            // Closing: ScaleX eases to -1 over 200 ms, mirroring the icon horizontally.
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200)), Value = -1 });

            Storyboard.SetTarget(da, mExpandCollapseButton.Content as DependencyObject);
            Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            mCloseAnimation.Children.Add(da);

            // expanded pinnable width animation
            da = new DoubleAnimationUsingKeyFrames();
            // Closing width: 220 at 50 ms, then down to TileWidth + 6 at 200 ms; with the default
            // TileWidth of 12 the panel ends 18 wide.
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(50)), Value = 220 });
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200)), Value = TileWidth + 6 });

            Storyboard.SetTarget(da, this);
            Storyboard.SetTargetProperty(da, new PropertyPath("(FrameworkElement.Width)"));
            mCloseAnimation.Children.Add(da);
            #endregion

            #region prepare open animations
            // expand/collapse indicator animation
            da = new DoubleAnimationUsingKeyFrames();
            // Opening: ScaleX reaches -1 at 150 ms and returns to 1 at 200 ms, restoring the
            // unmirrored icon.
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(150)), Value = -1 });
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200)), Value = 1 });

            Storyboard.SetTarget(da, mExpandCollapseButton.Content as DependencyObject);
            Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            mOpenAnimation.Children.Add(da);

            da = new DoubleAnimationUsingKeyFrames();
            // The icon stays invisible from 0 to 180 ms, then fades in over the last 20 ms as the
            // flip completes.
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)), Value = 0 });
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(180)), Value = 0 });
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200)), Value = 1 });

            Storyboard.SetTarget(da, mExpandCollapseButton.Content as DependencyObject);
            Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.Opacity)"));
            mOpenAnimation.Children.Add(da);

            // expanded pinnable width animation
            da = new DoubleAnimationUsingKeyFrames();
            // Opening width: TileWidth + 6 at 20 ms, then 220 at 100 ms, so with the default tile
            // width the panel grows from 18 to 220.
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(20)), Value = TileWidth + 6 });
            da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(100)), Value = 220 });

            Storyboard.SetTarget(da, this);
            Storyboard.SetTargetProperty(da, new PropertyPath("(FrameworkElement.Width)"));
            mOpenAnimation.Children.Add(da);
            #endregion
        }

        private void ExpandCollapseButton_Click(object sender, RoutedEventArgs e)
        {
            Expanded = !Expanded;
        }

        /// <summary>
        /// Desired height starts with a 2 unit top gap, adds the button height plus 4, then every
        /// other child's height. Desired width is the widest child or the button, but never below
        /// 220. Example: a 20-high button and children 30 and 40 high give 2 + 24 + 70 = 96.
        /// Children are cast to FrameworkElement, so every child must be one.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            double allWidth = 0.0;
            double allHeight = 2.0;


            if (mExpandCollapseButton != null)
            {
                mExpandCollapseButton.Measure(availableSize);
                allWidth += mExpandCollapseButton.DesiredSize.Width;
                allHeight += mExpandCollapseButton.DesiredSize.Height + 4.0;
            }

            foreach (FrameworkElement child in Children)
            {
                if (child != mExpandCollapseButton)
                {
                    child.Measure(availableSize);
                    allWidth = Math.Max(allWidth, child.DesiredSize.Width);
                    allHeight += child.DesiredSize.Height;
                }
            }

            // Never asks for less height than the parent wants, so the panel fills its parent
            // vertically; Parent_SizeChanged re-runs this when the parent resizes.
            if (Parent is FrameworkElement parentPanel)
                allHeight = Math.Max(parentPanel.DesiredSize.Height, allHeight);

            return new Size(Math.Max(220, allWidth), allHeight);
        }

        /// <summary>
        /// Lays out only when the logical parent is a FrameworkElement; otherwise nothing is
        /// arranged. The button goes on top, then the other children stack downward in collection
        /// order. The result is always 220 wide and at least as tall as the parent's rendered
        /// height.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double allX = 220;
            double allY = 0;
            double controlDistanceHeight = 2.0;

            if (Parent is FrameworkElement parentPanel)
            {
                // Expanded puts the button at the right edge of the 220 column with a 2 unit
                // margin, e.g. a 16-wide button at x = 202; collapsed puts it at x = 2 so it stays
                // inside the narrow strip.
                if (mExpandCollapseButton != null && mExpandCollapseButton.DesiredSize != Size.Empty)
                {
                    if (Expanded)
                    {
                        mExpandCollapseButton.Arrange(new Rect(new Point(allX - mExpandCollapseButton.DesiredSize.Width - 2.0, controlDistanceHeight), mExpandCollapseButton.DesiredSize));
                    }
                    else
                    {                        
                        mExpandCollapseButton.Arrange(new Rect(new Point(2.0, controlDistanceHeight), mExpandCollapseButton.DesiredSize));
                    }

                    controlDistanceHeight += mExpandCollapseButton.DesiredSize.Height;
                }

                foreach (FrameworkElement child in Children)
                {
                    if (child != mExpandCollapseButton)
                    {
                        // is not expand control
                        HorizontalAlignment alignment = (HorizontalAlignment)child.GetValue(FrameworkElement.HorizontalAlignmentProperty);

                        Size desiredSize = child.DesiredSize;

                        // Children keep their desired size; Center and Right position them against
                        // the parent's rendered width rather than this panel's width.
                        switch (alignment)
                        {
                            case HorizontalAlignment.Left:

                                child.Arrange(new Rect(new Point(allY, controlDistanceHeight), desiredSize));
                                break;

                            case HorizontalAlignment.Center:

                                child.Arrange(new Rect(new Point((parentPanel.RenderSize.Width - desiredSize.Width) / 2, controlDistanceHeight), desiredSize));
                                break;

                            case HorizontalAlignment.Right:

                                child.Arrange(new Rect(new Point(parentPanel.RenderSize.Width - desiredSize.Width, controlDistanceHeight), desiredSize));
                                break;

                            // Stretch, the remaining value, forces the child to the full 220
                            // width; the widened size is also the one added to the running height.
                            default:

                                desiredSize = new Size(220, desiredSize.Height);
                                child.Arrange(new Rect(new Point(allY, controlDistanceHeight), desiredSize));
                                break;
                        }

                        controlDistanceHeight += desiredSize.Height;
                    }
                }

                controlDistanceHeight = Math.Max(parentPanel.RenderSize.Height, controlDistanceHeight);
            }

            return new Size(allX, controlDistanceHeight);
        }

        private void StartOpenAnimation()
        {
            if (mOpenAnimation != null)
                mOpenAnimation.Begin();
        }

        private void StartCloseAnimation()
        {
            if (mCloseAnimation != null)
                mCloseAnimation.Begin();
        }

        /// <summary>
        /// Moves the SizeChanged subscription from the old parent to the new one, so only the
        /// current parent triggers relayout and a former parent's event no longer references this
        /// panel.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            if (oldParent is FrameworkElement oldParentElement)
            {
                oldParentElement.SizeChanged -= Parent_SizeChanged;
            }

            base.OnVisualParentChanged(oldParent);

            if (Parent is FrameworkElement parentElement)
            {
                parentElement.SizeChanged += Parent_SizeChanged;
            }
        }

        /// <summary>
        /// Both passes are invalidated because measure reads the parent's DesiredSize and arrange
        /// reads its RenderSize.
        /// </summary>
        private void Parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InvalidateMeasure();
            InvalidateArrange();
        }

        /// <summary>
        /// Each newly added child other than the button gets two opacity animations. Closing fades
        /// it to 0 at 50 ms; opening holds it at 0 until 150 ms and fades it to 1 at 200 ms, after
        /// the width has reached 220 at 100 ms.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            if (visualAdded != null && visualAdded != mExpandCollapseButton && mCloseAnimation != null && mOpenAnimation != null)
            {
                DoubleAnimationUsingKeyFrames da = new DoubleAnimationUsingKeyFrames();
                da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(50)), Value = 0 });

                Storyboard.SetTarget(da, visualAdded);
                Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.Opacity)"));
                mCloseAnimation.Children.Add(da);

                da = new DoubleAnimationUsingKeyFrames();
                da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(150)), Value = 0 });
                da.KeyFrames.Add(new EasingDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200)), Value = 1 });

                Storyboard.SetTarget(da, visualAdded);
                Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.Opacity)"));
                mOpenAnimation.Children.Add(da);
            }
        }

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Runs once; a second call finds disposedValue set and does nothing. Order: detach and
        /// dispose the button, stop and empty both storyboards, unsubscribe from the parent, then
        /// dispose descendants and empty Children.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mExpandCollapseButton != null)
                    {
                        mExpandCollapseButton.Click -= ExpandCollapseButton_Click;
                        mExpandCollapseButton.Dispose();
                        mExpandCollapseButton = null;
                    }

                    if (mOpenAnimation != null)
                    {
                        mOpenAnimation.Stop();
                        mOpenAnimation.Children.Clear();
                    }

                    if (mCloseAnimation != null)
                    {
                        mCloseAnimation.Stop();
                        mCloseAnimation.Children.Clear();
                    }

                    if (Parent is FrameworkElement oldParentElement)
                    {
                        oldParentElement.SizeChanged -= Parent_SizeChanged;
                    }

                    DisposePanel(Children);
                    Children.Clear();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Depth first: a nested Panel's children are disposed before the panel itself, and any
        /// child implementing IDisposable is disposed whether or not it is a panel.
        /// </summary>
        private void DisposePanel(UIElementCollection Children)
        {
            foreach (var ui in Children)
            {
                if (ui is Panel panel)
                {
                    DisposePanel(panel.Children);
                }

                if (ui is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
        }
        #endregion
        #endregion
    }
}
