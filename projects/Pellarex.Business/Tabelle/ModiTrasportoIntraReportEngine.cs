/*
 * Filters and labels a report over intra-community transport modes in STDModiTrasportoIntra.
 * GetRecordSelections passes DalCodice, AlCodice and the declared length of DalCodice to the data
 * layer. It adds an IN condition on CodModoTrasporto only when codes come back. GetHeaderSelection
 * appends each bound that has text to the base header lines.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class ModiTrasportoIntraReportEngine : InvioMailBaseReportEngine
    {
        protected ModiTrasportoIntraReportEngine(string itemName) : base(itemName) { }
        protected ModiTrasportoIntraReportEntity Entity => mEntity as ModiTrasportoIntraReportEntity;

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // Blank bounds are still sent here; only the header tests them for text. An empty list
            // leaves CodModoTrasporto unfiltered.
            List<string> codiciBetween = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice,
                EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDModiTrasportoIntra", "CodModoTrasporto");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("CodModoTrasporto", "CodModoTrasporto", "STDModiTrasportoIntra", DataType.String, Operator.In, codiciBetween));
            return returnValue;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Extends the base header lines instead of replacing them.
            var listaStampe = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
                listaStampe.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
                listaStampe.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            return listaStampe;
        }
    }
}
