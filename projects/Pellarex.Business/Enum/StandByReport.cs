namespace Pellarex.Enum
{
    /// <summary>
    /// Report filter on the stand-by flag of a production command; Undefined (0) applies no filter.
    /// </summary>
    public enum StandByReport
    {
        Undefined = 0,
    }
}
