/*
 * Reads one activity row from CRMAttivita by IdAttivita and returns it as an Attivita. GetEDIType
 * always answers Attivita whatever name it receives, GetGenericParameterType always returns null,
 * and CreateEDI builds and runs the keyed query.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class AttivitaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Attivita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT IdAttivita, IdOpportunita, Description, Location, IdAnagrafica, TipoAnagrafica, IdStatoAttivita, StartDate, EndDate, Subject ");
            sqlString.Append("FROM CRMAttivita ");
            // The @IdAttivita value comes from the inherited Parameters, so it must be set there
            // before CreateEDI runs or the placeholder has nothing to bind.
            sqlString.Append("WHERE IdAttivita = @IdAttivita ");

            return DataDBFactory.DBCreate().ExecuteRead<Attivita>(sqlString.ToString(), parameters);
        }
    }
}
