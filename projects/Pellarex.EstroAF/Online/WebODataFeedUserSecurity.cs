/*
 * Holds one row pairing a feed name and database source with a REST user id, plus that user's name
 * and an enabled flag, as a serializable entity with change notification. IDOnline, DBSource,
 * FeedName and IDRESTUser map to named columns, while UserName and Enabled are only data members.
 * Every setter raises changing and changed notifications only when the value differs, and Clone
 * copies all six values into a new instance.
 */
using System;

namespace Pellarex.EstroAF.Online
{
    /// <summary>
    /// BOU Class for Online
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class WebODataFeedUserSecurity : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Backing fields for the six properties below; each is written only through its setter,
        /// which is where the notifications are raised.
        /// </summary>
        private int mIDOnline;
        private string mDBSource;
        private string mFeedName;
        private int mIDRestUser;
        private string mUserName;
        private bool mEnabled;
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get
            {
                return this.mIDOnline;
            }
            set
            {
                // Assigning the current value is a no-op: neither notification fires and the field
                // is not rewritten.
                if ((this.mIDOnline != value))
                {
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    this.mIDOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "DBSource")]
        public string DBSource
        {
            get
            {
                return this.mDBSource;
            }
            set
            {
                if ((this.mDBSource != value))
                {
                    this.RaiseNotifyPropertyChanging("DBSource");
                    this.mDBSource = value;
                    this.RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "FeedName")]
        public string FeedName
        {
            get
            {
                return this.mFeedName;
            }
            set
            {
                if ((this.mFeedName != value))
                {
                    this.RaiseNotifyPropertyChanging("FeedName");
                    this.mFeedName = value;
                    this.RaiseNotifyPropertyChanged("FeedName");
                }
            }
        }
        /// <summary>
        /// The property and its column are named IDRESTUser, while the backing field is
        /// mIDRestUser; both names refer to the same value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDRESTUser")]
        public int IDRESTUser
        {
            get
            {
                return this.mIDRestUser;
            }
            set
            {
                if ((this.mIDRestUser != value))
                {
                    this.RaiseNotifyPropertyChanging("IDRESTUser");
                    this.mIDRestUser = value;
                    this.RaiseNotifyPropertyChanged("IDRESTUser");
                }
            }
        }
        /// <summary>
        /// No Column mark, so unlike the four properties above it carries no column name, though it
        /// still serializes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName
        {
            get
            {
                return this.mUserName;
            }
            set
            {
                if ((this.mUserName != value))
                {
                    this.RaiseNotifyPropertyChanging("UserName");
                    this.mUserName = value;
                    this.RaiseNotifyPropertyChanged("UserName");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Enabled
        {
            get
            {
                return this.mEnabled;
            }
            set
            {
                // A plain bool comparison, so toggling raises the pair of notifications and
                // setting the same value raises nothing.
                if ((this.mEnabled != value))
                {
                    this.RaiseNotifyPropertyChanging("Enabled");
                    this.mEnabled = value;
                    this.RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }

        public override object Clone()
        {

            // Every copied value is a string, int or bool, so the new instance shares nothing that
            // can be changed in place with this one.
            return new WebODataFeedUserSecurity()
            {
                IDOnline = this.IDOnline,
                DBSource = this.DBSource,
                FeedName = this.FeedName,
                IDRESTUser = this.IDRESTUser,
                UserName = this.UserName,
                Enabled = this.Enabled,
            };
        }
    }
}
