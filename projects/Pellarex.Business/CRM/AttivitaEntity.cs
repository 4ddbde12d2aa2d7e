/*
 * Defines the activity record, a parameter bag whose members reuse several of that record's names
 * and types, and an exception that carries only a message. Each column-backed property of
 * AttivitaEntity keeps a private field and acts only when the incoming value differs from the
 * stored one. In that case it raises a changing notification, stores the value, then raises a
 * changed notification, so the field holds the old value during the first call and the new one
 * during the second. StartHour, EndHour and ReminderAttivita follow the same pattern but have no
 * Column attribute. The auto-properties near the end have neither notifications nor a Column
 * attribute, and four of them can be filled in one step from a ParametriCRM. OnIsValid gathers
 * every rule violation into the caller's MessageList instead of stopping at the first.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.CRM
{
    /// <summary>
    /// Serialized under the namespace given in the DataContract attribute; every public property of
    /// the class carries DataMember, so all of them travel with the serialized form, including the
    /// flags that have no Column attribute.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttivitaEntity : AbstractCardEntity, IAttivitaCRM
    {
        /// <summary>
        /// The setter below compares strings by value, so assigning an equal copy is silent, while
        /// switching between null and an empty string counts as a change and raises both
        /// notifications.
        /// </summary>
        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get { return mDescription; }
            set
            {
                // The guard keeps repeated assignments of the same value from firing
                // notifications; the same guard, call order and store appear in every notifying
                // setter of this class.
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Integer identifiers start at 0; assigning 0 to a fresh instance raises nothing because
        /// it equals the default value.
        /// </summary>
        private int mIdAttivita;
        [DataMember]
        [Column(Name = "IdAttivita")]
        public int IdAttivita
        {
            get { return mIdAttivita; }
            set
            {
                if (mIdAttivita != value)
                {
                    RaiseNotifyPropertyChanging("IdAttivita");
                    mIdAttivita = value;
                    RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }

        /// <summary>
        /// Stored as a plain int with no enum behind it, so any integer is accepted and compared
        /// numerically.
        /// </summary>
        private int mType;
        [DataMember]
        [Column(Name = "Type")]
        [NoTemplateAttribute]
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

        /// <summary>
        /// Enum values are compared by their underlying number; a value cast from an integer
        /// outside the MostraCome members is still stored, since no setter in this class checks
        /// ranges.
        /// </summary>
        private MostraCome mBusyStatus;
        [DataMember]
        [Column(Name = "BusyStatus")]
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

        private int mLabelID;
        [DataMember]
        [Column(Name = "LabelID")]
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

        private int mScheduleID;
        [DataMember]
        [Column(Name = "ScheduleID")]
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

        /// <summary>
        /// Boolean flags notify only on an actual flip: setting true twice in a row raises one
        /// changing and changed pair, not two.
        /// </summary>
        private bool mAllDayEvent;
        [DataMember]
        [Column(Name = "AllDayEvent")]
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

        private bool mMeeting;
        [DataMember]
        [Column(Name = "Meeting")]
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

        private bool mPrivate;
        [DataMember]
        [Column(Name = "Private")]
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

        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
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

        /// <summary>
        /// DateTime inequality compares ticks only, so assigning a value that differs from the
        /// stored one only in Kind raises nothing and leaves the old Kind in place.
        /// </summary>
        private DateTime mStartDate;
        [DataMember]
        [Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get { return mStartDate; }
            set
            {
                if (mStartDate != value)
                {
                    RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        /// <summary>
        /// OnIsValid compares only the Date part of StartDate and EndDate; the time of day is
        /// judged separately through StartHour and EndHour.
        /// </summary>
        private DateTime mEndDate;
        [DataMember]
        [Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get { return mEndDate; }
            set
            {
                if (mEndDate != value)
                {
                    RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

        private bool mAttivitaCalendario;
        [DataMember]
        [Column(Name = "AttivitaCalendario")]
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

        /// <summary>
        /// An enum like BusyStatus; the setter stores any value of the type, whether or not it is a
        /// named member, and compares by underlying number.
        /// </summary>
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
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

        private string mSubject;
        [DataMember]
        [Column(Name = "Subject")]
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

        private string mLocation;
        [DataMember]
        [Column(Name = "Location")]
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

        private string mReminderInfo;
        [DataMember]
        [Column(Name = "ReminderInfo")]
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

        private string mRecurrenceInfo;
        [DataMember]
        [Column(Name = "RecurrenceInfo")]
        [NoTemplateAttribute]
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

        private int mIdOpportunita;
        [DataMember]
        [Column(Name = "IdOpportunita")]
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

        private int mIdStatoAttivita;
        [DataMember]
        [NoTemplateAttribute]
        [Column(Name = "IdStatoAttivita")]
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

        /// <summary>
        /// Enum-typed and stored as given; it sits beside IdDocumento, and each one is set
        /// independently of the other.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]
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

        /// <summary>
        /// The Column attribute names IdDoc rather than the property name, so renaming either side
        /// needs the other kept in step.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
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

        /// <summary>
        /// A string identifier alongside the integer IdAttivita; the two are separate fields, and
        /// setting one never touches the other.
        /// </summary>
        private string mId;
        [DataMember]
        [Column(Name = "Id")]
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

        private int mIdAgente;
        [DataMember]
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

        private int mIdTicket;
        [DataMember]
        [Column(Name = "IdTicket")]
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

        /// <summary>
        /// IdTicket and IdAttivitaTicket are independent integers; neither setter reads or adjusts
        /// the other.
        /// </summary>
        private int mIdAttivitaTicket;
        [DataMember]
        [Column(Name = "IdAttivitaTicket")]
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

        /// <summary>
        /// Property Operatore is backed by column CodOperaio; the names differ in the same way as
        /// Etichetta and CodEtichetta below.
        /// </summary>
        private string mOperatore;
        [DataMember]
        [Column(Name = "CodOperaio")]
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

        private string mEtichetta;
        [DataMember]
        [Column(Name = "CodEtichetta")]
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

        /// <summary>
        /// The enum-typed closing state is stored without any check against IdStatoAttivita; the
        /// two can be set to any combination.
        /// </summary>
        private StatoChiusuraAttivitaOpportunita mStatoChiusura;
        [NoTemplateAttribute]
        [DataMember]
        [Column(Name = "StatoChiusura")]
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

        private string mCodiceUnivoco;
        [DataMember]
        [Column(Name = "CodiceUnivoco")]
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

        /// <summary>
        /// Has DataMember but no Column attribute, unlike the properties above. OnIsValid reads it
        /// only when start and end fall on the same day, and no range is enforced, so a negative
        /// value or one over 23 is stored as given.
        /// </summary>
        private int mStartHour;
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

        /// <summary>
        /// Same pattern as StartHour: it has no Column attribute and is compared against StartHour
        /// only on a single-day activity.
        /// </summary>
        private int mEndHour;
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

        /// <summary>
        /// The != guard here uses whatever equality ReminderAttivita defines: reference comparison
        /// unless that type overloads the operator, in which case an equal but distinct object
        /// raises nothing.
        /// </summary>
        private ReminderAttivita mReminderAttivita;
        [DataMember]
        public ReminderAttivita ReminderAttivita
        {
            get { return mReminderAttivita; }
            set
            {
                if (mReminderAttivita != value)
                {
                    RaiseNotifyPropertyChanging("ReminderAttivita");
                    mReminderAttivita = value;
                    RaiseNotifyPropertyChanged("ReminderAttivita");
                }
            }
        }

        /// <summary>
        /// From here on the auto-properties carry neither change notifications nor a Column
        /// attribute; they keep their defaults, false, 0 or null, until assigned.
        /// </summary>
        [DataMember]
        public bool ImpostaEtichetteDaOperatore { get; set; }

        [DataMember]
        public bool GestioneFiltriAttivita { get; set; }

        [DataMember]
        public bool ImpostaEtichettaDefaultSoloNuovo { get; set; }

        [DataMember]
        public bool AttivitaPerAltri { get; set; }

        [DataMember]
        public int ScheduleIDUtenteLogin { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// One of the four flags copied by ImpostaParametriCRM, together with the three flags
        /// declared just above AttivitaPerAltri.
        /// </summary>
        [DataMember]
        public bool GiornataInteraDaCalendarioOperatore { get; set; }

        [DataMember]
        public int IdCalendarioOperatore { get; set; }

        [DataMember]
        public string TimeLineDescriptionOpportunita { get; set; }

		[DataMember]
		public string ExternalUserName { get; set; }

        /// <summary>
        /// Copies exactly four flags from parametriCRM. AttivitaPerAltri, ScheduleIDUtenteLogin,
        /// AbilitaGestioneDateValidita, IdCalendarioOperatore and the two string properties keep
        /// whatever they held. A null argument throws NullReferenceException at the first read,
        /// before any flag is set.
        /// </summary>
        public void ImpostaParametriCRM(ParametriCRM parametriCRM)
        {
            ImpostaEtichetteDaOperatore = parametriCRM.ImpostaEtichetteDaOperatore;
            GestioneFiltriAttivita = parametriCRM.GestioneFiltriAttivita;
            ImpostaEtichettaDefaultSoloNuovo = parametriCRM.ImpostaEtichettaDefaultSoloNuovo;
            GiornataInteraDaCalendarioOperatore = parametriCRM.GiornataInteraDaCalendarioOperatore;
        }

        /// <summary>
        /// Appends one Error item to messageList for each failed rule, and no check returns early.
        /// An entity with neither date and IdStatoAttivita 0 therefore yields three messages: the
        /// two date ones and the state one, since the ordering block is skipped.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Whatever DBHelper.IsNullDate treats as an empty date fails here; the same test gates
            // the ordering checks below.
            if (Pellarex.EstroAF.DBHelper.IsNullDate(StartDate))
            {
                var mi = new MessageItem("Impostare la Data Inizio Attività.", -1, nameof(StartDate), MessageType.Error);
                messageList.Add(mi);
            }
            if (Pellarex.EstroAF.DBHelper.IsNullDate(EndDate))
            {
                var mi = new MessageItem("Impostare la Data Fine Attività.", -1, nameof(EndDate), MessageType.Error);
                messageList.Add(mi);
            }

            // The ordering checks run only when both dates pass the null test, so a missing date
            // never also produces an inconsistency message.
            if (!Pellarex.EstroAF.DBHelper.IsNullDate(StartDate) && !Pellarex.EstroAF.DBHelper.IsNullDate(EndDate))
            {
                // Only calendar days are compared. Starting late on one day and ending early the
                // next passes, while a start on a later day than the end fails here, and then the
                // hour rule below cannot apply because the days differ.
                if (StartDate.Date > EndDate.Date)
                {
                    var mi = new MessageItem("Le Date Inizio e Fine Attività sono incongruenti.", -1, nameof(StartDate), MessageType.Error);
                    messageList.Add(mi);
                }
                // On the same day the hours decide: StartHour 15 with EndHour 9 fails, while equal
                // hours such as 9 and 9 pass, because only a strictly greater start is rejected.
                if (StartDate.Date == EndDate.Date && StartHour > EndHour)
                {
                    var mi = new MessageItem("Gli Orari Inizio e Fine Attività sono incongruenti.", -1, nameof(StartHour), MessageType.Error);
                    messageList.Add(mi);
                }
            }
            // Zero is treated as no state chosen; any non-zero IdStatoAttivita passes, and nothing
            // checks that it refers to an existing state.
            if (IdStatoAttivita == 0)
            {
                var mi = new MessageItem("Impostare lo Stato Attività.", -1, nameof(IdStatoAttivita), MessageType.Error);
                messageList.Add(mi);
            }
        }
    }

    /// <summary>
    /// A plain data contract whose auto-properties raise no notifications and are never validated;
    /// its members reuse the names and types of matching AttivitaEntity properties, but no code in
    /// this class copies values between the two.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAperturaAttivita
    {
        [DataMember]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public int IdAgente { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Etichetta { get; set; }

        [DataMember]
        public int LabelID { get; set; }

        [DataMember]
        public int IdOpportunita { get; set; }
    }

    /// <summary>
    /// Only a message constructor is declared, so there is no overload that takes an inner
    /// exception.
    /// </summary>
    public class CRMException : Exception
    {
        public CRMException(string message) : base(message) { }
    }
}
