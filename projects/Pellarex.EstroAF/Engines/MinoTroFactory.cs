/*
 * Resolves entity data info requests by entity name: each request reads the EDI configuration,
 * lets an optional invoker adjust it through OnCustomizeGetEntityDataInfo, then builds the
 * configured provider and asks it for one EDI or an array. The four overrides differ only in
 * single versus array result and in taking DataParameters or a GenericParamEntity; the argument
 * not supplied reaches the options and the provider as null. Timing lines are written only after
 * SetLog has supplied a log helper.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.EstroAF.Engines
{
   public class MinoTroFactory : EDIAbstractFactoryBase
    {
        /// <summary>
        /// Null when built with the parameterless constructor, in which case requests skip the
        /// customization step.
        /// </summary>
        internal ICustomGetEntityDataInfo InvokerBusinessEngine;

        public MinoTroFactory(ICustomGetEntityDataInfo invokerBusinessEngine)
        {
            this.InvokerBusinessEngine = invokerBusinessEngine;
        }

        public MinoTroFactory()
        {
            this.InvokerBusinessEngine = null;
        }

        /// <summary>
        /// Stays null until SetLog is called; WriteLog then drops every message.
        /// </summary>
        ILogHelper mLog;
        internal void SetLog(ILogHelper log)
        {
            this.mLog = log;
        }
        void WriteLog(string msg, LogLevel logLevel = LogLevel.Detail, DateTime? start = null)
        {
            // With a start time the elapsed milliseconds are appended, e.g. a request started 120
            // ms earlier logs "EDI Orders - elapsed 120 ms".
            if (start != null)
                msg = String.Format("{0} - elapsed {1} ms", msg, DateTime.Now.Subtract(start.Value).TotalMilliseconds);

            // Warning and Error messages are written unchanged; every other level is prefixed with
            // the factory name and the managed thread id.
            switch (logLevel)
            {
                case LogLevel.Warning:
                case LogLevel.Error:
                    if (this.mLog != null) this.mLog.Write(msg, logLevel);
                    break;
                default:
                    if (this.mLog != null) this.mLog.Write(String.Format("(MinoTroFactory Tid:{0}) {1}", Thread.CurrentThread.ManagedThreadId, msg), logLevel);
                    break;
            }
        }

        protected override EntityDataInfoBase GetEntityDataInfo(string entityName, DataParameters parameters)
        {
            var start = DateTime.Now;
            var ormConfig = AppConfig.GetEDIConfig(entityName);
            // The invoker runs before the provider is created, so its customization happens ahead
            // of CreateEDI.
            if (InvokerBusinessEngine != null)
                InvokerBusinessEngine.OnCustomizeGetEntityDataInfo(entityName, new CustomGetEdiOptions(parameters, null));
            // The provider type comes from the configuration's qualified name, so each entity can
            // use a different provider.
            EntityDataInfoBase result = CreateProvider(ormConfig.ProviderQualifiedName).CreateEDI(ormConfig, parameters, null);
            WriteLog("EDI " + entityName, LogLevel.Detail, start);

            return result;
        }

        protected override EntityDataInfoBase[] GetEntityDataInfoArray(string entityName, DataParameters parameters)
        {
            var start = DateTime.Now;
            var ormConfig = AppConfig.GetEDIConfig(entityName);
            if (InvokerBusinessEngine != null)
                InvokerBusinessEngine.OnCustomizeGetEntityDataInfo(entityName, new CustomGetEdiOptions(parameters, null));
            EntityDataInfoBase[] result = CreateProvider(ormConfig.ProviderQualifiedName).CreateEDIArray(ormConfig, parameters, null);
            WriteLog("EDIArray " + entityName, LogLevel.Detail, start);

            return result;
        }

        protected override EntityDataInfoBase GetEntityDataInfo(string entityName, GenericParamEntity ediParam)
        {
            var start = DateTime.Now;
            var ormConfig = AppConfig.GetEDIConfig(entityName);
            if (InvokerBusinessEngine != null)
                InvokerBusinessEngine.OnCustomizeGetEntityDataInfo(entityName, new CustomGetEdiOptions(null, ediParam));
            EntityDataInfoBase result = CreateProvider(ormConfig.ProviderQualifiedName).CreateEDI(ormConfig, null, ediParam);
            WriteLog("EDI " + entityName, LogLevel.Detail, start);

            return result;
        }

        protected override EntityDataInfoBase[] GetEntityDataInfoArray(string entityName, GenericParamEntity ediParam)
        {
            var start = DateTime.Now;
            var ormConfig = AppConfig.GetEDIConfig(entityName);
            if (InvokerBusinessEngine != null)
                InvokerBusinessEngine.OnCustomizeGetEntityDataInfo(entityName, new CustomGetEdiOptions(null, ediParam));
            EntityDataInfoBase[] result = CreateProvider(ormConfig.ProviderQualifiedName).CreateEDIArray(ormConfig, null, ediParam);
            WriteLog("EDIArray " + entityName, LogLevel.Detail, start);

            return result;
        }

        /// <summary>
        /// Any created object that is not an EntityDataInfoProviderBase makes the as-cast yield
        /// null and raises the exception.
        /// </summary>
        private EntityDataInfoProviderBase CreateProvider(string providerQAN)
        {
            EntityDataInfoProviderBase result;

            result = TypeHelper.Create(providerQAN) as EntityDataInfoProviderBase;
            if (result == null)
                throw new Exception("EntityDataInfo Provider non valido.");

            return result;
        }

        /// <summary>
        /// Empties the whole shared EDIProviderCacheStorage at once, for every entity, and returns
        /// a fresh ResultEntity.
        /// </summary>
        public ResultEntity ClearEDICache()
        {
            EDIProviderCacheStorage.Instance.Clear();

            return new ResultEntity();
        }


    }
}
