/*
 * Extends the advance-slip report with one more data source: a temporary report table filled by
 * the COGRPTDistinteAnticipiDettagliata stored procedure. Read only delegates to the base, so the
 * defaults and the header lines come from the base engine.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class DistinteAnticipiReportEngine : DistinteAnticipiReportBaseEngine
    {
        protected DistinteAnticipiReportEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Hides the base Entity with the more specific entity type; it is null if mEntity holds
        /// another type.
        /// </summary>
        protected DistinteAnticipiReportEntity Entity { get { return mEntity as DistinteAnticipiReportEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            return base.Read(param);
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);
            
            // The lambda keeps a reference to the parameters object and runs the stored procedure
            // only when it is invoked, using whatever that object holds at that moment.
            locations.Add(new Location
            {
                ReportTable = "_RPTTMPIdDocFatture",
                FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGRPTDistinteAnticipiDettagliata", parameters)
            });
            
            return locations;
        }
    }
}
