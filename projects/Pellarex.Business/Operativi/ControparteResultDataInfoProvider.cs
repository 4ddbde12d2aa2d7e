/*
 * Returns a new ControparteResult for each request. CreateEDI makes the instance through a virtual
 * factory and stores it in mEntityInstance, then passes the request parameters to
 * FillDefaultAnagrafica, which does nothing here.
 */
using System;

using Pellarex.Enum;
using Pellarex.EstroAF;

using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class ControparteResultDataInfoProvider : EntityDataInfoProviderBase
    {
        protected ControparteResult mEntityInstance;
        
        protected override Type GetEDIType(string EDIName) => typeof(ControparteResult);

        protected override Type GetGenericParameterType(string ediName) => null;

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            this.mEntityInstance = CreateEntityInstance();

            this.FillDefaultAnagrafica(this.EDIParam);
            return this.mEntityInstance;
        }
        protected virtual ControparteResult CreateEntityInstance() => new ControparteResult();

        /// <summary>
        /// Hook for derived providers to fill mEntityInstance, which is already set when this runs.
        /// </summary>
        protected virtual void FillDefaultAnagrafica(GenericParamEntity entityEDI)
        {
        }
    }
}
