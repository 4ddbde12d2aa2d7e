/*
 * Prints the cost sub-centre report, adding the selected sub-centre code range to the base header.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public class SottoCentriDiCostoReportEngine : InvioMailBaseReportEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected SottoCentriDiCostoReportEngine(string itemName) : base(itemName) { }

        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected SottoCentriDiCostoReportEntity Entity { get { return mEntity as SottoCentriDiCostoReportEntity; } }          

        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            // Lower and upper bounds are checked separately. Each gives its own "Dal Codice:" or
            // "Al Codice:" line only when it is not null, empty or whitespace, and two blank
            // bounds leave the base header unchanged.
            if (!string.IsNullOrWhiteSpace(Entity.CodSottoCentriDiCostoDa))
            {
                rResult.Add(new TextItem("Dal Codice: " + Entity.CodSottoCentriDiCostoDa, -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodSottoCentriDiCostoA))
            {
                rResult.Add(new TextItem("Al Codice: " + Entity.CodSottoCentriDiCostoA, -1));
            }
            return rResult;
        }

        #endregion
    }
}
