/*
 * Reads one region from STDRegioni, matched on @CodRegione from the provider's Parameters. The
 * CodRegione and Descrizione columns are mapped into a Regione.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Tabelle
{
    public class RegioniDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The name argument is ignored; every entity here is a Regione.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Regione);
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

            sbQuery.Append("SELECT CodRegione, Descrizione FROM STDRegioni WHERE CodRegione = @CodRegione");

            return dataDB.ExecuteRead<Regione>(sbQuery.ToString(), parameters);
        }
    }
}
