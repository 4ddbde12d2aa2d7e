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

        Finanziarie = 3,
        TOTALE = 4,
        Esercizio = 5,
        Bilancio = 6,
        Ammortamento = 7,
        AmmortamentoFondo = 8,
        ProgressivoFondo = 9,
        Ind_Contabili = 10,
        Entrambe = 11
    }
}
