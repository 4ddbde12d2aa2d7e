/*
 * Holds one data view definition as a serializable entity: its name, SQL text, primary key column,
 * description, last update time and the list of controls placed on it. The mapped properties carry
 * a Column name and a DataMember mark. Their setters raise a changing and then a changed
 * notification through the base class, and only when the value differs. Whether the item is a
 * container follows from the inherited ItemType. Clone produces a copy whose control list holds
 * clones of the source controls rather than the same instances.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebDataViewEntity : WebViewEntity, ICloneable
    {
        private bool mIsContainer = false;
        private bool mIsCustomized = false;
        private string mDescription;
        private string mName;
        private string mSql;
        private string mPrimaryKeyColumn;
        private DateTime mLastUpdate;
        private ObservableList<WebDataViewControlEntry> mDataViewControls;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsContainer
        {
            get
            {
                // True only when ItemType is OnlineItemType.Area; every other item type yields
                // false, whatever was last assigned through the setter.
                return (this.ItemType == OnlineItemType.Area) ? true : false;
            }
            set { this.mIsContainer = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCustomized
        {
            get { return this.mIsCustomized; }
            set { this.mIsCustomized = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanDelete { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                // The inequality guard means assigning the current value raises neither
                // notification. The changing event fires before the field is written, so a
                // listener still reads the old description at that point.
                if ((this.mDescription != value))
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        /// <summary>
        /// The property is called Name but is stored under the column DataView.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "DataView")]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                if ((this.mName != value))
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Sql")]
        public string Sql
        {
            get
            {
                return this.mSql;
            }
            set
            {
                if ((this.mSql != value))
                {
                    this.RaiseNotifyPropertyChanging("Sql");
                    this.mSql = value;
                    this.RaiseNotifyPropertyChanged("Sql");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "PrimaryKeyColumn")]
        public string PrimaryKeyColumn
        {
            get
            {
                return this.mPrimaryKeyColumn;
            }
            set
            {
                if ((this.mPrimaryKeyColumn != value))
                {
                    this.RaiseNotifyPropertyChanging("PrimaryKeyColumn");
                    this.mPrimaryKeyColumn = value;
                    this.RaiseNotifyPropertyChanged("PrimaryKeyColumn");
                }
            }
        }
        /// <summary>
        /// DateTime comparison is by value, so setting the same instant again raises no
        /// notification.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "LastUpdate")]
        public DateTime LastUpdate
        {
            get
            {
                return this.mLastUpdate;
            }
            set
            {
                if ((this.mLastUpdate != value))
                {
                    this.RaiseNotifyPropertyChanging("LastUpdate");
                    this.mLastUpdate = value;
                    this.RaiseNotifyPropertyChanged("LastUpdate");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObservableList<WebDataViewControlEntry> DataViewControls
        {
            get
            {
                return this.mDataViewControls;
            }
            set
            {
                // Compared by reference: a different list instance with identical items still
                // raises both notifications, while adding to or removing from the current list
                // does not go through this setter at all.
                if ((this.mDataViewControls != value))
                {
                    this.RaiseNotifyPropertyChanging("DataViewControls");
                    this.mDataViewControls = value;
                    this.RaiseNotifyPropertyChanged("DataViewControls");
                }
            }
        }

        public override object Clone()
        {
            // The initializer copies header values through the setters and gives the copy its own
            // empty control list, which is filled below.
            WebDataViewEntity entity = new WebDataViewEntity()
            {
                ItemType = this.ItemType,
                Level = this.Level,
                Name = this.Name,
                State = this.State,
                Title = this.Title,
                DataViewControls = new ObservableList<WebDataViewControlEntry>(),
                ParentName = this.ParentName,
                ParentContainer = this.ParentContainer,
                Sql = this.Sql,
                PrimaryKeyColumn = this.PrimaryKeyColumn,
                Description = this.Description
            };
            // DataViewControls must be non-null here, since ToList is called on it. Each control
            // is copied through its own Clone, so the copy and the source share no control
            // instances.
            this.DataViewControls.ToList().ForEach(a => entity.DataViewControls.Add(a.Clone() as WebDataViewControlEntry));
            return entity;
        }
    }
}
