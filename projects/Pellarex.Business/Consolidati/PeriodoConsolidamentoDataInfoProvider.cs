/*
 * Finds the accounting period that contains a given consolidation date, reading CNSPeriodi.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
   public class PeriodoConsolidamentoDataInfoProvider : EntityDataInfoProviderBase
    {
       #region Overrides

       protected override Type GetEDIType(string EDIName)
        {
            return typeof(PeriodiBilanci);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();

            // BETWEEN includes both ends, so a date equal to DataInizio or DataFine matches that
            // period. The caller must supply @DataConsolidamento.
            var sqlQuery = @"SELECT * FROM CNSPeriodi WHERE  @DataConsolidamento Between DataInizio and DataFine";
            return dataBase.ExecuteRead<PeriodiBilanci>(sqlQuery.ToString(), parameters);
        }

       #endregion
    }
}
