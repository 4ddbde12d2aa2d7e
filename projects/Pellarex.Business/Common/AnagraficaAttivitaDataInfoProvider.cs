/*
 * Reads activity codes from COGParametriIvaAttivitaTeste and returns them as AnagraficaAttivita
 * objects. It can return either the single activity matching a code or every row. Both reads open
 * a new connection from DataDBFactory and pass the provider's inherited Parameters to the query.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Text;
using System.Collections.Generic;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per anagrafiche attività.
    /// </summary>
    public class AnagraficaAttivitaDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The name argument is ignored, so every name maps to AnagraficaAttivita.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaAttivita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            StringBuilder sqlToExecute = new StringBuilder();
            // Parameters must supply @codAttivita. Only CodAttivita is selected, so this query
            // fills no other property.
            sqlToExecute.Append("SELECT CodAttivita FROM COGParametriIvaAttivitaTeste WHERE CodAttivita = @codAttivita");

            // The result is cast back to AnagraficaAttivita so that it can be returned as the base
            // entity type.
            AnagraficaAttivita anagraficaAttivita = (AnagraficaAttivita)DataDBFactory.DBCreate().ExecuteRead<AnagraficaAttivita>(sqlToExecute.ToString(), Parameters);

            return anagraficaAttivita;
        }

        /// <summary>
        /// Lists every activity. There is no WHERE, so the values in Parameters do not filter the
        /// result.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            StringBuilder sqlToExecute = new StringBuilder();
            sqlToExecute.Append("SELECT CodAttivita FROM COGParametriIvaAttivitaTeste");

            EntityDataInfoBase[] arrayAnagraficaAttivita = ((List<AnagraficaAttivita>)DataDBFactory.DBCreate().ExecuteRead<List<AnagraficaAttivita>>(sqlToExecute.ToString(), Parameters)).ToArray(); ;

            return arrayAnagraficaAttivita;
        }
    }
}
