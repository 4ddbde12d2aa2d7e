/*
 * The codes are 0, 1, then 8, 9 and 10; the values 2 to 7 have no name.
 */
namespace Pellarex.Enum
{
    public enum TipoProdottoListiniReport
    {
        Articolo = 0,

        Servizio = 1,

        Lavorazione = 8,

        Tutti = 9,
        R_Lav = 10
    }
}
