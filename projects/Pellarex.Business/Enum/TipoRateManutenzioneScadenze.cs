/*
 * Int codes 0 to 3; Tutte is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoRateManutenzioneScadenze
    {
        Tutte = 0,

        SoloAperte = 1,

        SoloAperteVB = 2,

        SaldoZero = 3
    }
}
