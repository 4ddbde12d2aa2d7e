/*
 * Produces the equivalent-articles report on top of the article-category report engine. It adds
 * only an article code range filter and a header listing the filters in use. Read defers entirely
 * to the base class and returns the shared mEntity, which Entity casts to the equivalent-articles
 * parameter type.
 */
namespace Pellarex.Magazzino
{
    using System.Collections.Generic;
    using Pellarex.Common;

    using EstroAF;
    using EstroAF.Engines;

    public class ArticoliEquivalentiEngine : CategorieArticoliRptEngine
    {
        protected ArticoliEquivalentiEntity Entity => (mEntity as ArticoliEquivalentiEntity);

        protected ArticoliEquivalentiEngine(string itemName)
            : base(itemName) => mItemName = itemName;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            var dataParameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The range runs from ArticoloDa to ArticoloA, with the length taken from ArticoloDa's
            // attribute. When CodBetween yields no codes, the CodArt IN filter is omitted and only
            // the base selections apply.
            var codici = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");

            if (codici.Count > 0)
                dataParameters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codici));

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Header lines follow the order of these checks, and a null, empty or whitespace value
            // adds no line. The bounds are printed as the user entered them, not as the resolved
            // code list.
            var selections = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                selections.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                selections.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                selections.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                selections.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                selections.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                selections.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                selections.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                selections.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                selections.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                selections.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            // As in the other article reports, Reparto is shown as Cat. Val.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                selections.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return selections;
        }
    }
}
