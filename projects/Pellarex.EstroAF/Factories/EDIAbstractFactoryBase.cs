/*
 * Base for factories that build EntityDataInfoBase objects by name, from either a DataParameters
 * collection or a GenericParamEntity. Derived classes implement the four protected lookups. The
 * public generic methods only call those lookups and cast the result to the caller's type. One
 * overload first wraps a single DataParameter into a new collection.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Factories
{
    public abstract class EDIAbstractFactoryBase
    {
        /// <summary>
        /// Ottiene un'EntityDataInfo dando i parametri sotto forma di DataParameters
        /// </summary>
        protected abstract EntityDataInfoBase GetEntityDataInfo(string EDIName, DataParameters parameters);

        /// <summary>
        /// Ottiene un'EntityDatainfo dando i parametri sotto forma del DataParams di GenericParamEntity (estensione di AbstractEntity)
        /// </summary>
        protected abstract EntityDataInfoBase GetEntityDataInfo(string EDIName, GenericParamEntity ediParam);

        protected abstract EntityDataInfoBase[] GetEntityDataInfoArray(string EDIName, DataParameters parameters);
        protected abstract EntityDataInfoBase[] GetEntityDataInfoArray(string EDIName, GenericParamEntity ediParam);

        public T GetEntityDataInfo<T>(string EDIName, DataParameters parameters)
        {
            // Casting through object throws InvalidCastException when the result is not a T; a
            // null result comes back as null for a reference T.
            return (T)(Object)GetEntityDataInfo(EDIName, parameters);
        }

        public T GetEntityDataInfo<T>(string EDIName, GenericParamEntity ediParam)
        {
            return (T)(Object)GetEntityDataInfo(EDIName, ediParam);
        }

        public T GetEntityDataInfo<T>(string EDIName, DataParameter parameter)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);
            return this.GetEntityDataInfo<T>(EDIName, parameters);
        }

        public T[] GetEntityDataInfoArray<T>(string EDIName, DataParameters parameters)
        {
            // The as cast checks the runtime array type, so an EntityDataInfoBase[] holding
            // derived items gives null for a derived T rather than throwing.
            return GetEntityDataInfoArray(EDIName, parameters) as T[];
        }

        public T[] GetEntityDataInfoArray<T>(string EDIName, GenericParamEntity ediParam)
        {
            return GetEntityDataInfoArray(EDIName, ediParam) as T[];
        }
    }
}
