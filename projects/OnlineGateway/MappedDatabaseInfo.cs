/*
 * Wraps a DatabaseInfo and exposes its connection, DMS and schedule settings as read-only
 * pass-through properties. It adds two settable cloud fields that live only on the wrapper.
 */
using Pellarex.EstroAF;

namespace OnlineGateway
{
    public class MappedDatabaseInfo
    {
        /// <summary>
        /// Set once by the constructor. Every pass-through getter below reads from it on each
        /// access and caches nothing.
        /// </summary>
        private DatabaseInfo mDbInfo;

        public MappedDatabaseInfo(DatabaseInfo dbInfo)
        {
            mDbInfo = dbInfo;
        }

        public DatabaseInfo DatabaseInfo
        {
            get { return mDbInfo; }
        }

        /// <summary>
        /// These two are stored on the wrapper itself and are never written into the wrapped
        /// DatabaseInfo.
        /// </summary>
        public string CloudDBSource { get; set; }
        public string CloudDB { get; set; }

        public string Server { get { return mDbInfo.Server; } }
        public string DatabaseName { get { return mDbInfo.DatabaseName; } }
        public string DBSource { get { return mDbInfo.DBSource; } }
        public string Description { get { return mDbInfo.Description; } }
        public string User { get { return mDbInfo.User; } }
        public string Password { get { return mDbInfo.Password; } }
        public int CommandTimeOut { get { return mDbInfo.CommandTimeOut; } }
        public bool Updating { get { return mDbInfo.Updating; } }
        public DMSType DMSType { get { return mDbInfo.DMSType; } }
        public string DMSConnectionInfo { get { return mDbInfo.DMSConnectionInfo; } }
        public string EmailLayout { get { return mDbInfo.EmailLayout; } }
        public int OnlineDayInterval { get { return mDbInfo.OnlineDayInterval; } }
    }
}
