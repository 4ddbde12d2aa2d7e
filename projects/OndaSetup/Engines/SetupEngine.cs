/*
 * Drives the product's setup for fresh install, upgrade and uninstall, keeping every decision on
 * Entity, the SetupEntity shared by all steps. The public Check and Read methods each validate one
 * aspect and return a ResultEntity whose messages describe problems, while ReadPreviousSetupInfo,
 * called from CheckUpgrade and CheckUninstall, fills Entity.PreviousSetup, Entity.Upgrade, the
 * install folder and the SQL Server settings that Install and Uninstall rely on. Install runs the
 * prerequisite installers from Entity.Requirements, then FreshInstall, or Upgrade, which backs up
 * files, runs the old uninstaller, repeats FreshInstall and deletes the backup. Most steps raise
 * SubStepChanged with their stage, and the public check, read, install and uninstall methods reset
 * it to None when they end. Uninstall runs a fixed sequence of stop, remove and restart steps in
 * which most removal failures become warnings instead of aborting.
 */
using Pellarex.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;
using Microsoft.Win32;
using OndaSetup.Entities;
using OndaSetup.Helpers;
using OndaSetup.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using static Pellarex.EstroAF.Core.IISConfigHelper;

namespace OndaSetup.Engines
{
    /// <summary>
    /// Keeps no run state apart from the logger and the static paths below; everything a run
    /// decides lives on Entity, so checks and the later install must see the same Entity.
    /// </summary>
    public class SetupEngine
    {
        /// <summary>
        /// The logger is stored without a null check, so a null logger fails at the first Write of
        /// any step.
        /// </summary>
        public SetupEngine(ILogHelper logger)
        {
            mLogger = logger;
        }

        /// <summary>
        /// Checks read user choices from it and write back detected values such as PreviousSetup,
        /// Upgrade, SetupVersion, LicenseEntry, folder and SQL settings. It must be assigned before
        /// any method reads it, including ReadRequirements, which builds log file names from
        /// Entity.LogFilePath.
        /// </summary>
        public SetupEntity Entity { get; internal set; }

        /// <summary>
        /// Raised with the current stage and, during execution, a short description of the running
        /// sub-step. Invocation is synchronous on the calling thread, so handlers run inside the
        /// step and delay it.
        /// </summary>
        public event EventHandler<SubStepChangedEventArgs> SubStepChanged;

        #region Public methods

        /// <summary>
        /// Builds a fresh list of four prerequisites on each call and marks each with its installed
        /// version or a pending action; nothing is installed here. InstallRequirements and
        /// CopyFiles later iterate Entity.Requirements, not this return value directly.
        /// </summary>
        public List<RequirementEntity> ReadRequirements()
        {
            try
            {
                mLogger.Write("Lettura prerequisiti", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.ReadRequirements));

                // The MSI arguments embed a per-requirement log path computed now, while the list
                // is built, from the current Entity.LogFilePath. Entries whose Install is
                // RequirementSetup are skipped at install time when their registry value is
                // present.
                List<RequirementEntity> requirements = new List<RequirementEntity>()
                {
                    new RequirementEntity()
                    {
                        // This entry has no RegistryKeyName, so TryGetInstalledRequirementVersion
                        // always returns false for it: it is always shown as needing installation
                        // and its delegate always runs.
                        IsRequired = true,
                        Description = "IIS e ASP.NET 4.8",
                        Install =
                        (
                            RequirementEntity requirement
                        ) =>
                        {
                            // No installed-version check precedes this call; the outcome depends
                            // on SetupHelper.IISSetup alone.
                            SetupHelper.IISSetup();
                        }
                    },
                    new RequirementEntity()
                    {
                        IsRequired = true,
                        Description = "Crystal Reports runtime",
                        Install = RequirementSetup,
                        RegistryKeyName = @"SOFTWARE\SAP BusinessObjects\Crystal Reports for .NET Framework 4.0\Crystal Reports",
                        RegistryKeyValue = "CRRuntime64Version",
                        ExecutableFile = "CRRuntime_64bit_13_0_25.msi",
                        ExecutableArguments = $@"/qn UPGRADE=1 /norestart /log ""{GetRequirementLogFilePath("CrystalReports")}""",
                        CopyLocal = true
                    },
                    new RequirementEntity()
                    {
                        IsRequired = true,
                        Description = "Edge WebView2 runtime",
                        Install = RequirementSetup,
                        RegistryKeyName = @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}",
                        RegistryKeyValue = "pv",
                        ExecutableFile = "MicrosoftEdgeWebView2RuntimeInstallerX64.exe",
                        ExecutableArguments = $@"/silent /install",
                        CopyLocal = true
                    },
                    new RequirementEntity()
                    {
                        IsRequired = true,
                        Description = "Driver ODBC per SQL Server",
                        Install = RequirementSetup,
                        RegistryKeyName = @"SOFTWARE\Microsoft\MSODBCSQL17",
                        RegistryKeyValue = "InstalledVersion",
                        ExecutableFile = "msodbcsql.msi",
                        ExecutableArguments = $@"/qn UPGRADE=1 /norestart /log ""{GetRequirementLogFilePath("ODBC")}"""
                    }
                };

                // Only fills display state; RequirementSetup repeats the registry check when the
                // install actually runs.
                foreach (RequirementEntity requirement in requirements)
                {
                    FillRequirementAction(requirement);
                }

                // The entries also carry CopyLocal, set only on the Crystal Reports and WebView2
                // entries, which CopyFiles uses to place those installers under the install
                // folder.
                return requirements;
            }
            finally
            {
                // Reset in finally so a listener never stays on this stage, even when a registry
                // read throws.
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }
        }

        /// <summary>
        /// Returns the raw bytes of the .rtf file at the package root for the caller to show. There
        /// is no catch, so a missing file throws to the caller.
        /// </summary>
        public byte[] ReadLicense()
        {
            try
            {
                mLogger.Write("Lettura file di licenza", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.ReadLicense));

                // mSetupFilesRoot was resolved against the process current directory when the
                // static fields were initialised.
                return File.ReadAllBytes(Path.Combine(mSetupFilesRoot, "licenzauso.rtf"));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }
        }

        /// <summary>
        /// Opens a trial connection to master with the entered credentials and checks whether the
        /// configuration database already exists. Connection or query failures become a Warning,
        /// not an Error, and an existing database produces an Info message on a fresh install
        /// because RestoreAppConfig will later rename it.
        /// </summary>
        public ResultEntity CheckSqlServerConnection()
        {
            ResultEntity result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica connessione a SQL Server", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckSqlServerConnection));

                mLogger.Write("Apertura di una connessione di prova sul database master di " + Entity.SqlServerServerName + " con l'utenza " + Entity.SqlServerUserID, LogLevel.Info);

                // The connection targets master because the configuration database may not exist
                // yet; ExistDB then looks for Entity.SqlServerAppConfigDbName on that server.
                if (DatabaseHelper.ExistDB
                    (
                        DataDBFactory.DBCreate
                        (
                            DataDBType.SqlServer,
                            Entity.SqlServerServerName,
                            "master", 
                            Entity.SqlServerUserID,
                            Entity.SqlServerCryptedPassword
                        ), 
                        Entity.SqlServerAppConfigDbName
                    ))
                {
                    // In upgrade mode the existing database is kept as is; RestoreAppConfig
                    // returns early in the same case.
                    if (Entity.Upgrade.GetValueOrDefault())
                    {
                        mLogger.Write("Database " + Entity.SqlServerAppConfigDbName + " esistente, situazione valida in aggiornamento. Non si procederà con il ripristino", LogLevel.Info);
                    }
                    else
                    {
                        mLogger.Write("Database " + Entity.SqlServerAppConfigDbName + " esistente, verrà rinominato", LogLevel.Info);

                        result.MessageList.Add(new MessageItem($"Il database di configurazione {Entity.SqlServerAppConfigDbName} risulta già esistente, verrà rinominato con il suffisso _OLD_ seguito da una marcatura temporale", -1, MessageType.Info));
                    }
                }
            }
            catch (Exception ex)
            {
                // AddInfo attaches server and user to the exception so ExceptionHelper.ToString
                // logs them; the password is not attached.
                ex.AddInfo("ServerName", Entity.SqlServerServerName);
                ex.AddInfo("UserID", Entity.SqlServerUserID);

                string message = "Si è verificato un errore nel controllo della connessione a SQL Server: " + ex.Message;

                mLogger.Write(message, LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                result.MessageList.Add(new MessageItem(message, -1, MessageType.Warning));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Runs three independent checks and can return several messages: a non-64-bit system and a
        /// major version below 10 are Errors, a build under the minimum for its family is a
        /// Warning, and an unknown family is only logged. Any exception, such as Substring on a
        /// build number with fewer than two digits, becomes one Error message.
        /// </summary>
        public ResultEntity CheckWindowsVersion()
        {
            ResultEntity result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica versione sistema operativo", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckWindowsVersion));

                mLogger.Write("Verifica della versione del sistema operativo", LogLevel.Info);

                if (!Environment.Is64BitOperatingSystem)
                {
                    mLogger.Write("Il sistema operativo non risulta essere a 64 bit", LogLevel.Error);

                    result.MessageList.Add(new MessageItem("Il sistema operativo non risulta essere a 64 bit", -1, MessageType.Error));
                }

                if (Environment.OSVersion.Version.Major < 10)
                {
                    mLogger.Write("Rilevata una versione non compatibile di Windows: " + Environment.OSVersion.VersionString, LogLevel.Error);

                    result.MessageList.Add(new MessageItem($"Rilevata una versione non compatibile di Windows ({Environment.OSVersion.VersionString}). Le versioni supportate sono Windows 10 o superiore, Windows Server 2016 o superiore", -1, MessageType.Error));
                }

                // Example: build 22631 gives "22", whose minimum 22000 is met, so only an Info
                // line is logged; 19044 gives "19", below 19045, so a Warning is returned; 10240
                // gives "10", not a key, so only a log Warning follows.
                int build = Environment.OSVersion.Version.Build;

                // The first two digits of the build number select the family key in
                // mMinWindowsBuildByRelease, matching the two-digit keys of that map.
                string major = build.ToString().Substring(0, 2);

                if (mMinWindowsBuildByRelease.TryGetValue(major, out int minBuild))
                {
                    if (build < minBuild)
                    {
                        mLogger.Write(string.Format("Rilevata una build ({0}) inferiore a quella minima ({1})", build, minBuild), LogLevel.Warning);

                        result.MessageList.Add(new MessageItem(string.Format("Rilevata una build di Windows ({0}) inferiore alla build minima supportata per il sistema operativo corrente ({1})", build, minBuild), -1, MessageType.Warning));
                    }
                    else
                    {
                        mLogger.Write(string.Format("Rilevata una build ({0}) superiore o uguale a quella minima ({1})", build, minBuild), LogLevel.Info);
                    }
                }
                else
                {
                    mLogger.Write(string.Format("Rilevata una build non tracciata nella mappa delle versioni accettate: {0}", build), LogLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                string message = "Si è verificato un errore nel controllo della versione del sistema operativo";

                mLogger.Write(message, LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem(message + ". " + Resources.CheckLogMessage, -1, MessageType.Error));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Compares the runtime description as text, not as a version number, and returns an Error
        /// message when it sorts before the reference.
        /// </summary>
        public ResultEntity CheckNetFrameworkVersion()
        {
            ResultEntity result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica versione .NET Framework", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckNetFrameworkVersion));

                mLogger.Write("Verifica della versione di .NET Framework", LogLevel.Info);

                // Ordinal comparison goes character by character: a description that starts with
                // ".NET Framework 4.8" and continues, such as with further version digits, is
                // longer and sorts after it; one that first differs at a lower character sorts
                // before and fails.
                if (string.CompareOrdinal(RuntimeInformation.FrameworkDescription, ".NET Framework 4.8") < 0)
                {
                    mLogger.Write("Rilevata una versione non compatibile di .NET Framework: " + RuntimeInformation.FrameworkDescription, LogLevel.Error);

                    result.MessageList.Add(new MessageItem($"Rilevata una versione non compatibile di .NET Framework ({RuntimeInformation.FrameworkDescription}). Assicurarsi che sia presente .NET Framework 4.8 o superiore", -1, MessageType.Error));
                }

            }
            catch (Exception ex)
            {
                string message = "Si è verificato un errore nel controllo della versione di .NET Framework";

                mLogger.Write(message, LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem(message + ". " + Resources.CheckLogMessage, -1, MessageType.Error));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Returns a Warning when the chosen path is an existing file, or a non-empty folder unless
        /// an upgrade targets the previous install folder, which CopyFiles deletes and recreates
        /// anyway. A path that does not exist yet is accepted without message.
        /// </summary>
        public ResultEntity CheckSetupFolder()
        {
            ResultEntity result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica cartella di installazione", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckSetupFolder));

                mLogger.Write("Verifica della cartella di installazione selezionata: " + Entity.SetupFolder, LogLevel.Info);

                if (File.Exists(Entity.SetupFolder))
                {
                    mLogger.Write("La cartella selezionata risulta essere un file", LogLevel.Warning);

                    result.MessageList.Add(new MessageItem("Il percorso impostato è un file esistente", -1, MessageType.Warning));
                }
                else if (Directory.Exists(Entity.SetupFolder))
                {
                    // Short-circuit: PreviousSetup is dereferenced only when Upgrade is true, so a
                    // fresh install with no detected previous setup never touches it. The folder
                    // comparison is exact and case-sensitive.
                    if (!Entity.Upgrade.GetValueOrDefault() || Entity.SetupFolder != Entity.PreviousSetup.SetupFolder)
                    {
                        // Any stops at the first entry, so a large folder is not fully listed.
                        if (Directory.EnumerateFileSystemEntries(Entity.SetupFolder).Any())
                        {
                            mLogger.Write("La cartella selezionata non è vuota", LogLevel.Warning);

                            result.MessageList.Add(new MessageItem($"Il percorso impostato punta a una cartella contenente dei file, occorre svuotarla prima di procedere", -1, MessageType.Warning));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Si è verificato un errore nel controllo del percorso di installazione";

                mLogger.Write(message, LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem(message + ". " + Resources.CheckLogMessage, -1, MessageType.Error));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Parses the license file into Entity.LicenseEntry and reports as Warnings a missing file,
        /// a license rejected by LicenseReader, an expired license, and a license version different
        /// from the package's. It loads Entity.SetupVersion through EnsureSetupVersionCore when a
        /// license entry is present.
        /// </summary>
        public ResultEntity CheckLicensePath()
        {
            ResultEntity result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica file di licenza", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckLicensePath));

                mLogger.Write("Verifica del file di licenza indicato: " + Entity.LicensePath, LogLevel.Info);

                if (!File.Exists(Entity.LicensePath))
                {
                    mLogger.Write("Il file di licenza indicato non esiste", LogLevel.Warning);

                    result.MessageList.Add(new MessageItem("Il file di licenza indicato non esiste", -1, MessageType.Warning));
                }
                else
                {
                    // Only InvalidLicenseException is handled here; other read errors fall to the
                    // outer catch and become an Error. The stream is closed before the expiry and
                    // version checks run.
                    using (FileStream fileStream = File.OpenRead(Entity.LicensePath))
                    {
                        try
                        {
                            Entity.LicenseEntry = LicenseReader.GetLicenseEntry(fileStream);
                        }
                        catch (InvalidLicenseException ex)
                        {
                            mLogger.Write("La licenza indicata non è valida", LogLevel.Warning);
                            mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                            result.MessageList.Add(new MessageItem($"La licenza indicata non è valida ({ex.Reson})", -1, MessageType.Warning));
                        }
                    }

                    if (Entity.LicenseEntry != null)
                    {
                        // Expiry and version are checked independently, so one license can yield
                        // both Warnings.
                        if (Entity.LicenseEntry.Expired)
                        {
                            mLogger.Write("La licenza indicata è scaduta", LogLevel.Warning);

                            result.MessageList.Add(new MessageItem("La licenza indicata è scaduta", -1, MessageType.Warning));
                        }

                        EnsureSetupVersionCore();

                        // Exact string comparison: the license version must equal the text read
                        // from the package version file.
                        if (Entity.LicenseEntry.Version != Entity.SetupVersion)
                        {
                            mLogger.Write("La licenza indicata è associata a un'altra versione del prodotto (" + Entity.LicenseEntry.Version + ")", LogLevel.Warning);

                            result.MessageList.Add(new MessageItem("La licenza indicata è associata a un'altra versione del prodotto (" + Entity.LicenseEntry.Version + ")", -1, MessageType.Warning));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Si è verificato un errore nel controllo del file di licenza";

                mLogger.Write(message, LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem(message + ". " + Resources.CheckLogMessage, -1, MessageType.Error));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Detects an earlier install, which also rewrites Entity.Upgrade, PreviousSetup,
        /// SetupFolder and the SQL settings, then decides whether the package may replace it.
        /// Refusals are Errors: an upgrade requested with nothing installed, an unreadable
        /// Web.config in upgrade mode, upgrade turned off while an install exists, or a failed
        /// version rule. With no previous install and no upgrade requested the result is empty.
        /// </summary>
        public ResultEntity CheckUpgrade()
        {
            var result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica installazione Onda", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckUpgrade));

                mLogger.Write("Verifica della presenza di un'installazione precedente di Onda", LogLevel.Info);
                
                // Must come before the Entity.Upgrade tests below, because it sets Entity.Upgrade
                // itself.
                PreviousSetupEntity prevSetup = ReadPreviousSetupInfo();

                // Loads Entity.SetupVersion once for the messages and the version rule below.
                EnsureSetupVersionCore();

                if (prevSetup == null)
                {
                    mLogger.Write("Non risulta presente una versione precedente di Onda", LogLevel.Info);

                    if (Entity.Upgrade.GetValueOrDefault())
                    {
                        result.MessageList.Add(new MessageItem($"Non è possibile aggiornare a Onda Vision {Entity.SetupVersion}, in quanto non risulta installata una versione precedente", -1, MessageType.Error));
                    }

                    return result;
                }

                if (Entity.Upgrade.GetValueOrDefault() && prevSetup.WebConfigSettings == null)
                {
                    result.MessageList.Add(new MessageItem($"Non è possibile aggiornare a Onda Vision {Entity.SetupVersion}, in quanto non è stato possibile leggere le informazioni presenti nel file Web.config. {Resources.CheckLogMessage}", -1, MessageType.Error));
                }

                // With a previous install found, UsePreviousSetupInfo leaves Upgrade false only
                // when Entity.Uninstall did not compare equal to false, which is the case this
                // branch reports.
                if (Entity.Upgrade.GetValueOrDefault() == false && Entity.Upgrade.HasValue)
                {
                    result.MessageList.Add(new MessageItem($"Non è possibile aggiornare a Onda Vision {Entity.SetupVersion}, in quanto l'aggiornamento è stato esplicitamente disabilitato", -1, MessageType.Error));
                }

                // The installed version's major.minor picks the oldest accepted fix. A release not
                // listed in mMinProductVersionByRelease makes the indexer throw
                // KeyNotFoundException, which the catch below turns into an Error.
                string minFix = mMinProductVersionByRelease[VersionHelper.GetMajorAndMinor(prevSetup.Version)];

                mLogger.Write("Fix minima accettata per la release installata: " + minFix, LogLevel.Info);

                // Read together with the refusal message, the first call tests that the package is
                // newer than the installed version and the negated second that the installed
                // version is not older than minFix. Example: an installed 4.0 release gets minFix
                // 4.0.269, so an installed fix older than that is refused even when the package is
                // newer.
                bool? canUpgrade = VersionHelper.CanUpgrade(prevSetup.Version, Entity.SetupVersion) && !VersionHelper.CanUpgrade(prevSetup.Version, minFix);

                mLogger.Write($"Esito verifica possibilità di aggiornamento: {canUpgrade}", LogLevel.Info);

                if (!canUpgrade.Value)
                {
                    result.MessageList.Add(new MessageItem($"Non è possibile aggiornare a Onda Vision {Entity.SetupVersion}, in quanto risulta già installata una release uguale o superiore ({prevSetup.Version}) oppure non è presente la fix minima accettata ({minFix})", -1, MessageType.Error));
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("ProductName", mProductName);

                string message = "Si è verificato un errore nel controllo della presenza di un'installazione precedente di Onda";

                mLogger.Write(message, LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem(message + ". " + Resources.CheckLogMessage, -1, MessageType.Error));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Only checks that an earlier install is detected; as a side effect ReadPreviousSetupInfo
        /// points Entity.SetupFolder and the SQL settings at it, which Uninstall then removes.
        /// </summary>
        public ResultEntity CheckUninstall()
        {
            var result = new ResultEntity();

            try
            {
                mLogger.Write("Verifica installazione Onda", LogLevel.SectionTitle);

                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.CheckUninstall));

                mLogger.Write("Verifica della presenza di un'installazione precedente di Onda", LogLevel.Info);

                PreviousSetupEntity prevSetup = ReadPreviousSetupInfo();

                if (prevSetup == null)
                {
                    result.MessageList.Add(new MessageItem("Non è possibile disinstallare Onda Vision, in quanto non risulta installata una versione precedente", -1, MessageType.Error));
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("ProductName", mProductName);

                string message = "Si è verificato un errore nel controllo della presenza di un'installazione precedente di Onda";

                mLogger.Write(message, LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem(message + ". " + Resources.CheckLogMessage, -1, MessageType.Error));
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Tries mProductName first and mProductName40 only if that fails; the second attempt's out
        /// value replaces the first, so prevSetup is null when both fail. UsePreviousSetupInfo runs
        /// in every case, so a null result also clears Entity.PreviousSetup and sets Upgrade to
        /// false.
        /// </summary>
        private PreviousSetupEntity ReadPreviousSetupInfo()
        {
            if (!TryDetectPreviousSetup(mProductName, out PreviousSetupEntity prevSetup))
            {
                TryDetectPreviousSetup(mProductName40, out prevSetup);
            }

            UsePreviousSetupInfo(prevSetup);

            return prevSetup;
        }

        /// <summary>
        /// Stops at the first stage that reports messages, so prerequisite failures return before
        /// any product file is touched. FreshInstall and Upgrade return empty results, so their
        /// failures arrive as exceptions; the catch appends an Error and stores the exception under
        /// EngineException in Data for the caller. SetupSucceeded and EndingText are set only on
        /// full success.
        /// </summary>
        public ResultEntity Install()
        {
            var result = new ResultEntity();

            try
            {
                mLogger.Write("Esecuzione installazione", LogLevel.SectionTitle);

                // Entity.Requirements must already be assigned; InstallRequirements stops at the
                // first failing prerequisite.
                result = InstallRequirements();

                if (result.HasMessages)
                {
                    return result;
                }

                // Upgrade calls FreshInstall itself after removing the old version, so only one
                // branch runs.
                result = Entity.Upgrade.GetValueOrDefault() ? Upgrade() : FreshInstall();

                if (result.HasMessages)
                {
                    return result;
                }

                mLogger.Write("Installazione completata con successo", LogLevel.Info);

                Entity.SetupSucceeded = true;
                Entity.EndingText = Properties.Resources.InstallSuccessEndingText;
            }
            catch (Exception ex)
            {
                mLogger.Write("Installazione interrotta a causa di errori", LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                // result may by now be the object returned by InstallRequirements or by the
                // install branch; the message is appended to whichever is current.
                result.MessageList.Add(new MessageItem("Installazione interrotta a causa di errori. Premere OK per concludere la procedura.", -1, MessageType.Error));

                result.Data["EngineException"] = ex;
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        /// <summary>
        /// Runs a fixed sequence. IIS configuration, files and shortcuts are removed by Safe
        /// methods that turn failures into Warnings in result.MessageList and carry on, and agent
        /// removal only logs its failures. Stopping services, killing processes, registry removal
        /// and the final IIS start can throw and abort the rest. SetupSucceeded is set even when
        /// Warnings were collected.
        /// </summary>
        public ResultEntity Uninstall()
        {
            var result = new ResultEntity();

            try
            {
                mLogger.Write("Uninstall", LogLevel.SectionTitle);

                StopServices();
                KillOndaProcesses();
                SafeRemoveIISConfiguration(result.MessageList);
                UninstallAgent();
                SafeRemoveFiles(result.MessageList);
                SafeRemoveShortcuts(result.MessageList);
                RemoveRegistryKeys();
                // IIS was stopped at the start of the sequence and is started again here.
                StartIIS();

                mLogger.Write("Disinstallazione completata con successo", LogLevel.Info);

                Entity.SetupSucceeded = true;
                Entity.EndingText = Resources.UninstallSuccessEndingText;
            }
            catch (Exception ex)
            {
                mLogger.Write("Disinstallazione interrotta a causa di errori", LogLevel.Error);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                result.MessageList.Add(new MessageItem("Disinstallazione interrotta a causa di errori. Premere OK per concludere la procedura.", -1, MessageType.Error));

                result.Data["EngineException"] = ex;
            }
            finally
            {
                SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.None));
            }

            return result;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Reads the uninstall entry for productName through SetupHelper and accepts it only if its
        /// install folder exists and holds the version file; otherwise returns false with prevSetup
        /// null. On success it keeps the entry's quiet uninstall command, builds an MsiExec call
        /// when that is blank, and lets EnrichPreviousSetupInfo read version and Web.config.
        /// UninstallPreviousSetup also calls it as a poll to see whether the old uninstall has
        /// finished.
        /// </summary>
        private bool TryDetectPreviousSetup(string productName, out PreviousSetupEntity prevSetup)
        {
            mLogger.Write("Ricerca prodotto \"" + productName + "\" nel registro di Windows", LogLevel.Info);

            InstallerSetting installerSetting = SetupHelper.GetInstallerSetting(productName);

            prevSetup = null;

            if (installerSetting == null)
            {
                mLogger.Write("Sul registro di Windows non risulta presente una voce associata al prodotto \"" + productName + "\"", LogLevel.Info);

                return false;
            }

            mLogger.Write("Sul registro di Windows risulta presente una voce associata al prodotto \"" + productName + "\". Si procede con i controlli di integrità", LogLevel.Info);

            mLogger.Write("Percorso di installazione letto dal registro: " + installerSetting.InstallLocation, LogLevel.Info);
            mLogger.Write("Comando di disinstallazione letto dal registro: " + installerSetting.QuietUninstallString, LogLevel.Info);

            if (!Directory.Exists(installerSetting.InstallLocation))
            {
                mLogger.Write("La cartella di installazione indicata sul registro non esiste, non è possibile dedurre la versione del prodotto", LogLevel.Warning);

                return false;
            }

            if (!File.Exists(Path.Combine(installerSetting.InstallLocation, mVersionFile)))
            {
                mLogger.Write("La cartella di installazione indicata sul registro non contiene il file \"Versione.txt\", non è possibile dedurre la versione del prodotto", LogLevel.Warning);

                return false;
            }

            string uninstallString = installerSetting.QuietUninstallString;

            if (string.IsNullOrWhiteSpace(uninstallString))
            {
                // productName is passed unchanged to MsiExec with quiet and no-restart switches.
                uninstallString = "MsiExec.exe /uninstall " + productName + " /quiet /norestart";
            }

            prevSetup = new PreviousSetupEntity()
            {
                ProductName = productName,
                SetupFolder = installerSetting.InstallLocation,
                UninstallCommand = uninstallString
            };

            EnrichPreviousSetupInfo(prevSetup);

            return true;
        }

        /// <summary>
        /// The version file read is not guarded, so its failure propagates to the caller.
        /// Web.config failures are only logged; if GetWebConfigSettings itself throws, nothing is
        /// assigned to WebConfigSettings, and CheckUpgrade turns a null WebConfigSettings into an
        /// Error in upgrade mode.
        /// </summary>
        private void EnrichPreviousSetupInfo(PreviousSetupEntity prevSetup)
        {
            // Trim strips surrounding whitespace and line breaks from the file text before it is
            // used in version comparisons.
            prevSetup.Version = File.ReadAllText(Path.Combine(prevSetup.SetupFolder, mVersionFile)).Trim();

            mLogger.Write("La cartella di installazione riporta la seguente versione: " + prevSetup.Version, LogLevel.Info);

            try
            {
                mLogger.Write("Lettura contenuti file Web.config", LogLevel.Info);

                // GetWebConfigSettings takes no argument from prevSetup, so the Web.config it
                // reads is chosen inside SetupHelper.
                prevSetup.WebConfigSettings = SetupHelper.GetWebConfigSettings();

                DatabaseInfo dbInfo = prevSetup.WebConfigSettings.AppConfigDB;

                mLogger.Write("Il file Web.config riporta il server " + dbInfo.Server + " e l'utenza " + dbInfo.User + " per SQL Server", LogLevel.Info);
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore nella lettura dei contenuti del file Web.config", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);
            }
        }

        /// <summary>
        /// Copies detected values over the user's choices: SetupFolder always, and server,
        /// database, user and password when Web.config was read. Upgrade becomes true only when a
        /// previous setup exists and Entity.Uninstall compares equal to false.
        /// </summary>
        private void UsePreviousSetupInfo(PreviousSetupEntity prevSetup)
        {
            Entity.PreviousSetup = prevSetup;

            Entity.Upgrade = (prevSetup != null) && Entity.Uninstall == false;

            if (prevSetup != null)
            {
                mLogger.Write("Le informazioni dell'installazione precedente verranno utilizzate per configurare quella corrente. Attenzione: eventuali parametri ricevuti via riga di comando potrebbero essere sovrascritti", LogLevel.Warning);

                Entity.SetupFolder = prevSetup.SetupFolder;

                DatabaseInfo dbInfo = prevSetup.WebConfigSettings?.AppConfigDB;

                if (dbInfo != null)
                {
                    Entity.SqlServerServerName = dbInfo.Server;
                    Entity.SqlServerAppConfigDbName = dbInfo.DatabaseName;
                    Entity.SqlServerUserID = dbInfo.User;
                    // The password is copied as stored in Web.config into the field used for every
                    // later SQL Server connection.
                    Entity.SqlServerCryptedPassword = dbInfo.Password;
                }
            }
        }

        /// <summary>
        /// Static and uncached: reads the version file under mEstroAFFolder of the package on each
        /// call, without trimming. EnsureSetupVersionCore caches the value on Entity.
        /// </summary>
        public static string ReadSetupVersion()
        {
            return File.ReadAllText(Path.Combine(mSetupFilesRoot, mEstroAFFolder, mVersionFile));
        }

        /// <summary>
        /// Reads the package version once per Entity; any non-null SetupVersion, including one set
        /// by the caller, is kept.
        /// </summary>
        private void EnsureSetupVersionCore()
        {
            if (Entity.SetupVersion != null)
            {
                return;
            }

            mLogger.Write("Lettura della versione di Onda presente nel setup", LogLevel.Info);

            Entity.SetupVersion = ReadSetupVersion();

            mLogger.Write("Nel setup di Onda è presente la seguente versione: " + Entity.SetupVersion, LogLevel.Info);
        }

        /// <summary>
        /// Runs each requirement's Install delegate in list order. The first exception is logged
        /// with the requirement's registry and executable details, becomes the only Error message,
        /// and breaks the loop, so later prerequisites are not attempted.
        /// </summary>
        private ResultEntity InstallRequirements()
        {
            mLogger.Write("Installazione prerequisiti", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.InstallRequirements));

            ResultEntity result = new ResultEntity();

            foreach (RequirementEntity requirement in Entity.Requirements)
            {
                try
                {
                    mLogger.Write("Installazione " + requirement.Description, LogLevel.Info);

                    // Raised per requirement so a listener can show which prerequisite is running.
                    SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.InstallRequirements, requirement.Description));

                    requirement.Install(requirement);

                    mLogger.Write("Installazione " + requirement.Description + " completata con successo", LogLevel.Info);
                }
                catch (Exception ex)
                {
                    ex.AddInfo("Description", requirement.Description);
                    ex.AddInfo("RegistryKeyName", requirement.RegistryKeyName);
                    ex.AddInfo("RegistryKeyValue", requirement.RegistryKeyValue);
                    ex.AddInfo("ExecutableFile", requirement.ExecutableFile);
                    ex.AddInfo("ExecutableArguments", requirement.ExecutableArguments);

                    mLogger.Write("Si è verificato un errore durante l'installazione del prerequisito " + requirement.Description, LogLevel.Error);
                    mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Error);

                    result.MessageList.Add(new MessageItem($"Si è verificato un errore durante l'installazione del prerequisito {requirement.Description}. {Resources.CheckLogMessage}", -1, MessageType.Error));

                    break;
                }
            }

            mLogger.Write("Esito installazione prerequisiti: " + (result.HasMessages ? "KO" : "OK"), LogLevel.Info);

            return result;
        }

        /// <summary>
        /// Sets InstalledVersion and clears Action when the registry shows a version; otherwise
        /// clears the version and sets the install label as the pending Action.
        /// </summary>
        private void FillRequirementAction(RequirementEntity requirement)
        {
            if (TryGetInstalledRequirementVersion(requirement, out string productVersion))
            {
                requirement.InstalledVersion = productVersion;
                requirement.Action = null;
            }
            else
            {
                requirement.InstalledVersion = null;
                requirement.Action = "Installazione";
            }
        }

        /// <summary>
        /// Shared Install delegate for registry-checked prerequisites: returns early when the
        /// version value is present, otherwise runs the installer from mRequirementsSourceFolder
        /// with its arguments.
        /// </summary>
        private void RequirementSetup(RequirementEntity requirement)
        {
            if (TryGetInstalledRequirementVersion(requirement, out string productVersion))
            {
                mLogger.Write("Il prerequisito " + requirement.Description + " risulta già installato (versione " + productVersion + ")", LogLevel.Info);

                return;
            }

            // The executable path is quoted because it may contain spaces, and the whole command
            // is wrapped in one more pair of quotes. Example for the ODBC entry: outer quote,
            // quoted full path of msodbcsql.msi, a space, its /qn arguments with the log path,
            // closing quote.
            ProcessHelper.ExecuteCmdWithOutputLog("\"\"" + Path.Combine(mRequirementsSourceFolder, requirement.ExecutableFile) + "\" " + requirement.ExecutableArguments + "\"");
        }

        /// <summary>
        /// Returns true only when the key opens under HKEY_LOCAL_MACHINE and the named value is a
        /// non-blank string; a missing key, a missing value or a non-string value all count as not
        /// installed. Requirements without RegistryKeyName always return false. The key path is
        /// used as written, in the registry view of the running process.
        /// </summary>
        private bool TryGetInstalledRequirementVersion(RequirementEntity requirement, out string productVersion)
        {
            if (!string.IsNullOrWhiteSpace(requirement.RegistryKeyName))
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(requirement.RegistryKeyName);

                if (registryKey != null)
                {
                    productVersion = registryKey.GetValue(requirement.RegistryKeyValue) as string;

                    return !string.IsNullOrWhiteSpace(productVersion);
                }
            }

            productVersion = null;

            return false;
        }

        /// <summary>
        /// Inserts the requirement name before the log file's extension. Example: a LogFilePath of
        /// C:\Logs\setup.log with "ODBC" gives C:\Logs\setup.ODBC.log.
        /// </summary>
        private string GetRequirementLogFilePath(string requirement)
        {
            string extension = Path.GetExtension(Entity.LogFilePath);

            return Entity.LogFilePath.Replace(extension, "." + requirement + extension);
        }

        /// <summary>
        /// Order matters: services and processes stop before files are replaced; config files are
        /// edited after they are copied; the AppConfig database is created from a zip that
        /// CopyFiles places in the install folder, and the telemetry flag is written into it
        /// afterwards; UpdateManager is scheduled and run only once its executable exists; services
        /// start last and the web server is woken once IIS is up. Upgrade also calls it, with
        /// Entity.Upgrade switching CopyFiles and RestoreAppConfig to their upgrade paths.
        /// </summary>
        private ResultEntity FreshInstall()
        {
            ResultEntity result = new ResultEntity();

            mLogger.Write("FreshInstall", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution));

            StopServices();
            KillOndaProcesses();
            SetTimeZone();
            ConfigureWindowsFirewall();
            ConfigureIIS();
            CopyFiles();
            UpdateConfigFiles();
            InstallAgent();
            RestoreAppConfig();
            SetAppConfigAllowSendError();
            ConfigureUpdateManagerSchedule();
            DownloadAndInstallLatestFix();
            CreateShortcuts();
            WriteRegistryKeys();
            StartServices();
            SafeActivateWebServer();

            // Always empty; any failure above reaches Install as an exception.
            return result;
        }

        /// <summary>
        /// Creates the same three shortcuts on the desktop and in a fixed Start menu subfolder.
        /// SafeRemoveShortcuts removes them by the same names and folders, so the two lists must
        /// stay in step.
        /// </summary>
        private void CreateShortcuts()
        {
            mLogger.Write("Creazione shortcut", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Creazione scorciatoie"));

            SetupHelper.CreateShortcut
            (
                mProductName,
                Path.Combine(Entity.SetupFolder, "Onda.exe"),
                Path.Combine(Entity.SetupFolder, "Onda.exe"),
                SystemHelper.GetDesktopFolder()
            );

            SetupHelper.CreateShortcut
            (
                "Configurator",
                Path.Combine(Entity.SetupFolder, "Configurator.exe"),
                Path.Combine(Entity.SetupFolder, "Configurator.exe"),
                SystemHelper.GetDesktopFolder()
            );

            SetupHelper.CreateShortcut
            (
                "Update Manager",
                Path.Combine(Entity.SetupFolder, "UpdateManager.exe"),
                Path.Combine(Entity.SetupFolder, "UpdateManager.exe"),
                SystemHelper.GetDesktopFolder()
            );

            SetupHelper.CreateShortcut
            (
                mProductName,
                Path.Combine(Entity.SetupFolder, "Onda.exe"),
                Path.Combine(Entity.SetupFolder, "Onda.exe"),
                Path.Combine(SystemHelper.GetStartMenuFolder(), "PellaRex")
            );

            SetupHelper.CreateShortcut
            (
                "Configurator",
                Path.Combine(Entity.SetupFolder, "Configurator.exe"),
                Path.Combine(Entity.SetupFolder, "Configurator.exe"),
                Path.Combine(SystemHelper.GetStartMenuFolder(), "PellaRex")
            );

            SetupHelper.CreateShortcut
            (
                "Update Manager",
                Path.Combine(Entity.SetupFolder, "UpdateManager.exe"),
                Path.Combine(Entity.SetupFolder, "UpdateManager.exe"),
                Path.Combine(SystemHelper.GetStartMenuFolder(), "PellaRex")
            );
        }

        /// <summary>
        /// Registers the uninstall entry under mProductName. Its QuietUninstallString runs the
        /// OndaSetup.exe that CopyFiles placed in the install folder, and TryDetectPreviousSetup
        /// later reads this entry to find this install for upgrade or removal.
        /// </summary>
        private void WriteRegistryKeys()
        {
            mLogger.Write("Scrittura chiavi registro", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Scrittura chiavi registro"));

            mLogger.Write("Scrittura chiavi di registro per la disinstallazione", LogLevel.Info);

            // InstallDate is DateTime.UtcNow passed through ToIt and formatted as yyyyMMdd.
            var programInstaller = new InstallerSetting
            {
                DisplayIcon = Path.Combine(Entity.SetupFolder, "Onda.exe"),
                DisplayName = mProductName,
                InstallDate = DateTime.UtcNow.ToIt().ToString("yyyyMMdd"),
                InstallLocation = Entity.SetupFolder,
                QuietUninstallString = $"\"{Path.Combine(Entity.SetupFolder, "OndaSetup.exe")}\" /quiet /uninstall /y",
                UninstallString = $"\"{Path.Combine(Entity.SetupFolder, "OndaSetup.exe")}\" /uninstall"
            };

            SetupHelper.AddInstallerSettings(programInstaller);
        }

        /// <summary>
        /// Delegates entirely to SetupHelper.SetTimeZone, which takes no value from Entity.
        /// </summary>
        private void SetTimeZone()
        {
            mLogger.Write("Impostazione timezone", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Impostazione timezone"));

            mLogger.Write("Impostazione timezone del server", LogLevel.Info);

            SetupHelper.SetTimeZone();
        }

        /// <summary>
        /// Starts IIS first, then the agent service by its name.
        /// </summary>
        public void StartServices()
        {
            mLogger.Write("Avvio servizi", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Avvio servizi (IIS ed EstroAFAgent)"));

            mLogger.Write("Avvio IIS", LogLevel.Info);
            SetupHelper.IISStart();

            mLogger.Write("Avvio servizio EstroAFAgent", LogLevel.Info);
            SetupHelper.StartService("EstroAFAgent");
        }

        /// <summary>
        /// Stops IIS and the agent service before files are replaced; FreshInstall and Uninstall
        /// call it first.
        /// </summary>
        private void StopServices()
        {
            mLogger.Write("Arresto servizi", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Arresto servizi (IIS ed EstroAFAgent)"));

            mLogger.Write("Arresto IIS", LogLevel.Info);
            SetupHelper.IISStop();

            mLogger.Write("Arresto servizio EstroAFAgent", LogLevel.Info);
            SetupHelper.StopService("EstroAFAgent");
        }

        /// <summary>
        /// Passes the previous install folder, null when no earlier install was detected, and
        /// "OndaSetup" to SetupHelper, which does the process matching.
        /// </summary>
        private void KillOndaProcesses()
        {
            mLogger.Write("Arresto processi Onda", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Arresto processi Onda in esecuzione"));

            SetupHelper.KillOndaProcesses(Entity.PreviousSetup?.SetupFolder, "OndaSetup");
        }

        /// <summary>
        /// Adds inbound TCP rules for Entity.HttpPort and Entity.HttpsPort only when the firewall
        /// service runs; both outcomes are logged at Warning level.
        /// </summary>
        private void ConfigureWindowsFirewall()
        {
            mLogger.Write("Configurazione Windows Firewall", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Configurazione firewall Windows"));

            if (SetupHelper.IsFirewallServiceActive())
            {
                SetupHelper.AddFirewallRule("PellarexHttp", Entity.HttpPort, FirewallRuleProtocol.TCP, FirewallRuleDirection.In);
                SetupHelper.AddFirewallRule("PellarexHttps", Entity.HttpsPort, FirewallRuleProtocol.TCP, FirewallRuleDirection.In);

                mLogger.Write($"Il servizio Windows Firewall risulta attivo, sono state aperte le porte TCP:{Entity.HttpPort} e TCP:{Entity.HttpsPort}", LogLevel.Warning);
            }
            else
            {
                mLogger.Write($"Il servizio Windows Firewall risulta non attivo, non sono state aperte le porte TCP:{Entity.HttpPort} e TCP:{Entity.HttpsPort}", LogLevel.Warning);
            }
        }

        /// <summary>
        /// Creates only what is missing: picks a site with a binding on port 80, ensures
        /// AppServerPool with a midnight recycle, creates the /AppServer application on that site
        /// pointing at mWebServerRoot, and adds HTTP and HTTPS bindings on the configured ports.
        /// With no HTTPS binding on HttpsPort, a self-signed certificate named after the machine is
        /// created and bound. Throws when IIS has no sites or no site bound to port 80, which ends
        /// the install.
        /// </summary>
        private void ConfigureIIS()
        {
            mLogger.Write("Configurazione IIS", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Configurazione IIS"));

            mLogger.Write("Lettura siti esistenti", LogLevel.Info);
            List<Site> sites = IISConfigHelper.GetSites();

            if (sites.Count == 0)
            {
                throw new Exception("Impossibile continuare: l'installazione di IIS non presenta una configurazione corretta. Reinstallare IIS, se possibile");
            }

            mLogger.Write(string.Format("Sono stati individuati {0} siti", sites.Count), LogLevel.Info);

            // The port-80 test ignores protocol and host, and the first matching site in GetSites
            // order wins.
            Site site = sites.FirstOrDefault(a => a.Bindings.FirstOrDefault(b => b.Port == 80) != null);

            if (site == null)
            {
                throw new Exception("Impossibile continuare: su IIS non esiste un sito impostato correttamente per l'installazione di Onda");
            }

            mLogger.Write("Nome del sito di default: " + site.Name, LogLevel.Info);

            mLogger.Write("Lettura application pool esistenti", LogLevel.Info);
            List<ApplicationPool> applicationPools = IISConfigHelper.GetApplicationPools();

            mLogger.Write(string.Format("Sono stati individuati {0} application pool", applicationPools.Count), LogLevel.Info);

            // Pool and application names are matched case-insensitively by lowercasing both sides.
            if (applicationPools.FirstOrDefault(a => a.Name.ToLower() == "appserverpool") == null)
            {
                mLogger.Write("Creazione application pool AppServerPool con runtime v4.0 e identity LocalSystem", LogLevel.Info);

                // Created with runtime v4.0 and LocalSystem identity only when missing; an
                // existing pool is not reconfigured.
                IISConfigHelper.CreateApplicationPool("AppServerPool", "v4.0", "LocalSystem");
            }
            else
            {
                mLogger.Write("Il pool AppServerPool risulta già presente", LogLevel.Info);
            }

            mLogger.Write("Lettura momenti di recycle per l'application pool", LogLevel.Info);
            List<RecycleTime> recycleTimes = IISConfigHelper.GetRecycleTimes("AppServerPool");

            mLogger.Write(string.Format("Sono stati individuati {0} momenti di recycle", recycleTimes.Count), LogLevel.Info);

            // A zero TimeSpan is a recycle at 00:00; it is added only if no recycle time already
            // equals it, and other recycle times are left alone.
            var recycleTime = new TimeSpan(0, 0, 0);

            if (recycleTimes.Where(a => a.RecycleTimeValue == recycleTime).FirstOrDefault() == null)
            {
                mLogger.Write(string.Format("Impostazione del tempo di recycle a: {0}", recycleTime), LogLevel.Info);

                IISConfigHelper.SetRecycleTime
                (
                    "AppServerPool",
                    new RecycleTime() { RecycleTimeValue = recycleTime }
                );
            }
            else
            {
                mLogger.Write(string.Format("Il tempo di recycle risulta già impostato a: {0}", recycleTime), LogLevel.Info);
            }

            mLogger.Write("Lettura applicazioni esistenti", LogLevel.Info);
            List<Application> applications = IISConfigHelper.GetApplications(5000);

            mLogger.Write(string.Format("Sono state individuate {0} applicazioni", applications.Count), LogLevel.Info);

            // Applications are matched by path across every site, so an /AppServer on another site
            // also counts as existing.
            if (applications.FirstOrDefault(a => a.Path.ToLower() == $"/appserver") == null)
            {
                mLogger.Write("Creazione applicazione AppServer, assegnazione AppServerPool ad AppServer, abilitazione protocolli per AppServer (HTTP, HTTPS)", LogLevel.Info);

                // The application maps to mWebServerRoot, which CopyFiles wipes and fills later in
                // FreshInstall.
                IISConfigHelper.CreateApplication
                (
                    site.Name,
                    "AppServer",
                    mWebServerRoot,
                    "AppServerPool",
                    ProtocolEnum.http | ProtocolEnum.https
                );
            }
            else
            {
                mLogger.Write("Applicazione AppServer già esistente", LogLevel.Info);
            }

            // site.Bindings is the list read before any change, so bindings added here are not
            // seen by the HTTPS check below.
            if (site.Bindings.Where(a => a.Protocol == ProtocolEnum.http && a.Port == Entity.HttpPort).FirstOrDefault() == null)
            {
                mLogger.Write($"Aggiunta del binding HTTP sulla porta {Entity.HttpPort}", LogLevel.Info);

                IISConfigHelper.AddBindingToSite(site.Name, new SiteBinding() { Port = Entity.HttpPort, Protocol = ProtocolEnum.http }, true);
            }
            else
            {
                mLogger.Write($"Il sito di riferimento dispone già di un binding HTTP sulla porta {Entity.HttpPort}", LogLevel.Info);
            }

            string machineName = Environment.MachineName;
            // unitIssuerName is only written to the log.
            string unitIssuerName = "CN=" + machineName;

            List<SiteBinding> httpsBindings = site.Bindings.Where(a => a.Protocol == ProtocolEnum.https && a.Port == Entity.HttpsPort).ToList();

            if (httpsBindings.Count == 0)
            {
                mLogger.Write("Non è stato trovato nessun binding HTTPS per il sito di riferimento. Verrà creato un certificato self signed e utilizzato in un nuovo binding HTTPS", LogLevel.Info);

                mLogger.Write("Creazione del certificato con SubjectName:\t" + Environment.MachineName, LogLevel.Info);
                mLogger.Write("Creazione del certificato con IssuerName:\t" + machineName, LogLevel.Info);
                mLogger.Write("Creazione del certificato con IssuerNameCN:\t" + unitIssuerName, LogLevel.Info);

                // The binding below refers to this certificate through CertificateCN, set to the
                // same machine name.
                SelfSignedCertificateHelper.CreateSelfSignedCertificate(machineName);

                mLogger.Write($"Aggiunta del binding HTTPS sulla porta {Entity.HttpsPort} e certificato {machineName}", LogLevel.Info);

                IISConfigHelper.AddBindingToSite
                (
                    site.Name,
                    new SiteBinding()
                    {
                        Port = Entity.HttpsPort,
                        Protocol = ProtocolEnum.https,
                        CertificateCN = machineName
                    },
                    true
                );                
            }
            else
            {
                mLogger.Write($"Il sito di riferimento dispone già di {httpsBindings.Count} binding HTTPS sulla porta {Entity.HttpsPort}", LogLevel.Info);

                for (int i = 0; i < httpsBindings.Count; i++)
                {
                    SiteBinding b = httpsBindings[i];

                    mLogger.Write($"Binding {i} - Certificato {b.CertificateCN} e host {b.HostName}", LogLevel.Info);
                }

                // Only the single-binding case is changed: when its host name equals the machine
                // name, ignoring case, that binding is removed and added back. With two or more
                // HTTPS bindings on the port they are only logged.
                if (httpsBindings.Count == 1)
                {
                    SiteBinding b = httpsBindings[0];

                    if (string.Equals(b.HostName, machineName, StringComparison.OrdinalIgnoreCase))
                    {
                        mLogger.Write("Il binding HTTPS presenta l'host " + b.HostName + ", va svuotato", LogLevel.Info);

                        IISConfigHelper.RemoveBindingFromSite(site.Name, b, false);

                        IISConfigHelper.AddBindingToSite(site.Name, b, false);
                    }
                }
            }
        }

        /// <summary>
        /// In upgrade mode the install folder is deleted and recreated, since the old files were
        /// already backed up and uninstalled; otherwise it is created only if missing. It then
        /// copies the running setup executable, the package folders, extensions, the license as
        /// license.xml, CopyLocal prerequisites and the web server files, and unblocks everything
        /// under both targets.
        /// </summary>
        private void CopyFiles()
        {
            mLogger.Write("Copia dei file", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Copia dei file"));

            if (Entity.Upgrade.GetValueOrDefault())
            {
                mLogger.Write("Creazione cartella di installazione in modalità aggiornamento (cancellazione e creazione)", LogLevel.Info);

                SetupHelper.FolderCreate(Entity.SetupFolder, FolderCreateEnum.DeleteIfExists);
            }
            else
            {
                mLogger.Write("Creazione cartella di installazione in modalità installazione (creazione nel caso in cui manchi)", LogLevel.Info);

                SetupHelper.FolderCreate(Entity.SetupFolder, FolderCreateEnum.SkipIfExists);
            }

            mLogger.Write("Copia eseguibile OndaSetup...", LogLevel.Info);
            // This copy is the executable that the uninstall strings written by WriteRegistryKeys
            // call.
            SetupHelper.FileCopy(Assembly.GetExecutingAssembly().Location, Path.Combine(Entity.SetupFolder, "OndaSetup.exe"), false);

            mLogger.Write("Copia file EstroAF...", LogLevel.Info);
            CopyFilesCore(Path.Combine(mSetupFilesRoot, mEstroAFFolder), Entity.SetupFolder);

            mLogger.Write("Copia file Gestionale...", LogLevel.Info);
            CopyFilesCore(Path.Combine(mSetupFilesRoot, "Onda"), Entity.SetupFolder);

            // The choice depends only on whether the backup root holds an Extensions folder, not
            // on Entity.Upgrade; BackupPreviousSetupFiles creates it during an upgrade and
            // RemoveBackupFiles deletes it at the end.
            if (Directory.Exists(Path.Combine(mBackupRoot, "Extensions")))
            {
                mLogger.Write("Copia delle estensioni esistenti dal backup...", LogLevel.Info);

                CopyFilesCore(Path.Combine(mBackupRoot, "Extensions"), Path.Combine(Entity.SetupFolder, "Extensions"));
            }
            else
            {
                mLogger.Write("Copia delle estensioni per le nuove installazioni...", LogLevel.Info);

                CopyFilesCore(Path.Combine(mSetupFilesRoot, "Extensions"), Path.Combine(Entity.SetupFolder, "Extensions"));
            }

            mLogger.Write("Copia del file di licenza...", LogLevel.Info);
            // The license always comes from Entity.LicensePath, in upgrade mode too; the backed-up
            // license is only parsed into PreviousSetup.LicenseEntry.
            SetupHelper.FileCopy(Entity.LicensePath, Path.Combine(Entity.SetupFolder, "license.xml"), false);

            mLogger.Write("Copia dei prerequisiti utilizzati da eLauncher...", LogLevel.Info);
            string prerequisitesFolder = Path.Combine(Entity.SetupFolder, "Prerequisites", "64 Bit");
            SetupHelper.FolderCreate(prerequisitesFolder, FolderCreateEnum.SkipIfExists);
            // Only entries with CopyLocal are copied, from the same source folder RequirementSetup
            // uses.
            foreach (RequirementEntity requirement in Entity.Requirements.Where(r => r.CopyLocal))
            {
                string sourceFile = Path.Combine(mRequirementsSourceFolder, requirement.ExecutableFile);
                string destFile = Path.Combine(prerequisitesFolder, requirement.ExecutableFile);
                CopyFileCore(sourceFile, destFile);
            }

            mLogger.Write("Creazione cartella web server", LogLevel.Info);
            // The web server folder is always wiped before copying, on fresh installs too; during
            // an upgrade BackupPreviousSetupFiles has already saved its Web.config.
            SetupHelper.FolderCreate(mWebServerRoot, FolderCreateEnum.DeleteIfExists);

            mLogger.Write("Copia file web server...", LogLevel.Info);
            CopyFilesCore(Path.Combine(mSetupFilesRoot, "WebServer"), mWebServerRoot);

            SafeUnprotectFiles(Entity.SetupFolder);
            SafeUnprotectFiles(mWebServerRoot);
        }

        /// <summary>
        /// Runs PowerShell Unblock-File recursively over the folder. The exit code is only logged,
        /// and exceptions are logged as Warnings and swallowed.
        /// </summary>
        private void SafeUnprotectFiles(string targetFolder)
        {
            try
            {
                mLogger.Write("Rimozione protezione dai file contenuti in " + targetFolder, LogLevel.Info);

                // Single quotes are doubled for a PowerShell single-quoted string. Example:
                // C:\Prog'Files becomes 'C:\Prog''Files' inside the command.
                string escapedFolder = targetFolder?.Replace("'", "''");

                string cmd = "-Command \"& { Get-ChildItem -Path '" + escapedFolder + "' -Recurse | Unblock-File }\"";

                mLogger.Write("Riga di comando per PowerShell: " + cmd, LogLevel.Info);

                var result = ProcessHelper.RunHiddenProcess("powershell.exe", cmd);

                mLogger.Write(string.Format("Codice di uscita per PowerShell: {0}", result.ExitCode), LogLevel.Info);
                mLogger.Write("Output di PowerShell: " + result.Output, LogLevel.Info);
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la rimozione della protezione per i file scaricati da internet", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);
            }
        }

        /// <summary>
        /// Copies every entry that SetupHelper.GetFileEntries lists under sourceFolder to the same
        /// relative path under targetFolder, creating missing subfolders first.
        /// </summary>
        private void CopyFilesCore(string sourceFolder, string targetFolder)
        {
            List<FileEntry> fileEntries = SetupHelper.GetFileEntries(sourceFolder);

            foreach (FileEntry fileEntry in fileEntries)
            {
                string sourceFile = Path.Combine(sourceFolder, fileEntry.RelativeFileName);
                string destFile = Path.Combine(targetFolder, fileEntry.RelativeFileName);

                SetupHelper.FolderCreate(Path.GetDirectoryName(destFile), FolderCreateEnum.SkipIfExists);

                CopyFileCore(sourceFile, destFile);
            }
        }

        /// <summary>
        /// Copies one file, deletes its Zone.Identifier alternate data stream using the NTFS
        /// path:stream form, and clears the read-only attribute so later updates and deletes are
        /// not blocked by it.
        /// </summary>
        private static void CopyFileCore(string sourcePath, string targetPath)
        {
            SetupHelper.FileCopy(sourcePath, targetPath, false);
            SetupHelper.FileDelete(targetPath + ":Zone.Identifier");
            new FileInfo(targetPath).IsReadOnly = false;
        }

        /// <summary>
        /// Writes the AppConfig connection string from Entity into every .exe.config under the
        /// install folder and into the web server's Web.config, and deletes the listed app settings
        /// from Web.config.
        /// </summary>
        private void UpdateConfigFiles()
        {
            mLogger.Write("Aggiornamento file di configurazione", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Aggiornamento file di configurazione"));

            string connectionString = Entity.GetAppConfigConnectionString();

            mLogger.Write("Aggiornamento file App.config", LogLevel.Info);
            UpdateAppConfigFiles(connectionString);

            mLogger.Write("Aggiornamento file Web.config", LogLevel.Info);
            SetupHelper.UpdateWebConfig
            (
                Path.Combine(mWebServerRoot, "Web.config"),
                Entity.SetupFolder,
                connectionString,
                new List<ConfigElement>
                {
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "DisableCheckDBVersion", Value = "false" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "RunWizardInProcess", Value = "false" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "CloudPremise", Value = "false" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "TestPackage", Value = "false" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "RESTLogLocation", Value = "true" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "RESTEnableSecurity", Value = "true" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "IsMultiTenant", Value = "false" }                    
                }
            );
        }

        /// <summary>
        /// Each .exe.config gets three common edits, Mode, Server set to localhost with HttpPort,
        /// and removal of IsMultiTenant, plus extras chosen by its lowercased file name. Example:
        /// EstroAFAgent.exe.config also gets ServerFilesPath and the AppConfig connection string,
        /// five elements in all. The EndsWith filter is case-sensitive while the switch is not.
        /// </summary>
        private void UpdateAppConfigFiles(string connectionString)
        {
            foreach (FileEntry fileEntry in SetupHelper.GetFileEntries(Entity.SetupFolder).Where(f => f.Name.EndsWith(".exe.config")))
            {
                var list = new List<ConfigElement>
                {
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.ModifyIfExists, Key = "Mode", Value = "WGZipHttp" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.ModifyIfExists, Key = "Server", Value = $"localhost:{Entity.HttpPort}" },
                    new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "IsMultiTenant", Value = "false" }
                };

                switch (fileEntry.Name.ToLower())
                {
                    case "configurator.exe.config":
                        {
                            list.AddRange(new[]
                            {
                                new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.CreateOrModify, Key = "ControlEnum", Value = Path.Combine(Entity.SetupFolder, "ConfiguratorEnum.xml") },
                                new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "EnableUploadDB", Value = "false" },
                                new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "CloudPremise", Value = "false" }
                            });
                        }
                        break;
                    case "estroafagent.exe.config":
                        {
                            list.AddRange(new[]
                            {
                                new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.CreateOrModify, Key = "ServerFilesPath", Value = Entity.SetupFolder },
                                new ConfigElement { Type = ConfigElementTypeEnum.ConnectionString, Action = ConfigElementActionEnum.CreateOrModify, Key = "AppConfig", Value = connectionString  },
                            });
                        }
                        break;
                    case "onda.exe.config":
                        {
                            list.AddRange(new[]
                            {
                                new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "RESTLogLocation", Value = "true" },
                                new ConfigElement { Type = ConfigElementTypeEnum.AppSetting, Action = ConfigElementActionEnum.Delete, Key = "RESTEnableSecurity", Value = "true" }
                            });
                        }
                        break;
                }

                mLogger.Write("Aggiornamento file " + fileEntry.RelativeFileName, LogLevel.Info);

                SetupHelper.UpdateAppConfig
                (
                    Path.Combine(Entity.SetupFolder, fileEntry.RelativeFileName),
                    Entity.SetupFolder,
                    list
                );
            }
        }

        /// <summary>
        /// Removes any existing service registration of that name first, then installs
        /// EstroAfAgent.exe from the install folder.
        /// </summary>
        private void InstallAgent()
        {
            mLogger.Write("Installazione di EstroAFAgent", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Installazione EstroAFAgent"));

            SafeFindAndRemoveAgent();

            SetupHelper.InstallService(Path.Combine(Entity.SetupFolder, "EstroAfAgent.exe"));
        }

        /// <summary>
        /// Queries the service with sc; a zero exit code is taken as the service existing and leads
        /// to a forced sc delete. The sc output is written through the static LogHelper rather than
        /// mLogger, and exceptions go to mLogger as Warnings and are swallowed.
        /// </summary>
        private void SafeFindAndRemoveAgent()
        {
            try
            {
                LogHelper.Write("Verifica stato servizio EstroAFAgent", LogLevel.Info);

                ProcessHelperResult processResult = ProcessHelper.RunHiddenProcess("sc", $"query estroafagent");

                LogHelper.Write(processResult.Output);

                if (processResult.ExitCode == 0)
                {
                    LogHelper.Write("Il servizio EstroAFAgent esiste, quindi lo cancelliamo in maniera forzata");

                    LogHelper.Write(ProcessHelper.RunHiddenProcess("sc", $"delete estroafagent").Output);
                }
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la rimozione di EstroAFAgent", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);
            }
        }

        private void ConfigureUpdateManagerSchedule()
        {
            mLogger.Write("Schedulazione UpdateManager", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Schedulazione UpdateManager"));

            mLogger.Write("Configurazione schedulazione UpdateManager", LogLevel.Info);

            string updateExe = Path.Combine(Entity.SetupFolder, "UpdateManager.exe");

            // /F replaces an existing task named UpdateManager, so reinstalling keeps a single
            // daily 02:00 task running as SYSTEM with highest privileges.
            ProcessHelper.ExecuteCmdWithOutputLog($@"SCHTASKS /Create /F /SC DAILY /TN UpdateManager /TR ""{updateExe} /UPDATE /QUIET /INSTALLLASTFIX /NODBROLLBACK /LOGPATH=C:\"" /ST 02:00 /F /RU SYSTEM /RL HIGHEST");
        }

        /// <summary>
        /// Skipped when the user opted out. Otherwise starts UpdateManager in the install folder
        /// and waits up to 900000 ms, that is 15 minutes; on timeout it only logs and the install
        /// continues while the process may still be running.
        /// </summary>
        private void DownloadAndInstallLatestFix()
        {
            mLogger.Write("Installazione ultima fix", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Applicazione preferenza installazione ultima fix"));

            if (!Entity.InstallLatestFix)
            {
                mLogger.Write("L'utente ha esplicitamente richiesto di non installare l'ultima fix. La procedura relativa non verrà eseguita", LogLevel.Warning);

                return;
            }

            string process = Path.Combine(Entity.SetupFolder, "UpdateManager.exe");
            var parameters = new List<string>
            {
                "/UPDATE",
                "/QUIET",
                "/INSTALLLASTFIX"
            };

            string parameterLine = string.Join(" ", parameters.ToArray());

            mLogger.Write("Lancio del processo UpdateManager.exe al percorso: " + process, LogLevel.Info);
            mLogger.Write("Parametri di lancio: " + parameterLine, LogLevel.Info);

            Process updateManagerProcess = ProcessHelper.RunProcess(process, Entity.SetupFolder, parameterLine);

            if (!updateManagerProcess.WaitForExit(900_000))
            {
                mLogger.Write($"Il download dell'ultima fix ha impiegato più di 15 minuti per terminare", LogLevel.Info);
            }
        }

        /// <summary>
        /// Connects to master. An existing configuration database is kept on upgrade, and the
        /// method returns before the recovery step. Otherwise an existing database is first
        /// renamed, then the database is created from the zip and set to simple recovery.
        /// </summary>
        private void RestoreAppConfig()
        {
            mLogger.Write("Ripristino database AppConfig", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Configurazione database AppConfig"));

            DataDB masterDb = DataDBFactory.DBCreate
            (
                DataDBType.SqlServer,
                Entity.SqlServerServerName,
                "master",
                Entity.SqlServerUserID,
                Entity.SqlServerCryptedPassword,
                120
            );

            if (DatabaseHelper.ExistDB(masterDb, Entity.SqlServerAppConfigDbName))
            {
                if (Entity.Upgrade.GetValueOrDefault())
                {
                    mLogger.Write("Database " + Entity.SqlServerAppConfigDbName + " esistente, situazione valida in aggiornamento. Non si procede con il ripristino", LogLevel.Info);

                    return;
                }

                // Reached only on a fresh install over an existing database.
                RenamePreviousAppConfig(masterDb);
            }

            RestoreAppConfigFromZip(masterDb);

            SetAppConfigRecoveryMode(masterDb);            
        }

        /// <summary>
        /// Moves the existing database aside by backing it up, dropping it and restoring it under a
        /// timestamped name. Example: AppConfig becomes AppConfig_OLD_ followed by the 14 digits of
        /// DateTime.UtcNow.ToIt() in yyyyMMddHHmmss form. SetSingleUser comes before the drop so
        /// other open connections do not block it.
        /// </summary>
        private void RenamePreviousAppConfig(DataDB masterDb)
        {
            string prevAppConfig = $"{Entity.SqlServerAppConfigDbName}_OLD_{DateTime.UtcNow.ToIt():yyyyMMddHHmmss}";

            mLogger.Write("Database " + Entity.SqlServerAppConfigDbName + " esistente, deve essere rinominato in " + prevAppConfig, LogLevel.Warning);

            string bakForPreviousDbFileName = prevAppConfig + ".bak";

            mLogger.Write("Nome file di backup: " + bakForPreviousDbFileName, LogLevel.Info);

            SQLServerPaths sqlServerPaths = DatabaseHelper.GetSQLServerPaths(
                Entity.SqlServerAppConfigDbName,
                Entity.SqlServerServerName,
                Entity.SqlServerUserID,
                Entity.SqlServerCryptedPassword
            );

            // Backup and restore both use the folders returned by GetSQLServerPaths and the longer
            // mExtendedCommandTimeout.
            DatabaseHelper.BackupDB(
                Entity.SqlServerAppConfigDbName,
                Entity.SqlServerServerName,
                Entity.SqlServerUserID,
                Entity.SqlServerCryptedPassword,
                sqlServerPaths.Backup,
                bakForPreviousDbFileName,
                mExtendedCommandTimeout
            );

            DatabaseHelper.SetSingleUser(masterDb, Entity.SqlServerAppConfigDbName);

            DatabaseHelper.DropDatabase(masterDb, Entity.SqlServerAppConfigDbName);

            // New mdf and ldf names keep the renamed copy's files apart from those of the database
            // recreated under the original name right after.
            string mdfPath = Path.Combine(sqlServerPaths.Data, prevAppConfig + ".mdf");
            string ldfPath = Path.Combine(sqlServerPaths.Data, prevAppConfig + "_log.ldf");

            DatabaseHelper.RestoreDB(
                prevAppConfig,
                Entity.SqlServerServerName,
                Entity.SqlServerUserID,
                Entity.SqlServerCryptedPassword,
                mdfPath,
                ldfPath,
                sqlServerPaths.Backup,
                sqlServerPaths.Data,
                bakForPreviousDbFileName,
                mExtendedCommandTimeout,
                true
            );
        }

        /// <summary>
        /// Creates the database from the AppConfig.zip that CopyFiles placed under
        /// ServerFiles\Backup in the install folder, with default CreateOptions, then sets it back
        /// to multi-user.
        /// </summary>
        private void RestoreAppConfigFromZip(DataDB masterDb)
        {
            mLogger.Write("Inizio ripristino del database " + Entity.SqlServerAppConfigDbName, LogLevel.Info);

            string zipPath = Path.Combine(Path.Combine(Entity.SetupFolder, "ServerFiles", "Backup"), "AppConfig.zip");

            mLogger.Write("Percorso dello ZIP contenente il backup: " + zipPath, LogLevel.Info);

            DatabaseUpdaterFacade.Create(Entity.SqlServerServerName, Entity.SqlServerUserID, Entity.SqlServerCryptedPassword, Entity.SqlServerAppConfigDbName, zipPath, new CreateOptions());

            DatabaseHelper.SetMultiUser(masterDb, Entity.SqlServerAppConfigDbName);

            mLogger.Write("Database " + Entity.SqlServerAppConfigDbName + " ripristinato con successo", LogLevel.Info);
        }

        private void SetAppConfigRecoveryMode(DataDB masterDb)
        {
            mLogger.Write("Impostazione Recovery database di configurazione (AppConfig) in Simple Mode", LogLevel.Info);

            // Closing brackets are doubled for the bracket-quoted name. Example: App]Cfg becomes
            // [App]]Cfg].
            masterDb.ExecuteCommand("ALTER DATABASE [" + Entity.SqlServerAppConfigDbName?.Replace("]", "]]") + "] SET RECOVERY SIMPLE");
        }

        /// <summary>
        /// Connects to the configuration database itself, not master, and sets AllowSendError on
        /// every row of Parametri, since the update has no WHERE clause; the value is sent as a
        /// typed parameter.
        /// </summary>
        private void SetAppConfigAllowSendError()
        {
            mLogger.Write("Impostazione invio dati telemetria", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Impostazione preferenza invio dati telemetria"));

            mLogger.Write($"Impostazione su AppConfig del flag invio dati per telemetria (AllowSendError) a {Entity.SendTelemetryData}", LogLevel.Info);

            DataDBFactory
                .DBCreate(DataDBType.SqlServer, Entity.SqlServerServerName, Entity.SqlServerAppConfigDbName, Entity.SqlServerUserID, Entity.SqlServerCryptedPassword)
                .ExecuteCommand("update Parametri set AllowSendError = @AllowSendError", new DataParameter("@AllowSendError", DataType.Boolean, Entity.SendTelemetryData));
        }

        /// <summary>
        /// Sends one GET to the /AppServer application to wake the web server after IIS starts.
        /// Failures, including an error status raised by ThrowRestExceptionIfAny, are only logged.
        /// </summary>
        private void SafeActivateWebServer()
        {
            mLogger.Write("Esecuzione chiamata HTTP per risveglio web server", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Attivazione web server"));

            try
            {
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri($"http://localhost:{Entity.HttpPort}/AppServer", UriKind.Absolute);

                    // An empty relative URI resolves to BaseAddress itself; .Result blocks the
                    // calling thread until the response arrives.
                    HttpResponseMessage response = client.GetAsync(string.Empty).Result;

                    HttpClientHelper.ThrowRestExceptionIfAny(response);

                    // The content is read and discarded.
                    _ = HttpClientHelper.GetResponseContent(response);
                }
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante il tentativo di risveglio del web server", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);
            }
        }

        /// <summary>
        /// Backs up license, extensions and Web.config, runs the previous uninstaller and waits for
        /// it, installs afresh with Entity.Upgrade still true, then deletes the backup. An
        /// exception in any step skips RemoveBackupFiles, so the backup stays in mBackupRoot.
        /// FreshInstall's result is not inspected.
        /// </summary>
        private ResultEntity Upgrade()
        {
            var result = new ResultEntity();

            mLogger.Write("Aggiornamento", LogLevel.SectionTitle);
            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution));

            BackupPreviousSetupFiles();

            UninstallPreviousSetup();

            FreshInstall();

            RemoveBackupFiles();

            return result;
        }

        /// <summary>
        /// Needs PreviousSetup.WebConfigSettings with the SearchEstroDllPath, SearchAppDllPath and
        /// ExtensionPath app settings; a missing key throws KeyNotFoundException and ends the
        /// upgrade before anything is uninstalled.
        /// </summary>
        private void BackupPreviousSetupFiles()
        {
            mLogger.Write("Backup file installazione precedente", LogLevel.SectionTitle);
            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Creazione copie backup di licenza, estensioni e file di configurazione"));

            mLogger.Write("Creazione cartella per ospitare i backup: " + mBackupRoot, LogLevel.Info);

            SetupHelper.FolderCreate(mBackupRoot, FolderCreateEnum.SkipIfExists);

            Dictionary<string, string> appSettings = Entity.PreviousSetup.WebConfigSettings.AppSettings;

            // The license is looked for first under SearchEstroDllPath, then under
            // SearchAppDllPath; when neither holds it only a Warning is logged.
            string previousLicensePath = Path.Combine(appSettings["SearchEstroDllPath"], "license.xml");

            if (!File.Exists(previousLicensePath))
            {
                previousLicensePath = Path.Combine(appSettings["SearchAppDllPath"], "license.xml");
            }

            mLogger.Write("Copia del file di licenza", LogLevel.Info);

            if (File.Exists(previousLicensePath))
            {
                string targetLicensePath = Path.Combine(mBackupRoot, "license.xml");

                SetupHelper.FileCopy(previousLicensePath, targetLicensePath, true);

                // A license that cannot be read leaves PreviousSetup.LicenseEntry null instead of
                // failing the upgrade.
                Entity.PreviousSetup.LicenseEntry = SafeReadPreviousSetupLicense(targetLicensePath);
            }
            else
            {
                mLogger.Write("File di licenza non trovato", LogLevel.Warning);
            }

            mLogger.Write("Copia della cartella contenente le estensioni", LogLevel.Info);
            // The Extensions backup is recreated empty first so only the current extensions are
            // copied in and later restored by CopyFiles.
            SetupHelper.FolderCreate(Path.Combine(mBackupRoot, "Extensions"), FolderCreateEnum.DeleteIfExists);
            SetupHelper.FolderCopy(appSettings["ExtensionPath"], Path.Combine(mBackupRoot, "Extensions"));

            mLogger.Write("Copia del file Web.config", LogLevel.Info);
            SetupHelper.FileCopy(Path.Combine(mWebServerRoot, "Web.config"), Path.Combine(mBackupRoot, "Web.config"), true);
        }

        private LicenseEntry SafeReadPreviousSetupLicense(string licensePath)
        {
            try
            {
                mLogger.Write("Lettura licenza installazione precedente: " + licensePath, LogLevel.Info);

                using (FileStream fileStream = File.OpenRead(licensePath))
                {
                    return LicenseReader.GetLicenseEntry(fileStream);
                }
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore nella lettura della licenza dell'installazione precedente", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                return null;
            }
        }

        /// <summary>
        /// Starts the stored uninstall command on a pool thread and polls from this thread every 30
        /// seconds for up to 10 minutes. When the old install is gone it waits 30 more seconds and
        /// returns; otherwise it throws and ends the upgrade. Example: an uninstall finishing after
        /// 45 seconds is still seen at 0 and 30 seconds, is gone at the 60-second poll, and the
        /// method returns after about 90 seconds.
        /// </summary>
        private void UninstallPreviousSetup()
        {
            mLogger.Write("Disinstallazione versione precedente", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Disinstallazione versione precedente"));

            mLogger.Write("Avvio disinstallazione versione precedente di Onda su thread dedicato", LogLevel.Info);

            // Errors starting the command are only logged on the pool thread, so they show up here
            // as a wait that runs to the timeout.
            ThreadPoolHelper
                .QueueUserWorkItem
                (
                    new Action
                    (
                        () =>
                        {
                            try
                            {
                                ProcessHelper.ExecuteCmdWithOutputLog(Entity.PreviousSetup.UninstallCommand, false, 0);
                            }
                            catch (Exception ex)
                            {
                                mLogger.Write("Si è verificato un errore nell'avvio del comando di disinstallazione", LogLevel.Warning);
                                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);
                            }
                        }
                    )
                );

            TimeSpan waitThreshold = TimeSpan.FromMinutes(10);

            mLogger.Write("Soglia attesa esecuzione disinstallazione: " + waitThreshold, LogLevel.Info);

            string exePath = Path.Combine(Entity.PreviousSetup.SetupFolder, "Onda.exe");

            mLogger.Write("Percorso eseguibile di Onda: " + exePath, LogLevel.Info);

            Stopwatch watch = Stopwatch.StartNew();

            while (watch.Elapsed < waitThreshold)
            {
                // Waiting continues while the entry still passes detection, meaning registry
                // entry, folder and version file, or while Onda.exe still exists; each poll also
                // writes detection lines to the log.
                if (TryDetectPreviousSetup(Entity.PreviousSetup.ProductName, out PreviousSetupEntity _) || File.Exists(exePath))
                {
                    mLogger.Write($"Disinstallazione ancora in corso, attesa di {30} secondi...", LogLevel.Info);

                    Thread.Sleep(30_000);
                }
                else
                {
                    mLogger.Write("Disinstallazione completata con successo", LogLevel.Info);

                    Thread.Sleep(30_000); // attesa per sicurezza
                    return;
                }
            }

            throw new Exception("Disinstallazione prodotto precedente non completata con successo o non terminata entro il tempo di attesa");
        }

        /// <summary>
        /// Deletes the whole backup root with its license, extensions and Web.config copies;
        /// reached only when the upgrade got this far.
        /// </summary>
        private void RemoveBackupFiles()
        {
            mLogger.Write("Rimozione file di backup", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Rimozione file backup"));

            mLogger.Write("Rimozione dei file copiati nella cartella di backup", LogLevel.Info);

            SetupHelper.FolderDelete(mBackupRoot);
        }

        /// <summary>
        /// Keeps the Extensions folder and license.xml in the install folder and removes the rest,
        /// then empties the web server folder. Each part has its own try, so a failure in one still
        /// lets the other run, and both report Warnings asking for manual cleanup.
        /// </summary>
        private void SafeRemoveFiles(MessageList messages)
        {
            mLogger.Write("Rimozione file", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Rimozione dei file"));

            try
            {
                mLogger.Write("Rimozione cartella di installazione", LogLevel.Info);

                RemoveFilesCore
                (
                    Entity.SetupFolder,
                    new List<string>() 
                    { 
                        "Extensions"
                    },
                    new List<string>() 
                    { 
                        "license.xml"
                    }
                );
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la cancellazione della cartella di installazione", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                messages.Add(new MessageItem("Si è verificato un errore durante la cancellazione della cartella di installazione. Si prega di procedere con una pulizia manuale al termine dell'operazione", -1, MessageType.Warning));
            }

            try
            {
                mLogger.Write("Rimozione cartella per web server", LogLevel.Info);

                RemoveFilesCore(mWebServerRoot, new List<string>(), new List<string>());
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la cancellazione della cartella per web server", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                messages.Add(new MessageItem("Si è verificato un errore durante la cancellazione della cartella per web server. Si prega di procedere con una pulizia manuale al termine dell'operazione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Deletes the files GetFileEntries lists with the given exclusions, then every direct
        /// subfolder whose name is not excluded, and deletes folder itself only when nothing
        /// remains. Example: with Extensions and license.xml kept, the install folder stays. Folder
        /// names are matched with List.Contains, which is case-sensitive.
        /// </summary>
        private void RemoveFilesCore(string folder, List<string> excludeFolders, List<string> excludeFiles)
        {
            List<FileEntry> fileEntries = SetupHelper.GetFileEntries(folder, excludeFolders, excludeFiles);

            foreach (FileEntry fileEntry in fileEntries)
            {
                SetupHelper.FileDelete(Path.Combine(folder, fileEntry.RelativeFileName));
            }

            foreach (string subFolder in Directory.GetDirectories(folder))
            {
                if (!excludeFolders.Contains(Path.GetFileName(subFolder)))
                {
                    SetupHelper.FolderDelete(subFolder);
                }
            }

            if (!Directory.EnumerateFileSystemEntries(folder).Any())
            {
                SetupHelper.FolderDelete(folder);
            }
        }

        /// <summary>
        /// Mirrors CreateShortcuts; desktop and Start menu removals sit in separate try blocks, so
        /// one failing does not skip the other.
        /// </summary>
        private void SafeRemoveShortcuts(MessageList messages)
        {
            mLogger.Write("Rimozione shortcut", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Rimozione scorciatoie"));

            try
            {
                SetupHelper.RemoveShortcut(mProductName, SystemHelper.GetDesktopFolder());
                SetupHelper.RemoveShortcut("Configurator", SystemHelper.GetDesktopFolder());
                SetupHelper.RemoveShortcut("Update Manager", SystemHelper.GetDesktopFolder());
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la cancellazione delle scorciatoie sulla scrivania", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                messages.Add(new MessageItem("Si è verificato un errore durante la cancellazione delle scorciatoie sulla scrivania. Si prega di procedere con una pulizia manuale al termine dell'operazione", -1, MessageType.Warning));
            }

            try
            {
                SetupHelper.RemoveShortcut(mProductName, Path.Combine(SystemHelper.GetStartMenuFolder(), "PellaRex"));
                SetupHelper.RemoveShortcut("Configurator", Path.Combine(SystemHelper.GetStartMenuFolder(), "PellaRex"));
                SetupHelper.RemoveShortcut("Update Manager", Path.Combine(SystemHelper.GetStartMenuFolder(), "PellaRex"));
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la cancellazione delle scorciatoie nel menu Start", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                messages.Add(new MessageItem("Si è verificato un errore durante la cancellazione delle scorciatoie nel menu Start. Si prega di procedere con una pulizia manuale al termine dell'operazione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Removes only the entry under mProductName, the name WriteRegistryKeys registers.
        /// </summary>
        private void RemoveRegistryKeys()
        {
            mLogger.Write("Rimozione chiavi di registro", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Rimozione chiavi registro"));

            mLogger.Write("Rimozione delle chiavi di registro depositate durante l'installazione", LogLevel.Info);

            SetupHelper.RemoveInstallerSettings(mProductName);
        }

        /// <summary>
        /// Uses the same forced sc removal as InstallAgent; Uninstall has already stopped the
        /// service through StopServices.
        /// </summary>
        private void UninstallAgent()
        {
            mLogger.Write("Disinstallazione di EstroAFAgent", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Disinstallazione EstroAFAgent"));
        
            SafeFindAndRemoveAgent();
        }

        /// <summary>
        /// Finds the same port-80 site as ConfigureIIS and removes the /AppServer application and
        /// then AppServerPool when present. Bindings, the certificate and the firewall rules are
        /// left in place. No sites or no matching site only logs a Warning and returns; exceptions
        /// become a Warning message.
        /// </summary>
        private void SafeRemoveIISConfiguration(MessageList messages)
        {
            mLogger.Write("Rimozione configurazione IIS", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Rimozione configurazione IIS"));

            try
            {
                mLogger.Write("Lettura siti esistenti", LogLevel.Info);
                List<Site> sites = IISConfigHelper.GetSites();

                if (sites.Count == 0)
                {
                    mLogger.Write("L'installazione di IIS non presenta una configurazione corretta, la configurazione non verrà rimossa", LogLevel.Warning);

                    return;
                }

                mLogger.Write(string.Format("Sono stati individuati {0} siti", sites.Count), LogLevel.Info);

                Site site = sites.FirstOrDefault(a => a.Bindings.FirstOrDefault(b => b.Port == 80) != null);

                if (site == null)
                {
                    mLogger.Write("Su IIS non esiste un sito impostato correttamente per l'installazione di Onda, la configurazione non verrà rimossa", LogLevel.Warning);

                    return;
                }

                mLogger.Write("Nome del sito di default: " + site.Name, LogLevel.Info);

                mLogger.Write("Lettura applicazioni esistenti", LogLevel.Info);
                List<Application> applications = IISConfigHelper.GetApplications(5000);

                mLogger.Write(string.Format("Sono state individuate {0} applicazioni", applications.Count), LogLevel.Info);

                if (applications.FirstOrDefault(a => a.Path.ToLower() == $"/appserver") != null)
                {
                    mLogger.Write("Rimozione applicazione AppServer", LogLevel.Info);

                    // The application is removed before its pool, which it uses.
                    IISConfigHelper.RemoveApplication(site.Name, "AppServer");
                }
                else
                {
                    mLogger.Write("Applicazione AppServer non risulta esistente", LogLevel.Warning);
                }

                mLogger.Write("Lettura application pool esistenti", LogLevel.Info);
                List<ApplicationPool> applicationPools = IISConfigHelper.GetApplicationPools();

                mLogger.Write(string.Format("Sono stati individuati {0} application pool", applicationPools.Count), LogLevel.Info);

                if (applicationPools.FirstOrDefault(a => a.Name.ToLower() == "appserverpool") != null)
                {
                    mLogger.Write("Rimozione application pool AppServerPool", LogLevel.Info);

                    IISConfigHelper.RemoveApplicationPool("AppServerPool");
                }
                else
                {
                    mLogger.Write("Il pool AppServerPool non risulta presente", LogLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                mLogger.Write("Si è verificato un errore durante la rimozione della configurazione su IIS", LogLevel.Warning);
                mLogger.Write(ExceptionHelper.ToString(ex), LogLevel.Warning);

                messages.Add(new MessageItem("Si è verificato un errore durante la rimozione della configurazione su IIS. Si prega di procedere con una pulizia manuale al termine dell'operazione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Starts IIS again after Uninstall stopped it; unlike StartServices it does not start the
        /// agent service, which Uninstall has removed.
        /// </summary>
        private void StartIIS()
        {
            mLogger.Write("Avvio IIS", LogLevel.SectionTitle);

            SubStepChanged?.Invoke(this, new SubStepChangedEventArgs(SetupSubStep.Execution, "Avvio IIS"));

            SetupHelper.IISStart();
        }

        #endregion Private methods

        #region Private fields

        /// <summary>
        /// Set by the constructor; all progress and errors of this class go here, except the sc
        /// output in SafeFindAndRemoveAgent.
        /// </summary>
        private readonly ILogHelper mLogger;
        
        /// <summary>
        /// Used to find and write the uninstall registry entry, to build the MsiExec fallback
        /// command and to name the main shortcut.
        /// </summary>
        private const string mProductName = "Onda Vision";
        /// <summary>
        /// Second name tried by ReadPreviousSetupInfo when no entry is found for mProductName.
        /// </summary>
        private const string mProductName40 = "{78322179-AD36-40CE-841A-FFAE0ABF4C7F}";

        /// <summary>
        /// Read from both the installed folder and the package's mEstroAFFolder so the two versions
        /// can be compared.
        /// </summary>
        private const string mVersionFile = "Versione.txt";

        private const string mEstroAFFolder = "EstroAF";

        /// <summary>
        /// Relative paths here resolve against the process current directory once, when the static
        /// fields initialise; changing the current directory later does not move them.
        /// </summary>
        private static readonly string mSetupFilesRoot = Path.GetFullPath($"OndaSetup");
        /// <summary>
        /// Physical folder of the /AppServer IIS application; wiped and refilled on every install.
        /// </summary>
        private static readonly string mWebServerRoot = Path.Combine(SystemHelper.GetWWWRootFolder(), "AppServer");
        /// <summary>
        /// Holds license, extensions and Web.config during an upgrade; CopyFiles reuses its
        /// Extensions folder whenever it exists.
        /// </summary>
        private static readonly string mBackupRoot = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "OndaSetup.backup");
        /// <summary>
        /// Source of the prerequisite installers, read by RequirementSetup and CopyFiles.
        /// </summary>
        private static readonly string mRequirementsSourceFolder = Path.GetFullPath(Path.Combine("OndaSetup", "Prerequisites"));

        /// <summary>
        /// Maps an installed major.minor, as returned by VersionHelper.GetMajorAndMinor, to the
        /// lowest fix that may be upgraded. An installed release missing here makes CheckUpgrade
        /// throw and report an Error.
        /// </summary>
        private static readonly Dictionary<string, string> mMinProductVersionByRelease = new Dictionary<string, string>
        {
            { "4.0", "4.0.269" },
            { "4.1", "4.1.000" },
        };

        /// <summary>
        /// Passed to the backup and restore calls in RenamePreviousAppConfig.
        /// </summary>
        private const int mExtendedCommandTimeout = 300;

        /// <summary>
        /// Keyed by the first two digits of the build number, as CheckWindowsVersion extracts them;
        /// builds of unlisted families are logged but not refused.
        /// </summary>
        private static readonly Dictionary<string, int> mMinWindowsBuildByRelease = new Dictionary<string, int>
        {
            { "19", 19045 },
            { "22", 22000 }, // parto dalla baseline di Windows 11
            { "14", 14393 }, // parto dalla baseline di Windows Server 2016
            { "17", 17763 }, // parto dalla baseline di Windows Server 2019
            { "20", 20348 }  // parto dalla baseline di Windows Server 2022
        };

        #endregion Private fields
    }
}
