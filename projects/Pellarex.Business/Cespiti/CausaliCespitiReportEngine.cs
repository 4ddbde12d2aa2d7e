/*
 * Adds the causale range to the header and to the record selection of the asset causali report,
 * extending ReportEngineBase's lists. Blank bounds are left out of the header, and the codes
 * returned by CodBetween become an IN filter on CodCausale of CSPCespitiCausali.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Cespiti
{
    public class CausaliCespitiReportEngine : ReportEngineBase
    {
        protected CausaliCespitiReportEngine(string itemName) : base(itemName) { }

        protected CausaliCespitiReportEntity Entity { get { return this.mEntity as CausaliCespitiReportEntity; } }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();

            // For example, DallaCausale "C1" with AllaCausale blank adds only "Dalla Causale: C1".
            if (!string.IsNullOrWhiteSpace(Entity.DallaCausale)) header.Add(new TextItem("Dalla Causale: " + Entity.DallaCausale));
            if (!string.IsNullOrWhiteSpace(Entity.AllaCausale)) header.Add(new TextItem("Alla Causale: " + Entity.AllaCausale));

            return header;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // The string length passed to CodBetween is read from the attribute on AllaCausale,
            // the upper bound.
            List<string> codice = CreateDataLayer<Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").
                CodBetween(Entity.DallaCausale, Entity.AllaCausale, Entity.GetStringLenFromAttribute("AllaCausale"), false, "CSPCespitiCausali", "CodCausale");

            // An empty list leaves the base selections unchanged.
            if (codice.Count > 0)
                param.Add(new DataParameter("CodCausale", "CodCausale", "CSPCespitiCausali", DataType.String, Operator.In, codice));

            return param;
        }
    }
}
