/*
 * Models an SDK export package: its metadata, the SDK items, roots and children to include, the
 * uploaded file part and the zip location locally and on the server. The constructor gives the
 * three lists empty instances, and Load replaces them with those of an ImportPackageDTO. Clear
 * resets the package contents but keeps Version, PackageName and PackageDescription. GetXPathQuery
 * turns one SDKItemEntity into an XPath expression that selects its element under /Root by a key
 * attribute chosen from the element name. Each backed property raises changing and changed
 * notifications only on an actual change.
 */
namespace Configurator {
    
    using System;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Pellarex.EstroAF.Core;
    


    
    /// <summary>
    /// ImportSDKEntity derives from this class and reuses its lists, file part and Clear.
    /// </summary>
    [
    DataContract()]
    public class ExportSDKEntity : AbstractActionViewEntity {
        
        private string mVersion;
        
        private string mZipLocalFullPath;
        
        private string mPackageName;
        
        private string mPackageDescription;
        
        /// <summary>
        /// SDKItems, SDKRoots and Children are non-null after construction, though a setter or Load
        /// can still store null in them.
        /// </summary>
        private ObservableList<SDKItemEntity> mSDKItems;
        
        private ObservableList<SDKRootEntity> mSDKRoots;
        
        private ObservableList<SDKItemEntity> mChildren;
        
        private BinaryFileEntity mFilePart;
        
        private string mZipFileOnServer;
        
        /// <summary>
        /// Assigning through the setters raises notifications for each list, since each goes from
        /// null to a new instance.
        /// </summary>
        public ExportSDKEntity() {
            this.SDKItems = new ObservableList<SDKItemEntity>();
            this.SDKRoots = new ObservableList<SDKRootEntity>();
            this.Children = new ObservableList<SDKItemEntity>();
        }

        [DataMember()]
        public string Version {
            get {
                return this.mVersion;
            }
            set {
                if ((this.mVersion != value)) {
                    this.RaiseNotifyPropertyChanging("Version");
                    this.mVersion = value;
                    this.RaiseNotifyPropertyChanged("Version");
                }
            }
        }
        
        [DataMember()]
        public string ZipLocalFullPath {
            get {
                return this.mZipLocalFullPath;
            }
            set {
                if ((this.mZipLocalFullPath != value)) {
                    this.RaiseNotifyPropertyChanging("ZipLocalFullPath");
                    this.mZipLocalFullPath = value;
                    this.RaiseNotifyPropertyChanged("ZipLocalFullPath");
                }
            }
        }
        
        [DataMember()]
        public string PackageName {
            get {
                return this.mPackageName;
            }
            set {
                if ((this.mPackageName != value)) {
                    this.RaiseNotifyPropertyChanging("PackageName");
                    this.mPackageName = value;
                    this.RaiseNotifyPropertyChanged("PackageName");
                }
            }
        }
        
        [DataMember()]
        public string PackageDescription {
            get {
                return this.mPackageDescription;
            }
            set {
                if ((this.mPackageDescription != value)) {
                    this.RaiseNotifyPropertyChanging("PackageDescription");
                    this.mPackageDescription = value;
                    this.RaiseNotifyPropertyChanged("PackageDescription");
                }
            }
        }
        
        [DataMember()]
        public ObservableList<SDKItemEntity> SDKItems {
            get {
                return this.mSDKItems;
            }
            set {
                if ((this.mSDKItems != value)) {
                    this.RaiseNotifyPropertyChanging("SDKItems");
                    this.mSDKItems = value;
                    this.RaiseNotifyPropertyChanged("SDKItems");
                }
            }
        }
        
        [DataMember()]
        public ObservableList<SDKRootEntity> SDKRoots {
            get {
                return this.mSDKRoots;
            }
            set {
                if ((this.mSDKRoots != value)) {
                    this.RaiseNotifyPropertyChanging("SDKRoots");
                    this.mSDKRoots = value;
                    this.RaiseNotifyPropertyChanged("SDKRoots");
                }
            }
        }
        
        /// <summary>
        /// Unlike SDKItems and SDKRoots, Children has no DataMember attribute, so
        /// DataContractSerializer does not carry it with the entity.
        /// </summary>
        public ObservableList<SDKItemEntity> Children {
            get {
                return this.mChildren;
            }
            set {
                if ((this.mChildren != value)) {
                    this.RaiseNotifyPropertyChanging("Children");
                    this.mChildren = value;
                    this.RaiseNotifyPropertyChanged("Children");
                }
            }
        }
        
        [DataMember()]
        public BinaryFileEntity FilePart {
            get {
                return this.mFilePart;
            }
            set {
                if ((this.mFilePart != value)) {
                    this.RaiseNotifyPropertyChanging("FilePart");
                    this.mFilePart = value;
                    this.RaiseNotifyPropertyChanged("FilePart");
                }
            }
        }
        
        [DataMember()]
        public string ZipFileOnServer {
            get {
                return this.mZipFileOnServer;
            }
            set {
                if ((this.mZipFileOnServer != value)) {
                    this.RaiseNotifyPropertyChanging("ZipFileOnServer");
                    this.mZipFileOnServer = value;
                    this.RaiseNotifyPropertyChanged("ZipFileOnServer");
                }
            }
        }

        /// <summary>
        /// Takes the three lists from package with no null check on package or its lists; a null
        /// package throws NullReferenceException, and each property raises notifications only if
        /// the incoming list is a different instance from the current one.
        /// </summary>
        public void Load(ImportPackageDTO package)
        {
            this.SDKItems = package.SDKItems;
            this.SDKRoots = package.SDKRoots;
            this.Children = package.Children;
        }

        /// <summary>
        /// Sets the server zip to null but the local path to an empty string, and gives each list a
        /// fresh empty instance so listeners get a changed notification. Version, PackageName and
        /// PackageDescription are left as they were; being virtual, a subclass can override it to
        /// reset more state.
        /// </summary>
        public virtual void Clear()
        {
            this.ZipFileOnServer = null;
            this.SDKItems = new ObservableList<SDKItemEntity>();
            this.SDKRoots = new ObservableList<SDKRootEntity>();
            this.Children = new ObservableList<SDKItemEntity>();
            this.ZipLocalFullPath = string.Empty;
            this.FilePart = null;
        }

        public string GetXPathQuery(SDKItemEntity item)
        {
            var xPath = "/Root/" + item.Root + "/" + item.ElementName;
            switch (item.ElementName.ToLower())
            {
                case "area":
                    xPath = xPath + "[@CodArea='" + item.Name + "']";
                    break;
                // These fifteen element kinds are all keyed by their Name attribute.
                case "addshortcut":
                case "entitydatainfo":
                case "entitydatainfooverride":
                case "entitydatainfosql":
                case "addpageddata":
                case "addslicersql":
                case "notification":
                case "addslicerenum":
                case "addsliceryear":
                case "dashboardpart":
                case "webservice":
                case "sqlcommand":
                case "executable":
                case "dbsource":
                case "notificationoverride":
                    xPath = xPath + "[@Name='" + item.Name + "']";
                    break;
                case "feed":
                    xPath = xPath + "[@FeedName='" + item.Name + "']";
                    break;
                // An element and its override form share a key attribute, as here with ViewName
                // and below with DataLayerName; pageddataoverride instead uses RowQualifiedName,
                // while addpageddata is keyed by Name.
                case "escodeoverride":
                case "escode":
                    xPath = xPath + "[@ViewName='" + item.Name + "']";
                    break;
                case "localemessage":
                    xPath = xPath + "[@IdMessage='" + item.Name + "']";
                    break;
                case "datalayeroverride":
                case "datalayer":
                    xPath = xPath + "[@DataLayerName='" + item.Name + "']";
                    break;
                case "pageddataoverride":
                    xPath = xPath + "[@RowQualifiedName='" + item.Name + "']";
                    break;
                // Any element name not listed falls back to ItemName; ElementName "Widget" with
                // Name "W" under Root "Parts" gives /Root/Parts/Widget[@ItemName='W'].
                default:
                    xPath = xPath + "[@ItemName='" + item.Name + "']";
                    break;
            }
            return xPath;
        }
    }
}
