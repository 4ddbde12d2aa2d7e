/*
 * Builds a ConsuntivoBudgetEconomico whose RigheConsuntivo come from
 * BudgetEconomicoDataLayer.GetConsuntivoBudgetEconomico, and sets no other property.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Contabilita
{
    public class ConsuntivoBudgetEconomicoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ConsuntivoBudgetEconomico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var entityInstance = new ConsuntivoBudgetEconomico();
            var dalBiomediche= CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
            // Parameters is passed through whole, so the data layer decides which values it reads
            // and filters on.
            entityInstance.RigheConsuntivo = dalBiomediche.GetConsuntivoBudgetEconomico(Parameters);
            return entityInstance;
        }
    }
}
