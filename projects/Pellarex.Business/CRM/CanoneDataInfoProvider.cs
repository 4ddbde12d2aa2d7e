/*
 * Reads one fee definition from CRMCanoni by CodCanone and returns it as a Canone, with its
 * article code, periodicity and fee type. GetEDIType always answers Canone, and
 * GetGenericParameterType returns null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class CanoneDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Canone);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT CodCanone, Descrizione, CodArt, Periodicita, TipoCanone ");
            sqlString.Append("FROM CRMCanoni ");
            // Keyed on CodCanone, whose value is supplied through the inherited Parameters.
            sqlString.Append("WHERE CodCanone = @CodCanone ");

            return DataDBFactory.DBCreate().ExecuteRead<Canone>(sqlString.ToString(), parameters);
        }
    }
}
