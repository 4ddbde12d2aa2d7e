// Stand-in for ICSharpCode.WpfDesign.ServiceContainer (ICSharpCode WpfDesigner, not served by any
// package registry): the services of one design context, looked up by their type.
using System;
using System.Collections.Generic;

namespace ICSharpCode.WpfDesign
{
    public class ServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> mServices = new Dictionary<Type, object>();

        /// <summary>
        /// Adds a service; a second service of the same type is refused.
        /// </summary>
        public void AddService(Type serviceInterface, object serviceInstance)
        {
            if (serviceInterface == null)
                throw new ArgumentNullException(nameof(serviceInterface));
            if (serviceInstance == null)
                throw new ArgumentNullException(nameof(serviceInstance));
            mServices.Add(serviceInterface, serviceInstance);
        }

        public void AddOrReplaceService(Type serviceInterface, object serviceInstance)
        {
            if (serviceInterface == null)
                throw new ArgumentNullException(nameof(serviceInterface));
            if (serviceInstance == null)
                throw new ArgumentNullException(nameof(serviceInstance));
            mServices[serviceInterface] = serviceInstance;
        }

        /// <summary>
        /// Null when no service of that type was added.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object instance;
            mServices.TryGetValue(serviceType, out instance);
            return instance;
        }

        public T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }

        /// <summary>
        /// The component service of the context, null when none was added.
        /// </summary>
        public IComponentService Component
        {
            get { return GetService<IComponentService>(); }
        }

        /// <summary>
        /// The tool service of the context, null when none was added.
        /// </summary>
        public IToolService Tool
        {
            get { return GetService<IToolService>(); }
        }

        /// <summary>
        /// The selection of the context, null when none was added.
        /// </summary>
        public Designer.Services.SelectionService Selection
        {
            get { return GetService<Designer.Services.SelectionService>(); }
        }
    }
}
