/*
 * Filters and labels a country report over STDNazioni. GetRecordSelections asks the data layer for
 * a code list from DalCodice and AlCodice, using the declared length of DalCodice. It adds an IN
 * condition on CodNazione when that list is non-empty. GetHeaderSelection appends to the base
 * header lines each bound that has text.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class NazioniReportEngine : InvioMailBaseReportEngine
    {
        protected NazioniReportEngine(string itemName) : base(itemName) { }
        protected NazioniReportEntity Entity => mEntity as NazioniReportEntity;

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // Blank bounds still reach the data layer. An empty list adds no CodNazione condition.
            List<string> codiciBetween = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice,
                EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDNazioni", "CodNazione");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("CodNazione", "CodNazione", "STDNazioni", DataType.String, Operator.In, codiciBetween));
            return returnValue;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Extends the lines returned by the base header.
            var returnValue = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
                returnValue.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
                returnValue.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            return returnValue;
        }
    }
}
