/*
 * Numbers import kinds from 0 to 20 with no gaps.
 */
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

        ImportaOrdineCliente = 7,
        BOLLA_DI_LAVORO = 8,
        PRELIEVO_DA_LISTA = 9,
        MovimentiMagazzino_ForzaDepositi = 10,
        AggiuntiveInUI = 11,
        /// <summary>
        /// Nessuna is 12, not 0, so a zero or unset TipoImportazione means ImportazioneDaFile. A
        /// test for no import has to compare with Nessuna.
        /// </summary>
        Nessuna = 12,
        DistintaBaseRicavo = 13,
        DistintaMateriale = 14,
        BuonoCarico = 15,
        Listini = 16,
        ImportaArticoliBarCode = 17,
        ImportaGeneraleLeads = 18,
        Normale = 19,
        Documento = 20,
    }
}
