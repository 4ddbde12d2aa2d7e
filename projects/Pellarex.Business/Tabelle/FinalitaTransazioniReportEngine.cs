/*
 * Filters and labels a report over the STDFinalita table using the entity's CodiceDa and CodiceA.
 * GetRecordSelections passes both bounds, the declared length of CodiceDa, the table and the
 * Codice column to the data layer. It adds an IN condition only when the returned list has
 * entries. GetHeaderSelection appends each bound that has text to the lines the base header
 * already holds.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class FinalitaTransazioniReportEngine : InvioMailBaseReportEngine
    {
        protected FinalitaTransazioniReportEngine(string itemName) : base(itemName) { }
        protected FinalitaTransazioniReportEntity Entity => mEntity as FinalitaTransazioniReportEntity;

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // Both bounds go to the data layer even when blank, since only the header checks them
            // for text. When no codes come back, the report is not narrowed on Codice.
            List<string> codiciBetween = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceDa, Entity.CodiceA,
                EntityHelper.GetStringLenFromAttribute(Entity, "CodiceDa"), false, "STDFinalita", "Codice");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("Codice", "Codice", "STDFinalita", DataType.String,
                    Operator.In, codiciBetween));
            return returnValue;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var listaStampe = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
                listaStampe.Add(new TextItem("Dal Codice: {0}", -1, Entity.CodiceDa));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
                listaStampe.Add(new TextItem("Al Codice: {0}", -1, Entity.CodiceA));
            return listaStampe;
        }
    }
}
