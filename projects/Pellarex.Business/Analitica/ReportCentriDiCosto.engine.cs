/*
 * Prints the cost-centre list; the only addition to the base header is the selected cost-centre
 * code.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public class CentriDiCostoReportEngine : InvioMailBaseReportEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected CentriDiCostoReportEngine(string itemName) : base(itemName) { }

        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected CentriDiCostoReportEntity Entity { get { return mEntity as CentriDiCostoReportEntity; } }              

        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            // A single code rather than a range. A null, empty or whitespace-only code adds
            // nothing; otherwise the code is appended after "Centro Di Costo: ".
            if (!string.IsNullOrWhiteSpace(Entity.CodCentriDiCosto))
            {
                rResult.Add(new TextItem("Centro Di Costo: " + Entity.CodCentriDiCosto, -1));
            }
           
            return rResult;
        }

        #endregion
    }
}
