using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Win32;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Operazioni di installazione e aggiornamento: file e cartelle, file di configurazione,
    /// collegamenti, servizi Windows, IIS, firewall e registrazione del prodotto fra i programmi
    /// installati. System tools (sc, net, iisreset, netsh, dism, tzutil, InstallUtil) are run
    /// through ProcessHelper, so their output ends up in the log.
    /// </summary>
    public static class SetupHelper
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private const string DefaultTimeZone = "W. Europe Standard Time";

        #region Cartelle

        /// <summary>
        /// Crea la cartella con tutte le cartelle mancanti del percorso. DeleteIfExists first
        /// removes an existing folder with all its content, so the folder is left empty;
        /// SkipIfExists and CreateTree leave an existing folder as it is.
        /// </summary>
        public static void FolderCreate(string path, FolderCreateEnum mode = FolderCreateEnum.SkipIfExists)
        {
            if (Directory.Exists(path))
            {
                if (mode != FolderCreateEnum.DeleteIfExists)
                {
                    return;
                }

                FolderDelete(path);
            }

            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Cancella la cartella con tutto il contenuto, also read-only files. A missing folder is
        /// ignored.
        /// </summary>
        public static void FolderDelete(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }

            RemoveReadOnlyAttribute(path);
            Directory.Delete(path, true);
        }

        /// <summary>
        /// Copia ricorsivamente la cartella, overwriting files already in destination. An
        /// exclusion is a file or folder name, a path relative to source, or a full path.
        /// </summary>
        public static void FolderCopy(string source, string destination, List<string> exclusions = null)
        {
            FolderCopyCore(source, source, destination, exclusions ?? new List<string>());
        }

        private static void FolderCopyCore(string root, string source, string destination, List<string> exclusions)
        {
            Directory.CreateDirectory(destination);
            foreach (var file in Directory.GetFiles(source))
            {
                if (!IsExcluded(root, file, exclusions))
                {
                    FileCopy(file, Path.Combine(destination, Path.GetFileName(file)), true);
                }
            }

            foreach (var folder in Directory.GetDirectories(source))
            {
                if (!IsExcluded(root, folder, exclusions))
                {
                    FolderCopyCore(root, folder, Path.Combine(destination, Path.GetFileName(folder)), exclusions);
                }
            }
        }

        /// <summary>
        /// Toglie l'attributo di sola lettura dal file, or from the folder and everything inside it.
        /// </summary>
        public static void RemoveReadOnlyAttribute(string path)
        {
            if (File.Exists(path))
            {
                var attributes = File.GetAttributes(path);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
                }
            }
            else if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path);
                directory.Attributes &= ~FileAttributes.ReadOnly;
                foreach (var file in directory.GetFiles("*", SearchOption.AllDirectories))
                {
                    file.Attributes &= ~FileAttributes.ReadOnly;
                }

                foreach (var folder in directory.GetDirectories("*", SearchOption.AllDirectories))
                {
                    folder.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
        }

        #endregion

        #region File

        /// <summary>
        /// Copia il file creando la cartella di destinazione. When destination is an existing
        /// folder the file keeps its name inside it. Without overwrite an existing file makes
        /// File.Copy throw.
        /// </summary>
        public static void FileCopy(string source, string destination, bool overwrite)
        {
            if (Directory.Exists(destination))
            {
                destination = Path.Combine(destination, Path.GetFileName(source));
            }

            string folder = Path.GetDirectoryName(destination);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            if (overwrite && File.Exists(destination))
            {
                RemoveReadOnlyAttribute(destination);
            }

            File.Copy(source, destination, overwrite);
        }

        /// <summary>
        /// Cancella il file, also when read-only. A missing file is ignored.
        /// </summary>
        public static void FileDelete(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }

            RemoveReadOnlyAttribute(path);
            File.Delete(path);
        }

        /// <summary>
        /// Sposta il file, replacing a file already at destination.
        /// </summary>
        public static void FileMove(string source, string destination)
        {
            string folder = Path.GetDirectoryName(destination);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            FileDelete(destination);
            File.Move(source, destination);
        }

        /// <summary>
        /// Elenco ricorsivo dei file della cartella, with paths relative to it. Excluded folders
        /// and files are given by name, by path relative to the folder, or by full path. A missing
        /// folder gives an empty list.
        /// </summary>
        public static List<FileEntry> GetFileEntries(string folder, List<string> excludeFolders = null, List<string> excludeFiles = null)
        {
            var result = new List<FileEntry>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return result;
            }

            GetFileEntriesCore(folder, folder, excludeFolders ?? new List<string>(), excludeFiles ?? new List<string>(), result);
            return result;
        }

        private static void GetFileEntriesCore(string root, string folder, List<string> excludeFolders, List<string> excludeFiles, List<FileEntry> result)
        {
            foreach (var file in Directory.GetFiles(folder))
            {
                if (!IsExcluded(root, file, excludeFiles))
                {
                    result.Add(new FileEntry(file, root));
                }
            }

            foreach (var subFolder in Directory.GetDirectories(folder))
            {
                if (!IsExcluded(root, subFolder, excludeFolders))
                {
                    GetFileEntriesCore(root, subFolder, excludeFolders, excludeFiles, result);
                }
            }
        }

        private static bool IsExcluded(string root, string path, List<string> exclusions)
        {
            if (exclusions == null || exclusions.Count == 0)
            {
                return false;
            }

            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            string relativePath = fullPath.Substring(Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar).Length).TrimStart(Path.DirectorySeparatorChar);
            string name = Path.GetFileName(fullPath);
            foreach (var exclusion in exclusions.Where(a => !string.IsNullOrEmpty(a)))
            {
                string item = exclusion.TrimEnd(Path.DirectorySeparatorChar);
                if (string.Equals(item, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(item, relativePath, StringComparison.OrdinalIgnoreCase)
                    || (Path.IsPathRooted(item) && string.Equals(Path.GetFullPath(item).TrimEnd(Path.DirectorySeparatorChar), fullPath, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// File di newFiles da aggiornare rispetto a existingFiles, matched by relative path
        /// without regard to case: Added when missing, Modified when the last write time differs.
        /// Files present only in existingFiles are listed as Deleted.
        /// </summary>
        public static List<FileEntry> CompareFiles(List<FileEntry> newFiles, List<FileEntry> existingFiles)
        {
            var result = new List<FileEntry>();
            var existing = new Dictionary<string, FileEntry>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in existingFiles ?? new List<FileEntry>())
            {
                existing[entry.RelativeFileName ?? entry.Name] = entry;
            }

            foreach (var entry in newFiles ?? new List<FileEntry>())
            {
                FileEntry current;
                if (!existing.TryGetValue(entry.RelativeFileName ?? entry.Name, out current))
                {
                    entry.State = FileEntryState.Added;
                    result.Add(entry);
                }
                else if (current.LastWriteTimeUtc != entry.LastWriteTimeUtc)
                {
                    entry.State = FileEntryState.Modified;
                    result.Add(entry);
                }
                existing.Remove(entry.RelativeFileName ?? entry.Name);
            }

            // What only the existing list holds is extra: callers delete or skip it.
            foreach (var entry in existing.Values)
            {
                entry.State = FileEntryState.Deleted;
                result.Add(entry);
            }

            return result;
        }

        #endregion

        #region Collegamenti

        /// <summary>
        /// Crea il collegamento "name.lnk" in folder, through the Windows Script Host shell.
        /// </summary>
        public static void CreateShortcut(string name, string targetPath, string iconPath, string folder)
        {
            Directory.CreateDirectory(folder);
            Type shellType = Type.GetTypeFromProgID("WScript.Shell", true);
            dynamic shell = Activator.CreateInstance(shellType);
            try
            {
                dynamic shortcut = shell.CreateShortcut(Path.Combine(folder, name + ".lnk"));
                shortcut.TargetPath = targetPath;
                shortcut.WorkingDirectory = Path.GetDirectoryName(targetPath);
                shortcut.IconLocation = iconPath;
                shortcut.Save();
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(shell);
            }
        }

        public static void RemoveShortcut(string name, string folder)
        {
            FileDelete(Path.Combine(folder, name + ".lnk"));
        }

        #endregion

        #region Servizi e processi

        public static void StartService(string serviceName)
        {
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("net start \"{0}\"", serviceName));
        }

        public static void StopService(string serviceName)
        {
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("net stop \"{0}\"", serviceName));
        }

        public static void SetServiceStartUpAutomatic(string serviceName)
        {
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("sc config \"{0}\" start= auto", serviceName), true);
        }

        public static void SetServiceStartUpAutomaticDelayed(string serviceName)
        {
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("sc config \"{0}\" start= delayed-auto", serviceName), true);
        }

        /// <summary>
        /// Installa il servizio contenuto nell'eseguibile con InstallUtil of the running framework.
        /// </summary>
        public static void InstallService(string serviceExePath)
        {
            string installUtil = Path.Combine(SystemHelper.GetNetFrameworkFolder(), "InstallUtil.exe");
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("\"\"{0}\" \"{1}\"\"", installUtil, serviceExePath), true);
        }

        /// <summary>
        /// Termina i processi avviati da un eseguibile di folder (and its subfolders), except the
        /// current process and the ones named exceptProcessName. A null folder does nothing.
        /// </summary>
        public static void KillOndaProcesses(string folder, string exceptProcessName)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            int currentId = Process.GetCurrentProcess().Id;
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    if (process.Id == currentId || string.Equals(process.ProcessName, exceptProcessName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string fileName = process.MainModule.FileName;
                    if (fileName.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    {
                        LogHelper.Write("Arresto processo " + fileName);
                        process.Kill();
                        process.WaitForExit();
                    }
                }
                catch (Exception)
                {
                    // Processes of other users or of the system cannot be read, and are not ours.
                }
                finally
                {
                    process.Dispose();
                }
            }
        }

        #endregion

        #region IIS, firewall, fuso orario

        public static void IISStart()
        {
            ProcessHelper.ExecuteCmdWithOutputLog("iisreset /start", true);
        }

        public static void IISStop()
        {
            ProcessHelper.ExecuteCmdWithOutputLog("iisreset /stop", true);
        }

        /// <summary>
        /// Abilita le funzionalità Windows che servono all'application server: IIS with ASP.NET
        /// 4.x and the WCF HTTP/TCP activation through WAS.
        /// </summary>
        public static void IISSetup()
        {
            string[] features =
            {
                "IIS-WebServerRole", "IIS-WebServer", "IIS-CommonHttpFeatures", "IIS-StaticContent", "IIS-DefaultDocument",
                "IIS-HttpErrors", "IIS-ApplicationDevelopment", "IIS-NetFxExtensibility45", "IIS-ASPNET45", "IIS-ISAPIExtensions",
                "IIS-ISAPIFilter", "IIS-RequestFiltering", "IIS-ManagementConsole", "WAS-WindowsActivationService", "WAS-ProcessModel",
                "WAS-ConfigurationAPI", "WCF-HTTP-Activation45", "WCF-TCP-Activation45", "WCF-TCP-PortSharing45",
            };
            var command = new StringBuilder("dism /online /norestart /enable-feature /all");
            foreach (var feature in features)
            {
                command.Append(" /featurename:").Append(feature);
            }

            var result = ProcessHelper.ExecuteCmdWithOutputLog(command.ToString());
            // 3010: the features are enabled and a restart is pending.
            if (result.ExitCode != 0 && result.ExitCode != 3010)
            {
                throw new Exception(string.Format("Abilitazione IIS non riuscita (code: {0})", result.ExitCode));
            }
        }

        public static bool IsFirewallServiceActive()
        {
            var result = ProcessHelper.ExecuteCmdWithOutputLog("sc query MpsSvc");
            return result.ExitCode == 0 && result.Output != null && result.Output.IndexOf("RUNNING", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Aggiunge (sostituendola) la regola del firewall che consente il traffico sulla porta.
        /// </summary>
        public static void AddFirewallRule(string name, int port, FirewallRuleProtocol protocol, FirewallRuleDirection direction)
        {
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("netsh advfirewall firewall delete rule name=\"{0}\"", name));
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("netsh advfirewall firewall add rule name=\"{0}\" dir={1} action=allow protocol={2} localport={3}",
                name, direction.ToString().ToLower(), protocol, port), true);
        }

        /// <summary>
        /// Imposta il fuso orario del server su quello italiano (W. Europe Standard Time).
        /// </summary>
        public static void SetTimeZone()
        {
            ProcessHelper.ExecuteCmdWithOutputLog(string.Format("tzutil /s \"{0}\"", DefaultTimeZone), true);
        }

        #endregion

        #region File di configurazione

        /// <summary>
        /// Impostazioni del Web.config dell'application server (AppServer under the IIS root):
        /// every appSettings entry and the AppConfig database.
        /// </summary>
        public static WebConfigSettings GetWebConfigSettings()
        {
            string file = Path.Combine(SystemHelper.GetWWWRootFolder(), "AppServer", "Web.config");
            XDocument doc = XDocument.Load(file);
            var settings = new WebConfigSettings { AppSettings = new Dictionary<string, string>() };
            foreach (var item in doc.XPathSelectElements("configuration/appSettings/add"))
            {
                var key = item.Attribute("key");
                if (key != null)
                {
                    settings.AppSettings[key.Value] = item.Attribute("value") == null ? null : item.Attribute("value").Value;
                }
            }

            var connection = doc.XPathSelectElement("configuration/connectionStrings/add[@name='AppConfig']");
            if (connection != null && connection.Attribute("connectionString") != null)
            {
                settings.AppConfigDB = ConnectionStringHelper.GetDatabaseInfo(connection.Attribute("connectionString").Value);
            }

            return settings;
        }

        /// <summary>
        /// Applica gli elementi al file di configurazione: CreateOrModify writes the value
        /// (adding the entry when missing), ModifyIfExists writes it only into an existing entry,
        /// Delete removes the entry. With createBackup the file is first copied to "file.bak".
        /// </summary>
        public static void UpdateConfig(string configFile, List<ConfigElement> elements, bool createBackup)
        {
            if (createBackup)
            {
                FileCopy(configFile, configFile + ".bak", true);
            }

            XDocument doc = XDocument.Load(configFile, LoadOptions.PreserveWhitespace);
            foreach (var element in elements)
            {
                ApplyConfigElement(doc, element);
            }

            RemoveReadOnlyAttribute(configFile);
            doc.Save(configFile);
        }

        /// <summary>
        /// Aggiorna l'app.config di un programma installato in setupFolder: the assembly search
        /// paths (where present) point at setupFolder, then the elements are applied.
        /// </summary>
        public static void UpdateAppConfig(string configFile, string setupFolder, List<ConfigElement> elements)
        {
            var all = new List<ConfigElement>
            {
                new ConfigElement(WebConfigSettings.ESTRO_DLL_PATH, setupFolder, ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.ModifyIfExists),
                new ConfigElement(WebConfigSettings.APP_DLL_PATH, setupFolder, ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.ModifyIfExists),
            };
            all.AddRange(elements ?? new List<ConfigElement>());
            UpdateConfig(configFile, all, false);
        }

        /// <summary>
        /// Aggiorna il Web.config dell'application server: assembly search paths at setupFolder,
        /// the AppConfig connection string, then the elements.
        /// </summary>
        public static void UpdateWebConfig(string configFile, string setupFolder, string connectionString, List<ConfigElement> elements)
        {
            var all = new List<ConfigElement>
            {
                new ConfigElement(WebConfigSettings.ESTRO_DLL_PATH, setupFolder, ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.CreateOrModify),
                new ConfigElement(WebConfigSettings.APP_DLL_PATH, setupFolder, ConfigElementTypeEnum.AppSetting, ConfigElementActionEnum.CreateOrModify),
                new ConfigElement("AppConfig", connectionString, ConfigElementTypeEnum.ConnectionString, ConfigElementActionEnum.CreateOrModify),
            };
            all.AddRange(elements ?? new List<ConfigElement>());
            UpdateConfig(configFile, all, false);
        }

        private static void ApplyConfigElement(XDocument doc, ConfigElement element)
        {
            bool isAppSetting = element.Type == ConfigElementTypeEnum.AppSetting;
            string sectionName = isAppSetting ? "appSettings" : "connectionStrings";
            string keyAttribute = isAppSetting ? "key" : "name";
            string valueAttribute = isAppSetting ? "value" : "connectionString";

            XElement configuration = doc.Root;
            XElement section = configuration.Element(sectionName);
            XElement entry = section == null ? null : section.Elements("add").FirstOrDefault(a => (string)a.Attribute(keyAttribute) == element.Key);

            switch (element.Action)
            {
                case ConfigElementActionEnum.Delete:
                    if (entry != null)
                    {
                        entry.Remove();
                    }

                    break;
                case ConfigElementActionEnum.ModifyIfExists:
                    if (entry != null)
                    {
                        entry.SetAttributeValue(valueAttribute, element.Value);
                    }

                    break;
                default:
                    if (entry != null)
                    {
                        entry.SetAttributeValue(valueAttribute, element.Value);
                        break;
                    }

                    if (section == null)
                    {
                        section = new XElement(sectionName);
                        configuration.Add(section);
                    }

                    entry = new XElement("add", new XAttribute(keyAttribute, element.Key), new XAttribute(valueAttribute, element.Value ?? string.Empty));
                    if (!isAppSetting)
                    {
                        entry.Add(new XAttribute("providerName", "System.Data.SqlClient"));
                    }

                    section.Add(entry);
                    break;
            }
        }

        #endregion

        #region Programmi installati

        /// <summary>
        /// Registrazione del prodotto fra i programmi installati (registry Uninstall key named
        /// after the product), or null when it is not installed.
        /// </summary>
        public static InstallerSetting GetInstallerSetting(string productName)
        {
            using (var key = OpenUninstallKey(false))
            using (var product = key == null ? null : key.OpenSubKey(productName))
            {
                if (product == null)
                {
                    return null;
                }

                return new InstallerSetting
                {
                    InstallLocation = product.GetValue("InstallLocation") as string,
                    DisplayName = product.GetValue("DisplayName") as string,
                    DisplayIcon = product.GetValue("DisplayIcon") as string,
                    UninstallString = product.GetValue("UninstallString") as string,
                    QuietUninstallString = product.GetValue("QuietUninstallString") as string,
                    Publisher = product.GetValue("Publisher") as string,
                    URLInfoAbout = product.GetValue("URLInfoAbout") as string,
                    HelpLink = product.GetValue("HelpLink") as string,
                    URLUpdateInfo = product.GetValue("URLUpdateInfo") as string,
                    NoModify = Convert.ToString(product.GetValue("NoModify")),
                    NoRepair = Convert.ToString(product.GetValue("NoRepair")),
                    InstallDate = product.GetValue("InstallDate") as string,
                };
            }
        }

        /// <summary>
        /// Registra il prodotto fra i programmi installati, under its DisplayName. NoModify and
        /// NoRepair are written as DWORD when they hold a number.
        /// </summary>
        public static void AddInstallerSettings(InstallerSetting setting)
        {
            using (var key = OpenUninstallKey(true))
            using (var product = key.CreateSubKey(setting.DisplayName))
            {
                SetRegistryString(product, "InstallLocation", setting.InstallLocation);
                SetRegistryString(product, "DisplayName", setting.DisplayName);
                SetRegistryString(product, "DisplayIcon", setting.DisplayIcon);
                SetRegistryString(product, "UninstallString", setting.UninstallString);
                SetRegistryString(product, "QuietUninstallString", setting.QuietUninstallString);
                SetRegistryString(product, "Publisher", setting.Publisher);
                SetRegistryString(product, "URLInfoAbout", setting.URLInfoAbout);
                SetRegistryString(product, "HelpLink", setting.HelpLink);
                SetRegistryString(product, "URLUpdateInfo", setting.URLUpdateInfo);
                SetRegistryString(product, "InstallDate", setting.InstallDate);
                SetRegistryFlag(product, "NoModify", setting.NoModify);
                SetRegistryFlag(product, "NoRepair", setting.NoRepair);
            }
        }

        public static void RemoveInstallerSettings(string productName)
        {
            using (var key = OpenUninstallKey(true))
            {
                if (key != null && key.OpenSubKey(productName) != null)
                {
                    key.DeleteSubKeyTree(productName);
                }
            }
        }

        private static RegistryKey OpenUninstallKey(bool writable)
        {
            var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            {
                return writable ? machine.CreateSubKey(UninstallKey) : machine.OpenSubKey(UninstallKey);
            }
        }

        private static void SetRegistryString(RegistryKey key, string name, string value)
        {
            if (value != null)
            {
                key.SetValue(name, value, RegistryValueKind.String);
            }
        }

        private static void SetRegistryFlag(RegistryKey key, string name, string value)
        {
            int number;
            if (int.TryParse(value, out number))
            {
                key.SetValue(name, number, RegistryValueKind.DWord);
            }
            else
            {
                SetRegistryString(key, name, value);
            }
        }

        #endregion

        #region Informazioni di sistema

        /// <summary>
        /// Nome e versione del sistema operativo, e.g. "Windows 10 Pro (10.0.19045)"; the plain
        /// Environment.OSVersion text where the registry does not name the product.
        /// </summary>
        public static string ReadOSVersion()
        {
            try
            {
                var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
                using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (var key = machine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    string product = key == null ? null : key.GetValue("ProductName") as string;
                    if (!string.IsNullOrEmpty(product))
                    {
                        return string.Format("{0} ({1})", product, Environment.OSVersion.Version);
                    }
                }
            }
            catch (Exception)
            {
            }

            return Environment.OSVersion.ToString();
        }

        /// <summary>
        /// Tipo di client (32 o 64 bit) da installare su questa macchina, after its operating
        /// system.
        /// </summary>
        public static ClientTypeEnum GetClientType()
        {
            return Environment.Is64BitOperatingSystem ? ClientTypeEnum.Bit64 : ClientTypeEnum.Bit32;
        }

        /// <summary>
        /// Riepilogo della macchina per il log: OS, bitness, runtime, machine, user, processors,
        /// culture and administrator rights.
        /// </summary>
        public static string GetSystemInformation()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Sistema operativo:\t" + ReadOSVersion());
            sb.AppendLine("64 bit:\t" + Environment.Is64BitOperatingSystem);
            sb.AppendLine("Processo a 64 bit:\t" + Environment.Is64BitProcess);
            sb.AppendLine("Versione CLR:\t" + Environment.Version);
            sb.AppendLine("Computer:\t" + Environment.MachineName);
            sb.AppendLine("Utente:\t" + Environment.UserDomainName + "\\" + Environment.UserName);
            sb.AppendLine("Processori:\t" + Environment.ProcessorCount);
            sb.AppendLine("Cultura:\t" + System.Globalization.CultureInfo.CurrentCulture.Name);
            sb.Append("Amministratore:\t" + SystemHelper.IsAdmin);
            return sb.ToString();
        }

        #endregion
    }
}
