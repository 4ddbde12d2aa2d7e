/*
 * Carries one user's feed entry as a data-contract record whose properties, except State, map to
 * named columns. Each setter only assigns its field, with no validation or event.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Per-user feed entry. Setters raise no notifications, so State must be maintained by the
    /// caller.
    /// </summary>
    [SerializableAttribute]
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class UserFeed : IUpdatableEntity
    {
        private EntityState mRowState;
        private int mID;
        private string mUserName;
        private DateTime mLastUpdate;
        private short mFeedType;
        private string mDescription;
        private string mUrl;

        /// <summary>
        /// State has no ColumnAttribute, so it travels with the contract without naming a column.
        /// </summary>
        [DataMember]
        public EntityState State
        {
            get { return mRowState; }
            set { mRowState = value; }
        }

        /// <summary>
        /// ID defaults to 0 until assigned; the setter accepts any int, including one already used
        /// by another entry.
        /// </summary>
        [ColumnAttribute(Name = "ID")]
        [DataMember]
        public int ID
        {
            get { return mID; }
            set { mID = value; }
        }

        /// <summary>
        /// UserName may be null or empty; nothing here ties it to a user record.
        /// </summary>
        [ColumnAttribute(Name = "UserName")]
        [DataMember]
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }

        /// <summary>
        /// Stays at the DateTime default until assigned; nothing here stamps it.
        /// </summary>
        [ColumnAttribute(Name = "LastUpdate")]
        [DataMember]
        public DateTime LastUpdate
        {
            get { return mLastUpdate; }
            set { mLastUpdate = value; }
        }
        /// <summary>
        /// Raw short code; no enum is applied here.
        /// </summary>
        [ColumnAttribute(Name = "FeedType")]
        [DataMember]
        public short FeedType
        {
            get { return mFeedType; }
            set { mFeedType = value; }
        }
        [ColumnAttribute(Name = "Description")]
        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        /// <summary>
        /// Url is stored exactly as given; nothing here checks its format or requires an absolute
        /// address.
        /// </summary>
        [ColumnAttribute(Name = "Url")]
        [DataMember]
        public string Url
        {
            get { return mUrl; }
            set { mUrl = value; }
        }
    }
}
