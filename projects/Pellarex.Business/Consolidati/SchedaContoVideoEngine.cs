/*
 * Serves a data view of account movements. The Refresh action fills a master/detail pair of
 * temporary tables from the CNSGetContoAVideo stored procedure. It returns them with totals on
 * ImportoDareVB and ImportoAvereVB, and the procedure parameters come from the entity.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class SchedaContoVideoEngine : DataViewEngineBase
    {
        protected SchedaContoVideoEngine(string itemName) : base(itemName)
        {
            mItemName = itemName;
            mCodDivisaTesta = string.Empty;
        }

        protected SchedaContoVideoEntity Entity
        {
            get { return mEntity as SchedaContoVideoEntity; }
        }
        
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            PropertyRelation rel ;

            switch (actionName)
            {
                case "Refresh":
                    // Master and detail rows are linked by the IdScrittura column on both sides;
                    // IdScrittura and NrRiga are then passed as the key columns.
                    rel = new PropertyRelation("IdScrittura", "IdScrittura", DataType.Int);
                    Entity.ScrittureeContropartite = CreateTempTable1NSP<RigaMovimentiSchedaContoVideo, RigaMovimentiSchedaContoVideo>("ScrittureeContropartite", "CNSGetContoAVideo", Entity.GetDataParameters("Refresh"), rel, "IdScrittura", "NrRiga");
                    // Totals are computed on the master table only, for the two amount columns
                    // given in one comma-separated string.
                    Entity.ScrittureeContropartite.Master.SetTotal("ImportoDareVB,ImportoAvereVB");

                    result.Data.Add(Entity.ScrittureeContropartite);
                    return result;
            }
            // Any action name other than Refresh returns null rather than an empty result.
            return null;
        }
        
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            
            return base.Read(param);
        }

        private string mCodDivisaTesta;
    }
}
