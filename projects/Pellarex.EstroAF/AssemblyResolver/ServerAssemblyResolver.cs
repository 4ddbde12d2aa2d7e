/*
 * Hooks the AppDomain's AssemblyResolve event so that assemblies the runtime cannot find are
 * loaded from folders named in the application settings. CurrentDomain_AssemblyResolve builds a
 * file name from the requested assembly name and tries a fixed order of locations: the app DLL
 * folder, the Estro DLL folder, the extension Bin folder, and finally the current tenant's
 * extension Bin folder for private-cloud users. Attach must run before the first failed load for
 * the handler to take part.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AssemblyResolver
{
    public static class ServerAssemblyResolver
    {
        /// <summary>
        /// Each of these three properties reads AppSettings on every access, so a changed setting
        /// is seen on the next resolve.
        /// </summary>
        private static string SearchAppDllPath
        {
            get
            {
                return ConfigurationManager.AppSettings["SearchAppDllPath"];
            }
        }

        private static string SearchEstroDllPath
        {
            get
            {
                return ConfigurationManager.AppSettings["SearchEstroDllPath"];
            }
        }

        private static string ExtensionPath
        {
            get
            {
                return ConfigurationManager.AppSettings["ExtensionPath"];
            }
        }

        public static void Attach()
        {
            // Removing before adding keeps exactly one subscription even when Attach is called
            // more than once.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            AssemblyResolverHelper.SafeReplaceMSBuildProperties(
                new string[] { 
                    "SearchAppDllPath", 
                    "SearchEstroDllPath", "ExtensionPath", "ServerFilesPath"
                }
            );
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var n = args.Name.Split(new string[] { "," }, StringSplitOptions.None);

            var dllName = string.Empty;
            // A requested name already ending in .exe is used as is; any other name gets ".dll"
            // appended, so "Foo.Core" becomes "Foo.Core.dll".
            if (n[0].Trim().ToLower().EndsWith(".exe"))
            {
                dllName = n[0].Trim();
            }
            else
            {
                dllName = n[0].Trim() + ".dll";
            }

            string assemblyPath = null;

            if (!string.IsNullOrEmpty(SearchAppDllPath))
            {
                assemblyPath = Path.Combine(SearchAppDllPath, dllName);
            }
            else
            {
                // This fixed folder is tried only when SearchAppDllPath is empty and the folder
                // exists; otherwise assemblyPath stays null and the next check moves on.
                var debugCheck = @"D:\DrareRen\Vision\Bin";
                if (Directory.Exists(debugCheck))
                {
                    assemblyPath = Path.Combine(debugCheck, dllName);
                }
            }

            // Each later location is tried only when the previous candidate is missing, so the
            // first existing file in the order app folder, Estro folder, ExtensionPath\Bin wins.
            if (string.IsNullOrEmpty(assemblyPath) || !File.Exists(assemblyPath))
            {
                //se non la trova cerco nelle dll override dei plugin
                assemblyPath = Path.Combine(SearchEstroDllPath, dllName);

                if (!File.Exists(assemblyPath))
                {
                    //se non la trova cerco nelle estensioni ( da qui poichè la contex ancora non è stata creata quando si legge edialog config )
                    assemblyPath = Path.Combine(ExtensionPath, "Bin\\" + dllName);
                }
            }

            if (File.Exists(assemblyPath))
            {
                // LoadFile loads from the exact path found above.
                return Assembly.LoadFile(assemblyPath);
            }
            
            // The tenant lookup needs a current user context, so before one exists only the
            // configured folders are searched.
            if (UserContextCore.Current != null)
            {
                if (UserContextCore.Current.IsPrivateCloud)
                {
                    var dir = ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);
                    if (!string.IsNullOrEmpty(dir))
                    {
                        assemblyPath = Path.Combine(dir, "Bin\\" + dllName);
                        if (File.Exists(assemblyPath))
                        {
                            return Assembly.LoadFile(assemblyPath);
                        }
                    }
                }
            }

            // Returning null tells the runtime this handler could not resolve the assembly.
            return null;
        }
    }
}
