/*
 * Numbers accounting entry and document kinds from 0 to 17 with no gaps.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Tutte is 2, not 0; default(TipoPrimaNotaContabileDoc) is Contabile.
    /// </summary>
    public enum TipoPrimaNotaContabileDoc
    {
        Contabile = 0,

        Documento = 1,

        Tutte = 2,
        /// <summary>
        /// Nessuna is 3, so neither zero nor an unset field means none.
        /// </summary>
        Nessuna = 3,
        Iva = 4,
        FatturaAcquisto = 5,
        SoloMovimento = 6,
        Definitiva = 7,
        PerDocCollegato = 8,
        NotaCredito = 9,
        Automatica = 10,
        Corrispettivo = 11,
        FatturaPassiva = 12,
        DefaultContDoc = 13,
        Prevalente = 14,
        Avanzata = 15,
        Standard = 16,
        PrimaNotaDocGenerale = 17,
    }
}
