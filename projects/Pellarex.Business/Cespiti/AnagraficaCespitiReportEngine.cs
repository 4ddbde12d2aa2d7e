/*
 * Builds the header lines and record filter for the asset register print, extending the lists that
 * InvioMailBaseReportEngine already returns. Filled filter fields are echoed as header text, and
 * the code range becomes an IN filter on CodArt of MAGAnagraficaArticoli.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Cespiti
{
    public class AnagraficaCespitiReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected AnagraficaCespitiReportEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Null when mEntity is not an AnagraficaCespitiReportEntity, so both overrides expect the
        /// base to have loaded that type.
        /// </summary>
        protected AnagraficaCespitiReportEntity Entity { get { return this.mEntity as AnagraficaCespitiReportEntity; } }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();

            // A line is added only for a non-blank value. For example, DalCodice "A001" with
            // AlCodice blank yields just "Dal Codice: A001".
            if (!string.IsNullOrWhiteSpace(Entity.DalCodice)) header.Add(new TextItem("Dal Codice: " + Entity.DalCodice));
            if (!string.IsNullOrWhiteSpace(Entity.AlCodice)) header.Add(new TextItem("Al Codice: " + Entity.AlCodice));
            if (!string.IsNullOrWhiteSpace(Entity.Categoria)) header.Add(new TextItem("Categoria: " + Entity.Categoria));
            if (!string.IsNullOrWhiteSpace(Entity.ClasseCespite)) header.Add(new TextItem("Classe: " + Entity.ClasseCespite));

            return header;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // The string length passed to CodBetween comes from the attribute declared on
            // DalCodice.
            List<string> codice = CreateDataLayer<Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Entity.GetStringLenFromAttribute("DalCodice"), false, "MAGAnagraficaArticoli", "CodArt");

            // An empty list adds no condition, so only the base selections apply.
            if (codice.Count > 0)
                param.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codice));

            return param;
        }

    }
}
