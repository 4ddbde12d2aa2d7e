/*
 * Renders one toast notification. The constructor stores the options and binds the message. When
 * the template is applied, it wires the close button and copies the icon, message text, shortened
 * detail label, brushes, font sizes and close-button visibility from the options. Each of the four
 * Ensure steps does nothing when the options are null, so the template's own values stay. Clicking
 * the close button closes the bound notification, and disposing clears the options and unhooks
 * that click handler.
 */
using ToastNotifications.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ESNotificationDisplayPart : NotificationDisplayPart, System.IDisposable
    {
        private ESNotificationOptions mOptions;

        public ESNotificationDisplayPart(ESNotificationMessage message, ESNotificationOptions options)
        {
            mOptions = options;
            InitializeComponent();
            // Bind comes from the library base and ties this part to the message, so Notification,
            // read by EnsureMessage and the close handler, refers to it.
            this.Bind(message);
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Dispose removes this subscription again.
            this.PART_CloseButton.Click += this.CloseButton_Click;
            this.EnsureIcon();
            this.EnsureMessage();
            this.EnsureDetailLabel();
            this.EnsureVisualState();
        }

        private void EnsureMessage()
        {
            if (mOptions != null)
            {
                this.PART_Message.Text = this.Notification.Message;
            }
        }
        private void EnsureDetailLabel()
        {
            if (mOptions != null)
            {
                // Labels longer than 40 characters are cut to 37 characters plus an ellipsis; a
                // 45-character label, for example, shows its first 37 characters followed by
                // "...".
                this.PART_DetailLabel.Text = GetLenght(mOptions.DetailLabel, 40);
                // Visibility is decided from the full option value, so a null or empty label
                // collapses the element rather than showing an empty line.
                this.PART_DetailLabel.Visibility = string.IsNullOrEmpty(mOptions.DetailLabel) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }
        private void EnsureIcon()
        {
            if (mOptions != null)
            {
                this.PART_IconPresenter.Content = mOptions.Icon;
                this.PART_IconPresenter.Visibility = mOptions.Icon == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }
        private void EnsureVisualState()
        {
            if (mOptions != null)
            {
                this.Background = mOptions.Background == null ? Pellarex.EstroAF.WPF.Core.ControlTheme.ThemedResources.PanelBackground : mOptions.Background;
                this.Foreground = mOptions.Foreground == null ? Pellarex.EstroAF.WPF.Core.ControlTheme.ThemedResources.PanelForeground : mOptions.Foreground;
                // A size of zero or below, which is what an unset double gives, falls back to 15
                // for the message and 12 for the detail label.
                this.PART_Message.FontSize = mOptions.MessageFontSize > 0 ? mOptions.MessageFontSize : 15;
                this.PART_DetailLabel.FontSize = mOptions.DetailLabelFontSize > 0 ? mOptions.DetailLabelFontSize : 12;
                // The close glyph uses the same brush as the foreground, with the same theme
                // fallback, so it matches the text colour.
                this.CloseButtonPath.Stroke = mOptions.Foreground == null ? Pellarex.EstroAF.WPF.Core.ControlTheme.ThemedResources.PanelForeground : mOptions.Foreground;
                this.PART_CloseButton.Visibility = mOptions.ShowCloseButton ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Notification.Close();
        }

        /// <summary>
        /// Returns an empty string for null or empty input; maxLength must be at least 3, or
        /// Substring receives a negative length and throws.
        /// </summary>
        private string GetLenght(string label, int maxLength)
        {
            if(string.IsNullOrEmpty(label))
            {
                return string.Empty;
            }

            if (label.Length > maxLength)
            {
                return label.Substring(0, maxLength - 3) + "...";
            }
            else return label;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Runs its body only once; with disposing false it only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mOptions = null;
                    this.PART_CloseButton.Click -= this.CloseButton_Click;
                }
                disposedValue = true;
            }
        }
        void System.IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
