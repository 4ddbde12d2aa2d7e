/*
 * Builds the structure report for plain distinte base. Unlike the kit and bundle variants, it
 * leaves the cost and service flags as the base read set them.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Collections.Generic;


namespace Pellarex.DistintaBase
{
    public class DistintaBaseStrutturaReportEngine : DistintaBaseStrutturaReportEngineBase
    {
        protected DistintaBaseStrutturaReportEngine(string itemName) : base(itemName)
        {

        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.TipoDistinta = TipoDistintaBase.DistintaBase;
            return Entity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Adding @TipoDistinta before the base call limits the data locations to plain
            // distinte base.
            parameters.Add(new DataParameter("@TipoDistinta", DataType.Int, (int)TipoDistintaBase.DistintaBase));

            return base.GetLocations(parameters);
        }
    }
}
