/*
 * Builds the context provider named in the application settings and installs an anonymous
 * principal on the calling thread. Create hands instantiation to CreateProviderInstance, then
 * accepts only a ContextProviderServer and throws for any other result.
 */
using System;
using System.Threading;
using System.Security.Principal;
using Pellarex.EstroAF.Provider;
using System.Configuration;

namespace Pellarex.EstroAF.Engines
{
    public static class ContextProviderFactory
    {
        #region ContextProvider

        public static AbstractContextProvider Create()
        {
            AbstractContextProvider provider = CreateProviderInstance();

            // This runs before the type check, so the thread principal is replaced even when
            // Create then throws.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("unknown"), new string[] { });

            // Controllo che il Provider sia di tipo ContextProviderServer
            if (provider is ContextProviderServer)
                return provider;
            else
                throw new Exception("Provider non valido");
        }

        private static AbstractContextProvider CreateProviderInstance()
        {
            string assemblyName = ConfigurationManager.AppSettings["ContextProviderAssembly"];

            AbstractContextProvider contextProvider = null;

            if (!string.IsNullOrEmpty(assemblyName))
            {
                // GetType with true throws if the name cannot be resolved. The as cast yields null
                // for a type not derived from AbstractContextProvider, and Create then rejects
                // that null.
                contextProvider = Activator.CreateInstance(Type.GetType(assemblyName, true)) as AbstractContextProvider;
            }
            else
            {
                throw new Exception("Inserire nell'app.config una key chiamata: ContextProviderAssembly\n" +
                                    "Ad esempio: <add key=\"ContextProviderAssembly\" value=\"c:\\Context.dll\" />");
            }

            return contextProvider;
        }

        #endregion
    }
}
