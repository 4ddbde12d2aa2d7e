/*
 * Carries the options' Context to the click and close callbacks, together with a CloseNotification
 * flag that both senders set to false.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public class ESNotificationMessageArg
    {
        public object Context { get; set; }
        public bool CloseNotification { get; set; }
    }
}
