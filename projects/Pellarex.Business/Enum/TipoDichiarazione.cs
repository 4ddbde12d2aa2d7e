/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoDichiarazione
    {
        Nessuno = 0,

        Fornitura = 1,

        Campione = 2,
        Multipla = 3,
        Singola = 4,
        Piano = 5,
    }
}
