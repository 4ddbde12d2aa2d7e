/*
 * Prints the job-order analytic movement causal codes, adding the selected causal-code range to
 * the header from InvioMailBaseReportEngine.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public class CausaliMovimentiAnaliticiComReportEngine : InvioMailBaseReportEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected CausaliMovimentiAnaliticiComReportEngine(string itemName) : base(itemName) { }

        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected CausaliMovimentiAnaliticiComReportEntity Entity { get { return mEntity as CausaliMovimentiAnaliticiComReportEntity; } }             

        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            // Each bound adds its own line only when it is not null, empty or whitespace, so a
            // range open on one side shows just the other bound. The code is concatenated into the
            // text rather than passed as a {0} argument.
            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleDa))
            {
                rResult.Add(new TextItem("Dal Codice: " + Entity.CodCausaleDa, -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleA))
            {
                rResult.Add(new TextItem("Al Codice: " + Entity.CodCausaleA, -1));
            }
            return rResult;
        }

        #endregion
    }
}
