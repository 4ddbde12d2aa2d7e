/*
 * Toggle button that copies its checked state onto a font icon from its template and shows a
 * themed focus rectangle while it has keyboard focus. OnApplyTemplate finds the template parts
 * "icon" and "rect", takes a cancellation token from the container settings of the window's
 * navigator and, when ShowCheckedState is set, subscribes to theme changes. EnsureVisualState is
 * the common refresh path: template application, enabled changes, focus changes and theme changes
 * all call it. It repaints the focus rectangle, dims the button when disabled and then calls the
 * OnEnsureVisualState hook for subclasses.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF
{
    public class IconedToggleButton : ToggleButton, IWeakEventListener
    {
        private FontIcon mIcon;
        private Rectangle mRect;
        /// <summary>
        /// Token from the navigator's container settings, handed to the dispatcher call on theme
        /// change; it keeps its default value when no window or navigator is found.
        /// </summary>
        private CancellationToken mToken;

        /// <summary>
        /// AddOwner reuses FontIconElement's property identifiers, so the button exposes the same
        /// properties as the icon element.
        /// </summary>
        public static readonly DependencyProperty IconProperty = FontIconElement.IconProperty.AddOwner(typeof(IconedToggleButton));
        public static readonly DependencyProperty IconBrushProperty = FontIconElement.IconBrushProperty.AddOwner(typeof(IconedToggleButton));
        private static readonly DependencyProperty TypeFaceNameProperty = FontIconElement.TypeFaceNameProperty.AddOwner(typeof(IconedToggleButton));
        /// <summary>
        /// When true, checked and unchecked transitions are copied to the icon, and OnApplyTemplate
        /// subscribes to theme changes.
        /// </summary>
        public static readonly DependencyProperty ShowCheckedStateProperty = DependencyProperty.Register("ShowCheckedState", typeof(bool), typeof(IconedToggleButton), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnShowCheckedStateChanged)));
        /// <summary>
        /// NaN means no size was given; OnApplyTemplate copies only a non-NaN value to the icon, so
        /// the icon otherwise keeps its template size.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register("IconWidth", typeof(double), typeof(IconedToggleButton), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register("IconHeight", typeof(double), typeof(IconedToggleButton), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Plain CLR property read only by EnsureVisualState; false leaves the focus rectangle
        /// untouched.
        /// </summary>
        public bool ShowFocusedState { get; set; } = true;

        static IconedToggleButton()
        {
            // Overrides IsEnabled metadata for this type so every enable or disable re-runs
            // EnsureVisualState, which sets opacity to 1 or 0.5.
            IsEnabledProperty.OverrideMetadata(typeof(IconedToggleButton), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledPropertyChanged), null));
        }

        public IconedToggleButton()
        {
            DefaultStyleKey = typeof(IconedToggleButton);
            // Set as a local value, so the button takes no keyboard focus, and its focus rectangle
            // stays hidden, unless Focusable is set again.
            this.Focusable = false;
            IsChecked = false;
            IsThreeState = false;
        }

        public IconImages Icon
        {
            get { return (IconImages)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public System.Windows.Media.Brush IconBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(IconBrushProperty); }
            set { SetValue(IconBrushProperty, value); }
        }

        public static string GetTypeFaceName(DependencyObject obj)
        {
            return (string)obj.GetValue(TypeFaceNameProperty);
        }

        public static void SetTypeFaceName(DependencyObject obj, string value)
        {
            obj.SetValue(TypeFaceNameProperty, value);
        }

        public bool ShowCheckedState
        {
            get { return (bool)GetValue(ShowCheckedStateProperty); }
            set { SetValue(ShowCheckedStateProperty, value); }
        }

        /// <summary>
        /// Copies the state only when the flag turns on; turning it off leaves the icon showing its
        /// last checked state.
        /// </summary>
        private static void OnShowCheckedStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var b = (IconedToggleButton)d;
            if (b.mIcon != null && b.ShowCheckedState)
            {
                b.mIcon.IsChecked = b.IsChecked.Value;
            }
        }

        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        public double IconHeight
        {
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // Parts are looked up by name, and a template without them leaves the fields null.
            // Most icon and rectangle updates then do nothing.
            mIcon = this.Template.FindName("icon", this) as FontIcon;
            mRect = this.Template.FindName("rect", this) as Rectangle;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                Window w = Window.GetWindow(this);
                if (w != null)
                {
                    // The navigator is found by searching the window's visual tree, so a button
                    // outside a window with a UCNavigator keeps the default token.
                    UCNavigator navigator = WpfUtility.FindVisualChild<UCNavigator>(w);
                    if (navigator != null)
                    {
                        var cs = NavigatorCommand.Create(navigator).GetContainerSettings();
                        mToken = cs.CancellationToken;
                    }
                }
                if (this.ShowCheckedState)
                {
                    // Subscription happens only if ShowCheckedState is already true when the
                    // template is applied; setting the flag later does not subscribe.
                    ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);
                    if (mIcon != null)
                    {
                        mIcon.IsChecked = IsChecked.Value;
                    }
                }
            }
            // Only explicit sizes are pushed to the icon, for example IconWidth 16 sets the icon's
            // Width to 16 and NaN leaves it alone.
            if (!double.IsNaN(IconWidth))
            {
                mIcon.Width = IconWidth;
            }
            if (!double.IsNaN(IconHeight))
            {
                mIcon.Height = IconHeight;
            }
            // Runs after the parts are resolved so the first rectangle and opacity state match the
            // current focus and IsEnabled.
            EnsureVisualState();
        }

        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IconedToggleButton b = (IconedToggleButton)d;
            b.EnsureVisualState();
        }

        /// <summary>
        /// base runs first so the Checked event is raised before the icon follows the new state.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            if (mIcon != null && ShowCheckedState)
            {
                mIcon.IsChecked = true;
            }
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            if (mIcon != null && ShowCheckedState)
            {
                mIcon.IsChecked = false;
            }
        }
        private void EnsureVisualState()
        {
            if (mIcon == null || WpfUtility.IsDesignMode(this))
            {
                return;
            }
            if (mRect != null && ShowFocusedState)
            {
                // The brush is re-read on every call, so a theme change that calls this method
                // picks up the new selected-item brush.
                mRect.Fill = NavigatorTheme.ThemedResources.ItemSelectedBrush;
                // Visible while the button itself or any element inside it has keyboard focus.
                mRect.Visibility = (IsKeyboardFocused || IsKeyboardFocusWithin ? Visibility.Visible : Visibility.Collapsed);
            }
            // Disabled buttons are drawn at half opacity rather than through a template trigger.
            this.Opacity = IsEnabled ? 1 : 0.5;
            OnEnsureVisualState();
        }

        /// <summary>
        /// Hook for subclasses, called at the end of every refresh that gets past the null and
        /// design-mode checks.
        /// </summary>
        protected virtual void OnEnsureVisualState() { }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            EnsureVisualState();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            EnsureVisualState();
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                // Weak events can arrive off the UI thread, so the refresh is passed to the
                // button's dispatcher together with mToken.
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    EnsureVisualState();
                }, mToken);
            }
            // Returns true for any manager type, so events from other managers are reported as
            // handled even though they are ignored.
            return true;
        }
    }
}
