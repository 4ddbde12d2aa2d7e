
/*
 * Describes one SQL sync step for a target table as a data contract: the main statement, plain and
 * Cloud-prefixed before and after statements, flags, a category, the last sync time and a filter
 * column. Each setter compares the new value with its backing field and, only on a difference,
 * calls RaiseNotifyPropertyChanging, stores the value, then calls RaiseNotifyPropertyChanged with
 * the property's name. Two read-only temporary-table names are rebuilt from TargetTable on every
 * read. Clone copies every backing field declared here into a new instance without going through
 * the setters.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    /// <summary>
    /// One SQL sync step for a target table, with optional statements to run before and after the
    /// main one on each side.
    /// </summary>
    [DataContract]
    public class SqlInstructionEntity : AbstractUpdatableEntity, ICloneable
    {
        #region Properties

        /// <summary>
        /// Clone copies this field straight across, so a clone carries the same id as its original.
        /// </summary>
        private int mId;
        [DataMember]
        [Column(Name = "Id")]
        public int Id
        {
            get { return mId; }
            set
            {
                // Integer equality, so reassigning the same id notifies nothing. Zero and negative
                // ids pass unchecked.
                if (mId != value)
                {
                    RaiseNotifyPropertyChanging("Id");
                    mId = value;
                    RaiseNotifyPropertyChanged("Id");
                }
            }
        }

        private string mDBSource;
        [DataMember]
        [Column(Name = "DBSource")]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                // The comparison is ordinal and case-sensitive, so "Main" to "main", or null to
                // empty, counts as a change.
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }

        private string mTargetTable;
        [DataMember]
        [Column(Name = "TargetTable")]
        public string TargetTable
        {
            get { return mTargetTable; }
            set
            {
                // Only TargetTable is notified here. AzrTempTable and TempTable read it on demand
                // and change with it, yet no notification names them.
                if (mTargetTable != value)
                {
                    RaiseNotifyPropertyChanging("TargetTable");
                    mTargetTable = value;
                    RaiseNotifyPropertyChanged("TargetTable");
                }
            }
        }

        private string mStatement;
        [DataMember]
        [Column(Name = "Statement")]
        public string Statement
        {
            get { return mStatement; }
            set
            {
                // The statement text is stored as given, with no parsing or validation in this
                // class.
                if (mStatement != value)
                {
                    RaiseNotifyPropertyChanging("Statement");
                    mStatement = value;
                    RaiseNotifyPropertyChanged("Statement");
                }
            }
        }

        private bool mIsCustom;
        [DataMember]
        [Column(Name = "IsCustom")]
        public bool IsCustom
        {
            get { return mIsCustom; }
            set
            {
                if (mIsCustom != value)
                {
                    RaiseNotifyPropertyChanging("IsCustom");
                    mIsCustom = value;
                    RaiseNotifyPropertyChanged("IsCustom");
                }
            }
        }

        /// <summary>
        /// Until it is assigned, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime mLastSyncDate;
        [DataMember]
        [Column(Name = "LastSyncDate")]
        public DateTime LastSyncDate
        {
            get { return mLastSyncDate; }
            set
            {
                // The equality test ignores DateTimeKind. A new value that differs only in Kind is
                // not stored, so the earlier Kind stays.
                if (mLastSyncDate != value)
                {
                    RaiseNotifyPropertyChanging("LastSyncDate");
                    mLastSyncDate = value;
                    RaiseNotifyPropertyChanged("LastSyncDate");
                }
            }
        }
        /// <summary>
        /// Comparisons and assignments are field-level. Two instances with equal values are still
        /// distinct objects.
        /// </summary>
        private bool mIsCoreInstruction;
        [DataMember]
        [Column(Name = "IsCoreInstruction")]
        public bool IsCoreInstruction {
            get { return mIsCoreInstruction; }
            set 
            {
                // Only a real change notifies. Toggling true and then back to false raises two
                // Changing/Changed pairs.
                if (mIsCoreInstruction != value) 
                {
                    RaiseNotifyPropertyChanging("IsCoreInstruction");
                    mIsCoreInstruction = value;
                    RaiseNotifyPropertyChanged("IsCoreInstruction");
                }
            }
        }

        private string mBeforeStatement;
        [DataMember]
        [Column(Name = "BeforeStatement")]
        public string BeforeStatement
        {
            get { return mBeforeStatement; }
            set 
            {
                if (mBeforeStatement != value) 
                {
                    RaiseNotifyPropertyChanging("BeforeStatement");
                    mBeforeStatement = value;
                    RaiseNotifyPropertyChanged("BeforeStatement");
                }
            }
        }

        private string mCloudBeforeStatement;
        [DataMember]
        [Column(Name = "CloudBeforeStatement")]
        public string CloudBeforeStatement
        {
            get { return mCloudBeforeStatement; }
            set { 
                // The Cloud-prefixed statement has its own field and column, separate from
                // BeforeStatement. Setting one leaves the other unchanged.
                if(mCloudBeforeStatement != value) 
                {
                    RaiseNotifyPropertyChanging("CloudBeforeStatement");
                    mCloudBeforeStatement = value;
                    RaiseNotifyPropertyChanged("CloudBeforeStatement");
                }
            }
        }

        private string mAfterStatement;
        [DataMember]
        [Column(Name = "AfterStatement")]
        public string AfterStatement
        {
            get { return mAfterStatement; }
            set 
            {
                // Null is an accepted value, and with default fields both after statements start
                // out as null.
                if (mAfterStatement != value) 
                {
                    RaiseNotifyPropertyChanging("AfterStatement");
                    mAfterStatement = value;
                    RaiseNotifyPropertyChanged("AfterStatement");
                }
            }
        }

        private string mCloudAfterStatement;
        [DataMember]
        [Column(Name = "CloudAfterStatement")]
        public string CloudAfterStatement
        {
            get { return mCloudAfterStatement; }
            set 
            {
                // The order is the same in every setter: the Changing call runs while the old
                // value is still stored, and the Changed call runs after the new one is in place.
                if (mCloudAfterStatement != value) 
                {
                    RaiseNotifyPropertyChanging("CloudAfterStatement");
                    mCloudAfterStatement = value;
                    RaiseNotifyPropertyChanged("CloudAfterStatement");
                }
            }
        }

        private string mCategory;
        [DataMember]
        [Column(Name = "Category")]
        public string Category 
        {
            // Category is free text, and this class checks it against no fixed set of values.
            get { return mCategory; }
            set 
            {
                if (mCategory != value) 
                {
                    RaiseNotifyPropertyChanging("Category");
                    mCategory = value;
                    RaiseNotifyPropertyChanged("Category");
                }            
            }
        }

        /// <summary>
        /// Clone copies this field, so cloning keeps the flag even though serialization does not.
        /// </summary>
        private bool mIsDefault;
        /// <summary>
        /// No DataMember and no Column: this flag exists only on the in-memory object and is lost
        /// in serialization.
        /// </summary>
        public bool IsDefault 
        {
            get { return mIsDefault; }
            set { 
                if(mIsDefault != value ) 
                {
                    RaiseNotifyPropertyChanging("IsDefault");
                    mIsDefault = value;
                    RaiseNotifyPropertyChanged("IsDefault");
                }
            }
        }
        /// <summary>
        /// Derived only from TargetTable. "Orders" gives "TMP_Orders", and a null TargetTable gives
        /// just "TMP_". Neither name is serialized.
        /// </summary>
        public string AzrTempTable { get { return "TMP_" + TargetTable; } }
        /// <summary>
        /// The "##" prefix makes this a SQL Server global temporary table, visible to other
        /// sessions. "Orders" gives "##TMPOrders".
        /// </summary>
        public string TempTable { get { return "##TMP" + TargetTable; } }


        /// <summary>
        /// Here the Column attribute sits on the field, using the positional constructor, and the
        /// property carries no DataMember.
        /// </summary>
        [Column("FilterColumn")]
        private string mFilterColumn;
        /// <summary>
        /// The class is a DataContract, and neither this property nor its field is a DataMember, so
        /// the value is not serialized. Clone still carries it.
        /// </summary>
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

        #endregion

   
        /// <summary>
        /// Assigns backing fields directly, so building the copy raises no change notifications.
        /// Strings are immutable, so sharing them between original and copy is harmless.
        /// </summary>
        public override object Clone()
        {
            // The initializer sets only the fields declared in this class, so anything held by the
            // base class is whatever a new instance starts with. The result is typed object, so
            // callers cast it back. For example, an original with TargetTable "Orders" gives a
            // copy whose TempTable is also "##TMPOrders", and whose LastSyncDate, a value type, is
            // a separate copy with the same Kind.
            return new SqlInstructionEntity() { mId = mId, mDBSource = mDBSource, mTargetTable = mTargetTable, mStatement = mStatement, mIsCustom = mIsCustom, mLastSyncDate = mLastSyncDate
                , mIsCoreInstruction = mIsCoreInstruction, mBeforeStatement = mBeforeStatement, mCloudBeforeStatement = mCloudBeforeStatement, mAfterStatement = mAfterStatement, 
                mCloudAfterStatement = mCloudAfterStatement, mCategory = mCategory, mIsDefault = mIsDefault, mFilterColumn = mFilterColumn  };
        }
    }
}
