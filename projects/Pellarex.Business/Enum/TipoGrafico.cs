/*
 * Lists chart grouping kinds as ints from Nessuno = 0 to 14.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; grouping kinds run 1 to 10 with no gaps.
    /// </summary>
    public enum TipoGrafico
    {
        Nessuno = 0,
        
        Controparte = 1,

        Azienda = 2,

        Area = 3,

        CategoriaCliente = 4,

        CategoriaMerceologica = 5,

        CategoriaStatistica = 6,

        Marca = 7,

        Famiglia = 8,

        TipologiaPagamento = 9,

        Articolo = 10,
        /// <summary>
        /// Members 11 to 14 carry on past Articolo with no gap, so a loop over 0 to 14 visits only
        /// named values.
        /// </summary>
        CategorieStatisticheVenditaAcquisto = 11,
        FatturatoArticoliServizi = 12,
        FatturatoCategoriaMerceologica = 13,
        FatturatoTotaleAnno = 14,
    }
}
