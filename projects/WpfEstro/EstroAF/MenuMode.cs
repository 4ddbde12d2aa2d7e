namespace Pellarex.EstroAF
{
    /// <summary>
    /// Display mode of the navigator's main menu: Full (the default), Expanded, or Compact
    /// (collapsed to icons).
    /// </summary>
    public enum MenuMode
    {
        Full,
        Expanded,
        Compact
    }
}
