/*
 * Holds the settings for one notification, which are read by the message and its display part:
 * text, icon, brushes, font sizes, callbacks, close-button visibility and a Context object handed
 * back to the callbacks.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ToastNotifications.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ESNotificationOptions
    {
        public string Detail { set; get; }
        public string DetailLabel { set; get; }
        public UIElement Icon { get; set; }
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double MessageFontSize { get; set; }
        public double DetailFontSize { get; set; }
        public double DetailLabelFontSize { get; set; }
        /// <summary>
        /// Both callbacks start as no-op delegates, so they can be invoked unless someone sets them
        /// to null explicitly.
        /// </summary>
        public Action<ESNotificationMessageArg> ClickCallback { get; set; } = new Action<ESNotificationMessageArg>(x => { });
        public Action<ESNotificationMessageArg> CloseCallback { get; set; } = new Action<ESNotificationMessageArg>(x => { });
        public bool ShowCloseButton { get; set; } = true;
        public object Context { get; set; }
    }
}
