/*
 * Modal engine for automatic closing that only loads data: Read keeps the incoming parameter
 * entity on ChiusuraAutomaticaEntity for the form to use, and Action returns null for every action
 * name.
 */
using System;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Scadenziario;


namespace Pellarex.Common
{
    public class ChiusuraAutomaticaEngine : ModalEngineBase
    {
        
        protected ChiusuraAutomaticaEngine(string itemName)
            : base(itemName)
        {
        }


        public ChiusuraAutomaticaEntity Entity
        {
            get { return mEntity as ChiusuraAutomaticaEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The as-cast stores null when param is not a ChiusuraAutomaticaParamEntity.
            Entity.ParametriChiusuraAutomatica = param as ChiusuraAutomaticaParamEntity; 
            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            return null;
        }
    }
}
