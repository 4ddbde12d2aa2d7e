/*
 * Prints the article discount categories for suppliers by code range. The data layer lists the
 * CodCatScontoArt values of STDCategorieScontoArticoloFornitore lying between DalCodice and
 * AlCodice, and GetRecordSelections adds them as an In condition. GetHeaderSelection echoes the
 * bounds that are not blank.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieScontiArticoliFornitoreReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieScontiArticoliFornitoreReportEngine(string itemName)
            : base(itemName)
        {
        }

        protected CategorieScontiArticoliFornitoreReportEntity Entity
        {
            get { return mEntity as CategorieScontiArticoliFornitoreReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The value returned by the base is dropped, and mEntity is returned so the caller
            // sees the object Entity works on.
            base.Read(param);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            UtilityGestionaleDataLayer dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The field width is read from the attribute on DalCodice, not AlCodice.
            List<string> idCatScontiArt = dataLayer.CodBetween(Entity.DalCodice,
                                                               Entity.AlCodice,
                                                               EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                               false,
                                                               "STDCategorieScontoArticoloFornitore",
                                                               "CodCatScontoArt");

            // An empty list leaves the parameters without a CodCatScontoArt condition, so every
            // code passes this filter.
            if (idCatScontiArt.Count > 0)
            {
                parameters.Add(new DataParameter("CodCatScontoArt", "CodCatScontoArt", "STDCategorieScontoArticoloFornitore", DataType.String, Operator.In, idCatScontiArt));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // The list starts empty instead of coming from base.GetHeaderSelection, so base header
            // lines are not carried over.
            List<TextItem> result = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                result.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                result.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }

            return result;
        }
    }
}
