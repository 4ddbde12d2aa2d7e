namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// main class that contains the collections of all actionview
    /// </summary>
    public sealed class ActionViews : ItemList<ActionViewItem>
    {
        /// <summary>
        /// Only code in this assembly can create the list of action views.
        /// </summary>
        internal ActionViews()
            : base()
        {
        }
    }
}
