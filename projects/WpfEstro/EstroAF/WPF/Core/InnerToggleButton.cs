/*
 * Small two-state toggle that is not focusable itself and sits inside another control. Its look
 * follows both its own state and the focus of a host element given as ParentFocusableElement.
 * EnsureVisualState paints the PART_Background rectangle for keyboard focus, hover and checked
 * state, then calls EnsureForeground to colour the icon, which is either a Shape set as Content or
 * the Shapes inside a Viewbox's Panel. Icon colours come from the XAML Foreground, or else from a
 * theme icon colour chosen in InitResources, with a separate theme colour for focus. Host focus
 * events are subscribed in OnApplyTemplate and released in Dispose.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class InnerToggleButton : ToggleButton, IDisposable
    {
        /// <summary>
        /// The default style is keyed by this type. Enabled changes trigger a full re-render, while
        /// Foreground changes only recolour the icon.
        /// </summary>
        static InnerToggleButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InnerToggleButton), new FrameworkPropertyMetadata(typeof(InnerToggleButton)));
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(InnerToggleButton), new FrameworkPropertyMetadata(true, OnIsEnabledPropertyChanged));
            Control.ForegroundProperty.OverrideMetadata(typeof(InnerToggleButton), new FrameworkPropertyMetadata(null, OnForegroundPropertyChanged));
        }

        public InnerToggleButton()
        {
            this.IsThreeState = false;
            // Focusable false keeps this control from taking focus itself, so the focus-dependent
            // icon colour can follow ParentFocusableElement instead.
            this.Focusable = false;
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
        }

        /// <summary>
        /// When true, a checked button shows the theme pressed background; when false, checked and
        /// unchecked look the same.
        /// </summary>
        public bool ShowCheckedState { get; set; }
        /// <summary>
        /// Element whose focus decides the icon colour. It must be set before the template is
        /// applied, because the subscriptions are only made in OnApplyTemplate.
        /// </summary>
        public UIElement ParentFocusableElement { get; set; }

        /// <summary>
        /// Resolved icon colours: the normal one comes from InitResources (XAML Foreground or
        /// theme), the focused one from the theme. In design mode only the normal colour is set.
        /// </summary>
        protected System.Windows.Media.Brush mForeground;
        protected System.Windows.Media.Brush mForegroundFocused;

        protected System.Windows.Media.Brush mXamlForeground;
        protected System.Windows.Media.Brush mXamlBackground;
        protected System.Windows.Media.Brush mXamlBorderBrush;

        protected Rectangle mPartBackground;
        protected ContentPresenter mPartContentPresenter;
        /// <summary>
        /// Cursor at initialization, restored on each EnsureVisualState so that the hover hand
        /// cursor goes away.
        /// </summary>
        protected Cursor mDefaultCursor;

        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((InnerToggleButton)d).EnsureVisualState();
        }

        /// <summary>
        /// Unlike the enabled callback path, there is no IsInitialized check. The new brush is
        /// stored and the icon is recoloured at once, with a null or non-Brush value falling back
        /// to mForeground.
        /// </summary>
        private static void OnForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InnerToggleButton lButton = (((InnerToggleButton)d));
            lButton.mXamlForeground = e.NewValue as System.Windows.Media.Brush;
            lButton.EnsureForeground();
        }

        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = this.Background;
            mXamlForeground = this.Foreground;
            mXamlBorderBrush = this.BorderBrush;

            mDefaultCursor = this.Cursor;
            base.OnInitialized(e);
            InitResources();
        }

        private void InitResources()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                // Design surfaces get a fixed colour without reading theme resources.
                mForeground = new SolidColorBrush(Color.FromRgb(53, 89, 126));
            }
            else
            {
                // A Foreground that is unset or still the system default counts as not given, so
                // the theme icon colour is used instead.
                if (WpfUtility.IsSystemDefaultOrNull(this, Control.ForegroundProperty))
                {
                    mForeground = ControlTheme.ThemedResources.IconColorControlButton;
                }
                else
                {
                    mForeground = this.Foreground;
                }
                mForegroundFocused = ControlTheme.ThemedResources.IconColorControlButtonFocused;
            }

            WpfUtility.InitFontProperties(this);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mPartBackground = this.Template.FindName("PART_Background", this) as Rectangle;
            mPartContentPresenter = this.Template.FindName("PART_Content", this) as ContentPresenter;

            if (!WpfUtility.IsDesignMode(this))
            {
                if (ParentFocusableElement != null)
                {
                    // Removing the handlers before adding them keeps one subscription per event
                    // when the template is applied more than once.
                    ParentFocusableElement.GotFocus -= ParentFocusableElement_FocusChanged;
                    ParentFocusableElement.LostFocus -= ParentFocusableElement_FocusChanged;
                    ParentFocusableElement.GotKeyboardFocus -= ParentFocusableElement_KeyboardFocusChanged;
                    ParentFocusableElement.LostKeyboardFocus -= ParentFocusableElement_KeyboardFocusChanged;

                    ParentFocusableElement.GotFocus += ParentFocusableElement_FocusChanged;
                    ParentFocusableElement.LostFocus += ParentFocusableElement_FocusChanged;
                    ParentFocusableElement.GotKeyboardFocus += ParentFocusableElement_KeyboardFocusChanged;
                    ParentFocusableElement.LostKeyboardFocus += ParentFocusableElement_KeyboardFocusChanged;
                }
            }
            
            EnsureVisualState();
        }

        private void ParentFocusableElement_KeyboardFocusChanged(object sender, KeyboardFocusChangedEventArgs e)
        {
            EnsureForeground();
        }

        private void ParentFocusableElement_FocusChanged(object sender, RoutedEventArgs e)
        {
            EnsureForeground();
        }

        private void EnsureForeground()
        {
            if (this.Content is System.Windows.Shapes.Shape lShapeContainer)
            {
                // This control's own keyboard focus selects the focused colour. Otherwise the XAML
                // Foreground wins over the resolved default.
                lShapeContainer.Fill = !this.IsKeyboardFocused ? (mXamlForeground ?? mForeground) : mForegroundFocused;
            }
            else if (this.Content is System.Windows.Controls.Viewbox lViewbox && lViewbox.Child is Panel lPanel)
            {
                // For an icon built as a Viewbox around a Panel, each direct Shape child is
                // coloured the same way; deeper nesting is not walked.
                foreach (Shape lShape in lPanel.Children.OfType<Shape>())
                {
                    lShape.Fill = !this.IsKeyboardFocused ? (mXamlForeground ?? mForeground) : mForegroundFocused;
                }
            }

            // With a host element, a single-Shape icon is recoloured again from the host's state:
            // it gets the focused colour if the host is focused, keyboard focused or has keyboard
            // focus within, for example while typing in a host text box. This overrides the result
            // above, and the Viewbox path gets no such override.
            if (this.ParentFocusableElement != null && this.Content is System.Windows.Shapes.Shape lShape2)
            {
                lShape2.Fill = !(this.ParentFocusableElement.IsFocused == false && this.ParentFocusableElement.IsKeyboardFocused == false && this.ParentFocusableElement.IsKeyboardFocusWithin == false) ? mForegroundFocused : (mXamlForeground ?? mForeground);
            }
            OnEnsureForeground();
        }

        protected virtual void OnEnsureForeground() { }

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

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            EnsureVisualState();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            // Nothing happens until the control is initialized and the content presenter has been
            // found.
            if (!this.IsInitialized || this.mPartContentPresenter == null)
                return;

            // The cursor and background opacity are reset first, so that leaving hover undoes
            // them.
            this.Cursor = this.mDefaultCursor;
            mPartBackground.Opacity = 1;

            if (this.IsKeyboardFocused)
            {
                mPartBackground.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
                mPartBackground.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
            }
            else
            {
                mPartBackground.Fill = mXamlBackground ?? System.Windows.Media.Brushes.Transparent;
                mPartBackground.Stroke = mXamlBorderBrush ?? System.Windows.Media.Brushes.Transparent;
            }

            // Hover applies only without keyboard focus, giving a hand cursor and the focused
            // brushes on a background at 70% opacity.
            if (this.IsMouseOver && !this.IsKeyboardFocused)
            {
                this.Cursor = System.Windows.Input.Cursors.Hand;
                mPartBackground.Opacity = 0.7;
                mPartBackground.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
                mPartBackground.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
            }

            // When the checked state is shown, the pressed brush replaces only the fill set above;
            // the stroke keeps its focus or hover value.
            if (this.IsChecked != null && this.IsChecked.Value && this.ShowCheckedState)
            {
                mPartBackground.Fill = ControlTheme.ThemedResources.ControlBackgroundPressed;
            }

            this.Opacity = IsEnabled ? 1 : 0.5;        
            
            OnEnsureVisualState();
            // Foreground comes last, so the icon reflects the same state after the subclass hook
            // has run.
            EnsureForeground();
        }

        protected virtual void OnEnsureVisualState() { }

        /// <summary>
        /// Unhooks the host focus handlers and forgets the host, then clears bindings and handlers
        /// and drops the template.
        /// </summary>
        public void Dispose()
        {
            if (ParentFocusableElement != null)
            {
                ParentFocusableElement.GotFocus -= ParentFocusableElement_FocusChanged;
                ParentFocusableElement.LostFocus -= ParentFocusableElement_FocusChanged;
                ParentFocusableElement.GotKeyboardFocus -= ParentFocusableElement_KeyboardFocusChanged;
                ParentFocusableElement.LostKeyboardFocus -= ParentFocusableElement_KeyboardFocusChanged;
            }
            ParentFocusableElement = null;
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
    }
}
