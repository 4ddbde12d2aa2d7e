/*
 * Watches each deployment's SDK catalog file and turns the tenant's SDK and SDP extension catalogs
 * into a persisted deployment description. Run and the watcher's change handler follow the same
 * path. LoadXmlConfig reads both catalogs, checks them against the release version and the schema,
 * and merges them. It then lets the dealer DLLs edit the result and, on a base installation, trims
 * it to a few sections. Only when that load reports no messages does ReadALLXmlConfig turn the XML
 * into entity lists for XmlDeploymentDAL.UpdateAll, after which the paged-type extension store is
 * refreshed. State is shared through the lazily created singleton, the dictionary of live watchers
 * and a queue of wait handles released after each change event. LoadXmlConfig must run before
 * ReadALLXmlConfig, because it sets the XmlConfig and DealerFunctionalities that every reader
 * uses.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Singleton that owns one file watcher per deployment and the code that turns the merged
    /// catalog into XmlDeployment entities. Instances come only from Current, because the
    /// constructor is private.
    /// </summary>
    public class ExtensionWatcher
    {
        /// <summary>
        /// Per-deployment state: the file watcher, who it belongs to and the most recently loaded
        /// catalog. It is used as both key and value in mWatchers. It does not override Equals or
        /// GetHashCode, so dictionary lookups compare object references.
        /// </summary>
        public class WatcherDbSource
        {
            /// <summary>
            /// Set to null by DestroyWatcher once the watcher is disposed. watcher_FileChanged
            /// finds an entry by comparing this reference with the event sender.
            /// </summary>
            public FileSystemWatcher Watcher { get; set; }
            /// <summary>
            /// GetDbSource supplies this value. ReadALLXmlConfig compares it with "Configurator" to
            /// decide whether notifications and SQL commands are read.
            /// </summary>
            public string DBSource { get; set; }
            public int IdTenant { get; set; }
            public int IdDeployment { get; set; }
            /// <summary>
            /// Filled by LoadXmlConfig with the merged and possibly trimmed catalog, or with the
            /// template when loading fails. Every ReadXml* method queries this document.
            /// </summary>
            public XDocument XmlConfig { get; set; }
            /// <summary>
            /// Starts as an empty list in CreateWatcherDBSource and is replaced, not appended to,
            /// by each dealer DLL loaded. CheckDealerFunctionality tests element Functionality
            /// attributes against it, and ReadXmlFunctionalities persists it.
            /// </summary>
            public List<DealerFunctionality> DealerFunctionalities { get; set; }
        }

        /// <summary>
        /// One file name is looked up in two places: the tenant's bin folder and the tenant's
        /// Package folder.
        /// </summary>
        public const string DEALERCONFIG_DLL = "DealerConfig.dll";
        /// <summary>
        /// Last-resort TableName for directly declared entity extensions that carry neither
        /// AliasTableName nor ReportTableName.
        /// </summary>
        private const string FAKE_ENTITY_EXTENSIONS_TABLE_NAME = "M";
        private static ExtensionWatcher mCurrent;
        /// <summary>
        /// Used as a concurrent set, with each entry as both key and value. All lookups scan Keys
        /// linearly with a predicate, so the dictionary's hashing serves only TryAdd and TryRemove.
        /// </summary>
        private ConcurrentDictionary<WatcherDbSource, WatcherDbSource> mWatchers = new ConcurrentDictionary<WatcherDbSource, WatcherDbSource>();
        /// <summary>
        /// Handles waiting for the next change event to finish processing. Each one is signalled
        /// once and then dropped.
        /// </summary>
        private ConcurrentQueue<EventWaitHandle> mRegisteredEventWaitHandle = new ConcurrentQueue<EventWaitHandle>();

        private ExtensionWatcher()
        {
        }

        /// <summary>
        /// Stops the first watcher registered for this tenant and database source. Nothing happens
        /// when none matches. If several entries match, only the first one found is destroyed.
        /// </summary>
        public void Stop(int idTenant, string dbSource)
        {
            var watcherToStop = mWatchers.Keys
                .FirstOrDefault(a => a.IdTenant == idTenant && a.DBSource == dbSource);

            if (watcherToStop != null)
            {
                DestroyWatcher(watcherToStop);
            }
        }

        /// <summary>
        /// Removes the entry from the registry first, so a change event arriving during teardown no
        /// longer finds it by reference. It then detaches both handlers, disposes the watcher and
        /// clears the reference.
        /// </summary>
        private void DestroyWatcher(WatcherDbSource oldWatcherDBSource)
        {
            mWatchers.TryRemove(oldWatcherDBSource, out _);
            // A newly created delegate still unsubscribes the original handler, because delegate
            // equality compares the target and the method.
            oldWatcherDBSource.Watcher.Changed -= new FileSystemEventHandler(watcher_FileChanged);
            oldWatcherDBSource.Watcher.Error -= new ErrorEventHandler(watcher_Error);
            oldWatcherDBSource.Watcher.Dispose();
            oldWatcherDBSource.Watcher = null;
        }

        /// <summary>
        /// Creates the singleton the first time it is read and returns the same instance
        /// afterwards.
        /// </summary>
        public static ExtensionWatcher Current
        {
            get
            {
                if (mCurrent == null)
                {
                    mCurrent = new ExtensionWatcher();
                }
                return mCurrent;
            }
        }

        /// <summary>
        /// Starts or restarts watching for a deployment and reloads its catalog when needed. Tenant
        /// and database source come from the current user context. A reload happens only when the
        /// release check allows it and a catalog file's write time differs from the stored one. The
        /// messages from that load are returned, and the database is updated only when there are
        /// none. The paged-type extension store is rebuilt on every call, including when nothing
        /// was reloaded.
        /// </summary>
        public MessageList Run(int idDeployment)
        {
            MessageList list = new MessageList();
            string dbSource = GetDbSource();
            int idTenant = UserContextCore.Current.IdTenant;
            WatcherDbSource newWatcherDBSource = null;

            //cerco se esiste già il watcher per l'applicazione
            WatcherDbSource oldWatcherDBSource = mWatchers.Keys
                .FirstOrDefault(a => a.IdDeployment == idDeployment);

            // An existing watcher is matched by deployment id alone, whatever its tenant, and
            // destroyed. This keeps at most one file watcher per deployment.
            if (oldWatcherDBSource != null)
            {
                DestroyWatcher(oldWatcherDBSource);
            }

            newWatcherDBSource = CreateWatcherDBSource(idDeployment, idTenant, dbSource);
            // TryAdd cannot hit a duplicate here, because the key is a freshly created object and
            // keys compare by reference.
            mWatchers.TryAdd(newWatcherDBSource, newWatcherDBSource);

            // The stored info carries the SDK and SDP write times saved by the last successful
            // ReadALLXmlConfig. The next line compares them with the files on disk.
            XmlDeploymentInfo info = XmlDeploymentDAL.GetInfo(idDeployment);
            bool isNewerFile = CheckXmlDeploymentDate(info);

            // Both conditions must hold. A catalog that is unchanged on disk is never reloaded,
            // even when the release check would permit it.
            if (CheckReleaseVersions() && isNewerFile)
            {
                list = LoadXmlConfig(newWatcherDBSource);
                // An empty message list means both catalogs loaded, passed the version check and
                // validated, so the parsed entities replace what is stored.
                if (list.Count == 0)
                {
                    XmlDeploymentDAL.UpdateAll(ReadALLXmlConfig(newWatcherDBSource));
                }
            }

            // Runs even when no reload took place, so the in-memory store always reflects the
            // stored overrides for this deployment.
            InitPagedTypeExtensionsStore(newWatcherDBSource.IdDeployment);
            return list;
        }

        /// <summary>
        /// Picks the database source name for a new watcher. The default is the current core
        /// context's DBSource. It becomes "Configurator" when there is no UserContext, and the
        /// context's ConfiguratorWorkingDBSource value when the IsConfigurator flag is set.
        /// </summary>
        private static string GetDbSource()
        {
            string dbSource = UserContextCore.Current.DatabaseInfo.DBSource;
            if (Pellarex.EstroAF.UserContext.Current == null)
            {
                dbSource = "Configurator";
            }
            else if (Pellarex.EstroAF.UserContext.Current.GetData("IsConfigurator") != null)
            {
                dbSource = (string)Pellarex.EstroAF.UserContext.Current.GetData("ConfiguratorWorkingDBSource");
            }

            return dbSource;
        }

        /// <summary>
        /// Reload is allowed for every comparison result except VersionEnum.Fix.
        /// </summary>
        private bool CheckReleaseVersions()
        {
            string dbVersion = VersionHelper.ReadAppConfigReleaseDatabase();
            string release = VersionHelper.ReadApplicationRelease();
            return (VersionHelper.CheckVersions(dbVersion, release) != VersionEnum.Fix);
        }

        /// <summary>
        /// Tells Run whether the catalogs on disk differ from the stored description. If either
        /// file's write date equals DBHelper.NullDateValue, a reload is forced. Otherwise the
        /// result is true when either stored date differs from the file date.
        /// </summary>
        private bool CheckXmlDeploymentDate(XmlDeploymentInfo xmlDeploymentInfo)
        {
            DateTime dateSDKFile = ExtensionPathHelper.GetSDKLastWriteDate(xmlDeploymentInfo.IDTenant);
            DateTime dateSDPFile = ExtensionPathHelper.GetSDPLastWriteDate(xmlDeploymentInfo.IDTenant);
            if (dateSDKFile == DBHelper.NullDateValue || dateSDPFile == DBHelper.NullDateValue)
            {
                return true;
            }

            // Dates are compared through the "G" format, which stops at whole seconds. A stored
            // time and a file time that differ only by milliseconds therefore count as unchanged
            // and cause no reload.
            bool isChangedFile = (xmlDeploymentInfo.SDKLastUpdateDate.ToString("G") != dateSDKFile.ToString("G")) ||
                                 (xmlDeploymentInfo.SDPLastUpdateDate.ToString("G") != dateSDPFile.ToString("G"));

            return isChangedFile;
        }

        /// <summary>
        /// Applies dealer configuration shipped in packages. For each package marked enabled whose
        /// package config file exists, and when the tenant's Package folder exists, it loads
        /// DealerConfig.dll from that folder. The DLL path does not depend on the package name, so
        /// every qualifying package loads the same file. Each load replaces DealerFunctionalities
        /// and edits the document again.
        /// </summary>
        private void CallDealerExternalConfigPackages(WatcherDbSource watcher, MessageList errors)
        {
            IEnumerable<XElement> packages = watcher.XmlConfig.XPathSelectElements($"//Packages/*[@Enabled='{"True"}']");

            foreach (XElement package in packages)
            {
                string packageName = package.GetAttributeValue<string>("Name");

                if (File.Exists(ExtensionPathHelper.GetPackageFileConfigPath(UserContextCore.Current.IdTenant, packageName)))
                {
                    string packagePath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "Package");

                    if (Directory.Exists(packagePath))
                    {
                        string dealerDllPath = Path.Combine(packagePath, DEALERCONFIG_DLL);

                        LoadExternalDllMethods(watcher, errors, dealerDllPath);
                    }
                }
            }
        }

        /// <summary>
        /// Applies dealer configuration from the tenant's bin folder. It returns without a message
        /// when the DLL is absent, so missing dealer customisation is not an error.
        /// </summary>
        private void CallDealerExternalConfig(WatcherDbSource watcher, MessageList errors)
        {
            string dealerDllPath = Path.Combine(ExtensionPathHelper.GetPath(watcher.IdTenant), "bin", DEALERCONFIG_DLL);
            if (!File.Exists(dealerDllPath))
            {
                return;
            }

            LoadExternalDllMethods(watcher, errors, dealerDllPath);
        }

        /// <summary>
        /// Creates DealerConfig.ExternalDealerConfig from the given DLL through TypeHelper.Create.
        /// If the result is not an IDealerExternalConfiguration, one error goes into errors, which
        /// stops the caller from persisting. Otherwise the functionality list is read first and
        /// then the loaded document is changed in place.
        /// </summary>
        private static void LoadExternalDllMethods(WatcherDbSource watcher, MessageList errors, string dealerDllPath)
        {
            // Used only to name the class in the error message.
            string namespaceClass = "DealerConfig.ExternalDealerConfig, DealerConfig.dll";

            IDealerExternalConfiguration externalConfig = TypeHelper.Create(dealerDllPath, "DealerConfig.ExternalDealerConfig") as IDealerExternalConfiguration;
            if (externalConfig == null)
            {
                string msg = $"Impossibile caricare la configurazione personalizzata del dealer dalla classe {namespaceClass}.";
                errors.Add(new MessageItem(msg, -1, MessageType.Error));
                return;
            }

            // Replaces the list outright. When both the bin DLL and package DLLs load, only the
            // last call's functionalities remain.
            watcher.DealerFunctionalities = externalConfig.ReadFunctionalities();

            // Changes the merged SDK/SDP document directly. On a base installation LoadXmlConfig
            // afterwards copies only selected sections, so dealer edits outside those sections are
            // dropped there.
            externalConfig.ModifyConfig(watcher.XmlConfig);
        }

        /// <summary>
        /// Builds the per-deployment entry and its watcher. The watcher covers the tenant's
        /// extension folder and is filtered to the SDK catalog's file name, so edits to the SDP
        /// catalog alone do not raise events.
        /// </summary>
        private WatcherDbSource CreateWatcherDBSource(int idDeployment, int idTenant, string dbSource)
        {
            WatcherDbSource newWatcherDBSource = new WatcherDbSource
            {
                DBSource = dbSource,
                IdTenant = idTenant,
                IdDeployment = idDeployment,
                Watcher = new FileSystemWatcher(ExtensionPathHelper.GetPath(idTenant), Path.GetFileName(ExtensionPathHelper.GetSDKCatalogFile(idTenant))),
            };

            // Both handlers are instance methods on the singleton. DestroyWatcher detaches them
            // again before disposing.
            newWatcherDBSource.Watcher.Changed += new FileSystemEventHandler(watcher_FileChanged);
            newWatcherDBSource.Watcher.Error += new ErrorEventHandler(watcher_Error);
            newWatcherDBSource.Watcher.EnableRaisingEvents = true;
            // Gives CheckDealerFunctionality a non-null list even when no dealer DLL is ever
            // loaded. In that case every element with a Functionality attribute is excluded.
            newWatcherDBSource.DealerFunctionalities = new List<DealerFunctionality>();
            // Only last-write changes are reported, so renames, attribute changes and creations of
            // the file do not trigger a reload.
            newWatcherDBSource.Watcher.NotifyFilter = NotifyFilters.LastWrite;//parametro che controlla l'evento da monitorare

            return newWatcherDBSource;
        }

        private void watcher_Error(object sender, ErrorEventArgs e)
        {
        }

        /// <summary>
        /// Reports whether filepath can be opened exclusively, which means no other process still
        /// holds it, for example a writer that has not finished saving. A missing file returns
        /// false at once. With wait false there is one attempt. With wait true there are up to five
        /// attempts with a 500 ms pause after each failure, so a file that stays locked is reported
        /// as open after about 2.5 seconds.
        /// </summary>
        private bool IsFileClosed(string filepath, bool wait)
        {
            bool isFileClosed = false;
            int attemptCount = 5;

            if (!File.Exists(filepath))
            {
                return false;
            }

            do
            {
                try
                {
                    // FileShare.None makes the open fail with IOException while any other handle
                    // is open. Only IOException is caught, so other exceptions, such as an access
                    // denial, propagate to the caller.
                    System.IO.File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.None).Close();
                    isFileClosed = true;
                }
                catch (IOException)
                {
                }

                if (!wait)
                {
                    break;
                }

                // The counter is decremented only in wait mode. Trace for a file that stays
                // locked: attempts happen at counts 5, 4, 3, 2 and 1, each followed by a sleep,
                // and the loop ends when the count reaches 0.
                attemptCount--;
                if (!isFileClosed)
                {
                    Thread.Sleep(500);
                }

            } while (!isFileClosed && attemptCount > 0);

            return isFileClosed;
        }

        /// <summary>
        /// Handles a write to the SDK catalog on a watcher callback thread. It finds the entry
        /// whose watcher raised the event, waits for the file to be released, checks the tenant,
        /// reloads, and persists when the load is clean. Every exception is caught and discarded,
        /// so a failed reload leaves stored data as it was. The finally block releases waiting
        /// handles on every path, including the early return.
        /// </summary>
        private void watcher_FileChanged(object sender, FileSystemEventArgs e)
        {
            Trace.WriteLine("watcher_FileChanged!");

            WatcherDbSource watcher = null;

            try
            {
                FileSystemWatcher w = sender as FileSystemWatcher;

                // The sender is compared by reference with each entry's Watcher. A destroyed entry
                // has been removed and its Watcher set to null, so it cannot match.
                watcher = mWatchers.Keys
                    .FirstOrDefault(a => a.Watcher == w);

                string catalogFileFullPath = ExtensionPathHelper.GetSDKCatalogFile(watcher.IdTenant);
                // A change event can arrive while the writer still has the file open. If it stays
                // locked after the retries, the handler gives up for this event and waiters are
                // still released.
                if (!IsFileClosed(catalogFileFullPath, true))
                {
                    return;
                }

                if (watcher == null)
                {
                    throw new Exception("watcher non esiste nella lista");
                }
                // The event is processed under whatever user context the callback thread has. A
                // different tenant throws, and the exception is swallowed below, so no reload
                // happens for it.
                if (UserContextCore.Current.IdTenant != watcher.IdTenant)
                {
                    throw new Exception("IdTenant diverso!");
                }

                // The same clean-load rule as Run: any message from LoadXmlConfig prevents
                // UpdateAll and the store refresh.
                if (LoadXmlConfig(watcher).Count == 0)
                {
                    XmlDeploymentDAL.UpdateAll(ReadALLXmlConfig(watcher));
                    // The store is rebuilt for the deployment in the current user context, not for
                    // the watcher entry's IdDeployment.
                    InitPagedTypeExtensionsStore(UserContextCore.Current.IdDeployment);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after both success and failure, so callers blocked on a registered handle
                // are released after every change event.
                NotifyToRegisteredEventWaitHandler();
            }
        }

        /// <summary>
        /// Rebuilds the global paged-type extension store from the override entries stored for the
        /// deployment. It maps field name, data type and row qualified name one to one. The store
        /// receives a new list, which is empty when the deployment has no overrides.
        /// </summary>
        private static void InitPagedTypeExtensionsStore(int idDeployment)
        {
            List<XmlEngineSqlOverrideEntity> overrides = XmlDeploymentDAL.GetAllPagedTypeExtensions(idDeployment);
            List<PagedTypeExtension> lstPTExtensions = new List<PagedTypeExtension>();

            foreach (XmlEngineSqlOverrideEntity o in overrides)
            {
                lstPTExtensions.Add(new PagedTypeExtension()
                {
                    FieldName = o.FieldName,
                    DataType = o.DataType,
                    RowQualifiedName = o.RowQualifiedName
                });
            }

            PagedTypeExtensionsStore.Current.Set(lstPTExtensions);
        }

        /// <summary>
        /// Loads the SDK catalog for the tenant. A missing file yields the template catalog with no
        /// errors, so an absent SDK catalog does not block persisting.
        /// </summary>
        private ExtensionConfigFileValidation LoadSDKXmlConfig(int idTenant)
        {
            //Prende il percorso del file di configurazione
            string catalogFile = ExtensionPathHelper.GetSDKCatalogFile(idTenant);
            if (File.Exists(catalogFile))
            {
                return LoadAndValidateFile(catalogFile, idTenant);
            }

            XDocument doc = CreateEmptyCatalogFile();
            return new ExtensionConfigFileValidation()
            {
                XmlConfig = doc
            };
        }

        /// <summary>
        /// Same as LoadSDKXmlConfig, but for the SDP catalog path.
        /// </summary>
        private ExtensionConfigFileValidation LoadSDPXmlConfig(int idTenant)
        {
            //Prende il percorso del file di configurazione
            string catalogFile = ExtensionPathHelper.GetSDPCatalogFile(idTenant);
            if (File.Exists(catalogFile))
            {
                return LoadAndValidateFile(catalogFile, idTenant);
            }

            XDocument doc = CreateEmptyCatalogFile();
            return new ExtensionConfigFileValidation()
            {
                XmlConfig = doc
            };
        }

        /// <summary>
        /// Checks that the catalog's Root Version attribute equals the installation's major and
        /// minor release followed by ".000". If GetMajorAndMinor gives "5.2", only "5.2.000"
        /// passes. "5.2.001" or a missing attribute fail.
        /// </summary>
        private bool CheckXMLVersion(XDocument xmlConfig)
        {
            string release = VersionHelper.ReadApplicationRelease();

            string version = $"{VersionHelper.GetMajorAndMinor(release)}.000";

            string catalogVersion = xmlConfig.XPathSelectElement("/Root").GetAttributeValue<string>("Version");

            if (version != catalogVersion)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one catalog and returns either the parsed document or the template with errors
        /// attached. A version mismatch produces a single ReleaseError and skips schema validation.
        /// Schema errors keep all messages and replace the document with the template, so an
        /// invalid catalog is never handed on.
        /// </summary>
        private ExtensionConfigFileValidation LoadAndValidateFile(string catalogFile, int idTenant)
        {
            //Controlla che il file di estensione esista, in caso contrario crea
            //una struttura vuota
            ExtensionConfigFileValidation validation = new ExtensionConfigFileValidation();

            if (!File.Exists(catalogFile))
            {
                //Il file non esiste, crea uno stream vuoto
                validation.XmlConfig = CreateEmptyCatalogFile();
                return validation;
            }

            // FileShare.Read lets other readers in but fails while another process holds write
            // access. watcher_FileChanged therefore waits for the file to be released before
            // calling this.
            using (FileStream file = new FileStream(catalogFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                //Carica la struttura da file
                validation.XmlConfig = XDocument.Load(file, LoadOptions.PreserveWhitespace);

                file.Close();
            }

            if (!CheckXMLVersion(validation.XmlConfig))
            {
                validation.Errors.Add(new MessageItem("La versione del file XML di configurazione differisce da quella dell'installazione corrente", -1, "ReleaseError", MessageType.Error));
                validation.XmlConfig = CreateEmptyCatalogFile();
                return validation;
            }

            //Effettua le verifiche
            validation.Errors.AddRange(Validate(validation.XmlConfig));

            //Se ci sono errori, carica la definizione iniziale
            if (validation.Errors.Count > 0)
            {
                validation.XmlConfig = CreateEmptyCatalogFile();
            }

            return validation;
        }

        /// <summary>
        /// Validates an in-memory document by saving it into a memory stream and passing that to
        /// the stream overload. The stream overload seeks back to the start, which matters because
        /// Save leaves the position at the end.
        /// </summary>
        private List<MessageItem> Validate(XDocument xmlDocument)
        {
            List<MessageItem> errors = new List<MessageItem>();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xmlDocument.Save(memoryStream);
                errors = Validate(memoryStream);
                memoryStream.Close();
            }

            return errors;
        }

        /// <summary>
        /// Validates XML against the schema file from ExtensionPathHelper, using the empty target
        /// namespace. The stream is rewound only when it supports seeking. Otherwise reading starts
        /// at the current position. Every validation callback becomes an Error message with node
        /// name, identifying attribute and the validator's text, and the severity reported by the
        /// validator is not checked. An empty list means the document is valid.
        /// </summary>
        public List<MessageItem> Validate(Stream xmlStream)
        {
            List<MessageItem> errors = new List<MessageItem>();

            if (xmlStream.CanSeek)
            {
                xmlStream.Seek(0, SeekOrigin.Begin);
            }

            XDocument doc = XDocument.Load(xmlStream);

            XmlSchemaSet schemas = new XmlSchemaSet();
            schemas.Add("", System.Xml.XmlReader.Create(ExtensionPathHelper.GetSchemaFile()));

            doc.Validate(schemas, (o, e) =>
            {
                XElement xEle = null;
                // The validator reports either an attribute or an element. For an attribute, its
                // parent element is used to name the failing node.
                XAttribute xAttr = o as XAttribute;

                if (xAttr != null)
                {
                    xEle = xAttr.Parent;
                }
                else
                {
                    xEle = o as XElement;
                }

                string msg = $"Errore nel Nodo: {xEle.Name.LocalName}-{GetNodeInError(xEle)}";

                // The message is a format pattern with two arguments: the node description built
                // above and the validator's message.
                errors.Add(new MessageItem("{0}\r\n{1}", -1, MessageType.Error, new string[] { msg, e.Message }));
            },
            true);

            return errors;
        }

        /// <summary>
        /// Returns a label for the failing node. ESCode elements are labelled by ViewName.
        /// EntityDataInfo variants, AddPagedData and AddShortCut are labelled by Name, and anything
        /// else by ItemName. When the chosen attribute is missing, the element's local name is
        /// returned. A Card with ItemName "Orders" yields "Orders", and a Card without ItemName
        /// yields "Card".
        /// </summary>
        public string GetNodeInError(XElement element)
        {
            string nodeType = element.Name.LocalName;
            string itemName = string.Empty;
            if (nodeType == "ESCodeOverride" || nodeType == "ESCode")
            {
                itemName = "ViewName";
            }

            if (nodeType == "EntityDataInfo" || nodeType == "EntityDataInfoOverride" || nodeType == "EntityDataInfoSql" || nodeType == "AddPagedData" || nodeType == "AddShortCut")
            {
                itemName = "Name";
            }

            if (string.IsNullOrWhiteSpace(itemName))
            {
                itemName = "ItemName";
            }


            return element.GetOptionalAttributeValue<string>(itemName, nodeType);
        }

        /// <summary>
        /// Produces the catalog document for a watcher entry and the messages that decide whether
        /// it is persisted. If an old-format config file exists, it reports a release error,
        /// installs the template and stops. Otherwise it loads and validates SDK and SDP. A clean
        /// load is merged and edited by the dealer DLLs, and an unclean one is replaced by the
        /// template. Without SDP, the document is rebuilt from the template, keeping only the
        /// sections allowed for a base installation.
        /// </summary>
        private MessageList LoadXmlConfig(WatcherDbSource watcherDBSource)
        {
            MessageList messageList = new MessageList();

            // An old-style configuration file takes priority over the current catalogs. Its
            // presence alone blocks every reload until it is removed.
            if (File.Exists(ExtensionPathHelper.GetOldConfigFile(watcherDBSource.IdTenant)))
            {
                string releaseVersion = ExtensionPathHelper.GetOLDConfigVersion(watcherDBSource.IdTenant);
                messageList.Add(new MessageItem("La versione del file XML di configurazione differisce da quella dell'installazione corrente {0}",
                    -1, "ReleaseError", MessageType.Error, new string[] { releaseVersion }));

                watcherDBSource.XmlConfig = CreateEmptyCatalogFile();
                return messageList;
            }

            //carica SDK e SDP
            //non carica nessun SDKCatalog se il file risulta xmlvuoto nelle due condizioni di seguito
            ExtensionConfigFileValidation sdkConfig = LoadSDKXmlConfig(watcherDBSource.IdTenant);
            ExtensionConfigFileValidation sdpConfig = LoadSDPXmlConfig(watcherDBSource.IdTenant);

            // Errors from both catalogs are collected, so one invalid catalog also discards a
            // valid one.
            messageList.AddRange(sdkConfig.Errors);
            messageList.AddRange(sdpConfig.Errors);

            if (messageList.Count == 0)//se non ci sono errori a caricamento del file catalog
            {
                watcherDBSource.XmlConfig = XmlConfigMerger.MergeConfig(sdkConfig.XmlConfig, sdpConfig.XmlConfig);
                if (messageList.Count == 0)//se non ci sono errori di struttura file catalog
                {
                    // The bin DLL runs before the package DLLs. Each later DLL sees the document
                    // as changed by the earlier ones and replaces their functionality list.
                    CallDealerExternalConfig(watcherDBSource, messageList);
                    CallDealerExternalConfigPackages(watcherDBSource, messageList);
                }
            }
            else
            {
                watcherDBSource.XmlConfig = CreateEmptyCatalogFile();
            }

            //Se è un installazione base, intercetta il caso particolare delle sicurezze
            if (!UserContextCore.Current.SDPEnabled)
            {
                // The loaded document is kept aside and a fresh template takes its place. Only the
                // sections copied below survive, so every other extension is ignored without an
                // SDP.
                XDocument xSdk = watcherDBSource.XmlConfig;
                watcherDBSource.XmlConfig = CreateEmptyCatalogFile();

                // Rest services are always carried over. The other sections depend on licensed
                // features and one module check.
                AddRestSecurityQueryNodes(watcherDBSource.XmlConfig, xSdk);

                if (UserContextCore.Current.DATAQUERYEnabled)
                    AddDataQueryNodes(watcherDBSource.XmlConfig, xSdk);

                if (UserContextCore.Current.SCHSchedulerEnabled)
                    AddSchJobNodes(watcherDBSource.XmlConfig, xSdk);

                if (UserContextCore.Current.IsModuleActive(97))
                {
                    AddOdataNodes(watcherDBSource.XmlConfig, xSdk);
                }
            }

            return messageList;
        }
        /// <summary>
        /// Appends every child of the catalog's /Root/RestServices to the target's RestServices,
        /// creating that element when the template lacks it. Nothing happens when the catalog has
        /// no RestServices. LINQ to XML copies an element that already has a parent when it is
        /// added, so the source catalog keeps its nodes.
        /// </summary>
        private void AddRestSecurityQueryNodes(XDocument empty, XDocument catalog)
        {

            XElement xEmpty = empty.XPathSelectElement("Root");
            XElement xSDK = catalog.XPathSelectElement("/Root/RestServices");
            XElement xSDKTarget = xEmpty.XPathSelectElement("./RestServices");

            if (xSDK != null)
            {
                if (xSDKTarget == null)
                {
                    xSDKTarget = new XElement("RestServices");
                    xEmpty.Add(xSDKTarget);
                }
                foreach (XElement tnew in xSDK.Elements())
                {
                    xSDKTarget.Add(tnew);
                }
            }
        }

        /// <summary>
        /// Appends every DataQuery menu item from the catalog to the target's /Root/MenuItems.
        /// XPathSelectElements returns an empty sequence rather than null, so MenuItems is ensured
        /// in the target even when the catalog has no DataQuery items.
        /// </summary>
        private void AddDataQueryNodes(XDocument empty, XDocument catalog)
        {

            XElement xEmpty = empty.XPathSelectElement("Root");
            IEnumerable<XElement> xSDK = catalog.XPathSelectElements("/Root/MenuItems/DataQuery");
            if (xSDK != null)
            {
                var xMenuItems = xEmpty.XPathSelectElement("/Root/MenuItems");
                if (xMenuItems == null)
                {
                    xEmpty.Add(new XElement("MenuItems"));
                    xMenuItems = xEmpty.XPathSelectElement("/Root/MenuItems");
                }

                foreach (XElement tnew in xSDK)
                {
                    xMenuItems.Add(tnew);
                }
            }
        }

        /// <summary>
        /// Copies scheduler content into the target in three sections, each created when missing:
        /// Notification and NotificationOverride children, SqlCommand children and Executable
        /// children. Other child names in these sections, such as ExecutableOverride, are not
        /// copied.
        /// </summary>
        private void AddSchJobNodes(XDocument empty, XDocument catalog)
        {
            XElement xEmpty = empty.XPathSelectElement("Root");
            IEnumerable<XElement> xNotifications = catalog.XPathSelectElements($"/Root/Notifications");
            if (xNotifications != null)
            {
                var xMenuItems = xEmpty.XPathSelectElement("/Root/Notifications");
                if (xMenuItems == null)
                {
                    xMenuItems = new XElement("Notifications");
                    xEmpty.Add(xMenuItems);
                }
                foreach (XElement tnew in xNotifications.Elements().Where(a => a.Name.LocalName == "Notification" || a.Name.LocalName == "NotificationOverride"))
                {
                    xMenuItems.Add(tnew);
                }
            }

            IEnumerable<XElement> xSqlCommands = catalog.XPathSelectElements($"/Root/SqlCommands");
            if (xSqlCommands != null)
            {
                var xMenuItems = xEmpty.XPathSelectElement("/Root/SqlCommands");
                if (xMenuItems == null)
                {
                    xMenuItems = new XElement("SqlCommands");
                    xEmpty.Add(xMenuItems);
                }
                foreach (XElement tnew in xSqlCommands.Elements("SqlCommand"))
                {
                    xMenuItems.Add(tnew);
                }
            }

            IEnumerable<XElement> xExecutables = catalog.XPathSelectElements($"/Root/Executables");
            if (xExecutables != null)
            {
                var xMenuItems = xEmpty.XPathSelectElement("/Root/Executables");
                if (xMenuItems == null)
                {
                    xMenuItems = new XElement("Executables");
                    xEmpty.Add(xMenuItems);
                }
                foreach (XElement tnew in xExecutables.Elements("Executable"))
                {
                    xMenuItems.Add(tnew);
                }
            }
        }

        /// <summary>
        /// Appends the catalog's whole OData element under the target's Root, when one exists.
        /// </summary>
        private void AddOdataNodes(XDocument empty, XDocument catalog)
        {
            XElement xEmpty = empty.XPathSelectElement("Root");
            XElement xodata = catalog.XPathSelectElement($"/Root/OData");

            if (xodata != null)
            {
                xEmpty.Add(xodata);
            }
        }

        /// <summary>
        /// Every fallback path takes its document from ExtensionPathHelper's template catalog.
        /// </summary>
        private XDocument CreateEmptyCatalogFile()
        {
            return ExtensionPathHelper.GetTemplateCatalogFile();
        }

        /// <summary>
        /// Turns XmlConfig into the XmlDeployment that UpdateAll stores. Info records the current
        /// SDK and SDP write dates that CheckXmlDeploymentDate compares against next time. Info is
        /// filled before the readers run, because AddNavigatorShortcutIfNotExist takes the
        /// deployment id from it. A NotSupportedException from table-name parsing or an unknown
        /// AllowedAction propagates out of here and stops the whole update.
        /// </summary>
        private XmlDeployment ReadALLXmlConfig(WatcherDbSource watcherDBSource)
        {
            XmlDeployment collection = new XmlDeployment()
            {
                Info = new XmlDeploymentInfo()
                {
                    IDTenant = watcherDBSource.IdTenant,
                    IdDeployment = watcherDBSource.IdDeployment,
                    DBSource = watcherDBSource.DBSource,
                    SDKLastUpdateDate = ExtensionPathHelper.GetSDKLastWriteDate(watcherDBSource.IdTenant),
                    SDPLastUpdateDate = ExtensionPathHelper.GetSDPLastWriteDate(watcherDBSource.IdTenant)
                },
            };

            ReadXmlMenuItemTimeOut(collection, watcherDBSource);
            ReadXmlArea(collection, watcherDBSource);
            ReadXmlMenuItem(collection, watcherDBSource);
            ReadXmlViewInfo(collection, watcherDBSource);
            ReadXmlViewSlaves(collection, watcherDBSource);
            ReadXmlEntityExtensions(collection, watcherDBSource);
            ReadXmlUIExtensions(collection, watcherDBSource);
            ReadXmlDataListInfo(collection, watcherDBSource);
            ReadXmlReportFiles(collection, watcherDBSource);
            ReadXmlReportDefault(collection, watcherDBSource);
            ReadXmlESCodeDataListInfo(collection, watcherDBSource);
            ReadXmlDataquery(collection, watcherDBSource);
            ReadXmlPivotDataquery(collection, watcherDBSource);
            ReadXmlExcelDataQuery(collection, watcherDBSource);
            ReadXmlEntityDataInfo(collection, watcherDBSource);
            ReadXmlEngineSql(collection, watcherDBSource);
            ReadXmlWidgetMenuItems(collection, watcherDBSource);
            ReadXmlNavigatorShortcuts(collection, watcherDBSource);
            ReadXmlDashboardParts(collection, watcherDBSource);
            ReadXmlODataFeed(collection, watcherDBSource);
            ReadXmlDataLayers(collection, watcherDBSource);
            ReadXmlWSConfig(collection, watcherDBSource);
            ReadXmlLocaleMessage(collection, watcherDBSource);
            ReadXmlRestServices(collection, watcherDBSource);

            // This comparison is case-sensitive, while ReadXmlSqlCommands checks the same value
            // without regard to case.
            if (watcherDBSource.DBSource == "Configurator")
            {
                ReadXmlNotifications(collection, watcherDBSource);
            }

            ReadXmlSqlCommands(collection, watcherDBSource);
            ReadXmlExecutables(collection, watcherDBSource);

            ReadPackages(collection, watcherDBSource);

            // Runs last and persists whatever functionality list the dealer DLLs left on the
            // entry.
            ReadXmlFunctionalities(collection, watcherDBSource);

            return collection;
        }

        /// <summary>
        /// Records every package element, whether or not it is enabled. Enabled defaults to true
        /// when the attribute is absent.
        /// </summary>
        private void ReadPackages(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {

            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("//Packages/*"))
            {
                XmlPackageEntity package = new XmlPackageEntity();
                package.State = EntityState.Added;
                package.IdDeployment = watcherDBSource.IdDeployment;
                package.Name = element.GetAttributeValue<string>("Name");
                package.Enabled = element.GetOptionalAttributeValue<bool>("Enabled", true);

                collection.Packages.Add(package);
            }
        }

        /// <summary>
        /// Collects entity extension properties from every menu item element in two forms.
        /// Extend/AddProperty entries take the table from Extend's Table attribute and the name
        /// from Field. AddProperty, AddPropertyFilter and AddPropertyFormula directly under
        /// EntityExtensions take their name from Name and carry report and operator details. The
        /// menu item itself is not filtered by functionality here, only each property. TagType
        /// keeps the element name so the forms stay distinguishable.
        /// </summary>
        private void ReadXmlEntityExtensions(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("//MenuItems/*"))
            {
                foreach (XElement xExtend in element.XPathSelectElements("./EntityExtensions/Extend"))
                {
                    foreach (XElement xAddProperty in xExtend.XPathSelectElements("./AddProperty"))
                    {
                        if (!CheckDealerFunctionality(xAddProperty, watcherDBSource.DealerFunctionalities))
                        {
                            continue;
                        }
                        //Inserisce nella collezione la specifica Extension
                        XmlEntityExtensionsEntity newEntity = new XmlEntityExtensionsEntity();
                        newEntity.State = EntityState.Added;
                        newEntity.Item = element.GetAttributeValue<string>("ItemName");
                        newEntity.IdDeployment = watcherDBSource.IdDeployment;
                        newEntity.TableName = xExtend.GetAttributeValue<string>("Table");
                        newEntity.Name = xAddProperty.GetAttributeValue<string>("Field");
                        newEntity.DataType = xAddProperty.GetAttributeValue<DataType>("DataType");
                        newEntity.TagType = xAddProperty.Name.LocalName;
                        collection.EntityExtensions.Add(newEntity);
                    }
                }

                //Cicla su tutte le estensioni compiendo le verifiche
                const string SelectXPath = "./EntityExtensions/AddProperty";
                const string WhereXPath = "./EntityExtensions/AddPropertyFilter";
                const string FormulaXPath = "./EntityExtensions/AddPropertyFormula";
                // Results come in the order AddProperty, AddPropertyFilter, AddPropertyFormula,
                // not in document order.
                IEnumerable<XElement> extends = element.XPathSelectElements(SelectXPath)
                                                .Concat(element.XPathSelectElements(WhereXPath))
                                                .Concat(element.XPathSelectElements(FormulaXPath));

                foreach (var xAddProperty in extends)
                {
                    if (!CheckDealerFunctionality(xAddProperty, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }
                    //Inserisce nella collezione la specifica Extension
                    XmlEntityExtensionsEntity newEntity = new XmlEntityExtensionsEntity();
                    newEntity.State = EntityState.Added;
                    newEntity.Item = element.GetAttributeValue<string>("ItemName");
                    newEntity.IdDeployment = watcherDBSource.IdDeployment;
                    // AliasTableName wins, then ReportTableName, then the fallback constant. With
                    // no alias and ReportTableName "R1", TableName is "R1". With neither attribute
                    // it is the constant.
                    newEntity.TableName = xAddProperty.GetOptionalAttributeValue<string>("AliasTableName"
                        , xAddProperty.GetOptionalAttributeValue<string>("ReportTableName", FAKE_ENTITY_EXTENSIONS_TABLE_NAME));
                    newEntity.Name = xAddProperty.GetAttributeValue<string>("Name");
                    newEntity.DataType = xAddProperty.GetAttributeValue<DataType>("DataType");
                    // Operator.Equal is used when the attribute is absent.
                    newEntity.Operator = xAddProperty.GetOptionalAttributeValue<Operator>("Operator", Operator.Equal);
                    newEntity.ReportFieldName = xAddProperty.GetOptionalAttributeValue<string>("ReportFieldName");
                    newEntity.ReportFormulaName = xAddProperty.GetOptionalAttributeValue<string>("ReportFormulaName");
                    newEntity.ReportTableName = xAddProperty.GetOptionalAttributeValue<string>("ReportTableName");
                    newEntity.TagType = xAddProperty.Name.LocalName;

                    collection.EntityExtensions.Add(newEntity);
                }
            }
        }

        /// <summary>
        /// Reads SQL commands only when the database source is "Configurator", compared
        /// case-insensitively. Each command keeps its scheduling and SQL, and each Security child
        /// adds a DBSource permission keyed by CommandName.
        /// </summary>
        private void ReadXmlSqlCommands(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {

            if (watcherDBSource.DBSource.ToLower() == "Configurator".ToLower())
            {
                foreach (XElement xSqlCommand in watcherDBSource.XmlConfig.XPathSelectElements("./Root/SqlCommands/*"))
                {
                    //Inserisce nella collezione
                    XmlSqlCommandsEntity newEntity = new XmlSqlCommandsEntity
                    {
                        State = EntityState.Added,
                        IdDeployment = watcherDBSource.IdDeployment,
                        IDTenant = watcherDBSource.IdTenant,
                        CommandName = xSqlCommand.GetAttributeValue<string>("Name"),
                        Description = xSqlCommand.GetAttributeValue<string>("Description"),
                        Enabled = xSqlCommand.GetOptionalAttributeValue("Enabled", true),
                        FrequencyHour = xSqlCommand.GetAttributeValue<SqlCommandFrequency>("FrequencyHour"),
                        Sql = xSqlCommand.GetAttributeValue<string>("Sql"),
                        SDP = xSqlCommand.GetOptionalAttributeValue<bool>("SDP", false)
                    };

                    // StartTime is optional and parsed as hours and minutes. When absent, the
                    // entity keeps its default value.
                    string timeString = xSqlCommand.GetOptionalAttributeValue<string>("StartTime", null);
                    if (!string.IsNullOrEmpty(timeString))
                    {
                        newEntity.StartTime = ConvertHelper.ToTimeValue(TimeInputFormat.HourMinute, timeString);
                    }

                    foreach (XElement element in xSqlCommand.XPathSelectElements("./Security"))
                    {
                        XmlSqlCommandsSecurityEntity securityEntity = new XmlSqlCommandsSecurityEntity
                        {
                            State = EntityState.Added,
                            IdDeployment = watcherDBSource.IdDeployment,
                            CommandName = newEntity.CommandName,
                            DBSource = element.GetAttributeValue<string>("DBSource"),
                        };

                        newEntity.Security.Add(securityEntity);
                    }

                    collection.SqlCommands.Add(newEntity);
                }
            }
        }

        /// <summary>
        /// Reads scheduled executables. ExecutableOverride elements set Override and carry only
        /// scheduling attributes. Any other element name is treated as a full definition, which
        /// requires Description and ServerPath and defaults Arguments to empty.
        /// </summary>
        private void ReadXmlExecutables(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/Executables/*"))
            {
                //Inserisce nella collezione
                XmlExecutablesEntity newEntity = new XmlExecutablesEntity
                {
                    State = EntityState.Added,
                    IdDeployment = watcherDBSource.IdDeployment,
                    ExecutableName = element.GetAttributeValue<string>("Name"),
                    FrequencyHour = element.GetAttributeValue<ExeFrequency>("FrequencyHour"),
                    SDP = element.GetOptionalAttributeValue("SDP", false),
                    User = element.GetOptionalAttributeValue("User", string.Empty),
                    DBSource = element.GetOptionalAttributeValue("DBSource", string.Empty),
                    Enabled = element.GetOptionalAttributeValue("Enabled", true)
                };

                string timeString = element.GetOptionalAttributeValue<string>("StartTime", null);
                if (!string.IsNullOrEmpty(timeString))
                {
                    newEntity.StartTime = ConvertHelper.ToTimeValue(TimeInputFormat.HourMinute, timeString);
                }

                // XName compares equal to a string through implicit conversion, so this match
                // assumes the element has no namespace.
                if (element.Name == ("ExecutableOverride"))
                {
                    newEntity.Override = true;
                }
                else
                {
                    newEntity.Override = false;
                    newEntity.Description = element.GetAttributeValue<string>("Description");
                    newEntity.ServerPath = element.GetAttributeValue<string>("ServerPath");
                    newEntity.Arguments = element.GetOptionalAttributeValue("Arguments", string.Empty);
                }

                collection.Executables.Add(newEntity);
            }
        }

        /// <summary>
        /// Adds one entity per functionality held on the entry. The list is empty when no dealer
        /// DLL loaded.
        /// </summary>
        private void ReadXmlFunctionalities(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (var item in watcherDBSource.DealerFunctionalities)
            {
                collection.DealerFunctionalities.Add(new XmlDealerFunctionalitiesEntity(watcherDBSource.IdDeployment, item));
            }
        }

        /// <summary>
        /// Reads every child of /Root/Notifications, with its receivers and security entries keyed
        /// by notification Name. The element named Notification is the full definition, and any
        /// other element name is treated as an override carrying only scheduling and recipients.
        /// Unlike most readers, Enabled defaults to false here.
        /// </summary>
        private void ReadXmlNotifications(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            // Turns an optional hours-and-minutes StartTime into the converted value, returning 0
            // when the attribute is missing or empty.
            int getStartTime(XElement xNotification)
            {
                string timeString = xNotification.GetOptionalAttributeValue<string>("StartTime", null);
                if (!string.IsNullOrEmpty(timeString))
                {
                    return ConvertHelper.ToTimeValue(TimeInputFormat.HourMinute, timeString);
                }
                return 0;
            }

            //Cicla tutte le Notification previste nell'xml
            foreach (XElement xNotification in watcherDBSource.XmlConfig.XPathSelectElements("./Root/Notifications/*"))
            {
                XmlApplicationNotificationEntity newNotification = new XmlApplicationNotificationEntity
                {
                    IdDeployment = watcherDBSource.IdDeployment,
                    IdTenant = watcherDBSource.IdTenant,
                    Name = xNotification.GetAttributeValue<string>("Name"),
                    StartTime = getStartTime(xNotification),
                    FrequencyHour = xNotification.GetAttributeValue<NotificationFrequency>("FrequencyHour"),
                    MailAddresses = xNotification.GetOptionalAttributeValue<string>("MailAddresses"),
                    Enabled = xNotification.GetOptionalAttributeValue("Enabled", false),
                    SDP = xNotification.GetOptionalAttributeValue("SDP", false)
                };

                //Se non è un override ha anche la definizione della 'Notification'
                if (xNotification.Name == "Notification")
                {
                    // Description and ConditionSql are required only for full definitions.
                    // Overrides never set them.
                    newNotification.Description = xNotification.GetAttributeValue<string>("Description");
                    newNotification.ConditionSql = xNotification.GetAttributeValue<string>("ConditionSql");
                    newNotification.NotificationMessage = xNotification.GetOptionalAttributeValue<string>("NotificationMessage");
                    newNotification.DetailSql = xNotification.GetOptionalAttributeValue<string>("DetailSql");

                    newNotification.Override = false;
                }
                else
                {
                    newNotification.Override = true;
                }


                //Carica tutti i 'Receiver' dell'override
                foreach (XElement xReceiver in xNotification.Elements("Receiver"))
                {
                    // Receivers are read for definitions and overrides alike.
                    newNotification.Receivers.Add(new XmlApplicationNotificationsReceiverEntity
                    {
                        Name = newNotification.Name,
                        UserName = xReceiver.GetAttributeValue<string>("UserName"),
                        IdDeployment = watcherDBSource.IdDeployment,
                        State = EntityState.Added
                    });
                }

                //Carica tutti i 'DBSource' dell'override
                foreach (XElement xDBSource in xNotification.Elements("Security"))
                {
                    newNotification.Security.Add(new XmlApplicationNotificationSecurityEntity
                    {
                        Name = newNotification.Name,
                        DBSource = xDBSource.GetAttributeValue<string>("DBSource"),
                        IdDeployment = watcherDBSource.IdDeployment,
                        State = EntityState.Added
                    });
                }

                newNotification.State = EntityState.Added;
                collection.Notifications.Add(newNotification);
            }
        }

        /// <summary>
        /// Each child of /Root/RestServices is a group whose Name attribute becomes the DBSource of
        /// every service inside it, and whose SDP flag applies to all of them. Inside a group,
        /// CardService, ReportService, EDIService and ODataFeedService each add one entity, named
        /// by CardName, ReportName, EdiName or FeedName respectively.
        /// </summary>
        private void ReadXmlRestServices(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement restConfig in watcherDBSource.XmlConfig.XPathSelectElements("./Root/RestServices/*"))
            {
                string dbsource = restConfig.GetAttributeValue<string>("Name");
                bool sdp = restConfig.GetOptionalAttributeValue<bool>("SDP", false);

                foreach (XElement tag in restConfig.Elements())
                {
                    string tagName = tag.Name.LocalName;

                    switch (tagName)
                    {
                        case "CardService":
                            var cardResource = new XmlRestCardServicesEntity
                            {
                                State = EntityState.Added,
                                IdDeployment = watcherDBSource.IdDeployment,
                                DBSource = dbsource,
                                Name = tag.GetAttributeValue<string>("CardName"),
                                SDP = sdp
                            };
                            collection.RestCardServices.Add(cardResource);
                            break;
                        case "ReportService":
                            var reportResource = new XmlRestReportServicesEntity
                            {
                                State = EntityState.Added,
                                IdDeployment = watcherDBSource.IdDeployment,
                                DBSource = dbsource,
                                Name = tag.GetAttributeValue<string>("ReportName"),
                                SDP = sdp
                            };
                            collection.RestReportServices.Add(reportResource);
                            break;
                        case "EDIService":
                            var ediResource = new XmlRestEDIServicesEntity
                            {
                                State = EntityState.Added,
                                IdDeployment = watcherDBSource.IdDeployment,
                                DBSource = dbsource,
                                Name = tag.GetAttributeValue<string>("EdiName"),
                                SDP = sdp
                            };
                            collection.RestEdiServices.Add(ediResource);
                            break;
                        case "ODataFeedService":
                            var odataResource = new XmlRestODataFeedServicesEntity
                            {
                                State = EntityState.Added,
                                IdDeployment = watcherDBSource.IdDeployment,
                                DBSource = dbsource,
                                Name = tag.GetAttributeValue<string>("FeedName"),
                                SDP = sdp
                            };
                            collection.RestOdataServices.Add(odataResource);
                            break;
                        // Unknown tags are skipped. continue inside the switch moves on to the
                        // next tag of the same group.
                        default:
                            continue;
                    }


                }

            }
        }

        /// <summary>
        /// Reads localized messages keyed by IdMessage. The it-IT text is required and the five
        /// Lingua columns are optional.
        /// </summary>
        private void ReadXmlLocaleMessage(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/LocaleMessages/*"))
            {
                XmlLocaleMessageEntity newRow = new XmlLocaleMessageEntity();
                newRow.State = EntityState.Added;
                newRow.IdDeployment = watcherDBSource.IdDeployment;
                newRow.IdMessage = element.GetAttributeValue<int>("IdMessage");
                newRow.itIT = element.GetAttributeValue<string>("it-IT");
                newRow.Lingua1 = element.GetOptionalAttributeValue<string>("Lingua1");
                newRow.Lingua2 = element.GetOptionalAttributeValue<string>("Lingua2");
                newRow.Lingua3 = element.GetOptionalAttributeValue<string>("Lingua3");
                newRow.Lingua4 = element.GetOptionalAttributeValue<string>("Lingua4");
                newRow.Lingua5 = element.GetOptionalAttributeValue<string>("Lingua5");
                collection.LocaleMessages.Add(newRow);
            }
        }

        /// <summary>
        /// Reads OData feeds: full Feed definitions first, then FeedOverride entries that carry
        /// only scheduling and SDP. Each feed's users are added under its FeedName.
        /// </summary>
        private void ReadXmlODataFeed(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            // Treats every child element of the feed as a user entry, and each one needs a
            // UserName attribute.
            void AddFeedUsers(XElement xElement, XmlODataFeedEntity entity)
            {
                foreach (XElement feedUsers in xElement.XPathSelectElements("./*"))
                {
                    var feedUser = new XmlODataFeedUserEntity
                    {
                        State = EntityState.Added,
                        IdDeployment = watcherDBSource.IdDeployment,
                        FeedName = entity.FeedName,
                        UserName = feedUsers.GetAttributeValue<string>("UserName")
                    };
                    collection.ODataFeedUsers.Add(feedUser);
                }
            }

            IEnumerable<XElement> feeds = watcherDBSource.XmlConfig.XPathSelectElements("./Root/OData/Feed");
            IEnumerable<XElement> feedsOverride = watcherDBSource.XmlConfig.XPathSelectElements("./Root/OData/FeedOverride");

            foreach (XElement xFeed in feeds)
            {
                // When LastUpdate is absent, the time of this load in UTC is stored.
                var feed = new XmlODataFeedEntity
                {
                    State = EntityState.Added,
                    IdDeployment = watcherDBSource.IdDeployment,
                    FeedName = xFeed.GetAttributeValue<string>("FeedName"),
                    Description = xFeed.GetAttributeValue<string>("Description"),
                    Sql = xFeed.GetAttributeValue<string>("Sql"),
                    LastUpdate = xFeed.GetOptionalAttributeValue<DateTime>("LastUpdate", DateTime.UtcNow),
                    PrimaryKeyColumn = xFeed.GetAttributeValue<string>("PrimaryKeyColumn"),
                    TimeOut = xFeed.GetOptionalAttributeValue<int>("TimeOut", 0),
                    SDP = xFeed.GetOptionalAttributeValue<bool>("SDP", false),
                    Override = false
                };
                collection.ODataFeeds.Add(feed);
                AddFeedUsers(xFeed, feed);
            }

            foreach (XElement xFeed in feedsOverride)
            {
                var feed = new XmlODataFeedEntity
                {
                    State = EntityState.Added,
                    IdDeployment = watcherDBSource.IdDeployment,
                    FeedName = xFeed.GetAttributeValue<string>("FeedName"),
                    LastUpdate = xFeed.GetOptionalAttributeValue<DateTime>("LastUpdate", DateTime.UtcNow),
                    TimeOut = xFeed.GetOptionalAttributeValue<int>("TimeOut", 0),
                    SDP = xFeed.GetOptionalAttributeValue<bool>("SDP", false),
                    Override = true
                };
                collection.ODataFeeds.Add(feed);
                AddFeedUsers(xFeed, feed);
            }

        }

        /// <summary>
        /// Reads data layer entries. Override is set only for elements named DataLayerOverride.
        /// Other entries keep the entity's default.
        /// </summary>
        private void ReadXmlDataLayers(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/DataLayers/*"))
            {
                //Inserisce nella collezione
                XmlDataLayerEntity newEntity = new XmlDataLayerEntity
                {
                    State = EntityState.Added,
                    IdDeployment = watcherDBSource.IdDeployment,
                    DalName = element.GetAttributeValue<string>("DataLayerName"),
                    QualifiedName = element.GetAttributeValue<string>("QualifiedName"),
                    Enabled = element.GetOptionalAttributeValue("Enabled", true),
                };
                if (element.Name.LocalName == "DataLayerOverride")
                {
                    newEntity.Override = true;
                }

                collection.DataLayers.Add(newEntity);
            }
        }

        /// <summary>
        /// Reads web service definitions. ResultType is always DataTable. An enabled service is
        /// switched off when its DBSources list does not include the current database source.
        /// </summary>
        private void ReadXmlWSConfig(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/WebServices/*"))
            {
                XmlWSConfigEntity newEntity = new XmlWSConfigEntity();
                newEntity.State = EntityState.Added;
                newEntity.IdDeployment = watcherDBSource.IdDeployment;
                newEntity.Name = element.GetAttributeValue<string>("Name");
                newEntity.Description = element.GetAttributeValue<string>("Description");
                newEntity.Type = element.GetAttributeValue<WSType>("Type");
                newEntity.ResultType = WSResultType.DataTable;

                newEntity.Sql = element.GetOptionalAttributeValue<string>("Sql");
                newEntity.DBSourceList = element.GetOptionalAttributeValue<string>("DBSources");
                newEntity.CodeQN = element.GetOptionalAttributeValue<string>("EngineQualifiedName");
                newEntity.Enabled = element.GetOptionalAttributeValue<bool>("Enabled", true);

                if (newEntity.Enabled)
                {
                    // Unlike menu items and entity data infos, this check also runs inside the
                    // configurator.
                    newEntity.Enabled = CheckDbSources(newEntity.DBSourceList);
                }

                collection.WSConfigs.Add(newEntity);
            }
        }

        /// <summary>
        /// Reads dashboard parts, skipping any whose Functionality is not enabled for the dealer.
        /// SerieColumn defaults to empty and DBSources to null.
        /// </summary>
        private void ReadXmlDashboardParts(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/DashBoardParts/*"))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                //Inserisce nella collezione
                XmlDashboardPartsEntity newEntity = new XmlDashboardPartsEntity();
                newEntity.State = EntityState.Added;
                newEntity.IdDeployment = watcherDBSource.IdDeployment;
                newEntity.Name = element.GetAttributeValue<string>("Name");
                newEntity.Description = element.GetAttributeValue<string>("Description");
                newEntity.SelectSql = element.GetAttributeValue<string>("SelectSql");
                newEntity.LabelColumn = element.GetAttributeValue<string>("LabelColumn");
                newEntity.ValueColumn = element.GetAttributeValue<string>("ValueColumn");
                newEntity.SerieColumn = element.GetOptionalAttributeValue<string>("SerieColumn", string.Empty);
                newEntity.ChartType = element.GetAttributeValue<ChartType>("ChartType");
                newEntity.DetailSql = element.GetOptionalAttributeValue<string>("DetailSql");
                newEntity.DefaultFilterSql = element.GetOptionalAttributeValue<string>("DefaultFilterSql");
                newEntity.FilterSql = element.GetOptionalAttributeValue<string>("FilterSql");
                newEntity.FormatInfoName = element.GetOptionalAttributeValue<string>("FormatInfoName");
                newEntity.DBSourceList = element.GetOptionalAttributeValue<string>("DBSources", null);
                newEntity.Enabled = element.GetOptionalAttributeValue("Enabled", true);

                collection.DashboardParts.Add(newEntity);
            }
        }

        /// <summary>
        /// Reads navigator shortcuts that pass the functionality check. It then makes sure three
        /// standard shortcuts exist and finally sorts everything by Description.
        /// </summary>
        private void ReadXmlNavigatorShortcuts(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {

            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/NavigatorShortcuts/*"))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                //Inserisce nella collezione
                XmlNavigatorShortcutsEntity newEntity = new XmlNavigatorShortcutsEntity();
                newEntity.State = EntityState.Added;
                newEntity.IdDeployment = watcherDBSource.IdDeployment;
                newEntity.MenuItem = element.GetAttributeValue<string>("Name");
                newEntity.Description = element.GetAttributeValue<string>("Description");
                collection.NavigatorShortcuts.Add(newEntity);
            }

            // A default is added only when no shortcut already points at that menu item, compared
            // case-insensitively. A catalog entry for the same item keeps its own description.
            AddNavigatorShortcutIfNotExist("OrdiniCliente", new TextItem("Nuovo Ordine", -1).Text, collection);
            AddNavigatorShortcutIfNotExist("AnagraficaClienti", new TextItem("Nuovo Cliente", -1).Text, collection);
            AddNavigatorShortcutIfNotExist("AnagraficaArticoli", new TextItem("Nuovo Articolo", -1).Text, collection);

            // Sorting comes after the defaults are added, so they fall among the catalog entries
            // by description.
            collection.NavigatorShortcuts = collection.NavigatorShortcuts.OrderBy(a => a.Description).ToList();
        }

        /// <summary>
        /// Appends a shortcut for itemName unless one exists already, comparing MenuItem
        /// case-insensitively. It creates the list if it is null and takes the deployment id from
        /// collection.Info.
        /// </summary>
        private void AddNavigatorShortcutIfNotExist(string itemName, string description, XmlDeployment collection)
        {

            collection.NavigatorShortcuts = collection.NavigatorShortcuts ?? new List<XmlNavigatorShortcutsEntity>();

            if (collection.NavigatorShortcuts.FirstOrDefault(a => a.MenuItem.ToLower() == itemName.ToLower()) == null)
            {
                collection.NavigatorShortcuts.Add(new XmlNavigatorShortcutsEntity()
                {
                    IdDeployment = collection.Info.IdDeployment,
                    MenuItem = itemName,
                    Description = description,
                    State = EntityState.Added
                });
            }
        }
        /// <summary>
        /// Reads widget items from /Root/WidgetItems that pass the functionality check. Every item
        /// is typed as a detail widget. Elements whose name ends in "Override", in any case, are
        /// flagged as overrides and skip the definition attributes Title, Description and the three
        /// qualified names. Each Links group gives a MenuItemName, and each AddLink in it becomes a
        /// link entity, with IsMandatory defaulting to true.
        /// </summary>
        private void ReadXmlWidgetMenuItems(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            const string WidgetMenuItemsPath = "/Root/WidgetItems/*";

            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements(WidgetMenuItemsPath))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                XmlWidgetMenuItemsEntity widgetEntity = new XmlWidgetMenuItemsEntity();
                widgetEntity.State = EntityState.Added;
                widgetEntity.IdDeployment = watcherDBSource.IdDeployment;
                widgetEntity.Item = element.GetAttributeValue<string>("ItemName");
                widgetEntity.Enabled = element.GetOptionalAttributeValue("Enabled", true);
                widgetEntity.Override = element.Name.LocalName.EndsWith("Override", StringComparison.OrdinalIgnoreCase);
                widgetEntity.ItemType = WidgetType.Detail;

                if (!widgetEntity.Override)
                {
                    widgetEntity.Title = element.GetAttributeValue<string>("Title");
                    widgetEntity.Description = element.GetAttributeValue<string>("Description");
                    widgetEntity.EngineQualifiedName = element.GetAttributeValue<string>("EngineQualifiedName");
                    widgetEntity.EntityQualifiedName = element.GetAttributeValue<string>("EntityQualifiedName");
                    widgetEntity.UIQualifiedName = element.GetAttributeValue<string>("UIQualifiedName");
                }

                // Links are not filtered by Functionality, so they are kept whenever their widget
                // is.
                foreach (XElement xLinks in element.XPathSelectElements("./Links"))
                {
                    string menuItem = xLinks.GetAttributeValue<string>("MenuItemName");

                    foreach (XElement xAddLink in xLinks.XPathSelectElements("./AddLink"))
                    {
                        var addLinkEntity = new XmlWidgetMenuItemLinksEntity
                        {
                            State = EntityState.Added,
                            IdDeployment = watcherDBSource.IdDeployment,
                            MenuItem = menuItem,
                            Item = widgetEntity.Item,
                            IsMandatory = xAddLink.GetOptionalAttributeValue("IsMandatory", true),
                            WidgetProperty = xAddLink.GetAttributeValue<string>("WidgetProperty"),
                            EntityProperty = xAddLink.GetAttributeValue<string>("EntityProperty"),
                        };

                        collection.WidgetLiks.Add(addLinkEntity);
                    }
                }

                collection.WidgetMenuItems.Add(widgetEntity);
            }
        }

        /// <summary>
        /// Reads paged data from /Root/PagedDatas. AddPagedData defines a query and is not filtered
        /// by Functionality. PagedDataOverride passes the functionality check and then adds one
        /// override row per child of its EntityExtensions, and InitPagedTypeExtensionsStore later
        /// reads these rows back.
        /// </summary>
        private void ReadXmlEngineSql(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("/Root/PagedDatas/*"))
            {
                if (element.Name == "AddPagedData")
                {
                    XmlEngineSqlEntity newEntity = new XmlEngineSqlEntity();
                    newEntity.State = EntityState.Added;
                    newEntity.IdDeployment = watcherDBSource.IdDeployment;
                    newEntity.QueryName = element.GetAttributeValue<string>("Name");
                    newEntity.Sql = ParseSqlAttribute(element.GetAttributeValue<string>("Sql"));
                    string primaryKeyValue = element.GetAttributeValue<string>("PrimaryKey");
                    // With a dot, the first part becomes PrimaryKeyName and the second becomes
                    // TableName. "Id.Orders" gives key "Id" and table "Orders". Any third part is
                    // ignored.
                    string[] primaryKeyElements = primaryKeyValue.Split('.');
                    if (primaryKeyElements.Length > 1)
                    {
                        newEntity.PrimaryKeyName = primaryKeyElements[0];
                        newEntity.TableName = primaryKeyElements[1];
                    }
                    else
                    {
                        // Without a dot, the table is the first one found in the query's SQL, and
                        // the whole attribute is the key. This throws NotSupportedException when
                        // the SQL names no table.
                        newEntity.TableName = GetTableNameFromSqlAttribute(newEntity.Sql);
                        newEntity.PrimaryKeyName = primaryKeyValue;
                    }
                    newEntity.OrderBy = element.GetOptionalAttributeValue<string>("OrderBy", string.Empty);
                    newEntity.Enabled = element.GetOptionalAttributeValue("Enabled", true);
                    collection.EngineSql.Add(newEntity);

                }

                if (element.Name == "PagedDataOverride")
                {
                    if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    // Every child element is read, not only AddProperty, and each one needs Name
                    // and DataType.
                    foreach (XElement xAddProperty in element.XPathSelectElements("./EntityExtensions/*").ToList())
                    {
                        XmlEngineSqlOverrideEntity newEntity = new XmlEngineSqlOverrideEntity
                        {
                            State = EntityState.Added,
                            IdDeployment = watcherDBSource.IdDeployment
                        };

                        // RowQualifiedName is trimmed, since it is the store's key for matching
                        // rows.
                        newEntity.RowQualifiedName = element.GetAttributeValue<string>("RowQualifiedName");
                        newEntity.RowQualifiedName = newEntity.RowQualifiedName.Trim();
                        newEntity.Enabled = element.GetOptionalAttributeValue("Enabled", true);
                        newEntity.FieldName = xAddProperty.GetAttributeValue<string>("Name");
                        newEntity.DataType = xAddProperty.GetAttributeValue<DataType>("DataType");
                        collection.EngineSqlOverride.Add(newEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Reads entity data infos that pass the functionality check. The DBSources filter applies
        /// outside the configurator. EntityDataInfoOverride elements add extension properties with
        /// the fixed table name "E". EntityDataInfoSql elements always get the built-in SQL
        /// provider, whatever ProviderQualifiedName says.
        /// </summary>
        private void ReadXmlEntityDataInfo(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("/Root/EntityDataInfos/*"))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }
                XmlEntityDataInfoEntity newEntity = new XmlEntityDataInfoEntity
                {
                    State = EntityState.Added,
                    IdDeployment = watcherDBSource.IdDeployment,
                    Item = element.GetAttributeValue<string>("Name"),
                    ProviderQualifiedName = element.GetOptionalAttributeValue<string>("ProviderQualifiedName", null),
                    Enabled = element.GetOptionalAttributeValue("Enabled", true),
                    Sql = element.GetOptionalAttributeValue<string>("Sql", null),
                    DBSourceList = element.GetOptionalAttributeValue<string>("DBSources", null)
                };

                if (newEntity.Enabled && UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
                {
                    //Quando SDK/SDP vengono caricati nel configuratore, i DBSource non hanno ancora un valore da assegnare
                    newEntity.Enabled = CheckDbSources(newEntity.DBSourceList);
                }

                if (element.Name.LocalName == "EntityDataInfoOverride")
                {
                    newEntity.IsOverride = true;
                    foreach (XElement xAddProperty in element.XPathSelectElements("./EntityExtensions/AddProperty"))
                    {
                        if (!CheckDealerFunctionality(xAddProperty, watcherDBSource.DealerFunctionalities))
                        {
                            continue;
                        }
                        // Set only when at least one property survives the functionality filter.
                        newEntity.HasExtensionsProperty = true;

                        //Inserisce nella collezione la specifica Extension
                        XmlEntityExtensionsEntity newEDIEntity = new XmlEntityExtensionsEntity();
                        newEDIEntity.State = EntityState.Added;
                        newEDIEntity.IdDeployment = watcherDBSource.IdDeployment;
                        newEDIEntity.Item = newEntity.Item;
                        newEDIEntity.Name = xAddProperty.GetAttributeValue<string>("Name");
                        newEDIEntity.TableName = "E";
                        newEDIEntity.DataType = xAddProperty.GetAttributeValue<DataType>("DataType");
                        collection.EDIEntityExtensions.Add(newEDIEntity);
                    }
                }

                if (element.Name.LocalName == "EntityDataInfoSql")
                {
                    newEntity.ProviderQualifiedName = "Pellarex.EstroAF.Core.EntityDataInfoSQLProvider, CoreEngines";
                }

                collection.EntityDataInfos.Add(newEntity);
            }
        }

        /// <summary>
        /// Reads DataQuery menu items that pass the functionality check. The required Query child
        /// supplies the key, links and SQL. OrderBy is read from the menu item, not from Query.
        /// Each QueryFilter adds a filter row keyed by item, with Operator defaulting to Equal and
        /// IsMandatory to false.
        /// </summary>
        private void ReadXmlDataquery(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.DataQuery))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                XmlDataqueryEntity newEntity = new XmlDataqueryEntity
                {
                    State = EntityState.Added,
                    Item = element.GetAttributeValue<string>("ItemName"),
                    IdDeployment = watcherDBSource.IdDeployment,
                    ColumnTotal1 = element.GetOptionalAttributeValue<string>("ColumnTotal1"),
                    ColumnTotal2 = element.GetOptionalAttributeValue<string>("ColumnTotal2"),
                    ColumnTotal3 = element.GetOptionalAttributeValue<string>("ColumnTotal3"),
                    ColumnTotal4 = element.GetOptionalAttributeValue<string>("ColumnTotal4"),
                    ColumnTotal5 = element.GetOptionalAttributeValue<string>("ColumnTotal5"),
                    DefaultTemplate = element.GetOptionalAttributeValue<string>("DefaultTemplate")
                };

                // Query is expected to exist. Its attributes are read without a null check.
                XElement queryElement = element.XPathSelectElement("./Query");

                newEntity.PrimaryKey = queryElement.GetAttributeValue<string>("PrimaryKey");
                newEntity.CardLinkValue = queryElement.GetOptionalAttributeValue<string>("CardLinkValue");
                newEntity.LinkedCard = queryElement.GetOptionalAttributeValue<string>("LinkedCard");
                newEntity.Sql = ParseSqlAttribute(queryElement.GetAttributeValue<string>("Sql"));
                newEntity.SqlDetail = ParseSqlAttribute(queryElement.GetOptionalAttributeValue<string>("SqlDetail"));
                newEntity.DocumentKey = queryElement.GetOptionalAttributeValue<string>("DocumentKey");
                newEntity.DocumentType = queryElement.GetOptionalAttributeValue<string>("DocumentType");

                newEntity.OriginalSqlOrderBy = element.GetOptionalAttributeValue<string>("OrderBy");

                collection.Dataqueries.Add(newEntity);
                // Filters are not checked against dealer functionalities.
                foreach (XElement queryFilter in element.XPathSelectElements("./QueryFilters/QueryFilter"))
                {
                    collection.DataqueryFilters.Add(new XmlDataQueryFilterEntity
                    {
                        IdDeployment = watcherDBSource.IdDeployment,
                        Item = newEntity.Item,
                        Position = queryFilter.GetAttributeValue<int>("Position"),
                        FieldName = queryFilter.GetAttributeValue<string>("FieldName"),
                        FilterType = queryFilter.GetAttributeValue<DataQueryFilterType>("Type"),
                        DataType = queryFilter.GetAttributeValue<DataType>("DataType"),
                        ViewName = queryFilter.GetOptionalAttributeValue<string>("ViewName"),
                        Operator = queryFilter.GetOptionalAttributeValue<OperatorDataQuery>("Operator", OperatorDataQuery.Equal),
                        IsMandatory = queryFilter.GetOptionalAttributeValue<bool>("IsMandatory", false),
                        State = EntityState.Added
                    });
                }
            }
        }

        /// <summary>
        /// Reads pivot data queries the same way as ReadXmlDataquery, but only the Query's SQL is
        /// kept, and the filters carry no operator or mandatory flag.
        /// </summary>
        private void ReadXmlPivotDataquery(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.PivotDaraQuery))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                XmlPivotDataqueryEntity newEntity = new XmlPivotDataqueryEntity
                {
                    State = EntityState.Added,
                    Item = element.GetAttributeValue<string>("ItemName"),
                    IdDeployment = watcherDBSource.IdDeployment,
                };

                XElement queryElement = element.XPathSelectElement("./Query");
                newEntity.Sql = ParseSqlAttribute(queryElement.GetAttributeValue<string>("Sql"));

                collection.PivotDataqueries.Add(newEntity);
                foreach (XElement queryFilter in element.XPathSelectElements("./QueryFilters/QueryFilter"))
                {
                    collection.PivotDataqueryFilters.Add(new XmlDataQueryFilterEntity
                    {
                        IdDeployment = watcherDBSource.IdDeployment,
                        Item = newEntity.Item,
                        Position = queryFilter.GetAttributeValue<int>("Position"),
                        FieldName = queryFilter.GetAttributeValue<string>("FieldName"),
                        FilterType = queryFilter.GetAttributeValue<DataQueryFilterType>("Type"),
                        DataType = queryFilter.GetAttributeValue<DataType>("DataType"),
                        ViewName = queryFilter.GetOptionalAttributeValue<string>("ViewName"),
                        State = EntityState.Added
                    });
                }
            }
        }

        /// <summary>
        /// Reads Excel data queries that pass the functionality check. Each ExcelQueryParameter
        /// becomes a filter row keyed by item, with IsMandatory defaulting to false.
        /// </summary>
        private void ReadXmlExcelDataQuery(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ExcelDataQuery))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                XmlExcelDataQueryEntity newEntity = new XmlExcelDataQueryEntity
                {
                    State = EntityState.Added,
                    Item = element.GetAttributeValue<string>("ItemName"),
                    IdDeployment = watcherDBSource.IdDeployment,
                    StoreProcedureName = element.GetAttributeValue<string>("StoreProcedureName"),
                    DefaultTemplate = element.GetOptionalAttributeValue<string>("DefaultTemplate")
                };


                collection.ExcelDataQuery.Add(newEntity);
                foreach (XElement queryFilter in element.XPathSelectElements("./ExcelQueryParameters/ExcelQueryParameter"))
                {
                    collection.ExcelDataQueryFilters.Add(new XmlExcelDataQueryFilterEntity
                    {
                        IdDeployment = watcherDBSource.IdDeployment,
                        Item = newEntity.Item,
                        Position = queryFilter.GetAttributeValue<int>("Position"),
                        FieldName = queryFilter.GetAttributeValue<string>("FieldName"),
                        FilterType = queryFilter.GetAttributeValue<ExcelDataQueryFilterType>("Type"),
                        DataType = queryFilter.GetAttributeValue<DataType>("DataType"),
                        ViewName = queryFilter.GetOptionalAttributeValue<string>("ViewName"),
                        IsMandatory = queryFilter.GetOptionalAttributeValue<bool>("IsMandatory", false),
                        State = EntityState.Added
                    });
                }
            }
        }

        /// <summary>
        /// Reads ESCode definitions and overrides that pass the functionality check. The lists
        /// become data list entries flagged as ESCode and tied to ViewName. The AddSearch and
        /// OverrideSearch children become field browser keys, sharing the search counts from the
        /// required ConfigControl child.
        /// </summary>
        private void ReadXmlESCodeDataListInfo(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("/Root/ESCodes/*"))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                string viewName = element.GetAttributeValue<string>("ViewName");

                string addListXPath = "./ListExtensions/AddList";
                // Overrides put their lists under ListExtensions, and every other element name
                // uses Lists.
                if (element.Name.LocalName != "ESCodeOverride")
                {
                    addListXPath = "./Lists/AddList";
                }

                foreach (XElement addList in element.XPathSelectElements(addListXPath))
                {
                    if (!CheckDealerFunctionality(addList, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }
                    // The list is named by its Name attribute, and its item is CardItemName, or
                    // empty when absent.
                    XmlDataListInfoEntity newDataListInfo = ReadDataList(watcherDBSource.IdDeployment, watcherDBSource.DBSource, addList.GetAttributeValue<string>("Name"), addList.GetOptionalAttributeValue<string>("CardItemName", string.Empty), addList, true);
                    // Replaces the ViewName that ReadDataList sets to the list name with the
                    // ESCode's ViewName.
                    newDataListInfo.ViewName = viewName;
                    newDataListInfo.IsEsCode = true;
                    collection.ESCodeDataListInfo.Add(newDataListInfo);
                }

                XElement configControl = element.XPathSelectElement("./ConfigControl");
                int keySearchNumber = configControl.GetOptionalAttributeValue<int>("KeySearchNumber");
                int editSearchNumber = configControl.GetOptionalAttributeValue<int>("EditSearchNumber");
                int labelSearchNumber = configControl.GetOptionalAttributeValue<int>("LabelSearchNumber");

                // Searches come in the order AddSearch, OverrideSearch, not in document order.
                IEnumerable<XElement> xSearches = element.XPathSelectElements("./AddSearch").Concat(element.XPathSelectElements("./OverrideSearch"));
                foreach (XElement fieldBrowser in xSearches)
                {
                    if (!CheckDealerFunctionality(fieldBrowser, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlFieldBrowserKeysEntity newFieldBrowser = new XmlFieldBrowserKeysEntity();
                    newFieldBrowser.State = EntityState.Added;
                    newFieldBrowser.IdDeployment = watcherDBSource.IdDeployment;
                    newFieldBrowser.ViewName = viewName;
                    newFieldBrowser.KeyNumber = fieldBrowser.GetOptionalAttributeValue<short>("Number", 0);
                    newFieldBrowser.ListName = fieldBrowser.GetOptionalAttributeValue<string>("ListName");
                    newFieldBrowser.KeyDescription = fieldBrowser.GetOptionalAttributeValue<string>("Description");
                    newFieldBrowser.SearchTable = fieldBrowser.GetOptionalAttributeValue<string>("Table");
                    newFieldBrowser.SearchField = fieldBrowser.GetOptionalAttributeValue<string>("Field");
                    newFieldBrowser.SearchFieldDataType = fieldBrowser.GetOptionalAttributeValue<DataType>("DataType", DataType.None);
                    newFieldBrowser.Hide = fieldBrowser.GetOptionalAttributeValue<bool>("Hide", false);
                    newFieldBrowser.KeySearchNumber = keySearchNumber;
                    newFieldBrowser.EditSearchNumber = editSearchNumber;
                    newFieldBrowser.LabelSearchNumber = labelSearchNumber;

                    if (fieldBrowser.Name.LocalName == "OverrideSearch")
                    {
                        newFieldBrowser.IsOverride = true;
                    }

                    // Enabled comes from the ESCode element, not from the search element, so every
                    // search of one ESCode shares it.
                    newFieldBrowser.Enabled = element.GetOptionalAttributeValue("Enabled", true);

                    collection.ESCodeFieldBrowsers.Add(newFieldBrowser);
                }
            }

        }

        /// <summary>
        /// Collects report file rows in three passes. The first takes report links from card, data
        /// view and active card menu items. The second takes AddFile entries from Report and
        /// ReportAuto items. The third takes per-user file extensions from ReportOverride items.
        /// Each pass checks Functionality on the menu item and on each entry.
        /// </summary>
        private void ReadXmlReportFiles(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            IEnumerable<XElement> xmlReports = GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.Card)
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardAuto))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardOverride))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ActiveCard))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ActiveCardOverride))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.Dataview))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.DataviewOverride))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardMonoRow));

            foreach (XElement element in xmlReports)
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                // Element names containing "override", in any case, keep their links under
                // ReportLinkExtensions.
                string reportLinkSubKey = "ReportLinks";
                if (element.Name.LocalName.ToLower().Contains("override"))
                {
                    reportLinkSubKey = "ReportLinkExtensions";
                }

                IEnumerable<XElement> xAddLinks = element.XPathSelectElements($"./{reportLinkSubKey}/AddLink");
                foreach (XElement xAddLink in xAddLinks)
                {
                    if (!CheckDealerFunctionality(xAddLink, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlReportFilesEntity newLink = new XmlReportFilesEntity();
                    newLink.State = EntityState.Added;
                    newLink.IdDeployment = watcherDBSource.IdDeployment;
                    newLink.Description = xAddLink.GetOptionalAttributeValue<string>("Description");
                    // Both Item and Name take the link's ItemName, while MenuItem is the owning
                    // menu item.
                    newLink.Item = newLink.Name = xAddLink.GetOptionalAttributeValue<string>("ItemName");
                    newLink.IsDefault = xAddLink.GetOptionalAttributeValue<bool>("IsDefault", false);
                    newLink.MenuItem = element.GetAttributeValue<string>("ItemName");
                    collection.ReportFiles.Add(newLink);
                }
            }

            //Reports files
            IEnumerable<XElement> xmlFiles = GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.Report)
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ReportAuto));

            foreach (XElement element in xmlFiles)
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                IEnumerable<XElement> xAddFiles = element.XPathSelectElements("./Files/AddFile");
                foreach (XElement xAddFile in xAddFiles)
                {
                    if (!CheckDealerFunctionality(xAddFile, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlReportFilesEntity newAddFile = new XmlReportFilesEntity();
                    newAddFile.State = EntityState.Added;
                    newAddFile.IdDeployment = watcherDBSource.IdDeployment;
                    // The path is split into three fields. "Sales\Monthly.rpt" gives Name
                    // "Monthly", FileName "Monthly.rpt" and RelativePath "Sales".
                    string rptUserFile = xAddFile.GetAttributeValue<string>("RptUserFile");
                    newAddFile.Name = Path.GetFileNameWithoutExtension(rptUserFile);
                    newAddFile.FileName = Path.GetFileName(rptUserFile);
                    newAddFile.RelativePath = Path.GetDirectoryName(rptUserFile);
                    newAddFile.Description = xAddFile.GetOptionalAttributeValue<string>("Description");
                    newAddFile.Item = element.GetOptionalAttributeValue<string>("ItemName");
                    newAddFile.IsDefault = xAddFile.GetOptionalAttributeValue<bool>("IsDefault", false);
                    newAddFile.MenuItem = element.GetAttributeValue<string>("ItemName");

                    collection.ReportFiles.Add(newAddFile);
                }
            }


            IEnumerable<XElement> xmlFileExtensions = GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ReportOverride);

            foreach (XElement element in xmlFileExtensions)
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                IEnumerable<XElement> fileExtensions = element.XPathSelectElements($"./FileExtensions/Extend");

                foreach (XElement extend in fileExtensions)
                {
                    // A non-blank Users list limits the Extend block to the listed users.
                    string users = extend.GetOptionalAttributeValue<string>("Users", null);
                    if (!string.IsNullOrWhiteSpace(users))
                    {
                        //<Users="Operatore,EDI,Teleseller"> sono utenti delle postazioni
                        List<string> lstUsers = users.Split(',').ToList();
                        // Entries are compared exactly with the current user, without trimming or
                        // case folding, so "A, B" does not match user "B".
                        if (!lstUsers.Contains(UserContext.Current.User))
                        {
                            continue;
                        }
                    }

                    string fileName = extend.GetAttributeValue<string>("File");
                    IEnumerable<XElement> addFiles = extend.XPathSelectElements($"./AddFile");

                    foreach (XElement xAddFile in addFiles)
                    {
                        if (!CheckDealerFunctionality(xAddFile, watcherDBSource.DealerFunctionalities))
                        {
                            continue;
                        }

                        XmlReportFilesEntity reportFileEntity = new XmlReportFilesEntity();
                        reportFileEntity.State = EntityState.Added;
                        reportFileEntity.IdDeployment = watcherDBSource.IdDeployment;

                        string rptUserFile = xAddFile.GetAttributeValue<string>("RptUserFile");
                        // The row is named by the Extend's File attribute, not by the added file,
                        // so every AddFile inside one Extend shares that name.
                        reportFileEntity.Name = fileName;
                        reportFileEntity.FileName = Path.GetFileName(rptUserFile);
                        reportFileEntity.RelativePath = Path.GetDirectoryName(rptUserFile);

                        reportFileEntity.Description = xAddFile.GetOptionalAttributeValue<string>("Description");
                        reportFileEntity.Item = element.GetOptionalAttributeValue<string>("ItemName");
                        reportFileEntity.MenuItem = element.GetAttributeValue<string>("ItemName");
                        reportFileEntity.Enabled = xAddFile.GetOptionalAttributeValue<bool>("Enabled", true);
                        reportFileEntity.IsDefault = xAddFile.GetOptionalAttributeValue<bool>("IsDefault", false);

                        collection.ReportFiles.Add(reportFileEntity);
                    }
                }
            }
        }
        /// <summary>
        /// Adds a default viewer row for each Report or ReportAuto item that passes the
        /// functionality check and whose ViewerType is present and not None.
        /// </summary>
        private void ReadXmlReportDefault(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            //Reports files
            IEnumerable<XElement> xmlFiles = GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.Report)
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ReportAuto));
            foreach (XElement element in xmlFiles)
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                ReportViewerType viewerType = element.GetOptionalAttributeValue<ReportViewerType>("ViewerType", ReportViewerType.None);
                if (viewerType != ReportViewerType.None)
                {
                    collection.ReportDefault.Add(new XmlReportDefaultEntity
                    {
                        State = EntityState.Added,
                        IdDeployment = watcherDBSource.IdDeployment,
                        Item = element.GetAttributeValue<string>("ItemName"),
                        ViewerType = viewerType,
                    });
                }
            }
        }

        /// <summary>
        /// Reads data lists and grid positions for card and active card items, definitions and
        /// overrides alike. Added lists get generated names. Override lists keep their Name and may
        /// be hidden. Each UserStdPosition sets a stored list position for the item.
        /// </summary>
        private void ReadXmlDataListInfo(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            IEnumerable<XElement> cardsElements = GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.Card)
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardAuto))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardOverride))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ActiveCard))
                                                .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ActiveCardOverride));

            foreach (XElement element in cardsElements)
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                string itemName = element.GetAttributeValue<string>("ItemName");

                //lista dataview
                string xmlElementName = "./ListExtensions/AddList";
                string xmlOverrideElementName = "./ListExtensions/OverrideList";

                // The comparison uses the full element name in lower case. Anything except
                // cardoverride and activecardoverride counts as a definition.
                bool isCardAdd = (element.Name.ToString().ToLower() != "cardoverride") && (element.Name.ToString().ToLower() != "activecardoverride");
                if (isCardAdd)
                {
                    xmlElementName = "./Lists/AddList";
                }

                IEnumerable<XElement> xAddlists = element.XPathSelectElements(xmlElementName);
                IEnumerable<XElement> xOverrideLists = element.XPathSelectElements(xmlOverrideElementName);
                // The counter advances only for lists that pass the functionality check, so
                // skipped lists leave no gaps in generated names.
                short xCounter = 0;
                foreach (XElement xAddList in xAddlists)
                {
                    if (!CheckDealerFunctionality(xAddList, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    string newListName = string.Empty;
                    var listIdSdp = xAddList.GetOptionalAttributeValue<int>("ListIdSDP", 0);
                    // The post-increment always runs first. For a definition "Ord" with three
                    // lists and no ListIdSDP: the first is "Ord", the second is "Ord_xml2" with
                    // ListIdSDP 2, the third is "Ord_xml3". For an override, the first list
                    // already becomes "Ord_xml1".
                    if ((xCounter++ == 0) && isCardAdd)
                    {
                        newListName = itemName;
                    }
                    else if (listIdSdp > 0)
                    {
                        // An explicit ListIdSDP above zero fixes the suffix, so the generated name
                        // stays stable when lists are reordered.
                        newListName = $"{itemName}_xml{listIdSdp}";
                    }
                    else
                    {
                        newListName = $"{itemName}_xml{xCounter.ToString()}";
                        listIdSdp = xCounter;
                    }

                    XmlDataListInfoEntity newData = ReadDataList(watcherDBSource.IdDeployment, watcherDBSource.DBSource, newListName, itemName, xAddList);
                    newData.ListIdSDP = listIdSdp;
                    collection.DataListInfos.Add(newData);
                }

                foreach (XElement xOverrideList in xOverrideLists)
                {
                    if (!CheckDealerFunctionality(xOverrideList, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    string listName = xOverrideList.GetAttributeValue<string>("Name");
                    XmlDataListInfoEntity newData = ReadDataList(watcherDBSource.IdDeployment, watcherDBSource.DBSource, listName, itemName, xOverrideList);
                    newData.IsOverride = true;
                    newData.Hide = xOverrideList.GetOptionalAttributeValue<bool>("Hide", false);
                    collection.DataListInfos.Add(newData);
                }

                //Cicla sulla definizione delle griglie
                string selectXPath = "./ListExtensions/UserStdPosition";

                // Grid position entries are not filtered by Functionality.
                foreach (XElement updFields in element.XPathSelectElements(selectXPath))
                {
                    XmlDataListStandardPositionEntity newEntity = new XmlDataListStandardPositionEntity
                    {
                        IdDeployment = watcherDBSource.IdDeployment,
                        ItemName = itemName,
                        ListName = updFields.GetAttributeValue<string>("Name"),
                        Position = updFields.GetAttributeValue<int>("Position"),
                        State = EntityState.Added
                    };

                    collection.DataListStandardPositions.Add(newEntity);
                }
            }
        }

        /// <summary>
        /// Reads areas that pass the functionality check. Item is set to CodArea and each area is
        /// marked non-standard.
        /// </summary>
        private void ReadXmlArea(XmlDeployment colletion, WatcherDbSource watcherDBSource)
        {

            // Numbering continues after any areas already in the collection. With two present, the
            // next areas get 3, 4 and so on, in document order.
            int sortIndex = colletion.Areas.Count();
            foreach (XElement xmlArea in watcherDBSource.XmlConfig.XPathSelectElements("//Areas/*"))
            {
                if (!CheckDealerFunctionality(xmlArea, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                XmlAreaEntity newArea = new XmlAreaEntity();
                newArea.State = EntityState.Added;
                newArea.IdDeployment = watcherDBSource.IdDeployment;
                newArea.CodArea = xmlArea.GetAttributeValue<string>("CodArea");
                newArea.Item = newArea.CodArea;
                newArea.Description = xmlArea.GetAttributeValue<string>("Description");
                newArea.Enabled = xmlArea.GetOptionalAttributeValue<bool>("Enabled", true);
                newArea.SortIndex = ++sortIndex;
                newArea.IsStandard = false;
                colletion.Areas.Add(newArea);
            }
        }

        /// <summary>
        /// Reads every menu item element anywhere under a MenuItems node that passes the
        /// functionality check. It stores names, qualified type names, groups, size, type and
        /// extension kind. Its ribbon commands, top commands and document navigation are read too.
        /// Disabled items are still added, with Enabled false.
        /// </summary>
        private void ReadXmlMenuItem(XmlDeployment xmlDeployment, WatcherDbSource watcherDBSource)
        {

            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("//MenuItems/*"))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                XmlMenuItemEntity newMenuItem = new XmlMenuItemEntity
                {
                    State = EntityState.Added,
                    IdDeployment = watcherDBSource.IdDeployment
                };

                if (element.Name.LocalName.ToLower().Contains("override"))
                {
                    newMenuItem.Override = true;
                }

                newMenuItem.Item = element.GetAttributeValue<string>("ItemName");
                newMenuItem.Description = element.GetOptionalAttributeValue<string>("Description");
                newMenuItem.Parent = element.GetOptionalAttributeValue<string>("Parent");
                newMenuItem.DBSourceList = element.GetOptionalAttributeValue<string>("DBSources");

                newMenuItem.Enabled = element.GetOptionalAttributeValue<bool>("Enabled", true);

                // Outside the configurator, an item whose DBSources list lacks the current
                // database source is disabled.
                if (newMenuItem.Enabled && UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
                {
                    //Quando SDK/SDP vengono caricati nel configuratore, i DBSource non hanno ancora un valore da assegnare
                    newMenuItem.Enabled = CheckDbSources(newMenuItem.DBSourceList);
                }

                // Groups become the G/GS XML string from CreateXmlGroups, or null when none are
                // listed.
                newMenuItem.XmlGroups = CreateXmlGroups(element.GetOptionalAttributeValue<string>("Groups", string.Empty));
                // Items without a Size attribute get "630,500".
                newMenuItem.Size = element.GetOptionalAttributeValue<string>("Size", "630,500");
                newMenuItem.SPAllowAction = element.GetOptionalAttributeValue<string>("SPAllowAction");

                newMenuItem.UIQualifiedName = element.GetOptionalAttributeValue<string>("UIQualifiedName");
                newMenuItem.EntityQualifiedName = element.GetOptionalAttributeValue<string>("EntityQualifiedName");
                newMenuItem.EngineQualifiedName = element.GetOptionalAttributeValue<string>("EngineQualifiedName");
                newMenuItem.ManagerQualifiedName = element.GetOptionalAttributeValue<string>("ManagerQualifiedName");

                newMenuItem.File = element.GetOptionalAttributeValue<string>("File");
                newMenuItem.Visible = element.GetOptionalAttributeValue<bool>("Visible", true);

                // The item type comes from the element name. ExtType is derived from that type and
                // from which extension sections the element contains.
                newMenuItem.ItemType = GetItemType(element.Name.LocalName);
                newMenuItem.ExtType = GetExtType(newMenuItem, element);
                newMenuItem.SDP = element.GetOptionalAttributeValue<bool>("SDP", false);

                newMenuItem.Override = GetOverride(element);

                newMenuItem.DmsIdClasse = element.GetOptionalAttributeValue<int>("DmsIdClasse", 0);

                xmlDeployment.MenuItems.Add(newMenuItem);

                IEnumerable<XElement> xRibbonCommands = element.XPathSelectElements("./UIExtensions/Ribbon/AddCommand");
                foreach (XElement xAddRibbon in xRibbonCommands)
                {
                    if (!CheckDealerFunctionality(xAddRibbon, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    // AddCommand sits under Ribbon, under UIExtensions, under the menu item, so
                    // three Parent steps reach the item whose ItemName is used.
                    XmlRibbonCommandEntity ribbonEntity = new XmlRibbonCommandEntity
                    {
                        State = EntityState.Added,
                        IdDeployment = watcherDBSource.IdDeployment,
                        Item = xAddRibbon.Parent.Parent.Parent.GetAttributeValue<string>("ItemName"),
                        RibbonAction = xAddRibbon.GetAttributeValue<string>("Action"),
                        Description = xAddRibbon.GetAttributeValue<string>("Description"),
                        ReportCommandPosition = xAddRibbon.GetOptionalAttributeValue<ReportRibbonPosition>("Position"
                        , ReportRibbonPosition.Preview),
                        SortOrder = xAddRibbon.GetOptionalAttributeValue<int>("SortOrder", 0)
                    };

                    xmlDeployment.Ribbons.Add(ribbonEntity);
                }

                IEnumerable<XElement> xTopRibbonCommands = element.XPathSelectElements("./UIExtensions/Ribbon/AddTopCommand");

                foreach (XElement xAddRibbon in xTopRibbonCommands)
                {
                    if (!CheckDealerFunctionality(xAddRibbon, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlRibbonCommandEntity ribbonEntity = new XmlRibbonCommandEntity
                    {
                        State = EntityState.Added,
                        IdDeployment = watcherDBSource.IdDeployment,
                        Item = xAddRibbon.Parent.Parent.Parent.GetAttributeValue<string>("ItemName"),
                        RibbonAction = xAddRibbon.GetAttributeValue<string>("Action"),
                        Description = xAddRibbon.GetAttributeValue<string>("Description"),
                        ReportCommandPosition = xAddRibbon.GetOptionalAttributeValue<ReportRibbonPosition>("Position"
                        , ReportRibbonPosition.Preview),
                        IsTopButton = true,
                        SortOrder = xAddRibbon.GetOptionalAttributeValue<int>("SortOrder", 0)
                    };

                    xmlDeployment.Ribbons.Add(ribbonEntity);
                }

                // Only the first DocumentNavigation child is read, and it needs an
                // EngineQualifiedName.
                XElement xDocNavigation = element.XPathSelectElement("./DocumentNavigation");
                if (xDocNavigation != null)
                {
                    newMenuItem.DocNavEngineQAN = xDocNavigation.GetAttributeValue<string>("EngineQualifiedName");
                    newMenuItem.DocNavEntityQAN = xDocNavigation.GetOptionalAttributeValue<string>("EntityQualifiedName");
                    newMenuItem.DocNavManagerQAN = xDocNavigation.GetOptionalAttributeValue<string>("ManagerQualifiedName");
                }
            }
        }

        /// <summary>
        /// Reads UI extensions for each menu item that passes the functionality check. Panels
        /// become entities named P1, P2 and so on, with their controls named C1, C2 and so on
        /// within each panel. OverrideControls children become controls on the shared panel "O",
        /// named OC1, OC2 and so on.
        /// </summary>
        private void ReadXmlUIExtensions(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            //Ciclo su tutte le voci di menù
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("//MenuItems/*"))
            {
                if (!CheckDealerFunctionality(element, watcherDBSource.DealerFunctionalities))
                {
                    continue;
                }

                const string Panel = "P";
                const string Override = "O";
                const string Control = "C";
                const string OverrideControl = "OC";

                //Cicla tutti i pannelli inserendoli un per volta
                const string SelectXPath = "./UIExtensions/AddPanel";
                const string SelectXPathSdp = "./UIExtensions/AddPanelSDP";
                const string SelectXPathwpf = "./UIExtensions/AddPanelWPF";
                const string SelectSubstituteXPathwpf = "./UIExtensions/SubstitutePanelWPF";
                // The four panel kinds are concatenated in this fixed order, so panel numbers
                // follow kind first and document order second.
                IEnumerable<XElement> panels = element.XPathSelectElements(SelectXPath)
                    .Concat(element.XPathSelectElements(SelectXPathSdp))
                    .Concat(element.XPathSelectElements(SelectXPathwpf))
                    .Concat(element.XPathSelectElements(SelectSubstituteXPathwpf));

                short xCounter = 0;

                foreach (var p in panels)
                {
                    if (!CheckDealerFunctionality(p, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlUIExtensionsEntity newEntity = new XmlUIExtensionsEntity();
                    newEntity.State = EntityState.Added;
                    newEntity.IdDeployment = watcherDBSource.IdDeployment;
                    newEntity.Item = element.GetAttributeValue<string>("ItemName");
                    // Only panels that pass the functionality check get a number, so names have no
                    // gaps.
                    newEntity.PanelName = Panel + (++xCounter).ToString();
                    newEntity.Description = p.GetOptionalAttributeValue<string>("Description", string.Empty);
                    newEntity.PanelType = p.GetOptionalAttributeValue<PanelType>("Type");
                    newEntity.AssemblyQualifiedName = p.GetOptionalAttributeValue<string>("AssemblyQualifiedName");
                    newEntity.Position = p.GetOptionalAttributeValue<int>("Position", 0);
                    newEntity.Substitute = p.GetOptionalAttributeValue<string>("Name");
                    newEntity.Placement = p.GetOptionalAttributeValue<PanelPlacementType>("Placement", PanelPlacementType.Tab);
                    // Value joins the text of the panel and all its descendants, so the stored
                    // XAML is that text with outer whitespace trimmed.
                    newEntity.XAML = p.Value.TrimStart().TrimEnd() ?? string.Empty;
                    short cCounter = 0;
                    //Controlli del singolo pannello
                    foreach (XElement c in p.Elements())
                    {
                        if (!CheckDealerFunctionality(c, watcherDBSource.DealerFunctionalities))
                        {
                            continue;
                        }

                        XmlUIExtensionsControlsEntity ctrlEntity = new XmlUIExtensionsControlsEntity();
                        ctrlEntity.State = EntityState.Added;
                        ctrlEntity.Item = element.GetAttributeValue<string>("ItemName");
                        ctrlEntity.PanelName = newEntity.PanelName;
                        ctrlEntity.IdDeployment = watcherDBSource.IdDeployment;
                        // The control counter restarts at 1 for every panel.
                        ctrlEntity.ControlName = Control + (++cCounter).ToString();

                        ctrlEntity.Description = c.GetAttributeValue<string>("Description");
                        ctrlEntity.TableName = c.GetOptionalAttributeValue<string>("Table", null);
                        // The element name with "Control" removed gives the type, so an element
                        // named ComboControl yields "Combo".
                        ctrlEntity.ControlType = c.Name.ToString().Replace("Control", "");
                        ctrlEntity.Width = c.GetOptionalAttributeValue<int>("Width", 0);
                        ctrlEntity.DataValue = c.GetAttributeValue<string>("DataValue");
                        // The field name is derived from the binding expression by ParseDataValue.
                        ctrlEntity.FieldName = ParseDataValue(ctrlEntity.DataValue);
                        ctrlEntity.ViewName = c.GetOptionalAttributeValue<string>("ViewName", null);
                        ctrlEntity.EnumName = c.GetOptionalAttributeValue<string>("EnumName", null);
                        ctrlEntity.FormatInfoName = c.GetOptionalAttributeValue<string>("FormatInfoName", null);
                        ctrlEntity.ControlDescriptor = c.GetOptionalAttributeValue<string>("ControlDescriptor", null);
                        ctrlEntity.IsRequired = c.GetOptionalAttributeValue<bool>("IsRequired", false);
                        ctrlEntity.Rows = c.GetOptionalAttributeValue<int>("Rows", 0);
                        ctrlEntity.Margin = c.GetOptionalAttributeValue<string>("Margin", null);
                        ctrlEntity.TextType = c.GetOptionalAttributeValue<TextType>("TextType", TextType.Text);
                        collection.UIExtensionControls.Add(ctrlEntity);

                    }

                    collection.UIExtensions.Add(newEntity);
                }

                //Cicla sugli 'Override' inserendo un controllo XAML
                IEnumerable<XElement> overrides = element.XPathSelectElements("./UIExtensions/OverrideControls/*");
                short overrideCounter = 0;
                foreach (XElement xOverride in overrides)
                {
                    if (!CheckDealerFunctionality(xOverride, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlUIExtensionsControlsEntity ctrlEntity = new XmlUIExtensionsControlsEntity();
                    ctrlEntity.State = EntityState.Added;
                    ctrlEntity.Item = element.GetAttributeValue<string>("ItemName");
                    ctrlEntity.PanelName = Override;
                    ctrlEntity.IdDeployment = watcherDBSource.IdDeployment;
                    // Override control numbers run across all overrides of one menu item,
                    // independent of the panel counters.
                    ctrlEntity.ControlName = OverrideControl + (++overrideCounter).ToString();

                    //Controlli del singolo override
                    ctrlEntity.Description = string.Empty;
                    ctrlEntity.TableName = string.Empty;
                    ctrlEntity.ControlType = string.Empty;
                    ctrlEntity.FormatInfo = ControlFormatInfo.Standard;
                    ctrlEntity.Width = 0;
                    ctrlEntity.DataValue = string.Empty;
                    // Only the target property, the action and the groups carry information here.
                    // The other fields are blanked so the row looks like a control on the override
                    // panel.
                    ctrlEntity.FieldName = xOverride.GetAttributeValue<string>("Property");
                    ctrlEntity.ViewName = string.Empty;
                    ctrlEntity.EnumName = string.Empty;
                    ctrlEntity.FormatInfoName = string.Empty;
                    ctrlEntity.ControlDescriptor = string.Empty;
                    ctrlEntity.IsRequired = false;
                    ctrlEntity.Rows = 0;
                    ctrlEntity.Margin = string.Empty;
                    // Enabled comes from the menu item element, not from the override entry.
                    ctrlEntity.Enabled = element.GetOptionalAttributeValue("Enabled", true);
                    ctrlEntity.OverrideAction = xOverride.GetAttributeValue<ControlOverrideAction>("Action");

                    ctrlEntity.Groups = CreateXmlGroups(xOverride.GetOptionalAttributeValue<string>("Groups", string.Empty));
                    collection.UIExtensionControls.Add(ctrlEntity);
                }
            }
        }

        /// <summary>
        /// Reads view info for Card, CardAuto, ActiveCard and CardMonoRow items, which excludes
        /// overrides. The functionality check is not applied. It records the allowed actions and,
        /// from the first Tables/Master child, the table, key and SQL.
        /// </summary>
        private void ReadXmlViewInfo(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            IEnumerable<XElement> cardsElements = GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.Card)
                                                    .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardAuto))
                                                    .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.ActiveCard))
                                                    .Concat(GetMenuItemsNode(watcherDBSource, ExtensionsMenuItemType.CardMonoRow));

            foreach (XElement element in cardsElements)
            {
                XmlViewInfoEntity newEntity = new XmlViewInfoEntity();

                newEntity.State = EntityState.Added;

                newEntity.Item = element.GetAttributeValue<string>("ItemName");
                newEntity.IdDeployment = watcherDBSource.IdDeployment;
                newEntity.Enabled = element.GetOptionalAttributeValue("Enabled", true);
                newEntity.IsCounter = element.GetOptionalAttributeValue("IsCounter", false);
                newEntity.SPAllowAction = element.GetOptionalAttributeValue<string>("SPAllowAction");

                // AllowedAction defaults to "All". Any value other than the three known ones
                // throws from TranslateAttribute.
                newEntity.Attribute = TranslateAttribute(element.GetOptionalAttributeValue<string>("AllowedAction", "All"));
                // Mono-row cards are always modify-only, whatever AllowedAction says.
                if (element.Name.LocalName.ToLower().Contains("cardmonorow"))
                {
                    newEntity.Attribute = CardAttribute.OnlyModify;
                }

                XElement xMaster = element.XPathSelectElements("./Tables/Master").FirstOrDefault();

                if (xMaster != null)
                {
                    // The table comes from the first table in the cleaned SQL. This throws
                    // NotSupportedException when the SQL names none.
                    string sql = ParseSqlAttribute(xMaster.GetAttributeValue<string>("Sql"));
                    newEntity.TableName = GetTableNameFromSqlAttribute(sql);
                    newEntity.PrimaryKeyName = xMaster.GetAttributeValue<string>("PrimaryKey");
                    newEntity.SqlRead = xMaster.GetOptionalAttributeValue<string>("SqlRead");
                    // The SQL is stored as written, without the CDATA markers being removed,
                    // unlike the text used for the table name.
                    newEntity.Sql = xMaster.GetAttributeValue<string>("Sql");
                }

                collection.ViewInfos.Add(newEntity);
            }
        }

        /// <summary>
        /// Reads slave tables for every menu item, without the functionality check at item level.
        /// The 1-N slaves come from Tables/Slave1N and EntityExtensions/AddSlave1N and may get grid
        /// settings from a matching AddGrid. The 1-1 slaves come from Tables/Slave11 and
        /// EntityExtensions/AddSlave11. OverrideGrid entries add slaves for grids that replace a
        /// standard one.
        /// </summary>
        private void ReadXmlViewSlaves(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("//MenuItems/*"))
            {
                //Carico tutti gli slave 1-N
                IEnumerable<XElement> slaves1N = (element.XPathSelectElements("./Tables/Slave1N"))
                    .Concat(element.XPathSelectElements("./EntityExtensions/AddSlave1N"));

                // Every 1-N slave is stored, even when its grid is missing or filtered out.
                foreach (XElement xSlave1N in slaves1N)
                {
                    XmlViewSlavesEntity newEntity = new XmlViewSlavesEntity();
                    newEntity.State = EntityState.Added;
                    newEntity.ViewName = element.GetAttributeValue<string>("ItemName");
                    newEntity.IdDeployment = watcherDBSource.IdDeployment;
                    string sql = ParseSqlAttribute(xSlave1N.GetAttributeValue<string>("Sql"));
                    newEntity.SlaveName = xSlave1N.GetAttributeValue<string>("Property");
                    newEntity.TableName = GetTableNameFromSqlAttribute(sql);
                    newEntity.ForeignKey = xSlave1N.GetAttributeValue<string>("ForeignKey");
                    newEntity.RowKey = xSlave1N.GetAttributeValue<string>("RowKey");
                    newEntity.SqlRead = ParseSqlAttribute(xSlave1N.GetOptionalAttributeValue<string>("SqlRead"));
                    newEntity.Sql = sql;
                    newEntity.RowNumber = xSlave1N.GetOptionalAttributeValue<string>("RowNumber");
                    newEntity.OneToMany = true;
                    // Both paths put the slave two levels below the menu item, so every 1-N slave
                    // of a Card element is non-auto, and elsewhere IsAuto is read from the slave.
                    if (xSlave1N.Parent.Parent.Name == "Card")
                    {
                        newEntity.IsAuto = false;
                    }
                    else
                    {
                        newEntity.IsAuto = xSlave1N.GetOptionalAttributeValue<bool>("IsAuto", false);
                    }

                    // The doubled braces produce literal braces. For SlaveName "Rows" the query is
                    // ./UIExtensions/AddGrid[@ItemsSource='{Binding Entity.Rows}'], an exact
                    // string match, spacing included.
                    const string SelectXpathPattern = @"./UIExtensions/AddGrid[@ItemsSource='{{Binding Entity.{0}}}']";
                    string selectXPath = string.Format(SelectXpathPattern, newEntity.SlaveName);

                    var addGrid = element.XPathSelectElement(selectXPath);
                    if (addGrid != null && CheckDealerFunctionality(addGrid, watcherDBSource.DealerFunctionalities))
                    {
                        //La griglia è stata programmata per lo slave. Carico il 'SlaveControl'
                        newEntity.ItemsSource = addGrid.GetAttributeValue<string>("ItemsSource");
                        newEntity.Description = addGrid.GetAttributeValue<string>("Description");
                        newEntity.ControlDescriptor = addGrid.GetOptionalAttributeValue("ControlDescriptor", string.Empty);

                        XElement advancedColumns = addGrid.XPathSelectElement("AdvancedColumns");
                        ReadSlaveAdvancedColumns(newEntity, advancedColumns);

                        XElement overrideContextMenu = addGrid.XPathSelectElement("OverrideContextMenu");
                        ReadSlaveContextMenu(newEntity, overrideContextMenu);

                    }
                    collection.ViewSlaves.Add(newEntity);
                }


                //Carico tutti gli 'Slave11'
                IEnumerable<XElement> slaves11 = (element.XPathSelectElements("./Tables/Slave11"))
                    .Concat(element.XPathSelectElements("./EntityExtensions/AddSlave11"));
                // 1-1 slaves have no grid, row key or row number.
                foreach (XElement xSlave11 in slaves11)
                {
                    XmlViewSlavesEntity newEntity = new XmlViewSlavesEntity();
                    newEntity.State = EntityState.Added;
                    newEntity.ViewName = element.GetAttributeValue<string>("ItemName");
                    newEntity.IdDeployment = watcherDBSource.IdDeployment;
                    string sql = ParseSqlAttribute(xSlave11.GetAttributeValue<string>("Sql"));
                    newEntity.SqlRead = ParseSqlAttribute(xSlave11.GetOptionalAttributeValue<string>("SqlRead"));
                    newEntity.SlaveName = xSlave11.GetAttributeValue<string>("Property");
                    newEntity.TableName = GetTableNameFromSqlAttribute(sql);
                    newEntity.Sql = sql;
                    newEntity.ForeignKey = xSlave11.GetAttributeValue<string>("ForeignKey");
                    newEntity.OneToMany = false;
                    newEntity.IsAuto = xSlave11.GetOptionalAttributeValue<bool>("IsAuto", false);
                    collection.ViewSlaves.Add(newEntity);
                }

                // OverrideGrid entries describe grids bound to slaves that may not appear in this
                // catalog. Each one that passes the functionality check becomes a 1-N slave
                // flagged IsOverrideGrid.
                const string PathXpath = "./UIExtensions/OverrideGrid";
                IEnumerable<XElement> overrideGrids = element.XPathSelectElements(PathXpath);
                foreach (XElement overrideGrid in overrideGrids)
                {
                    if (!CheckDealerFunctionality(overrideGrid, watcherDBSource.DealerFunctionalities))
                    {
                        continue;
                    }

                    XmlViewSlavesEntity newSlave = new XmlViewSlavesEntity();
                    newSlave.State = EntityState.Added;
                    newSlave.ViewName = element.GetAttributeValue<string>("ItemName");
                    newSlave.IdDeployment = watcherDBSource.IdDeployment;
                    string itemsSource = overrideGrid.GetAttributeValue<string>("ItemsSource");
                    //In itemsSource è presente il nome dello slave potrebbe non esistere nel catalogo.
                    //A questo punto non è semplice catalogare a che tipo sarà la tabella dello slave 1-1 o 1-N,
                    //decide l'utente agendo sui flag 'IsAuto' e 'RowKey', default 'IsAuto'.
                    //la foreignKey potrebbe essere determinata dal momento che restituisce sempre dallo getTableName '001'.
                    newSlave.SlaveName = ParseDataValue(itemsSource);

                    // ParseDataValue turns "{Binding Entity.Rows}" into "Rows". When that slave
                    // already exists for the same view, for example from a Slave1N with an
                    // AddGrid, the override grid is skipped.
                    if (collection.ViewSlaves.FirstOrDefault(a => a.SlaveName == newSlave.SlaveName && a.ViewName == newSlave.ViewName) != null)
                    {
                        continue; //nel caso ci sia la AddGrid ed un ViewSlave per la stessa view
                    }

                    // The table is looked up from stored data. When the lookup gives nothing, the
                    // slave name itself is used as the table name.
                    newSlave.TableName = XmlDeploymentDAL.GetTableName(newSlave.ViewName, newSlave.SlaveName, true);
                    if (string.IsNullOrWhiteSpace(newSlave.TableName))
                    {
                        newSlave.TableName = newSlave.SlaveName;
                    }
                    newSlave.ItemsSource = overrideGrid.GetAttributeValue<string>("ItemsSource");
                    newSlave.OneToMany = true;
                    //distingue gli slaves non configurati in maniera standard (con griglia in sostituzione) 
                    //rispetto ai campi slave 1-1 e slave 1-n configurati via xml 
                    newSlave.IsOverrideGrid = true;
                    XElement advancedColumns = overrideGrid.XPathSelectElement("AdvancedColumns");
                    ReadSlaveAdvancedColumns(newSlave, advancedColumns);

                    XElement overrideContextMenu = overrideGrid.XPathSelectElement("OverrideContextMenu");
                    ReadSlaveContextMenu(newSlave, overrideContextMenu);

                    collection.ViewSlaves.Add(newSlave);
                }

            }
        }

        /// <summary>
        /// Copies an OverrideContextMenu element into the slave. It does nothing when the element
        /// is absent. Row and grid actions are kept as separate lists and also serialized together
        /// as JSON, with row actions first.
        /// </summary>
        private static void ReadSlaveContextMenu(XmlViewSlavesEntity newSlave, XElement overrideContextMenu)
        {
            if (overrideContextMenu != null)
            {
                // The element is passed as a string and reparsed, so each list is read from a
                // standalone document whose root is OverrideContextMenu.
                List<ContextMenuInfo> lstRow = GetContextMenuEntity(overrideContextMenu.ToString(), "RowActions");
                List<ContextMenuInfo> lstGrid = GetContextMenuEntity(overrideContextMenu.ToString(), "GridActions");

                newSlave.OverrideRowActionsEntity = lstRow;
                newSlave.OverrideGridActionsEntity = lstGrid;

                List<ContextMenuInfo> allActions = new List<ContextMenuInfo>(lstRow);
                allActions.AddRange(lstGrid);
                newSlave.OverrideContextMenu = JsonHelper.Serialize(allActions);
            }
        }

        /// <summary>
        /// Copies an AdvancedColumns element into the slave as column definitions and as their
        /// JSON. It does nothing when the element is absent.
        /// </summary>
        private static void ReadSlaveAdvancedColumns(XmlViewSlavesEntity newSlave, XElement advancedColumns)
        {
            if (advancedColumns != null)
            {
                List<ColumnDefintionInfo> lstAdvColumns = GetColumnsEntity(advancedColumns.ToString(), "AdvancedColumns");
                newSlave.AdvancedColumnDefinitionsEntity = lstAdvColumns;
                newSlave.AdvancedColumnDefinitions = JsonHelper.Serialize(lstAdvColumns);
            }
        }
        /// <summary>
        /// Reads command timeouts per item. A repeated ItemName updates the entity created earlier,
        /// so the last entry wins: Seconds 30 and then 60 for "Ord" leave one row with 60.
        /// </summary>
        private void ReadXmlMenuItemTimeOut(XmlDeployment collection, WatcherDbSource watcherDBSource)
        {
            //Legge tutti gli 'Items' per personalizzare il Timeout dei comandi dei dataset
            foreach (XElement element in watcherDBSource.XmlConfig.XPathSelectElements("./Root/ItemsTimeout/*"))
            {
                var item = element.GetAttributeValue<string>("ItemName");
                var xEntity = collection.Timeouts.FirstOrDefault(a => a.Item == item);

                if (xEntity == null)
                {
                    xEntity = new XmlMenuItemTimeoutEntity
                    {
                        State = EntityState.Added
                    };
                    collection.Timeouts.Add(xEntity);
                }

                xEntity.IdDeployment = watcherDBSource.IdDeployment;
                xEntity.Standard = false;
                xEntity.Item = item;
                xEntity.CommandTimeout = element.GetAttributeValue<int>("Seconds");
                xEntity.SDP = element.GetOptionalAttributeValue<bool>("SDP", false);
            }
        }

        /// <summary>
        /// Decides whether an element applies to this dealer. A missing or blank Functionality
        /// attribute always applies. Otherwise the element applies when any listed name matches an
        /// enabled dealer functionality. "A, B" with B enabled passes. Any non-blank value fails
        /// when the dealer list is empty.
        /// </summary>
        private bool CheckDealerFunctionality(XElement element, List<DealerFunctionality> externalFunctionalities)
        {
            string xmlFunctionalities = element.GetOptionalAttributeValue<string>("Functionality", string.Empty);
            if (string.IsNullOrWhiteSpace(xmlFunctionalities))
            {
                return true;
            }

            foreach (string xmlFunc in GetXmlFunctionatyList(xmlFunctionalities))
            {
                if (CheckDealerFuncCore(xmlFunc, externalFunctionalities))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Names match without regard to case, and a matching but disabled functionality counts as
        /// absent.
        /// </summary>
        private bool CheckDealerFuncCore(string xmlFunc, List<DealerFunctionality> externalFunctionalities)
        {
            if (externalFunctionalities.FirstOrDefault(a => a.FunctionalityName.ToLower() == xmlFunc.ToLower() && a.Enabled) != null)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Every space is removed, not only those around commas, so "Func A, B" becomes the entries
        /// "FuncA" and "B".
        /// </summary>
        private List<string> GetXmlFunctionatyList(string xmlFunctionalities)
        {
            var temp = xmlFunctionalities.Trim().Replace(" ", "");

            return new List<string>(temp.Split(','));
        }

        /// <summary>
        /// True when the element name contains "override" in any case.
        /// </summary>
        private bool GetOverride(XElement element)
        {
            return element.Name.LocalName.ToLower().Contains("override");
        }

        /// <summary>
        /// Classifies how a menu item is extended. Card, report, one-row card, active card and auto
        /// card items are inspected for EntityExtensions or UIExtensions children (data) and
        /// ListExtensions or Lists children (lists). Data query types are OnlyDataquery, and any
        /// other type is None. Auto items get AutoExtendedWithList or AutoExtended. Others get
        /// Extended when they have data, whether or not they have lists, and OnlyDatalist when they
        /// have only lists.
        /// </summary>
        private MenuItemExtType GetExtType(XmlMenuItemEntity menuEntity, XElement element)
        {
            bool hasData = false;
            bool hasLists = false;
            bool isAuto = false;

            switch (menuEntity.ItemType)
            {
                case ItemType.Card:
                case ItemType.Report:
                case ItemType.CardOneRow:
                case ItemType.ActiveCard:
                case ItemType.CardAuto:
                    hasData = (element.XPathSelectElements("./EntityExtensions/*").Count() > 0) || (element.XPathSelectElements("./UIExtensions/*").Count() > 0);
                    hasLists = (element.XPathSelectElements("./ListExtensions/*").Count() > 0);
                    hasLists = (element.XPathSelectElements("./Lists/*").Count() > 0) | hasLists;
                    // Auto means the element name ends in "auto", in any case, for example
                    // CardAuto.
                    isAuto = element.Name.LocalName.ToLower().EndsWith("auto");
                    break;

                case ItemType.DataQuery:
                case ItemType.PivotDataquery:
                case ItemType.ExcelDataQuery:
                    return MenuItemExtType.OnlyDataquery;


                default:
                    return MenuItemExtType.None;
            }

            //Auto e Extension
            if (isAuto && hasLists)
            {
                return MenuItemExtType.AutoExtendedWithList;
            }

            if (isAuto)
            {
                return MenuItemExtType.AutoExtended;
            }

            //No Auto => Card oppure Report

            if (hasData && hasLists)
            {
                return MenuItemExtType.Extended;
            }

            if (hasData)
            {
                return MenuItemExtType.Extended;
            }

            if (hasLists)
            {
                return MenuItemExtType.OnlyDatalist;
            }

            return MenuItemExtType.None;
        }

        /// <summary>
        /// Turns a comma list of group names into XML after removing every space. "Admin, Sales"
        /// gives "&lt;GS&gt;&lt;G&gt;Admin&lt;/G&gt;&lt;G&gt;Sales&lt;/G&gt;&lt;/GS&gt;". A blank
        /// list gives null. Empty entries such as in "A,,B" produce empty G elements.
        /// </summary>
        public string CreateXmlGroups(string groups)
        {
            string temp = groups.Replace(" ", "");
            if (string.IsNullOrWhiteSpace(temp))
            {
                return null;
            }

            var sb = new System.Text.StringBuilder();
            sb.Append("<GS>");

            var gs = temp.Split(',').ToList();

            for (int i = 0; i < gs.Count; i++)
            {
                sb.AppendFormat("<G>{0}</G>", gs[i]);
            }

            sb.Append("</GS>");

            return sb.ToString();
        }
        /// <summary>
        /// Maps the menu item kind to the element name used under /Root/MenuItems. Kinds not listed
        /// map to an empty string.
        /// </summary>
        private string GetMenuItemType(ExtensionsMenuItemType menuItemType)
        {
            string itemType = string.Empty;
            switch (menuItemType)
            {
                case ExtensionsMenuItemType.Card:
                    itemType = "Card";
                    break;
                case ExtensionsMenuItemType.CardOverride:
                    itemType = "CardOverride";
                    break;
                case ExtensionsMenuItemType.CardAuto:
                    itemType = "CardAuto";
                    break;
                case ExtensionsMenuItemType.CardMonoRow:
                    itemType = "CardMonoRow";
                    break;
                case ExtensionsMenuItemType.Report:
                    itemType = "Report";
                    break;
                case ExtensionsMenuItemType.ReportOverride:
                    itemType = "ReportOverride";
                    break;
                case ExtensionsMenuItemType.ReportAuto:
                    itemType = "ReportAuto";
                    break;
                case ExtensionsMenuItemType.ActionView:
                    itemType = "ActionView";
                    break;
                case ExtensionsMenuItemType.ActionViewOverride:
                    itemType = "ActionViewOverride";
                    break;
                case ExtensionsMenuItemType.Wizard:
                    itemType = "Wizard";
                    break;
                case ExtensionsMenuItemType.WizardOverride:
                    itemType = "WizardOverride";
                    break;
                case ExtensionsMenuItemType.Dataview:
                    itemType = "Dataview";
                    break;
                case ExtensionsMenuItemType.DataviewOverride:
                    itemType = "DataviewOverride";
                    break;
                case ExtensionsMenuItemType.ActiveCard:
                    itemType = "ActiveCard";
                    break;
                case ExtensionsMenuItemType.ActiveCardOverride:
                    itemType = "ActiveCardOverride";
                    break;
                case ExtensionsMenuItemType.Modal:
                    itemType = "Modal";
                    break;
                case ExtensionsMenuItemType.ModalOverride:
                    itemType = "ModalOverride";
                    break;
                case ExtensionsMenuItemType.DataQuery:
                    itemType = "DataQuery";
                    break;
                // The enum member is named PivotDaraQuery, but the element name it selects is
                // PivotDataQuery.
                case ExtensionsMenuItemType.PivotDaraQuery:
                    itemType = "PivotDataQuery";
                    break;
                case ExtensionsMenuItemType.ExcelDataQuery:
                    itemType = "ExcelDataQuery";
                    break;

            }
            return itemType;
        }

        /// <summary>
        /// Removes CDATA markers that reached attribute text. Null or blank input becomes an empty
        /// string. When "![CDATA[" is present, it and every "]]" in the text are removed, so
        /// "![CDATA[SELECT * FROM T]]" becomes "SELECT * FROM T". Text without the marker is
        /// returned unchanged.
        /// </summary>
        private string ParseSqlAttribute(string sql)
        {
            if (string.IsNullOrWhiteSpace(sql))
            {
                return string.Empty;
            }

            string temp = sql;
            if (temp.Contains("![CDATA["))
            {
                temp = temp.Replace("![CDATA[", "");
                temp = temp.Replace("]]", "");
            }

            return temp;
        }

        /// <summary>
        /// Returns the first table that SqlSelectHelper finds in the cleaned SQL. It throws
        /// NotSupportedException when none is found, for example for empty SQL, and that aborts
        /// ReadALLXmlConfig.
        /// </summary>
        private string GetTableNameFromSqlAttribute(string sql)
        {
            List<string> tables = new SqlSelectHelper(ParseSqlAttribute(sql)).GetTableList();

            if (tables.Count == 0)
            {
                throw new NotSupportedException();
            }

            return tables[0];
        }

        private IEnumerable<XElement> GetMenuItemsNode(WatcherDbSource watcherDBSource, ExtensionsMenuItemType menuItemType)
        {
            string itemType = GetMenuItemType(menuItemType);

            string queryFormatted = string.Format("/Root/MenuItems/{0}", itemType);
            return watcherDBSource.XmlConfig.XPathSelectElements(queryFormatted);
        }

        /// <summary>
        /// Extracts a field or slave name from a binding expression once spaces, "{Binding" and "}"
        /// are removed. "{Binding Entity.Extensions[Note]}" gives "Note". "{Binding
        /// Entity.Row.Extensions[Qty]}" gives "Qty". A path ending in slave or master is returned
        /// whole. Three parts such as "Entity.Customer.Name" give "Entity.Customer". "Entity.Rows"
        /// gives "Rows".
        /// </summary>
        private string ParseDataValue(string dataValue)
        {
            var result = dataValue.Replace(" ", "");
            result = result.Replace("{Binding", "");
            result = result.Replace("}", "");

            if (result.Contains("Entity.Extensions"))
            {
                result = result.Replace("Entity.Extensions[", "");
                result = result.Replace("]", "");
            }
            else
            {
                var elements = result.Split('.');

                // A dotted Extensions index anywhere returns the index of the last segment.
                if (result.Contains(".Extensions"))
                {
                    return elements[elements.Length - 1].Replace("Extensions[", "").Replace("]", "");
                }

                if ((elements.Last().ToLower() == "slave") || (elements.Last().ToLower() == "master"))
                {
                    return string.Join(".", elements);
                }

                if (elements.Count() == 3)
                {
                    //Cardtable
                    return string.Format("{0}.{1}", elements[0], elements[1]);
                }

                // Reaching this point needs at least two dot-separated parts, because the second
                // one names the entity to strip.
                var entity = elements[1];

                result = result.Replace("Entity.", "");
                result = result.Replace(entity + ".", "");
                result = result.Replace("Extensions[", "");
                result = result.Replace("]", "");
            }

            return result;
        }

        /// <summary>
        /// Maps AllowedAction to a card attribute, with "All" meaning no restriction. The match is
        /// exact and case-sensitive, and any other value throws NotSupportedException.
        /// </summary>
        private CardAttribute TranslateAttribute(string allowedAction)
        {
            switch (allowedAction)
            {
                case "All":
                    return CardAttribute.None;
                case "OnlyModify":
                    return CardAttribute.OnlyModify;
                case "ModifyDelete":
                    return CardAttribute.ModifyDelete;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A blank list allows every database source. Otherwise the list is lower-cased, split on
        /// commas and trimmed, then compared with the current database source. "Sales, Hq" with
        /// current source "HQ" returns true.
        /// </summary>
        private bool CheckDbSources(string dbSourceList)
        {
            if (string.IsNullOrWhiteSpace(dbSourceList))
            {
                return true;
            }

            return dbSourceList.Trim().ToLower().Split(',').ToList().Select(x => x.Trim()).ToList().FirstOrDefault(a => a == UserContext.Current.DatabaseInfo.DBSource.ToLower()) != null;
        }

        /// <summary>
        /// Builds a data list entity from an AddList or OverrideList element. CardLinkValue
        /// "Table.Column" supplies the table and key column directly. A value without a dot takes
        /// the table from the list's SQL and uses the value as the key. With no CardLinkValue, both
        /// stay empty. ViewName starts as the list name, and ESCode callers overwrite it.
        /// </summary>
        private XmlDataListInfoEntity ReadDataList(int idDeployment, string dbSource, string listName, string itemName, XElement addList, bool IsESCodeOnly = false)
        {
            XmlDataListInfoEntity data = new XmlDataListInfoEntity();
            data.State = EntityState.Added;
            data.ListName = listName;
            data.IdDeployment = idDeployment;
            data.Description = addList.GetOptionalAttributeValue<string>("Description");
            string tableName = string.Empty;
            string primaryKeyColumn = string.Empty;

            string cardLinkValue = addList.GetOptionalAttributeValue<string>("CardLinkValue");
            if (cardLinkValue != null)
            {
                string[] values = cardLinkValue.Split('.');
                if (values.Length > 1)
                {
                    tableName = values[0];
                    primaryKeyColumn = values[1];
                }
                else
                {
                    // This path needs a Sql attribute that names a table, and throws
                    // NotSupportedException otherwise.
                    tableName = GetTableNameFromSqlAttribute(ParseSqlAttribute(addList.GetOptionalAttributeValue<string>("Sql")));
                    primaryKeyColumn = addList.GetOptionalAttributeValue<string>("CardLinkValue");
                }
            }

            data.TableName = tableName;
            data.PrimaryKeyColumn = primaryKeyColumn;
            // A missing Sql becomes an empty string through ParseSqlAttribute.
            data.Sql = ParseSqlAttribute(addList.GetOptionalAttributeValue<string>("Sql", null));
            data.SqlDetail = ParseSqlAttribute(addList.GetOptionalAttributeValue<string>("SqlDetail", string.Empty));
            data.IsConfigDB = false;
            data.Item = itemName;
            data.ViewName = listName;
            data.CardItemName = addList.GetOptionalAttributeValue<string>("CardItemName");
            data.IsEsCode = IsESCodeOnly;
            // The raw XML of all child nodes, comments and text included, is stored as the column
            // layout.
            data.ColumnDefinitions = string.Concat(addList.Nodes());
            data.OnlineDayColumn = addList.GetOptionalAttributeValue<string>("OnlineDayColumn");
            data.Position = addList.GetOptionalAttributeValue<int>("Position", 0);
            data.UseSimpleMode = addList.GetOptionalAttributeValue("UseSimpleMode", false);
            return data;
        }

        /// <summary>
        /// Maps an element name to the menu item type. Override names share the type of their
        /// definitions, and unknown names give ItemType.None.
        /// </summary>
        private ItemType GetItemType(string localName)
        {
            switch (localName)
            {
                case "Card":
                case "CardOverride":
                    {
                        return ItemType.Card;
                    }
                case "CardMonoRow":
                    {
                        return ItemType.CardOneRow;
                    }
                case "CardAuto":
                    {
                        return ItemType.CardAuto;
                    }
                case "Report":
                case "ReportOverride":
                    {
                        return ItemType.Report;
                    }
                case "ReportAuto":
                    {
                        return ItemType.ReportAuto;
                    }
                case "ActionView":
                case "ActionViewOverride":
                    {
                        return ItemType.ActionView;
                    }
                case "Wizard":
                case "WizardOverride":
                    {
                        return ItemType.Wizard;
                    }
                case "Dataview":
                case "DataviewOverride":
                    {
                        return ItemType.DataView;
                    }
                case "ActiveCard":
                case "ActiveCardOverride":
                    {
                        return ItemType.ActiveCard;
                    }
                case "Modal":
                case "ModalOverride":
                    {
                        return ItemType.Modal;
                    }

                case "ExternalExe":
                    {
                        return ItemType.Exe;
                    }

                case "Folder":
                    {
                        return ItemType.Folder;
                    }
                case "DataQuery":
                    {
                        return ItemType.DataQuery;
                    }
                case "CodeWindow":
                    {
                        return ItemType.CodeWindow;
                    }
                case "PivotDataQuery":
                    {
                        return ItemType.PivotDataquery;
                    }
                case "ExcelDataQuery":
                    {
                        return ItemType.ExcelDataQuery;
                    }

            }
            return ItemType.None;
        }

        /// <summary>
        /// Reads the actions listed under one child of an OverrideContextMenu fragment. The XPath
        /// is relative to the parsed document, so the fragment's root must be OverrideContextMenu.
        /// Only the RowActions list is flagged as row actions.
        /// </summary>
        private static List<ContextMenuInfo> GetContextMenuEntity(string xmlContextMenu, string columnNodeName)
        {
            List<ContextMenuInfo> entities = new List<ContextMenuInfo>();

            XDocument doc = XDocument.Parse(xmlContextMenu);
            var queryFormatted = string.Format("./OverrideContextMenu/{0}/*", columnNodeName);
            IEnumerable<XElement> columns = doc.XPathSelectElements(queryFormatted).ToList();
            foreach (XElement col in columns)
            {
                ContextMenuInfo entity = CreateContextMenuInfo(col);
                entity.IsRowAction = columnNodeName == "RowActions";
                entities.Add(entity);
            }

            return entities;
        }
        /// <summary>
        /// Reads column definitions from a fragment whose root is named columnNodeName, one entity
        /// per child element.
        /// </summary>
        private static List<ColumnDefintionInfo> GetColumnsEntity(string xmlColumns, string columnNodeName)
        {
            List<ColumnDefintionInfo> entities = new List<ColumnDefintionInfo>();

            XDocument doc = XDocument.Parse(xmlColumns);
            var queryFormatted = string.Format("./{0}/*", columnNodeName);
            IEnumerable<XElement> columns = doc.XPathSelectElements(queryFormatted).ToList();
            foreach (XElement col in columns)
            {
                entities.Add(CreateColumnDefinition(col));
            }

            return entities;
        }

        /// <summary>
        /// Builds a menu entry from an element, recursing into the children of SubMenu elements.
        /// Unknown element names become separators, and Action and Description default to empty
        /// strings.
        /// </summary>
        public static ContextMenuInfo CreateContextMenuInfo(XElement col)
        {
            var menu = new ContextMenuInfo();
            menu.MenuType = DecodeContextMenuType(col.Name.ToString());
            menu.Action = col.GetOptionalAttributeValue("Action", string.Empty);
            menu.Description = col.GetOptionalAttributeValue("Description", string.Empty);

            if (menu.MenuType == ContextMenuInfoType.SubItem)
            {
                foreach (XElement item in col.Elements())
                {
                    menu.Childs.Add(CreateContextMenuInfo(item));
                }
            }

            return menu;
        }
        /// <summary>
        /// Builds a column definition from an element. Description defaults to Property, and
        /// CharNumber to Property's length, so Property "Amount" alone gives Description "Amount"
        /// and CharNumber 6. Action columns instead show their Action and take its length. Time
        /// columns need TimeInputFormat. Text columns, including unknown element names, read
        /// TextType.
        /// </summary>
        private static ColumnDefintionInfo CreateColumnDefinition(XElement col)
        {
            var colDef = new ColumnDefintionInfo();
            colDef.Type = DecodeColumnDefinitionType(col.Name.ToString());
            colDef.Property = col.GetOptionalAttributeValue<string>("Property", null);
            colDef.Description = col.GetOptionalAttributeValue("Description", string.IsNullOrWhiteSpace(colDef.Property) ? string.Empty : colDef.Property);
            colDef.CharNumber = col.GetOptionalAttributeValue("CharNumber", string.IsNullOrWhiteSpace(colDef.Property) ? 0 : colDef.Property.Length);
            if (colDef.Type == ColumnType.ActionDefinition)
            {
                // For action columns the Action attribute replaces Description and sets the width,
                // so it must be present.
                colDef.Description = col.GetOptionalAttributeValue<string>("Action", null);
                colDef.CharNumber = colDef.Description.Length;
            }
            colDef.FormatInfoName = col.GetOptionalAttributeValue<string>("FormatInfoName", null); //null permetto di sovrascrivere le informazioni sul formato contenute nella ViewInfo
            colDef.FilterbarTablePrefix = col.GetOptionalAttributeValue<string>("FilterbarTablePrefix", null);
            colDef.ControlDescriptor = col.GetOptionalAttributeValue<string>("ControlDescriptor", null);
            colDef.EnumName = col.GetOptionalAttributeValue<string>("EnumName", null);
            colDef.ViewName = col.GetOptionalAttributeValue<string>("ViewName", null);
            colDef.ItemName = col.GetOptionalAttributeValue<string>("ItemName", null);
            colDef.EditType = col.GetOptionalAttributeValue("EditType", DataType.None);
            colDef.Action = col.GetOptionalAttributeValue<string>("Action", null);
            if (colDef.Type == ColumnType.TimeDefinition)
            {
                colDef.TimeInputFormat = col.GetAttributeValue<TimeInputFormat>("TimeInputFormat");
            }

            if (colDef.Type == ColumnType.TextDefinition)
            {
                colDef.TextType = col.GetOptionalAttributeValue<TextType>("TextType", TextType.Text);
            }

            return colDef;
        }

        /// <summary>
        /// Maps an element name to a menu entry type. Anything other than MenuAction or SubMenu is
        /// a separator.
        /// </summary>
        private static ContextMenuInfoType DecodeContextMenuType(string type)
        {
            switch (type)
            {
                case "MenuAction":
                    return ContextMenuInfoType.Item;
                case "Separator":
                    return ContextMenuInfoType.Separator;
                case "SubMenu":
                    return ContextMenuInfoType.SubItem;
                default:
                    return ContextMenuInfoType.Separator;
            }
        }

        /// <summary>
        /// Maps an element name to a column type. Unknown names become text columns.
        /// </summary>
        private static ColumnType DecodeColumnDefinitionType(string type)
        {
            switch (type)
            {
                case "IntegerDefinition":
                    return ColumnType.IntegerDefinition;
                case "ComboDefinition":
                    return ColumnType.ComboDefinition;
                case "TextDefinition":
                    return ColumnType.TextDefinition;
                case "DecimalDefinition":
                    return ColumnType.DecimalDefinition;
                case "DateDefinition":
                    return ColumnType.DateDefinition;
                case "DoubleDefinition":
                    return ColumnType.DoubleDefinition;
                case "BooleanDefinition":
                    return ColumnType.BooleanDefinition;
                case "CodeDefinition":
                    return ColumnType.CodeDefinition;
                case "ModalDefinition":
                    return ColumnType.ModalDefinition;
                case "ActionDefinition":
                    return ColumnType.ActionDefinition;
                case "TimeDefinition":
                    return ColumnType.TimeDefinition;
                default:
                    return ColumnType.TextDefinition;
            }
        }


        /// <summary>
        /// Queues a handle that the next completed change event will signal, whatever that event's
        /// outcome. Each handle is signalled once and removed, so a caller waiting for further
        /// changes must register again. Run does not signal handles.
        /// </summary>
        public void RegisterEventWaitHandler(EventWaitHandle ewh)
        {
            mRegisteredEventWaitHandle.Enqueue(ewh);
        }

        /// <summary>
        /// Drains the queue and sets every handle it dequeues. Handles registered while the loop
        /// runs may be signalled in the same pass.
        /// </summary>
        public void NotifyToRegisteredEventWaitHandler()
        {
            EventWaitHandle evh = null;
            while (!mRegisteredEventWaitHandle.IsEmpty)
            {
                evh = null;
                if (mRegisteredEventWaitHandle.TryDequeue(out evh))
                {
                    evh.Set();
                }
            }
        }
    }
}
