/*
 * Int codes 0 to 9. The names overlap those of TipoPraticaFirmatario1SignBook but the numbers do
 * not: Firma is 8 here and 4 there.
 */
namespace Pellarex.Enum
{
    public enum TipoPraticaFirmatario2SignBook
    {
        Nessuna = 0,
        FEA = 1,
        FD = 2,
        FES = 3,
        FA = 4,
        Visione = 5,
        Conferma = 6,
        Solo_Appone = 7,
        Firma = 8,
        FirmaUltimoLivello_FirmaTaratura = 9,
    }
}
