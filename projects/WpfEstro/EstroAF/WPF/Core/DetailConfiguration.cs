namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// What the detail builder needs for one row: the row whose detail area gets the control and
    /// the detail content that the behaviour returned for it.
    /// </summary>
    public class DetailConfiguration
    {
        public DetailConfiguration(ListItem item, object content)
        {
            Item = item;
            Content = content;
        }

        public ListItem Item { get; }

        public object Content { get; }
    }
}
