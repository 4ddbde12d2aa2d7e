/*
 * Prints the customer discount categories table for a code range. GetRecordSelections gets the
 * CodCatSconto values of STDCategorieSconti between DalCodice and AlCodice from the data layer and
 * filters on them with In. GetHeaderSelection lists the bounds the user filled in.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieScontiClientiReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieScontiClientiReportEngine(string itemName)
            : base(itemName)
        {
        }

        protected CategorieScontiClientiReportEntity Entity
        {
            get { return mEntity as CategorieScontiClientiReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is discarded; returning mEntity hands back the object that the
            // Entity property casts.
            base.Read(param);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            UtilityGestionaleDataLayer dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The width argument is taken from the attribute on DalCodice.
            List<string> codCategorieScontiClienti = dataLayer.CodBetween(Entity.DalCodice,
                                                                          Entity.AlCodice,
                                                                          EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                                          false,
                                                                          "STDCategorieSconti",
                                                                          "CodCatSconto");

            // If the range matches no code, no CodCatSconto condition is added, so the code does
            // not narrow the rows.
            if (codCategorieScontiClienti.Count > 0)
            {
                parameters.Add(new DataParameter("CodCatSconto", "CodCatSconto", "STDCategorieSconti", DataType.String, Operator.In, codCategorieScontiClienti));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // The header is a new list rather than the base one, so only the Dal and Al lines
            // below can appear.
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
