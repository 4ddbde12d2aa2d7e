/*
 * Shows, for the article in Entity.CodArt, the unit price from each company price list valid on
 * the user's application date. ReadData builds and runs the query, ordered by list id and validity
 * dates. It then passes the table to RemoveDuplicateRows, which keeps one row per list, and adds
 * one row per remaining price. RemoveDuplicateRows depends on that ordering because it compares
 * only neighbouring rows. Action returns an empty result, all output goes through the base's rows,
 * and action names other than "ReadData" go to base.Action.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce i prezzi dei listini aziendali validi per un articolo
    /// </summary>
    public class PrezziListinoAziendaleClienteEngine : WidgetEngineBase
    {
        protected PrezziListinoAziendaleClienteEngine(string itemName) : base(itemName)
        { }

        protected PrezziListinoAziendaleClienteEntity Entity
        {
            get
            {
                return (PrezziListinoAziendaleClienteEntity)this.mEntity;
            }
        }

        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "ReadData":
                    ResultEntity result = new ResultEntity();
                    ReadData();
                    return result;

                default:
                    return base.Action(actionName);
            }
        }

        /// <summary>
        /// ReadData
        /// </summary>
        private void ReadData()
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters parms = new DataParameters();
            DataTable dataTable = new DataTable();
            StringBuilder sb = new StringBuilder();
            int i = 0;

            parms.Add(new DataParameter("CodArtSelezionato", DataType.String, Entity.CodArt));
            // The application date from the user context, not the system clock, decides which
            // validity ranges apply.
            parms.Add(new DataParameter("DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            
            sb.Append("SELECT lt.IdListino, lt.DescrizioneListino, lr.CodArt, lr.ValoreUnitario, lv.DataInizioValidita, lv.DataFineValidita, lt.CodDivisa ");
            sb.Append("FROM STDListinoTesta lt ");
            sb.Append("INNER JOIN STDListinoRighe lr ON lt.IdListino = lr.IdListino ");
            sb.Append("INNER JOIN STDListinoValidita lv ON lt.IdListino = lv.IdListino AND lv.IdValidita = lr.IdValidita ");
            // BETWEEN includes both ends, so a range that starts or ends on the application date
            // counts as valid.
            sb.Append("WHERE TipoListino = 1 AND CodArt = @CodArtSelezionato AND @DataApplicazione BETWEEN DataInizioValidita AND DataFineValidita ");
            // This ordering groups each list's rows together, with the latest start date last;
            // that last row is the one RemoveDuplicateRows keeps.
            sb.Append("ORDER BY lt.IdListino, DataInizioValidita, DataFineValidita");

            dataDB.ExecuteRead(dataTable, sb.ToString(), parms);

            if (dataTable.Rows.Count > 0)  
            {
                dataTable = RemoveDuplicateRows(dataTable);

                // Rows are read through counter i, which advances once per iteration in step with
                // the enumeration.
                foreach (var x in dataTable.Rows)
                {
                    var dataRow = dataTable.Rows[i];

                    // The label is the list description followed by the currency, e.g. "Listino A
                    // (EUR )", and the price is formatted with "Quantita".
                    base.AddRow(new TextItem(dataRow.Field<string>("DescrizioneListino") + " (" + dataRow.Field<string>("CodDivisa") + " )"), dataRow.Field<decimal>("ValoreUnitario"), "Quantita");
                    i++;
                } 
            }
        }

        /// <summary>
        /// Rimuove le righe duplicate dalla dataTable. Viene passata la data table già ordinata dalla SQL.
        /// </summary>
        /// <param name="dt">dataTable</param>
        /// <returns>dataTable modificata</returns>
        private DataTable RemoveDuplicateRows(DataTable dt)
        {             
            // Rows are collected first and removed after the scan, because removing inside the
            // index loop would shift later rows and skip comparisons.
            List<DataRow> rowsToDelete = new List<DataRow>();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int idListino = dt.Rows[i].GetField<int>("IdListino");
                    int nextIdListino;

                    // The last row has no successor and is compared against 0, so it is kept
                    // whenever its id is not 0.
                    if (i + 1 < dt.Rows.Count)
                    { 
                        nextIdListino = dt.Rows[i + 1].GetField<int>("IdListino");
                    }
                    else
                    {
                        nextIdListino = 0;
                    }

                    // A row is dropped when the next row has the same list id, so only the last
                    // row of each run survives. Example: ids 5, 5, 7 remove row 0 and keep rows 1
                    // and 2.
                    if (idListino == nextIdListino)
                    {
                        rowsToDelete.Add(dt.Rows[i]);  
                    }
                }

                foreach (DataRow row in rowsToDelete)
                {
                    dt.Rows.Remove(row);
                } 
            }

            // The same table instance is returned, modified in place.
            return dt;
        }
    }
}
