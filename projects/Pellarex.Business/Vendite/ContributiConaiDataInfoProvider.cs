/*
 * Reads the CONAI contribution record for a material code. The provider's own Parameters are
 * passed straight to the query.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Vendite
{
    public class ContributiConaiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ContributoConai);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder queryBuilder = new StringBuilder();
            // No parameter is built here, so Parameters must already hold the value for
            // @CodMateriale when CreateEDI runs.
            queryBuilder.Append("SELECT * FROM MAGContributiCONAI WHERE CodMateriale = @CodMateriale ");
            return DataDBFactory.DBCreate().ExecuteRead<ContributoConai>(queryBuilder.ToString(), Parameters);
        }
    }
}
