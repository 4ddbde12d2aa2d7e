/*
 * Holds one row pairing a master and a slave data source for a tenant. The row also names a
 * sync-profile code and records the date of the last sync. All five properties use the same
 * compare-then-notify setters as the other entities and map to columns of the same name.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Configurator
{
    [DataContract()]
    public class MirrorTables : AbstractUpdatableEntity
    {
        int mIDTenant;
        string mDBSourceMaster;
        string mDBSourceSlave;
        string mCodSyncProfile;
        /// <summary>
        /// The field defaults to DateTime.MinValue until assigned, so a row never given a date
        /// reads as that minimum value.
        /// </summary>
        DateTime mLastSyncDate;

        [DataMember()]
        [Column(Name = "IDTenant")]
        public int IDTenant
        {
            get
            {
                return mIDTenant;
            }

            set
            {
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }

            }
        }

        /// <summary>
        /// Nothing here checks that the master and slave names differ; equal values are stored.
        /// </summary>
        [DataMember()]
        [Column(Name = "DBSourceMaster")]
        public string DBSourceMaster
        {
            get
            {
                return mDBSourceMaster;
            }

            set
            {
                if (mDBSourceMaster != value)
                {
                    RaiseNotifyPropertyChanging("DBSourceMaster");
                    mDBSourceMaster = value;
                    RaiseNotifyPropertyChanged("DBSourceMaster");
                }

            }
        }

        [DataMember()]
        [Column(Name = "DBSourceSlave")]
        public string DBSourceSlave
        {
            get
            {
                return mDBSourceSlave;
            }

            set
            {
                if (mDBSourceSlave != value)
                {
                    RaiseNotifyPropertyChanging("DBSourceSlave");
                    mDBSourceSlave = value;
                    RaiseNotifyPropertyChanged("DBSourceSlave");
                }

            }
        }

        [DataMember()]
        [Column(Name = "CodSyncProfile")]
        public string CodSyncProfile
        {
            get
            {
                return mCodSyncProfile;
            }

            set
            {
                if (mCodSyncProfile != value)
                {
                    RaiseNotifyPropertyChanging("CodSyncProfile");
                    mCodSyncProfile = value;
                    RaiseNotifyPropertyChanged("CodSyncProfile");
                }

            }
        }

        [DataMember()]
        [Column(Name = "LastSyncDate")]
        public DateTime LastSyncDate
        {
            get
            {
                return mLastSyncDate;
            }

            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same tick
                // count with a different Kind is treated as no change, and the stored Kind stays
                // the old one.
                if (mLastSyncDate != value)
                {
                    RaiseNotifyPropertyChanging("LastSyncDate");
                    mLastSyncDate = value;
                    RaiseNotifyPropertyChanged("LastSyncDate");
                }

            }
        }
    }
}
