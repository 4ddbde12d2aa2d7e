
/*
 * Describes one data-list entry of a web view as a DataContract-serialized entity: its source,
 * name, view id, header, key column, SQL text and ordering, plus custom and editing flags. Most
 * properties keep a private field and raise changing and changed notifications only when the value
 * differs, while DBSource and DatalistName are plain auto-properties that raise none. Clone builds
 * a new entry from these values, and WebDataListEntity.Clone calls it for each entry it copies.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class WebDataListEntry : AbstractUpdatableEntity, ICloneable
    {
        private int mIdOnline;

        [DataMember]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get { return mIdOnline; }
            set
            {
                if (mIdOnline != value)
                {
                    RaiseNotifyPropertyChanging("IDOnline");
                    mIdOnline = value;
                    RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }

        /// <summary>
        /// Setting DBSource or DatalistName raises no notification, so listeners relying on change
        /// events will not see these two change.
        /// </summary>
        [DataMember]
        [Column(Name = "DBSource")]
        public string DBSource { get; set; }

        [DataMember]
        [Column(Name = "DatalistName")]
        public string DatalistName { get; set; }

        private int mViewId;
        [DataMember]
        [Column(Name = "ViewId")]
        public int ViewId
        {
            get { return mViewId; }
            set
            {
                if (mViewId != value)
                {
                    RaiseNotifyPropertyChanging("ViewId");
                    mViewId = value;
                    RaiseNotifyPropertyChanged("ViewId");
                }
            }
        }

        /// <summary>
        /// IsCustom is serialized but carries no Column attribute.
        /// </summary>
        private bool mIsCustom;
        [DataMember]
        public bool IsCustom
        {
            get { return mIsCustom; }
            set
            {
                if (mIsCustom != value)
                {
                    RaiseNotifyPropertyChanging("IsCustom");
                    mIsCustom = value;
                    RaiseNotifyPropertyChanged("IsCustom");
                }
            }
        }

        private bool mEditingEnabled;
        /// <summary>
        /// Unlike the other setters this one has no inequality guard, so every assignment raises
        /// both notifications, even one that repeats the current value; it is neither a DataMember
        /// nor column-mapped.
        /// </summary>
        public bool EditingEnabled
        {
            get { return mEditingEnabled; }
            set
            {
                RaiseNotifyPropertyChanging("EditingEnabled");
                mEditingEnabled = value;
                RaiseNotifyPropertyChanged("EditingEnabled");
            }
        }

        private string mHeader;
        [DataMember]
        [Column(Name = "Header")]
        public string Header
        {
            get { return mHeader; }
            set
            {
                if (mHeader != value)
                {
                    RaiseNotifyPropertyChanging("Header");
                    mHeader = value;
                    RaiseNotifyPropertyChanged("Header");
                }
            }
        }

        private string mPrimaryKeyColumn;
        [DataMember]
        [Column(Name = "PrimaryKeyColumn")]
        public string PrimaryKeyColumn
        {
            get { return mPrimaryKeyColumn; }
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

        private string mSql;
        [DataMember]
        [Column(Name = "Sql")]
        public string Sql
        {
            get { return mSql; }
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

        private string mOrderBy;
        [DataMember]
        [Column(Name = "OrderBy")]
        public string OrderBy
        {
            get { return mOrderBy; }
            set
            {
                if (mOrderBy != value)
                {
                    RaiseNotifyPropertyChanging("OrderBy");
                    mOrderBy = value;
                    RaiseNotifyPropertyChanged("OrderBy");
                }
            }
        }
        
        public override object Clone()
        {
            // The copy takes every serialized value plus State and IsCustom; EditingEnabled is not
            // copied, so a clone starts with editing off. OrderBy is written straight to mOrderBy,
            // so the new object raises no notification for it, while the other guarded setters,
            // starting from default values, raise notifications for each value that differs from
            // its default.
            return new WebDataListEntry()
            {
                IDOnline            = this.IDOnline,
                DBSource            = this.DBSource,
                DatalistName        = this.DatalistName,
                ViewId              = this.ViewId,
                PrimaryKeyColumn    = this.PrimaryKeyColumn,
                Header              = this.Header,
                Sql                 = this.Sql,
                mOrderBy            = this.OrderBy,
                State               = this.State,
                IsCustom            = this.IsCustom
            };
        }
    }
}
