/*
 * Takes all navigation reading from DocumentoVenditaNavigazioneDocEngine; this type only casts the
 * shared mEntity field to NotaDiCreditoEmessaProvvisoriaNavigazioneDocEntity on each access.
 */
namespace Pellarex.Vendite
{
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class NotaDiCreditoEmessaProvvisoriaNavigazioneDocEngine : DocumentoVenditaNavigazioneDocEngine
    {
        protected NotaDiCreditoEmessaProvvisoriaNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        protected NotaDiCreditoEmessaProvvisoriaNavigazioneDocEntity Entity => (NotaDiCreditoEmessaProvvisoriaNavigazioneDocEntity)this.mEntity;
    }
}
