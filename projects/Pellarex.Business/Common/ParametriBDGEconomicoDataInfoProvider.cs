/*
 * Reads the economic-budget parameters from BDGParametriBudgetEconomico and maps them onto
 * ParametriBDGEconomico. It always reads the row with IdParametri = 1.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{ 
    public class ParametriBDGEconomicoDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ParametriBDGEconomico);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sb.Append("Select * from BDGParametriBudgetEconomico Where IdParametri = 1");

            // The key is fixed in the SQL, so ExecuteRead is called without the provider's
            // parameter collection. The result depends only on that single row.
            return dataDB.ExecuteRead<ParametriBDGEconomico>(sb.ToString());
        }
    }
}
