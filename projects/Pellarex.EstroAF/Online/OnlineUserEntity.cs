/*
 * Represents an online user as a change-tracked, DataContract-serialized entity: every property
 * keeps its value in a private field and, only when an assignment changes it, raises changing
 * before and changed after storing it, under the property's own name. IDUser, IdOnline, UserName,
 * LocalUserName and Enabled carry Column mappings. CancelRequest and IsLocked are serialized but
 * carry no Column attribute.
 */
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class OnlineUserEntity : AbstractUpdatableEntity
    {
        private int mIDUser;
        [DataMember]
        [Column(Name = "IDUser")]
        public int IDUser 
        {
            get { return mIDUser; }
            set
            {
                if (mIDUser != value)
                {
                    RaiseNotifyPropertyChanging("IDUser");
                    mIDUser = value;
                    RaiseNotifyPropertyChanged("IDUser");
                }
            }
        }

        private int mIdOnline;
        [DataMember]
        [Column(Name = "IdOnline")]
        public int IdOnline 
        {
            get { return mIdOnline; }
            set
            {
                if (mIdOnline != value)
                {
                    RaiseNotifyPropertyChanging("IdOnline");
                    mIdOnline = value;
                    RaiseNotifyPropertyChanged("IdOnline");
                }
            }
        }

        private string mUserName;
        [DataMember]
        [Column(Name = "UserName")]
        public string UserName 
        {
            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// LocalUserName sits beside UserName as a second string mapped to its own column; each is
        /// compared by content, so a case-only difference such as "Admin" to "admin" counts as a
        /// change.
        /// </summary>
        private string mLocalUserName;
        [DataMember]
        [Column(Name = "LocalUserName")]
        public string LocalUserName
        {
            get { return mLocalUserName; }
            set {
                if (mLocalUserName != value) 
                {
                    RaiseNotifyPropertyChanging("LocalUserName");
                    mLocalUserName = value;
                    RaiseNotifyPropertyChanged("LocalUserName");
                }
            }
        }

        /// <summary>
        /// No Column attribute, unlike the neighbouring properties; it is still a DataMember, so
        /// its value goes out and comes back with serialization.
        /// </summary>
        private bool mCancelRequest;
        [DataMember]
        public bool CancelRequest
        {
            get { return mCancelRequest; }
            set
            {
                if (mCancelRequest != value)
                {
                    RaiseNotifyPropertyChanging("CancelRequest");
                    mCancelRequest = value;
                    RaiseNotifyPropertyChanged("CancelRequest");
                }
            }
        }
        private bool mIsLocked;
        [DataMember]
        public bool IsLocked
        {
            get { return mIsLocked; }
            set {
                if (mIsLocked != value) 
                {
                    RaiseNotifyPropertyChanging("IsLocked");
                    mIsLocked = value;
                    RaiseNotifyPropertyChanged("IsLocked");
                }
            }
        }

        /// <summary>
        /// Booleans change state only on a real flip: setting true twice in a row raises one pair
        /// of notifications.
        /// </summary>
        private bool mEnabled;
        [DataMember]
        [Column(Name = "Enabled")]
        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging("Enabled");
                    mEnabled = value;
                    RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }



    }
}
