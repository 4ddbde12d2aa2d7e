/*
 * Prints the supplier discount categories table over a code range. The data layer returns the
 * CodCatSconto values in STDCategorieScontiFornitore between DalCodice and AlCodice, and
 * GetRecordSelections adds them as an In condition. GetHeaderSelection prints each bound that is
 * not blank.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieScontiFornitoriReportEngine : InvioMailBaseReportEngine
    {
        protected CategorieScontiFornitoriReportEngine(string itemName)
            : base(itemName)
        {
        }

        protected CategorieScontiFornitoriReportEntity Entity
        {
            get { return mEntity as CategorieScontiFornitoriReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base return value is not used, and the mEntity field itself is returned, which
            // is the object Entity casts.
            base.Read(param);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            UtilityGestionaleDataLayer dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The width for the range comes from the attribute on DalCodice.
            List<string> codCategorieScontiFornitori = dataLayer.CodBetween(Entity.DalCodice,
                                                                            Entity.AlCodice,
                                                                            EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                                            false,
                                                                            "STDCategorieScontiFornitore",
                                                                            "CodCatSconto");

            // With an empty result no CodCatSconto condition is added, and the report is not
            // limited by code.
            if (codCategorieScontiFornitori.Count > 0)
            {
                parameters.Add(new DataParameter("CodCatSconto", "CodCatSconto", "STDCategorieScontiFornitore", DataType.String, Operator.In, codCategorieScontiFornitori));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Built from scratch without base.GetHeaderSelection, so any header lines from the
            // base class are dropped here.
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
