// Stand-in for ToastNotifications.Core.NotificationDisplayPart (ToastNotifications, not served by any
// package registry): the user control that shows one notification.
using System.Windows.Controls;

namespace ToastNotifications.Core
{
    public abstract class NotificationDisplayPart : UserControl
    {
        /// <summary>
        /// The toast this control shows, set by Bind.
        /// </summary>
        public NotificationBase Notification { get; private set; }

        /// <summary>
        /// Ties the control to its toast: the toast becomes the DataContext, its font size applies
        /// and a click on the control runs the toast's click action.
        /// </summary>
        public void Bind<TNotification>(TNotification notification) where TNotification : NotificationBase
        {
            Notification = notification;
            DataContext = notification;
            if (notification.Options.FontSize.HasValue)
            {
                FontSize = notification.Options.FontSize.Value;
            }
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!e.Handled && Notification != null)
            {
                Notification.Options.NotificationClickAction?.Invoke(Notification);
            }
        }
    }
}
