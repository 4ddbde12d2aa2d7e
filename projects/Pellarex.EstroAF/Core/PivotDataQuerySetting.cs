/*
 * Holds two pivot types. PivotDataQuerySetting is the stored row of a named layout for an item and
 * a user, with its settings text, default flag and modification time. PivotDataQueryEntity is the
 * bindable object a view works with, holding the filters, the result table and the default
 * settings text. The bindable entity raises changing and changed notifications from its setters
 * and builds its caption from ItemName and LayoutName.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Core
{    
    [DataContract()]
    public class PivotDataQuerySetting: AbstractUpdatableEntity
    {
        

        #region [ Properties ]

        /// <summary>
        /// ItemName and UserName are mapped columns but not data members, so a
        /// DataContractSerializer leaves them out, while SettingXml, stored as PivotSettings, is
        /// sent.
        /// </summary>
        [Column("ItemName")]
        public string ItemName { get; set; }

        [Column("UserName")]
        public string UserName { get; set; }

        [DataMember]
        [Column("PivotSettings")]
        public string SettingXml { get; set; }

        [DataMember]
        [Column("LayoutName")]
        public string LayoutName { get; set; }

        [DataMember]
        [Column("IsDefault")]
        public bool IsDefault { get; set; }

        [DataMember]
        [Column("DateModified")]
        public DateTime DateModified { get; set; }

        #endregion

        #region [ Constructors ]

        public PivotDataQuerySetting() : base() { }

        #endregion
    }
    
    [DataContract()]
    public class PivotDataQueryEntity : AbstractBindableEntity
    {
        #region [ Fields ]
               
        private string mLayoutName;
        private ObservableCollection<DataQueryFilterEntity> mFilters;
        private TextItem mPivotDescription;
        private string mDefaultSettingXml;
        private DataTable mData;
        
        #endregion

        #region [ Properties ]
        
        [DataMember]        
        public string ItemName { get; set; }
        
        [DataMember]
        public string LayoutName
        {
            get
            {
                return mLayoutName;
            }
            set
            {
                // A changed layout name pushes a freshly built caption through the
                // PivotDescription setter. That is the only notification a LayoutName change
                // produces, and a change to ItemName produces none.
                if (mLayoutName != value)
                {
                    mLayoutName = value;
                    this.PivotDescription = new TextItem(string.Format("{0}: {1}", this.ItemName, (string.IsNullOrWhiteSpace(this.LayoutName) ? "non definito" : this.LayoutName)), -1);
                }
            }
        }

        [DataMember]
        public ObservableCollection<DataQueryFilterEntity> Filters
        {
            get
            {
                return mFilters;
            }
            set
            {
                if (mFilters != value)
                {
                    this.RaiseNotifyPropertyChanging("Filters");
                    mFilters = value;
                    this.RaiseNotifyPropertyChanged("Filters");
                }
            }
        }

        [DataMember]
        public TextItem PivotDescription
        {
            get
            {
                // The caption is always rebuilt from the current ItemName and LayoutName, so the
                // stored field only serves the setter's comparison. ItemName Orders with a blank
                // layout reads "Orders: non definito".
                return new TextItem(string.Format("{0}: {1}", this.ItemName, (string.IsNullOrWhiteSpace(this.LayoutName) ? "non definito" : this.LayoutName)), -1);
            }
            set
            {
                if (mPivotDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("PivotDescription");
                    mPivotDescription = value;
                    this.RaiseNotifyPropertyChanged("PivotDescription");
                }
            }
        }

        [DataMember]
        public string DefaultSettingXml
        {
            get
            {
                return mDefaultSettingXml;
            }
            set
            {
                if (mDefaultSettingXml != value)
                {
                    this.RaiseNotifyPropertyChanging("DefaultSettingXml");
                    mDefaultSettingXml = value;
                    this.RaiseNotifyPropertyChanged("DefaultSettingXml");
                }
            }
        }

        [DataMember]
        public DataTable Data
        {
            get
            {
                return mData;
            }
            set
            {
                if (mData != value)
                {
                    this.RaiseNotifyPropertyChanging("Data");
                    mData = value;
                    this.RaiseNotifyPropertyChanged("Data");
                }
            }
        }

        #endregion

        #region [ Constructors ]

        public PivotDataQueryEntity(): base()
        {
            // Filters starts as an empty collection, and setting it here already raises its
            // notifications because the field was null. Data, DefaultSettingXml and LayoutName
            // stay null until set.
            this.Filters = new ObservableCollection<DataQueryFilterEntity>();
        }

        #endregion        

    }
}
