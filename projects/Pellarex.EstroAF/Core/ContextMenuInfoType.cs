/*
 * Context-menu entry kinds: item, sub-item or separator, hidden from IntelliSense.
 */
namespace Pellarex.EstroAF.Core
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum ContextMenuInfoType
    {
        Item,
        SubItem,
        Separator
    }
}
