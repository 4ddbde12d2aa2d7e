namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// How an ESGrid gets its columns: Default uses the columns it is given;
    /// DefaultAutoGenerateColumn generates them from the row type of its data.
    /// </summary>
    public enum ESGridMode
    {
        Default,
        DefaultAutoGenerateColumn
    }
}
