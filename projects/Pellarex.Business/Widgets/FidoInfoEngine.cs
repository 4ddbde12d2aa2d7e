/*
 * Shows a customer's credit line. On ReadData it reads the credit row for the entity's
 * IdAnagrafica, joined with its master record and a computed total of bills, and adds rows for the
 * last update date, the credit amount and the total uncovered. When the query does not return
 * exactly one row, placeholder rows with "Non gestito" and zeros are shown instead.
 */
using System.Data;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common; 

namespace Pellarex.Widgets
{
    public class FidoInfoEngine : WidgetEngineBase
    {
        #region constructor
        protected FidoInfoEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties
        protected FidoInfoEntity Entity
        {
            get
            {
                return (FidoInfoEntity)mEntity;
            }
        }
        #endregion
        #region base overrides
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();
                // The Effetti column sums the four bill amounts. The LEFT join returns the credit
                // row even when no master record matches.
                string stmt = "SELECT *, Effetti = ImpEffettiScaduti + ImpEffettiEmessi + ImpEffettiDaEmettere + ImpEffettiIncassatiARischio "
                    + " FROM STDFidoClienti LEFT JOIN STDAnagrafiche on STDanagrafiche.IdAnagrafica = STDFidoClienti.IdAnagrafica "
                    + " WHERE STDFidoClienti.IdAnagrafica = @idAnagrafica";

                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                DataDB db = DataDBFactory.DBCreate();
                DataTable dt = new DataTable();
                db.ExecuteRead(dt, stmt, parameters);
                // Zero rows or several rows both fall through to the placeholder rows below.
                if (dt.Rows.Count == 1)
                {
                    DataRow row = dt.Rows[0];
                    CurrentUserContext.ValutaBase(UserContext.Current);

                    // A DataUltAgg equal to the library's null date is shown as "Non aggiornato"
                    // rather than as a date.
                    if (DataTableHelper.GetField<System.DateTime>(row, "DataUltAgg") == DBHelper.NullDateValue)
                    {
                        AddRow(new TextItem("Aggiornato al"), "Non aggiornato");
                    }
                    else
                    {
                        AddRow(new TextItem("Aggiornato al"), DataTableHelper.GetField<System.DateTime>(row, "DataUltAgg"));
                    }
                    AddRow(new TextItem("Importo Fido"), row.Field<decimal>("MaxFido"));
                    AddRow(new TextItem("Tot.Scoperto"), row.Field<decimal>("TotaleImportoScoperto"));
                    return result;
                }
                AddRow(new TextItem("Aggiornato al"), "Non gestito");
                AddRow(new TextItem("Importo Fido"), 0.0);
                AddRow(new TextItem("Tot.Scoperto"), 0.0);
                return result;
            }
            else
            {
                return ExecuteAction(actionName);
            }
        }
        #endregion
        #region support methods
        /// <summary>
        /// Parameters for opening the credit card item: id is the IdAnagrafica only when the credit
        /// is managed (FidoGestito), otherwise 0.
        /// </summary>
        private DataParameters GetOpenCardParameters()
        {
            DataParameters result = new DataParameters();
            result.Add(new DataParameter("itemName", DataType.String, "FidoClienti"));
            result.Add(new DataParameter("id", DataType.Int, (Entity.FidoGestito ? Entity.IdAnagrafica : 0)));
            return result;
        }
        #endregion
    }
}
