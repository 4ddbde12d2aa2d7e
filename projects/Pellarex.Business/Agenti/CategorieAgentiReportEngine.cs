/*
 * Builds the record filter and the header text for a report over agent categories.
 * GetRecordSelections adds to the base selections an IN filter on CodCatAgente, made from the
 * entity's DalCodice–AlCodice range, and GetHeaderSelection lists whichever of the two bounds is
 * filled in. Read only runs the base read and returns mEntity, which the Entity property casts
 * with as.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Agenti
{
    public class CategorieAgentiReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieAgentiReportEngine(string itemName) : base(itemName) { }

        protected CategorieAgentiReportEntity Entity { get { return mEntity as CategorieAgentiReportEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters pars = base.GetRecordSelections();

            UtilityGestionaleDataLayer DL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            List<string> codiceRange;

            // CodBetween gets both bounds, the string length read from the attribute on DalCodice,
            // false, and the STDCategorieAgenti table and CodCatAgente column, and returns a list
            // of codes.
            codiceRange = DL.CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalCodice)), false, "STDCategorieAgenti", "CodCatAgente");
            // An empty list adds no code filter, so the report keeps only the base selections.
            if (codiceRange.Count > 0)
                pars.Add(new DataParameter("CodCatAgente", "CodCatAgente", "STDCategorieAgenti", DataType.String, Operator.In, codiceRange));


            return pars;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> textItemList = new List<TextItem>();

            // A bound appears only when it is not null, empty or whitespace; with only AlCodice
            // set the header has the single "Al Codice" line.
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
                textItemList.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
                textItemList.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));

            return textItemList;
        }
    }
}
