/*
 * Exposes the dealer functionality settings returned by ConfigEngine as entity objects, one
 * DealerFunctionalityEDI per configured functionality, in the order ConfigEngine lists them. No
 * database query is involved.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Core;

namespace Pellarex.Common
{
    public class DealerFunctionalityDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(DealerFunctionalityEDI);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            List<DealerFunctionality> functionalities = ConfigEngine.GetDealerFunctionalities();
            List<DealerFunctionalityEDI> result = new List<DealerFunctionalityEDI>();

            foreach (DealerFunctionality df in functionalities)
            {
                // Name and Enabled are copied unchanged, and every item is marked IsValid = true.
                result.Add(new DealerFunctionalityEDI
                {
                    FunctionalityName = df.FunctionalityName,
                    Enabled = df.Enabled,
                    IsValid = true
                });
            }

            return result.ToArray();
        }
    }
}
