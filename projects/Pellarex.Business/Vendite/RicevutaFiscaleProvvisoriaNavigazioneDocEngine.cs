/*
 * Adds nothing to the DocumentoVenditaNavigazioneDocEngine navigation besides a cast of the shared
 * entity field to RicevutaFiscaleProvvisoriaNavigazioneDocEntity.
 */
namespace Pellarex.Vendite
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class RicevutaFiscaleProvvisoriaNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        protected RicevutaFiscaleProvvisoriaNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        protected RicevutaFiscaleProvvisoriaNavigazioneDocEntity Entity => (RicevutaFiscaleProvvisoriaNavigazioneDocEntity)this.mEntity;

    }
}
