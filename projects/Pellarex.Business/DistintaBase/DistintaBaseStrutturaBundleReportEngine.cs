/*
 * Builds the structure report for bundle-type distinte on top of the shared structure report
 * engine. Both the report entity and the data query are fixed to DistintaBaseBundle.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using Pellarex.Enum;


namespace Pellarex.DistintaBase
{
    public class DistintaBaseStrutturaBundleReportEngine : DistintaBaseStrutturaReportEngineBase
    {
        protected DistintaBaseStrutturaBundleReportEngine(string itemName) : base(itemName)
        {

        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.TipoDistinta = TipoDistintaBase.DistintaBaseBundle;

            // Bundle structures always print services and never costs, whatever values the base
            // read set.
            Entity.Costi = false;
            Entity.Servizi = true;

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
