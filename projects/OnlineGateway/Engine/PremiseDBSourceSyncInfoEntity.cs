/*
 * Serializable, change-notifying record of one tenant data source with its connection details and
 * sync marker, filled by GetDBSourceSyncInfo and read by UpdateSyncInfo. Every property setter
 * follows one pattern: when the new value differs it raises the changing notification, stores the
 * value, then raises the changed notification, passing the property name; an equal value raises
 * nothing. DataMember marks what a DataContract serializer includes, and Column names the source
 * column.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace OnlineGateway.Engine
{
    [DataContract]
    public class PremiseDBSourceSyncInfoEntity : AbstractUpdatableEntity
    {
        int mIDTenant;
        string mDBSource;
        string mSyncId;
        string mServer;
        string mDb;
        string mUserID;
        string mCryptedPassword;


        /// <summary>
        /// Together with DBSource this identifies the row that UpdateSyncInfo targets.
        /// </summary>
        [DataMember, Column(Name = "IDTenant")]
        public int IDTenant
        {
            get { return mIDTenant; }
            set
            {
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }
            }
        }
        [DataMember, Column(Name = "DBSource")]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }
        /// <summary>
        /// The only property UpdateSyncInfo writes back to the database.
        /// </summary>
        [DataMember, Column(Name = "SyncId")]
        public string SyncId
        {
            get { return mSyncId; }
            set
            {
                if (mSyncId != value)
                {
                    RaiseNotifyPropertyChanging("SyncId");
                    mSyncId = value;
                    RaiseNotifyPropertyChanged("SyncId");
                }
            }
        }
        [DataMember, Column(Name = "Server")]
        public string Server
        {
            get { return mServer; }
            set
            {
                if (mServer != value)
                {
                    RaiseNotifyPropertyChanging("Server");
                    mServer = value;
                    RaiseNotifyPropertyChanged("Server");
                }
            }
        }
        [DataMember, Column(Name = "Db")]
        public string Db
        {
            get { return mDb; }
            set
            {
                if (mDb != value)
                {
                    RaiseNotifyPropertyChanging("Db");
                    mDb = value;
                    RaiseNotifyPropertyChanged("Db");
                }
            }
        }
        [DataMember, Column(Name = "UserID")]
        public string UserID
        {
            get { return mUserID; }
            set
            {
                if (mUserID != value)
                {
                    RaiseNotifyPropertyChanging("UserID");
                    mUserID = value;
                    RaiseNotifyPropertyChanged("UserID");
                }
            }
        }
        /// <summary>
        /// Maps to the Password column and holds whatever that column stores; nothing in this class
        /// transforms the value.
        /// </summary>
        [DataMember, Column(Name = "Password")]
        public string CryptedPassword
        {
            get { return mCryptedPassword; }
            set
            {
                if (mCryptedPassword != value)
                {
                    RaiseNotifyPropertyChanging("CryptedPassword");
                    mCryptedPassword = value;
                    RaiseNotifyPropertyChanged("CryptedPassword");
                }
            }
        }
    }
}
