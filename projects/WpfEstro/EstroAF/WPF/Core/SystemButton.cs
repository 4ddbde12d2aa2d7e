/*
 * Draws a chrome-less button whose look is painted in code rather than by triggers. The brushes
 * set in XAML are captured once at initialization, and themed hover and focus brushes are looked
 * up. Every mouse, focus or enabled change then calls EnsureVisualState, which repaints the
 * template's border and content. Foreground changes reach the content through a property callback
 * into UpdateForeground. Template parts are found in OnApplyTemplate, and painting does nothing
 * until the control is initialized.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
namespace Pellarex.EstroAF.WPF.Core
{
    public class SystemButton : ButtonBase, IDisposable
    {
        /// <summary>
        /// Re-registers Foreground for this type, so any later change from XAML, a style or a
        /// binding repaints the content through UpdateForeground instead of relying on inheritance
        /// alone.
        /// </summary>
        static SystemButton()
        {
            ForegroundProperty.AddOwner(typeof(SystemButton), new FrameworkPropertyMetadata(
                defaultValue: null,
                propertyChangedCallback: OnForegroungPropertyChanged));
        }
        public SystemButton()
        {
            DefaultStyleKey = typeof(SystemButton);
            Focusable = false;
            IsEnabled = true;
            // SetCurrentValue clears the brushes without making them local values, so brushes set
            // in XAML still win and are what OnInitialized captures. When XAML sets none, the
            // captured brush is null and painting falls back to Transparent.
            SetCurrentValue(BackgroundProperty, null);
            SetCurrentValue(BorderBrushProperty, null);
            // The handler is attached only outside the designer, and Dispose detaches it.
            if (!WpfUtility.IsDesignMode(this))
            {
                IsEnabledChanged += SystemButton_IsEnabledChanged;
            }
        }
        /// <summary>
        /// Brushes captured from XAML in OnInitialized form the resting look, because painting
        /// writes to the template parts, not to the control's own Background or BorderBrush.
        /// </summary>
        private Brush mXamlBackground;
        private Brush mXamlForeground;
        private Brush mXamlBorder;
        /// <summary>
        /// Themed hover and focus brushes, loaded once by InitResources.
        /// </summary>
        private Brush mBorderFocused;
        private Brush mBackgroundFocused;
        private Brush mForegroundFocused;
        protected Border mPartBorder;
        protected ContentPresenter mPartContentPresenter;
        protected WindowBase mParentWindow;
        /// <summary>
        /// Returns None until OnApplyTemplate finds a hosting WindowBase, and again after Dispose
        /// clears it.
        /// </summary>
        private System.Threading.CancellationToken CancellationToken
        {
            get
            {
                if (mParentWindow is null)
                {
                    return System.Threading.CancellationToken.None;
                }
                return mParentWindow.CancellationToken;
            }
        }
        private static void OnForegroungPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = (SystemButton)d;
            o?.UpdateForeground(o.Foreground);
        }
        private void SystemButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnsureVisualState();
        }
        protected override void OnInitialized(EventArgs e)
        {
            // The XAML values are recorded before base.OnInitialized raises Initialized, and
            // InitResources runs after it.
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorder = BorderBrush;
            base.OnInitialized(e);
            InitResources();
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Either part may be missing from a custom template, and the null checks in the
            // painting methods then skip it.
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            mPartContentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            if (!WpfUtility.IsDesignMode(this))
            {
                mParentWindow = Window.GetWindow(this) as WindowBase;
            }
            // Repaints at once, so a newly applied template shows the current state rather than
            // the template defaults.
            EnsureVisualState();
        }
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            EnsureVisualState();
        }
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            EnsureVisualState();
        }
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EnsureVisualState();
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
        }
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
        private void InitResources()
        {
            mBackgroundFocused = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
            // Opacity is set on the found brush itself, so the hover and focus colors show at 65%.
            mBackgroundFocused.Opacity = 0.65;
            mBorderFocused = WpfUtility.SafeFindResource<Brush>(this, "Control.Border.Focused", true);
            mBorderFocused.Opacity = 0.65;
            mForegroundFocused = WpfUtility.SafeFindResource<Brush>(this, "Font.Color", false);
        }
        protected void EnsureVisualState()
        {
            if (!IsInitialized)
            {
                return;
            }
            if (mPartBorder is not null)
            {
                mPartBorder.Background = mXamlBackground ?? Brushes.Transparent;
                mPartBorder.BorderBrush = mXamlBorder ?? Brushes.Transparent;
                // Precedence runs from resting brushes, to focus changing only the border, to
                // hover replacing both. For example, a keyboard-focused and hovered button gets
                // the focused background and the focused border.
                if (IsFocused || IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    mPartBorder.BorderBrush = mBorderFocused;
                }
                if (IsMouseOver)
                {
                    mPartBorder.Background = mBackgroundFocused;
                    mPartBorder.BorderBrush = mBorderFocused;
                }
            }
            // A disabled button renders at half opacity, and the whole control fades, content
            // included.
            Opacity = IsEnabled ? 1.0 : 0.5;
            // The subclass hook runs after the border is painted, so an override can replace the
            // background chosen above. It runs before the foreground is applied.
            OnEnsureVisualState();
            EnsureForeground();
        }
        private void EnsureForeground()
        {
            if (mPartContentPresenter is not null)
            {
                // Hover selects the themed hover color. Otherwise the XAML foreground is used, or
                // the theme's alternative font color when none was given. Text in the presenter
                // inherits it through TextElement.Foreground.
                TextElement.SetForeground(mPartContentPresenter, !IsMouseOver ? mXamlForeground ?? ThemedResources.FontColorAlternative : mForegroundFocused);
                // Shapes do not take the text foreground, so a Shape used as content gets its
                // stroke set directly.
                if (Content is Shape shape)
                {
                    shape.Stroke = !IsMouseOver ? mXamlForeground ?? ThemedResources.FontColorAlternative : mForegroundFocused;
                }
                if (Content is Viewbox viewbox)
                {
                    // Only Shapes that are direct children of a Panel inside a Viewbox are
                    // reached, and deeper nesting keeps its own brushes.
                    if (viewbox.Child is Panel panel)
                    {
                        foreach (var child in panel.Children.OfType<Shape>().ToList())
                        {
                            child.Fill = !IsMouseOver ? mXamlForeground ?? ThemedResources.FontColorAlternative : mForegroundFocused;
                            child.Stroke = !IsMouseOver ? mXamlForeground ?? ThemedResources.FontColorAlternative : mForegroundFocused;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hook for subclasses, called from EnsureVisualState between border painting and
        /// foreground painting.
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {
        }
        /// <summary>
        /// Detaches the enabled handler and drops the window, command, bindings and handlers. It
        /// also removes the template, so the template parts are no longer displayed.
        /// </summary>
        public void Dispose()
        {
            IsEnabledChanged -= SystemButton_IsEnabledChanged;
            mParentWindow = null;
            Command = null;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Template = null;
        }
        /// <summary>
        /// Replaces the captured resting foreground, so the new brush is kept through later hover
        /// changes.
        /// </summary>
        internal void UpdateForeground(Brush foreground)
        {
            mXamlForeground = foreground;
            EnsureForeground();
        }
    }
}
