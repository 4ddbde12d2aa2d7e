/*
 * Loads its entity only through the base Read and returns an empty result for any action name, so
 * it adds nothing beyond the typed Entity property.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    public class PreventiviSelezioneSALEngine : ModalEngineBase
    {
        protected PreventiviSelezioneSALEngine(string itemName)
            : base(itemName) { }

        public PreventiviSelezioneSALEntity Entity => mEntity as PreventiviSelezioneSALEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            return new();
        }
    }
}
