using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Drives the launcher: holds the bindable SetupEntity and installs, updates or uninstalls the
    /// client. Install and update download the client files from the application server named in
    /// the entity, in parts, into InstallDir; uninstall removes what the install left.
    /// </summary>
    public class SetupManager
    {
        #region Constants

        /// <summary>
        /// Client programs the install downloads into InstallDir.
        /// </summary>
        private const string PRODUCT_EXE = "Onda.exe";
        private const string CONFIGURATOR_EXE = "Configurator.exe";
        private const string CONFIGURATOR_NAME = "Configurator";

        private const string SERVER_SETTING = "Server";
        private const string MODE_SETTING = "Mode";
        private const string TIMEOUT_SETTING = "ConnectionTimeout";

        #endregion

        #region Fields

        private ILogHelper mLogHelper;
        private AsyncOperation mAsyncOperation;

        #endregion

        #region Constructors

        public SetupManager(ILogHelper logHelper)
        {
            mLogHelper = logHelper;
            Entity = new SetupEntity();
        }

        #endregion

        #region Properties

        public SetupEntity Entity { get; private set; }

        public ILogHelper Log
        {
            get { return mLogHelper; }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Checks the data of the setup window; the errors are shown to the user and false is
        /// returned.
        /// </summary>
        public bool ActionValidateEntity()
        {
            var errors = new List<string>();

            if (string.IsNullOrWhiteSpace(Entity.Prodotto))
                errors.Add("Specificare il nome del prodotto");

            // "<Nome Server>" is the placeholder the entity starts with.
            if (string.IsNullOrWhiteSpace(Entity.WebSiteUrl) || Entity.WebSiteUrl.Trim() == "<Nome Server>")
                errors.Add("Specificare il nome del server");

            if (string.IsNullOrWhiteSpace(Entity.InstallDir) || !Path.IsPathRooted(Entity.InstallDir))
                errors.Add("Specificare un percorso completo per la cartella di installazione");

            if (Entity.Timeout <= 0)
                errors.Add("Il timeout deve essere maggiore di zero");

            if (errors.Count > 0)
            {
                mLogHelper.Write("Dati di installazione non validi: " + string.Join("; ", errors), LogLevel.Warning);
                MessageBox.Show(string.Join(Environment.NewLine, errors), "Attenzione", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick the install folder; cancelling leaves InstallDir as it is.
        /// </summary>
        public void ActionChoosePath()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = "Selezionare la cartella di installazione";
                dialog.ShowNewFolderButton = true;
                if (Directory.Exists(Entity.InstallDir))
                    dialog.SelectedPath = Entity.InstallDir;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    Entity.InstallDir = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Runs the entity's action on a worker thread. callback or exceptionCallback is posted
        /// back to the calling (UI) thread; once the token is cancelled neither is called.
        /// </summary>
        public void DoActionAsync(Action callback, Action<Exception> exceptionCallback, CancellationToken cancellationToken)
        {
            mAsyncOperation = AsyncOperationManager.CreateOperation(null);
            ThreadPoolHelper.QueueUserWorkItem(arg =>
            {
                try
                {
                    switch (Entity.Action)
                    {
                        case LauncherActionEnum.Install:
                            Install(cancellationToken);
                            break;
                        case LauncherActionEnum.Update:
                        case LauncherActionEnum.Restart:
                            Update(cancellationToken);
                            break;
                        case LauncherActionEnum.Uninstall:
                            Uninstall();
                            break;
                    }

                    mAsyncOperation.SafePost(callback, exceptionCallback, cancellationToken);
                }
                catch (Exception ex)
                {
                    mLogHelper.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                    Entity.PercentageIndeterminate = false;
                    Entity.Message = "Operazione non riuscita";
                    mAsyncOperation.SafePost(() => exceptionCallback(ex), exceptionCallback, cancellationToken);
                }
            }, null);
        }

        #endregion

        #region Install, update, uninstall

        private void Install(CancellationToken cancellationToken)
        {
            mLogHelper.Write("Installazione in " + Entity.InstallDir, LogLevel.SectionTitle);
            SetupHelper.FolderCreate(Entity.InstallDir, FolderCreateEnum.SkipIfExists);

            DownloadClientFiles(cancellationToken);
            CopyLauncher();
            UpdateClientConfigs();
            InstallPrerequisites();
            CreateShortcuts();
            AddInstallerSettings();

            Entity.Message = "Installazione completata";
            mLogHelper.Write("Installazione completata", LogLevel.Info);
            StartProduct();
        }

        /// <summary>
        /// The launcher of an update runs from the client folder, so that is the folder updated;
        /// the server and the connection mode are read from the client's own configuration.
        /// </summary>
        private void Update(CancellationToken cancellationToken)
        {
            SetInstalledFolder();
            ReadClientConfig();
            mLogHelper.Write("Aggiornamento di " + Entity.InstallDir, LogLevel.SectionTitle);

            DownloadClientFiles(cancellationToken);
            // A downloaded configuration would bring the server's values back, so they are
            // written again.
            UpdateClientConfigs();

            UpgradeInfo upgradeInfo = Entity.UpgradeInfo ?? new UpgradeInfo();
            if (upgradeInfo.UpdatePrerequisite)
                InstallPrerequisites();
            if (upgradeInfo.SetShortcut)
                CreateShortcuts();
            if (upgradeInfo.InstallerSettings)
                AddInstallerSettings();

            Entity.Message = "Aggiornamento completato";
            mLogHelper.Write("Aggiornamento completato", LogLevel.Info);
            StartProduct();
        }

        /// <summary>
        /// The launcher of an uninstall runs from the install folder: the folder is removed by a
        /// command that starts a few seconds later, when the launcher has ended.
        /// </summary>
        private void Uninstall()
        {
            SetInstalledFolder();
            mLogHelper.Write("Disinstallazione di " + Entity.InstallDir, LogLevel.SectionTitle);
            Entity.PercentageIndeterminate = true;
            Entity.Message = "Disinstallazione in corso...";

            SetupHelper.KillOndaProcesses(Entity.InstallDir, Path.GetFileNameWithoutExtension(Const.LAUNCHER_EXE));
            RemoveShortcuts();
            SetupHelper.RemoveInstallerSettings(Entity.Prodotto);
            ProcessHelper.ExecuteCmd(string.Format("rmdir /s /q \"{0}\"", Entity.InstallDir.TrimEnd(Path.DirectorySeparatorChar)), 5);

            Entity.PercentageIndeterminate = false;
            Entity.Message = "Disinstallazione completata";
            mLogHelper.Write("Disinstallazione completata", LogLevel.Info);
        }

        /// <summary>
        /// InstallDir is Program Files\Pellarex\&lt;Prodotto&gt;, so the installed product is named
        /// after the launcher's folder.
        /// </summary>
        private void SetInstalledFolder()
        {
            Entity.InstallDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            Entity.Prodotto = new DirectoryInfo(Entity.InstallDir).Name;
        }

        #endregion

        #region Download

        /// <summary>
        /// Connects to the server, lists the client files and downloads the ones missing or with
        /// another date in InstallDir. Files only the client has are left alone.
        /// </summary>
        private void DownloadClientFiles(CancellationToken cancellationToken)
        {
            Entity.PercentageIndeterminate = true;
            Entity.Message = "Connessione al server " + Entity.WebSiteUrl + "...";
            mLogHelper.Write(string.Format("Connessione a {0} ({1}), IDCloud {2}", Entity.WebSiteUrl, Entity.ConnectionMode, Entity.IDCloud));
            Wait<bool>((done, fail) => WCFHelper.InitSessionAgentAsync(Entity, () => done(true), fail));
            mLogHelper.Write("Modalità di connessione: " + Entity.ConnectionMode);

            Entity.Message = "Lettura dei file da installare...";
            ClientTypeEnum clientType = Entity.Is64BitOperatingSystem ? ClientTypeEnum.Bit64 : ClientTypeEnum.Bit32;
            // A private cloud (IDCloud above 1) has its own list and its own files.
            List<FileEntry> serverFiles = Entity.IDCloud > 1
                ? Wait<List<FileEntry>>((done, fail) => WCFHelper.GetAllPrivateCloudFileEntries4Async(new SetupClientInfo() { IDCloud = Entity.IDCloud, ClientType = clientType }, done, fail))
                : Wait<List<FileEntry>>((done, fail) => WCFHelper.GetAllFileEntries4Async(clientType, done, fail));
            if (serverFiles == null || serverFiles.Count == 0)
                throw new InvalidOperationException("Il server " + Entity.WebSiteUrl + " non ha restituito alcun file da installare");

            List<FileEntry> localFiles = SetupHelper.GetFileEntries(Entity.InstallDir);
            List<FileEntry> files = SetupHelper.CompareFiles(serverFiles, localFiles)
                .Where(a => a.State == FileEntryState.Added || a.State == FileEntryState.Modified)
                .ToList();
            mLogHelper.Write(string.Format("File sul server: {0}, da scaricare: {1}", serverFiles.Count, files.Count));

            Entity.TotalParts = Math.Max(1, files.Sum(a => Math.Max(1, a.Parts)));
            Entity.Percentage = 0;
            Entity.PercentageIndeterminate = false;

            string runningLauncher = Assembly.GetExecutingAssembly().Location;
            foreach (FileEntry file in files)
            {
                cancellationToken.ThrowIfCancellationRequested();

                string path = Path.Combine(Entity.InstallDir, file.RelativeFileName);
                if (string.Equals(Path.GetFullPath(path), runningLauncher, StringComparison.OrdinalIgnoreCase))
                {
                    // The running launcher cannot be overwritten.
                    mLogHelper.Write("File in uso, non aggiornato: " + file.RelativeFileName, LogLevel.Warning);
                    Entity.Percentage += Math.Max(1, file.Parts);
                    continue;
                }

                Entity.Message = "Download " + file.RelativeFileName;
                mLogHelper.Write(file.RelativeFileName, LogLevel.Detail);
                SetupHelper.FolderCreate(Path.GetDirectoryName(path), FolderCreateEnum.SkipIfExists);
                if (File.Exists(path))
                    SetupHelper.RemoveReadOnlyAttribute(path);

                if (file.Parts == 0)
                {
                    File.WriteAllBytes(path, new byte[0]);
                    Entity.Percentage += 1;
                }
                else
                {
                    // Parts are 1-based and must be saved in order: part 1 creates the file.
                    for (int part = 1; part <= file.Parts; part++)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        BinaryFileEntity binary = Entity.IDCloud > 1
                            ? Wait<BinaryFileEntity>((done, fail) => WCFHelper.GetBinaryFileEntity4Async(Entity.IDCloud, file, part, done, fail))
                            : Wait<BinaryFileEntity>((done, fail) => WCFHelper.GetBinaryFileEntity4Async(file, part, done, fail));
                        if (binary == null)
                            throw new InvalidOperationException(string.Format("Parte {0} di {1} del file {2} non ricevuta", part, file.Parts, file.RelativeFileName));
                        binary.SaveToDisk(path);
                        Entity.Percentage += 1;
                    }
                }

                // The client compares its files with the server's by date, so the file takes the
                // server's date.
                File.SetLastWriteTimeUtc(path, file.LastWriteTimeUtc);
            }

            Entity.Percentage = Entity.TotalParts;
        }

        /// <summary>
        /// Blocks the worker thread until the asynchronous call answers, at most Timeout seconds.
        /// An exception reported by the call is thrown here.
        /// </summary>
        private T Wait<T>(Action<Action<T>, Action<Exception>> call)
        {
            T result = default(T);
            Exception error = null;
            // Not disposed: an answer arriving after the timeout still sets it.
            var ewh = new ManualResetEvent(false);
            call(value =>
            {
                result = value;
                ewh.Set();
            }, ex =>
            {
                error = ex;
                ewh.Set();
            });

            if (!ewh.WaitOne(TimeSpan.FromSeconds(Entity.Timeout)))
                throw new TimeoutException(string.Format("Il server {0} non ha risposto entro {1} secondi", Entity.WebSiteUrl, Entity.Timeout));

            if (error != null)
                throw error;
            return result;
        }

        #endregion

        #region Client configuration

        /// <summary>
        /// Without a launcher in InstallDir the installed client could neither be updated nor
        /// uninstalled, so the running one is copied there.
        /// </summary>
        private void CopyLauncher()
        {
            string target = Path.Combine(Entity.InstallDir, Const.LAUNCHER_EXE);
            if (!File.Exists(target))
            {
                mLogHelper.Write("Copia di " + Const.LAUNCHER_EXE);
                SetupHelper.FileCopy(Assembly.GetExecutingAssembly().Location, target, false);
            }
        }

        /// <summary>
        /// Points the client programs at the server, with the connection mode that worked.
        /// </summary>
        private void UpdateClientConfigs()
        {
            var elements = new List<ConfigElement>()
            {
                new ConfigElement(SERVER_SETTING, Entity.WebSiteUrl, ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.CreateOrModify),
                new ConfigElement(MODE_SETTING, Entity.ConnectionMode.ToString(), ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.CreateOrModify),
                new ConfigElement(TIMEOUT_SETTING, Entity.Timeout.ToString(), ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.CreateOrModify),
            };

            foreach (string exe in new[] { PRODUCT_EXE, CONFIGURATOR_EXE })
            {
                string configFile = Path.Combine(Entity.InstallDir, exe + ".config");
                if (File.Exists(configFile))
                {
                    mLogHelper.Write("Aggiornamento configurazione " + configFile);
                    SetupHelper.UpdateAppConfig(configFile, Entity.InstallDir, elements);
                }
            }
        }

        /// <summary>
        /// Reads the server, the connection mode and the timeout the installed client uses: from
        /// the configuration of the program that started the launcher, else from the client's.
        /// </summary>
        private void ReadClientConfig()
        {
            string configFile = Path.Combine(Entity.InstallDir, PRODUCT_EXE + ".config");
            if (!string.IsNullOrWhiteSpace(Entity.ProductToLaunch) && File.Exists(Path.Combine(Entity.InstallDir, Entity.ProductToLaunch.Trim('"', ' ') + ".config")))
                configFile = Path.Combine(Entity.InstallDir, Entity.ProductToLaunch.Trim('"', ' ') + ".config");
            if (!File.Exists(configFile))
                throw new FileNotFoundException("Configurazione del client non trovata", configFile);

            var map = new ExeConfigurationFileMap() { ExeConfigFilename = configFile };
            var settings = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings;

            if (settings[SERVER_SETTING] != null)
                Entity.WebSiteUrl = settings[SERVER_SETTING].Value;

            ConnectionMode mode;
            if (settings[MODE_SETTING] != null && Enum.TryParse(settings[MODE_SETTING].Value, out mode))
                Entity.ConnectionMode = mode;

            int timeout;
            if (settings[TIMEOUT_SETTING] != null && int.TryParse(settings[TIMEOUT_SETTING].Value, out timeout) && timeout > 0)
                Entity.Timeout = timeout;
        }

        #endregion

        #region Prerequisites, shortcuts, installed programs

        /// <summary>
        /// Runs the installers the server sends in Prerequisites\64 Bit or Prerequisites\32 Bit.
        /// </summary>
        private void InstallPrerequisites()
        {
            string folder = Path.Combine(Entity.InstallDir, "Prerequisites", Entity.Is64BitOperatingSystem ? "64 Bit" : "32 Bit");
            if (!Directory.Exists(folder))
                return;

            mLogHelper.Write("Installazione prerequisiti", LogLevel.SectionTitle);
            Entity.PercentageIndeterminate = true;
            foreach (string file in Directory.GetFiles(folder))
            {
                string extension = Path.GetExtension(file).ToLower();
                string cmdline;
                if (extension == ".msi")
                    cmdline = string.Format("msiexec /i \"{0}\" /qn UPGRADE=1 /norestart", file);
                else if (extension == ".exe")
                    cmdline = string.Format("\"\"{0}\" /silent /install\"", file);
                else
                    continue;

                Entity.Message = "Installazione " + Path.GetFileName(file);
                ProcessHelperResult result = ProcessHelper.ExecuteCmdWithOutputLog(cmdline);
                mLogHelper.Write(string.Format("{0}: codice {1}", Path.GetFileName(file), result.ExitCode), result.ExitCode == 0 ? LogLevel.Info : LogLevel.Warning);
            }
            Entity.PercentageIndeterminate = false;
        }

        private void CreateShortcuts()
        {
            mLogHelper.Write("Creazione collegamenti", LogLevel.SectionTitle);
            string productExe = Path.Combine(Entity.InstallDir, PRODUCT_EXE);
            string configuratorExe = Path.Combine(Entity.InstallDir, CONFIGURATOR_EXE);

            foreach (string folder in GetShortcutFolders())
            {
                SetupHelper.CreateShortcut(Entity.Prodotto, productExe, productExe, folder);
                if (File.Exists(configuratorExe))
                    SetupHelper.CreateShortcut(CONFIGURATOR_NAME, configuratorExe, configuratorExe, folder);
            }
        }

        private void RemoveShortcuts()
        {
            foreach (string folder in GetShortcutFolders())
            {
                SetupHelper.RemoveShortcut(Entity.Prodotto, folder);
                SetupHelper.RemoveShortcut(CONFIGURATOR_NAME, folder);
            }
        }

        /// <summary>
        /// Both folders are relative to the user's special folders they are combined with.
        /// </summary>
        private static IEnumerable<string> GetShortcutFolders()
        {
            yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), Const.DESKTOP_FOLDER);
            yield return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu), Const.START_MENU_FOLDER);
        }

        /// <summary>
        /// Lists the client among the installed programs; its uninstall runs the launcher.
        /// </summary>
        private void AddInstallerSettings()
        {
            string launcher = Path.Combine(Entity.InstallDir, Const.LAUNCHER_EXE);
            SetupHelper.AddInstallerSettings(new InstallerSetting()
            {
                DisplayName = Entity.Prodotto,
                DisplayIcon = Path.Combine(Entity.InstallDir, PRODUCT_EXE),
                InstallLocation = Entity.InstallDir,
                InstallDate = DateTime.Now.ToString("yyyyMMdd"),
                Publisher = "Pellarex",
                UninstallString = string.Format("\"{0}\" {1}", launcher, Const.APP_UNINSTALL),
                NoModify = "1",
                NoRepair = "1",
            });
        }

        /// <summary>
        /// Starts the program the launcher was called for, the client itself when none was named.
        /// </summary>
        private void StartProduct()
        {
            string product = string.IsNullOrWhiteSpace(Entity.ProductToLaunch) ? PRODUCT_EXE : Entity.ProductToLaunch.Trim('"', ' ');
            string path = Path.IsPathRooted(product) ? product : Path.Combine(Entity.InstallDir, product);
            if (!File.Exists(path))
            {
                mLogHelper.Write("Programma da avviare non trovato: " + path, LogLevel.Warning);
                return;
            }

            mLogHelper.Write("Avvio " + path);
            ProcessHelper.RunProcess(path, Entity.InstallDir, null);
        }

        #endregion
    }
}
