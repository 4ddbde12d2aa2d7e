/*
 * Defines a card entity describing an OData feed for a tenant. It holds a description, the SQL
 * query behind the feed, the feed name and the column used as a unique key. It also holds a
 * timeout, the Override, Standard and SDP flags, and the list of users attached to the feed.
 * Notifying properties raise changing and changed events only on a real change, while Users and
 * SDP are auto-properties without notifications. Before saving, the validation override requires a
 * non-blank query and a non-blank key column, adding one error for each that is missing.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class ODataFeedsEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields. Strings start null, TimeOut starts at zero and both flags start false.
        /// </summary>
        private int mIDTenant;
        private string mDescription;
        private string mSql;
        private string mFeedName;
        private string mPrimaryKeyColumn;
        private int mTimeOut;
        private bool mOverride;
        private bool mStandard;
        public ODataFeedsEntity()
            : base()
        {

        }

        /// <summary>
        /// Holds ODataFeedUsersEntity rows. The reference is not initialized here, so it is null
        /// until assigned.
        /// </summary>
        [DataMember]
        public ObservableList<ODataFeedUsersEntity> Users { get; set; }

        [DataMember]
        public int IDTenant
        {
            get
            {
                return mIDTenant;
            }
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

        /// <summary>
        /// Description and FeedName are marked Required, but the validation override below does not
        /// test them; it checks Sql and PrimaryKeyColumn.
        /// </summary>
        [DataMember]
        [Required]
        [Column("Description")]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");

                    mDescription = value;

                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        [DataMember]
        [Column("Sql")]
        public string Sql
        {
            get
            {
                return mSql;
            }
            set
            {
                if (mSql != value)
                {
                    RaiseNotifyPropertyChanging("Sql");

                    mSql = value;

                    RaiseNotifyPropertyChanged("Sql");
                }
            }
        }

        [DataMember]
        [Required]
        [Column("FeedName")]
        public string FeedName
        {
            get
            {
                return mFeedName;
            }
            set
            {
                if (mFeedName != value)
                {
                    RaiseNotifyPropertyChanging("FeedName");

                    mFeedName = value;

                    RaiseNotifyPropertyChanged("FeedName");
                }
            }
        }

        [DataMember]
        [Column("PrimaryKeyColumn")]
        public string PrimaryKeyColumn
        {
            get
            {
                return mPrimaryKeyColumn;
            }
            set
            {
                if (mPrimaryKeyColumn != value)
                {
                    RaiseNotifyPropertyChanging("PrimaryKeyColumn");

                    mPrimaryKeyColumn = value;

                    RaiseNotifyPropertyChanged("PrimaryKeyColumn");
                }
            }
        }

        /// <summary>
        /// Any integer is stored; this class makes no check against zero or negative values.
        /// </summary>
        [DataMember]
        [Column("TimeOut")]
        public int TimeOut
        {
            get
            {
                return mTimeOut;
            }
            set
            {
                if (mTimeOut != value)
                {
                    RaiseNotifyPropertyChanging("TimeOut");

                    mTimeOut = value;

                    RaiseNotifyPropertyChanged("TimeOut");
                }
            }
        }

        [DataMember]
        [Column("Override")]
        public bool Override
        {
            get
            {
                return mOverride;
            }
            set
            {
                if (mOverride != value)
                {
                    RaiseNotifyPropertyChanging("Override");

                    mOverride = value;

                    RaiseNotifyPropertyChanged("Override");
                }
            }
        }

        [DataMember]
        [Column("Standard")]
        public bool Standard
        {
            get
            {
                return mStandard;
            }
            set
            {
                if (mStandard != value)
                {
                    RaiseNotifyPropertyChanging("Standard");

                    mStandard = value;

                    RaiseNotifyPropertyChanged("Standard");
                }
            }
        }

        /// <summary>
        /// Unlike the flags above, SDP has no backing field, and assigning it raises no
        /// notification.
        /// </summary>
        [DataMember]
        [Column("SDP")] 
        public bool SDP { get; set; }

        protected override void OnIsValid(MessageList messageList)
        {
            // Blank means null, empty or whitespace only, so a query made of spaces fails. The two
            // checks run independently: a feed missing both gets two errors, in this order.
            if (string.IsNullOrWhiteSpace(Sql))
            {
                // Unlike the XmlContent error, this message is added without a field name.
                messageList.Add(new MessageItem($@"Impossibile salvare: impostare una query SQL per il servizio OData.", -1, MessageType.Error));
            }
            // The key column name is checked for presence only. Nothing here confirms that it
            // appears in the query's result.
            if (string.IsNullOrWhiteSpace(PrimaryKeyColumn))
            {
                messageList.Add(new MessageItem($@"Impossibile salvare: impostare una colonna univoca per il servizio OData.", -1, MessageType.Error));
            }
        }
    }
}
