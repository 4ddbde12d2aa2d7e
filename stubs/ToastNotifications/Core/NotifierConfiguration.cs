// Stand-in for ToastNotifications.Core.NotifierConfiguration (ToastNotifications, not served by any
// package registry): what a Notifier is set up with.
using System.Windows.Threading;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications.Core
{
    public class NotifierConfiguration
    {
        public IPositionProvider PositionProvider { get; set; }

        public INotificationsLifetimeSupervisor LifetimeSupervisor { get; set; }

        public DisplayOptions DisplayOptions { get; } = new DisplayOptions();

        /// <summary>
        /// The dispatcher the toasts are shown on; the notifier's own thread when not set.
        /// </summary>
        public Dispatcher Dispatcher { get; set; }
    }
}
