/*
 * Shows the totals of an account ledger card in three blocks: opening, period and closing. Each
 * block has debit, credit and balance taken from the entity in base currency. When
 * EscludiVerificate is set, the opening and closing values are replaced by N.d. while the period
 * block is still shown.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    public class TotaliSchedaContabileEngine : WidgetEngineBase
    {
        #region constructor
        protected TotaliSchedaContabileEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties
        protected TotaliSchedaContabileEntity Entity
        {
            get
            {
                return (TotaliSchedaContabileEntity)mEntity;
            }
        }
        #endregion
        #region base overrides

        /// <summary>
        /// Adds no checks of its own; the base checks run unchanged.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();

                AddRow(new TextItem("SALDI INIZIALI"), " ", null);
                // With EscludiVerificate set, the opening values are shown as the text N.d. with
                // no format name; the same test repeats for the closing block.
                if (Entity.EscludiVerificate)
                {
                    AddRow(new TextItem("Dare: "), "N.d.", null);
                    AddRow(new TextItem("Avere: "), "N.d.", null);
                    AddRow(new TextItem("Saldo: "), "N.d.", null);
                }
                else
                {
                    AddRow(new TextItem("Dare: "), Entity.DarePrecedente, "ValutaBase");
                    AddRow(new TextItem("Avere: "), Entity.AverePrecedente, "ValutaBase");
                    AddRow(new TextItem("Saldo: "), Entity.SaldoPrecedente, "ValutaBase");
                }
                AddRow(new TextItem(" "), " ", null);
                AddRow(new TextItem("SALDI PERIODO"), " ", null);
                // Period totals are shown whether or not EscludiVerificate is set.
                AddRow(new TextItem("Dare: "), Entity.DarePeriodo, "ValutaBase");
                AddRow(new TextItem("Avere: "), Entity.AverePeriodo, "ValutaBase");
                AddRow(new TextItem("Saldo: "), Entity.SaldoPeriodo, "ValutaBase");
                AddRow(new TextItem(" "), " ", null);
                AddRow(new TextItem("SALDI FINALI"), " ", null);
                if (Entity.EscludiVerificate)
                {
                    AddRow(new TextItem("Dare: "), "N.d.", null);
                    AddRow(new TextItem("Avere: "), "N.d.", null);
                    AddRow(new TextItem("Saldo: "), "N.d.", null);
                }
                else
                {
                    AddRow(new TextItem("Dare: "), Entity.DareScheda, "ValutaBase");
                    AddRow(new TextItem("Avere: "), Entity.AvereScheda, "ValutaBase");
                    AddRow(new TextItem("Saldo: "), Entity.SaldoScheda, "ValutaBase");
                }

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
