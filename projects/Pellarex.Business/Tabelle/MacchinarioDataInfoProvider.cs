/*
 * Loads one machine from PRDMacchinari by @CodMacchina, with its times, daily theoretical hours
 * and default cost accounts. The @CostiOrari parameter changes how the two cost columns are
 * computed.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class MacchinarioDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Macchinario);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append("SELECT PM.CodMacchina, PM.Descrizione, PM.CodCentro, PM.TempoAtt, PM.TempoLav, ");
            // When @CostiOrari is non-zero, the stored cost is multiplied by the time and divided
            // by 3600; otherwise it is returned as stored. For example, CostoAtt 40 with TempoAtt
            // 5400 gives 40 * 5400 / 3600 = 60. CostoLav follows the same rule with TempoLav.
            sbQuery.Append("CostoAtt = CASE WHEN @CostiOrari <> 0 THEN PM.CostoAtt * PM.TempoAtt / 3600 ELSE PM.CostoAtt END, ");
            sbQuery.Append("CostoLav = CASE WHEN @CostiOrari <> 0 THEN PM.CostoLav * PM.TempoLav / 3600 ELSE PM.CostoLav END, ");
            sbQuery.Append("PM.OreTeoricheLavGG, PM.CodContoANAComDefault, PM.CodContoANACdcDefault, PM.CodContoANAComDefaultRicavo, PM.CodContoANACdcDefaultRicavo ");
            sbQuery.Append("FROM PRDMacchinari PM ");
            sbQuery.Append("WHERE PM.CodMacchina = @CodMacchina");

            return dataDB.ExecuteRead<Macchinario>(sbQuery.ToString(), parameters);
        }
    }
}
