/*
 * Prints the report over MAGCausaliMagazzino. It filters CodCausale by the codes resolved from the
 * CodiceDa to CodiceA range, and the header shows each bound that was filled in.
 */
namespace Pellarex.Magazzino
{
    using System.Collections.Generic;
    using Pellarex.Common;
    using EstroAF;

    public class CausaliMagazzinoReportEntgine : InvioMailBaseReportEngine
    {
        protected CausaliMagazzinoReportEntity Entity => (mEntity as CausaliMagazzinoReportEntity);

        protected CausaliMagazzinoReportEntgine(string itemName)
            : base(itemName) => mItemName = itemName;

        protected override DataParameters GetRecordSelections()
        {
            var dataParameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The length comes from the attribute on CodiceDa. If the resolved list is empty, no
            // CodCausale IN filter is added and only the base selections apply.
            var codici = dataLayer.CodBetween(Entity.CodiceDa, Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(Entity, "CodiceDa"), false, "MAGCausaliMagazzino", "CodCausale");

            if (codici.Count > 0)
                dataParameters.Add(new DataParameter("CodCausale", "CodCausale", "MAGCausaliMagazzino", DataType.String, Operator.In, codici));

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selections = new List<TextItem>();
            // Each non-blank bound adds its own header line, so an open-ended range prints only
            // one of them.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
                selections.Add(new TextItem("Dal Codice:{0}", -1, Entity.CodiceDa));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
                selections.Add(new TextItem("Al Codice:{0}", -1, Entity.CodiceA));

            return selections;
        }
    }
}
