using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Pellarex.EstroAF.Graph
{
    /// <summary>
    /// Viewport over its content that scales it by ContentScale and scrolls it so that the content
    /// point (ContentOffsetX, ContentOffsetY) sits at the top left corner. Offsets are in content
    /// units: with scale 2 and offset (10,0), content x = 60 is drawn at x = 100 of the control.
    /// The Animated* methods reach the same end state as their plain forms, through a short
    /// animation.
    /// </summary>
    public class ZoomAndPanControl : ContentControl, IDisposable
    {
        public static readonly DependencyProperty ContentScaleProperty = DependencyProperty.Register("ContentScale", typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(1.0, OnContentTransformChanged));
        public static readonly DependencyProperty ContentOffsetXProperty = DependencyProperty.Register("ContentOffsetX", typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(0.0, OnContentTransformChanged));
        public static readonly DependencyProperty ContentOffsetYProperty = DependencyProperty.Register("ContentOffsetY", typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(0.0, OnContentTransformChanged));
        public static readonly DependencyProperty AnimationDurationProperty = DependencyProperty.Register("AnimationDuration", typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(0.4));

        private readonly ScaleTransform mScale = new ScaleTransform(1.0, 1.0);
        private readonly TranslateTransform mTranslate = new TranslateTransform();
        private UIElement mContentElement;

        public ZoomAndPanControl()
        {
            ClipToBounds = true;
        }

        public double ContentScale
        {
            get { return (double)GetValue(ContentScaleProperty); }
            set { SetValue(ContentScaleProperty, value); }
        }

        public double ContentOffsetX
        {
            get { return (double)GetValue(ContentOffsetXProperty); }
            set { SetValue(ContentOffsetXProperty, value); }
        }

        public double ContentOffsetY
        {
            get { return (double)GetValue(ContentOffsetYProperty); }
            set { SetValue(ContentOffsetYProperty, value); }
        }

        /// <summary>
        /// Length of the animations, in seconds.
        /// </summary>
        public double AnimationDuration
        {
            get { return (double)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }

        private static void OnContentTransformChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZoomAndPanControl)d).UpdateTransform();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (mContentElement != null)
            {
                mContentElement.RenderTransform = Transform.Identity;
            }
            mContentElement = newContent as UIElement;
            if (mContentElement != null)
            {
                TransformGroup group = new TransformGroup();
                group.Children.Add(mScale);
                group.Children.Add(mTranslate);
                mContentElement.RenderTransform = group;
            }
            UpdateTransform();
        }

        private void UpdateTransform()
        {
            mScale.ScaleX = ContentScale;
            mScale.ScaleY = ContentScale;
            mTranslate.X = -ContentOffsetX * ContentScale;
            mTranslate.Y = -ContentOffsetY * ContentScale;
        }

        /// <summary>
        /// The content is measured without limits, so it keeps its own size whatever the zoom.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size desired = base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(double.IsInfinity(constraint.Width) ? desired.Width : constraint.Width,
                double.IsInfinity(constraint.Height) ? desired.Height : constraint.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size content = ContentSize;
            base.ArrangeOverride(new Size(Math.Max(arrangeBounds.Width, content.Width), Math.Max(arrangeBounds.Height, content.Height)));
            return arrangeBounds;
        }

        private Size ContentSize
        {
            get
            {
                FrameworkElement element = mContentElement as FrameworkElement;
                if (element == null)
                {
                    return mContentElement == null ? new Size() : mContentElement.DesiredSize;
                }
                double width = double.IsNaN(element.Width) ? element.DesiredSize.Width : element.Width;
                double height = double.IsNaN(element.Height) ? element.DesiredSize.Height : element.Height;
                return new Size(width, height);
            }
        }

        /// <summary>
        /// Content point shown at the centre of the control.
        /// </summary>
        private Point ViewportCenter
        {
            get
            {
                return new Point(ContentOffsetX + ActualWidth / ContentScale / 2, ContentOffsetY + ActualHeight / ContentScale / 2);
            }
        }

        /// <summary>
        /// Changes the scale keeping contentZoomFocus where it is on screen.
        /// </summary>
        public void ZoomAboutPoint(double newContentScale, Point contentZoomFocus)
        {
            Point offset = GetOffsetForZoomAboutPoint(newContentScale, contentZoomFocus);
            StopAnimations();
            ContentScale = newContentScale;
            ContentOffsetX = offset.X;
            ContentOffsetY = offset.Y;
        }

        public void AnimatedZoomAboutPoint(double newContentScale, Point contentZoomFocus)
        {
            Point offset = GetOffsetForZoomAboutPoint(newContentScale, contentZoomFocus);
            AnimateTo(newContentScale, offset.X, offset.Y);
        }

        /// <summary>
        /// Changes the scale about the content point at the centre of the control.
        /// </summary>
        public void ZoomTo(double newContentScale)
        {
            ZoomAboutPoint(newContentScale, ViewportCenter);
        }

        public void AnimatedZoomTo(double newContentScale)
        {
            AnimatedZoomAboutPoint(newContentScale, ViewportCenter);
        }

        /// <summary>
        /// Scales so that contentRect fills the control on its tighter side and centres it.
        /// </summary>
        public void ZoomTo(Rect contentRect)
        {
            double scale;
            Point offset;
            if (GetZoomToRect(contentRect, out scale, out offset))
            {
                StopAnimations();
                ContentScale = scale;
                ContentOffsetX = offset.X;
                ContentOffsetY = offset.Y;
            }
        }

        public void AnimatedZoomTo(Rect contentRect)
        {
            double scale;
            Point offset;
            if (GetZoomToRect(contentRect, out scale, out offset))
            {
                AnimateTo(scale, offset.X, offset.Y);
            }
        }

        /// <summary>
        /// Shows the whole content.
        /// </summary>
        public void ScaleToFit()
        {
            Size content = ContentSize;
            ZoomTo(new Rect(0, 0, content.Width, content.Height));
        }

        public void AnimatedScaleToFit()
        {
            Size content = ContentSize;
            AnimatedZoomTo(new Rect(0, 0, content.Width, content.Height));
        }

        private Point GetOffsetForZoomAboutPoint(double newContentScale, Point contentZoomFocus)
        {
            // Screen position of the focus before the change: it must stay the same after it.
            double screenX = (contentZoomFocus.X - ContentOffsetX) * ContentScale;
            double screenY = (contentZoomFocus.Y - ContentOffsetY) * ContentScale;
            return new Point(contentZoomFocus.X - screenX / newContentScale, contentZoomFocus.Y - screenY / newContentScale);
        }

        private bool GetZoomToRect(Rect contentRect, out double scale, out Point offset)
        {
            scale = ContentScale;
            offset = new Point(ContentOffsetX, ContentOffsetY);
            // An empty rectangle or a control not yet laid out gives no scale.
            if (contentRect.IsEmpty || contentRect.Width <= 0 || contentRect.Height <= 0 || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return false;
            }
            scale = Math.Min(ActualWidth / contentRect.Width, ActualHeight / contentRect.Height);
            offset = new Point(contentRect.X + contentRect.Width / 2 - ActualWidth / scale / 2,
                contentRect.Y + contentRect.Height / 2 - ActualHeight / scale / 2);
            return true;
        }

        private void AnimateTo(double scale, double offsetX, double offsetY)
        {
            Animate(ContentScaleProperty, scale);
            Animate(ContentOffsetXProperty, offsetX);
            Animate(ContentOffsetYProperty, offsetY);
        }

        /// <summary>
        /// Runs from the current (possibly animated) value; at the end the local value is set to
        /// the target and the animation removed, so later plain changes apply at once.
        /// </summary>
        private void Animate(DependencyProperty property, double toValue)
        {
            double fromValue = (double)GetValue(property);
            DoubleAnimation animation = new DoubleAnimation(fromValue, toValue, new Duration(TimeSpan.FromSeconds(AnimationDuration)));
            animation.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
            animation.FillBehavior = FillBehavior.Stop;
            animation.Completed += (s, e) =>
            {
                SetValue(property, toValue);
            };
            SetValue(property, fromValue);
            BeginAnimation(property, animation);
        }

        private void StopAnimations()
        {
            double scale = ContentScale, offsetX = ContentOffsetX, offsetY = ContentOffsetY;
            BeginAnimation(ContentScaleProperty, null);
            BeginAnimation(ContentOffsetXProperty, null);
            BeginAnimation(ContentOffsetYProperty, null);
            ContentScale = scale;
            ContentOffsetX = offsetX;
            ContentOffsetY = offsetY;
        }

        void IDisposable.Dispose()
        {
            BeginAnimation(ContentScaleProperty, null);
            BeginAnimation(ContentOffsetXProperty, null);
            BeginAnimation(ContentOffsetYProperty, null);
            if (mContentElement != null)
            {
                mContentElement.RenderTransform = Transform.Identity;
                mContentElement = null;
            }
            Content = null;
        }
    }
}
