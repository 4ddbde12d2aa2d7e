/*
 * Prints the article discount categories for customers, filtered by a code range.
 * GetRecordSelections has the data layer list the CodCatScontoArt values from
 * STDCategorieScontoArticolo between DalCodice and AlCodice and adds them as an In condition.
 * GetHeaderSelection shows the two bounds.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieScontiArticoliClienteReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieScontiArticoliClienteReportEngine(string itemName)
            : base(itemName)
        {
        }

        protected CategorieScontiArticoliClienteReportEntity Entity
        {
            get { return mEntity as CategorieScontiArticoliClienteReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is ignored, and the mEntity field that Entity casts is returned
            // instead.
            base.Read(param);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            UtilityGestionaleDataLayer dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The width handed to CodBetween comes from the attribute on DalCodice.
            List<string> idCatScontiArt = dataLayer.CodBetween(Entity.DalCodice,
                                                               Entity.AlCodice,
                                                               EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                               false,
                                                               "STDCategorieScontoArticolo",
                                                               "CodCatScontoArt");

            // When no code falls in the range, no CodCatScontoArt condition is added and the code
            // does not narrow the rows.
            if (idCatScontiArt.Count > 0)
            {
                parameters.Add(new DataParameter("CodCatScontoArt", "CodCatScontoArt", "STDCategorieScontoArticolo", DataType.String, Operator.In, idCatScontiArt));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // A fresh list is built without calling the base method, so the header holds only the
            // non-blank bounds given here.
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
