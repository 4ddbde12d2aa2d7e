/*
 * Adds unit-of-measure code range handling to the base report engine: GetRecordSelections filters
 * on CodUnMis, and GetHeaderSelection shows the range bounds in the heading.
 */
using System.Collections.Generic;
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class UnitaMisuraReportEngine : InvioMailBaseReportEngine
    {
        protected UnitaMisuraReportEngine(string itemName) : base(itemName) { }

        protected UnitaMisuraReportEntity Entity
        {
            get { return mEntity as UnitaMisuraReportEntity; }
        }

        /// <summary>
        /// Appends to the base captions rather than replacing them; each bound is concatenated into
        /// its text and skipped when blank.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> sels = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
            {
                sels.Add(new TextItem("Dal Codice: " + Entity.CodiceDa, -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
            {
                sels.Add(new TextItem("Al Codice: " + Entity.CodiceA, -1));
            }
            return sels;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var utilityDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The range uses the length declared for CodiceDa, and the filter is added only when
            // CodBetween returns a non-empty list.
            var codiceUnMis = utilityDL.CodBetween(Entity.CodiceDa, Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(Entity, "CodiceDa"), false, "MAGUnitaMisura", "CodUnMis");
            if (codiceUnMis.Count > 0)
            {
                parameters.Add(new DataParameter("CodUnMis", "CodUnMis", "MAGUnitaMisura", DataType.String, Operator.Between, codiceUnMis));
            }
            return parameters;
        }
    }
}
