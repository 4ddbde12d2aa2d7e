/*
 * Lets the user pick a month range and filters, then loads budget-versus-actual rows for a pivot
 * view. Read puts the default month range, the chart orientation, the saved pivot layout and the
 * company validity-date flag on the entity. The "Refresh" action later runs a stored procedure
 * with the entity's filter parameters and returns the resulting table, or a warning when the table
 * is empty.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public class AnalisiBudgetEconomicoEngine : DataViewEngineBase
    {
        protected AnalisiBudgetEconomicoEngine(string itemName) : base(itemName) { }

        protected AnalisiBudgetEconomicoEntity Entity { get { return (AnalisiBudgetEconomicoEntity)mEntity; } }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.MeseDa = Pellarex.Enum.RicorrenzaAnnualeMese.Gennaio;
            // The end month is cast from the application date's month number, so an application
            // date in July gives a range from January to value 7.
            Entity.MeseA = (Pellarex.Enum.RicorrenzaAnnualeMese)UserContext.Current.DataApplicazione.Month;
            Entity.ChartProvideDataByColumns = true;

            GetLayoutPivot();
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            return Entity;
        }

        private void GetLayoutPivot()
        {
            // The default layout is looked up under the "AnalisiRedditivitaCdc" key for the
            // current user; when it is not valid, the entity keeps whatever layout base.Read left.
            PivotDataQueryDefinition layoutPivot = AlbeTorCommon.GetLayoutPivotPredefinito(AlbeTor, "AnalisiRedditivitaCdc", UserContext.Current.User);
            if(layoutPivot.IsValid)
            { 
                Entity.LayoutPivot = layoutPivot.LayoutXML;
            }
        }
        
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
            return;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = null;

            // Any other action name returns null.
            if (actionName == "Refresh")
            {
                resultEntity = LeggiDatiPivot();
            }
            return resultEntity;
        }

        private ResultEntity LeggiDatiPivot()
        { 
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = Entity.GetDataParameters("Filter");
            ResultEntity resultEntity = new ResultEntity(); 
            System.Data.DataTable tavola = new System.Data.DataTable();
            db.ExecuteStoredProc(tavola, "BDGConsuntiviPerAnalisi", parameters);
           
            if(tavola.Rows.Count > 0)
            {
                // The table is returned under the key "DatiPivot". An empty result adds only the
                // warning, so callers must check that the key is present.
                resultEntity.Data.Add("DatiPivot", tavola);
            }
            else
            {
                resultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Warning));
            }

            return resultEntity;
        }
    }
}
