/*
 * Control that fills a template shape named HelpElement with a stored brush. The brush starts as
 * the "Font.Color.Alternative" resource found at initialization and is replaced on each later
 * change of Foreground. OnApplyTemplate and the Foreground callback both repaint the shape.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ToolTipPlaceholder : Control, IDisposable
    {
        private Brush mForeground = null;
        private Shape mHelpElement = null;

        static ToolTipPlaceholder()
        {
            Type controlType = typeof(ToolTipPlaceholder);

            Control.DefaultStyleKeyProperty.OverrideMetadata(controlType, new FrameworkPropertyMetadata(controlType));
            // The default Foreground becomes null, and every change is routed to the callback
            // below.
            Control.ForegroundProperty.OverrideMetadata(controlType, new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnForegroundPropertyChanged)));
        }

        private static void OnForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolTipPlaceholder uiThis = (ToolTipPlaceholder)d;

            // A null Foreground clears the stored brush and therefore the shape's fill.
            uiThis.mForeground = e.NewValue as Brush;
            uiThis.EnsureForegruond();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Any brush stored by the Foreground callback while markup was applied is replaced
            // here, because markup attributes are set before OnInitialized runs.
            this.mForeground = WpfUtility.SafeFindResource<Brush>(this, "Font.Color.Alternative", false);
        }

        public override void OnApplyTemplate()
        {
            this.mHelpElement = this.Template.FindName("HelpElement", this) as Shape;

            base.OnApplyTemplate();

            EnsureForegruond();
        }

        private void EnsureForegruond()
        {
            if(this.mHelpElement != null)
            {
                this.mHelpElement.Fill = this.mForeground;
            }
        }

        public void Dispose()
        {
            // Releases the control template.
            this.Template = null;
        }
    }
}
