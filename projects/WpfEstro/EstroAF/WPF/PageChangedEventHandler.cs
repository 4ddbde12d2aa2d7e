namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Handler of Pager.PageChangedEvent.
    /// </summary>
    public delegate void PageChangedEventHandler(object sender, PageChangedEventArg e);
}
