/*
 * Switches one budget's TipoBudget through an UPDATE on BDGBudgetEconomicoTeste, then returns a
 * ConvertiBudgetEconomico marked valid as the result of the operation.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Contabilita
{
    public class ConvertiBudgetEconomicoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ConvertiBudgetEconomico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var entityInstance = new ConvertiBudgetEconomico();
            #region Query SQL
            StringBuilder strSQL = new StringBuilder();
            // If @Definitivo = 1, TipoBudget becomes 2; any other value, NULL included, gives 1.
            // Only rows with the given IdBudget change.
            strSQL.Append(@"UPDATE BDGBudgetEconomicoTeste SET TipoBudget = case when @Definitivo = 1 then 2 else 1 end where IdBudget = @IdBudget");
            #endregion

            DataDBFactory.DBCreate().ExecuteCommand(strSQL.ToString(), Parameters);
            // IsValid is set only after ExecuteCommand returns, so a failing command propagates
            // its exception and returns no entity.
            entityInstance.IsValid = true;

            return entityInstance;
        }
    }
}
