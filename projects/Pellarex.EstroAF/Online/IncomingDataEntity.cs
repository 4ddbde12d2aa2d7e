
/*
 * Holds one incoming record as a change-tracked row. Each property keeps its value in a private
 * field, and only when a new value differs from the current one does it call
 * RaiseNotifyPropertyChanging before the assignment and RaiseNotifyPropertyChanged after it,
 * passing the property's own name. The Column attributes tie each property to a column of the same
 * name. Description and the Import properties carry a state, a log and a key for the record, and
 * the notification helpers come from AbstractUpdatableEntity.
 */
using System;


namespace Pellarex.EstroAF.Online
{
    /// <summary>
    /// The class has no DataContract attribute; all ten properties carry Column, but only the last
    /// four are also marked DataMember.
    /// </summary>
    public class IncomingDataEntity : AbstractUpdatableEntity
    {
        private int mId;

        private string mData;

        private string mLastError;

        private int mIdAgente;

        private DateTime mDataOperazione;

        private string mItem;


        [Column(Name = "Id")]
        public int Id
        {
            get { return mId; }
            // The inequality check makes a repeated assignment of the same value silent; every
            // setter in this class uses the same guard and the same changing-then-changed order.
            set
            {
                if (mId != value)
                {
                    // Changing is raised while the old value is still in the field, so listeners
                    // can still read the previous value at that point.
                    RaiseNotifyPropertyChanging("Id");
                    mId = value;
                    RaiseNotifyPropertyChanged("Id");
                }
            }
        }

        [Column(Name = "Data")]
        public string Data
        {
            get { return mData; }
            set
            {
                // String inequality compares contents, not references, so assigning an equal but
                // separate string raises no notification, while going from null to an empty string
                // does count as a change.
                if (mData != value)
                {
                    RaiseNotifyPropertyChanging("Data");
                    mData = value;
                    RaiseNotifyPropertyChanged("Data");
                }
            }
        }

        [Column(Name = "LastError")]
        public string LastError
        {
            get { return mLastError; }
            set
            {
                if (mLastError != value)
                {
                    RaiseNotifyPropertyChanging("LastError");
                    mLastError = value;
                    RaiseNotifyPropertyChanged("LastError");
                }
            }
        }

        [Column(Name = "IdAgente")]
        public int IdAgente
        {
            get { return mIdAgente; }
            set
            {
                if (mIdAgente != value)
                {
                    RaiseNotifyPropertyChanging("IdAgente");
                    mIdAgente = value;
                    RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }

        [Column(Name = "DataOperazione")]
        public DateTime DataOperazione
        {
            get { return mDataOperazione; }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs just in Kind
                // (local versus UTC) is treated as unchanged and is not stored.
                if (mDataOperazione != value)
                {
                    RaiseNotifyPropertyChanging("DataOperazione");
                    mDataOperazione = value;
                    RaiseNotifyPropertyChanged("DataOperazione");
                }
            }
        }

        [Column(Name = "Item")]
        public string Item
        {
            get { return mItem; }
            set
            {
                if (mItem != value)
                {
                    RaiseNotifyPropertyChanging("Item");
                    mItem = value;
                    RaiseNotifyPropertyChanged("Item");
                }
            }
        }

        private string mDescription;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Description")]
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

        /// <summary>
        /// The enum comparison in this setter works on the underlying IncomingDataState values, so
        /// reassigning the current state raises nothing.
        /// </summary>
        private IncomingDataState mImportState;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "ImportState")]
        public IncomingDataState ImportState
        {
            get { return mImportState; }
            set
            {
                if (mImportState != value)
                {
                    RaiseNotifyPropertyChanging("ImportState");
                    mImportState = value;
                    RaiseNotifyPropertyChanged("ImportState");
                }
            }
        }

        private string mImportLog;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "ImportLog")]
        public string ImportLog
        {
            get { return mImportLog; }
            set
            {
                if (mImportLog != value)
                {
                    RaiseNotifyPropertyChanging("ImportLog");
                    mImportLog = value;
                    RaiseNotifyPropertyChanged("ImportLog");
                }
            }
        }

        private string mImportedPk;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "ImportedPk")]
        public string ImportedPk
        {
            get { return mImportedPk; }
            set
            {
                if (mImportedPk != value)
                {
                    RaiseNotifyPropertyChanging("ImportedPk");
                    mImportedPk = value;
                    RaiseNotifyPropertyChanged("ImportedPk");
                }
            }
        }
    }
}
