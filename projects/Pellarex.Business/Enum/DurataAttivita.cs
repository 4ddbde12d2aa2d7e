namespace Pellarex.Enum
{
    /// <summary>
    /// Default duration of an activity opened from the online services (column DurataAttivita of
    /// their settings). The code names no member: the value comes from the stored column.
    /// </summary>
    public enum DurataAttivita
    {
    }
}
