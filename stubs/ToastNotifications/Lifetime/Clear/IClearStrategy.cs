// Stand-in for ToastNotifications.Lifetime.Clear.IClearStrategy (ToastNotifications, not served by any
// package registry): picks the toasts that Notifier.ClearMessages removes.
using System.Collections.Generic;
using ToastNotifications.Core;

namespace ToastNotifications.Lifetime.Clear
{
    public interface IClearStrategy
    {
        IEnumerable<INotification> GetNotificationsToRemove(IEnumerable<INotification> notifications);
    }
}
