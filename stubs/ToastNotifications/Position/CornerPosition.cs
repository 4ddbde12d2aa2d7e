// Part of the ToastNotifications stand-in (ToastNotifications, not served by any package registry):
// the placing in a corner shared by the position providers.
using System.Windows;

namespace ToastNotifications.Position
{
    public static class CornerPosition
    {
        /// <summary>
        /// Top-left point of a popup of the given size set in the corner of area, offsetX and
        /// offsetY inside its edges.
        /// </summary>
        public static Point Get(Rect area, Corner corner, double offsetX, double offsetY, double width, double height)
        {
            switch (corner)
            {
                case Corner.TopLeft:
                    return new Point(area.Left + offsetX, area.Top + offsetY);
                case Corner.TopRight:
                    return new Point(area.Right - offsetX - width, area.Top + offsetY);
                case Corner.BottomLeft:
                    return new Point(area.Left + offsetX, area.Bottom - offsetY - height);
                default:
                    return new Point(area.Right - offsetX - width, area.Bottom - offsetY - height);
            }
        }
    }
}
