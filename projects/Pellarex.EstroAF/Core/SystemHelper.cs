using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Cartelle di sistema e informazioni sulla macchina. The folders are the ones shared by all
    /// users (ProgramData, public desktop, common start menu), since setup and services write
    /// there for everybody.
    /// </summary>
    public static class SystemHelper
    {
        /// <summary>
        /// True when the current process runs with administrator rights.
        /// </summary>
        public static bool IsAdmin
        {
            get
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
        }

        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        /// <summary>
        /// Cartella dati comune a tutti gli utenti (e.g. C:\ProgramData).
        /// </summary>
        public static string GetAppDataFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        /// <summary>
        /// Desktop pubblico (all users).
        /// </summary>
        public static string GetDesktopFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
        }

        /// <summary>
        /// Cartella Programmi del menu Start comune (all users).
        /// </summary>
        public static string GetStartMenuFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
        }

        /// <summary>
        /// Cartella radice dei siti IIS: the PathWWWRoot that IIS records in the registry, or
        /// %SystemDrive%\inetpub\wwwroot when IIS has not recorded one.
        /// </summary>
        public static string GetWWWRootFolder()
        {
            string root = null;
            try
            {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                {
                    if (key != null)
                    {
                        root = key.GetValue("PathWWWRoot") as string;
                    }
                }
            }
            catch (Exception)
            {
                root = null;
            }

            if (string.IsNullOrEmpty(root))
            {
                string systemDrive = Environment.GetEnvironmentVariable("SystemDrive");
                // Mono on Linux has no system folder: the root of the file system stands for the drive.
                if (string.IsNullOrEmpty(systemDrive) && Environment.SystemDirectory.Length > 0)
                {
                    systemDrive = Path.GetPathRoot(Environment.SystemDirectory);
                }

                root = Path.Combine(systemDrive + Path.DirectorySeparatorChar, "inetpub", "wwwroot");
            }

            return Environment.ExpandEnvironmentVariables(root);
        }

        /// <summary>
        /// Cartella del .NET Framework in uso (e.g. C:\Windows\Microsoft.NET\Framework64\v4.0.30319).
        /// </summary>
        public static string GetNetFrameworkFolder()
        {
            return RuntimeEnvironment.GetRuntimeDirectory();
        }

        /// <summary>
        /// MAC address (12 hex digits) of the fastest active network adapter that is not loopback
        /// or a tunnel; empty when there is none.
        /// </summary>
        public static string GetMacAddress()
        {
            var adapter = NetworkInterface.GetAllNetworkInterfaces()
                .Where(a => a.OperationalStatus == OperationalStatus.Up
                    && a.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && a.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && a.GetPhysicalAddress().GetAddressBytes().Length > 0)
                .OrderByDescending(a => a.Speed)
                .FirstOrDefault();

            return adapter == null ? string.Empty : adapter.GetPhysicalAddress().ToString();
        }
    }
}
