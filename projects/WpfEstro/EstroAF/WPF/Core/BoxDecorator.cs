/*
 * Content control that paints two template parts from its own brushes: the PART_BoxPanel
 * background follows Background, and the PART_Separator stroke follows BorderBrush with a theme or
 * gray fallback. The brushes are cached in fields during OnInitialized and whenever Background
 * changes. EnsureVisualState copies them onto the parts once OnApplyTemplate has found them, and
 * again on Background or IsEnabled changes. ShowSeparator toggles the separator's visibility, and
 * Dispose detaches bindings, handlers and the template.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Decorator or bricks for computing upper and lower border of a container
    /// </summary>
    [TemplatePart(Name = "PART_BoxPanel", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_Separator", Type = typeof(Rectangle))]
    public class BoxDecorator : ContentControl, IDisposable
    {
        private Brush mXamlBackground;
        /// <summary>
        /// Read only in OnInitialized; when it is null, EnsureVisualState falls back to another
        /// stroke for the separator.
        /// </summary>
        private Brush mXamlBorder;
        /// <summary>
        /// Template parts stay null until OnApplyTemplate and remain null if the template lacks
        /// them, so each use checks first.
        /// </summary>
        private Panel mPartBoxPanel;
        private Rectangle mPartSeparator;
        private bool mShowSepartor = true;

        static BoxDecorator()
        {
            Type ownerType = typeof(BoxDecorator);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));

            // Not focusable by default.
            FocusableProperty.AddOwner(ownerType, new FrameworkPropertyMetadata(false));
            BackgroundProperty.AddOwner(ownerType, new FrameworkPropertyMetadata(Brushes.Transparent, BackgroundPropertyChanged));
            IsEnabledProperty.AddOwner(ownerType, new FrameworkPropertyMetadata(true, IsEnabledPropertyChanged));
        }

        /// <summary>
        /// ctor
        /// </summary>
        public BoxDecorator()
        {
            // Clears BorderBrush before XAML values apply, so mXamlBorder is null unless the
            // markup sets it, and the separator then gets the fallback stroke.
            BorderBrush = null;
        }

        private static void IsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BoxDecorator)d).EnsureVisualState();
        }

        static void BackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BoxDecorator BoxDecorator = (BoxDecorator)d;
            BoxDecorator.mXamlBackground = (Brush)e.NewValue;
            BoxDecorator.EnsureVisualState();
        }

        /// <summary>
        /// Show separator (true: visible)
        /// </summary>
        public bool ShowSeparator
        {
            get
            {
                return mShowSepartor;
            }
            set
            {
                if (mShowSepartor != value)
                {
                    mShowSepartor = value;
                    // The field changes at once; OnApplyTemplate applies it too, so a value set
                    // before the template exists still takes effect.
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, EnsureShowSeparator);
                }
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected override void OnInitialized(EventArgs e)
        {
            // Captures brushes set in markup, which are in place by the time OnInitialized runs.
            mXamlBackground = this.Background;
            mXamlBorder = this.BorderBrush;
            base.OnInitialized(e);
            InitResources();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mPartBoxPanel = this.Template.FindName("PART_BoxPanel", this) as Panel;
            mPartSeparator = this.Template.FindName("PART_Separator", this) as Rectangle;
            EnsureVisualState();
            EnsureShowSeparator();
        }

        void InitResources()
        {
        }

        private void EnsureVisualState()
        {
            if (mPartBoxPanel != null)
            {
                mPartBoxPanel.Background = mXamlBackground ?? Brushes.Transparent;
            }
            // At runtime the fallback stroke is the themed control border; in design mode a fixed
            // gray is used instead.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartSeparator != null)
                {
                    mPartSeparator.Stroke = mXamlBorder ?? ControlTheme.ThemedResources.ControlBorder;
                }
            }
            else
            {
                if (mPartSeparator != null)
                {
                    mPartSeparator.Stroke = mXamlBorder ?? Brushes.Gray;
                }
            }
        }

        private void EnsureShowSeparator()
        {
            if (mPartSeparator != null)
            {
                mPartSeparator.Visibility = mShowSepartor ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void Dispose()
        {
            // Drops bindings and handlers and clears the template, removing its parts from the
            // control.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
    }
}
