/*
 * Kinds of menu entry: item, sub-item, separator or action.
 */
using System.ComponentModel;


namespace Pellarex.EstroAF.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum MenuItemType 
    {
        Item, 
        SubItem, 
        Separator,
        Action
    }
}
