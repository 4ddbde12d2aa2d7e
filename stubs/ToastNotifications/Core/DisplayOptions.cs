// Stand-in for ToastNotifications.Core.DisplayOptions (ToastNotifications, not served by any package
// registry): how the toasts of a notifier are laid out.
namespace ToastNotifications.Core
{
    public class DisplayOptions
    {
        /// <summary>
        /// Width of every toast, in device-independent pixels.
        /// </summary>
        public double Width { get; set; } = 250;

        public bool TopMost { get; set; } = true;
    }
}
