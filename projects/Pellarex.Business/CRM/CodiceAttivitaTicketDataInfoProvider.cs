/*
 * Reads one activity-ticket code from CRMCodiciAttivitaTicket by CodAttivitaTicket and returns it
 * as a CodiceAttivitaTicket. The row includes its category, article, invoice description, the
 * InviaMail flag, the template id and the GeneraAttivitaCalendario flag. The base class drives the
 * calls, and the type and generic-parameter overrides return fixed answers.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class CodiceAttivitaTicketDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CodiceAttivitaTicket);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT CodAttivitaTicket, Descrizione, CodCategoriaAttivitaTicket, CodArt, DescrizioneInFattura, InviaMail, ");
            sqlString.Append("IdTemplate, GeneraAttivitaCalendario ");
            sqlString.Append("FROM CRMCodiciAttivitaTicket ");
            sqlString.Append("WHERE CodAttivitaTicket = @CodAttivitaTicket ");

            return DataDBFactory.DBCreate().ExecuteRead<CodiceAttivitaTicket>(sqlString.ToString(), parameters);
        }
    }
}
