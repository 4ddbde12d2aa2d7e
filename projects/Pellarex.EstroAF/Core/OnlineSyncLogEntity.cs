/*
 * Records one synchronization log entry: IDs for the log, the activation and the online record,
 * log text or raw log bytes, an error flag, a creation date and a local database source. Each
 * setter checks for a change, then raises changing, stores the value and raises changed. The two
 * log setters also raise changed for the derived HasLog flag, so bindings to it refresh. All
 * stored values are data members and mapped columns; HasLog is neither.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class OnlineSyncLogEntity : AbstractUpdatableEntity
    {
        private int mIDLog;
        [DataMember]
        [Column(Name = "IDLog")]
        public int IDLog
        {
            get { return mIDLog; }
            set
            {
                if (mIDLog != value)
                {
                    this.RaiseNotifyPropertyChanging("IDLog");
                    mIDLog = value;
                    this.RaiseNotifyPropertyChanged("IDLog");
                }
            }
        }

        private int mIDAttivazione;
        [DataMember]
        [Column(Name = "IDAttivazione")]
        public int IDAttivazione
        {
            get { return mIDAttivazione; }
            set
            {
                if (mIDAttivazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IDAttivazione");
                    mIDAttivazione = value;
                    this.RaiseNotifyPropertyChanged("IDAttivazione");
                }
            }
        }

        private int mIDOnline;
        [DataMember]
        [Column(Name="IDOnline")]
        public int IDOnline
        {
            get { return mIDOnline; }
            set
            {
                if (mIDOnline != value)
                {
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    mIDOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }        

        private string mLogContent;
        [DataMember]
        [Column(Name = "LogContent")]
        public string LogContent
        {
            get { return mLogContent; }
            set
            {
                if (mLogContent != value)
                {
                    this.RaiseNotifyPropertyChanging("LogContent");
                    mLogContent = value;
                    this.RaiseNotifyPropertyChanged("LogContent");
                    // HasLog has no setter of its own, so this extra changed notification is its
                    // only signal; no changing notification is raised for it.
                    this.RaiseNotifyPropertyChanged("HasLog");
                }
            }
        }

        private byte [] mLogBytes;
        [DataMember]
        [Column(Name = "LogBytes")]
        public byte[] LogBytes
        {
            get { return mLogBytes; }
            set
            {
                // Arrays compare by reference here. Assigning a new array with identical bytes
                // raises notifications, while editing the held array in place raises none and
                // leaves HasLog listeners unaware.
                if (mLogBytes != value)
                {
                    this.RaiseNotifyPropertyChanging("LogBytes");
                    mLogBytes = value;
                    this.RaiseNotifyPropertyChanged("LogBytes");
                    this.RaiseNotifyPropertyChanged("HasLog");
                }
            }
        }

        /// <summary>
        /// True when LogContent has any text or LogBytes is non-null, even an empty array. For
        /// example, LogContent "" with LogBytes new byte[0] gives true, while "" or null with
        /// LogBytes null gives false. It has no DataMember, so a receiver computes it from the two
        /// serialized fields.
        /// </summary>
        public bool HasLog { get { return !String.IsNullOrEmpty(LogContent) || LogBytes != null; } }
        
        private bool mHasError;
        [DataMember]
        [Column(Name = "HasError")]
        public bool HasError
        {
            get { return mHasError; }
            set
            {
                if (mHasError != value)
                {
                    this.RaiseNotifyPropertyChanging("HasError");
                    mHasError = value;
                    this.RaiseNotifyPropertyChanged("HasError");
                }
            }
        }

        private DateTime mCreationDate;
        [DataMember]
        [Column(Name = "CreationDate")]
        public DateTime CreationDate
        {
            get { return mCreationDate; }
            set
            {
                // CreationDate equality ignores DateTime.Kind, so replacing a local time with a
                // UTC value of equal ticks raises nothing.
                if (mCreationDate != value)
                {
                    this.RaiseNotifyPropertyChanging("CreationDate");
                    mCreationDate = value;
                    this.RaiseNotifyPropertyChanged("CreationDate");
                }
            }
        }

        private string mLocalDBSource;
        [DataMember]
        [Column(Name = "LocalDBSource")]
        public string LocalDBSource
        {
            get { return mLocalDBSource; }
            set
            {
                if (mLocalDBSource != value)
                {
                    this.RaiseNotifyPropertyChanging("LocalDBSource");
                    mLocalDBSource = value;
                    this.RaiseNotifyPropertyChanged("LocalDBSource");
                }
            }
        }

    }
}
