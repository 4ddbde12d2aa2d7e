/*
 * How a widget action is shown: none, hyperlink, button or menu.
 */
namespace Pellarex.EstroAF
{
    public enum WidgetActionTemplate
    {
        None,
        Hyperlink,
        Button,
        Menu
    }
}
