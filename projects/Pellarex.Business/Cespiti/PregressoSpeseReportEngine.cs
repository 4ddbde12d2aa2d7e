/*
 * Configures the prior-expenses report. GetLocations registers the same temporary table name as
 * the asset prior-data report but fills it with a different stored procedure, and
 * GetHeaderSelection adds the year range to the base header.
 */
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class PregressoSpeseReportEngine : InvioMailBaseReportEngine
    {
        protected PregressoSpeseReportEngine(string itemName)
            : base(itemName)
        {

        }

        /// <summary>
        /// A direct cast rather than "as", so a mismatched mEntity throws InvalidCastException here
        /// instead of yielding null.
        /// </summary>
        public PregressoSpeseReportEntity Entity { get { return (PregressoSpeseReportEntity)(object)mEntity; } }

        protected override List<EstroAF.Engines.Location> GetLocations(EstroAF.DataParameters parameters)
        {
            var retVal = base.GetLocations(parameters);

            retVal.Add(new EstroAF.Engines.Location
            {
                ReportTable = "_RPTTMPPregressoCespiti",
                FillReportTable = () =>
                {
                    EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc("CSPRecuperaDatiPregressoSpese", parameters);
                }
            });

            return retVal;
        }

        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            var retVal = base.GetHeaderSelection();
            // A year of zero counts as unset and adds no header line; each bound is checked on its
            // own.
            if (Entity.EsercizioDa != 0)
            {
                retVal.Add(new EstroAF.TextItem("Dall'esecizio: " + Entity.EsercizioDa.ToString()));
            }
            if (Entity.EsercizioA != 0)
            {
                retVal.Add(new EstroAF.TextItem("All'esercizio: " + Entity.EsercizioA.ToString()));
            }
            return retVal;
        }
    }
}
