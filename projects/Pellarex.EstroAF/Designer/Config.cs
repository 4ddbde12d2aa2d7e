using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Pellarex.EstroAF;
using System.Collections.Concurrent;

namespace Pellarex.EstroAF.Designer
{
    /// <summary>
    /// This class provide a mechanism to obtain an instance of specific interface. It's composed by two classes, Component and EstroAFDesignerContext, and it's used widely inside the Designer.
    /// <para>The following example demonstrate how it works:</para>
    /// <list type="bullet">
    /// <item>First of all, it's necessary a declaration of a pair of interface/implementation, this is the declaration:
    /// <code lang="cs">
    /// EstroAFDesignerContext.Current.Register(Component.For&lt;IDesignerSessionBase>().ImplementedBy&lt;DesignerSessionBase>(a => new object[] { Decode() }));
    /// </code>
    /// It means that for the type IDesignerSessionBase, the component which implement it's the DesignerSessionBase, and the delegate a passed only for configure the construction of the new object.
    /// When the type is resolved, the library instantiate a new instance of that component using the passed delegate to configure the constructor of the type.
    /// </item>
    /// <item>This declaration can be setted as the initialization of a file for example, where there are all the declarations, or when a specific component request for another component</item>
    /// <item>To get the Component instance from a specific type, the call it's made using EstroAFDesignerContext.Resolve method:
    /// <code lang="cs">
    /// var component = EstroAFDesignerContext.Current.Resolve&lt;IDesignerSessionBase>();
    /// </code></item>
    /// </list>
    /// </summary>
    public class EstroAFDesignerContext
    {
        #region Variables
        /// <summary>
        /// This variable represent the key of this Context, generated automatically.
        /// </summary>
        string mKey;

        /// <summary>
        /// This variable represent the last instance of the DesignerContext
        /// </summary>
        static EstroAFDesignerContext mCurrent = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Internal, so contexts come only from Current. Each context gets its own GUID key, and
        /// that key holds every registration made without a name.
        /// </summary>
        internal EstroAFDesignerContext()
        {
            mKey = Guid.NewGuid().ToString();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the context of the designer
        /// </summary>
        public static EstroAFDesignerContext Current
        {
            // Created on first read and reused afterwards, so all unnamed registrations and
            // resolves share the GUID key of this one instance.
            get
            {
                if (mCurrent == null)
                {
                    mCurrent = new EstroAFDesignerContext();
                }

                return mCurrent;
            }
        }

        /// <summary>
        /// Indica se si sta lanciando la EditorSDK o no
        /// </summary>
        public Boolean IsEditorSDK { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Register a new component in this Context.
        /// </summary>
        /// <param name="comp">Is an instance of Component.</param>
        /// <param name="name">The key of this component.</param>
        public void Register(Component comp, string name = null)
        {
            // A null name maps to this context's GUID key. Any other string, including an empty
            // one, is a separate store.
            string compKey = GetSafeKey(name);

            ConcurrentDictionary<Type, Component> dict;
            if (!mComponentStore.ContainsKey(compKey))
            {
                dict = new ConcurrentDictionary<Type, Component>();
                mComponentStore.TryAdd(compKey, dict);
            }
            else
            {
                mComponentStore.TryGetValue(compKey, out dict);
            }

            // Registering the same interface again under the same key replaces the earlier
            // component, so the last registration wins.
            dict[comp.Type] = comp;
        }

        /// <summary>
        /// Return a safe key to use in the dictionary
        /// </summary>
        private string GetSafeKey(string name)
        {
            return name != null ? name : this.mKey;
        }

        /// <summary>
        /// This method is used to obtain, with a new instance, the component registered that implements the interface T.
        /// </summary>
        /// <typeparam name="T">Is the type of the interface, which we expect an instance for that</typeparam>
        /// <param name="name">Is the name of the context</param>
        /// <returns></returns>
        public T Resolve<T>(string name = null)
        {
            // Throws KeyNotFoundException when nothing was registered under the key or for T.
            // Throws InvalidCastException when the registered implementation is not a T.
            return (T)ResolveType(typeof(T), name);
        }

        /// <summary>
        /// Builds a new instance on every call and caches nothing, so two resolves of the same type
        /// give two separate objects.
        /// </summary>
        private object ResolveType(Type type, string name)
        {
            string compKey = GetSafeKey(name);

            Component comp = mComponentStore[compKey][type];

            ConstructorInfo[] ctrs = comp.Implementation.GetConstructors();
            Func<Type, object[]> constructorParamDelegate = comp.ConstructorParamDelegate;

            System.Reflection.ConstructorInfo ctor = null;
            List<object> ctorParams = new List<object>();

            // A single public constructor is used as is. Any array from the delegate is passed
            // positionally and must match that constructor's parameters.
            if (ctrs.Length == 1)
            {
                ctor = ctrs.First();

                if (constructorParamDelegate != null)
                {
                    var args = constructorParamDelegate(comp.Implementation);
                    if (args != null)
                        ctorParams.AddRange(args);
                }
            }
            else
            {
                // With several constructors, the delegate's arguments pick one by their exact
                // runtime types, so no argument may be null. Without a delegate, the first
                // constructor that has an interface parameter is taken, else the parameterless one.
                Type[] types = null;
                object[] args = null;
                if (constructorParamDelegate != null)
                {
                    args = constructorParamDelegate(comp.Implementation);
                    types = args.Select(a => a.GetType()).ToArray();

                    ctorParams.AddRange(args);
                }

                if (types != null)
                {
                    ctor = comp.Implementation.GetConstructor(types);
                }
                else
                {
                    ctor = ctrs.FirstOrDefault(a => a.GetParameters().FirstOrDefault(p => p.ParameterType.IsInterface) != null)
                        ?? ctrs.FirstOrDefault(a => a.GetParameters().Length == 0);
                }
            }

            // This runs when no arguments were supplied: there was no delegate, or it returned
            // null or an empty array. Interface parameters are then resolved recursively under the
            // same key. Only interface parameters are filled, so a constructor with any other
            // parameter needs the delegate.
            if (ctorParams.Count == 0)
            {
                foreach (var parm in ctor.GetParameters())
                {
                    if (parm.ParameterType.IsInterface)
                    {
                        ctorParams.Add(ResolveType(parm.ParameterType, name));
                    }
                }
            }

            var instance = ctor.Invoke(ctorParams.ToArray());

            // Editor components receive the store key they were resolved from, whether a name or
            // the GUID.
            IDesignerPropertyTypeEditorComponent b = instance as IDesignerPropertyTypeEditorComponent;

            if (b != null)
            {
                b.ResolveComponentKey = compKey;
            }

            return instance;
        }

        /// <summary>
        /// Removes the whole store for the key, where null means this context's GUID key, and
        /// clears each Component in it. Resolves under that key then throw until something is
        /// registered again.
        /// </summary>
        public void Dispose(string key)
        {
            string compKey = GetSafeKey(key);
            if (mComponentStore.ContainsKey(compKey))
            {
                ConcurrentDictionary<Type, Component> dict;
                if (mComponentStore.TryRemove(compKey, out dict))
                {
                    foreach (var item in dict)
                    {
                        item.Value.Dispose();
                    }

                    dict.Clear();
                }
            }
        }
        #endregion

        /// <summary>
        /// Static, so the store is shared by every context instance and only the key separates
        /// their registrations.
        /// </summary>
        static ConcurrentDictionary<string, ConcurrentDictionary<Type, Component>> mComponentStore = new ConcurrentDictionary<string, ConcurrentDictionary<Type, Component>>();
    }

    /// <summary>
    /// This class represent an entry in the Register() declaration. The Type property represent the interface, which the Implementation type
    /// implements. The ConstructorParamDelegate represent an optional delegate to configure the constructor of the Implementation
    /// if it's necessary. For example, if only one or more arguments are passed to the constructor of a specific class.
    /// </summary>
    public class Component : IDisposable
    {
        /// <summary>
        /// Gets the interface that Implementation should implement
        /// </summary>
        public Type Type { get; private set; }

        /// <summary>
        /// Gets the class that implements the Interface represented by Type
        /// </summary>
        public Type Implementation { get; private set; }

        /// <summary>
        /// Gets the delegate that return an Array with the parameters to use in the constructor of the Implementation type.
        /// </summary>
        public Func<Type, object[]> ConstructorParamDelegate { get; private set; }

        /// <summary>
        /// Represent the basic constructor, without parameters
        /// </summary>
        private Component()
        { }

        /// <summary>
        /// Static method used to declare the Interface that the Component should implement
        /// </summary>
        public static Component For<T>()
        {
            // Implementation stays null until ImplementedBy is called, so a component registered
            // without it cannot be resolved.
            return new Component { Implementation = null, Type = typeof(T) };
        }

        /// <summary>
        /// Declares the class that implements the type passed in the For method
        /// </summary>
        public Component ImplementedBy<T>(Func<Type, object[]> constructorParamDelegate = null)
        {
            return ImplementedBy(typeof(T), constructorParamDelegate);
        }

        /// <summary>
        /// Mutates this instance and returns it for chaining. Calling it again overwrites both the
        /// implementation type and the delegate.
        /// </summary>
        public Component ImplementedBy(Type type, Func<Type, object[]> constructorParamDelegate = null)
        {
            Implementation = type;
            ConstructorParamDelegate = constructorParamDelegate;

            return this;
        }


        /// <summary>
        /// Only drops the references. The context's Dispose calls this, and afterwards the
        /// component must not be registered or resolved again.
        /// </summary>
        public void Dispose()
        {
            Type = null;
            Implementation = null;
            ConstructorParamDelegate = null;
        }
    }
}
