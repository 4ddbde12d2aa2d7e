/*
 * Builds the header and record filter for a currency report. The header starts from an empty list,
 * not from the base lines, and shows each currency bound that has text. The filter extends the
 * base selections with an IN condition on STDDivise.CodDivisa, built from the code list the data
 * layer returns for the two bounds.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class DiviseReportEngine : InvioMailBaseReportEngine
    {
        protected DiviseReportEngine(string itemName) : base(itemName) { }
        protected DiviseReportEntity Entity => mEntity as DiviseReportEntity;

        protected override List<TextItem> GetHeaderSelection()
        {
            var listaStampe = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.DallaDivisa))
                listaStampe.Add(new TextItem("Dalla Divisa: " + Entity.DallaDivisa,-1));
            if (!string.IsNullOrWhiteSpace(Entity.AllaDivisa))
                listaStampe.Add(new TextItem("Alla Divisa: " + Entity.AllaDivisa,-1));
            return listaStampe;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // The declared length of DallaDivisa is passed with both bounds. Blank bounds still
            // reach the data layer; only the header skips them. An empty result adds no currency
            // condition.
            List<string> codiciConvertiti = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DallaDivisa,
                Entity.AllaDivisa, EntityHelper.GetStringLenFromAttribute(Entity, "DallaDivisa"),
                false, "STDDivise", "CodDivisa");
            if (codiciConvertiti.Count > 0)
                returnValue.Add(new DataParameter("CodDivisa", "CodDivisa", "STDDivise", DataType.String, Operator.In, codiciConvertiti));
            return returnValue;
        }
    }
}
