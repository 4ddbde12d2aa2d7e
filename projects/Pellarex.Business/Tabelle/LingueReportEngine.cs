/*
 * Filters and labels a language report. GetRecordSelections extends the base selections with an IN
 * condition on STDLingue.CodLingua when the data layer returns codes for CodiceDa and CodiceA.
 * GetHeaderSelection starts a new list instead of extending the base lines, and shows only the
 * bounds that have text.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class LingueReportEngine : InvioMailBaseReportEngine
    {
        protected LingueReportEntity Entity => mEntity as LingueReportEntity;
        /// <summary>
        /// The item name is passed to the base constructor and is also stored again in mItemName
        /// after it.
        /// </summary>
        protected LingueReportEngine(string itemName) : base(itemName) { mItemName = itemName; }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // The returned list is checked before use. An empty list leaves CodLingua unfiltered,
            // so no empty IN condition is added.
            List<string> codiciCategorie = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceDa,
                Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(Entity, "CodiceDa"), false, "STDLingue", "CodLingua");
            if (codiciCategorie.Count > 0)
                returnValue.Add(new DataParameter("CodLingua", "CodLingua", "STDLingue", DataType.String, Operator.In, codiciCategorie));
            return returnValue;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var listaStampe = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
                listaStampe.Add(new TextItem("Dal Codice:{0}", -1, Entity.CodiceDa));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
                listaStampe.Add(new TextItem("Al Codice:{0}", -1, Entity.CodiceA));
            return listaStampe;
        }
    }
}
