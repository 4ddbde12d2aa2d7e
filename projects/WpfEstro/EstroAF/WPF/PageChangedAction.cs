namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Which pager command asked for a page change.
    /// </summary>
    public enum PageChangedAction
    {
        First,
        Prev,
        Next,
        Last,
        GoToPage
    }
}
