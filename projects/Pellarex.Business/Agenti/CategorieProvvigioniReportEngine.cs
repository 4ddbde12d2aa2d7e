/*
 * Builds the record filter and the header text for a report over commission categories.
 * GetRecordSelections adds to the base selections an IN filter on CodCatProvv, made from the
 * entity's DalCodice–AlCodice range, and GetHeaderSelection lists whichever bound is filled in.
 * Read only runs the base read and returns mEntity, which the Entity property casts with as.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Agenti
{
    public class CategorieProvvigioniReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieProvvigioniReportEngine(string itemName) : base(itemName) { }

        protected CategorieProvvigioniReportEntity Entity { get { return mEntity as CategorieProvvigioniReportEntity; } }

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

            // CodBetween gets both bounds, the length read from the attribute on DalCodice, false,
            // and the STDCategorieProvvigioni table and CodCatProvv column, and returns the codes
            // in range.
            codiceRange = DL.CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalCodice)), false, "STDCategorieProvvigioni", "CodCatProvv");
            // An empty code list leaves the base selections unchanged.
            if (codiceRange.Count > 0)
                pars.Add(new DataParameter("CodCatProvv", "CodCatProvv", "STDCategorieProvvigioni", DataType.String, Operator.In, codiceRange));


            return pars;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> textItemList = new List<TextItem>();

            // Only bounds that are not null or whitespace are shown, each as its own text line.
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
                textItemList.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
                textItemList.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));

            return textItemList;
        }
    }
}
