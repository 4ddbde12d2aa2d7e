// Stand-in for ToastNotifications.Core.NotificationDisplayPart (ToastNotifications, not served by any
// package registry): the user control that shows one notification.
using System.Windows.Controls;

namespace ToastNotifications.Core
{
    public abstract class NotificationDisplayPart : UserControl
    {
    }
}
