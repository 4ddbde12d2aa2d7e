/*
 * Modal engine that adds nothing to its base. Read just runs the base read and keeps the result as
 * the current entity, which the Entity property casts to
 * SelezioneFileSchemaImportazioneLeadsEntity. No actions or checks are defined here.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class SelezioneFileSchemaImportazioneLeadsEngine : ModalEngineBase
    {
        protected SelezioneFileSchemaImportazioneLeadsEngine(string itemName)
            : base(itemName)
        {
        }

        protected SelezioneFileSchemaImportazioneLeadsEntity Entity
        {
            get { return (SelezioneFileSchemaImportazioneLeadsEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            return mEntity;
        }
    }
}
