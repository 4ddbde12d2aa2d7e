/*
 * Holds the settings for restoring a database backup, either as a new source described by the base
 * class fields or onto an existing source named by ExistingDBSource. Both classes keep each value
 * in a private field. Each setter raises a changing notification, assigns the value, then raises a
 * changed notification, and does so only when the new value differs. Every property is a data
 * member, so the whole entity travels through the data contract. Validation runs through the
 * OnIsValid overrides: the derived one first demands exactly one of DBSource and ExistingDBSource,
 * then calls the base check and adds the required-field errors for the mode chosen.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
  /// <summary>
  /// Classe RestoreDBSource
  /// </summary>
  [DataContract()]
  public class RestoreDBSourceEntity : RestoreDBSourceBaseEntity
  {
		#region private memeber

    /// <summary>
    /// Backing fields for the values used when restoring onto an existing source; they are only
    /// reached through the matching properties below, so notifications stay consistent.
    /// </summary>
    string mExistingBackupFile;
    string mExistingBackupPath;
    string mExistingDataPath;
    string mExistingDatabase;
    string mExistingUser;
    string mExistingServer;
    string mExistingPassword;
    /// <summary>
    /// Backs ExistingDBSource; its emptiness decides which validation branch OnIsValid follows.
    /// </summary>
    string mExistingDBsource;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves every Existing field null; the base constructor still sets Password.
    /// </summary>
    public RestoreDBSourceEntity()
    {

		}

  #endregion

  #region Properties


    /// <summary>
    /// The setter below compares with the stored string by value, so assigning the same text twice
    /// raises no notifications.
    /// </summary>
    [DataMember()]
    public string ExistingBackupFile
    {
      get { return mExistingBackupFile; }
      set
      {
        if (mExistingBackupFile != value)
        {
          // The changing notification is raised before the field changes, so a listener still
          // reads the old value; the changed notification follows the assignment.
          this.RaiseNotifyPropertyChanging("ExistingBackupFile");
          mExistingBackupFile = value;
          this.RaiseNotifyPropertyChanged("ExistingBackupFile");
        }
      }
    }


    [DataMember()]
    public string ExistingBackupPath
    {
      get { return mExistingBackupPath; }
      set
      {
        if (mExistingBackupPath != value)
        {
          this.RaiseNotifyPropertyChanging("ExistingBackupPath");
          mExistingBackupPath = value;
          this.RaiseNotifyPropertyChanged("ExistingBackupPath");
        }
      }
    }

		[DataMember()]
		public string ExistingDataPath
		{
			get { return mExistingDataPath; }
			set
			{
				if (mExistingDataPath != value)
				{
					this.RaiseNotifyPropertyChanging("ExistingDataPath");
					mExistingDataPath = value;
					this.RaiseNotifyPropertyChanged("ExistingDataPath");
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
          this.RaiseNotifyPropertyChanging("ExistingDatabase");
          mExistingDatabase = value;
          this.RaiseNotifyPropertyChanged("ExistingDatabase");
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
          this.RaiseNotifyPropertyChanging("ExistingUser");
          mExistingUser = value;
          this.RaiseNotifyPropertyChanged("ExistingUser");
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
          this.RaiseNotifyPropertyChanging("ExistingServer");
          mExistingServer = value;
          this.RaiseNotifyPropertyChanged("ExistingServer");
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
          this.RaiseNotifyPropertyChanging("ExistingPassword");
          mExistingPassword = value;
          this.RaiseNotifyPropertyChanged("ExistingPassword");
        }
      }
    }

    /// <summary>
    /// The property name passed to the notifications is "ExistingDBSource", which differs in case
    /// from the field name mDExistingDBsource but matches the property.
    /// </summary>
    [DataMember()]
    public string ExistingDBSource
    {
      get { return mExistingDBsource; }
      set
      {
        if (mExistingDBsource != value)
        {
          this.RaiseNotifyPropertyChanging("ExistingDBSource");
          mExistingDBsource = value;
          this.RaiseNotifyPropertyChanged("ExistingDBSource");
        }
      }
    }

    /// <summary>
    /// Plain auto-property: setting it raises no change notifications and OnIsValid does not
    /// inspect it.
    /// </summary>
    [DataMember()]
    public bool DBLimitReached { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Adds errors to messageList instead of throwing, so a caller can collect every problem at
    /// once.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // Both sources empty and both sources filled give the same error, and in either case neither
      // the base check nor the field checks run; for example DBSource "A" with ExistingDBSource
      // "B" yields exactly one message.
      if(string.IsNullOrEmpty(this.DBSource) && string.IsNullOrEmpty(this.ExistingDBSource))
        messageList.Add(new MessageItem("Indicare il nome di una Azienda esistente o di una nuova Azienda", -1, MessageType.Error));
      else if(!string.IsNullOrEmpty(this.DBSource) && !string.IsNullOrEmpty(this.ExistingDBSource))  
        messageList.Add(new MessageItem("Indicare il nome di una Azienda esistente o di una nuova Azienda", -1, MessageType.Error));
      else
      {
        // The base primary key check on DBSource runs in both valid modes, including when only
        // ExistingDBSource is filled.
        base.OnIsValid(messageList);
        // New-source mode: each missing value adds its own error tagged with the property name, so
        // DBSource "A" with empty Database and Server adds two errors here plus any from the base
        // check.
        if (!string.IsNullOrEmpty(this.DBSource))
        {
          if (string.IsNullOrEmpty(this.Database))
            messageList.Add(new MessageItem("Indicare il nome del database", -1, MessageType.Error, new string[] { "Database" }));
          if (string.IsNullOrEmpty(this.Server))
            messageList.Add(new MessageItem("Indicare il nome del server database", -1, MessageType.Error, new string[] { "Server" }));
          if (string.IsNullOrEmpty(this.User))
            messageList.Add(new MessageItem("Indicare l'utente database", -1, MessageType.Error, new string[] { "User" }));
          if (string.IsNullOrEmpty(this.BackupPath))
            messageList.Add(new MessageItem("Indicare il path del file di backup da ripristinare", -1, MessageType.Error, new string[] { "BackupPath" }));
        }
        // Existing-source mode only needs the backup file; the other Existing fields are not
        // checked.
        if (!string.IsNullOrEmpty(this.ExistingDBSource))
        {
          if (string.IsNullOrEmpty(this.ExistingBackupFile))
            messageList.Add(new MessageItem("Indicare il path del file di backup da ripristinare", -1, MessageType.Error, new string[] { "ExistingBackupFile" }));
        }
      }
    }

    #endregion

  }

  /// <summary>
  /// Classe RestoreDBSourceBase
  /// </summary>
  [DataContract()]
  public class RestoreDBSourceBaseEntity : AbstractActionViewEntity
  {
		#region private memeber

    /// <summary>
    /// Backing fields for the new-source settings; each is exposed through a notifying property
    /// below.
    /// </summary>
    string mDBSource;
    string mDescription;
    string mServer;
    string mDatabase;
    string mUser;
    string mPassword;
    /// <summary>
    /// The file path fields are serialized like the rest but none of them is checked by either
    /// OnIsValid.
    /// </summary>
    string mMdfPath;
    string mLdfPath;
    string mBackupFile;
    string mBackupPath;
    string mDataPath;

    #endregion

    #region Constructors

    public RestoreDBSourceBaseEntity()
    {
      // Password starts as an empty string rather than null. Because this runs through the setter,
      // the change notifications are raised during construction.
      this.Password = "";
		}

    #endregion

    #region Properties

    /// <summary>
    /// Get o set DBSource
    /// </summary>
    [DataMember()]
    public string DBSource
    {
      get { return mDBSource; }
      set
      {
        if (mDBSource != value)
        {
          this.RaiseNotifyPropertyChanging("DBSource");
          mDBSource = value;
          this.RaiseNotifyPropertyChanged("DBSource");
        }
      }
    }

    /// <summary>
    /// Get o set Description
    /// </summary>
    [DataMember()]
    public string Description
    {
      get { return mDescription; }
      set
      {
        if (mDescription != value)
        {
          this.RaiseNotifyPropertyChanging("Description");
          mDescription = value;
          this.RaiseNotifyPropertyChanged("Description");
        }
      }
    }

    /// <summary>
    /// Get o set Server
    /// </summary>
    [DataMember()]
    public string Server
    {
      get { return mServer; }
      set
      {
        if (mServer != value)
        {
          this.RaiseNotifyPropertyChanging("Server");
          mServer = value;
          this.RaiseNotifyPropertyChanged("Server");
        }
      }
    }

    /// <summary>
    /// Get o set Database
    /// </summary>
    [DataMember()]
    public string Database
    {
      get { return mDatabase; }
      set
      {
        if (mDatabase != value)
        {
          this.RaiseNotifyPropertyChanging("Database");
          mDatabase = value;
          this.RaiseNotifyPropertyChanged("Database");
        }
      }
    }

    /// <summary>
    /// Get o set User
    /// </summary>
    [DataMember()]
    public string User
    {
      get { return mUser; }
      set
      {
        if (mUser != value)
        {
          this.RaiseNotifyPropertyChanging("User");
          mUser = value;
          this.RaiseNotifyPropertyChanged("User");
        }
      }
    }

    /// <summary>
    /// Get o set Password
    /// </summary>
    [DataMember()]
    [NoTemplate]
    public string Password
    {
      get { return mPassword; }
      set
      {
        if (mPassword != value)
        {
          this.RaiseNotifyPropertyChanging("Password");
          mPassword = value;
          this.RaiseNotifyPropertyChanged("Password");
        }
      }
    }

    /// <summary>
    /// Get o set MdfPath
    /// </summary>
    [DataMember()]
    public string MdfPath
    {
      get { return mMdfPath; }
      set
      {
        if (mMdfPath != value)
        {
          this.RaiseNotifyPropertyChanging("MdfPath");
          mMdfPath = value;
          this.RaiseNotifyPropertyChanged("MdfPath");
        }
      }
    }

    /// <summary>
    /// Get o set LdfPath
    /// </summary>
    [DataMember()]
    public string LdfPath
    {
      get { return mLdfPath; }
      set
      {
        if (mLdfPath != value)
        {
          this.RaiseNotifyPropertyChanging("LdfPath");
          mLdfPath = value;
          this.RaiseNotifyPropertyChanged("LdfPath");
        }
      }
    }

    /// <summary>
    /// Get o set BackupFile
    /// </summary>
    [DataMember()]
    public string BackupFile
    {
      get { return mBackupFile; }
      set
      {
        if (mBackupFile != value)
        {
          this.RaiseNotifyPropertyChanging("BackupFile");
          mBackupFile = value;
          this.RaiseNotifyPropertyChanged("BackupFile");
        }
      }
    }

    /// <summary>
    /// Get o set BackupPath
    /// </summary>
    [DataMember()]
    public string BackupPath
    {
      get { return mBackupPath; }
      set
      {
        if (mBackupPath != value)
        {
          this.RaiseNotifyPropertyChanging("BackupPath");
          mBackupPath = value;
          this.RaiseNotifyPropertyChanged("BackupPath");
        }
      }
    }

    /// <summary>
    /// Get o set DataPath
    /// </summary>
    [DataMember()]
    public string DataPath
    {
      get { return mDataPath; }
      set
      {
        if (mDataPath != value)
        {
          this.RaiseNotifyPropertyChanging("DataPath");
          mDataPath = value;
          this.RaiseNotifyPropertyChanged("DataPath");
        }
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only checks DBSource, so it is also the whole check the derived class gets before adding its
    /// own errors.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // Whether DBSource holds valid characters is decided by EntityHelper.CheckPrimaryKey; on
      // failure the error is tied to the DBSource property.
      if (!EntityHelper.CheckPrimaryKey(this.DBSource))
        messageList.Add(new MessageItem("Chiave primaria contiene caratteri non validi !", -1, "DBSource", MessageType.Error));
    }

    #endregion

	}
}
