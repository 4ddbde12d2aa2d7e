/*
 * Runs BudgetEconomicoDataLayer.RicalcoloBudgetConsuntivo with the provider's Parameters and
 * returns a RicalcoloConsuntivoBudgetEconomico whose IsValid only signals that the call returned.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Contabilita
{
    public class RicalcoloConsuntivoBudgetEconomicoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RicalcoloConsuntivoBudgetEconomico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var entityInstance = new RicalcoloConsuntivoBudgetEconomico();
            var dalBiomediche= CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
            dalBiomediche.RicalcoloBudgetConsuntivo(Parameters);
            // This line is reached only if the recalculation did not throw, and nothing from the
            // data layer is copied into the entity.
            entityInstance.IsValid = true;
            return entityInstance;
        }
    }
}
