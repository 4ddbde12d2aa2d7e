// Stand-in for ToastNotifications.Position.IPositionProvider (ToastNotifications, not served by any
// package registry): where the toasts are placed on the screen.
using System.Windows;

namespace ToastNotifications.Position
{
    public interface IPositionProvider
    {
        /// <summary>
        /// The corner the toasts stack from: from a bottom corner each new toast goes above the
        /// others, from a top corner below them.
        /// </summary>
        Corner Corner { get; }

        /// <summary>
        /// Top-left screen point of a toast of that size placed right in the corner.
        /// </summary>
        Point GetPosition(double actualPopupWidth, double actualPopupHeight);
    }
}
