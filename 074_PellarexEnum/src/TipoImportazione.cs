namespace Pellarex.Enum
{
    /// <summary>
    /// ImportazioneDaFile is 0 and the default; no member stands for none.
    /// </summary>
    public enum TipoImportazione
    {
        ImportazioneDaFile = 0,

        EsplosioneDistintaBase = 1,

        EsplosioneKit = 2,

        BarCode = 3,

        EsplosioneBundle = 4,

        CopiaIncolla = 5,

        InserimentoMultiploProdotti = 6,

        ImportaOrdineCliente = 7
    }
}
