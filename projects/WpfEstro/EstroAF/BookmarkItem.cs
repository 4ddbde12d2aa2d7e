using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Carries only its BookmarkItemType; the enum comes from the imported Pellarex.EstroAF.WPF
    /// namespace.
    /// </summary>
    public class BookmarkItem
    {
        public BookmarkItemType Type { get; set; }
    }
}
