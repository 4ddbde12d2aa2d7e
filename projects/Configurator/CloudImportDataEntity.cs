/*
 * Holds the settings for importing cloud data as a data-contract entity that raises change
 * notifications. The target is described by the existing data source, database, server, user and
 * password, plus an optional source database id and a server temporary directory. Each backed
 * property raises a changing notification, stores the value and raises a changed notification, and
 * does nothing when the value is unchanged. FileName is derived from ExistingDBSource on every
 * read, and the constructor seeds the password and timeout. ZippedApplicationDB,
 * ServerTMPDirectory and FilePart are auto-properties without notifications.
 */
namespace Configurator {
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.Data;
    








    /// <summary>
    /// The namespace fixes the XML names DataContractSerializer uses for the DataMember properties,
    /// and KnownType lets a DataTable be accepted where a member's declared type is a base type of
    /// it.
    /// </summary>
    [
    DataContract(Namespace="http://www.pellarex.it/entity")]
    [KnownType(typeof(DataTable))]
    public class CloudImportDataEntity : AbstractActionViewEntity {
        
        private string mCloudImportLogTable;
        /// <summary>
        /// String fields start as null and mTimeout as 0 until the constructor or a setter assigns
        /// them.
        /// </summary>
        private string mExistingDBSource;
        private int mTimeout;
        private string mSysRelease;
        private string mExistingDatabase;
        private string mExistingServer;
        private string mExistingUser;
        private string mExistingPassword;
        private string mSourceIdDatabase;
        
        /// <summary>
        /// Assigns through the properties, so each assignment raises notifications:
        /// ExistingPassword goes from null to an empty string and Timeout from 0 to 30.
        /// </summary>
        public CloudImportDataEntity() {
            this.ExistingPassword = string.Empty;
			this.Timeout = 30;
        }

        /// <summary>
        /// Not a data member and not stored; "Main" as ExistingDBSource gives "Main.zip", and a
        /// null source gives ".zip" because concatenating null yields an empty string.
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
                // String != compares contents, so an equal value raises nothing; the changing
                // event fires before the field changes and the changed event after.
                if ((this.mCloudImportLogTable != value)) {
                    this.RaiseNotifyPropertyChanging("CloudImportLogTable");
                    this.mCloudImportLogTable = value;
                    this.RaiseNotifyPropertyChanged("CloudImportLogTable");
                }
            }
        }
        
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
        
        /// <summary>
        /// ExistingDatabase, ExistingServer and ExistingUser are marked Required together with
        /// ExistingDBSource, while ExistingPassword, SysRelease, SourceIdDatabase and
        /// CloudImportLogTable carry no such mark.
        /// </summary>
        [Required()]
        [DataMember()]
        public string ExistingDatabase {
            get {
                return this.mExistingDatabase;
            }
            set {
                if ((this.mExistingDatabase != value)) {
                    this.RaiseNotifyPropertyChanging("ExistingDatabase");
                    this.mExistingDatabase = value;
                    this.RaiseNotifyPropertyChanged("ExistingDatabase");
                }
            }
        }
        
        [Required()]
        [DataMember()]
        public string ExistingServer {
            get {
                return this.mExistingServer;
            }
            set {
                if ((this.mExistingServer != value)) {
                    this.RaiseNotifyPropertyChanging("ExistingServer");
                    this.mExistingServer = value;
                    this.RaiseNotifyPropertyChanged("ExistingServer");
                }
            }
        }
        
        [Required()]
        [DataMember()]
        public string ExistingUser {
            get {
                return this.mExistingUser;
            }
            set {
                if ((this.mExistingUser != value)) {
                    this.RaiseNotifyPropertyChanging("ExistingUser");
                    this.mExistingUser = value;
                    this.RaiseNotifyPropertyChanged("ExistingUser");
                }
            }
        }
        
        [DataMember()]
        public string ExistingPassword {
            get {
                return this.mExistingPassword;
            }
            set {
                if ((this.mExistingPassword != value)) {
                    this.RaiseNotifyPropertyChanging("ExistingPassword");
                    this.mExistingPassword = value;
                    this.RaiseNotifyPropertyChanged("ExistingPassword");
                }
            }
        }
        
        /// <summary>
        /// Stays null unless a caller assigns it, since the constructor does not set it.
        /// </summary>
        [DataMember()]
        public string SourceIdDatabase {
            get {
                return this.mSourceIdDatabase;
            }
            set {
                if ((this.mSourceIdDatabase != value)) {
                    this.RaiseNotifyPropertyChanging("SourceIdDatabase");
                    this.mSourceIdDatabase = value;
                    this.RaiseNotifyPropertyChanged("SourceIdDatabase");
                }
            }
        }

        /// <summary>
        /// ZippedApplicationDB, ServerTMPDirectory and FilePart are auto-properties, so setting
        /// them raises no changing or changed notifications, though all three are serialized.
        /// </summary>
        [DataMember()]
        public string ZippedApplicationDB
        {
            get; set;
        }

        [DataMember()]
        public string ServerTMPDirectory { get; set; }

        [DataMember()]
        public BinaryFileEntity FilePart { get; set; }

        /// <summary>
        /// Adds nothing to messageList, so this override contributes no messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
        }


		
	}
}
