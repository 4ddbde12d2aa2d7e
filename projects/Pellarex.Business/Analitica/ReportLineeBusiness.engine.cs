/*
 * Prints the business lines report, adding the selected business-unit code range to the base
 * header.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public class LineeBusinessReportEngine : InvioMailBaseReportEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected LineeBusinessReportEngine(string itemName) : base(itemName) { }

        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected LineeBusinessReportEntity Entity { get { return mEntity as LineeBusinessReportEntity; } }              

        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            // Each bound adds its own line only when it is non-blank, and whitespace-only counts
            // as blank. For example, with only a lower bound the header gets a single "Dal
            // Codice:" line after the base lines.
            if (!string.IsNullOrWhiteSpace(Entity.CodUnitaBusinessDa))
            {
                rResult.Add(new TextItem("Dal Codice: " + Entity.CodUnitaBusinessDa, -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodUnitaBusinessA))
            {
                rResult.Add(new TextItem("Al Codice: " + Entity.CodUnitaBusinessA, -1));
            }
            return rResult;
        }

        #endregion
    }
}
