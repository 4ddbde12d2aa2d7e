/*
 * Lays out its children in a single row of auto-sized columns, followed by a star column that
 * takes the remaining width, and draws a one-unit line along the bottom across all columns. At
 * runtime the background defaults to the ribbon theme brush unless one was set, and the line uses
 * the control border brush; the designer gets fixed gray colors instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ApplicationMenuToolStripPanel : Grid
    {
        public ApplicationMenuToolStripPanel()
        {
            this.DefaultStyleKey = (typeof(ApplicationMenuToolStripPanel));
            // Fixed height; the separator line is aligned to the bottom of this band.
            this.Height = 74;
        }


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (this.Children.Count > 0)
            {
                // Example: with three children, columns 0 to 2 are Auto and hold the children, and
                // column 3 is Star and holds the transparent rectangle, so Children.Count becomes
                // 4 and the separator below spans 4 columns.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    this.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
                    Grid.SetColumn(this.Children[i], i);
                }
                var hiddenDummyRectangle = new Rectangle() { Fill = Brushes.Transparent, Height = 1, VerticalAlignment = VerticalAlignment.Bottom };
                this.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                // Set before the rectangle is added, so its column index equals the number of real
                // children, i.e. the first column past them.
                Grid.SetColumn(hiddenDummyRectangle, this.Children.Count);
                this.Children.Add(hiddenDummyRectangle);//serve per tracciare la linea di separazione a destra
            }

            var separatorRect = new Rectangle() { Height = 1, VerticalAlignment = VerticalAlignment.Bottom };
            // With no children no columns are defined, so the separator keeps the default span and
            // lies in the single implicit column.
            if (this.Children.Count > 0)
                Grid.SetColumnSpan(separatorRect, this.Children.Count);
            this.Children.Add(separatorRect);

            if (!WpfUtility.IsDesignMode(this))
            {
                // Only a Background that is unset or the system default is replaced, so a brush
                // given in XAML wins.
                if (WpfUtility.IsSystemDefaultOrNull(this, Panel.BackgroundProperty) && !WpfUtility.IsDesignMode(this))
                    this.Background = ThemedResources.RibbonBackground;


                separatorRect.Fill = ThemedResources.ControlBorder;

            }
            else
            {
                this.Background = Brushes.WhiteSmoke;
                separatorRect.Fill = Brushes.DarkGray;
            }

        }
    }
}
