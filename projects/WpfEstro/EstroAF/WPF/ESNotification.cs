/*
 * Shows toast messages through the ToastNotifications library. Either constructor builds one
 * Notifier with a bottom-right position, a per-toast lifetime, a cap of two visible toasts, a
 * width of 400 and the application dispatcher. Each Show method shortens the text with GetText,
 * then passes it to ShowESNotification with either the caller's options or a default built around
 * a themed icon from GetIcon. GetIcon looks up a Viewbox resource from the main window and
 * recolours its shapes. ClearMessages and Dispose act on the same notifier.
 */
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Position;

namespace Pellarex.EstroAF.WPF
{
    public class ESNotification : IDisposable
    {
        /// <summary>
        /// Every Show and ClearMessages call goes through this notifier; Dispose sets it to null,
        /// so none of these methods may be called after disposal.
        /// </summary>
        private ToastNotifications.Notifier mNotifier;

        /// <summary>
        /// Places toasts at the bottom-right of the primary screen, 10 pixels in from each edge;
        /// each toast closes after lifeTimeSeconds, and at most two are kept at once.
        /// </summary>
        public ESNotification(int lifeTimeSeconds = 15)
        {
            mNotifier = new ToastNotifications.Notifier(cfg =>
            {
                cfg.PositionProvider = new PrimaryScreenPositionProvider(
                    corner: Corner.BottomRight,
                    offsetX: 10,
                    offsetY: 10);

                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
                    notificationLifetime: TimeSpan.FromSeconds(lifeTimeSeconds),
                    maximumNotificationCount: MaximumNotificationCount.FromCount(2)
                );

                cfg.DisplayOptions.Width = 400;
                cfg.Dispatcher = Application.Current.Dispatcher;
            });
        }
        /// <summary>
        /// Same setup as the screen constructor, but toasts are positioned 2 pixels in from the
        /// bottom-right corner of the given window.
        /// </summary>
        public ESNotification(Window window, int lifeTimeSeconds = 15)
        {
            mNotifier = new ToastNotifications.Notifier(cfg =>
            {
                cfg.PositionProvider = new EstroAFWindowPositionProvider(
                    window: window,
                    corner: Corner.BottomRight,
                    offsetX: 2,
                    offsetY: 2);

                cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
                    notificationLifetime: TimeSpan.FromSeconds(lifeTimeSeconds),
                    maximumNotificationCount: MaximumNotificationCount.FromCount(2)
                );

                cfg.DisplayOptions.Width = 400;
                cfg.Dispatcher = Application.Current.Dispatcher;
            });

            
        }

        public void ShowInfo(TextItem message, ESNotificationOptions options = null, int maxTextLen = 0)
        {
            string text = GetText(message, maxTextLen);

            // Caller options are used unchanged, including their icon; only when none are given
            // does a default apply, with the themed info icon and no close button.
            mNotifier.ShowESNotification(
                text,
                options ?? new ESNotificationOptions()
                {
                    Icon = GetIcon("Notification.Info", options?.Foreground ?? ControlTheme.ThemedResources.PanelForeground),
                    ShowCloseButton = false,
                });
        }
        public void ShowError(TextItem message, ESNotificationOptions options = null, int maxTextLen = 0)
        {
            string text = GetText(message, maxTextLen);

            mNotifier.ShowESNotification(
                text,
                options ?? new ESNotificationOptions()
                {
                    Icon = GetIcon("Notification.Error", options?.Foreground ?? ControlTheme.ThemedResources.PanelForeground),
                    ShowCloseButton = false,
                });
        }
        public void ShowWarning(TextItem message, ESNotificationOptions options = null, int maxTextLen = 0)
        {
            string text = GetText(message, maxTextLen);

            mNotifier.ShowESNotification(
                text,
                options ?? new ESNotificationOptions()
                {
                    Icon = GetIcon("Notification.Warning", options?.Foreground ?? ControlTheme.ThemedResources.PanelForeground),
                    ShowCloseButton = false,
                });
        }
        public void ClearMessages()
        {
            mNotifier.ClearMessages(new ClearAll());
        }

        private string GetText(TextItem message, int maxTextLen)
        {
            // A limit of zero or less means no truncation. For example, maxTextLen 10 on a
            // 15-character text keeps the first 7 characters and appends three dots, giving 10,
            // while positive limits of 3 or less return the full text.
            if (maxTextLen > 0)
            {
                if (message.Text.Length > maxTextLen && maxTextLen > 3)
                {
                    return message.Text.Substring(0, maxTextLen - 3) + "...";
                }
                else
                {
                    return message.Text;
                }
            }
            else
            {
                return message.Text;
            }
        }
        /// <summary>
        /// Builds the resource key from the enum value's name, so a value named X looks up
        /// Notification.X; the themed panel foreground is used when no brush is given.
        /// </summary>
        public static UIElement GetIcon(NotificationIcons icon, System.Windows.Media.Brush fillBrush = null)
        {
            return GetIcon("Notification." + icon.ToString(), fillBrush ?? ControlTheme.ThemedResources.PanelForeground);
        }
        private static UIElement GetIcon(string iconResourceKey, System.Windows.Media.Brush fillBrush)
        {
            Viewbox resource = WpfUtility.SafeFindResource<Viewbox>(Application.Current.MainWindow, iconResourceKey, true);
            if (resource != null)
            {
                // The icon is returned only when the resource is a Viewbox whose child is a Panel.
                // Only that panel's direct Path children are recoloured, and the found resource
                // object itself is modified and returned.
                if (resource.Child is Panel panel)
                {
                    panel.Children.OfType<Path>().ToList().ForEach(a => a.Fill = fillBrush);
                    return resource;
                }
            }

            return null;
        }


        #region IDisposable Members

        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing. Dispose is implemented explicitly,
            // so callers need an IDisposable reference or a using block.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mNotifier != null)
                        mNotifier.Dispose();
                    mNotifier = null;
                }
                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            // Non modificare questo codice. Inserire il codice di pulizia in Dispose(bool disposing) sopra.
            Dispose(disposing: true);
        }

        #endregion
    }
}
