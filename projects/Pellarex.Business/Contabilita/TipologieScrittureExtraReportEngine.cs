/*
 * Configures the report of extra entry types. It filters CRDTipoScrittureExtra by a code range and
 * shows the range bounds in the header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class TipologieScrittureExtraReportEngine : InvioMailBaseReportEngine
    {
        protected TipologieScrittureExtraReportEngine(string itemName) : base(itemName)
        {

        }

        protected TipologieScrittureExtraReportEntity Entity
        {
            get { return mEntity as TipologieScrittureExtraReportEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            // The range is resolved to an explicit list of codes between DalCodice and AlCodice,
            // using the string length declared on the DalCodice property. An empty list adds no
            // filter, so every type is printed.
            List<string> codiciPortata = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.DalCodice, this.Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "CRDTipoScrittureExtra", "CodScritturaExtra");
            if (codiciPortata.Count > 0)
            {
                parameters.Add("CodScritturaExtra", "CodScritturaExtra", "CRDTipoScrittureExtra", DataType.String, Operator.In, codiciPortata);
            }
            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var testata = base.GetHeaderSelection();

            // Each bound is printed only when it is not blank, so an open-ended range shows one
            // line or none.
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                testata.Add(new TextItem("Dal Codice Scrittura: {0}", -1, Entity.DalCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                testata.Add(new TextItem("Al Codice Scrittura: {0}", -1, Entity.AlCodice));
            }

            return testata;
        }
    }
}
