/*
 * Shows the balance of a ledger account, optionally restricted to a customer or supplier. ReadData
 * builds parameters for the COGSaldoAggiornato stored procedure. When the procedure returns
 * exactly one row, it adds the description, the balance and, for the SaldoContiInfo item only, a
 * link to the account card.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    public class SaldoContiInfoEngine : WidgetEngineBase
    {
        #region constructor
        protected SaldoContiInfoEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties
        protected SaldoContiInfoEntity Entity
        {
            get
            {
                return (SaldoContiInfoEntity)mEntity;
            }
        }
        #endregion
        #region base overrides
        /// <summary>
        /// Only ReadData is handled here; the returned result carries no messages, and the rows are
        /// added inside ReadData.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            if (actionName == "ReadData")
            {
                ReadData();
                return result;
            }
            else
            {
                return ExecuteAction(actionName);
            }
        }
        #endregion
        #region support methods
        private void ReadData()
        {
            DataParameters stmtparam = new DataParameters();

            stmtparam.Add(new DataParameter("@Codconto", DataType.String, Entity.CodiceConto));
            // Manual documents always filter by the entity's party. Otherwise the item name
            // decides: SaldoContiInfo asks for the account with no party, SaldoAnagInfo for the
            // entity's party, and any other item name adds neither party parameter.
            if (Entity.TipoDocumento == TipologiaDocumento.Manuale)
            {
                stmtparam.Add(new DataParameter("@TipoCliFor", DataType.Int, Entity.TipoAnagrafica));
                stmtparam.Add(new DataParameter("@IdCliFor", DataType.Int, Entity.IdAnagrafica));
            }
            else
            {
                switch (mItemName)
                {
                    case "SaldoContiInfo":
                        stmtparam.Add(new DataParameter("@TipoCliFor", DataType.Int, TipoAnagrafica.Nessuno));
                        stmtparam.Add(new DataParameter("@IdCliFor", DataType.Int, 0));
                        break;
                    case "SaldoAnagInfo":
                        stmtparam.Add(new DataParameter("@TipoCliFor", DataType.Int, Entity.TipoAnagrafica));
                        stmtparam.Add(new DataParameter("@IdCliFor", DataType.Int, Entity.IdAnagrafica));
                        break;
                }
            }

            // A null valuation date falls back to the application date of the current user
            // context.
            stmtparam.Add(new DataParameter("@DataCompetenza", DataType.Date, (DBHelper.IsNullDate(Entity.DataValutazione) ? UserContext.Current.DataApplicazione : Entity.DataValutazione )));

            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteStoredProc(dt, "COGSaldoAggiornato", stmtparam);

            // With zero rows or several rows, nothing is added and the widget stays empty.
            if (dt.Rows.Count == 1)
            {
                DataRow row = dt.Rows[0];

                AddRow(null, row.Field<string>("Descrizione"), null);
                AddRow(new TextItem("Saldo:"), row.Field<decimal>("Saldo"), "Valuta");
                if (mItemName == "SaldoContiInfo")
                    AddRow(null, "Vai a Scheda Contabile", new WidgetAction("ApriSchedaContabile", null, WidgetActionTemplate.Hyperlink));
            }
        }
        #endregion
    }
}
