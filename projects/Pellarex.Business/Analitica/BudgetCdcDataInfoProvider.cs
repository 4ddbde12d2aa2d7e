/*
 * Loads one budget header row from ANABudgetCdcTesta as a BudgetCdc, matched on the @CodBudget
 * value in the provider's Parameters. GetEDIType and GetGenericParameterType ignore their name
 * argument and return fixed answers, and CreateEDI ignores entityName.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Analitica
{
    public class BudgetCdcDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(BudgetCdc);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {


            StringBuilder strSql = new StringBuilder();

            strSql.Append(@"SELECT CodBudget, Descrizione, Periodicita, CodEsercizio
                         FROM ANABudgetCdcTesta 
                          WHERE CodBudget = @CodBudget ");

            // Parameters must hold a @CodBudget entry, the only placeholder in the query text.
            return DataDBFactory.DBCreate().ExecuteRead<BudgetCdc>(strSql.ToString(), this.Parameters);
        }
    }
}
