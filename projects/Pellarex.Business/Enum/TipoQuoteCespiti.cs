/*
 * Int codes 0 to 10 with no gaps; Nessuna (0) is the default. Each value is explicit, so inserting
 * a member renumbers nothing.
 */
namespace Pellarex.Enum
{
    public enum TipoQuoteCespiti
    {
        Nessuna = 0,

        Fiscali = 1,

        Civilistiche = 2,

        Finanziarie = 3,
        Esercizio = 4,
        Bilancio = 5,
        Ammortamento = 6,
        AmmortamentoFondo = 7,
        ProgressivoFondo = 8,
        Ind_Contabili = 9,
        Entrambe = 10
    }
}
