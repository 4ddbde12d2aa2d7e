/*
 * Shows the VAT plafond for the year of the entity's date. ReadData loads the company plafond
 * parameters for that year into fields, replaces the previous amount of the registration being
 * edited with its current one, and derives the residual. It then evaluates which threshold is
 * exceeded and adds the amount rows and a detail menu. The fields are shared state filled in that
 * order, so CalcoloSupero must run after the load and the adjustment.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System.Text;

namespace Pellarex.Widgets
{
    public class PlafondInfoEngine : WidgetEngineBase
    {
        #region private variables
        private decimal mPlafondDisponibile, mPlafondUtilizzato, mPlafondResiduo1, mPlafondResiduo2, mPlafondResiduo;
        private string mMessaggio;
        #endregion
        #region constructor
        protected PlafondInfoEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties
        protected PlafondInfoEntity Entity
        {
            get
            {
                return (PlafondInfoEntity)mEntity;
            }
        }
        #endregion
        #region base overrides
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            if (actionName == "ReadData")
            {
                DateTime dataPlafond = Entity.DataPlafond;
                GetPlafondParametriAzienda(dataPlafond);
                // Example: stored used 1000, previous amount 200 and new amount 300 give 1100;
                // with 5000 available, the residual is 3900.
                mPlafondUtilizzato = mPlafondUtilizzato - Entity.ImportoRegistrazionePrecedente + Entity.ImportoRegistrazione;
                mPlafondResiduo = mPlafondDisponibile - mPlafondUtilizzato;
                CalcoloSupero();
                AddRow(new TextItem("Disponibile:"), mPlafondDisponibile, "Valuta");
                AddRow(new TextItem("Residuo:"), mPlafondResiduo, "Valuta");
                AddRow(new TextItem("Utilizzato:"), mPlafondUtilizzato, "Valuta");
                // Menu row that triggers the ShowDetail action, which is handled by the base
                // ExecuteAction.
                AddRow(new TextItem("Dettaglio"), "Dettaglio", new WidgetAction("ShowDetail", null, WidgetActionTemplate.Menu));
                return result;
            }
            else
            {
                return ExecuteAction(actionName);
            }
        }

        #endregion

        private void GetPlafondParametriAzienda(DateTime dataCalcolo)
        {
            StringBuilder stmt = new StringBuilder();
            stmt.Append("SELECT PlafondDisponibile, PlafondUtilizzato, PlafondResiduo1, PlafondResiduo2 ");
            // The filter uses the year only, so any date in the same year returns the same row.
            stmt.Append("FROM COGParametriIva WHERE Anno = YEAR(@DataPlafond)");
            DataParameter parameter = new DataParameter("@DataPlafond", DataType.Date, dataCalcolo);
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, stmt.ToString(), parameter);
            // With no row for the year, the fields keep their current values, which are zero on a
            // fresh instance.
            if (dt.Rows.Count != 0)
            {
                DataRow row = dt.Rows[0];
                mPlafondDisponibile = DataTableHelper.GetField<decimal>(row, "PlafondDisponibile");
                mPlafondUtilizzato = DataTableHelper.GetField<decimal>(row, "PlafondUtilizzato");
                mPlafondResiduo1 = DataTableHelper.GetField<decimal>(row, "PlafondResiduo1");
                mPlafondResiduo2 = DataTableHelper.GetField<decimal>(row, "PlafondResiduo2");
            }
        }

    	/// <summary>
    	/// Checks run from the most severe: zero available clears the message, then exceeding the
    	/// whole plafond, then the second level, then the first. A zero level is skipped. If no
    	/// branch matches, the message is left unchanged.
    	/// </summary>
    	private void CalcoloSupero()
        {
            if (mPlafondDisponibile == decimal.Zero)
            {
                mMessaggio = string.Empty;
            }
            else if (mPlafondUtilizzato > mPlafondDisponibile)
            {
                mMessaggio =  new TextItem("Il limite di plafond è stato superato").ToString();
            }
            else if (mPlafondResiduo2 != decimal.Zero && mPlafondUtilizzato > mPlafondResiduo2)
            {
                mMessaggio = new TextItem("Superato il secondo livello di plafond").ToString();
            }
            else if (mPlafondResiduo1 != decimal.Zero && mPlafondUtilizzato > mPlafondResiduo1)
            {
                mMessaggio = new TextItem("Superato il primo livello di plafond").ToString();
            }
        }
    }
}
