/*
 * Extends a web view item with a named SQL query, its primary-key column, a description and a
 * last-update time, plus customization and delete flags, and copies itself through Clone. Name,
 * Sql, PrimaryKeyColumn and LastUpdate map to columns, with Name read from column DataQuery.
 * Container status is computed from the inherited ItemType rather than read from a stored field.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class WebDataQueryEntity : WebViewEntity, ICloneable
    {
        private bool mIsContainer;
        [DataMember]
        public bool IsContainer
        {
            // Computed on each read: true only when ItemType is OnlineItemType.Area, false for any
            // other item type.
            get { return ItemType == OnlineItemType.Area; }
            set
            {
                mIsContainer = value;
            }
        }

        private bool mIsCustomized;
        [DataMember]
        public bool IsCustomized
        {
            get { return mIsCustomized; }
            // Unlike the other setters, this one stores the value without comparing and raises no
            // notifications.
            set
            {
                mIsCustomized = value;
            }
        }

        /// <summary>
        /// Auto-property with no notification; it is serialized but not column-mapped.
        /// </summary>
        [DataMember]
        public bool  CanDelete { get; set; }

        private string mDescription;
        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// The property is Name, but the mapped column is DataQuery.
        /// </summary>
        private string mName;
        [DataMember]
        [Column(Name="DataQuery")]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        private string mSql;
        [DataMember]
        [Column(Name="Sql")]
        public string Sql
        {
            get { return mSql; }
            set
            {
                if (mSql != value)
                {
                    this.RaiseNotifyPropertyChanging("Sql");
                    mSql = value;
                    this.RaiseNotifyPropertyChanged("Sql");
                }
            }
        }

        private string mPrimaryKeyColumn;
        [DataMember]
        [Column(Name="PrimaryKeyColumn")]
        public string PrimaryKeyColumn
        {
            get { return mPrimaryKeyColumn; }
            set
            {
                if (mPrimaryKeyColumn != value)
                {
                    this.RaiseNotifyPropertyChanging("PrimaryKeyColumn");
                    mPrimaryKeyColumn = value;
                    this.RaiseNotifyPropertyChanged("PrimaryKeyColumn");
                }
            }
        }
        
        /// <summary>
        /// LastUpdate comparison uses ticks only and ignores DateTime.Kind.
        /// </summary>
        private DateTime mLastUpdate;
        [DataMember]
        [Column(Name = "LastUpdate")]
        public DateTime LastUpdate
        {
            get { return mLastUpdate; }
            set
            {
                if (mLastUpdate != value)
                {
                    this.RaiseNotifyPropertyChanging("LastUpdate");
                    mLastUpdate = value;
                    this.RaiseNotifyPropertyChanged("LastUpdate");
                }
            }
        }

        public override object Clone()
        {
            // Builds a new instance by assigning inherited and own properties one by one. On the
            // copy, the setters for Name, Sql, PrimaryKeyColumn, Description and LastUpdate raise
            // their notifications wherever the value differs from the default. IsCustomized and
            // CanDelete are not copied, so they start false on the clone.
            return new WebDataQueryEntity
            {
                ItemType = this.ItemType,
                Level = this.Level,
                Name = this.Name,
                State = this.State,
                Title = this.Title,
                ParentName = this.ParentName,
                ParentContainer = this.ParentContainer,
                Sql = this.Sql,
                PrimaryKeyColumn = this.PrimaryKeyColumn,
                Description = this.Description,
                LastUpdate = LastUpdate
            };
        }
    }
}
