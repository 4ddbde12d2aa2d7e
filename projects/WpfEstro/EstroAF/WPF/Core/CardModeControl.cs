/*
 * A templated control that shows a mode string in upper case on a themed panel, and collapses
 * itself when the string is null or empty. OnApplyTemplate looks up the template parts by name and
 * applies the theme brushes once. From then on, each change of Mode rewrites the text. Each part
 * is null-checked, so a template that lacks a part still works.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class CardModeControl : Control
    {
        /// <summary>
        /// The callback runs on every change of Mode. Before the template exists it can only update
        /// Visibility, so the text is written later by OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode",
                typeof(string),
                typeof(CardModeControl),
                new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnModePropertyChanged)));

        private TextBlock mPartTextBlock;
        private Rectangle mPartBackground;
        private Path mPartImage;

        public CardModeControl()
        {
            DefaultStyleKey = typeof(CardModeControl);
        }

        public string Mode
        {
            get { return (string)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        private static void OnModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CardModeControl)d).EnsureModeProperty();
        }

        public override void OnApplyTemplate()
        {
            // The as-casts leave a field null when a part is missing or has another type.
            mPartTextBlock = Template.FindName("PART_TextBlock", this) as TextBlock;
            mPartBackground = Template.FindName("PART_Background", this) as Rectangle;
            mPartImage = Template.FindName("PART_Image", this) as Path;

            base.OnApplyTemplate();

            // Mode may have been set before the template existed, so its text is pushed to the new
            // TextBlock here.
            EnsureModeProperty();
            EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            if (mPartBackground != null)
            {
                mPartBackground.Fill = ThemedResources.PanelBackground;
            }

            if (mPartImage != null)
            {
                mPartImage.Fill = ThemedResources.PanelForeground;
            }

            if (mPartTextBlock != null)
            {
                mPartTextBlock.Foreground = ThemedResources.PanelForeground;
            }
        }

        private void EnsureModeProperty()
        {
            if (mPartTextBlock != null)
            {
                mPartTextBlock.Text = Mode?.ToUpper();
            }

            // For example, "" or null collapses the control so it takes no layout space, while
            // "edit" shows "EDIT".
            Visibility = string.IsNullOrEmpty(Mode) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
