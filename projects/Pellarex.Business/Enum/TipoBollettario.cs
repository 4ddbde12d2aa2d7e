namespace Pellarex.Enum
{
    /// <summary>
    /// Side of the receipt book: Tutti (0), sales (Attivo) or purchases (Passivo).
    /// </summary>
    public enum TipoBollettario
    {
        Tutti = 0,

        Vendite = 1,

        Acquisti = 2,
        CarichiScorte = 3,
    }
}
