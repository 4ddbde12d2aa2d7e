/*
 * Header strip built on SelectableListBase that creates a TabHeaderItem container for each item.
 * It paints an optional lower border part from the theme, and outside design mode it sets the font
 * to the theme size plus 4.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TabHeaders : SelectableListBase
    {
        private Rectangle mPartLowerBorder = null;

        public TabHeaders()
        {
            this.IsSynchronizedWithCurrentItem = true;
            this.DefaultStyleKey = typeof(TabHeaders);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            // Looked up before base.OnApplyTemplate, whose EnsureVisualState pass calls
            // OnEnsureVisualState and therefore already sees the part.
            mPartLowerBorder = this.Template.FindName("PART_LowerBorder", this) as Rectangle;

            base.OnApplyTemplate();

            this.OnEnsureVisualState();
            WpfUtility.IsDesignMode(this);
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (!WpfUtility.IsDesignMode(this))
            {
                if (this.mPartLowerBorder != null)
                {
                    this.mPartLowerBorder.Fill = ControlTheme.ThemedResources.IconColor;
                }
                // Example: a theme font size of 12 gives 16.
                this.FontSize = ControlTheme.ThemedResources.FontSize + 4d;
            }
            else
            {
                if(mPartLowerBorder != null)
                {
                    mPartLowerBorder.Fill = Brushes.Blue;
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TabHeaderItem();
        }
    }
}
