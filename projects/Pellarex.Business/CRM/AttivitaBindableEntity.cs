/*
 * Holds one CRM activity record as a serializable object that reports its own changes, with no
 * logic beyond its property setters. Each property backed by a private field follows one pattern:
 * the setter compares the incoming value with the field, and only when they differ does it raise
 * the changing notification, store the value and then raise the changed notification, using the
 * helpers inherited from AbstractBindableEntity. Members marked DataMember are serialized by the
 * data contract serializer under the entity namespace, and most also carry a Column name. The last
 * six members are auto-properties, so setting them raises no notifications at all.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.ComponentModel;
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// The Namespace string becomes part of the data contract name, so changing it stops serialized
    /// data written under the old namespace from matching this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttivitaBindableEntity : AbstractBindableEntity, IAttivitaCRM
    {
        /// <summary>
        /// The string passed to each Raise call matches the property name, not the Column name;
        /// keep the two in step when renaming, because listeners receive only that string.
        /// </summary>
        [DataMember, Column(Name = "Description")]
        public string Description
        {
            get { return mDescription; }
            set
            {
                // Comparing first means that assigning the current value again raises nothing; for
                // strings, != compares contents ordinally, so a different instance with the same
                // text counts as unchanged, while null versus empty string counts as a change.
                if (mDescription != value)
                {
                    // Changing is raised while the old value is still in the field and Changed
                    // after the store, so listeners can read the before and after states; new
                    // properties should keep this order.
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        /// <summary>
        /// Strings default to null, so Description reads null until it is assigned; nothing here
        /// replaces null with an empty string.
        /// </summary>
        private string mDescription;


        [DataMember, Column(Name = "IdAttivita")]
        public int IdAttivita
        {
            get { return mIdAttivita; }
            set
            {
                // Int fields start at 0, so a new activity reports IdAttivita 0 until a value is
                // set; no range check is made on any of the int properties.
                if (mIdAttivita != value)
                {
                    RaiseNotifyPropertyChanging("IdAttivita");
                    mIdAttivita = value;
                    RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }
        private int mIdAttivita;

        [DataMember, Column(Name = "Type")]
        public int Type
        {
            get { return mType; }
            set
            {
                if (mType != value)
                {
                    RaiseNotifyPropertyChanging("Type");
                    mType = value;
                    RaiseNotifyPropertyChanged("Type");
                }
            }
        }
        private int mType;

        /// <summary>
        /// BusyStatus takes a MostraCome value, and its setter follows the same pattern, comparing
        /// with that type's != operator.
        /// </summary>
        [DataMember, Column(Name = "BusyStatus")]
        public MostraCome BusyStatus
        {
            get { return mBusyStatus; }
            set
            {
                if (mBusyStatus != value)
                {
                    RaiseNotifyPropertyChanging("BusyStatus");
                    mBusyStatus = value;
                    RaiseNotifyPropertyChanged("BusyStatus");
                }
            }
        }
        private MostraCome mBusyStatus;

        [DataMember, Column(Name = "LabelID")]
        public int LabelID
        {
            get { return mLabelID; }
            set
            {
                if (mLabelID != value)
                {
                    RaiseNotifyPropertyChanging("LabelID");
                    mLabelID = value;
                    RaiseNotifyPropertyChanged("LabelID");
                }
            }
        }
        private int mLabelID;

        [DataMember, Column(Name = "ScheduleID")]
        public int ScheduleID
        {
            get { return mScheduleID; }
            set
            {
                if (mScheduleID != value)
                {
                    RaiseNotifyPropertyChanging("ScheduleID");
                    mScheduleID = value;
                    RaiseNotifyPropertyChanged("ScheduleID");
                }
            }
        }
        private int mScheduleID;

        /// <summary>
        /// The bool flags AllDayEvent, Meeting, Private and AttivitaCalendario all start false and
        /// notify only on an actual flip.
        /// </summary>
        [DataMember, Column(Name = "AllDayEvent")]
        public bool AllDayEvent
        {
            get { return mAllDayEvent; }
            set
            {
                if (mAllDayEvent != value)
                {
                    RaiseNotifyPropertyChanging("AllDayEvent");
                    mAllDayEvent = value;
                    RaiseNotifyPropertyChanged("AllDayEvent");
                }
            }
        }
        private bool mAllDayEvent;

        [DataMember, Column(Name = "Meeting")]
        public bool Meeting
        {
            get { return mMeeting; }
            set
            {
                if (mMeeting != value)
                {
                    RaiseNotifyPropertyChanging("Meeting");
                    mMeeting = value;
                    RaiseNotifyPropertyChanged("Meeting");
                }
            }
        }
        private bool mMeeting;

        [DataMember, Column(Name = "Private")]
        public bool Private
        {
            get { return mPrivate; }
            set
            {
                if (mPrivate != value)
                {
                    RaiseNotifyPropertyChanging("Private");
                    mPrivate = value;
                    RaiseNotifyPropertyChanged("Private");
                }
            }
        }
        private bool mPrivate;

        /// <summary>
        /// IdAnagrafica and TipoAnagrafica are separate properties; the class does not check that
        /// they agree with each other.
        /// </summary>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        private int mIdAnagrafica;

        [DataMember, Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get { return mStartDate; }
            set
            {
                // DateTime != compares only the tick count and ignores Kind, so assigning the same
                // instant marked Utc instead of Local raises nothing and leaves the stored Kind
                // unchanged.
                if (mStartDate != value)
                {
                    RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }
        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, which is what StartDate, EndDate,
        /// UltimaModifica and DataInserimento return on a new instance.
        /// </summary>
        private DateTime mStartDate;

        [DataMember, Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get { return mEndDate; }
            set
            {
                // EndDate is stored independently of StartDate; no setter enforces any ordering
                // between the two, so an end before the start is accepted.
                if (mEndDate != value)
                {
                    RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }
        private DateTime mEndDate;

        [DataMember, Column(Name = "AttivitaCalendario")]
        public bool AttivitaCalendario
        {
            get { return mAttivitaCalendario; }
            set
            {
                if (mAttivitaCalendario != value)
                {
                    RaiseNotifyPropertyChanging("AttivitaCalendario");
                    mAttivitaCalendario = value;
                    RaiseNotifyPropertyChanged("AttivitaCalendario");
                }
            }
        }
        private bool mAttivitaCalendario;

        [DataMember, Column(Name = "TipoAnagrafica")]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;

        [DataMember, Column(Name = "Subject")]
        public string Subject
        {
            get { return mSubject; }
            set
            {
                if (mSubject != value)
                {
                    RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    RaiseNotifyPropertyChanged("Subject");
                }
            }
        }
        private string mSubject;

        [DataMember, Column(Name = "Location")]
        public string Location
        {
            get { return mLocation; }
            set
            {
                if (mLocation != value)
                {
                    RaiseNotifyPropertyChanging("Location");
                    mLocation = value;
                    RaiseNotifyPropertyChanged("Location");
                }
            }
        }
        private string mLocation;

        /// <summary>
        /// ReminderInfo and RecurrenceInfo are opaque strings to this class: it stores and compares
        /// them as text and never parses them.
        /// </summary>
        [DataMember, Column(Name = "ReminderInfo")]
        public string ReminderInfo
        {
            get { return mReminderInfo; }
            set
            {
                if (mReminderInfo != value)
                {
                    RaiseNotifyPropertyChanging("ReminderInfo");
                    mReminderInfo = value;
                    RaiseNotifyPropertyChanged("ReminderInfo");
                }
            }
        }
        private string mReminderInfo;

        [DataMember, Column(Name = "RecurrenceInfo")]
        public string RecurrenceInfo
        {
            get { return mRecurrenceInfo; }
            set
            {
                if (mRecurrenceInfo != value)
                {
                    RaiseNotifyPropertyChanging("RecurrenceInfo");
                    mRecurrenceInfo = value;
                    RaiseNotifyPropertyChanged("RecurrenceInfo");
                }
            }
        }
        private string mRecurrenceInfo;

        [DataMember, Column(Name = "IdOpportunita")]
        public int IdOpportunita
        {
            get { return mIdOpportunita; }
            set
            {
                if (mIdOpportunita != value)
                {
                    RaiseNotifyPropertyChanging("IdOpportunita");
                    mIdOpportunita = value;
                    RaiseNotifyPropertyChanged("IdOpportunita");
                }
            }
        }
        private int mIdOpportunita;

        /// <summary>
        /// IdStatoAttivita and StatoChiusura are the only members here that also carry NoTemplate.
        /// </summary>
        [DataMember, Column(Name = "IdStatoAttivita")]
        [NoTemplate]
        public int IdStatoAttivita
        {
            get { return mIdStatoAttivita; }
            set
            {
                if (mIdStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging("IdStatoAttivita");
                    mIdStatoAttivita = value;
                    RaiseNotifyPropertyChanged("IdStatoAttivita");
                }
            }
        }
        private int mIdStatoAttivita;

        [DataMember, Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        private TipologiaDocumento mTipoDocumento;

        /// <summary>
        /// The Column name IdDoc differs from the property name IdDocumento, while the notification
        /// uses IdDocumento.
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        private int mIdDocumento;

        /// <summary>
        /// Id is a string, unlike the int identifiers around it, so it defaults to null rather than
        /// 0.
        /// </summary>
        [DataMember, Column(Name = "Id")]
        public string Id
        {
            get { return mId; }
            set
            {
                if (mId != value)
                {
                    RaiseNotifyPropertyChanging("Id");
                    mId = value;
                    RaiseNotifyPropertyChanged("Id");
                }
            }
        }
        private string mId;

        [DataMember, Column(Name = "IdAgente")]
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
        private int mIdAgente;

        [DataMember, Column(Name = "IdTicket")]
        public int IdTicket
        {
            get { return mIdTicket; }
            set
            {
                if (mIdTicket != value)
                {
                    RaiseNotifyPropertyChanging("IdTicket");
                    mIdTicket = value;
                    RaiseNotifyPropertyChanged("IdTicket");
                }
            }
        }
        private int mIdTicket;

        [DataMember, Column(Name = "IdAttivitaTicket")]
        public int IdAttivitaTicket
        {
            get { return mIdAttivitaTicket; }
            set
            {
                if (mIdAttivitaTicket != value)
                {
                    RaiseNotifyPropertyChanging("IdAttivitaTicket");
                    mIdAttivitaTicket = value;
                    RaiseNotifyPropertyChanged("IdAttivitaTicket");
                }
            }
        }
        private int mIdAttivitaTicket;

        [DataMember, Column(Name = "Utente")]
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
        private string mUtente;

        [DataMember, Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica
        {
            get { return mUltimaModifica; }
            set
            {
                // UltimaModifica is only a stored value: nothing in this class stamps it when
                // other properties change, so a caller has to assign it.
                if (mUltimaModifica != value)
                {
                    RaiseNotifyPropertyChanging("UltimaModifica");
                    mUltimaModifica = value;
                    RaiseNotifyPropertyChanged("UltimaModifica");
                }
            }
        }
        private DateTime mUltimaModifica;

        [DataMember, Column(Name = "IdMemoNote")]
        public int IdMemoNote
        {
            get { return mIdMemoNote; }
            set
            {
                if (mIdMemoNote != value)
                {
                    RaiseNotifyPropertyChanging("IdMemoNote");
                    mIdMemoNote = value;
                    RaiseNotifyPropertyChanged("IdMemoNote");
                }
            }
        }
        private int mIdMemoNote;

        /// <summary>
        /// UtenteInserimento is the only virtual property, so a derived class can override it and
        /// bypass the change notifications in this setter.
        /// </summary>
        [DataMember, Column(Name = "UtenteInserimento")]
        public virtual string UtenteInserimento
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
        private string mUtenteInserimento;

        [DataMember, Column(Name = "DataInserimento")]
        public DateTime DataInserimento
        {
            get { return mDataInserimento; }
            set
            {
                // DataInserimento, like UltimaModifica, is never filled in automatically here.
                if (mDataInserimento != value)
                {
                    RaiseNotifyPropertyChanging("DataInserimento");
                    mDataInserimento = value;
                    RaiseNotifyPropertyChanged("DataInserimento");
                }
            }
        }
        private DateTime mDataInserimento;

        [DataMember, Column(Name = "CodiceUnivoco")]
        public string CodiceUnivoco
        {
            get { return mCodiceUnivoco; }
            set
            {
                if (mCodiceUnivoco != value)
                {
                    RaiseNotifyPropertyChanging("CodiceUnivoco");
                    mCodiceUnivoco = value;
                    RaiseNotifyPropertyChanged("CodiceUnivoco");
                }
            }
        }
        private string mCodiceUnivoco;

        /// <summary>
        /// StartHour is a DataMember with no Column name, unlike the members above, and it is not
        /// kept in sync with StartDate by this class.
        /// </summary>
        [DataMember]
        public int StartHour
        {
            get { return mStartHour; }
            set
            {
                if (mStartHour != value)
                {
                    RaiseNotifyPropertyChanging("StartHour");
                    mStartHour = value;
                    RaiseNotifyPropertyChanged("StartHour");
                }
            }
        }
        private int mStartHour;


        /// <summary>
        /// EndHour is likewise independent of EndDate and has no Column name.
        /// </summary>
        [DataMember]
        public int EndHour
        {
            get { return mEndHour; }
            set
            {
                if (mEndHour != value)
                {
                    RaiseNotifyPropertyChanging("EndHour");
                    mEndHour = value;
                    RaiseNotifyPropertyChanged("EndHour");
                }
            }
        }
        private int mEndHour;

        [DataMember]
        public ReminderAttivita ReminderAttivita
        {
            get { return mReminderAttivita; }
            set
            {
                // This check uses whatever != operator ReminderAttivita defines, or reference
                // identity if it defines none, so replacing the object with an equal-looking copy
                // may still raise both notifications.
                if (mReminderAttivita != value)
                {
                    RaiseNotifyPropertyChanging("ReminderAttivita");
                    mReminderAttivita = value;
                    RaiseNotifyPropertyChanged("ReminderAttivita");
                }
            }
        }
        private ReminderAttivita mReminderAttivita;

        /// <summary>
        /// The Column name CodOperaio differs from the property name Operatore.
        /// </summary>
        [DataMember, Column(Name = "CodOperaio")]
        public string Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        private string mOperatore;


        /// <summary>
        /// The Column name CodEtichetta differs from the property name Etichetta.
        /// </summary>
        [DataMember, Column(Name = "CodEtichetta")]
        public string Etichetta
        {
            get { return mEtichetta; }
            set
            {
                if (mEtichetta != value)
                {
                    RaiseNotifyPropertyChanging("Etichetta");
                    mEtichetta = value;
                    RaiseNotifyPropertyChanged("Etichetta");
                }
            }
        }
        private string mEtichetta;

        [DataMember, Column(Name = "StatoChiusura")]
        [NoTemplate]
        public StatoChiusuraAttivitaOpportunita StatoChiusura
        {
            get { return mStatoChiusura; }
            set
            {
                if (mStatoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("StatoChiusura");
                    mStatoChiusura = value;
                    RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }
        private StatoChiusuraAttivitaOpportunita mStatoChiusura;

        /// <summary>
        /// From here on the members are auto-properties: they are serialized but have no Column
        /// name, raise no change notifications and keep their type defaults, false or 0, until set.
        /// </summary>
        [DataMember]
        public bool ImpostaEtichetteDaOperatore { get; set; }

        [DataMember]
        public bool ImpostaEtichettaDefaultSoloNuovo { get; set; }

        [DataMember]
        public bool AttivitaPerAltri { get; set; }

        [DataMember]
        public bool GiornataInteraDaCalendarioOperatore { get; set; }

        [DataMember]
        public int IdCalendarioOperatore { get; set; }

        /// <summary>
        /// EntityState holds the default CardEntityState value on a new instance and, being an
        /// auto-property, changes silently.
        /// </summary>
        [DataMember]
        public CardEntityState EntityState { get; set; }
    }
}
