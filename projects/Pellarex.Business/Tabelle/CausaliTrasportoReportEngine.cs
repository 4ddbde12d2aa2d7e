/*
 * Prints the transport causal table by code range. The data layer returns the CodCauTrasporto
 * values of STDCausaliTrasporto between DalCodice and AlCodice, which become an In condition. The
 * header adds the non-blank bounds after the base items.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CausaliTrasportoReportEngine : InvioMailBaseReportEngine
    {
        protected CausaliTrasportoReportEngine(string itemName) : base(itemName) { }

        protected CausaliTrasportoReportEntity Entity
        {
            get { return mEntity as CausaliTrasportoReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The field width comes from the attribute on DalCodice.
            List<string> codeCausTrasporto = dataLayer.CodBetween(Entity.DalCodice,
                                                                  Entity.AlCodice,
                                                                  EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"),
                                                                  false,
                                                                  "STDCausaliTrasporto",
                                                                  "CodCauTrasporto");

            // An empty list adds no CodCauTrasporto condition, so the code range then does not
            // narrow the report.
            if (codeCausTrasporto.Count > 0)
            {
                parameters.Add(new DataParameter("CodCauTrasporto", "CodCauTrasporto", "STDCausaliTrasporto", DataType.String, Operator.In, codeCausTrasporto));
            }

            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // The base header is kept, and each bound appears only when it is not blank, with the
            // code filling the {0} placeholder.
            var header = base.GetHeaderSelection();
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice)) header.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice)) header.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            return header;
        }
    }
}
