// Stand-in for ToastNotifications.Position.PrimaryScreenPositionProvider (ToastNotifications, not
// served by any package registry): places the toasts in a corner of the primary screen's work area.
using System.Windows;

namespace ToastNotifications.Position
{
    public class PrimaryScreenPositionProvider : IPositionProvider
    {
        private readonly double mOffsetX;
        private readonly double mOffsetY;

        public PrimaryScreenPositionProvider(Corner corner, double offsetX, double offsetY)
        {
            Corner = corner;
            mOffsetX = offsetX;
            mOffsetY = offsetY;
        }

        public Corner Corner { get; }

        public Point GetPosition(double actualPopupWidth, double actualPopupHeight)
        {
            Rect area = SystemParameters.WorkArea;
            return CornerPosition.Get(area, Corner, mOffsetX, mOffsetY, actualPopupWidth, actualPopupHeight);
        }
    }
}
