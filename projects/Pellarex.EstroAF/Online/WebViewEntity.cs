/*
 * Holds one online item as a data-contract entity whose properties map to named columns. IDOnline,
 * Title, ItemType and Level notify through the base class before and after a change, and only when
 * the value differs. DBSource, ParentName and ParentContainer are plain auto-properties that raise
 * no notifications.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class WebViewEntity : AbstractUpdatableEntity
    {
        private int mIDOnline;
        private string mTitle;
        private OnlineItemType mItemType;
        private int mLevel;

        [DataMember]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get { return mIDOnline; }
            set
            {
                // The equality check skips both notifications on a repeated assignment, so setting
                // IDOnline to 5 twice notifies once.
                if (mIDOnline != value)
                {
                    // Changing is raised before the field is written, so listeners still read the
                    // old value.
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    mIDOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }
        [DataMember]
        [Column(Name = "DBSource")]
        public string DBSource { get; set; }
        /// <summary>
        /// Stored under the Description column, so property and column names differ.
        /// </summary>
        [DataMember]
        [Column(Name = "Description")]
        public string Title
        {
            get { return mTitle; }
            set
            {
                // String != compares by value, so an equal string from another instance raises
                // nothing.
                if (mTitle != value)
                {
                    this.RaiseNotifyPropertyChanging("Title");
                    mTitle = value;
                    this.RaiseNotifyPropertyChanged("Title");
                }
            }
        }
        [DataMember]
        [Column(Name = "ItemType")]
        public OnlineItemType ItemType
        {
            get { return mItemType; }
            set
            {
                if (mItemType != value)
                {
                    this.RaiseNotifyPropertyChanging("ItemType");
                    mItemType = value;
                    this.RaiseNotifyPropertyChanged("ItemType");
                }
            }
        }
        /// <summary>
        /// Level has DataMember but no Column attribute, so it is serialized without a column
        /// mapping.
        /// </summary>
        [DataMember]
        public int Level
        {
            get { return mLevel; }
            set
            {
                if (mLevel != value)
                {
                    this.RaiseNotifyPropertyChanging("Level");
                    mLevel = value;
                    this.RaiseNotifyPropertyChanged("Level");
                }
            }
        }
        /// <summary>
        /// Maps to the Parent column; assigning it never notifies listeners.
        /// </summary>
        [DataMember]
        [Column(Name = "Parent")]
        public string ParentName { get; set; }
        [DataMember]
        [Column(Name = "ParentContainer")]
        public string ParentContainer { get; set; }
    }
}
