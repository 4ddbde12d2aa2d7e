/*
 * Navigation engine for job analytic movements that only narrows the entity type exposed as
 * Entity.
 */
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    public class MovimentoAnaliticoCommessaNavigazioneDocEngine : MovimentoAnaliticoNavigazioneDocEngine
    {
        protected MovimentoAnaliticoCommessaNavigazioneDocEngine(string itemName)
            : base(itemName)
        { }

        protected MovimentoAnaliticoCommessaNavigazioneDocEntity Entity
        {
            // A direct cast: an entity of another type throws InvalidCastException here instead of
            // yielding null.
            get { return (MovimentoAnaliticoCommessaNavigazioneDocEntity)this.mEntity; }
        }
    }
}
