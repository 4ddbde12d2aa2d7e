/*
 * Shows the totals of a journal entry in base currency. ReadData adds a VAT block (taxable, tax,
 * total) and an accounting block (debit, credit, difference), read straight from the entity
 * without any query. Blank rows separate the blocks, and other actions go to the base.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Widgets
{
    public class TotaliPNDValutaBaseEngine : WidgetEngineBase
    {
        #region constructor
        protected TotaliPNDValutaBaseEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties

        /// <summary>
        /// Casts the base entity on each access; this throws for an entity of another type.
        /// </summary>
        public TotaliPNDValutaBaseEntity Entity
        {
            get
            {
                return (TotaliPNDValutaBaseEntity)mEntity;
            }
        }
        #endregion
        #region base overrides
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();

                AddRow(new TextItem("TOTALI IVA"), " ", null);
                AddRow(new TextItem("Imponibile: "), Entity.ImponibileVB, "ValutaBase");
                AddRow(new TextItem("Imposta: "), Entity.ImpostaVB, "ValutaBase");
                AddRow(new TextItem("Totale: "), Entity.TotaleVB, "ValutaBase");
                AddRow(new TextItem(" "), " ", null);
                AddRow(new TextItem("TOT CONTABILI"), " ", null);
                AddRow(new TextItem("Dare: "), Entity.DareVB, "ValutaBase");
                AddRow(new TextItem("Avere: "), Entity.AvereVB, "ValutaBase");
                AddRow(new TextItem("Scostamento: "), Entity.ScostamentoVB, "ValutaBase");
                return result;
            }
            else
            {
                return ExecuteAction(actionName);
            }
        }
        #endregion
    }
}
