/*
 * Loads accounting periods from CNSPeriodi. CreateEDI returns a single period, chosen by its code
 * or by a consolidation date depending on which parameter the caller supplies. CreateEDIArray
 * returns the full list, and each call opens its own database context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class PeriodiBilanciDataInfoProvider : EntityDataInfoProviderBase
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

            // Only the presence of CodPeriodo decides which query runs. When it is present,
            // @DataConsolidamento is ignored even if it is also supplied.
            var parameters = base.Parameters;
            var dataBase = EstroAF.DataDBFactory.DBCreate();

            // With CodPeriodo the period is read by its code. Otherwise the period containing
            // @DataConsolidamento is chosen, and among overlapping periods the one ending first
            // wins.
            var sqlQuery = parameters.Contains("CodPeriodo")
                ? @"SELECT * FROM CNSPeriodi WHERE CodPeriodo = @CodPeriodo"
                : @"SELECT TOP 1 * FROM CNSPeriodi WHERE DataFine >= @DataConsolidamento AND DataInizio <= @DataConsolidamento ORDER BY DataFine asc";

            return dataBase.ExecuteRead<PeriodiBilanci>(sqlQuery.ToString(), parameters);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            // The base call's return value is not used; the array returned comes from the read
            // below.
            base.CreateEDIArray(ediName);
            var dataBase = EstroAF.DataDBFactory.DBCreate();
            // Returns every period, unfiltered.
            var sqlQuery = @"SELECT * FROM CNSPeriodi";
            return dataBase.ExecuteRead<List<PeriodiBilanci>>(sqlQuery.ToString()).ToArray();
        }

        #endregion
    }
}
