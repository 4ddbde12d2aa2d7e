// Stand-in for ToastNotifications.Core.INotification (ToastNotifications, not served by any package
// registry): one toast shown by a Notifier.
using System;

namespace ToastNotifications.Core
{
    public interface INotification
    {
        int Id { get; }

        /// <summary>
        /// The control the notifier shows for this toast.
        /// </summary>
        NotificationDisplayPart DisplayPart { get; }

        /// <summary>
        /// Called by the notifier when it shows the toast: closeAction removes it from the screen.
        /// </summary>
        void Bind(Action<INotification> closeAction);

        void Close();
    }
}
