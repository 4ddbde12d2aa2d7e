/*
 * Launcher start-up flow. Main checks the installed .NET Framework release and hooks assembly
 * resolution and crash reporting. MainCore then reads the command-line arguments to pick Install,
 * Update or Uninstall. The chosen action drives the log header, an elevated restart for installs
 * run without admin rights, and the filling of a SetupEntity: for installs its values come from a
 * browser window title, otherwise from arguments. GetEntity registers the SetupManager in
 * ManagerLocator before the WPF App starts, so windows created later reach the same manager. The
 * static mOriginalExe is written by ParseExternalArgs and read by GetEntity, so argument parsing
 * must run first.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Pellarex.EstroAF {

public static class Program {
    #region Properties

    /// <summary>
    /// Executable path taken from the command line and copied into SetupEntity.ProductToLaunch. It
    /// stays empty unless more than one argument is given; with several arguments and none
    /// containing ".exe" it becomes null.
    /// </summary>
    private static string mOriginalExe = string.Empty;

    #endregion

    #region Methods

    /// <summary>
    /// Both handlers are attached only after the framework check passes; when it fails the user
    /// sees the warning and the process ends without any UI.
    /// </summary>
    public static void Main()
        {
        //------------------------------------------------------------------------------------
        if (!CheckNetFrameworkVersion())
                {
            MessageBox.Show("Per proseguire con l'installazione è necessario installare il Net Framework 4.6.\r\nIl collegamento per l'installazione è indicato nella pagina di download.", "Attenzione", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
        //------------------------------------------------------------------------------------
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        MainCore();
        }

    /// <summary>
    /// Opens the local machine's registry (an empty machine name in OpenRemoteBaseKey) and compares
    /// the Release value under the NDP v4 Full key with the cut-off. It returns true only when the
    /// value is at least the cut-off; a missing key, a non-numeric value or any exception gives
    /// false.
    /// </summary>
    private static bool CheckNetFrameworkVersion()
        {
        const long CutOffNetVersionNumber = 393295;
        try {
            using (Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, "").OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\full")) {
                if (ndpKey == null)
                        {
                    return false;
                }
                else
                        {
                    var netVersion = Convert.ToDouble(ndpKey.GetValue("Release"));
                    if (netVersion >= CutOffNetVersionNumber)
                        {
                        return true;
                        }
                    else
                        {
                        return false;
                        }
                    }
                }
            }
        catch { //SilentLog
            return false;
            }
        }

    /// <summary>
    /// The first command-line element is the executable itself, so it is skipped and only the real
    /// arguments are passed on to every helper below.
    /// </summary>
    private static void MainCore()
        {
        //Start program
        string[] inputArgs = Environment.GetCommandLineArgs().Skip(1).ToArray();

        //Read execution mode from args (Update/Install/Uninstall)

        Uri mStartUp = null;
        // Parsing runs before logging because the chosen action is written into the log header,
        // and because this call also sets mOriginalExe for GetEntity.
        LauncherActionEnum action = ParseExternalArgs(inputArgs);

        ILogHelper log = InitLog(inputArgs, action);

        // Only Install needs admin rights here. A non-admin process is relaunched elevated and
        // then killed, so the rest of this method runs for Install only in a process that already
        // has admin rights.
        if (action == LauncherActionEnum.Install) {
            //Check if we are in admin mode
            VerifyPrivilegeAndRestartIfNecessary(inputArgs, log);
        }

        SetupEntity entity = GetEntity(action, inputArgs, log);

        // start app
        switch (entity.Action) {
            // Install starts on SetupWindow.xaml, while Uninstall and Update both start on
            // ProgressWindow.xaml; each URI is a relative pack path into the eLauncher assembly.
            case LauncherActionEnum.Install:
                log.Write("Installazione", LogLevel.SectionTitle);
                mStartUp = new Uri("/eLauncher;component/Windows/SetupWindow.xaml", UriKind.Relative);
                break;

            case LauncherActionEnum.Uninstall:
                log.Write("Disinstallazione", LogLevel.SectionTitle);
                mStartUp = new Uri("/eLauncher;component/Windows/ProgressWindow.xaml", UriKind.Relative);
                break;

            case LauncherActionEnum.Update:
                log.Write("Aggiornamento", LogLevel.SectionTitle);
                mStartUp = new Uri("/eLauncher;component/Windows/ProgressWindow.xaml", UriKind.Relative);
                break;
            }

        // StartupUri has to be set before Run, which blocks until the WPF application shuts down.
        App app = new App();
        app.StartupUri = mStartUp;
        app.Run();
        }

    /// <summary>
    /// Serves DLLs embedded in this executable as manifest resources. It returns null when no
    /// matching resource exists, so the runtime's normal load failure follows.
    /// </summary>
    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
        //Carica dll usate nell'applicativo ma impacchettate come risorse nell'exe
        var curAssembly = Assembly.GetExecutingAssembly();
        // Keeps the simple name before the first comma; for example "Newtonsoft.Json, Version=…,
        // Culture=…" gives "Newtonsoft.Json", which is looked up as "<this assembly
        // name>.Dependencies.Newtonsoft.Json.dll".
        var assemblyName = args.Name.Substring(0, args.Name.IndexOf(","));

        var stream = curAssembly.GetManifestResourceStream(curAssembly.GetName().Name + ".Dependencies." + assemblyName + ".dll");
        if (stream != null) {
            // The resource is copied to a byte array and loaded from memory, so no DLL file is
            // read from disk.
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return Assembly.Load(buffer.ToArray());
            }
        return null;
        }

    /// <summary>
    /// Shows the message and stack trace of every unhandled exception; when the runtime reports
    /// that the process is terminating, a second box says the application ended with an error.
    /// </summary>
    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        Exception exp = (Exception)e.ExceptionObject;
        MessageBox.Show(exp.Message + Environment.NewLine + exp.StackTrace);
        if (e.IsTerminating) {
            MessageBox.Show("Applicativo terminato con errore!");
            }
        }

    /// <summary>
    /// Builds the SetupEntity for the chosen action. For Install it looks for an open browser page
    /// whose window title carries the configuration; for the other actions it reads the /I
    /// argument, and for Update it also attaches upgrade flags.
    /// </summary>
    private static SetupEntity GetEntity(LauncherActionEnum action, string[] inputArgs, ILogHelper log)
        {
        // creating the entity
		SetupManager setupMgr = new SetupManager(log);
        SetupEntity entity = setupMgr.Entity;
        // Registered here, before App.Run, so that ManagerLocator.Manager already returns this
        // manager when the windows are created.
        ManagerLocator.SetSetupManager(setupMgr);

        entity.Action = action;
        // Defaults to an editable product field; it is turned off below only when the product name
        // comes from a page title.
        entity.ProdottoEnabled = true;
        entity.ProductToLaunch = mOriginalExe;
        entity.InputArgs = inputArgs;

        if (action == LauncherActionEnum.Install) {
            log.Write("Ricerca pagina web di installazione", LogLevel.SectionTitle);
            }

        if (action == LauncherActionEnum.Install) {
            #region reading product name, www server name and idcloud from the browser webpage title

            log.Write("GetProcesses");
            // Every running process is checked, and the first one whose trimmed main window title
            // starts with "elauncher |" (any case) wins.
            foreach (var process in Process.GetProcesses()) {
                log.Write("Processo: " + process.MainWindowTitle);
                if (!string.IsNullOrWhiteSpace(process.MainWindowTitle)) {
                    string wTitleValue = process.MainWindowTitle.Trim();
                    log.Write(wTitleValue);
                    if (wTitleValue.ToLower().StartsWith("elauncher |")) {
                        // The title is split on "|" with empty entries removed. For example
                        // "eLauncher | Prod | srv | HTTPS | 7" gives Prodotto "Prod", WebSiteUrl
                        // "srv", ConnectionMode WGZipHttps and IDCloud 7.
                        string[] parts = wTitleValue.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                        string prodotto = parts[1].Trim();
                        // The product name becomes a folder under Program Files, so names with
                        // invalid file-name characters, or "." and "..", are skipped and the scan
                        // moves on to the next process.
                        if (prodotto.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || prodotto == "." || prodotto == "..") {
                            continue;
                            }
                        entity.Prodotto = prodotto;
                        entity.WebSiteUrl = parts[2].Trim();
                        // Only the text before the first space is kept as the server address.
                        if (entity.WebSiteUrl.Contains(" ")) {
                            //Alcuni siti WEB non terminano il titolo con la porta di default ma inseriscono spazi.
                            entity.WebSiteUrl = entity.WebSiteUrl.Substring(0, entity.WebSiteUrl.IndexOf(' ', 0));
                            }
                        // A fourth field starting with HTTP locks the connection-mode choice. Only
                        // exact "HTTPS" or "HTTP" changes the mode; any other HTTP… value keeps
                        // the default WGZipHttps, but it is still locked.
                        if (parts.Length > 3 && !string.IsNullOrEmpty(parts[3]) && parts[3].Trim().ToUpper().StartsWith("HTTP")) {
                            entity.ConnectionModeEnabled = false;
                            if (parts[3].Trim().ToUpper() == "HTTPS")
                                entity.ConnectionMode = ConnectionMode.WGZipHttps;
                            if (parts[3].Trim().ToUpper() == "HTTP")
                                entity.ConnectionMode = ConnectionMode.WGZipHttp;
                            }
                        // An optional fifth field sets IDCloud only when it parses as an integer;
                        // otherwise the default 1 is kept.
                        if (parts.Length > 4) {
                            if (int.TryParse(parts[4].Trim(), out int idCloud)) {
                                entity.IDCloud = idCloud;
                                log.Write($"Installazione per IDCloud {idCloud}");
                                }
                            }
                        // The install folder is rebuilt here because the constructor derived it
                        // from the default product name.
                        entity.InstallDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Pellarex", entity.Prodotto);
                        entity.ProdottoEnabled = false;
                        return entity;
                        }
                    }
                }
            // No page was found. Answering No kills the process; answering Yes continues with the
            // entity's default values for manual configuration.
            if (System.Windows.Forms.MessageBox.Show("Il programma di installazione per configurarsi automaticamente necessita della pagina web di installazione aperta\r\nVuoi proseguire con la configurazione manuale?",
                "Installazione prodotto",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No) {
                // kill app
                Process.GetCurrentProcess().Kill();
                }
            log.Write("Pagina web non presente. L'utente ha scelto configurazione manuale");
            #endregion
            }
        else {
            #region reading the IDCloud

            // Update and Uninstall take the IDCloud from the "/I <number>" argument pair instead
            // of a page title.
            ReadIdCloudFromArgumetns(inputArgs, log, entity);

            // Only updates carry an UpgradeInfo; for Uninstall the property stays unset.
            if (action == LauncherActionEnum.Update)
                UpgradeInfoHelper.PrepareEntityIfNeeded(entity);
            #endregion
            }

        return entity;
        }

    /// <summary>
    /// Matches "/I" exactly (case-sensitive) and reads the next argument. For example "/UPDATE /I
    /// 12" sets IDCloud to 12, while a missing or non-numeric value leaves it at 1.
    /// </summary>
    private static void ReadIdCloudFromArgumetns(string[] inputArgs, ILogHelper log, SetupEntity entity)
        {
        if (inputArgs.Contains("/I")) {
            int idx = inputArgs.ToList().IndexOf("/I");
            int idCloud;
            if (idx >= 0 && idx + 1 < inputArgs.Length && int.TryParse(inputArgs[idx + 1], out idCloud)) {
                entity.IDCloud = idCloud;
                log.Write($"IDCloud {idCloud}", LogLevel.SectionTitle);
                }
            }
        }

    /// <summary>
    /// No arguments mean Install. /UPDATE and /UNINSTALL match in any case, and /UPDATE takes
    /// precedence when both are present; anything else, including /RESTART alone, also gives
    /// Install.
    /// </summary>
    private static LauncherActionEnum ParseExternalArgs(string[] startParams)
        {
        if (startParams.Count() == 0)
                {
            return LauncherActionEnum.Install;
            }
        bool update = !string.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/UPDATE".ToLower()));
        bool uninstall = !string.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/UNINSTALL".ToLower()));
        if (startParams.Count() > 1) {
            // With arguments such as "/UPDATE C:\app\prog.exe", the first argument containing
            // ".exe" (any case) becomes mOriginalExe; with a single argument this is never
            // checked.
            mOriginalExe = startParams.FirstOrDefault(a => a.ToLower().Contains(".exe"));
            }
        if (update)
                {
            return LauncherActionEnum.Update;
            }
        if (uninstall)
                {
            return LauncherActionEnum.Uninstall;
            }
        return LauncherActionEnum.Install;
        }

    /// <summary>
    /// Opens the launcher log file in a subfolder of the application data folder and writes a
    /// header with the assembly path, PID, arguments, action and admin state.
    /// </summary>
    private static ILogHelper InitLog(string[] args, LauncherActionEnum actionEnum)
        {
        string logFilePath = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "eLauncher.txt");
        // The folder is created first, skipping it if it already exists, so the log writer below
        // has somewhere to write.
        SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex"), FolderCreateEnum.SkipIfExists);

        bool logAppend = false;
        // The case-sensitive /RESTART marker is added by the elevated relaunch; the restarted
        // process then appends to the same log instead of overwriting the first process's entries.
        if (args.FirstOrDefault(a => a == "/RESTART") != null) {
            logAppend = true;
            }
        FileLogHelper logFile = new FileLogHelper(logFilePath, logAppend);
        logFile.Write("Avvio launcher", LogLevel.SectionTitle);
        logFile.Write(string.Format("Assembly:\t{0}", Assembly.GetExecutingAssembly().Location));
        logFile.Write(string.Format("PID:\t{0}", Process.GetCurrentProcess().Id));
        logFile.Write(string.Format("Args:\t{0}", string.Join(" ", args)));
        logFile.Write(string.Format("Action:\t{0}", actionEnum.ToString()));
        logFile.Write(string.Format("IsAdmin:\t{0}", SystemHelper.IsAdmin));
        

        // System information is written only on a first start, not again after the elevated
        // restart.
        if (!logAppend) {
            logFile.Write("Informazioni di sistema", LogLevel.SectionTitle);
            logFile.Write(SetupHelper.GetSystemInformation(), LogLevel.Detail);
            }

        return logFile;
        }

    /// <summary>
    /// Does nothing when the process is already admin. Otherwise it starts this executable elevated
    /// with the same arguments plus /RESTART.
    /// </summary>
    private static void VerifyPrivilegeAndRestartIfNecessary(string[] inputArgs, ILogHelper logHelper)
        {
        //Check if we are admin
        if (!Pellarex.EstroAF.Core.SystemHelper.IsAdmin) {
            // The finally block kills the current process whether or not the elevated start
            // succeeded, so the caller never continues in a non-admin process; on failure only the
            // log records why.
            try {
                logHelper.Write("Necessaria l'elevazione Privilegi", LogLevel.SectionTitle);
                logHelper.Write("Chiusura e riavvio applicazione");
                logHelper.Write("Argomenti per il riavvio: " + string.Join(" ", inputArgs));
                ProcessHelper.RunWithElevation(Assembly.GetExecutingAssembly().Location, string.Format("{0} {1}", string.Join(" ", inputArgs), "/RESTART"));
                }
            catch (Exception ex) {
                logHelper.Write($"Fallita elevazione dei privilegi: {ExceptionHelper.ToString(ex)}");
            } finally {
                //Fermare il task corrente
                Process.GetCurrentProcess().Kill();
                }
            }
        }
    #endregion
}
}
