/*
 * Reads a single INPS bracket from PRCScaglioniInps by its bracket code and maps it to
 * ScaglioniInps. The provider's Parameters are passed straight to the query, so they must contain
 * @codScaglione.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class ScaglioniInpsDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(ScaglioniInps);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // istanzio il dataDB
            DataDB db = DataDBFactory.DBCreate();

            // preparo il comando di select
            StringBuilder str = new StringBuilder();
            str.Clear();
            str.Append("SELECT * ");
            str.Append("FROM PRCScaglioniInps ");
            // This is the last clause, so the missing trailing space is harmless; any clause
            // appended after it would need a leading space.
            str.Append("WHERE CodScaglione = @codScaglione");

            // restituisco il risultato
            return db.ExecuteRead<ScaglioniInps>(str.ToString(), Parameters);
        }
    }
}
