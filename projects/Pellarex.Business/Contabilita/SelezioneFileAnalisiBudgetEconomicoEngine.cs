/*
 * On Read, copies the export type and the operation type from the parameter entity onto the entity
 * the base engine read.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class SelezioneFileAnalisiBudgetEconomicoEngine : ModalEngineBase
    {
        #region Constructors

        protected SelezioneFileAnalisiBudgetEconomicoEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Helpers

        protected SelezioneFileAnalisiBudgetEconomicoEntity Entity
        {
            get { return (SelezioneFileAnalisiBudgetEconomicoEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            var filtric = param as SelezioneFileAnalisiBudgetEconomicoParamEntity;

            // If param is null or of another type, both fields keep the values base.Read gave
            // them, and no error is raised.
            if (filtric != null)
            {
                Entity.TipoEsportazione = filtric.TipoEsportazione;
                Entity.TipoOperazione = filtric.TipoOperazione;
            }

            return mEntity;
        }

        #endregion Helpers
    }
}
