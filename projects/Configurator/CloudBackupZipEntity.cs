/*
 * Holds the settings for a zipped cloud backup action as a data-contract entity that raises change
 * notifications. Each backed field is exposed through a property whose setter raises a changing
 * notification, stores the value and then raises a changed notification. The setter does nothing
 * when the new value equals the old one. FileName is not stored; it is derived from
 * ExistingDBSource on every read. The constructor seeds the password and the timeout, while
 * ZippedApplicationDB and FilePart are plain auto-properties, so assigning them raises no
 * notifications.
 */
namespace Configurator {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Pellarex.EstroAF.Core;
    using System.Data;
    

    /// <summary>
    /// The namespace fixes the XML names DataContractSerializer uses for the members marked
    /// DataMember, and KnownType lets the serializer accept a DataTable in a member whose declared
    /// type is a base type of it.
    /// </summary>
    [
    DataContract(Namespace="http://www.pellarex.it/entity")]
    [KnownType(typeof(DataTable))]
    public class CloudBackupZipEntity : AbstractActionViewEntity {
        
        /// <summary>
        /// String fields start as null and mTimeout as 0 until the constructor or a setter assigns
        /// them.
        /// </summary>
        private string mCloudImportLogTable;
        private string mExistingDBSource;
        private int mTimeout;
        private string mSysRelease;
        private string mCreateDatabase;
        private string mCreateServer;
        private string mCreateUser;
        private string mCreatePassword;
        
        /// <summary>
        /// Assigns through the properties rather than the fields, so both assignments raise
        /// notifications: the password goes from null to an empty string and the timeout from 0 to
        /// 30.
        /// </summary>
        public CloudBackupZipEntity() {
            this.CreatePassword = string.Empty;
            this.Timeout = 30;
        }

        /// <summary>
        /// Has no DataMember attribute, so it is recomputed from the current ExistingDBSource
        /// instead of being serialized; "Main" gives "Main.zip", and a null source gives ".zip"
        /// because concatenating null yields an empty string.
        /// </summary>
        public string FileName {
            get {
                return mExistingDBSource + ".zip";
            }
        }

        [DataMember()]
        public string CloudImportLogTable {
            get {
                return this.mCloudImportLogTable;
            }
            set {
                // The string != operator compares contents, so assigning an equal string raises
                // nothing; the changing event fires while the old value is still stored and the
                // changed event fires after the new one is in place.
                if ((this.mCloudImportLogTable != value)) {
                    this.RaiseNotifyPropertyChanging("CloudImportLogTable");
                    this.mCloudImportLogTable = value;
                    this.RaiseNotifyPropertyChanged("CloudImportLogTable");
                }
            }
        }
        
        /// <summary>
        /// Required marks this property as required; CreateDatabase, CreateServer and CreateUser
        /// carry the same mark, while CreatePassword does not and starts as an empty string.
        /// </summary>
        [Required()]
        [DataMember()]
        public string ExistingDBSource {
            get {
                return this.mExistingDBSource;
            }
            set {
                if ((this.mExistingDBSource != value)) {
                    this.RaiseNotifyPropertyChanging("ExistingDBSource");
                    this.mExistingDBSource = value;
                    this.RaiseNotifyPropertyChanged("ExistingDBSource");
                }
            }
        }
        
        [DataMember()]
        public int Timeout {
            get {
                return this.mTimeout;
            }
            set {
                if ((this.mTimeout != value)) {
                    this.RaiseNotifyPropertyChanging("Timeout");
                    this.mTimeout = value;
                    this.RaiseNotifyPropertyChanged("Timeout");
                }
            }
        }
        
        [DataMember()]
        public string SysRelease {
            get {
                return this.mSysRelease;
            }
            set {
                if ((this.mSysRelease != value)) {
                    this.RaiseNotifyPropertyChanging("SysRelease");
                    this.mSysRelease = value;
                    this.RaiseNotifyPropertyChanged("SysRelease");
                }
            }
        }
        
        [Required()]
        [DataMember()]
        public string CreateDatabase {
            get {
                return this.mCreateDatabase;
            }
            set {
                if ((this.mCreateDatabase != value)) {
                    this.RaiseNotifyPropertyChanging("CreateDatabase");
                    this.mCreateDatabase = value;
                    this.RaiseNotifyPropertyChanged("CreateDatabase");
                }
            }
        }
        
        [Required()]
        [DataMember()]
        public string CreateServer {
            get {
                return this.mCreateServer;
            }
            set {
                if ((this.mCreateServer != value)) {
                    this.RaiseNotifyPropertyChanging("CreateServer");
                    this.mCreateServer = value;
                    this.RaiseNotifyPropertyChanged("CreateServer");
                }
            }
        }
        
        [Required()]
        [DataMember()]
        public string CreateUser {
            get {
                return this.mCreateUser;
            }
            set {
                if ((this.mCreateUser != value)) {
                    this.RaiseNotifyPropertyChanging("CreateUser");
                    this.mCreateUser = value;
                    this.RaiseNotifyPropertyChanged("CreateUser");
                }
            }
        }
        
        [DataMember()]
        public string CreatePassword {
            get {
                return this.mCreatePassword;
            }
            set {
                if ((this.mCreatePassword != value)) {
                    this.RaiseNotifyPropertyChanging("CreatePassword");
                    this.mCreatePassword = value;
                    this.RaiseNotifyPropertyChanged("CreatePassword");
                }
            }
        }

        /// <summary>
        /// Auto-property, so assignments skip the changing and changed notifications the backed
        /// properties raise, yet it is still serialized as a data member.
        /// </summary>
        [DataMember()]
        public string ZippedApplicationDB
        {
            get; set;
        }

        [DataMember()]
        public BinaryFileEntity FilePart { get; set; }

        /// <summary>
        /// Adds nothing to messageList, so this override contributes no messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
        }
    }
}
