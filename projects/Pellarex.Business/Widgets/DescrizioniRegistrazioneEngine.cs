/*
 * Shows the descriptions of a registration's causale and company code from the consolidation
 * tables. On "ReadData", ReadCausale runs before ReadAzienda, and that order fixes the order of
 * rows in the widget. Each method runs its own parameterized single-column query and hands the
 * table to RiempiWidget, which adds a label row and then the description. Nothing is placed in the
 * returned result.
 */
using System;
using System.Data;
using System.Linq;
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
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce le descrizioni di causale e azienda di una registrazione
    /// </summary>
    public class DescrizioniRegistrazioneEngine : WidgetEngineBase
    {
        protected DescrizioniRegistrazioneEngine(string itemName) : base(itemName)
        { }

        protected DescrizioniRegistrazioneEntity Entity
        {
            get
            {
                return (DescrizioniRegistrazioneEntity)this.mEntity;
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

                    ReadCausale();
                    ReadAzienda();

                    return result;
                default:
                    return base.ExecuteAction(actionName);
            }
        }

        /// <summary>
        /// ReadAzienda
        /// </summary>
        private void ReadAzienda()
        {
            DataParameters parms = new DataParameters();
            // The company code goes in as a string parameter and is looked up in
            // CNSPerimetroConsolidamento.
            parms.Add(new DataParameter("@CodAzienda", DataType.String, Entity.Azienda));

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, "select Descrizione from CNSPerimetroConsolidamento where CodAzienda= @CodAzienda", parms);
            RiempiWidget(dataTable, "Azienda:", "Descrizione");
        }

        /// <summary>
        /// ReadCausale
        /// </summary>
        private void ReadCausale()
        {
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@CodCausale", DataType.String, Entity.Causale));

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, "select Descrizione from CNSCausali where CodCausale = @CodCausale", parms);
            RiempiWidget(dataTable, "Causale:", "Descrizione");
        }

        /// <summary>
        /// RiempiWidget
        /// </summary>
        private void RiempiWidget(DataTable dataTable, string label, string nomeCampo)
        {
            // The label row is always added, so an unknown code still shows "Causale:" or
            // "Azienda:" with no value under it.
            base.AddRow(null, label);
            // The description is added only when exactly one row matches; zero or several matches
            // leave just the label.
            if (dataTable.Rows.Count == 1)
            {
                var dataRow = dataTable.Rows[0];

                // nomeCampo selects the column to show, and Field<string> yields null when that
                // column is DBNull.
                base.AddRow(null, dataRow.Field<string>(nomeCampo));
            }
        }
    }
}
