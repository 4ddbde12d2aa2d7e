/*
 * Loads statistical data for a budget analysis pivot view, covering either the purchase or the
 * sales document cycle depending on the item name the engine is built with. Read seeds the entity
 * with the document family, a default month range and the saved pivot layout. A later "Refresh"
 * action passes those entity filters to the statistics data layer and returns the resulting table.
 * LeggiCampiNCP separately queries the database catalog for NCP-prefixed columns of the document
 * header, footer and row tables.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Linq;
using System.Text;


namespace Pellarex.Statistiche
{
    public class AnalisiDinamicheBudgetEngine : DataViewEngineBase
    {
        /// <summary>
        /// The item name decides the document family in Read and selects the saved pivot layout in
        /// GetLayoutPivot.
        /// </summary>
        protected AnalisiDinamicheBudgetEngine(string itemName) : base(itemName)
        {
        }

        protected AnalisiDinamicheBudgetEntity Entity
        {
            get { return (AnalisiDinamicheBudgetEntity)mEntity; }
        }

        /// <summary>
        /// Only "Refresh" is handled; any other action name returns null rather than an empty
        /// result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;
            if (actionName == "Refresh")
            {
                result = LeggiDatiPivot();
            }

            return result;
        }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // An item name matching neither case leaves TipoFamiglia at whatever value base.Read
            // produced.
            switch (mItemName)
            {
                case "AnalisiDinamicheBudgetAcquisti":
                    Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
                    break;
                case "AnalisiDinamicheBudgetVendite":
                    Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
                    break;

            }
            Entity.MeseDa = RicorrenzaAnnualeMese.Gennaio;
            // The default range runs from January to the application date's month, so an
            // application date in May gives Gennaio through the month cast from 5.
            Entity.MeseA = (RicorrenzaAnnualeMese)UserContext.Current.DataApplicazione.Month;
            Entity.Anno = (int)UserContext.Current.DataApplicazione.Year;
            Entity.ChartProvideDataByColumns = true;
            // This runs after the filters are set, so the layout is loaded onto an entity that
            // already has its defaults.
            GetLayoutPivot();

            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);

        }

        protected virtual void GetLayoutPivot()
        {
            PivotDataQueryDefinition pivotDataQueryDefinition = AlbeTorCommon.GetLayoutPivotPredefinito(AlbeTor, mItemName, UserContext.Current.User);
            // When the stored definition is not valid, LayoutPivot keeps its previous value.
            if (pivotDataQueryDefinition.IsValid)
            {
                Entity.LayoutPivot = pivotDataQueryDefinition.LayoutXML;
            }
        }

        protected virtual string LeggiCampiNCP()
        {
            DataDB conn = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // Each row becomes a prefixed, aliased column, e.g. column NCPX of ATTDocTeste yields
            // "T.NCPX AS [Testa-NCPX]".
            sb.Append("SELECT NomeCampo = CASE WHEN T.NAME = 'ATTDocTeste' OR T.NAME = 'PASDocTeste' THEN 'T' ");
            sb.Append("WHEN T.NAME = 'ATTDocCoda' OR T.NAME = 'PASDocCoda' THEN 'C' WHEN T.NAME = 'ATTDocRighe' OR T.NAME = 'PASDocRighe' THEN 'R'  ELSE '' END + '.' + C.name + ' AS ' + ");
            sb.Append("CASE WHEN T.NAME = 'ATTDocTeste' OR T.NAME = 'PASDocTeste' THEN '[Testa-' WHEN T.NAME = 'ATTDocCoda' OR T.NAME = 'PASDocCoda' THEN '[Coda-' WHEN T.NAME = 'ATTDocRighe' ");
            sb.Append("OR T.NAME = 'PASDocRighe' THEN '[Righe-'  ELSE '' END + C.Name + ']' ");
            sb.Append("FROM sys.tables T ");
            sb.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
            sb.Append("INNER JOIN sys.types TT ON C.user_type_id = TT.user_type_id ");
            sb.Append(" WHERE ");
            // CicloAttivo reads the ATT tables, and every other family value reads the PAS tables.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                sb.Append("(T.NAME = 'ATTDocTeste' OR T.NAME = 'ATTDocCoda' OR T.NAME = 'ATTDocRighe') ");
            }
            else
            {
                sb.Append("(T.NAME = 'PASDocTeste' OR T.NAME = 'PASDocCoda' OR T.NAME = 'PASDocRighe') ");
            }
            // Only columns whose names start with NCP are returned; the join on sys.types does not
            // narrow the rows.
            sb.Append("AND C.NAME LIKE 'NCP%' ");
            DataTable dt = new DataTable();
            conn.ExecuteRead(dt, sb.ToString());
            StringBuilder sbRitorno = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                // Every name is followed by ", ", and the method returns an empty string when no
                // column matches.
                foreach (DataRow dr in dt.Rows)
                {
                    sbRitorno.Append(DataTableHelper.GetField<string>(dr, "NomeCampo"));
                    sbRitorno.Append(", ");

                }
            }
            return sbRitorno.ToString();
        }

        protected virtual ResultEntity LeggiDatiPivot()
        {
            ResultEntity result = new ResultEntity();
            // The budget is loaded only when neither grouping level is chosen, and before the
            // query, so any entity changes from SetBudget are seen by LeggiDatiPivot.
            if (Entity.IdCampoPrimoLivello == TipoValoreCriterioBudget.Nessuno && Entity.IdCampoSecondoLivello == TipoValoreCriterioBudget.Nessuno)
            {
                Budget budget = AlbeTorStatistiche.GetBudget(AlbeTor, Entity.IdBudget);
                Entity.SetBudget(budget);
            }

            DataTable dtDatiStatistici = new DataTable();
            var statisticheDataLayer = CreateDataLayer<StatisticheDataLayer>("StatisticheDataLayer");
            dtDatiStatistici = statisticheDataLayer.LeggiDatiStatistiche(Entity.TipoFamiglia, Entity.IncludiFattureNumerata, Entity.IdCampoPrimoLivello, Entity.IdCampoSecondoLivello, Entity.IdBudget, Entity.Anno, Entity.MeseDa, Entity.MeseA);
            // "DatiPivot" is added only when rows exist; otherwise the result carries just a
            // warning with code -1, so callers must check for the key.
            if (dtDatiStatistici.Rows.Count > 0)
            {
                result.Data.Add("DatiPivot", dtDatiStatistici);
            }
            else
            {
                result.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati", -1, MessageType.Warning));
            }

            return result;
        }
    }
}
