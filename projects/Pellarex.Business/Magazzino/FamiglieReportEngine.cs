/*
 * Restricts the report on MAGFamiglie records to the CodFamiglia values that CodBetween returns
 * for the entity's CodiceDa and CodiceA bounds. It also lists those bounds in the header. The
 * length passed to CodBetween comes from the attribute on CodiceDa.
 */
namespace Pellarex.Magazzino
{
    using Common;
    using EstroAF;
    using System.Collections.Generic;

    public class FamiglieReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// This is null if mEntity holds another entity type, and the overrides use it unchecked.
        /// </summary>
        protected FamiglieReportEntity Entity => mEntity as FamiglieReportEntity;

        protected FamiglieReportEngine(string itemName)
            : base(itemName)
        {
            this.mItemName = itemName;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters dataParameters = base.GetRecordSelections();
            List<string> args = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.CodiceDa, this.Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(this.Entity, "CodiceDa"), false, "MAGFamiglie", "CodFamiglia");
            // With an empty list, no CodFamiglia filter is added and the report is not restricted
            // by code.
            if (args.Count > 0)
            {
                dataParameters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGFamiglie", DataType.String, Operator.In, args));
            }
            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> list = new List<TextItem>();
            // Each bound gets its own header line only when it is not blank, so one bound can
            // appear without the other.
            if (!string.IsNullOrWhiteSpace(this.Entity.CodiceDa))
            {
                list.Add(new TextItem("Dal Codice:{0}", -1, this.Entity.CodiceDa));
            }
            if (!string.IsNullOrWhiteSpace(this.Entity.CodiceA))
            {
                list.Add(new TextItem("Al Codice:{0}", -1, this.Entity.CodiceA));
            }
            return list;
        }
    }
}
