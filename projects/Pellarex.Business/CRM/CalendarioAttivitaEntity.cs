/*
 * Defines the serializable data behind an activity calendar view. The root entity holds a schedule
 * id, an operator, a CRM group, a date range, lists of activities and of operators, and some
 * settings. Two item types describe a single activity and a single operator entry. Most properties
 * share one setter pattern: compare with the stored value and, only when it differs, raise a
 * changing notification, store the value, then raise a changed notification, so listeners see each
 * real change once. The root creates two of its lists in its constructor, and the item types
 * derive from a temp-table base and carry Column names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using Pellarex.EstroAF;
using Pellarex.Enum;



namespace Pellarex.CRM
{
    /// <summary>
    /// All three classes use this same data contract namespace; changing it, or renaming a
    /// DataMember property, changes the serialized names and breaks exchange with peers built
    /// against the current contract.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.example/entity")]
    public class CalendarioAttivitaEntity : AbstractActionViewEntity
    {
        #region campi

        /// <summary>
        /// Backing fields for the notifying properties; writing them directly skips both
        /// notifications, so code outside the setters should go through the properties.
        /// </summary>
        private int mScheduleID;
        private String mOperatore;
        private String mGruppoCRM;
        private DateTime mStartDate;
        private DateTime mEndDate;
        /// <summary>
        /// mAttivita and mOperatori are created by the constructor, but their setters still accept
        /// null.
        /// </summary>
        private ObservableList<AttivitaCalendarioStorage> mAttivita;
        private ObservableList<OperatoriCalendarioCRM> mOperatori;
        /// <summary>
        /// mOperatoriElenco is not created by the constructor, so it stays null until a caller
        /// assigns a list.
        /// </summary>
        private ObservableList<OperatoriCalendarioCRM> mOperatoriElenco;

        #endregion

        /// <summary>
        /// The lists are assigned through the setters, not the fields, so each assignment raises
        /// Changing and Changed during construction because the field starts as null.
        /// OperatoriElenco, Etichette, OperatoriSelezionati and CalendarioDefault are left null.
        /// </summary>
        public CalendarioAttivitaEntity()
        {
            this.Attivita = new ObservableList<AttivitaCalendarioStorage>();
            this.Operatori = new ObservableList<OperatoriCalendarioCRM>();
        }

        #region Proprietà Pubbliche

        [DataMemberAttribute]
        public int ScheduleID
        {
            get
            {
                return this.mScheduleID;
            }
            set
            {
                // Equality guard: setting ScheduleID to its current value raises neither
                // notification.
                if (mScheduleID != value)
                {
                    // Changing is raised before the field is written so handlers can still read
                    // the old value; Changed follows the write so handlers read the new one.
                    this.RaiseNotifyPropertyChanging("ScheduleID");
                    this.mScheduleID = value;
                    this.RaiseNotifyPropertyChanged("ScheduleID");
                }
            }
        }

        [DataMemberAttribute]
        public String Operatore
        {
            get
            {
                return this.mOperatore;
            }
            set
            {
                // For strings != compares text, so assigning an equal string held in another
                // instance raises nothing, while null and empty count as different values.
                if (mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatore");
                    this.mOperatore = value;
                    this.RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        [DataMemberAttribute]
        public String GruppoCRM
        {
            get
            {
                return this.mGruppoCRM;
            }
            set
            {
                if (mGruppoCRM != value)
                {
                    this.RaiseNotifyPropertyChanging("GruppoCRM");
                    this.mGruppoCRM = value;
                    this.RaiseNotifyPropertyChanged("GruppoCRM");
                }
            }
        }

        /// <summary>
        /// StartDate and EndDate hold DateTime.MinValue until set, and nothing checks that EndDate
        /// is not before StartDate.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get
            {
                return this.mStartDate;
            }
            set
            {
                if (mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    this.mStartDate = value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get
            {
                return this.mEndDate;
            }
            set
            {
                if (mEndDate != value)
                {
                    this.RaiseNotifyPropertyChanging("EndDate");
                    this.mEndDate = value;
                    this.RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

        [DataMemberAttribute]
        public ObservableList<AttivitaCalendarioStorage> Attivita
        {
            get
            {
                return this.mAttivita;
            }
            set
            {
                // Only replacing the whole list goes through this setter; adding or removing items
                // in the existing list does not, so any item-level notice depends on
                // ObservableList itself.
                if (mAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("Attivita");
                    this.mAttivita = value;
                    this.RaiseNotifyPropertyChanged("Attivita");
                }
            }
        }
        [DataMemberAttribute]
        public ObservableList<OperatoriCalendarioCRM> Operatori
        {
            get
            {
                return this.mOperatori;
            }
            set
            {
                if (mOperatori != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatori");
                    this.mOperatori = value;
                    this.RaiseNotifyPropertyChanged("Operatori");
                }
            }
        }
        [DataMemberAttribute]
        public ObservableList<OperatoriCalendarioCRM> OperatoriElenco
        {
            get
            {
                return this.mOperatoriElenco;
            }
            set
            {
                if (mOperatoriElenco != value)
                {
                    this.RaiseNotifyPropertyChanging("OperatoriElenco");
                    this.mOperatoriElenco = value;
                    this.RaiseNotifyPropertyChanged("OperatoriElenco");
                }
            }
        }
        /// <summary>
        /// These settings are plain auto-properties: assigning them raises none of the Changing or
        /// Changed notifications the other properties raise.
        /// </summary>
        [DataMemberAttribute]
        public Boolean AttivitaPerAltri { get; set; }
        [DataMemberAttribute]
        public Calendario CalendarioDefault { get; set; }
        [DataMemberAttribute]
        public Boolean GiornataInteraDaCalendarioOperatore { get; set; }
        [DataMemberAttribute]
        public List<EtichettaAttivita> Etichette { get; set; }
        /// <summary>
        /// OperatoriSelezionati holds plain ints and is null until assigned, unlike the Operatori
        /// list built in the constructor.
        /// </summary>
        [DataMemberAttribute]
        public List<int> OperatoriSelezionati { get; set; }


        #endregion
    }
    
    /// <summary>
    /// One activity row: each property carries a Column name equal to its property name, and each
    /// setter follows the same compare, Changing, store, Changed sequence as the root entity.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.example/entity")]
    public class AttivitaCalendarioStorage : AbstractTempTableItem
    {
        #region campi
        private Int32 mIdAttivita;
        private DateTime mStartDate;
        private DateTime mEndDate;
        private String mSubject;
        private String mLocation;
        private String mDescription;
        private Boolean mAllDayEvent;
        /// <summary>
        /// Nothing here ties LabelID to the root entity's Etichette list; it is stored as any int.
        /// </summary>
        private Int32 mLabelID;
        private Int32 mScheduleID;
        private String mReminderInfo;
        /// <summary>
        /// Reminder and recurrence data are kept as opaque strings that this class neither parses
        /// nor validates.
        /// </summary>
        private String mRecurrenceInfo;
        /// <summary>
        /// mBusyStatus is typed as the MostraCome enum, while mType is a bare int with no enum or
        /// range applied.
        /// </summary>
        private MostraCome mBusyStatus;
        private int mType;
        #endregion

        #region Proprietà Pubbliche

        [DataMemberAttribute]
        [Column(Name = "IdAttivita")]
        public Int32 IdAttivita
        {
            get
            {
                return this.mIdAttivita;
            }
            set
            {
                if (mIdAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAttivita");
                    this.mIdAttivita = value;
                    this.RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get
            {
                return this.mStartDate;
            }
            set
            {
                if (mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    this.mStartDate = value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get
            {
                return this.mEndDate;
            }
            set
            {
                if (mEndDate != value)
                {
                    this.RaiseNotifyPropertyChanging("EndDate");
                    this.mEndDate = value;
                    this.RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "Subject")]
        public String Subject
        {
            get
            {
                return this.mSubject;
            }
            set
            {
                if (mSubject != value)
                {
                    this.RaiseNotifyPropertyChanging("Subject");
                    this.mSubject = value;
                    this.RaiseNotifyPropertyChanged("Subject");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "Location")]
        public String Location
        {
            get
            {
                return this.mLocation;
            }
            set
            {
                if (mLocation != value)
                {
                    this.RaiseNotifyPropertyChanging("Location");
                    this.mLocation = value;
                    this.RaiseNotifyPropertyChanged("Location");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "Description")]
        public String Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "AllDayEvent")]
        public Boolean AllDayEvent
        {
            get
            {
                return this.mAllDayEvent;
            }
            set
            {
                // AllDayEvent is stored independently of StartDate and EndDate; setting it does
                // not adjust the times.
                if (mAllDayEvent != value)
                {
                    this.RaiseNotifyPropertyChanging("AllDayEvent");
                    this.mAllDayEvent = value;
                    this.RaiseNotifyPropertyChanged("AllDayEvent");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "LabelID")]
        public Int32 LabelID
        {
            get
            {
                return this.mLabelID;
            }
            set
            {
                if (mLabelID != value)
                {
                    this.RaiseNotifyPropertyChanging("LabelID");
                    this.mLabelID = value;
                    this.RaiseNotifyPropertyChanged("LabelID");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "ScheduleID")]
        public Int32 ScheduleID
        {
            get
            {
                return this.mScheduleID;
            }
            set
            {
                if (mScheduleID != value)
                {
                    this.RaiseNotifyPropertyChanging("ScheduleID");
                    this.mScheduleID = value;
                    this.RaiseNotifyPropertyChanged("ScheduleID");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "ReminderInfo")]
        public String ReminderInfo
        {
            get
            {
                return this.mReminderInfo;
            }
            set
            {
                if (mReminderInfo != value)
                {
                    this.RaiseNotifyPropertyChanging("ReminderInfo");
                    this.mReminderInfo = value;
                    this.RaiseNotifyPropertyChanged("ReminderInfo");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "RecurrenceInfo")]
        public String RecurrenceInfo
        {
            get
            {
                return this.mRecurrenceInfo;
            }
            set
            {
                if (mRecurrenceInfo != value)
                {
                    this.RaiseNotifyPropertyChanging("RecurrenceInfo");
                    this.mRecurrenceInfo = value;
                    this.RaiseNotifyPropertyChanged("RecurrenceInfo");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "BusyStatus")]
        public MostraCome BusyStatus
        {
            get
            {
                return this.mBusyStatus;
            }
            set
            {
                // Enum comparison is by underlying value, so an undefined numeric MostraCome value
                // is stored like any other.
                if (mBusyStatus != value)
                {
                    this.RaiseNotifyPropertyChanging("BusyStatus");
                    this.mBusyStatus = value;
                    this.RaiseNotifyPropertyChanged("BusyStatus");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "Type")]
        public Int32 Type
        {
            get
            {
                return this.mType;
            }
            set
            {
                if (mType != value)
                {
                    this.RaiseNotifyPropertyChanging("Type");
                    this.mType = value;
                    this.RaiseNotifyPropertyChanged("Type");
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One operator entry with a selection flag, used as the item type of both Operatori and
    /// OperatoriElenco.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.example/entity")]
    public class OperatoriCalendarioCRM : AbstractTempTableItem
    {
        #region campi
        private Int32 mScheduleID;
        private String mOperatore;
        private String mDescrizione;
        private Boolean mIsChecked;
        #endregion

        #region Proprietà Pubbliche

        /// <summary>
        /// This ScheduleID shares its name with the root entity's ScheduleID, but nothing in these
        /// classes links or checks the two.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "ScheduleID")]
        public Int32 ScheduleID
        {
            get
            {
                return this.mScheduleID;
            }
            set
            {
                if (mScheduleID != value)
                {
                    this.RaiseNotifyPropertyChanging("ScheduleID");
                    this.mScheduleID = value;
                    this.RaiseNotifyPropertyChanged("ScheduleID");
                }
            }
        }

        /// <summary>
        /// The Operatore property is bound to the column CodOperaio, so property and storage names
        /// differ; keep the Column name when renaming.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodOperaio")]
        public String Operatore
        {
            get
            {
                return this.mOperatore;
            }
            set
            {
                if (mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatore");
                    this.mOperatore = value;
                    this.RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "IsChecked")]
        public Boolean IsChecked
        {
            get
            {
                return this.mIsChecked;
            }
            set
            {
                // IsChecked raises notifications only on an actual change, so setting true on an
                // entry that is already checked raises nothing.
                if (mIsChecked != value)
                {
                    this.RaiseNotifyPropertyChanging("IsChecked");
                    this.mIsChecked = value;
                    this.RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }
        #endregion
    }
}
