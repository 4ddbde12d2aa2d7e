/*
 * Shows how much of the previous year's VAT credit has been used and how much is left. On
 * "ReadData" it asks ContabilitaDataLayer for the used amount and for the monthly breakdown, then
 * adds "Utilizzato", "Residuo" and a "Dettaglio" link row. The monthly breakdown is returned in
 * the result data under "CreditiAnnoPrecedenteUsatiPerMese".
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

namespace Pellarex.Widgets
{
    /// <summary>
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce il credito IVA dell'anno precedente utilizzato e residuo
    /// </summary>
    public class CreditoIvaUtilizzatoEngine : WidgetEngineBase
    {
        protected CreditoIvaUtilizzatoEngine(string itemName) : base(itemName)
        { }

        protected CreditoIvaUtilizzatoEntity Entity
        {
            get
            {
                return (CreditoIvaUtilizzatoEntity)this.mEntity;
            }
        }

        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "ReadData":

                    ResultEntity result = new ResultEntity();

                    ContabilitaDataLayer dataLayer = this.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");

                    // The saved amount is swapped for the current one on top of the database
                    // figure: with 1000 from the database, 300 saved and 400 current, the used
                    // credit is 1000 - 300 + 400 = 1100.
                    decimal creditoUtilizzato = dataLayer.CalcolaCreditoAnnoPrecedenteUsato(Entity.Anno) - Entity.CreditoAnnoPrecUtilizzatoSalvato + Entity.CreditoAnnoPrecUtilizzatoCorrente;
                    Entity.CreditiAnnoPrecedenteUsatiPerMese = dataLayer.CalcolaCreditoAnnoPrecedenteUsatoPerMese(Entity.Anno, Entity.Periodo);

                    base.AddRow(new TextItem("Utilizzato:"), creditoUtilizzato, "Valuta");
                    // The residual is the entity's prior-year credit minus the used figure, e.g.
                    // 5000 - 1100 = 3900; it goes negative if use exceeds the credit.
                    base.AddRow(new TextItem("Residuo:"), Entity.CreditoAnnoPrecedente - creditoUtilizzato, "Valuta");
                    base.AddRow(new TextItem("Dettaglio"), "Dettaglio", new WidgetAction("ShowDetail", null, WidgetActionTemplate.Hyperlink));

                    // The breakdown is kept on the entity as well and returned here to back the
                    // "ShowDetail" link row.
                    result.Data.Add("CreditiAnnoPrecedenteUsatiPerMese", Entity.CreditiAnnoPrecedenteUsatiPerMese);

                    return result;
                default:
                    return base.ExecuteAction(actionName);
            }
        }
    }
}
