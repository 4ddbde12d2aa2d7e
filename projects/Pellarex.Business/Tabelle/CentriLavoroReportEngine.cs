/*
 * Prints the work centres table. The header echoes the centre range, and the record filter is an
 * In condition on the CodCentro values of PRDCentriLavoro that the data layer finds between
 * DalCodice and AlCodice.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class CentriLavoroReportEngine : InvioMailBaseReportEngine
    {
        protected CentriLavoroReportEngine(string itemName) : base(itemName) { }

        protected CentriLavoroReportEntity Entity
        {
            get { return mEntity as CentriLavoroReportEntity; }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();
            // Blank bounds add no line, and both lines follow the base header items.
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice)) header.Add(new TextItem("Dal Centro Lavorazione: {0}", -1, Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice)) header.Add(new TextItem("Al Centro lavorazione: {0}", -1, Entity.AlCodice));
            return header;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The width comes from the attribute on DalCodice; an empty list adds no CodCentro
            // condition.
            var lista = dataLayer.CodBetween(Entity.DalCodice, Entity.AlCodice,
                                             EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                             false, "PRDCentriLavoro", "CodCentro");
            if (lista.Count > 0)
            {
                parameters.Add(new DataParameter("CodCentro", "CodCentro", "PRDCentriLavoro", DataType.String, Operator.In, lista));
            }
            return parameters;
        }
    }
}
