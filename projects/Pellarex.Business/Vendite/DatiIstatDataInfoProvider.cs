/*
 * Reads the ISTAT percentage for one year. Only the Anno and PercIstat columns are selected, and
 * the @Anno value comes from the provider's Parameters unchanged.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Vendite
{
    public class DatiIstatDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(DatiIstat);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The local named db holds the parameter set, not a database. The connection itself is
            // created inline where the query runs.
            DataParameters db = Parameters;

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append("SELECT Anno, PercIstat ");
            queryBuilder.Append("FROM CRMDatiIstat ");
            queryBuilder.Append("WHERE Anno = @Anno ");
            return DataDBFactory.DBCreate().ExecuteRead<DatiIstat>(queryBuilder.ToString(), db);
        }
    }
}
