/*
 * Builds the header text for a report on the commission matrix of agents. GetHeaderSelection
 * starts from the base header lines and adds one line for each category filter on the entity that
 * is filled in.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Agenti
{
    public class MatriceProvvigioneAgenteReportEngine : InvioMailBaseReportEngine
    {
        protected MatriceProvvigioneAgenteReportEngine(string itemName) : base(itemName) { }

        protected MatriceProvvigioneAgenteReportEntity Entity { get { return mEntity as MatriceProvvigioneAgenteReportEntity; } }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Here the base header list is extended, so its lines come before the category lines.
            List<TextItem> textItemList = base.GetHeaderSelection();
                        
            // Each category is shown only when not blank, always in the order agent, customer,
            // article commission, commission.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaAgente))
                textItemList.Add(new TextItem("Categoria Agente: {0}", -1, Entity.CategoriaAgente));            

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaCliente))
                textItemList.Add(new TextItem("Categoria Cliente: {0}", -1, Entity.CategoriaCliente));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioneArticolo))
                textItemList.Add(new TextItem("Categoria Provvigione Articolo: {0}", -1, Entity.CategoriaProvvigioneArticolo));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigione))
                textItemList.Add(new TextItem("Categoria Provvigione: {0}", -1, Entity.CategoriaProvvigione));

            return textItemList;
        }
    }
}
