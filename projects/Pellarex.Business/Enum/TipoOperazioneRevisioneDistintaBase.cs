/*
 * Int codes 0 to 3; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneRevisioneDistintaBase
    {
        Nessuna = 0,

        Sostituzione = 1,

        Cancellazione = 2,
        Modifica = 3
    }
}
