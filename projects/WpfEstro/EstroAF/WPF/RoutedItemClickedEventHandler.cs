namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Handler of NavigatorContextMenu.ItemClickedEvent.
    /// </summary>
    public delegate void RoutedItemClickedEventHandler(object sender, RoutedItemClickedArg e);
}
