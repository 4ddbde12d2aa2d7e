/*
 * Resolves assemblies the runtime fails to find by probing folders named in appSettings, in a
 * fixed order: SearchAppDllPath, then SearchEstroDllPath, then ExtensionPath\Bin, and for a
 * private-cloud user a per-tenant extension Bin folder. Satellite resource assemblies are looked
 * up instead in a culture subfolder of the first two paths. After a regular assembly is loaded by
 * path, its satellite is loaded too, for the current UI culture or for it-IT when no file for that
 * culture exists. Nothing is resolved until Attach has hooked the handler onto the current
 * AppDomain.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AssemblyResolver
{
    public static class ClientAssemblyResolver
    {
        /// <summary>
        /// Each access reads the setting again, and all three keys must be present, since a null
        /// folder makes Path.Combine throw.
        /// </summary>
        private static string SearchAppDllPath => ConfigurationManager.AppSettings["SearchAppDllPath"];
        private static string SearchEstroDllPath => ConfigurationManager.AppSettings["SearchEstroDllPath"];


        private static string ExtensionPath => ConfigurationManager.AppSettings["ExtensionPath"];

        public static void Attach()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AssemblyResolverHelper.SafeReplaceMSBuildProperties("SearchAppDllPath", "SearchEstroDllPath", "ExtensionPath", "ControlEnum");
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            String[] arrAssemblyName = args.Name.Split(',');

            string assemblyFileName = arrAssemblyName[0].Trim() + ".dll";

            // An executable requested as "Tool.exe, ..." first becomes "Tool.exe.dll" and is
            // turned back into "Tool.exe" here.
            if (assemblyFileName.IndexOf("exe.dll") > 0)
            {
                assemblyFileName = assemblyFileName.Replace(".exe.dll", ".exe");

            }

            String assemblyFullName = Path.Combine(SearchAppDllPath, assemblyFileName);

            if (IsSatelliteAssembly(args.Name))
            {
                // The culture comes from the third comma field: " Culture=en-US" gives "en-US", so
                // the file sought is SearchAppDllPath\en-US\Foo.resources.dll, with the same path
                // under SearchEstroDllPath as the second choice.
                assemblyFullName = Path.Combine(SearchAppDllPath,
                    arrAssemblyName[2].Split('=')[1], arrAssemblyName[0].Trim() + ".dll");

                if (File.Exists(assemblyFullName))
                    return Assembly.LoadFile(assemblyFullName);

                assemblyFullName = Path.Combine(SearchEstroDllPath,
                    arrAssemblyName[2].Split('=')[1], arrAssemblyName[0].Trim() + ".dll");

                if (!File.Exists(assemblyFullName))
                    return null;

                return Assembly.LoadFile(assemblyFullName);
            }

            if (!File.Exists(assemblyFullName))
            {
                assemblyFullName = Path.Combine(SearchEstroDllPath, assemblyFileName);
                // Only Configurator falls back to an .exe in the Estro folder when no matching
                // .dll is there.
                if (assemblyFileName == "Configurator.dll" && !File.Exists(assemblyFullName))
                    assemblyFullName = Path.Combine(SearchEstroDllPath, assemblyFileName.Replace(".dll", ".exe"));
            }

            if (!File.Exists(assemblyFullName))
                assemblyFullName = Path.Combine(ExtensionPath, "Bin", assemblyFileName);

            if (!File.Exists(assemblyFullName))
            {
                // The tenant folder is tried only for a private-cloud user context, and a hit
                // there returns at once, skipping the satellite preload below.
                if (UserContextCore.Current != null && UserContextCore.Current.IsPrivateCloud)
                {
                    var extPath = ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);
                    if (!string.IsNullOrEmpty(extPath))
                    {
                        assemblyFullName = Path.Combine(extPath, "Bin\\" + assemblyFileName);
                        if (File.Exists(assemblyFullName))
                            return Assembly.LoadFile(assemblyFullName);
                    }
                }
            }

            // Null tells the runtime that this handler could not supply the assembly.
            if (!File.Exists(assemblyFullName))
                return null;

            var loadedAssembly = Assembly.LoadFile(assemblyFullName);

            PreloadSatelliteAssembly(args.Name, loadedAssembly);

            return loadedAssembly;
        }

        /// <summary>
        /// Existence checks come first because GetSatelliteAssembly throws when no satellite can be
        /// found. The current UI culture is tried in both folders, then it-IT.
        /// </summary>
        private static void PreloadSatelliteAssembly(string qualifiedName, Assembly loadedAssembly)
        {
            var culture = Thread.CurrentThread.CurrentUICulture.Name;

            if (File.Exists(
                Path.Combine(SearchAppDllPath, culture, qualifiedName.Split(',')[0].Trim() + ".resources.dll")))
            {
                loadedAssembly.GetSatelliteAssembly(Thread.CurrentThread.CurrentUICulture);
            }
            else if (File.Exists(
                Path.Combine(SearchEstroDllPath, culture, qualifiedName.Split(',')[0].Trim() + ".resources.dll")))
            {
                loadedAssembly.GetSatelliteAssembly(Thread.CurrentThread.CurrentUICulture);
            }
            else
            {
                culture = "it-IT";
                if (File.Exists(Path.Combine(SearchAppDllPath, culture,
                    qualifiedName.Split(',')[0].Trim() + ".resources.dll")))
                {
                    loadedAssembly.GetSatelliteAssembly(new CultureInfo(culture));
                }
                else if (File.Exists(Path.Combine(SearchEstroDllPath, culture,
                    qualifiedName.Split(',')[0].Trim() + ".resources.dll")))
                {
                    loadedAssembly.GetSatelliteAssembly(new CultureInfo(culture));
                }
            }

        }

        /// <summary>
        /// Both markers are required: "Foo.resources, Culture=en-US" matches, while "Foo,
        /// Culture=neutral" does not.
        /// </summary>
        private static bool IsSatelliteAssembly(string qualifiedName)
        {
            return qualifiedName.Contains(".resources") && qualifiedName.Contains("Culture=");
        }
    }

}
