using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.ComponentModel;
using UpdateManager.Model;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Model entity passed in from main window to background worker to perform update processing.
    /// </summary>
    public class UpdateEntity: INotifyPropertyChanged
    {
        #region Member Variables
        private WebConfigSettings mSettings;
        private string mSpecifFixMessage;
        private int mSpecificTotalParts;
        private int mSpecificPercentage;
        private string mMessage;
        private int mPercentage;
        private int mTotalParts;
        private bool mPercentageIndeterminate;
        private List<DBSourceEntity> mDBSources;
        private string mRollbackFixMessage;
        /// <summary>
        /// Rollback is allowed by default until something sets this to false.
        /// </summary>
        private bool mCanRollback = true;
        #endregion

        /// <summary>
        /// Class constructor.
        /// </summary>
        public UpdateEntity()
        {
            // Settings are read once here. The path properties below return values from this
            // snapshot, so later configuration edits are not seen by this instance.
            mSettings = SetupHelper.GetWebConfigSettings();
            if (mSettings.AppConfigDB != null)
            {
                // Raises the app config database timeout to at least 300; a configured 120 becomes
                // 300, while 600 is kept. This is skipped when no AppConfigDB is configured.
                mSettings.AppConfigDB.CommandTimeOut = Math.Max(mSettings.AppConfigDB.CommandTimeOut, 300);
            }
            // Starts empty so entries for databases that were already updated can be added without
            // a null check.
            UpdatedDBSourceFailedDB = new List<DBSourceEntity>();
            // This is separate from the AppConfigDB timeout above and always starts at 60,
            // whatever the configuration says. It goes through the property setter, but no handler
            // can be attached yet, so nobody sees the event.
            CommandTimeout = 60;
        }

        #region Public UI Properties
        /// <summary>
        /// Get or set UI control SpecifFixMessage.
        /// </summary>
        public string SpecifFixMessage
        {
            get
            {
                return mSpecifFixMessage;
            }
            set
            {
                // The equality check means assigning the same text again raises no event, so
                // bindings refresh only on a real change. The other notifying setters follow the
                // same rule.
                if (mSpecifFixMessage != value)
                {
                    mSpecifFixMessage = value;
                    RaiseNotifyPropertyChanged("SpecifFixMessage");
                }
            }
        }

        /// <summary>
        /// Get or set UI control SpecificTotalParts.
        /// </summary>
        public int SpecificTotalParts
        {
            get
            {
                return mSpecificTotalParts;
            }
            set
            {
                if (mSpecificTotalParts != value)
                {
                    mSpecificTotalParts = value;
                    RaiseNotifyPropertyChanged("SpecificTotalParts");
                }
            }
        }

        /// <summary>
        /// Get or set UI control SpecificPercentage.
        /// </summary>
        public int SpecificPercentage
        {
            get
            {
                return mSpecificPercentage;
            }
            set
            {
                if (mSpecificPercentage != value)
                {
                    mSpecificPercentage = value;
                    RaiseNotifyPropertyChanged("SpecificPercentage");
                }
            }
        }
        /// <summary>
        /// Get or set UI control Message.
        /// </summary>
        public string Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                if (mMessage != value)
                {                    
                    mMessage = value;
                    RaiseNotifyPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Get or set UI control Percentage.
        /// </summary>
        public int Percentage
        {
            get
            {
                return mPercentage;
            }
            set
            {
                if (mPercentage != value)
                {
                    mPercentage = value;
                    RaiseNotifyPropertyChanged("Percentage");
                }
            }
        }

        /// <summary>
        /// Get or set UI control TotalParts.
        /// </summary>
        public int TotalParts
        {
            get
            {
                return mTotalParts;
            }
            set
            {
                if (mTotalParts != value)
                {
                    mTotalParts = value;
                    RaiseNotifyPropertyChanged("TotalParts");
                }
            }
        }

        /// <summary>
        /// Get or set UI control PercentageIndeterminate.
        /// </summary>
        public bool PercentageIndeterminate
        {
            get
            {
                return mPercentageIndeterminate;
            }
            set
            {
                if (mPercentageIndeterminate != value)
                {
                    mPercentageIndeterminate = value;
                    RaiseNotifyPropertyChanged("PercentageIndeterminate");
                }
            }
        }

        /// <summary>
        /// Get or set allow rollback or not
        /// </summary>
        public bool CanRollback
        {
            get { return mCanRollback; }
            set
            {
                if(mCanRollback != value)
                {
                    mCanRollback = value;
                    RaiseNotifyPropertyChanged("CanRollback");
                }
            }
        }

        /// <summary>
        /// DBSource list from Application.config file.
        /// </summary>
        public List<DBSourceEntity> DBSources
        {
            get { return mDBSources; }
            set
            {
                // This is a reference comparison. Assigning a new list raises the event, but
                // adding to or removing from the current list does not, so the view sees content
                // changes only when a new list is assigned.
                if (mDBSources != value)
                {
                    mDBSources = value;
                    RaiseNotifyPropertyChanged("DBSources");
                }
            }
        }

        /// <summary>
        /// Private backing store; change notification happens only through CommandTimeout.
        /// </summary>
        int mCommandTimeout { get; set; }
        /// <summary>
        /// CommandTimeout for database.
        /// </summary>
        public int CommandTimeout
        {
            get { return mCommandTimeout; }
            set
            {
                if (mCommandTimeout != value)
                {
                    mCommandTimeout = value;
                    RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }
        #endregion

        #region Public Action Properties
        /// <summary>
        /// Specifies type of update action to perform.
        /// </summary>
        public UpdateActionEnum Action { get; set; }

        /// <summary>
        /// Location of the application installation.
        /// </summary>
        public string InstallationDir
        {
            get
            {
                if (mSettings != null)
                {
                    return mSettings.AppSettings["SearchAppDllPath"];
                }
                return null;
            }
        }
        /// <summary>
        /// The location of the ServerFiles folder.
        /// </summary>
        public string ServerFilesDir
        {
            get
            {
                if (mSettings != null)
                {
                    return mSettings.AppSettings["ServerFilesPath"];
                }
                return null;
            }
        }

        /// <summary>
        /// App Config database connection string. For Cloud
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// The SearchEstroDllPath setting from the configuration.
        /// </summary>
        public string SearchEstroDllPath
        {
            get
            {
                if (mSettings != null)
                {
                    return mSettings.AppSettings["SearchEstroDllPath"];
                }
                return null;
            }
        }

        /// <summary>
        /// The location of the Extension folder.
        /// </summary>
        public string ExtensionDir
        {
            get
            {
                if (mSettings != null)
                {
                    return mSettings.AppSettings["ExtensionPath"];
                }
                return null;
            }
        }

        /// <summary>
        /// Checks if environment is multitenant
        /// </summary>
        public bool IsMultiTenant
        {
            get
            {
                // False when settings are missing, the key is absent, or the value is anything but
                // "true" in any letter case. "True" and "TRUE" both enable it.
                return mSettings != null && mSettings.AppSettings.ContainsKey("IsMultiTenant") && mSettings.AppSettings["IsMultiTenant"].ToLower() == "true";
            }
        }
        
        /// <summary>
        /// The location of the AppServer folder under the web root folder.
        /// </summary>
        public string AppServerDir
        {
            get
            {
                // Built from the web root on every read rather than from the configuration, so it
                // does not depend on mSettings being loaded.
                return Path.Combine(SystemHelper.GetWWWRootFolder(), "AppServer");
            }
        }

        /// <summary>
        /// Returns the same DatabaseInfo whose CommandTimeOut the constructor raised, so callers
        /// see the adjusted timeout. It is null when settings were not loaded.
        /// </summary>
        public DatabaseInfo AppConfigDBInfo
        {
            get
            {
                if (mSettings != null)
                {
                    return mSettings.AppConfigDB;
                }
                return null;
            }
        }

        /// <summary>
        /// Indicates if AppConfig has not been updated.
        /// </summary>
        public bool AppConfigNotUpdated
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if DBSourceEntity has been selected before install.
        /// </summary>
        public bool DBSourceSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Timeout for network calls.
        /// </summary>
        public int Timeout
        {
            get;
            set;
        }

        /// <summary>
        /// Remote fix file name.
        /// </summary>
        public string FixFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Remote fix url.
        /// </summary>
        public string FixUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Dir location for archived fix files.
        /// </summary>
        public string ArchiveDir
        {
            get;
            set;
        }
        #endregion

        #region Public Fix Properties
        /// <summary>
        /// Name of new application files to update.
        /// </summary>
        public List<FileEntry> ApplicationFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Name of new app server files to update.
        /// </summary>
        public List<FileEntry> AppServerFiles
        {
            get;
            set;
        }

        /// <summary>
        /// Name of new app server bin files to update.
        /// </summary>
        public List<FileEntry> AppServerBinFiles
        {
            get;
            set;
        }

        /// <summary>
        /// List of sql files to run.
        /// </summary>
        public List<FileEntry> SqlFiles
        {
            get;
            set;
        }

        /// <summary>
        /// The extension file to latest updates for Multi Tenant environments.
        /// </summary>
        public List<FileEntry> ExtensionFiles
        {
            get;
            set;
        }

        /// <summary>
        /// AppConfig DB latest version to apply.
        /// </summary>
        public string AppConfigVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Application DB latest version to apply.
        /// </summary>
        public string ApplicationVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Major number for full version installation.
        /// </summary>
        public int MajorNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Minor number for full version installation.
        /// </summary>
        public int MinorNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Fix number for full version installation.
        /// </summary>
        public int FixNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Invoke specific fix updates if true else invoke latest fixes.
        /// </summary>
        public bool DownloadSpecificFix
        {
            get;
            set;
        }

        /// <summary>
        /// FixInfo to download and retrieve updates from.
        /// </summary>
        public FixInfoEntity SpecificFix
        {
            get;
            set;
        }
        #endregion

        #region Public Options
        /// <summary>
        /// Indicates if update manager should allow prompting the user or run in quiet mode.
        /// </summary>
        public bool QuietMode
        {
            get;
            set;
        }

        /// <summary>
        /// Skip Database operations
        /// </summary>
        public bool SkipDB { get; set; }

        /// <summary>
        /// Specifies if last fix should be installed.
        /// </summary>
        public bool InstallLastFix
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies if AutoUpdate to Cloud
        /// </summary>
        public bool CloudAutoUpdate { get; set; }

        /// <summary>
        /// Indication to install from local package file.
        /// </summary>
        public bool InstallPackage
        {
            get;
            set;
        }

        /// <summary>
        /// Local full path of package file.
        /// </summary>
        public string PackagePath
        {
            get;
            set;
        }
        #endregion

        #region Public Database rollback variables
        /// <summary>
        /// List of application db that already update succeed before factch fail
        /// </summary>
        public List<DBSourceEntity> UpdatedDBSourceFailedDB
        {
            // Collects application databases that were updated before a later failure, so those
            // databases can be rolled back.
            get;
            set;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Used to determine if the IIS Restart Failed.
        /// </summary>
        public bool IISRestartFailed
        {
            get;
            set;
        }

        /// <summary>
        /// Used to determine if the Fix Entity is Valid.
        /// </summary>
        public bool IsFixValid
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set UI control - Rollback Fix Message to display on UI
        /// </summary>
        public string RollbackFixMessage
        {
            get { return mRollbackFixMessage; }
            set
            {
                if (mRollbackFixMessage != value)
                {
                    mRollbackFixMessage = value;
                    RaiseNotifyPropertyChanged("RollbackFixMessage");
                }
            }
        }

        /// <summary>
        /// Indicates if Can Rollback the Fix
        /// </summary>
        public bool CanRollbackFix { get; set; }

        /// <summary>
        /// Get or set RollbackFixFolder on the extraction facade
        /// </summary>
        public string RollbackFixFolder { get; set; }

        /// <summary>
        /// Private backing store for HyperlinkMessage; notification happens only through the public
        /// property.
        /// </summary>
        private string mHyperlinkMessage { get; set; }
        /// <summary>
        /// A variable used to display the rollback list in the Hyperlink Property Pellarex.EstroAF.Utilities.InformationControl
        /// </summary>
        public string HyperlinkMessage
        {
            get { return mHyperlinkMessage; }
            set
            {
                if (mHyperlinkMessage != value)
                {
                    mHyperlinkMessage = value;
                    RaiseNotifyPropertyChanged("HyperlinkMessage");
                }
            }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Events called when any property has changed for two-way binding. 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Virtual so a derived type can extend notification. The name passed must match the
        /// property name exactly, or bound controls will not refresh.
        /// </summary>
        protected virtual void RaiseNotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so property changes raised before the view
            // binds are dropped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
