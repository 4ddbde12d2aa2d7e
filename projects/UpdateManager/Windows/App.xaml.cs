/*
 * Entry point of the update program. Main first hooks embedded assembly resolution and error
 * reporting. MainCore then turns the command-line switches into an ExecutionMode and opens the
 * file log. It kills other copies of the process, builds and registers the UpdateManager, and
 * relaunches itself elevated when not running as administrator. With /Quiet or /InstallPackage the
 * work runs without UI: the main thread blocks on a wait handle until the asynchronous callbacks
 * fire, then exits with code 0 or 1. Otherwise the WPF App starts on UpdateWindow.xaml. The log
 * must exist before the kill and elevation steps, which write to it.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Main program file
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // MainCore is a separate method so the types it uses are loaded only when it is
            // called, after the resolver is hooked and can supply embedded dependencies.
            Attach();
            MainCore();
        }

        /// <summary>
        /// Main entry point to manage all execution type
        /// </summary>
        private static void MainCore()
        {
            // Declared outside the try so the catch can choose how to report. In quiet mode it
            // writes to the log if one was created; otherwise it shows a message box.
            ExecutionMode mode = null;
            ILogHelper log = null;

            try
            {
                // GetCommandLineArgs returns the executable path first, so Skip(1) leaves only the
                // switches.
                var inputArgs = Environment.GetCommandLineArgs().Skip(1).ToArray();

                // Pack URI of the main window; it is used only in the interactive branch.
                var uri = new Uri("/UpdateManager;component/Windows/UpdateWindow.xaml", UriKind.Relative);
                mode = ParseExternalArgs(inputArgs);
                log = InitLog(inputArgs, mode);

                // Any other running copy with the same process name is killed; this instance
                // carries on.
                KillOtherUpdateManager(log);

                var manager = CreateUpdateManager(mode, inputArgs, log);

                // For a non-admin process this relaunches elevated and then kills the current
                // process, so everything below runs only in an administrator instance.
                VerifyPrivilegeAndRestartIfNecessary(inputArgs, log);

                // Both switches may be given. RunInQuietMode calls Environment.Exit when it
                // finishes, so InstallPackage is reached after it only when the quiet run returns
                // early because the action is None.
                if (mode.QuietMode || mode.InstallPackage)
                {
                    if (mode.QuietMode)
                        RunInQuietMode(manager);

                    if (mode.InstallPackage)
                        InstallPackage(manager);
                }
                else
                {
                    var app = new global::UpdateManager.App
                    {
                        StartupUri = uri
                    };

                    app.Run();
                }
            }
            catch (Exception ex)
            {
                // The mode is still null if parsing itself threw; in that case the message box
                // path is taken.
                if (mode != null && mode.QuietMode)
                {
                    if (log != null)
                        log.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                }
                else
                {
                    MessageBox.Show(ExceptionHelper.ToString(ex));
                }
            }
        }

        /// <summary>
        /// Crea il gesore della procedura
        /// </summary>
        private static UpdateManager CreateUpdateManager(ExecutionMode mode, string[] inputArgs, ILogHelper log)
        {
            // Copies the parsed switches onto the manager's entity and registers the manager in
            // ManagerLocator, where other windows look it up.
            var manager = new UpdateManager(log);
            var entity = manager.Entity;

            if (mode.CloudAutoUpdate)
            {
                // Cloud-triggered runs get CommandTimeout = 300 (5 * 60).
                entity.CommandTimeout = 5 * 60;
            }

            ManagerLocator.SetUpdateManager(manager);

            entity.Action = mode.Action;
            entity.QuietMode = mode.QuietMode;
            entity.SkipDB = mode.SkipDB;
            entity.InstallLastFix = mode.InstallLastFix;
            entity.CloudAutoUpdate = mode.CloudAutoUpdate;
            entity.InstallPackage = mode.InstallPackage;
            entity.PackagePath = mode.PackagePath;

            // For a restart the fix file name is the second argument; for example, with "/Restart
            // X" it is X. With a single argument, inputArgs[1] throws, and MainCore's catch
            // reports it.
            if (mode.Action == UpdateActionEnum.Restart)
            {
                entity.FixFileName = inputArgs[1];
                entity.FixUrl = null;

                log.Write("Aggiornamento dopo riavvio", LogLevel.SectionTitle);
            }

            return manager;
        }

        /// <summary>
        /// Verifica i privielegi e rilancia il programma se necessario
        /// </summary>
        private static void VerifyPrivilegeAndRestartIfNecessary(string[] inputArgs, ILogHelper log)
        {
            // An administrator process skips all of this and returns at once.
            if (!SystemHelper.IsAdmin)
            {
                try
                {
                    log.Write("Necessaria l'elevazione Privilegi", LogLevel.SectionTitle);
                    log.Write("Chiusura e riavvio applicazione");
                    log.Write("Argomenti per il riavvio: " + string.Join(" ", inputArgs));

                    // The log path value is wrapped in quotes so a path with spaces survives the
                    // join. For example, /LogPath=C:\My Logs becomes /LogPath="C:\My Logs".
                    var logPathStr = inputArgs.FirstOrDefault(a => a.ToLower().StartsWith("/LOGPATH=".ToLower()));

                    if (logPathStr != null)
                    {
                        // The array is changed in place, so the caller's inputArgs holds the
                        // quoted text afterwards.
                        var index = inputArgs.ToList().IndexOf(logPathStr);
                        logPathStr = logPathStr.Replace("=", "=\"") + "\"";
                        inputArgs[index] = logPathStr;
                    }

                    // The package path is re-quoted the same way, so a path with spaces stays whole.
                    var packagePathStr = inputArgs.FirstOrDefault(a => a.ToLower().StartsWith("/PACKAGE=".ToLower()));

                    if (packagePathStr != null)
                    {
                        var packageIndex = inputArgs.ToList().IndexOf(packagePathStr);
                        // Only the text after the first '=' is quoted. For example, /Package=D:\a
                        // b.zip becomes /Package="D:\a b.zip".
                        var eqIndex = packagePathStr.IndexOf('=');
                        inputArgs[packageIndex] = packagePathStr.Substring(0, eqIndex + 1) + "\"" + packagePathStr.Substring(eqIndex + 1) + "\"";
                    }

                    // Relaunches this same executable with the rebuilt command line.
                    ProcessHelper.RunWithElevation(Assembly.GetExecutingAssembly().Location, string.Join(" ", inputArgs));
                }
                catch (Exception ex)
                {
                    log.Write("Fallita elevazione dei privilegi: " + ExceptionHelper.ToString(ex));
                }
                finally
                {
                    // The current process is killed whether the relaunch succeeded or failed, so a
                    // non-admin instance never returns from this method.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
        }

        /// <summary>
        /// Effettua il parsing degli argomenti esterni.
        /// </summary>
        private static ExecutionMode ParseExternalArgs(string[] startParams)
        {
            // With no arguments the run is an interactive Update with no other options.
            if (startParams.Count() == 0)
            {
                return new ExecutionMode
                {
                    Action = UpdateActionEnum.Update,
                    QuietMode = false,
                    SkipDB = false,
                    InstallLastFix = false
                };
            }

            // Each flag must match a whole argument, ignoring case. For example, "/quiet" sets
            // quietMode but "/quiet=1" does not.
            bool update = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/UPDATE".ToLower())));
            bool restart = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/Restart".ToLower())));
            bool quietMode = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/Quiet".ToLower())));
            bool skipDb = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/SkipDb".ToLower())));
            bool installLast = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/InstallLastFix".ToLower())));
            bool fromCloud = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/FromCloud".ToLower())));
            // The matched value still carries its "/LogPath=" prefix here.
            string logPath = startParams.FirstOrDefault(a => a.ToLower().StartsWith("/LogPath=".ToLower()));

            // Necessario perchè in fase di ricerca del percorso effettivo trova c:\program invece di c:\program files.
            if (!String.IsNullOrWhiteSpace(logPath))
            {
                // A quoted /LogPath="c:\" reaches the program as /LogPath=c:" because the
                // backslash escapes the closing quote; this maps it back to c:\.
                if (logPath.ToLower() == "/LogPath=".ToLower() + "c:\"")
                {
                    logPath = @"c:\";
                }
                else
                {
                    // The whole argument is lowercased before the prefix is removed, so the stored
                    // path is lowercase.
                    logPath = logPath.ToLower().Replace("/LogPath=".ToLower(), "");

                    // A null log path makes InitLog fall back to the AppData folder.
                    if (logPath.ToLower() == @"c:\program" || logPath.ToLower() == @"c:\programmi")
                        logPath = null;
                }

            }

            bool installPackage = (!String.IsNullOrWhiteSpace(startParams.FirstOrDefault(a => a.ToLower() == "/InstallPackage".ToLower())));
            string packagePath = startParams.FirstOrDefault(a => a.ToLower().StartsWith("/Package=".ToLower()));

            if (!String.IsNullOrWhiteSpace(packagePath))
            {
                // The package path is lowercased the same way.
                packagePath = packagePath.ToLower().Replace("/Package=".ToLower(), "");
            }

            var mode = new ExecutionMode();

            // If both /Update and /Restart are given, Restart wins because it is assigned last. If
            // neither is given, Action keeps the ExecutionMode default.
            if (update) mode.Action = UpdateActionEnum.Update;
            if (restart) mode.Action = UpdateActionEnum.Restart;
            mode.QuietMode = quietMode;
            mode.SkipDB = skipDb;
            mode.InstallLastFix = installLast;
            mode.LogPath = logPath;
            mode.CloudAutoUpdate = fromCloud;
            mode.InstallPackage = installPackage;
            mode.PackagePath = packagePath;

            return mode;
        }

        /// <summary>
        /// Inizializza e restituisce il log
        /// </summary>
        private static ILogHelper InitLog(string[] args, ExecutionMode mode)
        {
            // ----------------------
            // Log path
            // ----------------------

            string logPath = null;

            // An explicit log folder has its whole tree created. Otherwise the log goes to a fixed
            // subfolder of the AppData folder.
            if (!String.IsNullOrWhiteSpace(mode.LogPath))
            {
                logPath = Path.Combine(mode.LogPath, "UpdateManager.txt");
                SetupHelper.FolderCreate(mode.LogPath, FolderCreateEnum.CreateTree);
            }
            else
            {
                logPath = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "UpdateManager.txt");
                SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex"), FolderCreateEnum.SkipIfExists);
            }

            // ----------------------
            // Initialize Log
            // ----------------------

            var append = args.FirstOrDefault(a => a == "/RESTART") != null;
            // The append flag is set only by the exact, case-sensitive argument /RESTART.
            var log = new FileLogHelper(logPath, append);

            log.Write("Avvio UpdateManager", LogLevel.SectionTitle);
            log.Write($"Assembly:\t{Assembly.GetExecutingAssembly().Location}");
            log.Write($"PID:\t{System.Diagnostics.Process.GetCurrentProcess().Id}");
            log.Write($"Args:\t{string.Join(" ", args)}");
            log.Write($"Action:\t{mode.Action.ToString()}");
            log.Write($"IsAdmin:\t{SystemHelper.IsAdmin}");
            log.Write($"Quiet Mode:\t{mode.QuietMode.ToString()}");
            log.Write($"Install Last Fix:\t{mode.InstallLastFix.ToString()}");

            // System information is written only for a fresh log, so a restarted run does not
            // repeat it.
            if (!append)
            {
                log.Write("Informazioni di sistema", LogLevel.SectionTitle);
                log.Write(SetupHelper.GetSystemInformation(), LogLevel.Detail);
            }

            return log;
        }

        #region KillOtherUpdateManager

        /// <summary>
        /// Termina eventuali altri programmi UpdateManager
        /// </summary>
        private static void KillOtherUpdateManager(ILogHelper log)
        {
            // Each kill is logged with the killed process id. An exception from Kill propagates to
            // MainCore's catch.
            var current = System.Diagnostics.Process.GetCurrentProcess();

            foreach (var process in System.Diagnostics.Process.GetProcessesByName(current.ProcessName))
            {
                if (process.Id != current.Id)
                {
                    process.Kill();
                    log.Write($"Processo {process.Id} terminato");
                }
            }
        }

        #endregion

        #region InstallPackage

        private static void InstallPackage(UpdateManager manager)
        {
            try
            {
                // Captures the current synchronization context so Message updates can be posted
                // through it while the main thread is blocked in WaitOne.
                var syncContext = AsyncOperationManager.CreateOperation(null);
                var cancellationToken = CancellationToken.None;

                // The manual-reset handle is set by either completion callback. stopException
                // carries a failure out of the callback to this thread.
                var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                Exception stopException = null;

                // Each change of the entity's Message property is copied into the log.
                PropertyChangedEventHandler handler = (sender, e) =>
                {
                    if (e.PropertyName == "Message")
                        ThreadPoolHelper.SafePost(syncContext, x =>
                        {
                            manager.Log.Write(manager.Entity.Message);
                        }, null);
                };

                manager.Entity.PropertyChanged += handler;

                manager.InstallPackageAsync
                (
                    cancellationToken,
                    () =>
                    {
                        ewh.Set();
                    },
                    (ex) =>
                    {
                        stopException = ex;
                        ewh.Set();
                    }
                );

                // No timeout: the thread waits until one of the two callbacks sets the handle.
                ewh.WaitOne();
                // The handler is detached before exiting so late Message changes are not logged.
                manager.Entity.PropertyChanged -= handler;

                if (stopException != null)
                {
                    manager.Log.Write("Esecuzione fallita, dettagli: " + stopException.Message, LogLevel.Error);
                    // Environment.Exit ends the process here, so control never returns to
                    // MainCore. The exit code is 1 on failure and 0 on success.
                    Environment.Exit(1);
                }
                else
                {
                    manager.Log.Write("Esecuzione in quiet mode terminata");
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // An exception while starting the install also ends with exit code 1.
                manager.Log.Write("Esecuzione in QuietMode fallita");
                manager.Log.Write(ExceptionHelper.ToString(ex));

                Environment.Exit(1);
            }
        }

        #endregion

        #region RunInQuietMode

        /// <summary>
        /// Esegue le operazioni di aggiornamento dei fix senza interfaccia utente e termina.
        /// </summary>
        private static void RunInQuietMode(UpdateManager manager)
        {
            try
            {
                var syncContext = AsyncOperationManager.CreateOperation(null);
                var cancellationToken = CancellationToken.None;

                // Returns without exiting, so MainCore can go on to InstallPackage or simply
                // finish.
                if (manager.Entity.Action == UpdateActionEnum.None)
                {
                    manager.Log.Write("Non è stata indicata alcuna azione valida", LogLevel.Info);
                    manager.Log.Write("Esecuzione terminata, nessuna operazione è stata eseguita", LogLevel.Info);

                    return;
                }

                var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                Exception lastException = null;

                PropertyChangedEventHandler handler = (sender, e) =>
                {
                    if (e.PropertyName == "Message")
                        ThreadPoolHelper.SafePost(syncContext, x =>
                        {
                            manager.Log.Write(manager.Entity.Message);
                        }, null);
                };

                manager.Entity.PropertyChanged += handler;

                // Runs in two stages. The first DoActionAsync performs the current action, and its
                // completion is posted back. If the entity's Action is then Execute, a second
                // DoActionAsync runs before the handle is set. For example, Update followed by
                // Execute makes two calls; any other next action ends after one.
                manager.DoActionAsync(cancellationToken, () =>
                {
                    ThreadPoolHelper.SafePost(syncContext, x =>
                    {
                        try
                        {
                            manager.Log.Write("Prossima azione da eseguire: " + manager.Entity.Action.ToString());

                            if (manager.Entity.Action == UpdateActionEnum.Execute)
                            {
                                manager.DoActionAsync(cancellationToken,
                                    () =>
                                    {
                                        manager.Log.Write("Esecuzione terminata: " + manager.Entity.Message);
                                        ewh.Set();
                                    },
                                    ex =>
                                    {
                                        manager.Log.Write("Esecuzione fallita, ultimo messaggio: " + manager.Entity.Message);
                                        lastException = ex;

                                        ewh.Set();
                                    });
                            }
                            else
                            {
                                manager.Log.Write("Esecuzione terminata: " + manager.Entity.Message);
                                ewh.Set();
                            }
                        }
                        catch (Exception ex)
                        {
                            lastException = ex;
                            ewh.Set();
                        }
                    }, null);
                },
                    ex =>
                    {
                        manager.Log.Write("Esecuzione fallita, ultimo messaggio: " + manager.Entity.Message);
                        lastException = ex;

                        ewh.Set();
                    }
                );

                // lastException may come from any of the three failure paths above.
                ewh.WaitOne();
                manager.Entity.PropertyChanged -= handler;

                if (lastException != null)
                {
                    manager.Log.Write("Esecuzione fallita, dettagli: " + lastException.Message, LogLevel.Error);
                    Environment.Exit(1);
                }
                else
                {
                    manager.Log.Write("Esecuzione in quiet mode terminata");
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                manager.Log.Write("Esecuzione in QuietMode fallita");
                manager.Log.Write(ExceptionHelper.ToString(ex));

                Environment.Exit(1);
            }
        }

        #endregion

        #region Attach all missed event for debug

        private static void Attach()
        {
            // The resolver supplies dependencies embedded in this executable. UnhandledException
            // and the dispatcher callback both report errors with a message box.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            DispatcherExt.SetExceptionCallback((ex) =>
            {
                MessageBox.Show(ExceptionHelper.ToString(ex));
            });
        }

        /// <summary>
        /// Maps a request such as "Foo, Version=…, Culture=neutral" to the embedded resource
        /// "UpdateManager.Dependencies.Foo.dll". It returns null when no such resource exists, so
        /// normal load failure proceeds.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            string assemblyName = args.Name.Substring(0, args.Name.IndexOf(","));
            Stream dllStream = thisAssembly.GetManifestResourceStream("UpdateManager.Dependencies." + assemblyName + ".dll");

            if (dllStream == null)
                return null;

            // The assembly is loaded from an in-memory byte array rather than from a file path.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            dllStream.CopyTo(memoryStream);

            return Assembly.Load(memoryStream.ToArray());
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Nothing is shown unless a WPF Application exists and its dispatcher is not shutting
            // down. In quiet or package mode no App is created, so these errors are not displayed.
            if (Application.Current == null || Application.Current.Dispatcher.HasShutdownStarted || Application.Current.Dispatcher.HasShutdownFinished)
                return;

            // The box is shown asynchronously on the UI thread. Any failure while showing it is
            // swallowed.
            Application.Current.Dispatcher.SafeBeginInvoke(new Action(() =>
            {
                try
                {
                    var ex = e.ExceptionObject as Exception;

                    if (ex != null)
                        MessageBox.Show("Errore: " + ex.Message + "\n" + ex.StackTrace);
                    else
                        MessageBox.Show("Errore: " + Convert.ToString(e.ExceptionObject));
                }
                catch
                {
                    // non visibile, inutile segnalare all'utente
                }
            }));
        }
        #endregion
    }
}
