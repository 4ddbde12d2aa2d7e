
/*
 * Holds the sync settings for one online installation as a data contract. Every setter follows one
 * pattern: it compares the incoming value with its backing field and, only when they differ, calls
 * RaiseNotifyPropertyChanging with the property name, stores the value, then calls
 * RaiseNotifyPropertyChanged. All four properties are DataMember-serialized, and three of them
 * also carry a Column mapping.
 */
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Online
{
    /// <summary>
    /// Sync settings for one online installation, keyed by IDOnline.
    /// </summary>
    [DataContract]
    public class ParametersEntity : AbstractUpdatableEntity
    {
        private int mIDOnline;
        [DataMember]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get { return mIDOnline; }
            set
            {
                // Integer equality, so reassigning the id that is already held raises neither
                // notification.
                if (mIDOnline != value)
                {
                    // The name is a plain string literal. Renaming the property leaves this
                    // string, and the two beside it, unchanged unless they are edited by hand.
                    RaiseNotifyPropertyChanging("IDOnline");
                    mIDOnline = value;
                    RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }

        /// <summary>
        /// Stored as given. No range check applies, so zero or negative values are accepted.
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
                    RaiseNotifyPropertyChanging("SyncYears");
                    mSyncYears = value;
                    RaiseNotifyPropertyChanged("SyncYears");
                }
            }
        }

        private string mImportJobUser;
        [DataMember]
        [Column(Name = "ImportJobUser")]
        public string ImportJobUser
        {
            get { return mImportJobUser; }
            set 
            {
                // The string comparison is ordinal and case-sensitive. Changing only the letter
                // case, or going from null to empty, counts as a change and notifies.
                if (mImportJobUser != value)
                {
                    RaiseNotifyPropertyChanging("ImportJobUser");
                    mImportJobUser = value;
                    RaiseNotifyPropertyChanged("ImportJobUser");
                }
            }
        }

        /// <summary>
        /// Serialized but carries no Column mapping, so it has no column of its own.
        /// </summary>
        private bool mEnableOnlineGateway;
        [DataMember]
        public bool EnableOnlineGateway
        {
            get { return mEnableOnlineGateway; }
            set
            {
                // Setting the flag to the value it already holds is silent.
                if (mEnableOnlineGateway != value)
                {
                    RaiseNotifyPropertyChanging("EnableOnlineGateway");
                    mEnableOnlineGateway = value;
                    RaiseNotifyPropertyChanged("EnableOnlineGateway");
                }
            }
        }


    }

}
