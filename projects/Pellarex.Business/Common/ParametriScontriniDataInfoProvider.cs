/*
 * Builds the receipt settings from the IdParametri = 1 row of MAGScontriniParametri. It then
 * attaches, as RigheCassa, the MAGScontriniParametriCasse rows with the same id. Both reads go
 * through one DataDB, and the header is read first because the cash-register list is stored on it.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.Common
{
	public class ParametriScontriniDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriScontrini);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
            DataParameters dataParameters = this.Parameters;
            StringBuilder query = new StringBuilder();
            query.Append("SELECT * ");
            query.Append("FROM MAGScontriniParametri ");
            query.Append("WHERE IdParametri = 1 ");

			// One DataDB instance serves both queries.
			DataDB db = DataDBFactory.DBCreate();

            ParametriScontrini parametriScontrinoCassa = db.ExecuteRead<ParametriScontrini>(query.ToString(), dataParameters);

            // A new builder replaces the first query's text. Appending to the old one would send
            // both SELECTs as a single statement.
            query = new StringBuilder();
            query.Append("SELECT * ");
            query.Append("FROM MAGScontriniParametriCasse ");
            query.Append("WHERE IdParametri = 1 ");
            // Every cash-register row with IdParametri = 1 becomes an entry of the list, so an
            // empty table gives whatever empty result ExecuteRead produces.
            parametriScontrinoCassa.RigheCassa = db.ExecuteRead<System.Collections.Generic.List<Cassa>>(query.ToString(), dataParameters);
            return parametriScontrinoCassa;
		}
        #endregion
    }
}
