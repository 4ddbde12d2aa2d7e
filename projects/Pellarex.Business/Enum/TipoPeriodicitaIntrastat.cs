/*
 * Int codes 0 to 3; Mensile is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoPeriodicitaIntrastat
    {
        Mensile = 0,

        Trimestrale = 1,

        Annuale = 2,
        Singolo = 3,
    }
}
