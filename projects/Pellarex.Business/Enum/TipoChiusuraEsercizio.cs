namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of closing of a warehouse year.
    /// </summary>
    public enum TipoChiusuraEsercizio
    {
        Provvisorio = 0,
    }
}
