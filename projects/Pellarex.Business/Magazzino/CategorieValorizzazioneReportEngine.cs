/*
 * Prints the report over MAGCategorieValorizzazione. It narrows CodCategoria to the codes resolved
 * from the CategoriaDa to CategoriaA range and echoes those limits in the header.
 */
namespace Pellarex.Magazzino
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using EstroAF;

    public class CategorieValorizzazioneReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieValorizzazioneReportEntity Entity => (mEntity as CategorieValorizzazioneReportEntity);

        protected CategorieValorizzazioneReportEngine(string itemName)
            : base(itemName) => mItemName = itemName;

        protected override DataParameters GetRecordSelections()
        {
            var dataParameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The code length is taken from CategoriaDa's attribute. A resolved list with zero
            // codes leaves CodCategoria unfiltered, so the base selections decide the rows.
            var codici = dataLayer.CodBetween(Entity.CategoriaDa, Entity.CategoriaA, EntityHelper.GetStringLenFromAttribute(Entity, "CategoriaDa"), false, "MAGCategorieValorizzazione", "CodCategoria");

            if (codici.Count > 0)
                dataParameters.Add(new DataParameter("CodCategoria", "CodCategoria", "MAGCategorieValorizzazione", DataType.String, Operator.In, codici));

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selections = new List<TextItem>();
            // A blank bound produces no line. Setting only CategoriaA, for example, prints just
            // Alla Categoria.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaDa))
                selections.Add(new TextItem("Dalla Categoria:{0}", -1, Entity.CategoriaDa));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaA))
                selections.Add(new TextItem("Alla Categoria:{0}", -1, Entity.CategoriaA));

            return selections;
        }
    }
}
