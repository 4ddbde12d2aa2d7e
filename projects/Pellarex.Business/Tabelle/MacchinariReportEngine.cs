/*
 * Filters and labels a report over the PRDMacchinari table on two independent ranges: machine code
 * and work centre code. GetHeaderSelection appends to the base header each of the four bounds that
 * has text. GetRecordSelections asks one data layer instance for a code list for each range. It
 * adds an IN condition on CodMacchina and one on CodCentro, each only when its own list is
 * non-empty. Either condition can therefore appear without the other.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class MacchinariReportEngine : InvioMailBaseReportEngine
    {
        protected MacchinariReportEngine(string itemName) : base(itemName) { }
        protected MacchinariReportEntity Entity => mEntity as MacchinariReportEntity;

        protected override List<TextItem> GetHeaderSelection()
        {

            var listaStampe = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.CodiceMacchinarioDa))
                listaStampe.Add(new TextItem("Dal Codice Macchinario: {0}", -1, Entity.CodiceMacchinarioDa));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceMacchinarioA))
                listaStampe.Add(new TextItem("Al Codice Macchianrio: {0}", -1, Entity.CodiceMacchinarioA));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceCentroDa))
                listaStampe.Add(new TextItem("Dal Centro Lavorazione: {0}", -1, Entity.CodiceCentroDa));
            if (!string.IsNullOrWhiteSpace(Entity.CodiceCentroA))
                listaStampe.Add(new TextItem("Al Centro Lavorazione: {0}", -1, Entity.CodiceCentroA));
            return listaStampe;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // A single data layer instance is created and serves both range lookups below.
            UtilityGestionaleDataLayer dati = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The machine range uses the declared length of CodiceMacchinarioDa. A blank range
            // that yields no codes leaves CodMacchina unfiltered.
            List<string> codiciBetween = dati.CodBetween(Entity.CodiceMacchinarioDa, Entity.CodiceMacchinarioA,
                EntityHelper.GetStringLenFromAttribute(Entity, "CodiceMacchinarioDa"), false, "PRDMacchinari", "CodMacchina");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("CodMacchina", "CodMacchina", "PRDMacchinari", DataType.String,
                    Operator.In, codiciBetween));
            // The variable is reused for the centre range on the same table. This lookup uses the
            // length of CodiceCentroDa and the CodCentro column, so its result does not depend on
            // the machine lookup.
            codiciBetween = dati.CodBetween(Entity.CodiceCentroDa, Entity.CodiceCentroA, EntityHelper.GetStringLenFromAttribute(Entity, "CodiceCentroDa"),
                false, "PRDMacchinari", "CodCentro");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("CodCentro", "CodCentro", "PRDMacchinari", DataType.String,
                    Operator.In, codiciBetween));
            return returnValue;
        }
    }
}
