namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuna is 0; Finanziarie = 3 follows Fiscali and Civilistiche.
    /// </summary>
    public enum TipoQuoteCespiti
    {
        Nessuna = 0,

        Fiscali = 1,

        Civilistiche = 2,

        Finanziarie = 3
    }
}
