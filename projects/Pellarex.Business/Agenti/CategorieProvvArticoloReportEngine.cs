/*
 * Builds the record filter and the header text for a report over article commission categories.
 * GetRecordSelections adds to the base selections an IN filter on CodCatProvvArt, made from the
 * entity's DalCodice–AlCodice range, and GetHeaderSelection lists whichever bound is filled in.
 * Read only runs the base read and returns mEntity, which the Entity property casts with as.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Agenti
{
    public class CategorieProvvArticoloReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieProvvArticoloReportEngine(string itemName) : base(itemName) { }

        protected CategorieProvvArticoloReportEntity Entity { get { return mEntity as CategorieProvvArticoloReportEntity; } }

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
            // and the STDCategorieProvvArticolo table and CodCatProvvArt column, and returns the
            // codes to match.
            codiceRange = DL.CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalCodice)), false, "STDCategorieProvvArticolo", "CodCatProvvArt");
            // With no codes returned, no filter on CodCatProvvArt is added.
            if (codiceRange.Count > 0)
                pars.Add(new DataParameter("CodCatProvvArt", "CodCatProvvArt", "STDCategorieProvvArticolo", DataType.String, Operator.In, codiceRange));
            

            return pars;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> textItemList = new List<TextItem>();

            // Blank or whitespace bounds are left out of the header, so an empty range gives an
            // empty list.
            if (! string.IsNullOrWhiteSpace(Entity.DalCodice))
                textItemList.Add(new TextItem("Dal Codice: {0}",-1, Entity.DalCodice));

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
                textItemList.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));

            return textItemList;
        }

    }
}
