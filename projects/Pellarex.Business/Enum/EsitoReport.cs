namespace Pellarex.Enum
{
    /// <summary>
    /// Report filter on the result of a production command; Undefined (0) applies no filter.
    /// </summary>
    public enum EsitoReport
    {
        Undefined = 0,

        Attivo = 1,
    }
}
