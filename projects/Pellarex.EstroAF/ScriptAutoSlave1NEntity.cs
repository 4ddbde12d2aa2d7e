/*
 * Holds a table name, a row key and a row number as strings on a change-notifying entity. Each
 * setter stores a differing value and then raises only the changed notification, with no changing
 * notification before it.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class ScriptAutoSlave1NEntity : AbstractUpdatableEntity
    {
        #region Propertys
        string mTableName;
        string mRowKey;
        string mRowNumber;


        [DataMember]
        public string TableName
        {
            get { return mTableName; }
            set
            {
                if (mTableName != value)
                {
                    mTableName = value;
                    RaiseNotifyPropertyChanged("TableName");
                }
            }
        }

        [DataMember]
        public string RowKey
        {
            get { return mRowKey; }
            set
            {
                if (mRowKey != value)
                {
                    mRowKey = value;
                    RaiseNotifyPropertyChanged("RowKey");
                }
            }
        }

        /// <summary>
        /// The row number is kept as text, so assignment does no numeric check or conversion and
        /// accepts any string, including null.
        /// </summary>
        [DataMember]
        public string RowNumber
        {
            get { return mRowNumber; }
            set
            {
                if (mRowNumber != value)
                {
                    mRowNumber = value;
                    RaiseNotifyPropertyChanged("RowNumber");
                }
            }
        }
        #endregion
    }
}
