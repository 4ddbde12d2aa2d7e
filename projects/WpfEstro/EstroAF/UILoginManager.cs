/*
 * Keeps the login screen's remembered settings and runs the startup checks against the server.
 * Per-tenant values (last user, password, database source list, remember flag) live in an XML file
 * in the settings folder, named after the AppDomain's friendly name, under IDTenant elements keyed
 * by mIDTenant; the last tenant id sits directly under the root. Getters fall back to built-in
 * defaults when the file, tenant node or element is missing or reading throws, and each setter
 * loads, edits and saves the whole document. CheckUpdatesAsync compares versions and file lists on
 * the thread pool, then either starts the launcher or posts a callback through an AsyncOperation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Xml.Linq;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using System.Threading;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Login-side state holder. Each property read or write goes to the XML file rather than being
	/// cached, except the tenant id.
	/// </summary>
	public class UILoginManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the callback last passed to OverrideExceptionCallback. The constructor does not
        /// set it.
        /// </summary>
        private Action<Exception> mExceptionCallback;
		/// <summary>
		/// -1 means not loaded yet; the LastIdTenant getter then reads it from the file. It is also
		/// the Value attribute used to find the tenant node, so per-tenant reads and writes before
		/// a load use -1 as the key.
		/// </summary>
		private int mIDTenant = -1;
        /// <summary>
        /// Shared by every SessionServiceClient built here and by every SafePost in
        /// CheckUpdatesAsync.
        /// </summary>
        private CancellationToken mToken = CancellationToken.None;

        internal UILoginManager(CancellationToken token, Action<Exception> exceptionCallback)
        {
            mToken = token;
            ServiceClient = new SessionServiceClient(token, exceptionCallback);
        }

        /// <summary>
        /// Builds a new ServiceClient so the new callback takes effect; any reference to the old
        /// client keeps the old callback. A null callback throws before anything changes.
        /// </summary>
        public void OverrideExceptionCallback(Action<Exception> exceptionCallback)
        {
            if (exceptionCallback == null) throw new ArgumentNullException();
            mExceptionCallback = exceptionCallback;
            ServiceClient = new SessionServiceClient(mToken, exceptionCallback);
        }

        public SessionServiceClient ServiceClient { get; private set; }

        /// <summary>
        /// Switches the tenant key for later reads and writes without persisting it, unlike the
        /// LastIdTenant setter.
        /// </summary>
        public void ChangeIDTenant(int idTenant)
        {
            mIDTenant = idTenant;
        }

        public void CleanHelpXML()
        {
            var helpFolder = Path.Combine(EstroHelper.GetSettingsPath(), "Help");
            var fileEntries = SetupHelper.GetFileEntries(helpFolder);
            foreach (var fileEntry in fileEntries)
            {
                // TimeSpan.Days counts whole days, so a file 29 days and 23 hours old is kept and
                // one 30 days old is deleted.
                if ((DateTime.UtcNow - fileEntry.LastWriteTimeUtc).Days >= 30)
                {
                    SetupHelper.FileDelete(fileEntry.RelativeFileName);
                }
            }
        }

        #region IniFile
        /// <summary>
        /// Reads the root-level LastIdTenant element, not a per-tenant one. A missing file, missing
        /// element or any exception gives the default "1".
        /// </summary>
        private string GetLastIDTenant()
        {
            var configPath = EstroHelper.GetSettingsPath();

            var newLogFile = Path.Combine(configPath, (AppDomain.CurrentDomain.FriendlyName) + ".txt");
            // Logging is re-initialised to the settings folder on every call, before any config
            // access.
            LogHelper.Init(LogTypeEnum.File, newLogFile);

            string configFile = Path.Combine(configPath, (AppDomain.CurrentDomain.FriendlyName) + ".xml");

            if (!File.Exists(configFile))
            {
                return GetDefaultVariable("LastIdTenant");
            }

            try
            {
                var doc = ReadConfigXml(configFile);
                // If the document's first node is not an element, root is null; the resulting
                // exception is swallowed by the empty catch and the default is returned.
                var root = doc.FirstNode as XElement;

                var element = root.Element("LastIdTenant");
                return element != null ? element.Value : GetDefaultVariable("LastIdTenant");
            }
            catch
            {

            }
            return GetDefaultVariable("LastIdTenant");
        }

        /// <summary>
        /// Returns the stored DBSource values in file order, which SetLastDBSources keeps most
        /// recent first. It returns an empty list when the file or tenant node is missing or
        /// reading fails.
        /// </summary>
        public List<string> GetLastDBSources()
        {
            var result = new List<string>();
            var configPath = EstroHelper.GetSettingsPath();

            var newLogFile = Path.Combine(configPath, (AppDomain.CurrentDomain.FriendlyName) + ".txt");
            LogHelper.Init(LogTypeEnum.File, newLogFile);

            string configFile = Path.Combine(configPath, (AppDomain.CurrentDomain.FriendlyName) + ".xml");

            if (!File.Exists(configFile))
            {
                return result;
            }

            try
            {
                var doc = ReadConfigXml(configFile);
                var root = doc.FirstNode as XElement;

                // The tenant id is formatted as a number, so tenant 3 gives
                // "./IDTenant[@Value=3]". If several nodes match, the first one wins.
                var element = root.XPathSelectElements(string.Format("./IDTenant[@Value={0}]", mIDTenant)).FirstOrDefault();
                if (element == null) return result;
                // Takes every child of DBSources whatever its element name.
                var DBSources = element.XPathSelectElements("./DBSources/*");
                foreach (var item in DBSources)
                {
                    result.Add(item.Value);
                }
            }
            catch
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Looks up one per-tenant value by element name. Each missing level, or any exception,
        /// falls back to GetDefaultVariable for the same name.
        /// </summary>
        private string GetAppDataConfiguration(string variable)
        {
            // Percorso della directory di configurazione
            var configPath = EstroHelper.GetSettingsPath();

            var newLogFile = Path.Combine(configPath, (AppDomain.CurrentDomain.FriendlyName) + ".txt");
            LogHelper.Init(LogTypeEnum.File, newLogFile);

            // File di configurazione in formato XML
            string configFile = Path.Combine(configPath, (AppDomain.CurrentDomain.FriendlyName) + ".xml");

            if (!File.Exists(configFile))
            {
                return GetDefaultVariable(variable);
            }

            try
            {
                var doc = ReadConfigXml(configFile);
                var root = doc.FirstNode as XElement;

                var element = root.XPathSelectElements(string.Format("./IDTenant[@Value={0}]", mIDTenant)).FirstOrDefault();
                if (element == null) return GetDefaultVariable(variable);
                var subElement = element.Element(variable);
                return subElement != null ? subElement.Value : GetDefaultVariable(variable);
            }
            catch
            {

            }
            return GetDefaultVariable(variable);
        }

        /// <summary>
        /// Names not listed here get an empty string. The password default goes through
        /// Base64Helper.Encrypt so the LastPassword getter can pass it to Decrypt like any stored
        /// value.
        /// </summary>
        private string GetDefaultVariable(string variable)
        {
            switch (variable)
            {
                case "LastDBSource":
                    return "ZalnoLio";
                case "LastUser":
                    return "SuperUser";
                case "LastPassword":
                    var pwd = "";
                    return Base64Helper.Encrypt(pwd);
                case "RememberPassword":
                    return "true";
                case "LastIdTenant":
                    return "1";
            }
            return "";
        }

        /// <summary>
        /// A missing file gives an empty Root document. Malformed XML also gives an empty Root and
        /// deletes the file on a best-effort basis, so the next save rewrites it. Exceptions other
        /// than XmlException, such as IO errors, propagate: getters swallow them, setters pass them
        /// to the caller.
        /// </summary>
        private XDocument ReadConfigXml(string configFile)
        {
            XDocument doc = null;
            try
            {
                if (!File.Exists(configFile))
                {
                    doc = XDocument.Parse("<Root></Root>");
                }
                else
                {
                    doc = XDocument.Load(configFile);
                }
            }
            catch (XmlException)
            {
                doc = XDocument.Parse("<Root></Root>");
                if (File.Exists(configFile))
                {
                    try
                    {
                        File.Delete(configFile);
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Every save error is swallowed, so a setter returns normally even when nothing was
        /// written.
        /// </summary>
        private void SaveConfigXml(string configFile, XDocument doc)
        {
            try
            {
                doc.Save(configFile);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the same path the readers get from Path.Combine. It writes the root-level
        /// LastIdTenant element, creating it when absent.
        /// </summary>
        private void SetLastIDTenant(string value)
        {
            string configFile = EstroHelper.GetSettingsPath() + "\\" + (AppDomain.CurrentDomain.FriendlyName) + ".xml";

            var doc = ReadConfigXml(configFile);

            var root = doc.FirstNode as XElement;

            var element = root.Element("LastIdTenant");
            if (element == null)
            {
                element = new XElement("LastIdTenant");
                root.Add(element);
            }
            element.Value = value;

            SaveConfigXml(configFile, doc);
        }

        /// <summary>
        /// Creates the tenant node and the named element as needed and overwrites any existing
        /// value.
        /// </summary>
        private void SetAppDataConfiguration(string variable, string value)
        {
            // File di configurazione in formato XML
            string configFile = EstroHelper.GetSettingsPath() + "\\" + (AppDomain.CurrentDomain.FriendlyName) + ".xml";

            var doc = ReadConfigXml(configFile);

            var root = doc.FirstNode as XElement;

            var element = root.XPathSelectElements(string.Format("./IDTenant[@Value={0}]", mIDTenant)).FirstOrDefault();
            if (element == null)
            {
                element = new XElement("IDTenant", new XAttribute("Value", mIDTenant));
                var subElement = new XElement(variable);
                subElement.Value = value;
                element.Add(subElement);
                root.Add(element);
            }
            else
            {
                var subElement = element.Element(variable);
                if (subElement == null)
                {
                    subElement = new XElement(variable);
                    element.Add(subElement);
                }
                subElement.Value = value;
            }

            SaveConfigXml(configFile, doc);
        }
        /// <summary>
        /// Keeps the tenant's source list most recent first, with no length limit. With stored [A,
        /// B, C], setting "b" removes B and puts "b" first, giving [b, A, C], so the new casing
        /// replaces the stored one. Setting "D" gives [D, A, B, C].
        /// </summary>
        void SetLastDBSources(string lastDBSource)
        {
            string configFile = EstroHelper.GetSettingsPath() + "\\" + (AppDomain.CurrentDomain.FriendlyName) + ".xml";
            var doc = ReadConfigXml(configFile);
            var root = doc.FirstNode as XElement;
            XElement DBSources = null;

            var IDTenant = root.XPathSelectElements(string.Format("./IDTenant[@Value={0}]", mIDTenant)).FirstOrDefault();
            if (IDTenant == null)
            {
                IDTenant = new XElement("IDTenant", new XAttribute("Value", mIDTenant));
                root.Add(IDTenant);
            }
            DBSources = IDTenant.XPathSelectElement("./DBSources");
            if (DBSources == null)
            {
                DBSources = new XElement("DBSources");
                IDTenant.Add(DBSources);
            }

            var sources = new List<string>();
            foreach (var item in DBSources.XPathSelectElements("./*"))
            {
                sources.Add(item.Value);
            }

            // Matching ignores case through ToLower on both sides; only the first match is moved.
            var f = sources.Where(a => a.ToLower() == lastDBSource.ToLower()).FirstOrDefault();
            if (f != null)
            {
                var index = sources.IndexOf(f);
                sources.RemoveAt(index);
                sources.Insert(0, lastDBSource);
            }
            else if (sources.Count == 0)
            {
                sources.Add(lastDBSource);
            }
            else
            {
                sources.Insert(0, lastDBSource);
            }
            // All children are cleared and rewritten as DBSource elements in list order, so
            // children with other names are replaced too.
            DBSources.RemoveAll();

            foreach (var item in sources)
            {
                var DBSource = new XElement("DBSource");
                DBSource.Value = item;

                DBSources.Add(DBSource);
            }

            SaveConfigXml(configFile, doc);
        }
        #endregion

        public bool RememberPassword
        {
            get
            {
                // Convert.ToBoolean takes "True" or "False" in any case and throws FormatException
                // on anything else stored here. The setter writes bool.ToString(), which gives
                // "True" or "False".
                return Convert.ToBoolean(GetAppDataConfiguration("RememberPassword"));
            }
            set
            {
                SetAppDataConfiguration("RememberPassword", value.ToString());
            }
        }

        public string LastUser
        {
            get
            {
                return GetAppDataConfiguration("LastUser");
            }
            set
            {
                SetAppDataConfiguration("LastUser", value);
            }
        }

        public string LastDBSource
        {
            get
            {
                return GetAppDataConfiguration("LastDBSource");
            }
            // Updates the source list first, then stores the single value; each step is a separate
            // load and save of the file.
            set
            {
                SetLastDBSources(value);
                SetAppDataConfiguration("LastDBSource", value);
            }
        }

        public string LastPassword
        {
            get
            {
                // Stored values pass through Base64Helper.Encrypt on write and Decrypt on read,
                // including the default.
                return Base64Helper.Decrypt(GetAppDataConfiguration("LastPassword"));
            }
            set
            {
                string encr = Base64Helper.Encrypt(value);
                SetAppDataConfiguration("LastPassword", encr);
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when there are subscribers.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The AsyncOperation is created on the calling thread so SafePost can bring callback or
        /// exceptionCallback back to that context. If the launcher is started, neither callback is
        /// posted.
        /// </summary>
        public void CheckUpdatesAsync(StartupInfo startUpInfo, bool isMultitenant, int idCloud, Action callback, Action<Exception> exceptionCallback)
        {
            var asyncOp = AsyncOperationManager.CreateOperation(null);
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    
                    var executablePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EstroAFAgent.exe");
                    // An EstroAFAgent.exe beside the running executable skips all update checks.
                    if (File.Exists(executablePath))
                    {
                        ThreadPoolHelper.SafePost(asyncOp, x => callback(), mToken);
                        return;
                    }

                    // Mode "STcp" also skips the checks and goes straight to the success callback.
                    if (ConfigurationManager.AppSettings["Mode"] != "STcp")
                    {
                        LogHelper.Write("Controllo Updates", LogLevel.Error);
                        var executablePathLauncher = String.Concat("\"", Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "eLauncher.exe"), "\"");

                        // Any difference in the four version parts starts the launcher without
                        // comparing files.
                        bool isUpdated = SameServerVersion(startUpInfo.ServerAppVersion);

                        if (!isUpdated)
                        {
                            RunLauncher(executablePathLauncher, idCloud);
                            return;
                        }

                        var localFileEntries = SetupHelper.GetFileEntries(AppDomain.CurrentDomain.BaseDirectory);

                        if (isMultitenant)
                        {
                            // In multitenant mode files under EXTENSIONS\VBSCRIPT\ are left out of
                            // the comparison. The server list is edited in place, so the caller's
                            // StartupInfo loses those entries too.
                            localFileEntries.RemoveAll(F => F.RelativeFileName.ToUpper().StartsWith("EXTENSIONS\\VBSCRIPT\\"));
                            startUpInfo.ServerFileEntries.RemoveAll(F => F.RelativeFileName.ToUpper().StartsWith("EXTENSIONS\\VBSCRIPT\\"));
                        }

                        LogHelper.Write("Numero di File Locali: " + localFileEntries.Count.ToString());
                        LogHelper.Write("Numero di File sul Server: " + startUpInfo.ServerFileEntries.Count.ToString());

                        var otherFileEntries = SetupHelper.CompareFiles(startUpInfo.ServerFileEntries, localFileEntries);
                        // Any entry not in the Unchanged state counts as outdated and starts the
                        // launcher. The logged count is the full comparison result, not only these
                        // entries.
                        var data = otherFileEntries.Where(a => a.State != FileEntryState.Unchanged);
                        if (data.Count() > 0)
                        {
                                LogHelper.Write("Sono da aggiornare: " + otherFileEntries.Count.ToString() + " file");
                                foreach (var item in data)
                                {
                                    LogHelper.Write("File: " + item.RelativeFileName);
                                }
                                RunLauncher(executablePathLauncher, idCloud);
                                return;
                        }
                    }

                    ThreadPoolHelper.SafePost(asyncOp, x => callback(), mToken);
                }
                catch (Exception ex)
                {
                    // Any exception from the steps above, including config and file reads, is
                    // delivered to exceptionCallback instead of callback.
                    ThreadPoolHelper.SafePost(asyncOp, x => exceptionCallback(ex), mToken);
                }
            });
        }

        private bool SameServerVersion(string serverVersion)
        {
            string localVersion = File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt"));

            LogHelper.Write("Versione del client " + localVersion);
            LogHelper.Write("Versione del server " + serverVersion);

            int lMajor, lMinor, lFix, lBeta;
            SplitVersion(localVersion, out lMajor, out lMinor, out lFix, out lBeta);

            int sMajor, sMinor, sFix, sBeta;
            SplitVersion(serverVersion, out sMajor, out sMinor, out sFix, out sBeta);

            if (lMajor != sMajor || lMinor != sMinor || lFix != sFix || lBeta != sBeta)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Versions with fewer than three parts leave every field 0, and an unparsable part becomes
        /// 0 because TryParse writes 0 on failure. For example, "3.2" yields 0.0.0.0.
        /// </summary>
        private void SplitVersion(string version, out int major, out int minor, out int fix, out int beta)
        {
            major = 0;
            minor = 0;
            fix = 0;
            beta = 0;
            var parts = version.Split('.');
            if (parts.Length >= 3)
            {
                int.TryParse(parts[0], out major);
                int.TryParse(parts[1], out minor);
                int.TryParse(parts[2], out fix);
                if (parts.Length > 3)
                    int.TryParse(parts[3], out beta);
            }
        }

        /// <summary>
        /// Passes /UPDATE with the quoted name of the current executable and adds "/I
        /// &lt;idCloud&gt;" only above 1. For idCloud 4 and App.exe the arguments are ` /UPDATE
        /// "App.exe" /I 4`. The base directory is the working directory, and the worker thread
        /// sleeps two seconds after starting it.
        /// </summary>
        private static void RunLauncher(string launcherPath, Int32 idCloud = 1)
        {
            string args = string.Format(" {0} {1}", "/UPDATE", "\"" + Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\"");
            if (idCloud > 1)
            { 
                args = string.Format("{0} {1} {2}", args, "/I", idCloud);
            }

            LogHelper.Write("Mi preparo a lanciare il file: " + launcherPath);

            Core.ProcessHelper.RunProcess(launcherPath, AppDomain.CurrentDomain.BaseDirectory, args);
            Thread.Sleep(2000);
        }
    
        /// <summary>
        /// Loaded lazily from the root-level element on first read. Math.Max turns a stored 0 or
        /// negative value into 1, while non-numeric text makes Convert.ToInt32 throw. The setter
        /// updates the key and persists it.
        /// </summary>
        public int LastIdTenant
		{
			get
			{
				if (mIDTenant == -1)
					mIDTenant = Math.Max(1, Convert.ToInt32(GetLastIDTenant()));

				return mIDTenant;
			}
			set
			{
				mIDTenant = value;
				SetLastIDTenant(value.ToString());
			}
		}

        /// <summary>
        /// Compares local DateTime.Now with the server time in either direction: 4 minutes 59
        /// seconds returns null, 5 minutes or more returns a TextItem holding the message and the
        /// formatted server time.
        /// </summary>
        public TextItem CheckServerDateTime(DateTime serverDateTime)
        {
            var diff = DateTime.Now - serverDateTime;
            var strServerDateTime = string.Format("{0} {1}", serverDateTime.ToShortDateString(), serverDateTime.ToShortTimeString());
            if (Math.Abs(diff.TotalSeconds) >= 300 )
            {
                return new TextItem("L'ora sul server ({0}) presenta una differenza\n(maggiore di 5 minuti) rispetto a quella sul client.\nE' necessario che l'orario dei pc sia uguale per poter proseguire.", -1, strServerDateTime);
            }
            return null;
        }



        /// <summary>
        /// Uses a fresh client so the given exceptionCallback applies to this call only and
        /// ServiceClient is left unchanged.
        /// </summary>
        public void UploadNewLicense(string licensePath, int idDeployment, int idTenant, string dbSource, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var client = new SessionServiceClient(mToken, exceptionCallback);
            client.UploadNewLicense(licensePath, idDeployment, idTenant, dbSource, callback);
        }

        /// <summary>
        /// Same pattern as UploadNewLicense: a one-off client carrying this call's
        /// exceptionCallback and the shared token.
        /// </summary>
        public void CreateNewPrivateCloud(string licensePath, int idDeployment, int idTenant, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
		{
			var client = new SessionServiceClient(mToken, exceptionCallback);
            client.CreateNewPrivateCloud(licensePath, idDeployment, idTenant, callback);
		}
    }
}
