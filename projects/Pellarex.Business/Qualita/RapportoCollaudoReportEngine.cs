/*
 * Report engine for test reports that keeps whatever base.Read returns in mEntity and returns it
 * through Entity; Entity uses an as-cast, so it is null when that result is not a
 * RapportoCollaudoReportEntity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
    public class RapportoCollaudoReportEngine : ReportEngineBase
    {
        protected RapportoCollaudoReportEngine(string itemName) : base(itemName) { }
        protected RapportoCollaudoReportEntity Entity => this.mEntity as RapportoCollaudoReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            return Entity;
        }
    }
}
