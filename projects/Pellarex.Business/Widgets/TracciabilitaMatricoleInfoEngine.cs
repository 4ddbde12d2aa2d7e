/*
 * Fills a serial-number traceability widget. On "ReadData" it reads the record for the entity's
 * IdMatricola together with the linked party's RagioneSociale, then adds eight labelled rows:
 * year, supplier, article, load, production and expiry dates, reference and description. Other
 * actions, and an id with no record, return an empty result with no rows added.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Widgets
{
    public class TracciabilitaMatricoleInfoEngine : WidgetEngineBase
    {
        //==================================================================
        //  costruttore
        //==================================================================
        protected TracciabilitaMatricoleInfoEngine(string itemName) : base(itemName) { }

        //==================================================================
        //  proprietà
        //==================================================================
        protected TracciabilitaMatricoleInfoEntity Entity
        {
            get { return (TracciabilitaMatricoleInfoEntity)mEntity; }
        }

        #region metodi override

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "ReadData")
            {
                DataDB dataDB = DataDBFactory.DBCreate();
                StringBuilder sqlSelect = new StringBuilder();
                sqlSelect.Append("SELECT MAGAnagraficaMatricole.*, RagioneSociale ");
                sqlSelect.Append("FROM MAGAnagraficaMatricole ");
                // The LEFT JOIN keeps the record when IdAnagrafica has no match, leaving
                // RagioneSociale null.
                sqlSelect.Append("LEFT JOIN STDAnagrafiche ON MAGAnagraficaMatricole.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
                sqlSelect.AppendFormat("WHERE IdMatricola = {0} ", Entity.IdMatricola.ToString());
                DataTable dt = new DataTable();
                dataDB.ExecuteRead(dt, sqlSelect.ToString());
                // Only the first row read is shown.
                if (dt.Rows.Count > 0)
                {
                    // Anno is read as Int16 and the three dates as DateTime, so the stored column
                    // types must convert to these.
                    this.AddRow(new TextItem("Anno "), DataTableHelper.GetField<System.Int16>(dt.Rows[0], "Anno"));
                    this.AddRow(new TextItem("Fornitore "), DataTableHelper.GetField<string>(dt.Rows[0], "RagioneSociale"));
                    this.AddRow(new TextItem("Articolo "), DataTableHelper.GetField<string>(dt.Rows[0], "CodArt"));
                    this.AddRow(new TextItem("Data Carico "), DataTableHelper.GetField<DateTime>(dt.Rows[0], "DataCarico"));
                    this.AddRow(new TextItem("Data Prod. "), DataTableHelper.GetField<DateTime>(dt.Rows[0], "DataProduzione"));
                    this.AddRow(new TextItem("Data Scad. "), DataTableHelper.GetField<DateTime>(dt.Rows[0], "DataScadenza"));
                    this.AddRow(new TextItem("Rif. "), DataTableHelper.GetField<string>(dt.Rows[0], "Riferimento"));
                    this.AddRow(new TextItem("Descr. "), DataTableHelper.GetField<string>(dt.Rows[0], "Descrizione"));
                }
            }

            return result;
        }

        #endregion

        #region privati
        /// <summary>
        /// Pads value on the left to a total width of 45 minus both lengths, then prefixes
        /// descrizione. PadLeft leaves value unchanged when that width does not exceed its length,
        /// and throws ArgumentOutOfRangeException when the width is negative. Example: "Anno " and
        /// "2020" give width 36, so 32 spaces precede 2020.
        /// </summary>
        private String Padding(String descrizione, String value)
        {
            return descrizione + value.PadLeft(45 - value.Length - descrizione.Length); ;
        }
        #endregion
    }
}
