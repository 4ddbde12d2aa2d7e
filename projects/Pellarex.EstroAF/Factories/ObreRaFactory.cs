/*
 * Reads entity data infos by wrapping each request in a UICommand and running it through the
 * invoker given at construction, then casting the result. Each override picks the command key by
 * result shape (single or array) and parameter kind, with "_Entity" added for GenericParamEntity,
 * and sends the name and parameters as Params.
 */
using System;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.Factories
{
    /// <summary>
    /// Factory delle EntityDataInfo lato client: ogni lettura è inviata come comando UI al ricevente
    /// (la finestra), che la esegue sul server e restituisce il risultato.
    /// </summary>
    public class ObreRaFactory : EDIAbstractFactoryBase
    {
        private readonly UICommandInvoker mCommandInvoker;

        /// <summary>
        /// The invoker is stored without a null check, so a null one fails only when a read is
        /// made.
        /// </summary>
        public ObreRaFactory(UICommandInvoker invoker)
        {
            mCommandInvoker = invoker;
        }

        protected override EntityDataInfoBase GetEntityDataInfo(string EDIName, DataParameters parameters)
        {
            // The cast throws InvalidCastException when the invoker returns another type; a null
            // result comes back as null.
            return (EntityDataInfoBase)mCommandInvoker.Execute(new UICommand() { Key = "GetEntityDataInfo", Params = new object[] { EDIName, parameters } });
        }

        protected override EntityDataInfoBase GetEntityDataInfo(string EDIName, GenericParamEntity ediParam)
        {
            return (EntityDataInfoBase)mCommandInvoker.Execute(new UICommand() { Key = "GetEntityDataInfo_Entity", Params = new object[] { EDIName, ediParam } });
        }

        protected override EntityDataInfoBase[] GetEntityDataInfoArray(string EDIName, DataParameters parameters)
        {
            return (EntityDataInfoBase[])mCommandInvoker.Execute(new UICommand() { Key = "GetEntityDataInfoArray", Params = new object[] { EDIName, parameters } });
        }

        protected override EntityDataInfoBase[] GetEntityDataInfoArray(string EDIName, GenericParamEntity ediParam)
        {
            return (EntityDataInfoBase[])mCommandInvoker.Execute(new UICommand() { Key = "GetEntityDataInfoArray_Entity", Params = new object[] { EDIName, ediParam } });
        }
    }
}
