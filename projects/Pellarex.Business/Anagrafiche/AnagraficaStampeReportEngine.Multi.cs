/*
 * Adds a cost-range filter and header lines to an e-mailable report engine. GetRecordSelections
 * asks the utility data layer for the codes between CostoDa and CostoA and restricts CodArt to
 * them, while GetHeaderSelection prints the bounds that are not blank.
 */
namespace Pellarex.Anagrafiche
{
    using System.Collections.Generic;
    using Pellarex.Anagrafiche;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Enum;
    using Pellarex.Common;

    public class AnagraficaCostiReportEngine : InvioMailBaseReportEngine
    {
        protected AnagraficaCostiReportEngine(string itemName) : base(itemName) { }
        private AnagraficaCostiReportEntity Entity => mEntity as AnagraficaCostiReportEntity;

        protected override DataParameters GetRecordSelections()
        {
            var result = base.GetRecordSelections();

            // The lookup runs against CodArt of MAGAnagraficaArticoli, using the string length
            // declared on CostoDa.
            var codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CostoDa, Entity.CostoA, Entity.GetStringLenFromAttribute("CostoDa"), false, "MAGAnagraficaArticoli", "CodArt");
            // An empty result adds no filter, so only the base selection applies.
            if (codici.Count > 0)
                result.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codici));

            return result;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection();

            if (!string.IsNullOrWhiteSpace(Entity.CostoDa))
                list.Add(new TextItem($"Dal Costo: {Entity.CostoDa}"));
            if (!string.IsNullOrWhiteSpace(Entity.CostoA))
                list.Add(new TextItem($"Al Costo: {Entity.CostoA}"));

            return list;
        }
    }
}
