/*
 * Modal engine whose read step only stores the base-class result in mEntity and exposes it typed
 * through Entity; every action name returns an empty ResultEntity.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.CRM
{
    public class ContrattiSelezioneCanoniEngine : ModalEngineBase
    {
        #region Construction
        protected ContrattiSelezioneCanoniEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public ContrattiSelezioneCanoniEntity Entity
        {
            // The as cast yields null whenever mEntity holds an entity of another type.
            get { return mEntity as ContrattiSelezioneCanoniEntity; }
        }
        #endregion

        #region AbstractEngine Members
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            return new ResultEntity();
        }
        #endregion
    }
}
