/*
 * Loads the link rows and phase rows of a bill of materials through DistintaBaseDataLayer and
 * returns them together in a LegamiDistintaBaseResult. Both queries receive the same Parameters,
 * and no typed parameter entity is used, so GetGenericParameterType returns null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.DistintaBase
{
    public class LegamiDistintaBaseResultDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(LegamiDistintaBaseResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters iParameters = Parameters;

            LegamiDistintaBaseResult iLegamiDistintaBaseResult = new LegamiDistintaBaseResult();

            DistintaBaseDataLayer iDistintaBaseDataLayer = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");

            iLegamiDistintaBaseResult.LegamiDistintaBase = iDistintaBaseDataLayer.GetLegamiDistintaBase(iParameters);
            iLegamiDistintaBaseResult.FasiDistintaBase = iDistintaBaseDataLayer.GetFasiDistintaBase(iParameters);

            return iLegamiDistintaBaseResult;
        }
    }
}
