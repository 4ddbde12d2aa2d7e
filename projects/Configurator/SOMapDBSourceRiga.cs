/*
 * Describes one row of the mapping between a local database source and an online one. A row holds
 * the names on both sides, sync options and the tables chosen for import. Most settings are
 * notifying properties, while sync bookkeeping such as IDOnline, LastSync, SyncId, ForceSync and
 * SyncTablesChaneged are plain auto-properties. Two computed properties compare PremiseDBSource
 * with PremiseDBSourceOnRead: one tells whether the row is unmapped, the other whether a trigger
 * must be created. SyncObjectToExclude is a separate plain holder of a source name and a list of
 * object names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Online;

namespace Configurator
{
    [DataContract]
    public class SOMapDBSourceRiga : AbstractUpdatableEntity
    {
        /// <summary>
        /// Starts SyncImportTable as an empty list so rows built in code can add tables at once.
        /// DataContractSerializer skips constructors, so a deserialized row has the list only if
        /// the payload carried it.
        /// </summary>
        public SOMapDBSourceRiga()
        {
            SyncImportTable = new List<ImportTableEntity>();
        }

        private string mOnlineDBSource;
        [DataMember]
        public string OnlineDBSource
        {
            get { return mOnlineDBSource; }
            set
            {
                if (mOnlineDBSource != value)
                {
                    RaiseNotifyPropertyChanging("OnlineDBSource");
                    mOnlineDBSource = value;
                    RaiseNotifyPropertyChanged("OnlineDBSource");
                }
            }
        }

        private string mOnlineDBSourceFriendlyName;
        [DataMember]
        public string OnlineDBSourceFriendlyName
        {
            get { return mOnlineDBSourceFriendlyName; }
            set
            {
                if (mOnlineDBSourceFriendlyName != value)
                {
                    RaiseNotifyPropertyChanging("OnlineDBSourceFriendlyName");
                    mOnlineDBSourceFriendlyName = value;
                    RaiseNotifyPropertyChanged("OnlineDBSourceFriendlyName");
                }
            }
        }
        [DataMember]
        public string OnlineDbName { get; set; }

        private string mPremiseDBSource;
        [DataMember]
        public string PremiseDBSource
        {
            get { return mPremiseDBSource; }
            set
            {
                if (mPremiseDBSource != value)
                {
                    RaiseNotifyPropertyChanging("PremiseDBSource");
                    mPremiseDBSource = value;
                    RaiseNotifyPropertyChanged("PremiseDBSource");
                }
            }
        }
        /// <summary>
        /// The reference value that MustCreateTrigger and IsToMap compare against. It raises no
        /// notification, and neither computed property is ever announced as changed by this class.
        /// </summary>
        [DataMember]
        public string PremiseDBSourceOnRead { get; set; }

        private int mCommandTimeout;
        [DataMember]
        public int CommandTimeout
        {
            get { return mCommandTimeout; }
            set
            {
                if (mCommandTimeout != value)
                {
                    RaiseNotifyPropertyChanging("CommandTimeout");
                    mCommandTimeout = value;
                    RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }

        private SOMapFrequency mUpdateFrequency;
        [DataMember]
        public SOMapFrequency UpdateFrequency
        {
            get { return mUpdateFrequency; }
            set
            {
                if (mUpdateFrequency != value)
                {
                    RaiseNotifyPropertyChanging("UpdateFrequency");
                    mUpdateFrequency = value;
                    RaiseNotifyPropertyChanged("UpdateFrequency");
                }
            }
        }
        private bool mRemoveMapping;
        [DataMember]
        public bool RemoveMapping
        {
            get { return mRemoveMapping; }
            set
            {
                if (mRemoveMapping != value)
                {
                    RaiseNotifyPropertyChanging("RemoveMapping");
                    mRemoveMapping = value;
                    RaiseNotifyPropertyChanged("RemoveMapping");
                }
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as (local source differs from
        /// PremiseDBSourceOnRead and not removing) or (tables changed and local source set and not
        /// removing). RemoveMapping true always gives false. Examples: PremiseDBSource "A" with
        /// OnRead null gives true; both "A" gives false unless SyncTablesChaneged is true;
        /// PremiseDBSource null with OnRead "A" gives true through the first clause.
        /// </summary>
        public bool MustCreateTrigger
        {
            get
            {
                return PremiseDBSource != PremiseDBSourceOnRead && !RemoveMapping || (SyncTablesChaneged && !string.IsNullOrEmpty(PremiseDBSource) && !RemoveMapping);
            }
        }
        /// <summary>
        /// Starts at 0 and takes any int; nothing here bounds it.
        /// </summary>
        private int mSyncYears;
        [DataMember]
        public int SyncYears
        {
            get { return mSyncYears; }
            set
            {
                if (mSyncYears != value)
                {
                    RaiseNotifyPropertyChanging("SyncYears");
                    mSyncYears = value;
                    RaiseNotifyPropertyChanged("SyncYears");
                }
            }
        }

        [DataMember]
        public Int32 IDOnline { get; set; }

        [DataMember]
        public Boolean ForceSync { get; set; }

        [DataMember]
        public DateTime LastSync { get; set; }

        [DataMember]
        public String SyncId { get; set; }

        /// <summary>
        /// Returns the constant "Tabelle" on every read. It has no backing field and no DataMember
        /// attribute, so it is not part of the serialized data.
        /// </summary>
        public String SyncTabelle
        {
            get
            {
                return "Tabelle";
            }
        }

        [DataMember]
        public Boolean SyncTablesChaneged { get; set; }

        [DataMember]
        private List<ImportTableEntity> mSyncImportTable;
        /// <summary>
        /// Replacing the list notifies, but adding or removing tables inside it does not.
        /// SyncTablesChaneged must be set separately for MustCreateTrigger to see such a change.
        /// </summary>
        [DataMember]
        public List<ImportTableEntity> SyncImportTable
        {
            get { return mSyncImportTable; }
            set
            {
                if (mSyncImportTable != value)
                {
                    RaiseNotifyPropertyChanging("SyncImportTable");
                    mSyncImportTable = value;
                    RaiseNotifyPropertyChanged("SyncImportTable");
                }
            }
        }
        private bool mForceUpdateStructure;
        [DataMember]
        public bool ForceUpdateStructure
        {
            get { return mForceUpdateStructure; }
            set
            {
                if (mForceUpdateStructure != value)
                {
                    RaiseNotifyPropertyChanging("ForceUpdateStructure");
                    mForceUpdateStructure = value;
                    RaiseNotifyPropertyChanged("ForceUpdateStructure");
                }
            }
        }

        /// <summary>
        /// True when PremiseDBSourceOnRead is null or empty, whatever the current PremiseDBSource
        /// holds.
        /// </summary>
        public bool IsToMap
        {
            get
            {
                return string.IsNullOrEmpty(PremiseDBSourceOnRead);
            }
        }
    }
    /// <summary>
    /// Plain holder with no notifications. Objects is never initialized here, so it stays null
    /// until assigned.
    /// </summary>
    public class SyncObjectToExclude
    {
        public string DBSource { get; set; }
        public List<string> Objects { get; set; }
    }
}
