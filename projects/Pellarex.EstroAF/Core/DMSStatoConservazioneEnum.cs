/*
 * A document's preservation states: NonInviato, Inviato, Conservato and Errato.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DMSStatoConservazioneEnum
    {
        NonInviato,
        Inviato,
        Conservato,
        Errato
    }
}
