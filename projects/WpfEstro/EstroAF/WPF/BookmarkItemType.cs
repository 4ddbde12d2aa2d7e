namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Bookmark command offered by a menu list's context menu: add the item to the bookmarks, or
    /// remove it.
    /// </summary>
    public enum BookmarkItemType
    {
        Add,
        Remove
    }
}
