namespace Pellarex.Enum
{
    /// <summary>
    /// Which depreciation an asset keeps: fiscal, financial (useful-life), or both.
    /// </summary>
    public enum TipoAmmortamentoFiscaleFinanziario
    {
        Nessuno = 0,

        Fiscale = 1,

        Finanziario = 2,

        Entrambi = 3,

        Bene = 4,
    }
}
