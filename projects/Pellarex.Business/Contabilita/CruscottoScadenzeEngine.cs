/*
 * Shows a dashboard of due dates. Read copies the company flags for validity dates and provisional
 * entries onto the entity. The "Refresh" action runs a stored procedure with the entity's
 * parameters into a one-to-many temp table of open due dates and their linked closures. It stores
 * that table on the entity, refreshes it and returns it in the result.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class CruscottoScadenzeEngine : DataViewEngineBase 
    {
        private string mCodDivisaTesta = string.Empty;

        protected CruscottoScadenzeEngine(string itemName) : base(itemName)
        {
            mItemName = itemName;
        }

        protected CruscottoScadenzeEntity Entity { get { return mEntity as CruscottoScadenzeEntity; } }

        /// <summary>
        /// The override does not call base.CheckEntity, so this view produces no validation
        /// messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();

            if (actionName == "Refresh")
            {
                resultEntity = LeggiDatiScadenze(resultEntity);
                return resultEntity;
            }
            // Any action other than "Refresh" returns null.
            return null;
        }
        
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            Pellarex.Common.ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.ConsideraDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            Entity.Provvisorie = parametriAzienda.ConsideraProvvisorie;
            return mEntity;
        }

        private ResultEntity LeggiDatiScadenze(ResultEntity result)
        {
            DataParameters parameters =  Entity.GetDataParameters();
            // The relation names link each opening row to its closing rows in the temp table built
            // below.
            PropertyRelation relation = new PropertyRelation("ApertureRelation", "ChiusureRelation", DataType.Complex);
            TempTable1N righeScadenze = CreateTempTable1NSP<RigaScadenzeAperture, RigaScadenzeChiusureCollegate>("RigheScadenze", "COGCruscottoScadenzeVideo", parameters, relation, null, null);
            Entity.RigheScadenze = righeScadenze;
            Refresh(Entity.RigheScadenze);
            result.Data.Add(Entity.RigheScadenze);
            return result;
        }
    }
}
