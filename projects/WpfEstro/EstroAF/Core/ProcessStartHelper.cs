/*
 * Starts the file of an Exe-type menu item; items of any other type are ignored.
 */
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    public static class ProcessStartHelper
    {
        public static void RunExe(MenuItemConfig item)
        {
            if (item.Type == ItemType.Exe)
            {
                string file = item.File;
                if (file.Contains("[InstallDir]"))
                {
                    // The "[InstallDir]" marker is removed along with one leading backslash, and
                    // the remainder is joined to the SearchAppDllPath app setting, so
                    // "[InstallDir]\Tools\x.exe" becomes that folder plus "Tools\x.exe".
                    file = file.Replace("[InstallDir]","");
                    if (file.StartsWith(@"\"))
                    {
                        file = file.Remove(0, 1);
                    }
                   
                    file = Path.Combine(ConfigurationManager.AppSettings["SearchAppDllPath"], file);
                }

                if (!string.IsNullOrEmpty(file))
                {
                    Process.Start(file);                    
                }                
            }
        }
    }
}
