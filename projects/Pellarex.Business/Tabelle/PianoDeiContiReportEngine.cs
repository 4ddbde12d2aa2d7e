/*
 * Filters and labels a chart of accounts report over STDPianoDeiConti. GetHeaderSelection appends
 * the account bounds that have text to the base lines, followed by one line naming the print mode.
 * GetRecordSelections adds an IN condition on CodConto when the data layer returns codes for the
 * bounds. It then adds a condition that MovCont equals false, whatever the bounds are.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class PianoDeiContiReportEngine : InvioMailBaseReportEngine
    {
        protected PianoDeiContiReportEngine(string itemName) : base(itemName) { }
        protected PianoDeiContiReportEntity Entity => mEntity as PianoDeiContiReportEntity;

        protected override List<TextItem> GetHeaderSelection()
        {
            var listaStampe = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.DalConto))
                listaStampe.Add(new TextItem("Dal Conto: " + Entity.DalConto, -1));
            if (!string.IsNullOrWhiteSpace(Entity.AlConto))
                listaStampe.Add(new TextItem("Al Conto: " + Entity.AlConto, -1));
            // Exactly one mode line is added: Dettagliato when StampaDettagliata is true,
            // Sintetico otherwise.
            if (Entity.StampaDettagliata)
                listaStampe.Add(new TextItem("Dettagliato",-1));
            else
                listaStampe.Add(new TextItem("Sintetico", -1));
            return listaStampe;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // Both account bounds go to the data layer. An empty list leaves CodConto unfiltered.
            List<string> codiceContiCompresi = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalConto, Entity.AlConto,
                EntityHelper.GetStringLenFromAttribute(Entity, "AlConto"), false, "STDPianoDeiConti", "CodConto");
            if (codiceContiCompresi.Count > 0)
                returnValue.Add(new DataParameter("CodConto", "CodConto", "STDPianoDeiConti", DataType.String, Operator.In, codiceContiCompresi));
            // This condition is added on every call, independent of the account range, so rows
            // with MovCont true are never selected by this engine.
            returnValue.Add(new DataParameter("MovCont", "MovCont", "STDPianoDeiConti", DataType.Boolean, Operator.Equal, false));
            return returnValue;
        }
    }
}
