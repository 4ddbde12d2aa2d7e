/*
 * Three int codes; Generale is 0, so an unset value means Generale.
 */
namespace Pellarex.Enum
{
    public enum TipoIndirizzoSpedizioneOrdine
    {
        Generale = 0,

        Merce = 1,

        Fattura = 2,
    }
}
