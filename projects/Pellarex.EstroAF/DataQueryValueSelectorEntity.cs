/*
 * Serializable modal entity that carries a value lookup: a key and its data type, a description,
 * column definitions, a page of candidate values and the values picked. UniqueKey, Description and
 * Values raise changing and changed notifications through the base class; the other properties are
 * plain and raise none.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class DataQueryValueSelectorEntity : AbstractModalEntity
    {
        private string mUniqueKey;
        private string mDescription;
        private PagedData mValues;

        /// <summary>
        /// SelectedValues starts as an empty list, so callers can add to it without a null check; a
        /// serializer that bypasses constructors leaves it null when the payload lacks it.
        /// </summary>
        public DataQueryValueSelectorEntity()
        {
            SelectedValues = new List<object>();
        }

        [DataMember]
        public string UniqueKey
        {
            get { return mUniqueKey; }
            // Notifications fire only when the new value differs, so setting the same key twice
            // raises nothing.
            set
            {
                if (mUniqueKey != value)
                {
                    RaiseNotifyPropertyChanging("UniqueKey");
                    mUniqueKey = value;
                    RaiseNotifyPropertyChanged("UniqueKey");
                }
            }
        }

        [DataMember]
        public string Description
        {
            get { return mDescription; }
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
        public string ColumnDefinitions { get; set; }


        [DataMember]
        public DataType UniqueKeyDataType { get; set; }

        [DataMember]
        public PagedData Values
        {
            get { return mValues; }
            set
            {
                if (mValues != value)
                {
                    RaiseNotifyPropertyChanging("Values");
                    mValues = value;
                    RaiseNotifyPropertyChanged("Values");
                }
            }
        }

        [DataMember]
        public List<object> SelectedValues { get; set; }
    }
}
