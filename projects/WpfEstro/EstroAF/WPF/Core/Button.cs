/*
 * Themed push button that paints its templated border rectangle and content presenter from the
 * brushes set in XAML, or from theme resources when none were set, and recolours on focus, hover,
 * press, enable and brush changes. The brushes and Height are captured once the control is
 * initialized, and later Background, BorderBrush and Foreground changes update those captured
 * fields through dependency property callbacks. Each state change leads into EnsureVisualState,
 * which does nothing until both initialization and OnApplyTemplate have run, because it needs the
 * PART_BorderShape rectangle. Subclasses hook in through OnInitResources and OnEnsureVisualState.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class Button : global::System.Windows.Controls.Button, IDisposable
    {
        /// <summary>
        /// Template parts looked up by name in OnApplyTemplate; they are null before then or when
        /// the template lacks them.
        /// </summary>
        protected System.Windows.Shapes.Rectangle mPartBorderShape;
        protected ContentPresenter mPartContent;
        /// <summary>
        /// Brushes the consumer set explicitly, where null means the theme resource is used. They
        /// are captured in OnInitialized and refreshed by the property callbacks afterwards.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlForeground;

        /// <summary>
        /// Points the default style at a style keyed by this type and attaches change callbacks, so
        /// brush, thickness and enabled changes re-render the parts. The default BorderThickness
        /// becomes 1.
        /// </summary>
        static Button()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(typeof(Button)));
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(true, IsEnabledPropertyChanged));
            Control.BorderThicknessProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(new Thickness(1), BorderThicknessPropertyChanged));
            Control.BackgroundProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(null, BackgroundPropertyChanged));
            Control.BorderBrushProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(null, BorderBrushPropertyChanged));
            Control.ForegroundProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(null, ForegroundPropertyChanged));
        }

        /// <summary>
        /// Height given in XAML, or NaN when none was set, since NaN is the Height default. Within
        /// this class it is only set in OnInitialized, so later Height changes are not followed.
        /// </summary>
        protected double mXamlHeight = double.NaN;
        /// <summary>
        /// Setting the three brushes to null as local values hides brushes from styles, because a
        /// local value wins over style setters. Anything set in XAML replaces these nulls before
        /// OnInitialized captures them.
        /// </summary>
        public Button()
        {
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
        }

        private static void IsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Button)d).EnsureVisualState();
        }

        private static void BorderThicknessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Button)d).CalculateBorderThickness();
        }

        private static void ForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button lButton = (((Button)d));
            // Before initialization the change is ignored, because OnInitialized reads the final
            // value itself. Afterwards a null or non-Brush value becomes null, which falls back to
            // the theme.
            if (lButton.IsInitialized)
            {
                lButton.mXamlForeground = e.NewValue as System.Windows.Media.Brush;
                lButton.EnsureVisualState();
            }
        }
        private static void BorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button lButton = (((Button)d));
            if (lButton.IsInitialized)
            {
                lButton.mXamlBorderBrush = e.NewValue as System.Windows.Media.Brush;
                lButton.EnsureVisualState();
            }
        }
        private static void BackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button lButton = (((Button)d));
            if (lButton.IsInitialized)
            {
                lButton.mXamlBackground = e.NewValue as System.Windows.Media.Brush;
                lButton.EnsureVisualState();
            }
        }

        /// <summary>
        /// Runs after the XAML attributes are applied, so the brushes and Height read here are the
        /// ones the markup set. They are saved before base.OnInitialized raises the Initialized
        /// event.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = this.Background;
            mXamlBorderBrush = this.BorderBrush;
            mXamlForeground = this.Foreground;
            mXamlHeight = this.Height;
            base.OnInitialized(e);
            InitResources();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // FindName with this control as templated parent resolves the named parts, and the
            // 'as' cast leaves a field null if the part is missing or of another type.
            mPartContent = this.Template.FindName("PART_Content", this) as ContentPresenter;
            mPartBorderShape = this.Template.FindName("PART_BorderShape", this) as System.Windows.Shapes.Rectangle;

            bool lIsDesignMode = WpfUtility.IsDesignMode(this);
            if (mPartContent != null)
            {
                // Padding is copied to the presenter margin only here, so a later Padding change
                // shows only when the template is applied again.
                mPartContent.Margin = this.Padding;
            }
            // Both calls need the parts just found, so they run here even though earlier property
            // callbacks may already have tried.
            EnsureVisualState();
            CalculateBorderThickness();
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


        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            EnsureVisualState();
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
            OnInitResources();
        }

        protected virtual void OnInitResources() { }

        private void EnsureVisualState()
        {
            // Skipped until the control is initialized and templated; OnApplyTemplate calls this
            // again once the rectangle exists.
            if (!this.IsInitialized || this.mPartBorderShape == null)
                return;

            // With no XAML height, the rectangle takes the theme content height as its minimum.
            // With Height=30, MinHeight becomes 0 and Height and MaxHeight both become 30, so the
            // shape is fixed at that height.
            mPartBorderShape.MinHeight = double.IsNaN(this.mXamlHeight) ? ControlTheme.ThemedResources.ContentHeight : 0;
            if (!double.IsNaN(this.mXamlHeight))
            {
                mPartBorderShape.Height = mXamlHeight;
                mPartBorderShape.MaxHeight = mPartBorderShape.Height;
            }
            
            // Base colours are set first, each from the XAML brush or the theme default. The
            // foreground also fills a Shape used directly as Content, such as an icon.
            mPartBorderShape.Fill = this.mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
            mPartBorderShape.Stroke = this.mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
            TextElement.SetForeground(mPartContent, this.mXamlForeground ?? ControlTheme.ThemedResources.FontColorAlternative);
            if (this.Content is System.Windows.Shapes.Shape lShape)
            {
                lShape.Fill = this.mXamlForeground ?? ControlTheme.ThemedResources.FontColorAlternative;
            }
            // Focus is checked before hover, so a focused button keeps the focused colours. Both
            // states use the same brushes, and neither changes the fill of Shape content.
            if (this.IsFocused)
            {
                mPartBorderShape.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
                mPartBorderShape.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
                TextElement.SetForeground(mPartContent, ControlTheme.ThemedResources.FontColorFocused);
            }
            else if (this.IsMouseOver)
            {
                mPartBorderShape.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused;
                mPartBorderShape.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
                TextElement.SetForeground(mPartContent, ControlTheme.ThemedResources.FontColorFocused);
            }

            // A disabled button is drawn at half opacity rather than with separate brushes.
            this.Opacity = IsEnabled ? 1 : 0.5;
            OnEnsureVisualState();
        }

        protected virtual void OnEnsureVisualState() { }

        /// <summary>
        /// A Rectangle stroke is uniform, so only the Left side is used: Thickness(2,4,2,4) gives
        /// StrokeThickness 2. Before the template is applied this does nothing, and OnApplyTemplate
        /// calls it again.
        /// </summary>
        private void CalculateBorderThickness()
        {
            Thickness lBorderThickness = this.BorderThickness;
            if (this.mPartBorderShape != null)
            {
                this.mPartBorderShape.StrokeThickness = lBorderThickness.Left;
            }
        }


        /// <summary>
        /// Clears all bindings, calls WpfUtility.VisualTreeRemoveAllEventHandlers on this control,
        /// and sets Template to null so the templated parts are removed.
        /// </summary>
        public void Dispose()
        {
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }

    }
}
