/*
 * Marks an item as added or deleted; hidden from IntelliSense.
 */
using System.ComponentModel;

namespace Pellarex.EstroAF.Items
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum ItemState
    {
        Added,
        Deleted
    }
}
