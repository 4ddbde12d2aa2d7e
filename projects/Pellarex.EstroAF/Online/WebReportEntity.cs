/*
 * Represents a report node in the online tree, holding its name, database source, customization
 * flag, last update time and the list of parameter controls that belong to it. Mapped properties
 * carry column names and serialize as data members. Their setters raise changing and changed
 * notifications only on a real change. The container flag follows the inherited ItemType, and
 * Clone builds a copy whose control list holds a clone of each control.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebReportEntity : WebViewEntity, ICloneable
    {
        private int mIDOnline;
        private string mDBSource;
        private string mName;
        private bool mIsCustomized = false;
        private DateTime mLastUpdate;
        private bool mIsContainer = false;
        private ObservableList<WebReportControlEntry> mReportControls;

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
        /// <summary>
        /// The report name is stored under the column Report.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column("Report")]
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
        public bool IsCustomized
        {
            get { return this.mIsCustomized; }
            set
            {
                // Unlike the same flag on the data view entity, this setter checks for a change
                // and notifies.
                if ((this.mIsCustomized != value))
                {
                    this.RaiseNotifyPropertyChanging("IsCustomized");
                    this.mIsCustomized = value;
                    this.RaiseNotifyPropertyChanged("IsCustomized");
                }
            }
        }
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
        public bool IsContainer
        {
            get
            {
                // True only when ItemType is OnlineItemType.Area; any other item type yields
                // false.
                return (this.ItemType == OnlineItemType.Area) ? true : false;
            }
            set { this.mIsContainer = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObservableList<WebReportControlEntry> ReportControls
        {
            get
            {
                return this.mReportControls;
            }
            set
            {
                // Compared by reference, so edits to the items of the current list do not pass
                // through this setter.
                if ((this.mReportControls != value))
                {
                    this.RaiseNotifyPropertyChanging("ReportControls");
                    this.mReportControls = value;
                    this.RaiseNotifyPropertyChanged("ReportControls");
                }
            }
        }

        public override object Clone()
        {
            // ReportControls is left null in the initializer and replaced below, once every
            // control has been cloned.
            WebReportEntity entity = new WebReportEntity() 
            {
                ItemType = this.ItemType,
                Level = this.Level,
                Name = this.Name,
                State = this.State,
                Title = this.Title,
                ReportControls = null,
                ParentName = this.ParentName,
                ParentContainer= this.ParentContainer
            };
            List<WebReportControlEntry> reportControls = new List<WebReportControlEntry>();               
            // Requires a non-null ReportControls. Each control is deep-copied through
            // WebReportControlEntry.Clone, whose constructor also gives the copy its own lookup
            // lists.
            foreach(WebReportControlEntry control in this.ReportControls)
                reportControls.Add((WebReportControlEntry) control.Clone());
            // The collected clones are wrapped in one ObservableList and assigned once, so the
            // copy's setter notifies once for the whole list.
            entity.ReportControls = new ObservableList<WebReportControlEntry>(reportControls);
            return entity;
        }
    }
}
