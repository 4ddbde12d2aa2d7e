/*
 * Two int codes; Presentazioni is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoPresentazioneIntrastat
    {
        Presentazioni = 0,

        Rettifiche = 1
    }
}
