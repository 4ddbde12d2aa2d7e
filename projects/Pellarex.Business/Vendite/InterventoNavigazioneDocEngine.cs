/*
 * Exposes the shared entity field as an InterventoNavigazioneDocEntity and otherwise inherits all
 * navigation behavior from DocumentoVenditaNavigazioneDocEngine.
 */
namespace Pellarex.Vendite
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class InterventoNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        protected InterventoNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        protected InterventoNavigazioneDocEntity Entity => (InterventoNavigazioneDocEntity)this.mEntity;
    }
}
