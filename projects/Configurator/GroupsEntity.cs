/*
 * Represents a user group of a tenant, with its code, description and lock flag, plus the area
 * rows with their menu items, the user memberships and the dashboard parts assigned to it. Scalar
 * properties map to columns and notify around each change. The three collections are serialized
 * but not mapped; the constructor does not create them, so they stay null until assigned.
 * OnIsValid requires a group code, and OnGetSerializableProperties returns a list naming only
 * AreaRows.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Configurator
{
    [DataContract]
    public class GroupsEntity : AbstractCardEntity
    {
        /// <summary>
        /// The getter returns the stored flag AND not Locked: with CanDelete set to true and Locked
        /// true, it returns false. The setter stores the raw flag without notifications, so a read
        /// can differ from what was written. A serializer reading the getter of a locked group
        /// therefore records false.
        /// </summary>
        private bool mCanDelete;
        [DataMember]
        public bool CanDelete
        {
            get
            {
                return mCanDelete && !Locked;
            }
            set { mCanDelete = value; }
        }

        private string mCodGroup;
        [DataMember]
        [Column(Name = "CodGroup")]
        public string CodGroup
        {
            set
            {
                if (mCodGroup != value)
                {
                    RaiseNotifyPropertyChanging("CodGroup");
                    mCodGroup = value;
                    RaiseNotifyPropertyChanged("CodGroup");
                }
            }
            get
            {
                return mCodGroup;
            }
        }

        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
            get
            {
                return mDescription;
            }
        }

        private bool mLocked;
        [DataMember]
        [Column(Name = "Locked")]
        public bool Locked
        {
            set
            {
                if (mLocked != value)
                {
                    RaiseNotifyPropertyChanging("Locked");
                    mLocked = value;
                    RaiseNotifyPropertyChanged("Locked");
                }
            }
            get
            {
                return mLocked;
            }
        }
        /// <summary>
        /// Pairs each AreaRow with its MenuItemRow children; like the other two collections it has
        /// no Column attribute and is null on a new instance.
        /// </summary>
        private ObservableList1N<AreaRow, MenuItemRow> mAreaRows;
        [DataMember]
        public ObservableList1N<AreaRow, MenuItemRow> AreaRows
        {
            get
            {
                return mAreaRows;
            }
            set
            {
                if (this.mAreaRows != value)
                {
                    RaiseNotifyPropertyChanging("AreaRows");
                    mAreaRows = value;
                    RaiseNotifyPropertyChanged("AreaRows");
                }
            }
        }
        private int mIDTenant;
        [DataMember]
        [Column(Name = "IDTenant")]
        public int IdTenant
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

        private ObservableList<UserMembership> mUserMemberships;
        [DataMember]
        public ObservableList<UserMembership> UserMemberships
        {
            get
            {
                return mUserMemberships;
            }
            set
            {
                if (mUserMemberships != value)
                {
                    RaiseNotifyPropertyChanging("UserMemberships");
                    mUserMemberships = value;
                    RaiseNotifyPropertyChanged("UserMemberships");
                }
            }
        }

        private ObservableList1N<DashboardRow, DashboardPartsRow> mDashboardGroupPartRow;
        [DataMember]
        public ObservableList1N<DashboardRow, DashboardPartsRow> DashboardGroupPartRow
        {
            get
            {
                return mDashboardGroupPartRow;
            }
            set
            {
                if (mDashboardGroupPartRow != value)
                {
                    RaiseNotifyPropertyChanging("DashboardGroupPartRow");
                    mDashboardGroupPartRow = value;
                    RaiseNotifyPropertyChanged("DashboardGroupPartRow");
                }
            }
        }

        /// <summary>
        /// CanDelete starts true, so deletability follows Locked alone until CanDelete is set to
        /// false.
        /// </summary>
        public GroupsEntity() : base()
        {
            CanDelete = true;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrEmpty lets a whitespace-only code such as " " through.
            if (string.IsNullOrEmpty(CodGroup))
            {
                messageList.Add(new MessageItem("Inserire un Codice Gruppo !", -1, "CodGroup", MessageType.Error));
            }
        }

        /// <summary>
        /// Only AreaRows is named here; UserMemberships and DashboardGroupPartRow are not in the
        /// returned list.
        /// </summary>
        protected override List<string> OnGetSerializableProperties()
        {
            return new List<string> { "AreaRows" };
        }

    }
}
