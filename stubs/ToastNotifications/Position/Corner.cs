// Stand-in for ToastNotifications.Position.Corner (ToastNotifications, not served by any package
// registry): the corner the toasts are stacked from.
namespace ToastNotifications.Position
{
    public enum Corner
    {
        TopRight,
        TopLeft,
        BottomRight,
        BottomLeft,
    }
}
