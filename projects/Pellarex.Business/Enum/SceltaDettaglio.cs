namespace Pellarex.Enum
{
    /// <summary>
    /// Detail shown by the article dashboard.
    /// </summary>
    public enum SceltaDettaglio
    {
        TuttiDettagliMovimentazione = 0,

        Movimenti = 1,

        Impegnato = 2,

        Ordinato = 3,

        OrdineRDA = 4,

        OrdineRDO = 5,
    }
}
