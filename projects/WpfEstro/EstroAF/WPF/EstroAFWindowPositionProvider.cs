using System.Windows;
using ToastNotifications.Position;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Places the notifications in a corner of a window instead of the screen, so they stay with
    /// the window that raised them. A maximized or minimized window uses its work area bounds.
    /// </summary>
    public class EstroAFWindowPositionProvider : IPositionProvider
    {
        private readonly Window mWindow;
        private readonly double mOffsetX;
        private readonly double mOffsetY;

        public EstroAFWindowPositionProvider(Window window, Corner corner, double offsetX, double offsetY)
        {
            mWindow = window;
            Corner = corner;
            mOffsetX = offsetX;
            mOffsetY = offsetY;
        }

        public Corner Corner { get; }

        public Point GetPosition(double actualPopupWidth, double actualPopupHeight)
        {
            Rect area;
            if (mWindow == null || mWindow.WindowState != WindowState.Normal)
            {
                area = SystemParameters.WorkArea;
            }
            else
            {
                area = new Rect(mWindow.Left, mWindow.Top, mWindow.ActualWidth, mWindow.ActualHeight);
            }
            return CornerPosition.Get(area, Corner, mOffsetX, mOffsetY, actualPopupWidth, actualPopupHeight);
        }
    }
}
