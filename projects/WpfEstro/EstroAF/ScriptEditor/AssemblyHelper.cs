/*
 * Finds assemblies already loaded into the current application domain by simple name, the part of
 * the full name before the first comma. Each lookup returns null when no loaded assembly has that
 * name.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.ScriptEditor
{
    public class AssemblyHelper
    {
        public static System.Reflection.Assembly GetEstroAFWpfControlsAssembly()
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => {
              return  assembly.FullName.Split(',')[0] == "WpfEstro";
            });
        }

        public static System.Reflection.Assembly GetPresentationFrameworkAssembly()
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => {
                return assembly.FullName.Split(',')[0] == "PresentationFramework";
            });
        }

   
    }

}
