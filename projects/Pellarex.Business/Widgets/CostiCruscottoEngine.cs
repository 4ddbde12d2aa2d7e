/*
 * Fills a cost dashboard widget for one article. On the "ReadData" action it adds five labelled
 * price rows: three are read through the warehouse data layer and two are taken from the article's
 * product record, all shown with the current user's unit-value format. Any other action is handed
 * to the base engine.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Widgets
{
    public class CostiCruscottoEngine : WidgetEngineBase
    {
        //==================================================================
        //  costruttore
        //==================================================================
        protected CostiCruscottoEngine(string itemName) : base(itemName) { }

        //==================================================================
        //  proprietà
        //==================================================================
        protected CostiCruscottoEntity Entity
        {
            get { return (CostiCruscottoEntity)mEntity; }
        }

        #region metodi override

        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();
                ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(base.AlbeTor, Entity.Articolo);
                // The format is read once, and its Name goes with every row, so all five figures
                // share the same unit-value formatting.
                FormatInfo PriceFormat = CurrentUserContext.ValoreUnitario(UserContext.Current);
                // Average and last cost depend on article, warehouse and calculation date, while
                // the standard cost below is looked up by article alone.
                this.AddRow(new TextItem("Costo Medio"), dataLayer.CostoMedio(Entity.Articolo, Entity.Magazzino, Entity.DataCalcolo), PriceFormat.Name);
                this.AddRow(new TextItem("Ultimo Costo"), dataLayer.UltimoCosto(Entity.Articolo, Entity.Magazzino, Entity.DataCalcolo), PriceFormat.Name);
                this.AddRow(new TextItem("Costo Standard"), dataLayer.CostoStandard(Entity.Articolo), PriceFormat.Name);
                // The cast to ProdottiOperativi throws InvalidCastException when the returned
                // product is of another type, and both this row and the next rely on it.
                this.AddRow(new TextItem("Costo Acquisto"), ((ProdottiOperativi)prodotto).CostoAcquisto, PriceFormat.Name);
                this.AddRow(new TextItem("Prezzo Vendita"), ((ProdottiOperativi)prodotto).PrezzoVendita, PriceFormat.Name);
                return result;
            }
            return base.ExecuteAction(actionName);
        }
        #endregion
    }
}
