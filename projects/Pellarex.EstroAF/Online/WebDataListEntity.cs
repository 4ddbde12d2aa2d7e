
/*
 * Describes a web view that holds a list of data-list entries, built on WebViewEntity and
 * serialized as a DataContract; Name and PrimaryKey are change-tracked and mapped to the columns
 * Item and PagePk. Clone produces a new entity with the view's own and inherited values and a
 * fresh list holding a clone of each entry, so edits to the copy's list or its entries do not
 * reach the original's.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class WebDataListEntity : WebViewEntity, ICloneable
    {

        /// <summary>
        /// Replacing the whole list raises notifications, but adding or removing entries inside it
        /// goes through the list itself, not through this setter.
        /// </summary>
        private ObservableList<WebDataListEntry> mDataListViews;
        [DataMember] public ObservableList<WebDataListEntry> DataListViews
        {
            get { return mDataListViews; }
            set
            {
                if (mDataListViews != value)
                {
                    RaiseNotifyPropertyChanging("DataListViews");
                    mDataListViews = value;
                    RaiseNotifyPropertyChanged("DataListViews");
                }
            }
        }

        private string mName;
        [DataMember]
        [Column(Name = "Item")]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        private string mPrimaryKey;
        [DataMember]
        [Column(Name = "PagePk")]
        public string PrimaryKey
        {
            get { return mPrimaryKey; }
            set
            {
                if (mPrimaryKey != value)
                {
                    RaiseNotifyPropertyChanging("PrimaryKey");
                    mPrimaryKey = value;
                    RaiseNotifyPropertyChanged("PrimaryKey");
                }
            }
        }

        public override object Clone()
        {
            var result = new WebDataListEntity()
            {
                ItemType = this.ItemType,
                Level = this.Level,
                Name = this.Name,
                State = this.State,
                Title = this.Title,
                DataListViews = new ObservableList<WebDataListEntry>(),
                ParentName = this.ParentName,
                ParentContainer = this.ParentContainer,
                PrimaryKey = this.PrimaryKey
            };
            // DataListViews must be non-null, since ToList on null throws; the copied entries keep
            // the source order.
            this.DataListViews.ToList().ForEach(a =>
            {
                result.DataListViews.Add((a as WebDataListEntry).Clone() as WebDataListEntry);
            });
            return result;
        }
    }
}
