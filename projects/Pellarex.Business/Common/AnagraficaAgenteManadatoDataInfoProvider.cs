/*
 * Reads the agent mandate of one registry entry that is in force on a given date, as an
 * AnagraficaAgenteMandato.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per anagrafiche agenti generiche.
    /// </summary>
    public class AnagraficaAgenteManadatoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaAgenteMandato);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sqlToExecute = new StringBuilder();
            sqlToExecute.Append("SELECT * FROM STDAnagraficaAgentiMandati ");
            // Dal and Al bound the mandate inclusively, so a mandate ending on the validity date
            // still matches. The caller's Parameters must supply @IdAnagrafica and @DataValidita.
            sqlToExecute.Append("WHERE IdAnagrafica = @IdAnagrafica AND Dal <= @DataValidita AND Al >= @DataValidita ");

            AnagraficaAgenteMandato anagraficaAgenteMandato = (AnagraficaAgenteMandato)DataDBFactory.DBCreate().ExecuteRead<AnagraficaAgenteMandato>(sqlToExecute.ToString(), Parameters);
            return anagraficaAgenteMandato;
        }
    }
}
