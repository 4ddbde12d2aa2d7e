namespace Pellarex.Enum
{
    /// <summary>
    /// How an article under its minimum stock is supplied. Nessuno (not set) is 0; the others follow
    /// the order first met.
    /// </summary>
    public enum TipoApprovvigionamentoSottoscorta
    {
        Nessuno = 0,

        ApprovvigionaSempreScortaMassima = 1,

        ApprovvigionaDifferenza = 2,

        ApprovvigionaScortaMassima = 3,

        DaOfferte = 4,

        ArrotondamentoOrdinatoMinimoMultiplo = 5,

        NonRiordinare = 6,

        TawmaticScortaFissa = 7,

        FabbisognoFissoMassimoConScadenza = 8,

        Minimo = 9,

        PerFablbisogniTotali = 10,
    }
}
