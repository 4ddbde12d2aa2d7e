/*
 * Reads one staff role from ANARuoliAttivita, with its hourly cost and default revenue and cost
 * accounts. The row is returned as a RuoloPersonaleResult rather than as a dedicated role entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class RuoloPersonaleDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            // Declares RuoloPersonaleResult, the same type CreateEDI reads, so the declared type
            // and the built object agree.
            return typeof(RuoloPersonaleResult);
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

            sbQuery.Append("SELECT CodRuolo, ANARuoliAttivita.Descrizione, CostoOrario, CodContoANAManodoperaDefault, CodContoANAManodoperaDefaultCdc, ");
            sbQuery.Append("CodContoANAManodoperaDefaultRicavo, CodContoANAManodoperaDefaultCdcRicavo ");
            sbQuery.Append("FROM ANARuoliAttivita ");
            // The parameter is named @CodRuoloPersonale while the column is CodRuolo, so
            // Parameters must carry the value under the parameter's name.
            sbQuery.Append("WHERE CodRuolo = @CodRuoloPersonale");

            return (EntityDataInfoBase)dataDB.ExecuteRead<RuoloPersonaleResult>(sbQuery.ToString(), parameters);
        }
    }
}
