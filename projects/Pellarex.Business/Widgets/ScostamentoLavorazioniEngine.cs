using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex;
using Pellarex.Operativi;

namespace Pellarex.Widgets
{
    /// <summary>
    /// L'engine permette di visualizzare degli scostamenti tra le operazioni da effettuare per il completamento ed il
    /// lavoro effettivamente svolto  relativi a documenti o commesse di produzione.
    /// </summary>
    public class ScostamentoLavorazioniEngine : WidgetEngineBase
    {
        #region METODI DI BASE E PROPRIETA'

        /// <summary>
        /// Costruttore del Widget
        /// </summary>
        /// <param name="itemName">nome dell'item</param>
        protected ScostamentoLavorazioniEngine(string itemName)
            : base(itemName)
        {
        }


        /// <summary>
        /// Restituisce l'entity su cui l'engine ha effettuato il caricamento dei dati.
        /// </summary>
        protected ScostamentoLavorazioniEntity Entity
        {
            get
            {
                return (ScostamentoLavorazioniEntity)mEntity;
            }
        }

        #endregion

        /// <summary>
        /// Azioni del Widget dei documenti di Produzione
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        protected override ResultEntity Action(string actionName)
        {
            // Only "ReadData" adds rows. Any other action name returns this empty result and never
            // reaches ExecuteAction, unlike the other widgets.
            ResultEntity result = new ResultEntity();

            if (actionName == "ReadData")
            {
                // The totals come straight from the entity and nothing is read from the database
                // here, so they must already be loaded on it.
                AddRow(new TextItem("Costi Consuntivo"), Entity.TotaleCostiConsuntivo);
                // Times are formatted as hours and minutes through ConvertHelper, while costs are
                // passed as raw values.
                AddRow(new TextItem("Tempi Cons."), Pellarex.EstroAF.Core.ConvertHelper.ToString(Entity.TotaleTempoConsuntivo, TimeInputFormat.HourMinute));
                AddRow(new TextItem("Costi Preventivo"), Entity.TotaleCostiPreventivo);
                AddRow(new TextItem("Tempi Prev."), Pellarex.EstroAF.Core.ConvertHelper.ToString(Entity.TotaleTempoPreventivo, TimeInputFormat.HourMinute));
            }

            return result;
        }

    }
}
