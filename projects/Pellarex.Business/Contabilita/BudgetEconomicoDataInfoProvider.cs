/*
 * Loads a BudgetEconomico for one budget by selecting all columns of BDGBudgetEconomicoTeste for
 * the requested IdBudget, and returns the read result as the entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Contabilita
{
    public class BudgetEconomicoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// The EDI name is ignored, so every request gets BudgetEconomico.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(BudgetEconomico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            #region Query SQL
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append(@"SELECT *
                         FROM BDGBudgetEconomicoTeste 
                          WHERE IdBudget = @IdBudget ");
            #endregion

            // The provider's Parameters go straight to ExecuteRead, so they must supply the
            // @IdBudget value the query uses.
            return DataDBFactory.DBCreate().ExecuteRead<BudgetEconomico>(strSQL.ToString(), Parameters);
        }
    }
}
