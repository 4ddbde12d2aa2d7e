/*
 * Fills the dashboard card for one of the company's bank accounts. On "ReadData" it fetches the
 * bank record for Entity.BancaDitta through AlbeTorCommon and adds three rows: the description,
 * linked to the "ApriBanca" action, the accounting account code and the account number. Other
 * action names go to the base.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.Contabilita;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce i dati di una banca della ditta
    /// </summary>
    public class BancaDittaInfoEngine : WidgetEngineBase
    {
        protected BancaDittaInfoEngine(string itemName) : base(itemName)
        { }

        protected BancaDittaInfoEntity Entity
        {
            get
            {
                return (BancaDittaInfoEntity)this.mEntity;
            }
        }

        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "ReadData":
                    ResultEntity result = new ResultEntity();

                    // The returned object is dereferenced directly below, so a null from
                    // GetBancheDitta would throw NullReferenceException at the first AddRow;
                    // Entity.BancaDitta must identify an existing bank.
                    Pellarex.Common.BancaDitta bancaDitta = AlbeTorCommon.GetBancheDitta
                        (this.AlbeTor, Entity.BancaDitta);

                    // bank
                    base.AddRow(null, bancaDitta.Descrizione, new WidgetAction("ApriBanca", null, WidgetActionTemplate.Hyperlink));

                    // accounting account
                    base.AddRow(new TextItem("Conto:"), bancaDitta.CodiceContoContabile);

                    // account number
                    base.AddRow(new TextItem("Numero c/c:"), bancaDitta.NumeroConto);

                    // The returned result carries nothing in Data; all output is in the rows added
                    // through the base.
                    return result;
                default:
                    return base.ExecuteAction(actionName);
            }
        }


    }
}
