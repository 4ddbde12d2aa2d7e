namespace Pellarex.Enum
{
    /// <summary>
    /// Analysis of the production progress check, passed to its SQL as @TipoAnalisi: 1 OPI, 2 IC, 3
    /// MPS.
    /// </summary>
    public enum TipoAnalisi
    {
        OPI = 1,

        IC = 2,

        MPS = 3,
    }
}
