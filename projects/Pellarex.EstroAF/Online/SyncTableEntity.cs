
/*
 * Holds per-table settings, namely a table name, a filter column and an exclude flag, as a
 * change-tracked, DataContract-serialized entity. Each of the three raises changing and changed
 * notifications only when a new value differs, and each is mapped to a column.
 */
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class SyncTableEntity : AbstractUpdatableEntity
    {
        #region Properties

        /// <summary>
        /// The property is called Name but maps to the column TableName, so the stored column name
        /// differs from the property name.
        /// </summary>
        private string mName;
        [DataMember]
        [Column(Name = "TableName")]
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

        private string mFilterColumn;
        [DataMember]
        [Column(Name = "FilterColumn")]
        public string FilterColumn
        {
            get { return mFilterColumn; }
            set
            {
                if (mFilterColumn != value)
                {
                    RaiseNotifyPropertyChanging("FilterColumn");
                    mFilterColumn = value;
                    RaiseNotifyPropertyChanged("FilterColumn");
                }
            }
        }


        /// <summary>
        /// A bool defaults to false, so a new entity is not excluded until Exclude is set.
        /// </summary>
        private bool mExclude;
        [DataMember]
        [Column(Name = "Exclude")]
        public bool Exclude
        {
            get { return mExclude; }
            set
            {
                if (mExclude != value)
                {
                    RaiseNotifyPropertyChanging("Exclude");
                    mExclude = value;
                    RaiseNotifyPropertyChanged("Exclude");
                }
            }
        }
        #endregion
    }
}
