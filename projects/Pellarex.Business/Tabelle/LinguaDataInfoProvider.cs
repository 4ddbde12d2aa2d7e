/*
 * Reads one language from STDLingue, matched on @CodLingua from the provider's Parameters. The
 * CodLingua and Descrizione columns are mapped into a Lingua.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Tabelle
{
    public class LinguaDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The name argument is not used; this provider only produces Lingua entities.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Lingua);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = this.Parameters;
            DataDB dataDB = DataDBFactory.DBCreate();
            System.Text.StringBuilder sbQuery = new System.Text.StringBuilder();

            sbQuery.Append("SELECT CodLingua, Descrizione FROM STDLingue WHERE CodLingua = @CodLingua");

            return dataDB.ExecuteRead<Lingua>(sbQuery.ToString(), parameters);
        }
    }
}
