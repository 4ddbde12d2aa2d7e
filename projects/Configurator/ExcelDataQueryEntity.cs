/*
 * Keeps the settings of an Excel data query as change-notifying entities. ExcelDataQueryEntity is
 * the card-level record and owns two lists: Filters holds ExcelDataQueryFilter rows and Templates
 * holds ExcelDataQueryTemplateEntity rows. Every property stores its value in a private field, and
 * its setter follows one sequence: compare with the current value, raise the changing
 * notification, store the value, raise the changed notification. Assigning an equal value
 * therefore fires nothing. The filter and template classes have no logic of their own and are
 * edited as items of the parent's lists. Only the card entity's constructor seeds defaults; the
 * other two start with every field at its type default.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class ExcelDataQueryEntity : AbstractCardEntity
    {
        /// <summary>
        /// Seeds what a new card needs. DBSources becomes "Tutte", Enabled becomes true and
        /// ItemType becomes ExcelDataQuery. Both collections are created empty, so callers can add
        /// filters or templates without a null check. DataContractSerializer does not run
        /// constructors, so a deserialized instance gets none of these defaults and keeps only what
        /// the payload carries; absent members stay null or false.
        /// </summary>
        public ExcelDataQueryEntity()
        {
            DBSources = "Tutte";
            Enabled = true;
            // The enum is written with its full namespace so that it cannot be confused with the
            // property of the same name declared in this class.
            this.ItemType = Pellarex.EstroAF.ItemType.ExcelDataQuery;
            // These assignments go through the property setters, not the fields. Changing and
            // changed notifications are therefore raised from inside the constructor for each
            // value that differs from the field's default, such as null to a new list.
            this.Filters = new ObservableList<ExcelDataQueryFilter>();
            this.Templates = new ObservableList<ExcelDataQueryTemplateEntity>();
        }

        protected override void OnIsValid(MessageList messageList)
        {
          
        }

        private string mItem;
        [NoTemplate]
        [Required]
        [DataMember]
        public string Item
        {
            get { return mItem; }
            set
            {
                // String != compares by value with ordinal rules. A change in letter case alone,
                // "abc" to "ABC", counts as a change and raises both notifications, while
                // reassigning the same text raises none.
                if (mItem != value)
                {
                    // Changing is raised before the field is written, so a listener reading the
                    // getter at that moment still sees the old value; changed follows only after
                    // the new value is stored.
                    RaiseNotifyPropertyChanging("Item");
                    mItem = value;
                    RaiseNotifyPropertyChanged("Item");
                }
            }
        }

        private string mFile;
        [NoTemplate]
        [DataMember]
        public string File
        {
            get { return mFile; }
            set
            {
                if (mFile != value)
                {
                    RaiseNotifyPropertyChanging("File");
                    mFile = value;
                    RaiseNotifyPropertyChanged("File");
                }
            }
        }

        private string mDescription;
        [Required]
        [DataMember]
        [StringLen(100)]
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

        private string mParent;
        [Required]
        [DataMember]
        public string Parent
        {
            get { return mParent; }
            set
            {
                if (mParent != value)
                {
                    RaiseNotifyPropertyChanging("Parent");
                    mParent = value;
                    RaiseNotifyPropertyChanged("Parent");
                }
            }
        }

        private ItemType mItemType;
        [DataMember]
        public ItemType ItemType
        {
            get { return mItemType; }
            set
            {
                if (mItemType != value)
                {
                    RaiseNotifyPropertyChanging("ItemType");
                    mItemType = value;
                    RaiseNotifyPropertyChanged("ItemType");
                }
            }
        }

        /// <summary>
        /// Set to true by the constructor; each assignment that actually flips the value raises
        /// both notifications.
        /// </summary>
        private bool mEnabled;
        [DataMember]
        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging("Enabled");
                    mEnabled = value;
                    RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// The constructor doesn't set this, so a new card starts at 0. The setter accepts any int,
        /// negatives included, with no range check.
        /// </summary>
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
        /// <summary>
        /// Starts false on a new card, unlike Enabled, because the constructor only sets Enabled.
        /// </summary>
        private bool mVisible;
        [DataMember]
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                if (mVisible != value)
                {
                    RaiseNotifyPropertyChanging("Visible");
                    mVisible = value;
                    RaiseNotifyPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Plain text with no parsing or splitting here; the constructor's "Tutte" is the only
        /// value this class assigns itself.
        /// </summary>
        private string mDBSources;
        [DataMember]
        public string DBSources
        {
            get { return mDBSources; }
            set
            {
                if (mDBSources != value)
                {
                    RaiseNotifyPropertyChanging("DBSources");
                    mDBSources = value;
                    RaiseNotifyPropertyChanged("DBSources");
                }
            }
        }
        private bool mSDP;

        [DataMember]
        public bool SDP
        {
            get { return mSDP; }
            set
            {
                if (mSDP != value)
                {
                    RaiseNotifyPropertyChanging("SDP");
                    mSDP = value;
                    RaiseNotifyPropertyChanged("SDP");
                }
            }
        }

        private string mStoreProcedureName;

        [DataMember]
        [StringLen(100)]
        public string StoreProcedureName
        {
            get { return mStoreProcedureName; }
            set
            {
                if (mStoreProcedureName != value)
                {
                    RaiseNotifyPropertyChanging("StoreProcedureName");
                    mStoreProcedureName = value;
                    RaiseNotifyPropertyChanged("StoreProcedureName");
                }
            }
        }

        /// <summary>
        /// Only replacing the whole list passes through this setter and raises notifications.
        /// Adding or removing filters changes the existing list object and never reaches this
        /// property.
        /// </summary>
        private ObservableList<ExcelDataQueryFilter> mFilters;
        [DataMember]
        public ObservableList<ExcelDataQueryFilter> Filters
        {
            get { return mFilters; }
            set
            {
                if (mFilters != value)
                {
                    RaiseNotifyPropertyChanging("Filters");
                    mFilters = value;
                    RaiseNotifyPropertyChanged("Filters");
                }
            }
        }

        /// <summary>
        /// Notifies only on replacement of the whole list, as with Filters. Assigning null is
        /// accepted, so readers must handle a missing list.
        /// </summary>
        private ObservableList<ExcelDataQueryTemplateEntity> mTemplates;
        [DataMember]
        [NoTemplate]
        public ObservableList<ExcelDataQueryTemplateEntity> Templates
        {
            get { return mTemplates; }
            set
            {
                if (mTemplates != value)
                {
                    RaiseNotifyPropertyChanging("Templates");
                    mTemplates = value;
                    RaiseNotifyPropertyChanged("Templates");
                }
            }
        }
    }

    /// <summary>
    /// One filter row of a query. Each property is a data member tagged with a column of the same
    /// name. With no constructor, strings start null, the ints at 0, FilterType at its enum default
    /// and IsMandatory false.
    /// </summary>
    [DataContract]
    public class ExcelDataQueryFilter : AbstractUpdatableEntity
    {
        private int mIdDeployment;

        [DataMember]
        [Column(Name = "IdDeployment")]
        public int IdDeployment
        {
            get { return mIdDeployment; }
            set
            {
                if (mIdDeployment != value)
                {
                    RaiseNotifyPropertyChanging("IdDeployment");
                    mIdDeployment = value;
                    RaiseNotifyPropertyChanged("IdDeployment");
                }
            }
        }

        /// <summary>
        /// This row's Item is independent of the card's Item; nothing here checks that the two
        /// match, and a filter is tied to a card only by sitting in its Filters list.
        /// </summary>
        private string mItem;

        [DataMember]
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

        /// <summary>
        /// Position and OrderNumber are separate ints. Nothing in this class keeps them in step
        /// with each other or unique across the rows of a Filters list.
        /// </summary>
        private int mPosition;

        [DataMember]
        [Column(Name = "Position")]
        public int Position
        {
            get { return mPosition; }
            set
            {
                if (mPosition != value)
                {
                    RaiseNotifyPropertyChanging("Position");
                    mPosition = value;
                    RaiseNotifyPropertyChanged("Position");
                }
            }
        }

        private string mFieldName;

        [DataMember]
        [Column(Name = "FieldName")]
        public string FieldName
        {
            get { return mFieldName; }
            set
            {
                if (mFieldName != value)
                {
                    RaiseNotifyPropertyChanging("FieldName");
                    mFieldName = value;
                    RaiseNotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// The enum lives in a Core sub-namespace that this file does not import, hence the full
        /// name on the field and the property.
        /// </summary>
        private Pellarex.EstroAF.Core.ExcelDataQueryFilterType mFilterType;

        [DataMember]
        [Column(Name = "FilterType")]
        public Pellarex.EstroAF.Core.ExcelDataQueryFilterType FilterType
        {
            get { return mFilterType; }
            set
            {
                if (mFilterType != value)
                {
                    RaiseNotifyPropertyChanging("FilterType");
                    mFilterType = value;
                    RaiseNotifyPropertyChanged("FilterType");
                }
            }
        }

        private string mViewName;

        [DataMember]
        [Column(Name = "ViewName")]
        public string ViewName
        {
            get { return mViewName; }
            set
            {
                if (mViewName != value)
                {
                    RaiseNotifyPropertyChanging("ViewName");
                    mViewName = value;
                    RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }

        private int mOrderNumber;

        [DataMember]
        [Column(Name = "OrderNumber")]
        public int OrderNumber
        {
            get { return mOrderNumber; }
            set
            {
                if (mOrderNumber != value)
                {
                    RaiseNotifyPropertyChanging("OrderNumber");
                    mOrderNumber = value;
                    RaiseNotifyPropertyChanged("OrderNumber");
                }
            }
        }

        private bool mIsMandatory;

        [DataMember]
        [Column(Name = "IsMandatory")]
        public bool IsMandatory
        {
            get { return mIsMandatory; }
            set
            {
                if (mIsMandatory != value)
                {
                    RaiseNotifyPropertyChanging("IsMandatory");
                    mIsMandatory = value;
                    RaiseNotifyPropertyChanged("IsMandatory");
                }
            }
        }
    }

    /// <summary>
    /// One template attached to a query through its Templates list. The empty constructor leaves
    /// TemplateName, LocalTemplatePath and BinaryFile null, TemplateDate at DateTime.MinValue and
    /// IsMandatory false.
    /// </summary>
    public class ExcelDataQueryTemplateEntity : AbstractUpdatableEntity
    {
        public ExcelDataQueryTemplateEntity()
        {

        }

        private string mTemplateName;

        [DataMember]
        public string TemplateName
        {
            get { return mTemplateName; }
            set
            {
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging("TemplateName");
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged("TemplateName");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only. Two values at the same instant but with a different
        /// Kind count as equal, so assigning one over the other raises no notification.
        /// </summary>
        private DateTime mTemplateDate;

        [DataMember]
        public DateTime TemplateDate
        {
            get { return mTemplateDate; }
            set
            {
                if (mTemplateDate != value)
                {
                    RaiseNotifyPropertyChanging("TemplateDate");
                    mTemplateDate = value;
                    RaiseNotifyPropertyChanged("TemplateDate");
                }
            }
        }

        private string mLocalTemplatePath;

        [DataMember]
        public string LocalTemplatePath
        {
            get { return mLocalTemplatePath; }
            set
            {
                if (mLocalTemplatePath != value)
                {
                    RaiseNotifyPropertyChanging("LocalTemplatePath");
                    mLocalTemplatePath = value;
                    RaiseNotifyPropertyChanged("LocalTemplatePath");
                }
            }
        }

        /// <summary>
        /// The binary content is held as an object reference. Changes made inside the assigned
        /// BinaryResultEntity do not pass through this setter; only assigning another instance, or
        /// null, can raise notifications.
        /// </summary>
        private BinaryResultEntity mBinaryFile;

        [DataMember]
        public BinaryResultEntity BinaryFile
        {
            get { return mBinaryFile; }
            set
            {
                if (mBinaryFile != value)
                {
                    RaiseNotifyPropertyChanging("BinaryFile");
                    mBinaryFile = value;
                    RaiseNotifyPropertyChanged("BinaryFile");
                }
            }
        }

        private bool mIsMandatory;

        [DataMember]
        public bool IsMandatory
        {
            get { return mIsMandatory; }
            set
            {
                if (mIsMandatory != value)
                {
                    RaiseNotifyPropertyChanging("IsMandatory");
                    mIsMandatory = value;
                    RaiseNotifyPropertyChanged("IsMandatory");
                }
            }
        }
    }
}
