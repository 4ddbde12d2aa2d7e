/*
 * Lists the operators for the CRM calendar, optionally limited to one CRM group, and wraps them in
 * a new GruppoOperatoriCalendario through ListaOperatori. Only PRDOperai rows with
 * OperatoreCalendario = 1 are read, ordered by ScheduleId.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.CRM
{
    public class GruppoOperatoriCalendarioDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(GruppoOperatoriCalendario);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            DataParameters parameters = Parameters;
            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT CodOperaio, Descrizione, ScheduleID ");
            sqlString.Append("FROM PRDOperai ");
            // A null or empty @GruppoCRM switches the group filter off and returns every calendar
            // operator. Operators whose GruppoCRM is null compare as an empty string.
            sqlString.Append("WHERE (ISNULL(GruppoCRM,'') = @GruppoCRM OR ISNULL(@GruppoCRM,'') = '') ");
            sqlString.Append("AND OperatoreCalendario = 1 ");
            sqlString.Append("ORDER BY PRDOperai.ScheduleId ");

            DataDB dataDB = DataDBFactory.DBCreate();

            return new GruppoOperatoriCalendario() { ListaOperatori = dataDB.ExecuteRead<List<OperatoriCalendarioCRM>>(sqlString.ToString(), parameters) };
        }
    }
}
