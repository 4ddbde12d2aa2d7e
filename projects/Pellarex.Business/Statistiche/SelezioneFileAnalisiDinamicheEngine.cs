/*
 * Modal engine that loads its entity through ModalEngineBase and then copies the export type and
 * operation type from the caller's parameters. The copy happens only when those parameters are a
 * SelezioneFileAnalisiDinamicheParamEntity.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    public class SelezioneFileAnalisiDinamicheEngine: ModalEngineBase
    {
        protected SelezioneFileAnalisiDinamicheEngine(string itemName)
            : base(itemName)
        {
        }

        protected SelezioneFileAnalisiDinamicheEntity Entity
        {
            // A direct cast, so a wrong mEntity type throws InvalidCastException here rather than
            // returning null.
            get { return (SelezioneFileAnalisiDinamicheEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            SelezioneFileAnalisiDinamicheParamEntity par = param as SelezioneFileAnalisiDinamicheParamEntity;
            // With other parameter types, the entity keeps whatever values base.Read gave it.
            if (par != null)
            {
                Entity.TipoEsportazione = par.TipoEsportazione;
                Entity.TipoOperazione = par.TipoOperazione;
            }
            return mEntity;
        }
    }
}
