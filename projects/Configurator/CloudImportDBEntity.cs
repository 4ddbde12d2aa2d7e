/*
 * Gathers the parameters for importing a database. The source side is described by the Existing
 * properties and the FromDBSource properties, and the target either by a new entry (NewDBSource,
 * NewDescription and the To properties) or by an existing DBSource. FileName and CreateNew are
 * derived from these values. Neither is serialized. The chunked payload travels in FilePart,
 * ZippedApplicationDB and ServerTMPDirectory. OnIsValid requires exactly one of NewDBSource and
 * ExistingDBSource. It collects field-tagged messages for the missing target and source settings,
 * and stops early only when that either-or rule fails.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(DataTable))]
    public class CloudImportDBEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// The initializer gives a new entity an empty table list rather than null.
        /// </summary>
        [DataMember()]
        public List<string> TableList { get; set; } = new List<string>();

        #region Costructor
        /// <summary>
        /// The constructor starts both passwords as empty strings rather than null and sets Timeout
        /// to 30. All three go through the setters, so each raises its notifications.
        /// </summary>
        public CloudImportDBEntity()
        {
            ExistingPassword = string.Empty;
            PasswordTo = string.Empty;
            Timeout = 30;
        }
        #endregion

        #region public Properties
        /// <summary>
        /// EnableCreateNewDatabase is an auto-property, so changing it raises no notifications and
        /// OnIsValid does not read it.
        /// </summary>
        [DataMember()]
        public bool EnableCreateNewDatabase { get; set; }

        [DataMember()]
        public string CloudImportLogTable
        {
            get { return mCloudImportLogTable; }
            set
            {
                if (mCloudImportLogTable != value)
                {
                    RaiseNotifyPropertyChanging("CloudImportLogTable");
                    mCloudImportLogTable = value;
                    RaiseNotifyPropertyChanged("CloudImportLogTable");
                }
            }
        }

        /// <summary>
        /// FileName is computed and not serialized. ExistingDBSource wins when it has any
        /// non-whitespace text. For example, "X01" gives "X01.zip". With ExistingDBSource "  " and
        /// ExistingDatabase "db1", the result is "db1.zip". If both are null, the result is ".zip".
        /// </summary>
        public string FileName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(mExistingDBSource))
                {
                    return $"{mExistingDBSource}.zip";
                }
                return $"{mExistingDatabase}.zip";
            }
        }

        /// <summary>
        /// CreateNew is true exactly when DatabaseTo holds non-whitespace text. It does not look at
        /// NewDBSource or EnableCreateNewDatabase.
        /// </summary>
        public bool CreateNew
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DatabaseTo))
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region DataMember Properties
        [DataMember()]
        public string ExistingDBSource
        {
            get { return mExistingDBSource; }
            set
            {
                if (mExistingDBSource != value)
                {
                    RaiseNotifyPropertyChanging("ExistingDBSource");
                    mExistingDBSource = value;
                    RaiseNotifyPropertyChanged("ExistingDBSource");
                }
            }
        }
        /// <summary>
        /// Timeout holds the value 30 unless it is set otherwise. Nothing in this class checks its
        /// range.
        /// </summary>
        [DataMember()]
        public int Timeout
        {
            get { return mTimeout; }
            set
            {
                if (mTimeout != value)
                {
                    RaiseNotifyPropertyChanging("Timeout");
                    mTimeout = value;
                    RaiseNotifyPropertyChanged("Timeout");
                }
            }
        }
        [DataMember()]
        public string SysRelease
        {
            get { return mSysRelease; }
            set
            {
                if (mSysRelease != value)
                {
                    RaiseNotifyPropertyChanging("SysRelease");
                    mSysRelease = value;
                    RaiseNotifyPropertyChanged("SysRelease");
                }
            }
        }
        /// <summary>
        /// The four FromDBSource properties are only stored and notified. Validation does not check
        /// them.
        /// </summary>
        [DataMember()]
        public string DatabaseFromDBSource
        {
            get { return mDatabaseFromDBSource; }
            set
            {
                if (mDatabaseFromDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DatabaseFromDBSource");
                    mDatabaseFromDBSource = value;
                    RaiseNotifyPropertyChanged("DatabaseFromDBSource");
                }
            }
        }
        [DataMember()]
        public string ServerFromDBSource
        {
            get { return mServerFromDBSource; }
            set
            {
                if (mServerFromDBSource != value)
                {
                    RaiseNotifyPropertyChanging("ServerFromDBSource");
                    mServerFromDBSource = value;
                    RaiseNotifyPropertyChanged("ServerFromDBSource");
                }
            }
        }
        [DataMember()]
        public string UserFromDBSource
        {
            get { return mUserFromDBSource; }
            set
            {
                if (mUserFromDBSource != value)
                {
                    RaiseNotifyPropertyChanging("UserFromDBSource");
                    mUserFromDBSource = value;
                    RaiseNotifyPropertyChanged("UserFromDBSource");
                }
            }
        }
        [DataMember()]
        public string PasswordFromDBSource
        {
            get { return mPasswordFromDBSource; }
            set
            {
                if (mPasswordFromDBSource != value)
                {
                    RaiseNotifyPropertyChanging("PasswordFromDBSource");
                    mPasswordFromDBSource = value;
                    RaiseNotifyPropertyChanged("PasswordFromDBSource");
                }
            }
        }
        [DataMember()]
        public string ExistingDatabase
        {
            get { return mExistingDatabase; }
            set
            {
                if (mExistingDatabase != value)
                {
                    RaiseNotifyPropertyChanging("ExistingDatabase");
                    mExistingDatabase = value;
                    RaiseNotifyPropertyChanged("ExistingDatabase");
                }
            }
        }
        [DataMember()]
        public string ExistingServer
        {
            get { return mExistingServer; }
            set
            {
                if (mExistingServer != value)
                {
                    RaiseNotifyPropertyChanging("ExistingServer");
                    mExistingServer = value;
                    RaiseNotifyPropertyChanged("ExistingServer");
                }
            }
        }
        [DataMember()]
        public string ExistingUser
        {
            get { return mExistingUser; }
            set
            {
                if (mExistingUser != value)
                {
                    RaiseNotifyPropertyChanging("ExistingUser");
                    mExistingUser = value;
                    RaiseNotifyPropertyChanged("ExistingUser");
                }
            }
        }
        [DataMember()]
        public string ExistingPassword
        {
            get { return mExistingPassword; }
            set
            {
                if (mExistingPassword != value)
                {
                    RaiseNotifyPropertyChanging("ExistingPassword");
                    mExistingPassword = value;
                    RaiseNotifyPropertyChanged("ExistingPassword");
                }
            }
        }

        /// <summary>
        /// A non-empty NewDBSource selects the new-target branch of OnIsValid.
        /// </summary>
        [DataMember()]
        public string NewDBSource
        {
            get { return mNewDBSource; }
            set
            {
                if (mNewDBSource != value)
                {
                    RaiseNotifyPropertyChanging("NewDBSource");
                    mNewDBSource = value;
                    RaiseNotifyPropertyChanged("NewDBSource");
                }
            }
        }
        [DataMember()]
        public string NewDescription
        {
            get { return mNewDescription; }
            set
            {
                if (mNewDescription != value)
                {
                    RaiseNotifyPropertyChanging("NewDescription");
                    mNewDescription = value;
                    RaiseNotifyPropertyChanged("NewDescription");
                }
            }
        }
        /// <summary>
        /// DatabaseTo also drives CreateNew, so setting it switches that flag without a separate
        /// notification for CreateNew.
        /// </summary>
        [DataMember()]
        public string DatabaseTo
        {
            get { return mDatabaseTo; }
            set
            {
                if (mDatabaseTo != value)
                {
                    RaiseNotifyPropertyChanging("DatabaseTo");
                    mDatabaseTo = value;
                    RaiseNotifyPropertyChanged("DatabaseTo");
                }
            }
        }
        [DataMember()]
        public string ServerTo
        {
            get { return mServerTo; }
            set
            {
                if (mServerTo != value)
                {
                    RaiseNotifyPropertyChanging("ServerTo");
                    mServerTo = value;
                    RaiseNotifyPropertyChanged("ServerTo");
                }
            }
        }
        [DataMember()]
        public string UserTo
        {
            get { return mUserTo; }
            set
            {
                if (mUserTo != value)
                {
                    RaiseNotifyPropertyChanging("UserTo");
                    mUserTo = value;
                    RaiseNotifyPropertyChanged("UserTo");
                }
            }
        }
        [DataMember()]
        public string PasswordTo
        {
            get { return mPasswordTo; }
            set
            {
                if (mPasswordTo != value)
                {
                    RaiseNotifyPropertyChanging("PasswordTo");
                    mPasswordTo = value;
                    RaiseNotifyPropertyChanged("PasswordTo");
                }
            }
        }

        /// <summary>
        /// These three are auto-properties with no change notifications, unlike the fields above.
        /// </summary>
        [DataMember()]
        public string ZippedApplicationDB { get; set; }

        [DataMember()]
        public string ServerTMPDirectory { get; set; }

        [DataMember()]
        public BinaryFileEntity FilePart { get; set; }
        #endregion
        #region validate
        protected override void OnIsValid(MessageList messageList)
        {
            // Checks use IsNullOrEmpty, so a value made only of spaces counts as set here.
            if (!string.IsNullOrEmpty(NewDBSource))
            {
                // When both NewDBSource and ExistingDBSource are given, only this untagged message
                // is added and every later check is skipped.
                if (!string.IsNullOrEmpty(ExistingDBSource))
                {
                    messageList.Add(new MessageItem("Definire le impostazioni o per una nuova Azienda o per una esistente", -1));
                    return;
                }

                // EntityHelper.CheckPrimaryKey decides which characters are acceptable. A failure
                // adds a message tagged "NewDBSource".
                if (!EntityHelper.CheckPrimaryKey(NewDBSource))
                {
                    messageList.Add(new MessageItem("Chiave primaria contiene caratteri non validi!", -1, "NewDBSource"));
                }
                // These target checks are not exclusive, so every missing field adds its own
                // message. For example, with NewDescription and DatabaseTo empty and the rest
                // filled in, exactly two messages are added. PasswordTo is not checked.
                if (string.IsNullOrEmpty(NewDescription))
                {
                    messageList.Add(new MessageItem("Definire una descrizione per la nuova Azienda", -1, "NewDescription"));
                }
                if (string.IsNullOrEmpty(ServerTo))
                {
                    messageList.Add(new MessageItem("Definire il server di destinazione per la nuova Aziedna", -1, "ServerTo"));
                }
                if (string.IsNullOrEmpty(DatabaseTo))
                {
                    messageList.Add(new MessageItem("Definire il nome del database per la nuova Aziedna", -1, "DatabaseTo"));
                }
                if (string.IsNullOrEmpty(UserTo))
                {
                    messageList.Add(new MessageItem("Definire l'utente del server database per la nuova Aziedna", -1, "UserTo"));
                }
            }
            else
            {
                // When neither NewDBSource nor ExistingDBSource is given, one untagged message is
                // added and the source checks are skipped.
                if (string.IsNullOrEmpty(ExistingDBSource))
                {
                    messageList.Add(new MessageItem("Definire le impostazioni o per una nuova Azienda o per una esistente", -1));
                    return;
                }
            }

            // The source server, database and user are checked on both paths. ExistingPassword is
            // not checked.
            if (string.IsNullOrEmpty(ExistingServer))
            {
                messageList.Add(new MessageItem("Definire il server di origine", -1, "ExistingServer"));
            }
            if (string.IsNullOrEmpty(ExistingDatabase))
            {
                messageList.Add(new MessageItem("Definire il nome del database di origine", -1, "ExistingDatabase"));
            }
            if (string.IsNullOrEmpty(ExistingUser))
            {
                messageList.Add(new MessageItem("Definire l'utente del server database di origine", -1, "ExistingUser"));
            }
        }
        #endregion
        #region private member
        /// <summary>
        /// These are the backing fields of the notifying properties. The auto-properties keep their
        /// own hidden fields.
        /// </summary>
        private string mCloudImportLogTable;
        private string mExistingDBSource;
        private int mTimeout;
        private string mSysRelease;
        private string mDatabaseFromDBSource;
        private string mServerFromDBSource;
        private string mUserFromDBSource;
        private string mPasswordFromDBSource;
        private string mExistingDatabase;
        private string mExistingServer;
        private string mExistingUser;
        private string mExistingPassword;
        private string mNewDBSource;
        private string mNewDescription;
        private string mDatabaseTo;
        private string mServerTo;
        private string mUserTo;
        private string mPasswordTo;
        #endregion
    }
}
