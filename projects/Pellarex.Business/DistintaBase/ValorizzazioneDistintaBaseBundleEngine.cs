/*
 * Builds the valuation report for bundle-type distinte on top of the shared valuation engine. Both
 * the report entity and the data query are fixed to DistintaBaseBundle.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using System.Collections.Generic;


namespace Pellarex.DistintaBase
{
    public class ValorizzazioneDistintaBaseBundleEngine : ValorizzazioneDistintaBaseEngineBase
    {
        protected ValorizzazioneDistintaBaseBundleEngine(string itemName) : base(itemName)
        {

        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.TipoDistinta = TipoDistintaBase.DistintaBaseBundle;
            return Entity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Adding @TipoDistinta before the base call limits the data locations to bundle rows.
            parameters.Add(new DataParameter("@TipoDistinta", DataType.Int, (int)TipoDistintaBase.DistintaBaseBundle));

            return base.GetLocations(parameters);
        }
    }
}
