/*
 * Inherits all document navigation from DocumentoVenditaNavigazioneDocEngine unchanged and adds
 * only a typed view of the shared entity field as NotaDiCreditoEmessaNavigazioneDocEntity.
 */
namespace Pellarex.Vendite
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class NotaDiCreditoEmessaNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        protected NotaDiCreditoEmessaNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        protected NotaDiCreditoEmessaNavigazioneDocEntity Entity => (NotaDiCreditoEmessaNavigazioneDocEntity)this.mEntity;
    }
}
