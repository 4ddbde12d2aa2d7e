/*
 * Int codes 0 to 8 with no gaps; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoMovimentoContabile
    {
        Nessuno = 0,

        Generici = 1,

        Chiusure = 2,

        Aperture = 3,

        Ammortamenti = 4,

        RateiRisconti = 5,
        Avere = 6,
        Libero = 7,
        Finanziario = 8
    }
}
