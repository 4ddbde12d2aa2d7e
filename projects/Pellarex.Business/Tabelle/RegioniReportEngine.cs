/*
 * Filters and labels a region report over STDRegioni. GetRecordSelections asks the data layer for
 * a code list from DalCodice and AlCodice, using the declared length of DalCodice. It adds an IN
 * condition on CodRegione only when that list is non-empty. GetHeaderSelection appends each bound
 * that has text to the base header lines.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class RegioniReportEngine : InvioMailBaseReportEngine
    {
        protected RegioniReportEngine(string itemName) : base(itemName) { }
        protected RegioniReportEntity Entity => mEntity as RegioniReportEntity;

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // The bounds are sent even when blank. When no codes are returned, CodRegione is left
            // unfiltered.
            List<string> codiciBetween = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice,
                EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDRegioni", "CodRegione");
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("CodRegione", "CodRegione", "STDRegioni", DataType.String, Operator.In, codiciBetween));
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
