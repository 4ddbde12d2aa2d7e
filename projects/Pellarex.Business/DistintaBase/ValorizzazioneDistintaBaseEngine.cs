/*
 * Builds the valuation report for plain distinte base. Both Read and ReadFromTemplate resolve the
 * Esercizio matching the entity's DataCalcolo, so an entity loaded from a saved template gets it
 * too. The data query is fixed to DistintaBase. For the detailed print type, a phases subreport is
 * added to those from the base engine.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;


namespace Pellarex.DistintaBase
{
    public class ValorizzazioneDistintaBaseEngine : ValorizzazioneDistintaBaseEngineBase
    {
        protected ValorizzazioneDistintaBaseEngine(string itemName) : base(itemName)
        {

        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.TipoDistinta = TipoDistintaBase.DistintaBase;
            // The Esercizio is looked up from DataCalcolo after the base read, so it follows the
            // date the read produced.
            Esercizio info = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(info);
            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // The template can change DataCalcolo, so the Esercizio is resolved again afterwards.
            base.ReadFromTemplate(templateName);
            Esercizio info = AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(info);

            return this.mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Adding @TipoDistinta before the base call limits the data locations to plain
            // distinte base.
            parameters.Add(new DataParameter("@TipoDistinta", DataType.Int, (int)TipoDistintaBase.DistintaBase));

            return base.GetLocations(parameters);
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            DataParameters formulas = new DataParameters();
            var subreportInfos = base.GetSubReportInfos();
            
            // Only the Dettagliata print type gets the FasiLavorazione subreport. The synthetic
            // print keeps just the base subreports.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
            {
                List<Location> locations = new List<Location>();
                // The subreport reads _RPTTMPDistintaBaseFasi, and its ConsideraDate formula
                // carries the entity's ConsideraDateValidita flag.
                formulas.Add(new DataParameter("ConsideraDate", DataType.Boolean, Entity.ConsideraDateValidita));
                locations.Add(new Location()
                {
                    ReportTable = "_RPTTMPDistintaBaseFasi",
                });
                subreportInfos.Add(new SubReportInfo
                {
                    Name = "FasiLavorazione",
                    Locations = locations,
                    Formulas = formulas
                });
            }
                return subreportInfos;
        }
    }
}
