// Stand-in for ToastNotifications.Lifetime.INotificationsLifetimeSupervisor (ToastNotifications, not
// served by any package registry): decides when toasts are shown and closed.
using System;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime.Clear;

namespace ToastNotifications.Lifetime
{
    public interface INotificationsLifetimeSupervisor : IDisposable
    {
        event Action<INotification> ShowNotificationRequested;
        event Action<INotification> CloseNotificationRequested;

        void UseDispatcher(Dispatcher dispatcher);
        void PushNotification(INotification notification);
        void CloseNotification(INotification notification);
        void ClearMessages(IClearStrategy clearStrategy);
    }
}
