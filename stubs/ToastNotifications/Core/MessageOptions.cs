// Stand-in for ToastNotifications.Core.MessageOptions (ToastNotifications, not served by any package
// registry): the behaviour of one toast.
using System;

namespace ToastNotifications.Core
{
    public class MessageOptions
    {
        /// <summary>
        /// Null keeps the font size of the display part.
        /// </summary>
        public double? FontSize { get; set; }

        public bool ShowCloseButton { get; set; }

        /// <summary>
        /// Called when the toast is clicked.
        /// </summary>
        public Action<NotificationBase> NotificationClickAction { get; set; }

        /// <summary>
        /// Called when the close button of the toast is clicked.
        /// </summary>
        public Action<NotificationBase> CloseClickAction { get; set; }

        /// <summary>
        /// While the mouse is over the toast its lifetime does not run out.
        /// </summary>
        public bool FreezeOnMouseEnter { get; set; }

        /// <summary>
        /// When the mouse leaves a frozen toast its lifetime starts again.
        /// </summary>
        public bool UnfreezeOnMouseLeave { get; set; }
    }
}
