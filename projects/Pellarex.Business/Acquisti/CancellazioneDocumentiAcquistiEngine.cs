/*
 * Extends the generic document-deletion engine so that reading its parameters also marks the
 * shared entity's document family as CicloPassivo.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    public class CancellazioneDocumentiAcquistiEngine : CancellazioneDocumentiEngine
    {
        protected CancellazioneDocumentiAcquistiEngine(string itemName)
            : base(itemName)
        {
        }

        protected CancellazioneDocumentiEntity Entity
        {
            get
            {
                // The as-cast gives null for any other entity type, which would make Read throw.
                return mEntity as CancellazioneDocumentiEntity;
            }

        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Placed after base.Read, so this family replaces any the base read left on the
            // entity.
            Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
            return Entity;

        }
    }
}
