/*
 * Holds a modal dialog's state for writing an SQL query: the query text, an item name, and two
 * flags for detail mode and import. Each setter raises changing and changed notifications around
 * the assignment, and only when the new value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class DefineSQLQueryEntity: AbstractModalEntity
    {
        /// <summary>
        /// Query is kept as raw text; the setter stores it without any parsing or validation.
        /// </summary>
        private string mQuery;
        [DataMember]
        public string Query
        {
            get { return mQuery; }
            set
            {
                if (mQuery != value)
                {
                    RaiseNotifyPropertyChanging("Query");
                    mQuery = value;
                    RaiseNotifyPropertyChanged("Query");
                }
            }
        }

        private string mItemName;
        [DataMember]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// Both flags default to false, so a new entity starts outside detail mode with import
        /// disabled.
        /// </summary>
        private bool mDetailMode;
        [DataMember]
        public bool DetailMode
        {
            get { return mDetailMode; }
            set
            {
                if (mDetailMode != value)
                {
                    RaiseNotifyPropertyChanging("DetailMode");
                    mDetailMode = value;
                    RaiseNotifyPropertyChanged("DetailMode");
                }
            }
        }

        private bool mEnableImport;
        [DataMember]
        public bool EnableImport
        {
            get { return mEnableImport; }
            set
            {
                if (mEnableImport != value)
                {
                    RaiseNotifyPropertyChanging("EnableImport");
                    mEnableImport = value;
                    RaiseNotifyPropertyChanged("EnableImport");
                }
            }
        }
    }
}
