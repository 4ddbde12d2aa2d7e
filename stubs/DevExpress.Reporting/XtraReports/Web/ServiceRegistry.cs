// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the services registered for the web document viewer, report designer and query builder:
// the implementation type by service type.
using System;
using System.Collections.Concurrent;

namespace DevExpress.XtraReports.Web
{
    internal static class ServiceRegistry
    {
        static readonly ConcurrentDictionary<Type, Type> mServices = new ConcurrentDictionary<Type, Type>();

        public static void Register(Type serviceType, Type implementationType)
        {
            mServices[serviceType] = implementationType;
        }

        public static TService Resolve<TService>() where TService : class
        {
            return mServices.TryGetValue(typeof(TService), out var implementation) ? (TService)Activator.CreateInstance(implementation) : null;
        }
    }
}
