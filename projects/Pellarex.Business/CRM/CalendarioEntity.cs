/*
 * Defines the CRM data shapes for calendar operators, opportunities, profiling values, opportunity
 * and activity states, ticket descriptions and ticket activities. The first five classes are plain
 * column-mapped records built on EntityDataInfoBase. The two ticket entities derive from
 * AbstractModalEntity: they raise a changing and a changed notification around each tracked
 * property assignment, and they report validation errors through OnIsValid. AttivitaTicketEntity
 * also fills in a missing end date and end time through ImpostaDataFineAttivita. The two
 * ParamEntity classes at the end carry the same ticket fields as flat DataContract properties,
 * with no notification and no validation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DevExpress.XtraScheduler;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    /// <summary>
    /// Describes one calendar operator. Each property pairs a DataMember, which serializes it under
    /// the property's own name because no Name is given, with a Column attribute that names its
    /// column separately. Renaming a property therefore changes the serialized member name but
    /// leaves the Column name as it is.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class OperatoreCalendario : Pellarex.EstroAF.EntityDataInfoBase
    {
        /// <summary>
        /// DataContractSerializer does not run constructors when it deserializes, so any default
        /// set here would not apply to deserialized instances.
        /// </summary>
        public OperatoreCalendario()
        {
        }
        [DataMember]
        [Column(Name="ScheduleID")]
        public int         ScheduleID { get; set; }
        [DataMember]
        [Column(Name = "Disattivo")]
        public bool         Disattivo { get; set; }
        [DataMember]
        [Column(Name = "AttivitaPerAltri")]
        public bool         AttivitaPerAltri { get; set; }
        /// <summary>
        /// The property name and the column name differ here: IsOperatoreCalendario maps to the
        /// column "OperatoreCalendario".
        /// </summary>
        [DataMember]
        [Column(Name = "OperatoreCalendario")]
        public bool         IsOperatoreCalendario { get; set; }
        [DataMember]
        [Column(Name = "OutlookAttivo")]
        public bool         OutlookAttivo { get; set; }
        /// <summary>
        /// Operatore holds the value of the "CodOperaio" column. Code that searches by column name
        /// has to use that name, not "Operatore".
        /// </summary>
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string       Operatore { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string       Descrizione { get; set; }
        [DataMember]
        [Column(Name = "Mail")]
        public string       Mail { get; set; }
        [DataMember]
        [Column(Name = "Cellulare")]
        public string       Cellulare { get; set; }
        [DataMember]
        [Column(Name = "UtenteLogin")]
        public string       UtenteLogin { get; set; }
        /// <summary>
        /// The column name starts with a lowercase letter ("codEtichetta"), unlike the property.
        /// Keep that exact spelling if the attribute is edited.
        /// </summary>
        [DataMember]
        [Column(Name = "codEtichetta")]
        public string       Etichetta { get; set; }
        [DataMember]
        [Column(Name = "GruppoCrm")]
        public string       GruppoCRM { get; set; }
        /// <summary>
        /// An int with no default, so an unset value reads as 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCalendario")]
        public int          IdCalendario { get; set; }
        [DataMember]
        [Column(Name = "AttivitaTicketPerAltri")]
        public bool         AttivitaTicketPerAltri { get; set; }
    }
    /// <summary>
    /// Describes one sales opportunity linked to a registry entry by IdAnagrafica and to its
    /// current state by IdStatoOpportunita.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class Opportunita : Pellarex.EstroAF.EntityDataInfoBase
    {
        public Opportunita()
        {
        }
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica { get; set; }
        /// <summary>
        /// Declared as short, while StatoOpportunita.IdStatoOpportunita is an int. Matching the two
        /// widens this value to int implicitly; going the other way needs an explicit cast.
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public short        IdStatoOpportunita { get; set; }
        [DataMember]
        [Column(Name = "IdOpportunita")]
        public int          IdOpportunita { get; set; }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int          IdAnagrafica { get; set; }
        [DataMember]
        [Column(Name = "Ricavo")]
        public decimal      Ricavo { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset DataInizio or DataFine reads as DateTime.MinValue,
        /// not null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizio")]
        public DateTime     DataInizio { get; set; }
        [DataMember]
        [Column(Name = "DataFine")]
        public DateTime     DataFine { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string       Descrizione { get; set; }
        [DataMember]
        [Column(Name = "Note")]
        public string       Note { get; set; }
        /// <summary>
        /// Stored independently of the state record. Nothing in this class derives it from
        /// StatoOpportunita.ChiudiOpportunita.
        /// </summary>
        [DataMember]
        [Column(Name = "OpportunitaChiusa")]
        public bool         OpportunitaChiusa { get; set; }
    }
    /// <summary>
    /// Describes one profiling value. Four of its five properties carry names that differ from
    /// their columns: CodiceProfilazione, Tipologia, Famiglia and ValoreProfilazione map to the
    /// Cod-prefixed columns.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class Profilazione : Pellarex.EstroAF.EntityDataInfoBase
    {
        public Profilazione()
        {
        }
        [DataMember]
        [Column(Name = "CodProfilazione")]
        public string       CodiceProfilazione { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string       Descrizione { get; set; }
        [DataMember]
        [Column(Name = "CodTipologia")]
        public string       Tipologia { get; set; }
        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string       Famiglia { get; set; }
        /// <summary>
        /// An int, even though the column name begins with "Cod" like the string code columns above
        /// it.
        /// </summary>
        [DataMember]
        [Column(Name = "CodValProfilazione")]
        public int          ValoreProfilazione { get; set; }
    }
    /// <summary>
    /// Describes one opportunity state: whether choosing it closes the opportunity, whether that
    /// closure counts as a success, a closing probability, and whether the actual revenue should be
    /// updated.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class StatoOpportunita : Pellarex.EstroAF.EntityDataInfoBase
    {
        public StatoOpportunita()
        {
        }
        /// <summary>
        /// An int here, while Opportunita and StatoAttivita declare IdStatoOpportunita as short.
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public int          IdStatoOpportunita { get; set; }
        [DataMember]
        [Column(Name = "ChiudiOpportunita")]
        public bool         ChiudiOpportunita { get; set; }
        [DataMember]
        [Column(Name = "ChiusaSuccesso")]
        public bool         ChiusaConSuccesso { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string       Descrizione { get; set; }
        /// <summary>
        /// A decimal with no range enforced in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "ProbabilitaChiusura")]
        public decimal      ProbabilitaChiusura { get; set; }
        [DataMember]
        [Column(Name = "AggiornaRicavoEffettivo")]
        public bool         AggiornaRicavoEffettivo { get; set; }
    }
    /// <summary>
    /// Describes one activity state. IdPipeline and IdStatoOpportunita link it to a pipeline and to
    /// an opportunity state.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class StatoAttivita : Pellarex.EstroAF.EntityDataInfoBase
    {
        public StatoAttivita()
        {
        }
        [DataMember]
        [Column(Name = "IdStatoAttivita")]
        public int          IdStatoAttivita { get; set; }
        [DataMember]
        [Column(Name = "ChiudiAttivita")]
        public bool         ChiudiAttivita { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string       Descrizione { get; set; }
        [DataMember]
        [Column(Name = "GestioneOpportunita")]
        public bool         GestioneOpportunita { get; set; }
        [DataMember]
        [Column(Name = "IdPipeline")]
        public int          IdPipeline { get; set; }
        /// <summary>
        /// A short, matching the type of Opportunita.IdStatoOpportunita.
        /// </summary>
        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public short        IdStatoOpportunita { get; set; }
    }
    /// <summary>
    /// Holds the text of a ticket for a modal editor. Only DescrizioneTicket raises change
    /// notifications; the other properties are plain auto-properties.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class DescrizioneTicketEntity : AbstractModalEntity
    {
        #region [Fields]
        /// <summary>
        /// Backing field for DescrizioneTicket. Assigning it directly bypasses the change
        /// notifications.
        /// </summary>
        private string mDescrizioneTicket;
        #endregion

        #region [Properties]
        [DataMember]
        public string DescrizioneTicket
        {
            get
            {
                return this.mDescrizioneTicket;
            }
            set
            {
                // String inequality compares values, so assigning the same text again raises no
                // notification. Null and empty count as different values.
                if (this.mDescrizioneTicket != value)
                {
                    // The changing notification is raised before the field is written, so a
                    // handler still reads the old value. The changed notification comes after,
                    // when the new value is in place.
                    RaiseNotifyPropertyChanging("DescrizioneTicket");
                    this.mDescrizioneTicket = value;
                    RaiseNotifyPropertyChanged("DescrizioneTicket");
                }
            }
        }

        /// <summary>
        /// These auto-properties raise no change notifications. A UI bound to them is not told when
        /// they change after binding.
        /// </summary>
        [DataMember]
        public int IdTicket { get; set; }
        [DataMember]
        public bool FromCruscotto { get; set; }
        [DataMember]
        public string Titolo { get; set; }
        [DataMember]
        public string Descrizione { get; set; }
        [DataMember]
        public string Risposta { get; set; }
        /// <summary>
        /// Has no DataMember attribute, so DataContractSerializer leaves it out of the serialized
        /// entity. The same list in DescrizioneTicketParamEntity does carry DataMember.
        /// </summary>
        public List<RigaAttivitaTicket> RigheAttivitaTicket { get; set; }
        #endregion

        #region [OnIsValid]
        /// <summary>
        /// Adds nothing to messageList, so this entity produces no validation errors of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            return;
        }
        #endregion
    }
    /// <summary>
    /// Edits one ticket activity: codes, start and end dates and times, the assigned group and
    /// operator, the ticket state and type, and scheduling flags. Fields in the first region raise
    /// change notifications; the later auto-properties do not.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class AttivitaTicketEntity : AbstractModalEntity
    {
        #region [Fields]
        /// <summary>
        /// Backing fields for the notifying properties below. Writing a field directly skips both
        /// notifications.
        /// </summary>
        private string mPrecompilazione;
        private string mCodiceAttivitaTicket;
        private DateTime mDataInizio;
        /// <summary>
        /// OraInizio and OraFine are ints. ImpostaDataFineAttivita fills OraFine as seconds since
        /// midnight.
        /// </summary>
        private int mOraInizio;
        private DateTime mDataFine;
        private int mOraFine;
        private string mDescrizioneAttivita;
        private string mDescrizioneRisposta;
        private string mGruppoCRM;
        private string mOperatore;
        private string mGruppoCRMAssegnazione;
        private string mOperatoreAssegnazione;
        private int mIdStatoTicket;
        private string mTipologiaTicket;
        private bool mAllDayEvent;
        private ReminderAttivita mReminderAttivita;
        private MostraCome mBusyStatus;
        private string mSubject;
        private string mLocation;
        #endregion

        #region [Properties]
        /// <summary>
        /// Each notifying setter follows the same order: compare, raise changing, assign, raise
        /// changed. An equal value raises nothing.
        /// </summary>
        [DataMember]
        public string Precompilazione
        {
            get
            {
                return this.mPrecompilazione;
            }
            set
            {
                if (this.mPrecompilazione != value)
                {
                    RaiseNotifyPropertyChanging("Precompilazione");
                    this.mPrecompilazione = value;
                    RaiseNotifyPropertyChanged("Precompilazione");
                }
            }
        }

        [DataMember]
        public string CodiceAttivitaTicket
        {
            get
            {
                return this.mCodiceAttivitaTicket;
            }
            set
            {
                if (this.mCodiceAttivitaTicket != value)
                {
                    RaiseNotifyPropertyChanging("CodiceAttivitaTicket");
                    this.mCodiceAttivitaTicket = value;
                    RaiseNotifyPropertyChanged("CodiceAttivitaTicket");
                }
            }
        }

        /// <summary>
        /// DataInizio is the only date that OnIsValid checks.
        /// </summary>
        [DataMember]
        public DateTime DataInizio
        {
            get
            {
                return this.mDataInizio;
            }
            set
            {
                // DateTime inequality compares the full value, so the same date with a different
                // time of day still counts as a change.
                if (this.mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    this.mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        /// <summary>
        /// The only property in this class with a Column attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "OraInizio")]
        public int OraInizio
        {
            get
            {
                return this.mOraInizio;
            }
            set
            {
                if (this.mOraInizio != value)
                {
                    RaiseNotifyPropertyChanging("OraInizio");
                    this.mOraInizio = value;
                    RaiseNotifyPropertyChanged("OraInizio");
                }
            }
        }

        [DataMember]
        public DateTime DataFine
        {
            get
            {
                return this.mDataFine;
            }
            set
            {
                if (this.mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    this.mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        /// <summary>
        /// Set from the system clock by ImpostaDataFineAttivita when it is 0.
        /// </summary>
        [DataMember]
        public int OraFine
        {
            get
            {
                return this.mOraFine;
            }
            set
            {
                if (this.mOraFine != value)
                {
                    RaiseNotifyPropertyChanging("OraFine");
                    this.mOraFine = value;
                    RaiseNotifyPropertyChanged("OraFine");
                }
            }
        }

        [DataMember]
        public string DescrizioneAttivita
        {
            get
            {
                return this.mDescrizioneAttivita;
            }
            set
            {
                if (this.mDescrizioneAttivita != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAttivita");
                    this.mDescrizioneAttivita = value;
                    RaiseNotifyPropertyChanged("DescrizioneAttivita");
                }
            }
        }

        [DataMember]
        public string DescrizioneRisposta
        {
            get
            {
                return this.mDescrizioneRisposta;
            }
            set
            {
                if (this.mDescrizioneRisposta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneRisposta");
                    this.mDescrizioneRisposta = value;
                    RaiseNotifyPropertyChanged("DescrizioneRisposta");
                }
            }
        }

        [DataMember]
        public string GruppoCRM
        {
            get
            {
                return this.mGruppoCRM;
            }
            set
            {
                if (this.mGruppoCRM != value)
                {
                    RaiseNotifyPropertyChanging("GruppoCRM");
                    this.mGruppoCRM = value;
                    RaiseNotifyPropertyChanged("GruppoCRM");
                }
            }
        }

        [DataMember]
        public string Operatore
        {
            get
            {
                return this.mOperatore;
            }
            set
            {
                if (this.mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    this.mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        [DataMember]
        public string GruppoCRMAssegnazione
        {
            get
            {
                return this.mGruppoCRMAssegnazione;
            }
            set
            {
                if (this.mGruppoCRMAssegnazione != value)
                {
                    RaiseNotifyPropertyChanging("GruppoCRMAssegnazione");
                    this.mGruppoCRMAssegnazione = value;
                    RaiseNotifyPropertyChanged("GruppoCRMAssegnazione");
                }
            }
        }

        [DataMember]
        public string OperatoreAssegnazione
        {
            get
            {
                return this.mOperatoreAssegnazione;
            }
            set
            {
                if (this.mOperatoreAssegnazione != value)
                {
                    RaiseNotifyPropertyChanging("OperatoreAssegnazione");
                    this.mOperatoreAssegnazione = value;
                    RaiseNotifyPropertyChanged("OperatoreAssegnazione");
                }
            }
        }

        /// <summary>
        /// OnIsValid treats 0 as unset, so 0 cannot serve as a real state id.
        /// </summary>
        [DataMember]
        public int IdStatoTicket
        {
            get
            {
                return this.mIdStatoTicket;
            }
            set
            {
                if (this.mIdStatoTicket != value)
                {
                    RaiseNotifyPropertyChanging("IdStatoTicket");
                    this.mIdStatoTicket = value;
                    RaiseNotifyPropertyChanged("IdStatoTicket");
                }
            }
        }

        [DataMember]
        public string TipologiaTicket
        {
            get
            {
                return this.mTipologiaTicket;
            }
            set
            {
                if (this.mTipologiaTicket != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaTicket");
                    this.mTipologiaTicket = value;
                    RaiseNotifyPropertyChanged("TipologiaTicket");
                }
            }
        }

        /// <summary>
        /// These setters use the fields without "this.", but they behave the same as the ones
        /// above.
        /// </summary>
        [DataMember]
        public bool AllDayEvent
        {
            get
            {
                return mAllDayEvent;
            }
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

        [DataMember]
        public ReminderAttivita ReminderAttivita
        {
            get
            {
                return mReminderAttivita;
            }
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

        [DataMember]
        public MostraCome BusyStatus
        {
            get
            {
                return mBusyStatus;
            }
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

        [DataMember]
        public string Subject
        {
            get
            {
                return mSubject;
            }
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

        [DataMember]
        public string Location
        {
            get
            {
                return mLocation;
            }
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
        /// <summary>
        /// Auto-properties from here to the end of the region raise no change notifications.
        /// </summary>
        [DataMember]
        public int IdAttivita { get; set; }
        [DataMember]
        public bool TestoDomandaTicketInAttivita { get; set; }
        [DataMember]
        public bool TestoAttivitaInRispostaTicket { get; set; }
        [DataMember]
        public string DescrizioneCodiceAttivitaTicket { get; set; }
        [DataMember]
        public string DescrizioneStatoTicket { get; set; }
        [DataMember]
        public string DescrizioneTipologiaTicket { get; set; }
        [DataMember]
        public string DescrizioneOperatore { get; set; }
        [DataMember]
        public string DescrizioneGruppoCRM { get; set; }
        [DataMember]
        public string DescrizioneOperatoreAssegnazione { get; set; }
        [DataMember]
        public string DescrizioneGruppoCRMAssegnazione { get; set; }
        [DataMember]
        public bool AbilitazioneGruppoOperatore { get; set; }
        /// <summary>
        /// A plain string here, unlike the notifying DescrizioneTicket in DescrizioneTicketEntity.
        /// </summary>
        [DataMember]
        public string DescrizioneTicket { get; set; }
        [DataMember]
        public string TipologiaProdotto { get; set; }
        [DataMember]
        public bool AttivitaCalendario { get; set; }
        [DataMember]
        public string IndirizzoCliente { get; set; }
        /// <summary>
        /// Serialized like the other members. The checks shown in this class do not read it.
        /// </summary>
        [DataMember]
        public bool IsModifica { get; set; }
        #endregion

        #region [OnIsValid]
        /// <summary>
        /// Runs every check independently and adds one Error message per failure, tagged with the
        /// property name, so a single call can report all six problems at once. Checks are limited
        /// to the state, the type, the activity code, the assignment group, the assignment operator
        /// and the start date; DataFine, OraInizio and OraFine are not checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // IdStatoTicket is an int with no null, so 0, the default, stands for "not chosen".
            if (this.IdStatoTicket == 0)
                messageList.Add(new MessageItem("Impostare lo Stato Ticket.", -1, "IdStatoTicket", MessageType.Error));

            // IsNullOrWhiteSpace rejects null, "" and strings of only spaces, so "   " fails just
            // like a missing value.
            if (string.IsNullOrWhiteSpace(this.TipologiaTicket))
                messageList.Add(new MessageItem("Impostare la Tipologia Ticket.", -1, "TipologiaTicket", MessageType.Error));

            if (string.IsNullOrWhiteSpace(this.CodiceAttivitaTicket))
                messageList.Add(new MessageItem("Impostare il Codice Attività Ticket.", -1, "CodiceAttivitaTicket", MessageType.Error));

            if (string.IsNullOrWhiteSpace(this.GruppoCRMAssegnazione))
                messageList.Add(new MessageItem("Impostare il Gruppo CRM di Assegnazione.", -1, "GruppoCRMAssegnazione", MessageType.Error));

            if (string.IsNullOrWhiteSpace(this.OperatoreAssegnazione))
                messageList.Add(new MessageItem("Impostare l'Operatore di Assegnazione.", -1, "OperatoreAssegnazione", MessageType.Error));

            // DataInizio cannot be null, so DBHelper.IsNullDate decides which DateTime counts as
            // empty.
            if (DBHelper.IsNullDate(this.DataInizio))
                messageList.Add(new MessageItem("Impostare la Data Inizio.", -1, "DataInizio", MessageType.Error));
        }
        #endregion

        #region [Metodi]
        /// <summary>
        /// Fills in the end of the activity when it is missing. An empty DataFine gets both a date
        /// and a time; a present DataFine with OraFine 0 gets only a time. A DataFine that is
        /// already set is never changed, and each assignment goes through the notifying setters.
        /// </summary>
        public void ImpostaDataFineAttivita()
        {
            //se DataFine è vuota imposto data applicazione e ora di sistema
            if (DBHelper.IsNullDate(DataFine))
            {
                // The date comes from the application date with its time part removed, while
                // OraFine below comes from the system clock. The two can describe different days
                // when the application date differs from today.
                DataFine = UserContext.Current.DataApplicazione.Date;
                // Seconds since midnight, truncated to the minute: at 14:37:50 this gives 14*3600
                // + 37*60 = 50400 + 2220 = 52620. At exactly 00:00 it gives 0, the same value the
                // else branch tests for.
                OraFine = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
            }
            else if (OraFine == 0)
                OraFine = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60;
        }
        #endregion
    }
    /// <summary>
    /// Carries ticket-description values as plain DataContract properties. It mirrors the
    /// properties of DescrizioneTicketEntity but does not notify or validate.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class DescrizioneTicketParamEntity : GenericParamEntity
    {
        public DescrizioneTicketParamEntity()
        {
        }
        [DataMember]
        public bool FromCruscotto { get; set; }
        [DataMember]
        public int IdTicket { get; set; }
        [DataMember]
        public string Titolo { get; set; }
        [DataMember]
        public string Descrizione { get; set; }
        [DataMember]
        public string Risposta { get; set; }
        /// <summary>
        /// Unlike the matching property on DescrizioneTicketEntity, this list is a DataMember, so
        /// it is serialized with the parameters.
        /// </summary>
        [DataMember]
        public List<RigaAttivitaTicket> RigheAttivitaTicket { get; set; }
    }
    /// <summary>
    /// Carries ticket-activity values as plain DataContract properties. It shares most names with
    /// AttivitaTicketEntity, adds IdAnagrafica and Descrizione, and has no Precompilazione, no
    /// IdTicket-style id other than IdAttivita, and no change notifications or validation.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class AttivitaTicketParamEntity : GenericParamEntity
    {
        public AttivitaTicketParamEntity()
        {
        }
        [DataMember]
        public int IdAttivita { get; set; }
        [DataMember]
        public string CodiceAttivitaTicket { get; set; }
        [DataMember]
        public string Operatore { get; set; }
        [DataMember]
        public string GruppoCRM { get; set; }
        [DataMember]
        public string OperatoreAssegnazione { get; set; }
        [DataMember]
        public string GruppoCRMAssegnazione { get; set; }
        [DataMember]
        public string DescrizioneAttivita { get; set; }
        [DataMember]
        public string DescrizioneRisposta { get; set; }
        [DataMember]
        public string TipologiaTicket { get; set; }
        [DataMember]
        public int IdStatoTicket { get; set; }
        /// <summary>
        /// DataInizio and DataFine are non-nullable, so unset values arrive as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime DataInizio { get; set; }
        [DataMember]
        public DateTime DataFine { get; set; }
        /// <summary>
        /// OraInizio and OraFine are plain ints, with no unit conversion in this class.
        /// </summary>
        [DataMember]
        public int OraInizio { get; set; }
        [DataMember]
        public int OraFine { get; set; }
        [DataMember]
        public string Descrizione { get; set; }
        [DataMember]
        public string DescrizioneCodiceAttivitaTicket { get; set; }
        [DataMember]
        public string DescrizioneStatoTicket { get; set; }
        [DataMember]
        public string DescrizioneTipologiaTicket { get; set; }
        [DataMember]
        public string DescrizioneOperatore { get; set; }
        [DataMember]
        public string DescrizioneGruppoCRM { get; set; }
        [DataMember]
        public string DescrizioneOperatoreAssegnazione { get; set; }
        [DataMember]
        public string DescrizioneGruppoCRMAssegnazione { get; set; }
        [DataMember]
        public bool AbilitazioneGruppoOperatore { get; set; }
        [DataMember]
        public string TipologiaProdotto { get; set; }
        [DataMember]
        public bool AllDayEvent { get; set; }
        [DataMember]
        public ReminderAttivita ReminderAttivita { get; set; }
        [DataMember]
        public MostraCome BusyStatus { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string Location { get; set; }
        /// <summary>
        /// Has no counterpart property on AttivitaTicketEntity.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public bool IsModifica { get; set; }
    }
}
