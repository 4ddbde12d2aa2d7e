/*
 * Holds the server-side definition of one online database source. It covers connection details
 * (server, database, user and password string), an enable flag, a Power BI workspace and script
 * version, a command timeout, sync settings, and the state of a recurring long task. Notifying
 * setters check for a change before raising. DBSource, CommandTimeout and ForceUpdateStructure
 * raise only changed, and the auto-properties raise nothing.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class OnlineDBSourceEntity : AbstractUpdatableEntity
    {

        /// <summary>
        /// Only chains to the base constructor, so every field starts at its default: dates are
        /// DateTime.MinValue, numbers zero and strings null.
        /// </summary>
        public OnlineDBSourceEntity()
            : base()
        {
        }

        private string mCloudDBSource;
        [DataMember]
        [Column("DBSource")]
        public string DBSource
        {
            get { return mCloudDBSource; }
            set
            {
                if (mCloudDBSource != value)
                {
                    mCloudDBSource = value;
                    this.RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }

        private string mLocalDBSource;
        [DataMember]
        [Column(Name = "LocalDBSource")]
        public string LocalDBSource
        {
            get { return mLocalDBSource; }
            set
            {
                if (mLocalDBSource != value)
                {
                    this.RaiseNotifyPropertyChanging("LocalDBSource");
                    mLocalDBSource = value;
                    this.RaiseNotifyPropertyChanged("LocalDBSource");
                }
            }
        }

        /// <summary>
        /// Server, DatabaseName, User, CryptedPassword, Enabled and PbiWorkspaceId are plain
        /// auto-properties: they are serialized and column-mapped, but changing them raises no
        /// notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Server")]
        public string Server { get; set; }

        [DataMember]
        [Column(Name = "Db")]
        public string DatabaseName { get; set; }
        [DataMember]
        [Column(Name = "UserID")]
        public string User { get; set; }
        /// <summary>
        /// Stored exactly as assigned; this class does no encryption or decryption.
        /// </summary>
        [Column(Name = "Password")]
        [DataMember]
        public string CryptedPassword { get; set; }
        
        [DataMember]
        [Column(Name = "Enabled")]
        public bool Enabled { get; set; }
        
        /// <summary>
        /// Workspace ID is kept as a string, with no format check.
        /// </summary>
        [DataMember]
        [Column(Name = "PbiWorkspaceId")]
        public string PbiWorkspaceId { get; set; }

        private int mCommandTimeout;
        [DataMember]
        [Column("CommandTimeout")]
        public int CommandTimeout
        {
            get { return mCommandTimeout; }
            set
            {
                if (mCommandTimeout != value)
                {
                    mCommandTimeout = value;
                    this.RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }

        private bool mForceUpdateStructure;
        [DataMember]
        [Column("ForceUpdateStructure")]
        public bool ForceUpdateStructure
        {
            get { return mForceUpdateStructure; }
            set
            {
                if (mForceUpdateStructure != value)
                {
                    mForceUpdateStructure = value;
                    this.RaiseNotifyPropertyChanged("ForceUpdateStructure");
                }
            }
        }

        /// <summary>
        /// The name says UTC, but nothing here converts or checks DateTime.Kind. Equality compares
        /// ticks only, so a local value with the same ticks as the stored UTC value is treated as
        /// unchanged.
        /// </summary>
        private DateTime mLastSyncUtcDate;
        [DataMember]
        [Column(Name = "LastSyncUtcDate")]
        public DateTime LastSyncUtcDate
        {
            get { return mLastSyncUtcDate; }
            set
            {
                if (mLastSyncUtcDate != value)
                {
                    this.RaiseNotifyPropertyChanging("LastSyncUtcDate");
                    mLastSyncUtcDate = value;
                    this.RaiseNotifyPropertyChanged("LastSyncUtcDate");

                }
            }
        }

        /// <summary>
        /// Online record ID, 0 until assigned; setting 0 on a fresh object raises nothing because
        /// it matches the default.
        /// </summary>
        private int mIdOnline;
        [DataMember]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get { return mIdOnline; }
            set
            {
                if (mIdOnline != value)
                {
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    mIdOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");

                }
            }
        }

        private int mSyncYears;
        [DataMember]
        [Column(Name = "SyncYears")]
        public int SyncYears
        {
            get { return mSyncYears; }
            set
            {
                // No range check: zero or negative year counts are stored as given.
                if (mSyncYears != value)
                {
                    this.RaiseNotifyPropertyChanging("SyncYears");
                    mSyncYears = value;
                    this.RaiseNotifyPropertyChanged("SyncYears");
                }
            }
        }

        /// <summary>
        /// Kept as a single string; this class does not parse it into separate entries.
        /// </summary>
        private string mSyncObjectToExclude;
        [DataMember]
        [Column(Name = "SyncObjectToExclude")]
        public string SyncObjectToExclude
        {
            get { return mSyncObjectToExclude; }
            set
            {
                if (mSyncObjectToExclude != value)
                {
                    this.RaiseNotifyPropertyChanging("SyncObjectToExclude");
                    mSyncObjectToExclude = value;
                    this.RaiseNotifyPropertyChanged("SyncObjectToExclude");
                }
            }
        }

        private int mLongTaskFreq;
        [DataMember]
        [Column(Name="LongTaskFreq")]
        public int LongTaskFreq
        {
            get { return mLongTaskFreq; }
            set
            {
                if (mLongTaskFreq != value)
                {
                    this.RaiseNotifyPropertyChanging("LongTaskFreq");
                    mLongTaskFreq = value;
                    this.RaiseNotifyPropertyChanged("LongTaskFreq");
                }
            }
        }

        /// <summary>
        /// LongTaskFreq, LongTaskLastRun and LongTaskLastError hold the long task's frequency
        /// value, last run time and last error text. Each is stored and notified on its own, so
        /// updating one leaves the others untouched.
        /// </summary>
        private DateTime mLongTaskLastRun;
        [DataMember]
        [Column(Name="LongTaskLastRun")]
        public DateTime LongTaskLastRun
        {
            get { return mLongTaskLastRun; }
            set
            {
                if (mLongTaskLastRun != value)
                {
                    this.RaiseNotifyPropertyChanging("LongTaskLastRun");
                    mLongTaskLastRun = value;
                    this.RaiseNotifyPropertyChanged("LongTaskLastRun");
                }
            }
        }

        private string mLongTaskLastError;
        [DataMember]
        [Column(Name="LongTaskLastError")]
        public string LongTaskLastError
        {
            get { return mLongTaskLastError; }
            set
            {
                // A null or empty string is stored like any other value; only an exact repeat of
                // the current text is ignored.
                if (mLongTaskLastError != value)
                {
                    this.RaiseNotifyPropertyChanging("LongTaskLastError");
                    mLongTaskLastError = value;
                    this.RaiseNotifyPropertyChanged("LongTaskLastError");
                }
            }
        }
        /// <summary>
        /// Column-mapped but without DataMember, so serialization drops it and a deserialized copy
        /// holds 0. As an auto-property, it raises no notifications.
        /// </summary>
        [Column(Name = "PBIScriptVersion")]
        public int PowerBIScriptVersion { get; set; }

    }
}
