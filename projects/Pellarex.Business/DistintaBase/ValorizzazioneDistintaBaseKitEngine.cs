/*
 * Builds the valuation report for kit-type distinte on top of the shared valuation engine. Both
 * the report entity and the data query are fixed to DistintaBaseKit.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using System.Collections.Generic;


namespace Pellarex.DistintaBase
{
    public class ValorizzazioneDistintaBaseKitEngine : ValorizzazioneDistintaBaseEngineBase
    {
        protected ValorizzazioneDistintaBaseKitEngine(string itemName) : base(itemName)
        {

        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.TipoDistinta = TipoDistintaBase.DistintaBaseKit;
            return Entity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Adding @TipoDistinta before the base call limits the data locations to kit rows.
            parameters.Add(new DataParameter("@TipoDistinta", DataType.Int, (int)TipoDistintaBase.DistintaBaseKit));

            return base.GetLocations(parameters);
        }
    }
}
