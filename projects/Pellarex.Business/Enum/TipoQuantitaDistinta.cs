/*
 * Int codes 0 to 11 with no gaps; Nessuno (0) is the default. Each value is explicit, so inserting
 * a member renumbers nothing.
 */
namespace Pellarex.Enum
{
    public enum TipoQuantitaDistinta
    {
        Nessuno = 0,

        Unitaria = 1,

        Percentuale = 2,
        QtaFissa = 3,
        PercentualeSuAcquisto = 4,
        Coefficiente = 5,
        Quantita = 6,
        Pezzi = 7,
        Numerica = 8,
        Variabile = 9,
        Specificata = 10,
        Diretta = 11
    }
}
