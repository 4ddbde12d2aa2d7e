/*
 * Builds the record filters and the printed selection summary for a report over production orders
 * whose state equals StatoChiusuraDocumento.Definitivo, on top of the filters that
 * CategorieArticoliRptEngine supplies. GetRecordSelections starts from the base parameters and
 * appends an order-state filter, an order-number range and an article range, each bound to a
 * PRDDocTeste column. GetHeaderSelection separately turns each non-blank entity field into a
 * caption line. Both methods read the same typed Entity, so the entity must be loaded before
 * either runs.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
    public class AnalisiScostamentoTempiReportEngine : CategorieArticoliRptEngine
    {
        protected AnalisiScostamentoTempiReportEngine(string itemName) : base(itemName)
        {
            mItemName = itemName;
        }

        /// <summary>
        /// Typed view of mEntity: the as-cast yields null when mEntity is of another type, and
        /// every member below dereferences it without a check.
        /// </summary>
        public AnalisiScostamentoTempiReportEntity Entity
        {
            get { return this.mEntity as AnalisiScostamentoTempiReportEntity; }
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            // Considera solo gli ordini di lavoro chiusi
            parameters.Add(new DataParameter("StatoOrdine", "StatoOrdine", "PRDDocTeste", DataType.Int, Operator.Equal, StatoChiusuraDocumento.Definitivo));

            // One data layer instance serves both range lookups below.
            UtilityGestionaleDataLayer dl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // Expands the order-number bounds into a list through CodBetween, using the declared
            // string length of NrOrdineDa. The filter is added only when the list is non-empty, so
            // an empty result leaves orders unfiltered by number.
            List<string> nrOrdInPeriodo = dl.CodBetween(Entity.NrOrdineDa, Entity.NrOrdineA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "NrOrdineDa"), false, "PRDDocTeste", "NumeroDocumento");
            if (nrOrdInPeriodo.Count > 0)
            {
                parameters.Add(new DataParameter("NrOrdine", "NumeroDocumento", "PRDDocTeste", DataType.String, Operator.Between, nrOrdInPeriodo));
            }

            // Same expansion for articles: the codes are looked up in MAGAnagraficaArticoli.CodArt
            // but applied to the CodArt column of PRDDocTeste, the article on the order head.
            List<string> codArtInPeriodo = dl.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            if (codArtInPeriodo.Count > 0)
            {
                parameters.Add(new DataParameter("CodArt", "CodArt", "PRDDocTeste", DataType.String, Operator.Between, codArtInPeriodo));
            }

            return parameters;
        }

        /// <summary>
        /// Each filter field adds one caption only when it is non-blank, and its value fills the
        /// {0} placeholder. Items keep the order of the checks below, so order bounds print before
        /// article bounds and then the category fields.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {

            List<TextItem> headers = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.NrOrdineDa))
            {
                headers.Add(new TextItem("Dall' Ordine:{0}", -1, Entity.NrOrdineDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NrOrdineA))
            {
                headers.Add(new TextItem("All' Ordine:{0}", -1, Entity.NrOrdineA));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                headers.Add(new TextItem("Dall' Articolo:{0}", -1, Entity.ArticoloDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                headers.Add(new TextItem("All' Articolo:{0}", -1, Entity.ArticoloA));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                headers.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                headers.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                headers.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                headers.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                headers.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                headers.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                headers.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                headers.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            }
            // Reparto is printed under the Cat. Val. label.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                headers.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            }

            return headers;
        }

    }
}
