/*
 * Reads one calendar definition from CRMCalendari by IdCalendario and returns it as a Calendario.
 * The row holds a working-day flag for each weekday, the first day of the week, start, end and
 * break hours, and a time scale. GetEDIType ignores its argument, and GetGenericParameterType
 * always returns null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class CalendarioDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Calendario);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            // Each fragment ends with a space so the appended pieces join into valid SQL.
            sqlString.Append("SELECT IdCalendario, Descrizione, GiornoLavLunedi, GiornoLavMartedi, GiornoLavMercoledi, GiornoLavGiovedi, GiornoLavVenerdi, GiornoLavSabato, GiornoLavDomenica, ");
            sqlString.Append("PrimoGiornoSettimana, OraInizio, OraFine, ScaladeiTempi, OraInizioPausa, OraFinePausa ");
            sqlString.Append("FROM CRMCalendari ");
            sqlString.Append("WHERE IdCalendario = @IdCalendario ");

            return DataDBFactory.DBCreate().ExecuteRead<Calendario>(sqlString.ToString(), parameters);
        }
    }
}
