using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Creazione di istanze da nomi qualificati "Tipo, Assembly", invocazione di metodi per nome e
    /// lettura/scrittura di proprietà tramite PropertyDescriptor.
    /// The assembly named in a qualified name may be one of the original small assemblies
    /// (CoreServices, CoreEngines, AnagraficheEngine, ...). When it cannot be loaded, the type is
    /// looked up by its full name in the assemblies of the AppDomain and then in the assemblies of
    /// the application folder.
    /// </summary>
    public static class TypeHelper
    {
        private const BindingFlags PublicInstance = BindingFlags.Instance | BindingFlags.Public;

        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly ConcurrentDictionary<string, Type> mTypes = new ConcurrentDictionary<string, Type>();

        private static readonly object mSyncObject = new object();

        private static bool mBaseDirectoryLoaded;

        #region Create

        /// <summary>
        /// Crea un'istanza del tipo indicato dal nome qualificato, con il costruttore pubblico che
        /// accetta args.
        /// </summary>
        public static object Create(string qualifiedName, params object[] args)
        {
            return Create(GetType(qualifiedName), args);
        }

        /// <summary>
        /// With an existing assembly file, creates typeName (a full type name) from that file, as
        /// done for the custom DLLs in the extension Bin folder. Otherwise the first argument is a
        /// qualified name and the second the single argument of its constructor (XMLDALFactory
        /// passes the item name).
        /// </summary>
        public static object Create(string assemblyFile, string typeName)
        {
            if (!string.IsNullOrEmpty(assemblyFile) && File.Exists(assemblyFile))
            {
                Assembly assembly = Assembly.LoadFrom(assemblyFile);
                return Create(assembly.GetType(typeName, true));
            }

            return Create(GetType(assemblyFile), new object[] { typeName });
        }

        /// <summary>
        /// Crea un'istanza del tipo con il costruttore pubblico che accetta args.
        /// </summary>
        public static object Create(Type type, params object[] args)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return Unwrap(() => Activator.CreateInstance(type, PublicInstance, null, args ?? new object[0], null));
        }

        /// <summary>
        /// Come Create, ma anche con costruttori protetti, interni o privati (engine e data layer
        /// si costruiscono solo così). A null args means the parameterless constructor.
        /// </summary>
        public static object CreateNonPublic(string qualifiedName, params object[] args)
        {
            return CreateNonPublic(GetType(qualifiedName), args);
        }

        public static object CreateNonPublic(Type type, params object[] args)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return Unwrap(() => Activator.CreateInstance(type, AllInstance, null, args ?? new object[0], null));
        }

        /// <summary>
        /// Crea una lista generica, e.g. ObservableList&lt;rowType&gt; from typeof(ObservableList&lt;&gt;).
        /// </summary>
        public static object CreateGenericList(Type genericListType, Type rowType)
        {
            return Create(genericListType.MakeGenericType(rowType));
        }

        /// <summary>
        /// Read-only view over the list; the items are cast to T.
        /// </summary>
        public static IReadOnlyList<T> CreateReadOnlyCollection<T>(IList list)
        {
            if (list == null)
            {
                return null;
            }

            var typedList = list as IList<T>;
            if (typedList == null)
            {
                typedList = list.Cast<T>().ToList();
            }

            return new ReadOnlyCollection<T>(typedList);
        }

        /// <summary>
        /// Copia gli elementi della sorgente (e.g. a collection view, in its current order and
        /// filter) in una List&lt;rowType&gt;.
        /// </summary>
        public static IList CastList(IEnumerable source, Type rowType)
        {
            var result = (IList)Create(typeof(List<>).MakeGenericType(rowType ?? typeof(object)));
            if (source != null)
            {
                foreach (var item in source)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        #endregion

        #region Types

        /// <summary>
        /// Risolve un nome qualificato "Tipo, Assembly" (also generic ones). Throws
        /// TypeLoadException when the type is found nowhere.
        /// </summary>
        public static Type GetType(string qualifiedName)
        {
            if (string.IsNullOrWhiteSpace(qualifiedName))
            {
                throw new ArgumentNullException("qualifiedName");
            }

            Type type;
            if (mTypes.TryGetValue(qualifiedName, out type))
            {
                return type;
            }

            type = Type.GetType(qualifiedName, false);
            if (type == null)
            {
                type = Type.GetType(qualifiedName, ResolveAssembly, ResolveType, false);
            }

            if (type == null)
            {
                LoadBaseDirectoryAssemblies();
                type = Type.GetType(qualifiedName, ResolveAssembly, ResolveType, false);
            }

            if (type == null)
            {
                throw new TypeLoadException(string.Format("Tipo '{0}' non trovato.", qualifiedName));
            }

            mTypes[qualifiedName] = type;
            return type;
        }

        /// <summary>
        /// An assembly that cannot be loaded is replaced by this one, so that ResolveType is still
        /// called and searches every loaded assembly.
        /// </summary>
        private static Assembly ResolveAssembly(AssemblyName assemblyName)
        {
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
                return typeof(TypeHelper).Assembly;
            }
        }

        private static Type ResolveType(Assembly assembly, string typeName, bool ignoreCase)
        {
            Type type = null;
            if (assembly != null)
            {
                type = assembly.GetType(typeName, false, ignoreCase);
            }

            if (type == null)
            {
                type = Type.GetType(typeName, false, ignoreCase);
            }

            if (type == null)
            {
                foreach (var loaded in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (loaded.IsDynamic)
                    {
                        continue;
                    }

                    type = loaded.GetType(typeName, false, ignoreCase);
                    if (type != null)
                    {
                        break;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Carica (una sola volta) le dll e gli exe della cartella dell'applicazione non ancora
        /// caricati, so their types can be found by name. Files that are not .NET assemblies are
        /// skipped.
        /// </summary>
        private static void LoadBaseDirectoryAssemblies()
        {
            lock (mSyncObject)
            {
                if (mBaseDirectoryLoaded)
                {
                    return;
                }

                mBaseDirectoryLoaded = true;
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    return;
                }

                var loadedNames = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
                foreach (var file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")))
                {
                    try
                    {
                        var name = AssemblyName.GetAssemblyName(file);
                        if (loadedNames.Add(name.Name))
                        {
                            Assembly.Load(name);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Tipo delle righe di una lista: the T of IList&lt;T&gt;/IEnumerable&lt;T&gt;, the element type of
        /// an array, or the type of a typed indexer.
        /// </summary>
        public static Type GetRowType(this Type listType)
        {
            if (listType == null)
            {
                return null;
            }

            if (listType.IsArray)
            {
                return listType.GetElementType();
            }

            if (listType.IsGenericType && listType.GetGenericArguments().Length == 1 && typeof(IEnumerable).IsAssignableFrom(listType))
            {
                return listType.GetGenericArguments()[0];
            }

            var enumerable = listType.GetInterfaces()
                .FirstOrDefault(a => a.IsGenericType && a.GetGenericTypeDefinition() == typeof(IList<>))
                ?? listType.GetInterfaces().FirstOrDefault(a => a.IsGenericType && a.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerable != null)
            {
                return enumerable.GetGenericArguments()[0];
            }

            var indexer = listType.GetProperties(PublicInstance)
                .FirstOrDefault(a => a.Name == "Item" && a.GetIndexParameters().Length == 1 && a.GetIndexParameters()[0].ParameterType == typeof(int));
            if (indexer != null)
            {
                return indexer.PropertyType;
            }

            return null;
        }

        /// <summary>
        /// Tipo delle righe della lista; for a list typed only as object, the type of its first
        /// item.
        /// </summary>
        public static Type GetRowType(this IList list)
        {
            if (list == null)
            {
                return null;
            }

            var rowType = GetRowType(list.GetType());
            if ((rowType == null || rowType == typeof(object)) && list.Count > 0 && list[0] != null)
            {
                rowType = list[0].GetType();
            }

            return rowType;
        }

        #endregion

        #region Properties

        /// <summary>
        /// PropertyDescriptor of the property, also for a dotted path such as "Master.Code" (each
        /// step is read on the current value). Null when a step is missing or a value on the way is
        /// null.
        /// </summary>
        public static PropertyDescriptor GetPropertyDescriptor(object instance, string propertyName)
        {
            object owner;
            return GetPropertyDescriptor(instance, propertyName, out owner);
        }

        private static PropertyDescriptor GetPropertyDescriptor(object instance, string propertyName, out object owner)
        {
            owner = instance;
            if (instance == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            var parts = propertyName.Split('.');
            PropertyDescriptor descriptor = null;
            for (int i = 0; i < parts.Length; i++)
            {
                if (owner == null)
                {
                    return null;
                }

                descriptor = TypeDescriptor.GetProperties(owner)[parts[i]];
                if (descriptor == null)
                {
                    return null;
                }

                if (i < parts.Length - 1)
                {
                    owner = descriptor.GetValue(owner);
                }
            }

            return descriptor;
        }

        /// <summary>
        /// Tipo della proprietà, null se non esiste.
        /// </summary>
        public static Type GetPropertyType(object instance, string propertyName)
        {
            var descriptor = GetPropertyDescriptor(instance, propertyName);
            return descriptor == null ? null : descriptor.PropertyType;
        }

        /// <summary>
        /// Valore della proprietà convertito in T; default(T) for a missing property or a null
        /// value.
        /// </summary>
        public static T GetValue<T>(object instance, string propertyName)
        {
            object owner;
            var descriptor = GetPropertyDescriptor(instance, propertyName, out owner);
            if (descriptor == null)
            {
                return default(T);
            }

            var value = descriptor.GetValue(owner);
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }

            if (value is T)
            {
                return (T)value;
            }

            var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (targetType.IsEnum)
            {
                return (T)Enum.ToObject(targetType, value);
            }

            return (T)Convert.ChangeType(value, targetType);
        }

        /// <summary>
        /// Scrive il valore nella proprietà. Throws ArgumentException when the property does not
        /// exist.
        /// </summary>
        public static void SetValue(object instance, string propertyName, object value)
        {
            object owner;
            var descriptor = GetPropertyDescriptor(instance, propertyName, out owner);
            if (descriptor == null)
            {
                throw new ArgumentException(string.Format("Proprietà '{0}' non trovata.", propertyName), "propertyName");
            }

            descriptor.SetValue(owner, value);
        }

        /// <summary>
        /// Proprietà visibili (browsable) del componente.
        /// </summary>
        public static IEnumerable<PropertyDescriptor> GetAvailableProperties(object component)
        {
            if (component == null)
            {
                return Enumerable.Empty<PropertyDescriptor>();
            }

            return TypeDescriptor.GetProperties(component).Cast<PropertyDescriptor>().Where(a => a.IsBrowsable);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Invoca il metodo d'istanza (anche non pubblico) scelto per nome e argomenti. The
        /// exception thrown by the method reaches the caller as it is.
        /// </summary>
        public static object InvokeMethod(object target, string methodName, params object[] args)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            return Unwrap(() => target.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | AllInstance, null, target, args));
        }

        /// <summary>
        /// Invoca il metodo statico (anche non pubblico) scelto per nome e argomenti.
        /// </summary>
        public static object InvokeStaticMethod(Type type, string methodName, params object[] args)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return Unwrap(() => type.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, null, args));
        }

        /// <summary>
        /// Invoca Metodo&lt;genericType&gt;(args) sull'istanza.
        /// </summary>
        public static object InvokeGenericMethod(object target, string methodName, Type genericType, params object[] args)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var method = FindGenericMethod(target.GetType(), methodName, AllInstance, genericType, args);
            return Unwrap(() => method.Invoke(target, args));
        }

        /// <summary>
        /// Invoca il metodo statico Metodo&lt;genericType&gt;(args).
        /// </summary>
        public static object InvokeStaticGenericMethod(Type type, string methodName, Type genericType, params object[] args)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var method = FindGenericMethod(type, methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, genericType, args);
            return Unwrap(() => method.Invoke(null, args));
        }

        /// <summary>
        /// The generic method with one type parameter whose parameters, once closed on genericType,
        /// accept args (a null fits any reference or nullable parameter).
        /// </summary>
        private static MethodInfo FindGenericMethod(Type type, string methodName, BindingFlags flags, Type genericType, object[] args)
        {
            args = args ?? new object[0];
            foreach (var candidate in type.GetMethods(flags).Where(a => a.Name == methodName && a.IsGenericMethodDefinition && a.GetGenericArguments().Length == 1))
            {
                MethodInfo method;
                try
                {
                    method = candidate.MakeGenericMethod(genericType);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                var parameters = method.GetParameters();
                if (parameters.Length != args.Length)
                {
                    continue;
                }

                bool match = true;
                for (int i = 0; i < parameters.Length && match; i++)
                {
                    var parameterType = parameters[i].ParameterType;
                    if (args[i] == null)
                    {
                        match = !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
                    }
                    else
                    {
                        match = parameterType.IsInstanceOfType(args[i]);
                    }
                }

                if (match)
                {
                    return method;
                }
            }

            throw new MissingMethodException(type.FullName, methodName);
        }

        private static object Unwrap(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException exc) when (exc.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exc.InnerException).Throw();
                throw;
            }
        }

        #endregion
    }
}
