/*
 * Adds a Notifier extension that queues an ESNotificationMessage; the message is built inside the
 * factory lambda handed to Notify, not at the call itself.
 */
using ToastNotifications;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class ESNotificationMessageExt
    {
        public static void ShowESNotification(this Notifier instance, string message, ESNotificationOptions options)
        {
            instance.Notify(() =>
            {
                return new ESNotificationMessage(message, options);
            });
        }
    }
}
