/*
 * Int codes 0 to 3; Giornaliera is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoRicorrenza
    {
        Giornaliera = 0,
        Settimanale = 1,
        Mensile = 2,
        Annuale = 3
    }
}
