// Stand-in for ToastNotifications.Lifetime.Clear.ClearAll (ToastNotifications, not served by any
// package registry): removes every toast.
using System.Collections.Generic;
using System.Linq;
using ToastNotifications.Core;

namespace ToastNotifications.Lifetime.Clear
{
    public class ClearAll : IClearStrategy
    {
        public IEnumerable<INotification> GetNotificationsToRemove(IEnumerable<INotification> notifications)
        {
            return notifications.ToList();
        }
    }
}
