/*
 * Describes one table on an import list for an online record and a database source: the table
 * name, a locked flag mapped to column Locked, and an unmapped selection flag. Each setter checks
 * for a change before raising changing and changed notifications around the store.
 */
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class ImportTableEntity : AbstractUpdatableEntity
    {

        public ImportTableEntity()
            : base()
        {
        }


        private int mIdOnline;
        [DataMember]
        [Column(Name = "IDOnline")]
        public int IDOnline
        {
            get { return mIdOnline; }
            set
            {
                if (mIdOnline != value)
                {
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    mIdOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }

        private string mDBSource;
        [DataMember]
        [Column("DBSource")]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                if (mDBSource != value)
                {
                    this.RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    this.RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }

        private string mTablename;
        [DataMember]
        [Column("TableName")]
        public string Tablename
        {
            get { return mTablename; }
            set
            {
                if (mTablename != value)
                {
                    this.RaiseNotifyPropertyChanging("TableName");
                    mTablename = value;
                    this.RaiseNotifyPropertyChanged("TableName");
                }
            }
        }

        private bool mLocked;
        [DataMember]
        [Column(Name = "Locked")]
        public bool Locked
        {
            get { return mLocked; }
            set
            {
                if (mLocked != value)
                {
                    this.RaiseNotifyPropertyChanging("Locked");
                    mLocked = value;
                    this.RaiseNotifyPropertyChanged("Locked");
                }
            }
        }

        /// <summary>
        /// Serialized as a data member but carries no Column attribute, unlike the other stored
        /// values in this class.
        /// </summary>
        private bool mSelected;
        [DataMember]
        public bool Selected
        {
            get { return mSelected; }
            set
            {
                if (mSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("Selected");
                    mSelected = value;
                    this.RaiseNotifyPropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        /// Integer form of Locked: 1 when locked and 0 otherwise. It has no data-member or column
        /// attribute and raises no notification of its own, so a change to Locked does not announce
        /// a change to this value.
        /// </summary>
        public int LockedEnumType { get { return Locked ? 1 : 0; } }
    }
}
