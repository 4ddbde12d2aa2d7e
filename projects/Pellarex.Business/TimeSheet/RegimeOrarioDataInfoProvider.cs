/*
 * Reads a single RegimeOrario row by CodRegimeOrario, which is taken from the provider's
 * Parameters. The array variant adds nothing and defers to the base class.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.TimeSheet
{
    public class RegimeOrarioDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string entityName)
        {
            return typeof(RegimeOrario);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var query = "SELECT * FROM TSHRegimeOrario WHERE CodRegimeOrario = @CodRegimeOrario";

            // Parameters must carry CodRegimeOrario, and the result is whatever ExecuteRead
            // produces when no row matches.
            return DataDBFactory.DBCreate().ExecuteRead<RegimeOrario>(query, Parameters);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return base.CreateEDIArray(entityName);
        }
    }

}
