/*
 * Shows a ledger account's balance for the aggregated company and for the single company. On
 * "ReadData" it passes account, period, item name, company and entry id to the CNSSaldoConto
 * stored procedure. When exactly one row comes back, it adds the account description, an
 * aggregated-company header with its balance, then the company description with its balance.
 * Entity.SaldoConto is added to both balances before display, and nothing is placed in the
 * returned result.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.Contabilita;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce il saldo di un conto per l'azienda aggregata e per l'azienda
    /// </summary>
    public class SaldoContiAggregatiEngine : WidgetEngineBase
    {
        protected SaldoContiAggregatiEngine(string itemName) : base(itemName)
        { }

        protected SaldoContiAggregatiEntity Entity
        {
            get
            {
                return (SaldoContiAggregatiEntity)this.mEntity;
            }
        }

        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            // Created before the switch, but only the "ReadData" branch returns it; other actions
            // return the base's result.
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "ReadData":

                    DataParameters parms = new DataParameters();
                    parms.Add(new DataParameter("@Codconto", DataType.String, Entity.CodiceConto));
                    parms.Add(new DataParameter("@CodPeriodo", DataType.String, Entity.Periodo));
                    parms.Add(new DataParameter("@ItemName", DataType.String, Entity.ItemName));
                    parms.Add(new DataParameter("@CodAzienda", DataType.String, Entity.Azienda));
                    parms.Add(new DataParameter("@IdScrittura", DataType.String, Entity.IdScrittura));

                    DataDB dataDB = DataDBFactory.DBCreate();
                    DataTable dataTable = new DataTable();

                    dataDB.ExecuteStoredProc(dataTable, "CNSSaldoConto", parms);

                    // If the procedure returns zero rows or several, no rows are added and the
                    // widget stays empty.
                    if (dataTable.Rows.Count == 1)
                    {
                        var dataRow = dataTable.Rows[0];

                        base.AddRow(null, dataRow.Field<string>("DescrizioneConto"));
                        base.AddRow(null, Convert.ToString(new TextItem("Azienda Aggregata ")), null);

                        // Both figures get the same entity amount added to the procedure's values:
                        // with SaldoGenerale 800, SaldoAzienda 500 and SaldoConto 200, the rows
                        // show 1000 and 700.
                        base.AddRow(new TextItem("Saldo: "), dataRow.Field<decimal>("SaldoGenerale") + Entity.SaldoConto, "ValutaBase");

                        base.AddRow(null, dataRow.Field<string>("DescrizioneAzienda"), null);
                        base.AddRow(new TextItem("Saldo:"), dataRow.Field<decimal>("SaldoAzienda") + Entity.SaldoConto, "ValutaBase");
                    }

                    return result;
                default:
                    return base.ExecuteAction(actionName);
            }
        }
    }
}
