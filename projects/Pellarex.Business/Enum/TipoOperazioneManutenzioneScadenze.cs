/*
 * Two int codes; ManutenzioneRate is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneManutenzioneScadenze
    {
        ManutenzioneRate = 0,

        CompensazioneRate = 1
    }
}
