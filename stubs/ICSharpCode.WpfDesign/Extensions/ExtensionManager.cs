// Stand-in for ICSharpCode.WpfDesign.Extensions.ExtensionManager (ICSharpCode WpfDesigner, not
// served by any package registry): knows the extensions of the registered assemblies and runs the
// initializers of a newly placed item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ICSharpCode.WpfDesign.Extensions
{
    public class ExtensionManager
    {
        private readonly List<KeyValuePair<Type, Type>> mExtensions = new List<KeyValuePair<Type, Type>>();
        private readonly HashSet<Assembly> mAssemblies = new HashSet<Assembly>();
        private readonly Dictionary<Type, ExtensionServer> mServers = new Dictionary<Type, ExtensionServer>();

        /// <summary>
        /// Records every extension of the assembly with the types named by its ExtensionFor
        /// attributes; an assembly registered twice is read once.
        /// </summary>
        public void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));
            if (!mAssemblies.Add(assembly))
                return;
            foreach (var type in assembly.GetTypes().Where(t => typeof(Extension).IsAssignableFrom(t) && !t.IsAbstract))
            {
                foreach (ExtensionForAttribute attribute in type.GetCustomAttributes(typeof(ExtensionForAttribute), false))
                {
                    mExtensions.Add(new KeyValuePair<Type, Type>(attribute.DesignedItemType, type));
                }
            }
        }

        /// <summary>
        /// Runs, in their Order, the initializers registered for the item's type or a base type
        /// whose extension server accepts the item.
        /// </summary>
        public void ApplyInitializers(DesignItem item)
        {
            var extensionTypes = mExtensions
                .Where(a => a.Key.IsAssignableFrom(item.ComponentType) && typeof(DesignItemInitializer).IsAssignableFrom(a.Value))
                .Select(a => a.Value)
                .Distinct()
                .OrderBy(t => (t.GetCustomAttributes(typeof(ExtensionAttribute), false).FirstOrDefault() as ExtensionAttribute)?.Order ?? 0)
                .ToList();
            foreach (var extensionType in extensionTypes)
            {
                var server = GetServer(extensionType);
                if (server.ShouldApplyExtensions(item))
                {
                    (server.CreateExtension(extensionType, item) as DesignItemInitializer)?.InitializeDesignItem(item);
                }
            }
        }

        private ExtensionServer GetServer(Type extensionType)
        {
            var attribute = extensionType.GetCustomAttributes(typeof(ExtensionServerAttribute), true).FirstOrDefault() as ExtensionServerAttribute;
            var serverType = attribute != null ? attribute.ExtensionServerType : typeof(DefaultExtensionServer);
            ExtensionServer server;
            if (!mServers.TryGetValue(serverType, out server))
            {
                server = (ExtensionServer)Activator.CreateInstance(serverType);
                mServers.Add(serverType, server);
            }
            return server;
        }
    }
}
