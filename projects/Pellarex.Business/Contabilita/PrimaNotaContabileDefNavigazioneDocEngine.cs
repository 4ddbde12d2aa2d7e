/*
 * Gives subclasses of the shared navigation engine a typed view of the entity it holds, adding no
 * other behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class PrimaNotaContabileDefNavigazioneDocEngine : PrimaNotaContabileNavigazioneDocEngine
    {
        #region Constructors

        protected PrimaNotaContabileDefNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Helpers

        protected PrimaNotaContabileDefNavigazioneDocEntity Entity
        {
            // Hard cast: if mEntity holds another entity type, reading Entity throws
            // InvalidCastException.
            get { return (PrimaNotaContabileDefNavigazioneDocEntity)mEntity; }
        }

        #endregion Helpers
    }
}
