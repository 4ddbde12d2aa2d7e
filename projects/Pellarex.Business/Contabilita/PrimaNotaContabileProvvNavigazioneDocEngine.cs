/*
 * Adds nothing to the shared navigation engine except a typed view of its held entity for
 * subclasses.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class PrimaNotaContabileProvvNavigazioneDocEngine : PrimaNotaContabileNavigazioneDocEngine
    {
        #region Constructors

        protected PrimaNotaContabileProvvNavigazioneDocEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Helpers

        protected PrimaNotaContabileProvvNavigazioneDocEntity Entity
        {
            // Hard cast, so a different entity type in mEntity throws InvalidCastException instead
            // of yielding null.
            get { return (PrimaNotaContabileProvvNavigazioneDocEntity)mEntity; }
        }

        #endregion Helpers
    }
}
