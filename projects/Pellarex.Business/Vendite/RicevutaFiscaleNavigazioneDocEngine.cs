/*
 * Keeps the sales-document navigation of DocumentoVenditaNavigazioneDocEngine unchanged and
 * exposes the shared entity field as a RicevutaFiscaleNavigazioneDocEntity.
 */
namespace Pellarex.Vendite
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class RicevutaFiscaleNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        protected RicevutaFiscaleNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        protected RicevutaFiscaleNavigazioneDocEntity Entity => (RicevutaFiscaleNavigazioneDocEntity)this.mEntity;
    }
}
