/*
 * Reads a CRM group's code and description from CRMGruppi and returns it as a GruppoCRM.
 * GetEDIType always yields GruppoCRM, and GetGenericParameterType returns null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class GruppoCRMDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(GruppoCRM);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT CodiceGruppo, DescrizioneGruppo ");
            sqlString.Append("FROM CRMGruppi ");
            // The placeholder is @Gruppo, not @CodiceGruppo, so Parameters must carry the value
            // under that name.
            sqlString.Append("WHERE CodiceGruppo = @Gruppo ");

            return DataDBFactory.DBCreate().ExecuteRead<GruppoCRM>(sqlString.ToString(), parameters);
        }
    }
}
