/*
 * Server-side support operations for clients: login and session calls forwarded to CoreEngine,
 * assembly of startup info, and the file manifest plus part-by-part file download that a client
 * uses to sync its installation. The manifest comes from a scan of the setup directory, filtered
 * by the include and exclude lists in eLauncher.xml and by client bitness. Extension files are
 * added under the prefixes Extensions\Bin\ or Extensions\VBScript\, and the whole list is
 * serialized to XML with DataContractSerializer. GetStartupInfo parses that XML back into
 * FileEntry objects, and GetBinaryFileEntity4 maps an entry's relative name back to a disk path,
 * so the prefixes written by the manifest and those stripped on download must stay in step. Every
 * downloadable path goes through CombineWithinBase.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO;
using System.Linq;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Services
{
    public class SupportService
    {
        #region Methods

        public UserContext Login(string user, string cryptedPassword, string dbSource)
        {
            return new CoreEngine().Login(user, cryptedPassword, dbSource);
        }

        public UserContext Login(int idTenant, string user, string cryptedPassword, string dbSource)
        {
            return new CoreEngine().Login(idTenant, user, cryptedPassword, dbSource);
        }

        public UserContext Login(DataParameters pars)
        {
            return this.LoginCore(pars);
        }

        private UserContext LoginCore(DataParameters pars)
        {
            return new CoreEngine().Login(pars);
        }

        /// <summary>
        /// Multi-tenant clients get a fake license entry and lose every VBScript extension file,
        /// while single-tenant clients get the real license. The timeout and channel factor come
        /// from the ParametriEstro EDI record, and the version string comes from versione.txt under
        /// the SearchEstroDllPath setting.
        /// </summary>
        public StartupInfo GetStartupInfo(bool isMultiTenant, ClientTypeEnum clientType)
        {
            StartupInfo startupInfo = new StartupInfo();
            if (isMultiTenant)
            {
                startupInfo.License = LicenseReader.GetFakeLicenseEntry();
            }
            else
            {
                startupInfo.License = LicenseReader.GetLicenseEntry();
            }
            CoreService ws = new CoreService();
            ParametriBelveNor edi = (ParametriBelveNor)ws.EDIRead("ParametriEstro", new DataParameters());
            startupInfo.OperationTimeout = edi.OperationTimeout;
            // The stored value is a percentage added on top of 1: 25 becomes 1 + 25/100 = 1.25,
            // and 0 gives 1.0.
            startupInfo.ChannelMultiplicationFactor = 1 + (Convert.ToDouble(edi.ChannelMultiplicationFactor) / 100);
            startupInfo.ServerDate = DateTime.Now;
            // The manifest is serialized to XML and parsed straight back. GetSetupFileEntries4
            // always serializes a list object, so the deserialized list is not null when RemoveAll
            // runs.
            startupInfo.ServerFileEntries = this.DataContractDeserialize<List<FileEntry>>(GetSetupFileEntries4(clientType));
            if (isMultiTenant)
            {
                // The names are compared upper-cased, so entries written with the
                // Extensions\VBScript\ prefix match whatever their case.
                startupInfo.ServerFileEntries.RemoveAll((a) => a.RelativeFileName.ToUpper().StartsWith("EXTENSIONS\\VBSCRIPT\\"));
            }
            startupInfo.ServerAppVersion = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt"));
            return startupInfo;
        }

        /// <summary>
        /// Same as the ClientTypeEnum overload, except that the manifest comes from
        /// GetSetupClientFileEntries4, which uses the client's IDCloud to choose extension paths
        /// and bitness from clientInfo.ClientType.
        /// </summary>
        public StartupInfo GetStartupInfo(SetupClientInfo clientInfo)
        {
            StartupInfo startupInfo = new StartupInfo();
            if (clientInfo.IsMultitenant)
            {
                startupInfo.License = LicenseReader.GetFakeLicenseEntry();
            }
            else
            {
                startupInfo.License = LicenseReader.GetLicenseEntry();
            }
            CoreService ws = new CoreService();
            ParametriBelveNor edi = (ParametriBelveNor)ws.EDIRead("ParametriEstro", new DataParameters());
            startupInfo.OperationTimeout = edi.OperationTimeout;
            startupInfo.ChannelMultiplicationFactor = 1 + (Convert.ToDouble(edi.ChannelMultiplicationFactor) / 100);
            startupInfo.ServerDate = DateTime.Now;
            startupInfo.ServerFileEntries = this.DataContractDeserialize<List<FileEntry>>(GetSetupClientFileEntries4(clientInfo));
            if (clientInfo.IsMultitenant)
            {
                startupInfo.ServerFileEntries.RemoveAll((a) => a.RelativeFileName.ToUpper().StartsWith("EXTENSIONS\\VBSCRIPT\\"));
            }
            startupInfo.ServerAppVersion = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt"));
            return startupInfo;
        }

        /// <summary>
        /// Configurator variant: no license, no multi-tenant filtering, and the timeout comes from
        /// ConfiguratorOperationTimeout instead of OperationTimeout.
        /// </summary>
        public StartupInfo GetConfiguratorStartupInfo(ClientTypeEnum clientType)
        {
            StartupInfo startupInfo = new StartupInfo();
            CoreService ws = new CoreService();
            ParametriBelveNor edi = (ParametriBelveNor)ws.EDIRead("ParametriEstro", new DataParameters());
            startupInfo.OperationTimeout = edi.ConfiguratorOperationTimeout;
            startupInfo.ChannelMultiplicationFactor = 1 + (Convert.ToDouble(edi.ChannelMultiplicationFactor) / 100);
            startupInfo.License = null;
            startupInfo.ServerDate = DateTime.Now;
            startupInfo.ServerFileEntries = this.DataContractDeserialize<List<FileEntry>>(GetSetupFileEntries4(clientType));
            startupInfo.ServerAppVersion = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt"));
            return startupInfo;
        }

        public StartupInfo GetConfiguratorStartupInfo(SetupClientInfo clientInfo)
        {
            StartupInfo startupInfo = new StartupInfo();
            CoreService ws = new CoreService();
            ParametriBelveNor edi = (ParametriBelveNor)ws.EDIRead("ParametriEstro", new DataParameters());
            startupInfo.OperationTimeout = edi.ConfiguratorOperationTimeout;
            startupInfo.ChannelMultiplicationFactor = 1 + (Convert.ToDouble(edi.ChannelMultiplicationFactor) / 100);
            startupInfo.License = null;
            startupInfo.ServerDate = DateTime.Now;
            startupInfo.ServerFileEntries = this.DataContractDeserialize<List<FileEntry>>(GetSetupClientFileEntries4(clientInfo));
            startupInfo.ServerAppVersion = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt"));
            return startupInfo;
        }

        /// <summary>
        /// Builds the manifest from the SetupClient directory, with extension files always taken
        /// from the global ExtensionPath setting.
        /// </summary>
        public string GetSetupFileEntries4(ClientTypeEnum clientType)
        {
            return GetLocalFileEntries4(clientType, ConfigurationManager.AppSettings["SetupClient"]);
        }

        /// <summary>
        /// Tenant-aware counterpart of GetLocalFileEntries4 that runs the same scan of the
        /// SetupClient folder. For an IDCloud of more than five digits, the Extensions\Bin files
        /// come from that tenant's extension path when one is found. VBScript files are added only
        /// when IDCloud is 1. When eLauncher.xml is missing, it returns an empty serialized list.
        /// </summary>
        public string GetSetupClientFileEntries4(SetupClientInfo clientInfo)
        {
            string setupClient = ConfigurationManager.AppSettings["SetupClient"];
            // A trailing separator is forced so that the later Substring(setupDir.Length) cuts
            // give relative paths with no leading backslash.
            string setupDir = setupClient.EndsWith(Path.DirectorySeparatorChar.ToString()) ? setupClient : setupClient + Path.DirectorySeparatorChar.ToString();
            LogHelper.Write("Setup Client: " + setupDir, LogLevel.Detail);
            string launcherFile = Path.Combine(setupDir, "eLauncher.xml");
            LogHelper.Write("eLauncher.exe: " + launcherFile, LogLevel.Detail);
            if (File.Exists(launcherFile))
            {
                LogHelper.Write("Carico file xml", LogLevel.Detail);
                XDocument doc = XDocument.Load(launcherFile);
                System.Collections.Generic.IEnumerable<XElement> excluded = doc.XPathSelectElements("Root/ExcludeFiles/*");
                List<string> excludedFiles = new List<string>();
                foreach (XElement fileElement in excluded)
                {
                    string relativePath = fileElement.GetAttributeValue<string>("RelativePath");
                    LogHelper.Write("Escludo dalla lista dei file: " + relativePath, LogLevel.Detail);
                    // Excluded file names are stored lower-cased.
                    excludedFiles.Add(relativePath.ToLower());
                }
                System.Collections.Generic.IEnumerable<XElement> includeElements = doc.XPathSelectElements("Root/IncludeDirectories/*");
                List<string> includedDirs = new List<string>();
                foreach (XElement dirElement in includeElements)
                {
                    string relativeDir = dirElement.GetAttributeValue<string>("RelativePath");
                    string dirPath = Path.Combine(setupDir.ToLower(), relativeDir.ToLower());
                    int idCloud = clientInfo.IDCloud;
                    // The digit count decides this branch: 123456 has six digits and takes it,
                    // while 99999 does not. Only an included directory of exactly extensions\bin
                    // is redirected.
                    if (idCloud.ToString().Length > 5 && "extensions\\bin" == relativeDir.ToLower())
                    {
                        string extPath = ExtensionPathHelper.GetPath(clientInfo.IDCloud);
                        if (!string.IsNullOrEmpty(extPath))
                        {
                            dirPath = Path.Combine(extPath, "bin");
                            // relativeDir is recomputed only for the log line below; includedDirs
                            // receives dirPath.
                            relativeDir = dirPath.ToLower().StartsWith(setupDir.ToLower()) ? dirPath.Substring(setupDir.Length) : dirPath;
                        }
                    }
                    LogHelper.Write("Directory da Includere: " + relativeDir, LogLevel.Detail);
                    // Entries are lower-cased full paths, which is the form that the Contains
                    // check against dir.FullName.ToLower() compares with.
                    includedDirs.Add(dirPath);
                    if (Directory.Exists(dirPath))
                    {
                        System.Collections.Generic.IList<string> subDirs = Directory.EnumerateDirectories(dirPath, "*.*", SearchOption.AllDirectories).ToList();
                        foreach (string d in subDirs)
                        {
                            // d is already absolute, so Path.Combine returns d itself and only the
                            // lower-casing changes it.
                            includedDirs.Add(Path.Combine(setupDir.ToLower(), d.ToLower()));
                        }
                    }
                }
                // Any directory under setupDir that is not in includedDirs becomes an exclusion
                // relative to setupDir. With setupDir C:\Setup\, the folder C:\Setup\Docs\Old
                // yields docs\old.
                System.Collections.Generic.IList<string> allDirs = Directory.EnumerateDirectories(setupDir, "*.*", SearchOption.AllDirectories).ToList();
                List<string> excludedDirs = new List<string>();
                foreach (string item in allDirs)
                {
                    DirectoryInfo dir = new DirectoryInfo(item);
                    if (!includedDirs.Contains(dir.FullName.ToLower()))
                    {
                        excludedDirs.Add(item.ToLower().Substring(setupDir.Length));
                    }
                }
                // The prerequisite folder named for the client's own bitness is added to the
                // exclusions, so a 64-bit client drops prerequisites\64 bit. Other client types
                // add nothing.
                switch (clientInfo.ClientType)
                {
                    case ClientTypeEnum.Bit64:
                        excludedDirs.Add(@"Prerequisites\64 Bit".ToLower());
                        break;
                    case ClientTypeEnum.Bit32:
                        excludedDirs.Add(@"Prerequisites\32 Bit".ToLower());
                        break;
                    default:
                        break;
                }
                LogHelper.Write("Inizio lettura dei file locali", LogLevel.Detail);
                List<FileEntry> result = SetupHelper.GetFileEntries(setupDir, excludedDirs, excludedFiles);
                // Extension binaries default to the global ExtensionPath\bin. A tenant folder
                // replaces that when IDCloud has more than five digits and a path is found for it.
                string extensionBinDir = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "bin");
                int idCloud2 = clientInfo.IDCloud;
                if (idCloud2.ToString().Length > 5)
                {
                    string extPath = ExtensionPathHelper.GetPath(clientInfo.IDCloud);
                    if (!string.IsNullOrEmpty(extPath))
                    {
                        extensionBinDir = Path.Combine(extPath, "bin");
                    }
                }
                List<FileEntry> binExtensions = SetupHelper.GetFileEntries(extensionBinDir, new List<string>(), new List<string>());
                // The prefix lets GetBinaryFileEntity4 recognise these entries and resolve them in
                // the extension folder instead of SetupClient.
                binExtensions.ForEach(a => a.RelativeFileName = @"Extensions\Bin\" + a.RelativeFileName);
                result.AddRange(binExtensions);
                // VBScript extensions are listed only for IDCloud 1, and GetStartupInfo strips
                // them again for multi-tenant clients.
                if (clientInfo.IDCloud == 1)
                {
                    string extensionVBScriptDir = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "vbscript");
                    List<FileEntry> vbscriptExtensions = SetupHelper.GetFileEntries(extensionVBScriptDir, new List<string>(), new List<string>());
                    vbscriptExtensions.ForEach(a => a.RelativeFileName = @"Extensions\VBScript\" + a.RelativeFileName);
                    result.AddRange(vbscriptExtensions);
                }
                return this.DataContractSerialize(result, indent: false);
            }
            else
            {
                return this.DataContractSerialize(new List<FileEntry>(), indent: false);
            }
        }

        /// <summary>
        /// Returns null for null input. The writer is closed before the builder is read, so
        /// buffered output is flushed into it.
        /// </summary>
        public string DataContractSerialize(object obj, bool indent = false)
        {
            if (obj != null)
            {
                DataContractSerializer dcs = new DataContractSerializer(obj.GetType());
                StringBuilder sb = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { Indent = indent });
                dcs.WriteObject(writer, obj);
                writer.Close();
                return sb.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Null or empty input gives default(T), which is null for reference types such as
        /// List&lt;FileEntry&gt;.
        /// </summary>
        public T DataContractDeserialize<T>(string buffer)
        {
            if (!string.IsNullOrEmpty(buffer))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                XmlReader reader = XmlReader.Create(new StringReader(buffer));
                return (T)serializer.ReadObject(reader);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Resolves a manifest entry to a disk file and returns one serialized part of it. An entry
        /// with the Extensions\Bin\ prefix is resolved under ExtensionPath, so Extensions\Bin\a.dll
        /// becomes ExtensionPath\Bin\a.dll; every other entry resolves under SetupClient.
        /// </summary>
        public string GetBinaryFileEntity4(FileEntry entry, int part)
        {
            string filePath;
            if (entry.RelativeFileName.StartsWith(@"Extensions\Bin\"))
            {
                filePath = CombineWithinBase(ConfigurationManager.AppSettings["ExtensionPath"], entry.RelativeFileName.Replace(@"Extensions\Bin\", @"Bin\"));
            }
            else
            {
                filePath = CombineWithinBase(ConfigurationManager.AppSettings["SetupClient"], entry.RelativeFileName);
            }
            return DataContractSerialize(BinaryFileEntity.GetFilePart(filePath, part));
        }

        /// <summary>
        /// IDCloud 1 uses the global folders. Any other id resolves Extensions\Bin\ entries in that
        /// tenant's extension path and throws when no path is found for it.
        /// </summary>
        public string GetBinaryFileEntity4(int idCloud, FileEntry entry, int part)
        {
            if (idCloud == 1)
            {
                return GetBinaryFileEntity4(entry, part);
            }
            string filePath;
            if (entry.RelativeFileName.StartsWith(@"Extensions\Bin\"))
            {
                string extPath = ExtensionPathHelper.GetPath(idCloud);
                if (!string.IsNullOrEmpty(extPath))
                {
                    filePath = CombineWithinBase(extPath, entry.RelativeFileName.Replace(@"Extensions\Bin\", @"Bin\"));
                }
                else
                {
                    throw new Exception("Path estensioni sul server non trovato");
                }
            }
            else
            {
                filePath = CombineWithinBase(ConfigurationManager.AppSettings["SetupClient"], entry.RelativeFileName);
            }
            return DataContractSerialize(BinaryFileEntity.GetFilePart(filePath, part));
        }

        #region Private

        /// <summary>
        /// Turns relativePath into a full path and refuses anything that normalizes outside
        /// basePath. The trailing separator keeps a sibling such as D:\SetupOld from passing the
        /// prefix test for D:\Setup. With base D:\Setup, ..\x.txt resolves to D:\x.txt and throws
        /// UnauthorizedAccessException. An empty base falls back to the current directory.
        /// </summary>
        private static string CombineWithinBase(string basePath, string relativePath)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(baseFull, relativePath));
            if (!fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("Percorso del file non consentito");
            }
            return fullPath;
        }

        /// <summary>
        /// Global manifest builder with the same filtering as GetSetupClientFileEntries4. Here,
        /// extension binaries and VBScript files always come from the ExtensionPath setting, and
        /// bitness comes from clientType.
        /// </summary>
        private string GetLocalFileEntries4(ClientTypeEnum clientType, string setupPath)
        {
            string setupClient = setupPath;
            string setupDir = setupClient.EndsWith(Path.DirectorySeparatorChar.ToString()) ? setupClient : setupClient + Path.DirectorySeparatorChar.ToString();
            LogHelper.Write("Setup Client: " + setupDir, LogLevel.Detail);
            string launcherFile = Path.Combine(setupDir, "eLauncher.xml");
            LogHelper.Write("eLauncher.exe: " + launcherFile, LogLevel.Detail);
            if (File.Exists(launcherFile))
            {
                LogHelper.Write("Carico file xml", LogLevel.Detail);
                XDocument doc = XDocument.Load(launcherFile);
                System.Collections.Generic.IEnumerable<XElement> excluded = doc.XPathSelectElements("Root/ExcludeFiles/*");
                List<string> excludedFiles = new List<string>();
                foreach (XElement fileElement in excluded)
                {
                    string relativePath = fileElement.GetAttributeValue<string>("RelativePath");
                    LogHelper.Write("Escludo dalla lista dei file: " + relativePath, LogLevel.Detail);
                    excludedFiles.Add(relativePath.ToLower());
                }
                System.Collections.Generic.IEnumerable<XElement> includeElements = doc.XPathSelectElements("Root/IncludeDirectories/*");
                List<string> includedDirs = new List<string>();
                foreach (XElement dirElement in includeElements)
                {
                    string relativeDir = dirElement.GetAttributeValue<string>("RelativePath");
                    string dirPath = Path.Combine(setupDir.ToLower(), relativeDir.ToLower());
                    LogHelper.Write("Directory da Includere: " + relativeDir, LogLevel.Detail);
                    includedDirs.Add(dirPath);
                    if (Directory.Exists(dirPath))
                    {
                        System.Collections.Generic.IList<string> subDirs = Directory.EnumerateDirectories(dirPath, "*.*", SearchOption.AllDirectories).ToList();
                        foreach (string d in subDirs)
                        {
                            includedDirs.Add(Path.Combine(setupDir.ToLower(), d.ToLower()));
                        }
                    }
                }
                System.Collections.Generic.IList<string> allDirs = Directory.EnumerateDirectories(setupDir, "*.*", SearchOption.AllDirectories).ToList();
                List<string> excludedDirs = new List<string>();
                foreach (string item in allDirs)
                {
                    DirectoryInfo dir = new DirectoryInfo(item);
                    if (!includedDirs.Contains(dir.FullName.ToLower()))
                    {
                        excludedDirs.Add(item.ToLower().Substring(setupDir.Length));
                    }
                }
                switch (clientType)
                {
                    case ClientTypeEnum.Bit64:
                        excludedDirs.Add(@"Prerequisites\64 Bit".ToLower());
                        break;
                    case ClientTypeEnum.Bit32:
                        excludedDirs.Add(@"Prerequisites\32 Bit".ToLower());
                        break;
                    default:
                        break;
                }
                LogHelper.Write("Inizio lettura dei file locali", LogLevel.Detail);
                List<FileEntry> result = SetupHelper.GetFileEntries(setupDir, excludedDirs, excludedFiles);

                List<FileEntry> binExtensions = SetupHelper.GetFileEntries(Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "bin"), new List<string>(), new List<string>());
                binExtensions.ForEach(a => a.RelativeFileName = @"Extensions\Bin\" + a.RelativeFileName);
                result.AddRange(binExtensions);

                // VBScript files are always included here; only the multi-tenant GetStartupInfo
                // path removes them afterwards.
                List<FileEntry> vbscriptExtensions = SetupHelper.GetFileEntries(Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "vbscript"), new List<string>(), new List<string>());
                vbscriptExtensions.ForEach(a => a.RelativeFileName = @"Extensions\VBScript\" + a.RelativeFileName);
                result.AddRange(vbscriptExtensions);

                return this.DataContractSerialize(result, indent: false);
            }
            else
            {
                return this.DataContractSerialize(new List<FileEntry>(), indent: false);
            }
        }
        #endregion

        public bool QuitSession(int idTenant, string userName, string dbSource, string workstation, int processId)
        {
            return new CoreEngine().QuitSession(idTenant, userName, dbSource, workstation, processId);
        }

        public ResultEntity UpdateSession(int idTenant, string userName, string dbSource, string workstation, int processId, UserSessionState sessionState, List<ClientErrorEntity> clientErrors)
        {
            // The timestamp is taken here in UTC and passed through ClassExtensions.ToIt before it
            // reaches the engine.
            return new CoreEngine().UpdateSession(idTenant, userName, dbSource, workstation, processId, sessionState, ClassExtensions.ToIt(DateTime.UtcNow), clientErrors);
        }

        /// <summary>
        /// Failures come back as a ResultEntity that holds one message with code -1 and the
        /// exception text, rather than as a thrown exception.
        /// </summary>
        public ResultEntity UploadNewLicense(byte[] licenseData, int idDeployment, int idTenant, string dbSource)
        {
            try
            {
                return new CoreEngine().SaveLicenseFile(licenseData, idDeployment, idTenant, dbSource);
            }
            catch (Exception ex)
            {
                MessageList error = new MessageList();
                error.Add(new MessageItem(string.Format("Si è verificato il seguente errore: {0}", ExceptionHelper.ToString(ex)), -1));
                return new ResultEntity(error);
            }
        }

        public UserContext LoginConfigurator(DataParameters pars)
        {
            return new CoreEngine().LoginConfigurator(pars);
        }

        public void SendLogHW(string zippedJsonEntity)
        {
            try
            {
                // The payload is unzipped, AES-decrypted and parsed as JSON, in that order. Any
                // exception in these steps or in SendLogHW is swallowed, so the caller receives no
                // signal of failure.
                var hw = JsonHelper.Deserialize<LogHWEntity>(CryptHelper.DecryptStringAES(StringHelper.Unzip(zippedJsonEntity), "AES_KEY_PLACEHOLDER"));

                new CoreEngine().SendLogHW(hw);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lists the tenant's VBScript folder by passing the name of every other top-level
        /// directory and every top-level file. These go in the same argument positions that
        /// GetLocalFileEntries4 fills with its excluded directories and files, which leaves the
        /// VBScript subtree. The directory test compares lower-cased full paths, so it relies on
        /// GetDirectories returning paths that begin with extensionsPath.
        /// </summary>
        public List<FileEntry> ListTenantVBSScriptFolder(int idTenant)
        {
            string extensionsPath = ExtensionPathHelper.GetPath(idTenant);
            string tenantVBScriptPath = Path.Combine(extensionsPath, "VBScript").ToLower();
            List<string> directories = Directory.GetDirectories(extensionsPath).Where(a => a.ToLower() != tenantVBScriptPath).Select(a => Path.GetFileName(a)).ToList();
            List<string> files = Directory.GetFiles(extensionsPath).Select(a => Path.GetFileName(a)).ToList();
            return SetupHelper.GetFileEntries(extensionsPath, directories, files);
        }

        /// <summary>
        /// The relative name is resolved under the tenant's extension path with no prefix mapping.
        /// The part is returned as an object rather than as serialized XML like
        /// GetBinaryFileEntity4 returns.
        /// </summary>
        public BinaryFileEntity GetTenantBinaryFileEntity(int idTenant, FileEntry entry, int part)
        {
            string filePath = CombineWithinBase(ExtensionPathHelper.GetPath(idTenant), entry.RelativeFileName);
            return BinaryFileEntity.GetFilePart(filePath, part);
        }

        #endregion
    }
}
