/*
 * Restricts the report on MAGDepositi records to the CodDep values that CodBetween returns for the
 * entity's CodiceDa and CodiceA bounds. It also prints those bounds as header lines. The
 * selections start from the base class's set and are only added to.
 */
namespace Pellarex.Magazzino
{
    using Common;
    using EstroAF;
    using System.Collections.Generic;

    public class DepositiReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// This is null if mEntity is another entity type; both overrides dereference it without a
        /// check.
        /// </summary>
        protected DepositiReportEntity Entity => mEntity as DepositiReportEntity;

        protected DepositiReportEngine(string itemName)
            : base(itemName)
        {
            this.mItemName = itemName;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters dataParameters = base.GetRecordSelections();
            List<string> args = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.CodiceDa, this.Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(this.Entity, "CodiceDa"), false, "MAGDepositi", "CodDep");
            // An empty list adds no CodDep filter, so every depot row stays in the report.
            if (args.Count > 0)
            {
                dataParameters.Add(new DataParameter("CodDep", "CodDep", "MAGDepositi", DataType.String, Operator.In, args));
            }
            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> list = new List<TextItem>();
            // Blank or whitespace-only bounds produce no header line, so with no bounds set the
            // selection header is empty.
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
