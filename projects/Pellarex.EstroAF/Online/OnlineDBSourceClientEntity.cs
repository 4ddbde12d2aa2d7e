/*
 * Holds client-side settings for one online record's database source: cloud and local database
 * sources, sync years, database name, command timeout, task frequency, and flags for trigger
 * creation, cancellation and locking. Most setters check for a change and raise changing, then
 * changed. DBSource and CommandTimeout raise only changed, and DatabaseName is a plain
 * auto-property with no notifications.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class OnlineDBSourceClientEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Plain public field, not a data member, so a deserialized copy holds false; assigning it
        /// raises no notification.
        /// </summary>
        public bool RunWithOutNotification;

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

        /// <summary>
        /// Backs DBSource, the value mapped to column DBSource.
        /// </summary>
        private string mCloudDBSource;
        [DataMember]
        [Column("DBSource")]
        public string DBSource
        {
            get { return mCloudDBSource; }
            set
            {
                // Only PropertyChanged fires here, after the store; listeners waiting on
                // PropertyChanging for DBSource receive nothing.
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
        /// Plain int with no range check; zero or negative values are stored as given.
        /// </summary>
        private int mSyncYears;
        [DataMember]
        [Column(Name = "SyncYears")]
        public int SyncYears
        {
            get { return mSyncYears; }
            set
            {
                if (mSyncYears != value)
                {
                    this.RaiseNotifyPropertyChanging("SyncYears");
                    mSyncYears = value;
                    this.RaiseNotifyPropertyChanged("SyncYears");
                }
            }
        }

        /// <summary>
        /// Mapped to column Db; as an auto-property, its changes raise no notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Db")]
        public string DatabaseName { get; set; }

        /// <summary>
        /// MustCreateTrigger, CancelRequest and IsLocked below are serialized data members but
        /// carry no column mapping.
        /// </summary>
        private bool mMustCreateTrigger;
        [DataMember]
        public bool MustCreateTrigger
        {
            get { return mMustCreateTrigger; }
            set
            {
                if (mMustCreateTrigger != value)
                {
                    this.RaiseNotifyPropertyChanging("MustCreateTrigger");
                    mMustCreateTrigger = value;
                    this.RaiseNotifyPropertyChanged("MustCreateTrigger");
                }
            }
        }

        private int mCommandTimeout;
        [DataMember]
        [Column("CommandTimeout")]
        public int CommandTimeout
        {
            get { return mCommandTimeout; }
            set
            {
                // As with DBSource, only the changed notification is raised for CommandTimeout,
                // with no changing notification before the store.
                if (mCommandTimeout != value)
                {
                    mCommandTimeout = value;
                    this.RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }

        private bool mCancelRequest;
        [DataMember]
        public bool CancelRequest
        {
            get { return mCancelRequest; }
            set
            {

                // Equal values are ignored, so setting true twice raises a single pair of
                // notifications.
                if (mCancelRequest != value)
                {
                    this.RaiseNotifyPropertyChanging("CancelRequest");
                    mCancelRequest = value;
                    this.RaiseNotifyPropertyChanged("CancelRequest");
                }
            }
        }

        private bool mIsLocked;
        [DataMember]
        public bool IsLocked
        {
            get { return mIsLocked; }
            set
            {

                if (mIsLocked != value)
                {
                    this.RaiseNotifyPropertyChanging("IsLocked");
                    mIsLocked = value;
                    this.RaiseNotifyPropertyChanged("IsLocked");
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

    }
}
