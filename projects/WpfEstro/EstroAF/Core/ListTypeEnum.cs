namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// How a navigator list shows its items: big tiles (the default), a small list, or the
    /// bookmarks.
    /// </summary>
    public enum ListTypeEnum
    {
        Big,
        Small,
        Bookmark
    }
}
