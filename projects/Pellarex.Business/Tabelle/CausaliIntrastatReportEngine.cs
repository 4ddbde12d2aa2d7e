/*
 * Prints the Intrastat causal table by code range. GetRecordSelections has the data layer list the
 * CodCausIntra values of STDCausaliIntra between DalCodice and AlCodice and filters on them with
 * In. GetHeaderSelection appends the bounds to the base header.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CausaliIntrastatReportEngine : InvioMailBaseReportEngine
    {
        protected CausaliIntrastatReportEngine(string itemName) : base(itemName) { }

        protected CausaliIntrastatReportEntity Entity
        {
            get { return mEntity as CausaliIntrastatReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The list holds CodCausIntra values, and the width is taken from the attribute on
            // DalCodice.
            List<string> divisioniRegioni = dataLayer.CodBetween(Entity.DalCodice,
                                                                 Entity.AlCodice,
                                                                 EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                                 false,
                                                                 "STDCausaliIntra",
                                                                 "CodCausIntra");

            // No condition is added when the range matches nothing, so every CodCausIntra passes.
            if (divisioniRegioni.Count > 0)
            {
                parameters.Add(new DataParameter("CodCausIntra", "CodCausIntra", "STDCausaliIntra", DataType.String, Operator.In, divisioniRegioni));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // The bound lines are appended to the base header, not to a fresh list.
            var header = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice)) header.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice)) header.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            return header;
        }
    }
}
