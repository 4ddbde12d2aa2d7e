/*
 * Prints TSHRegimeOrario records limited to a code range. GetRecordSelections turns
 * DalCodice..AlCodice into an IN filter on CodRegimeOrario, and GetHeaderSelection echoes the
 * chosen bounds in the report header.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.TimeSheet
{
    public class RegimeOrarioReportEngine : InvioMailBaseReportEngine
    {
        protected RegimeOrarioReportEngine(string itemName) : base(itemName) { }

        protected RegimeOrarioReportEntity Entity => mEntity as RegimeOrarioReportEntity;


        #region Overrides StampaBaseReportEngine
        protected override DataParameters GetRecordSelections()
        {
            DataParameters dp = base.GetRecordSelections();
            // CodBetween is called with false, and the list it returns is used as the IN set of
            // codes.
            var codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, nameof(Entity.DalCodice)), false, "TSHRegimeOrario", "CodRegimeOrario");
            // When no codes come back, no filter is added, so the base selections alone decide
            // which records print.
            if (codici.Count > 0)
                dp.Add(new DataParameter("CodRegimeOrario", "CodRegimeOrario", "TSHRegimeOrario", DataType.String, Operator.In, codici));

            return dp;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selectionList = base.GetHeaderSelection();

            // Only a bound that is non-blank gets a header line, so an open range prints nothing
            // for that side.
            if (!String.IsNullOrWhiteSpace(Entity.DalCodice))
                selectionList.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));

            if (!String.IsNullOrWhiteSpace(Entity.AlCodice))
                selectionList.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));

            return selectionList;
        }
        #endregion
    }
}
