/*
 * Builds a borderless, non-focusable button whose content is a grid that layers a font icon under
 * a small rounded counter in its top-right corner. Icon, Count and Fill only hold values; each
 * change callback copies the new value into the private child elements the constructor built, so
 * styles and bindings drive the visuals through those callbacks. Change callbacks never run for
 * default values, so the constructor must build the children already matching the defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Header button showing an icon with a round badge that counts pending items (alerts,
    /// reminders). The badge, drawn in Fill, is hidden while Count is 0.
    /// </summary>
    public class IconedBadge : Button
    {
        /// <summary>
        /// AddOwner reuses the icon property registered by FontIconElement, so setters and styles
        /// use the same identifier on both types, while this metadata gives IconedBadge its own
        /// default and callback.
        /// </summary>
        public static readonly DependencyProperty IconProperty = FontIconElement.IconProperty.AddOwner(typeof(IconedBadge),
            new FrameworkPropertyMetadata(IconImages.None, OnIconChanged));

        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(IconedBadge),
            new FrameworkPropertyMetadata(0, OnCountChanged));

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(IconedBadge),
            new FrameworkPropertyMetadata(Brushes.Orange, OnFillChanged));

        private readonly FontIcon mIcon;
        /// <summary>
        /// The Border around mCount; only the constructor and the Count and Fill callbacks write
        /// its Visibility and Background.
        /// </summary>
        private readonly Border mBadge;
        private readonly TextBlock mCount;

        public IconedBadge()
        {
            this.Focusable = false;
            this.Background = Brushes.Transparent;
            this.BorderThickness = new Thickness(0);

            mIcon = new FontIcon();
            mCount = new TextBlock { Foreground = Brushes.White, FontSize = 10, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            // Background = Fill picks up the default orange brush here, since OnFillChanged never
            // runs for the default value; Collapsed likewise matches the default Count of 0.
            mBadge = new Border
            {
                Child = mCount,
                MinWidth = 16,
                Height = 16,
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(3, 0, 3, 0),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Background = Fill,
                Visibility = Visibility.Collapsed
            };
            var grid = new Grid();
            grid.Children.Add(mIcon);
            grid.Children.Add(mBadge);
            this.Content = grid;
        }

        public IconImages Icon
        {
            get { return (IconImages)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        private static void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var badge = (IconedBadge)d;
            badge.mIcon.Icon = (IconImages)e.NewValue;
        }

        private static void OnCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var badge = (IconedBadge)d;
            int count = (int)e.NewValue;
            badge.mCount.Text = count.ToString();
            // Any count of 0 or less collapses the badge, but the text is still written: Count 3
            // shows "3", while Count -2 sets the text to "-2" and keeps the badge hidden.
            badge.mBadge.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void OnFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var badge = (IconedBadge)d;
            badge.mBadge.Background = (Brush)e.NewValue;
        }
    }
}
