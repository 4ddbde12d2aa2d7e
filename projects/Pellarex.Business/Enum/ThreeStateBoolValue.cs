namespace Pellarex.Enum
{
    /// <summary>
    /// Three-state filter on a yes/no attribute: None (0) filters nothing.
    /// </summary>
    public enum ThreeStateBoolValue
    {
        None = 0,

        True = 1,

        Unchecked = 2,
    }
}
