/*
 * Persistence and transfer entities for alerts, free documents, scheduled application
 * notifications and per-user notifications. Column attributes map properties to data columns, and
 * DataMember marks what data-contract serialization carries. Properties with neither, such as
 * State or the computed display values, exist only in memory. The alert and scheduled-notification
 * types are plain property bags. The free-document update entity and its group rows raise changing
 * and changed notices from their setters for binding. NotificationUserEntity adds computed display
 * values, and ReminderAndNotificationEntity bundles user reminders with user notifications in one
 * serializable object.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class AlertEntity : IUpdatableEntity
    {
        /// <summary>
        /// DBSource and UserName start as empty strings rather than null; the other strings start
        /// null, and LastExecution stays at DateTime.MinValue until set.
        /// </summary>
        public AlertEntity()
        {
            DBSource = string.Empty;
            UserName = string.Empty;
        }

        [Column(Name="IdAlert")]
        public string AlertId { get; set; }

        [Column(Name = "AlertText")]
        public string Description { get; set; }

        [Column(Name = "IsConfigDB")]
        public bool IsConfigDB { get; set; }

        [Column(Name = "SqlCondition")]
        public string SqlCondition { get; set; }

        [Column(Name = "LastExecution")]
        public DateTime LastExecution { get; set; }

        [Column(Name = "IsEnabled")]
        public bool IsEnabled { get; set; }

        [Column(Name = "IsOn")]
        public bool IsOn { get; set; }

        /// <summary>
        /// State and IsFromCatalog have no Column attribute, so they are not mapped to columns.
        /// </summary>
        public EntityState State { get; set; }

        [Column(Name = "DBSource")]
        public string DBSource { get; set; }

        public bool IsFromCatalog { get; set; }

        [Column(Name = "Severity")]
        public AlertSeverty Severity { get; set; }

        [Column(Name = "IDTenant")]
        public int IDTenant { get; set; }

        [Column(Name = "UserName")]
        public string UserName { get; set; }

        [Column(Name = "LastError")]
        public string LastError { get; set; }
    }

    public class AlertDetails : IUpdatableEntity
    {
        [Column(Name = "IdAlert")]
        public int AlertId { get; set; }

        [Column(Name = "IdDetail")]
        public int IdDetail { get; set; }

        [Column(Name = "EffectType")]
        public EffectType Effect { get; set; }

        [Column(Name = "CodGroup")]
        public string CodGroup { get; set; }

        public EntityState State { get; set; }
    }


    /// <summary>
    /// Read-side document record: every property is a plain auto-property with no change
    /// notification, unlike FreeDocumentUpdateEntity.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class FreeDocumentBaseEntity
    {
        [Column("IDFreeDoc")]
        [System.Runtime.Serialization.DataMember]
        public int IDFreeDoc { get; set; }

        [Column("DocumentName")]
        [System.Runtime.Serialization.DataMember]
        public string DocumentName { get; set; }

        [Column("DocumentType")]
        [System.Runtime.Serialization.DataMember]
        public FreeDocumentType DocumentType { get; set; }

        /// <summary>
        /// Groups is mapped but has no DataMember, so it is not serialized; it starts as an empty
        /// string rather than null.
        /// </summary>
        [Column("Groups")]
        public string Groups { get; set; } = string.Empty;

        [Column("Parent")]
        [System.Runtime.Serialization.DataMember]
        public string Parent { get; set; }


        [Column("IsLocked")]
        [System.Runtime.Serialization.DataMember]
        public bool IsLocked { get; set; }

        [Column("FreeAccess")]
        [System.Runtime.Serialization.DataMember]
        public bool FreeAccess { get; set; }

        [Column("FileSize")]
        [System.Runtime.Serialization.DataMember]
        public int FileSize { get; set; }

        /// <summary>
        /// Integer division truncates, so FileSize 1500 gives "1 KB" and any size below 1024 gives
        /// "0 KB".
        /// </summary>
        public string FileSizeUI
        {
            get { return $"{FileSize / 1024} KB"; }
        }

        [Column("Predefined")]
        [System.Runtime.Serialization.DataMember]
        public bool Predefined { get; set; }
    }

    public class FreeDocumentUpdateEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Groups starts as an empty list so callers can add entries without a null check.
        /// IDFreeDoc and Parent are plain auto-properties that raise no notifications.
        /// </summary>
        public FreeDocumentUpdateEntity()
        {
            Groups = new ObservableList<FreeDocumentGroups>();
        }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IDFreeDoc")]
        public int IDFreeDoc { get; set; }

        private string mDocumentName;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DocumentName")]
        public string DocumentName
        {
            get { return mDocumentName; }
            set
            {
                // Equal values raise nothing. Otherwise changing is raised before the store and
                // changed after it, so a listener reading the property during the changing notice
                // still sees the old value.
                if (mDocumentName != value)
                {
                    RaiseNotifyPropertyChanging("DocumentName");
                    mDocumentName = value;
                    RaiseNotifyPropertyChanged("DocumentName");
                }
            }
        }

        private FreeDocumentType mDocumentType;

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DocumentType")]
        public FreeDocumentType DocumentType
        {
            get { return mDocumentType; }
            set
            {
                // Enum values compare by their underlying number, so reassigning the same
                // FreeDocumentType raises nothing.
                if (mDocumentType != value)
                {
                    RaiseNotifyPropertyChanging("DocumentType");
                    mDocumentType = value;
                    RaiseNotifyPropertyChanged("DocumentType");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Parent")]
        public string Parent { get; set; }

        private ObservableList<FreeDocumentGroups> mGroups;
        /// <summary>
        /// Groups carries DataMember but no Column, so it is serialized but not column-mapped.
        /// </summary>
        [System.Runtime.Serialization.DataMember] 
        public ObservableList<FreeDocumentGroups> Groups {
            get { return mGroups; }
            set
            {
                // The comparison is by reference. Assigning a different list with the same items
                // still raises both notices, and edits made inside the current list never pass
                // through this setter.
                if (mGroups != value)
                {
                    RaiseNotifyPropertyChanging("Groups");
                    mGroups = value;
                    RaiseNotifyPropertyChanged("Groups");
                }
            }
        }

        private DateTime mDataInserimento;

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataInserimento")]
        public DateTime DataInserimento
        {
            get { return mDataInserimento; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as unchanged and raises nothing.
                if (mDataInserimento != value)
                {
                    RaiseNotifyPropertyChanging("DataInserimento");
                    mDataInserimento = value;
                    RaiseNotifyPropertyChanged("DataInserimento");
                }
            }
        }

        private DateTime mUltimaModifica;

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        {
            get { return mUltimaModifica; }
            set
            {
                if (mUltimaModifica != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }

        private string mUtenteInserimento;

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "UtenteInserimento")]
        public string UtenteInserimento
        {
            get { return mUtenteInserimento; }
            set
            {
                if (mUtenteInserimento != value)
                {
                    RaiseNotifyPropertyChanging("UtenteInserimento");
                    mUtenteInserimento = value;
                    RaiseNotifyPropertyChanged("UtenteInserimento");
                }
            }
        }

        private string mUtente;

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Utente")]
        public string Utente
        {
            get { return mUtente; }
            set
            {
                if (mUtente != value)
                {
                    RaiseNotifyPropertyChanging("Utente");
                    mUtente = value;
                    RaiseNotifyPropertyChanged("Utente");
                }
            }
        }

        private bool mFreeAccess;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "FreeAccess")]
        public bool FreeAccess
        {
            get { return mFreeAccess; }
            set
            {
                if (mFreeAccess != value)
                {
                    RaiseNotifyPropertyChanging("FreeAccess");
                    mFreeAccess = value;
                    RaiseNotifyPropertyChanged("FreeAccess");
                }
            }
        }

    }

    [System.Runtime.Serialization.DataContract]
    public class FreeDocumentGroups : AbstractBindableEntity
    {
        private string mGroup;
        [System.Runtime.Serialization.DataMember]
        [Column]
        public string Group
        {
            get { return mGroup; }
            set
            {
                if (mGroup != value)
                {
                    RaiseNotifyPropertyChanging("Group");
                    mGroup = value;
                    RaiseNotifyPropertyChanged("Group");
                }
            }
        }

        /// <summary>
        /// Enabled has no Column attribute, so only Group is mapped; Enabled is still serialized
        /// and raises change notices.
        /// </summary>
        private bool mEnabled;
        [System.Runtime.Serialization.DataMember]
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
    }

    /// <summary>
    /// Plain column-mapped record with no DataContract and no change notification; none of its
    /// Column attributes gives an explicit name.
    /// </summary>
    public class ApplicationNotificationEntity
    {
        [Column]
        public string Name { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int StartTime { get; set; }

        [Column]
        public NotificationFrequency FrequencyHour { get; set; }

        [Column]
        public string ConditionSql { get; set; }

        [Column]
        public string NotificationMessage { get; set; }

        [Column]
        public string DetailSql { get; set; }

        [Column]
        public bool IsEnabled { get; set; }

    }

    /// <summary>
    /// Its own properties carry Column but no DataMember, and under DataContract only DataMember
    /// members are serialized. These values therefore travel through column mapping, not
    /// data-contract serialization. WebLink defaults to an empty string.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotificationEntity : AbstractUpdatableEntity
    {
        [Column("IdNotification")]
        public int IdNotification { get; set; }

        [Column("IDTenant")]
        public int IDTenant { get; set; }

        [Column("UserName")]
        public string UserName { get; set; }

        [Column("NotificationType")]
        public NotificationType Type { get; set; }

        [Column("NotificationCategory")]
        public NotificationCategory Category { get; set; }

        [Column("IdTitle")]
        public int IdTitle { get; set; }

        [Column("Title")]
        public string Title { get; set; }

        [Column("IdDetails")]
        public int IdDetails { get; set; }

        [Column("Details")]
        public string Details { get; set; }

        [Column("WebLink")]
        public string WebLink { get; set; } = String.Empty;
    }

    /// <summary>
    /// Per-user form of a notification. Besides the shared fields it records whether the notice was
    /// Notified or Dismissed, plus two dates. Every stored property here is both mapped and
    /// serialized.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotificationUserEntity : AbstractUpdatableEntity
    {
        [Column("IdNotification")]
        [System.Runtime.Serialization.DataMember]
        public int IdNotification { get; set; }

        [Column("IDTenant")]
        [System.Runtime.Serialization.DataMember]
        public int IDTenant { get; set; }

        [Column("NotificationType")]
        [System.Runtime.Serialization.DataMember]
        public NotificationType Type { get; set; }

        [Column("NotificationCategory")]
        [System.Runtime.Serialization.DataMember]
        public NotificationCategory Category { get; set; }

        [Column("Title")]
        [System.Runtime.Serialization.DataMember]
        public string Title { get; set; }

        [Column("Details")]
        [System.Runtime.Serialization.DataMember]
        public string Details { get; set; }

        [Column("WebLink")]
        [System.Runtime.Serialization.DataMember]
        public string WebLink { get; set; } = String.Empty;

        [Column("Notified")]
        [System.Runtime.Serialization.DataMember]
        public bool Notified { get; set; }

        [Column("Dismissed")]
        [System.Runtime.Serialization.DataMember]
        public bool Dismissed { get; set; }

        [Column("NotificationDate")]
        [System.Runtime.Serialization.DataMember]
        public DateTime NotificationDate { get; set; }

        [Column("CreateDate")]
        [System.Runtime.Serialization.DataMember]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Seconds elapsed since midnight on CreateDate's own day, fractions included. Building a
        /// date from year, month and day drops the time, and subtracting it leaves the time of day.
        /// For example, CreateDate at 14:30:15 gives 50400 + 1800 + 15 = 52215. Writes are
        /// discarded, so the value always follows CreateDate.
        /// </summary>
        public double EsTimeValue
        {
            get
            {
                DateTime createDate = new DateTime(CreateDate.Year, CreateDate.Month, CreateDate.Day);
                TimeSpan amount = CreateDate - createDate;
                return amount.TotalSeconds;
            }
            set
            {
            }
        }

        /// <summary>
        /// A WebLink notification always shows the button. Any other type shows it only when
        /// Details has non-whitespace text, so Details of "  " hides it.
        /// </summary>
        public bool DetailButtonVisible
        {
            get
            {
                if (NotificationType.WebLink == Type)
                    return true;

                if (String.IsNullOrWhiteSpace(Details))
                    return false;

                return true;
            }
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class ReminderAndNotificationEntity
    {
        /// <summary>
        /// Both lists start empty when constructed in code. DataContractSerializer skips
        /// constructors, so after deserialization a list missing from the payload is null.
        /// </summary>
        public ReminderAndNotificationEntity()
        {
            Reminders = new System.Collections.Generic.List<UserReminder>();
            Notifications = new System.Collections.Generic.List<NotificationUserEntity>();
        }

        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<UserReminder> Reminders { get; set; }

        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<NotificationUserEntity> Notifications { get; set; }
    }
}
