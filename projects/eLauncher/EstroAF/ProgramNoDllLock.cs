/*
 * Decides, before the main launcher flow, whether this process may continue or must relaunch
 * itself. Main asks UpgradeInfoHelper.CheckUpgrade about the installed version. A beta layout gets
 * a generated eLauncher.exe.config followed by a relaunch, and an upgrade that needs admin rights
 * in a non-admin process also leads to a relaunch. Every other case hands over to Program.Main.
 * Any exception escaping this decision is shown in a message box.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Pellarex.EstroAF {

public static class ProgramNoDllLock {
    #region constants

    /// <summary>
    /// Written verbatim as eLauncher.exe.config by CreateAppConfig; it declares codeBase entries
    /// for five named dependent assemblies in the runtime assemblyBinding section.
    /// </summary>
    private const string APP_CONFIG_CONTENT = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<configuration>\r\n  <runtime>\r\n    <assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\">\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"CoreFramework\" />\r\n        <codeBase href=\"c:\\\"  />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"ServiceAgent\" />\r\n        <codeBase href=\"c:\\\"  />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"ServiceContracts\" />\r\n        <codeBase href=\"c:\\\"  />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"WCFExtention\" />\r\n        <codeBase href=\"c:\\\"  />\r\n      </dependentAssembly>\r\n      <dependentAssembly>\r\n        <assemblyIdentity name=\"Newtonsoft.Json\" />\r\n        <codeBase href=\"c:\\\"  />\r\n      </dependentAssembly>\r\n    </assemblyBinding>\r\n  </runtime>\r\n</configuration>";

    #endregion

    #region Methods

    [STAThread]
    public static void Main()
        {
        try {
            // Ends true, and Program.Main runs, when no admin-requiring upgrade is pending or the
            // process already has admin rights. It ends false for a beta layout or for a pending
            // upgrade in a non-admin process, and both lead to RestartInUpgradeMode.
            bool mustCheckAdmin = true;
            UpgradeInfo result = UpgradeInfoHelper.CheckUpgrade();
            if (result.PreupdateOperation == PreupdateOperation.VerBeta) {
                //La versione beta non ha il file config per cui non è correggibile per cui lo creo.
                CreateAppConfig();
                // CheckUpgrade reports a beta layout only while the config file is absent, so the
                // relaunched process no longer takes this branch.
                mustCheckAdmin = false;
            } else if (result.AdminPrivilege) {
                mustCheckAdmin = IsAdmin();
            }

            if (mustCheckAdmin) {
                Program.Main();
            } else {
                RestartInUpgradeMode(result);
            }
            }
        catch (Exception exp) {
            MessageBox.Show(exp.Message);
            }
        }

    /// <summary>
    /// True when the current Windows identity belongs to the built-in Administrators role.
    /// </summary>
    public static bool IsAdmin()
        {
        System.Security.Principal.WindowsIdentity usercred = System.Security.Principal.WindowsIdentity.GetCurrent();
        System.Security.Principal.WindowsPrincipal userprincipal = new System.Security.Principal.WindowsPrincipal(usercred);
        if (userprincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
                {
            return true;
            }
        return false;
        }

    private static void CreateAppConfig()
        {
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eLauncher.exe.config"), APP_CONFIG_CONTENT);
        }

    /// <summary>
    /// Searches the whole command line for the case-sensitive substring "/I". When it is found, the
    /// current arguments are passed through unchanged; otherwise the only argument is /UPDATE.
    /// Elevation is requested only when the upgrade flags need it, and for the beta case they are
    /// all false.
    /// </summary>
    private static void RestartInUpgradeMode(UpgradeInfo result)
        {
        Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
        //Utilizzato quando riavviato in modalità privilegiata
        if (Environment.CommandLine.IndexOf("/I") != -1) {
            string[] args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            string argsString = string.Join(" ", args);
            Run(assembly.Location, Path.GetDirectoryName(assembly.Location), argsString, result.AdminPrivilege);
            return;
            }
        Run(assembly.Location, Path.GetDirectoryName(assembly.Location), "/UPDATE", result.AdminPrivilege);
        }

    /// <summary>
    /// UseShellExecute must be true for the "runas" verb to trigger the elevation prompt. Start
    /// returns without waiting, so the calling process simply ends afterwards.
    /// </summary>
    private static void Run(string pathFileName, string workingFolder, string args, bool withElevation = false)
        {
        var p = new Process();
        p.StartInfo.WorkingDirectory = workingFolder;
        p.StartInfo.UseShellExecute = true;
        p.StartInfo.FileName = pathFileName;
        if (withElevation)
                {
            p.StartInfo.Verb = "runas";
            }
        p.StartInfo.Arguments = args;
        p.Start();
        }

    /// <summary>
    /// Resolves the name against the application's base directory and returns true only when a file
    /// existed there and was deleted.
    /// </summary>
    public static bool DeleteIfExist(string filename)
        {
        string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, filename);
        if (System.IO.File.Exists(fullPath))
                {
            System.IO.File.Delete(fullPath);
            return true;
            }
        return false;
        }

    #endregion
}
}
