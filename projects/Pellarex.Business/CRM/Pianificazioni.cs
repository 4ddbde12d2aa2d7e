/*
 * Defines four row classes on AbstractTempTableItem: RigaSimulazionePianificazioneAttivita and
 * PianificazioneAttivitaEsitoPositivo carry activity columns,
 * PianificazioneAttivitaTestaEsitoNegativo adds IdErrore to the latter by inheritance, and
 * PianificazioneAttivitaRigaEsitoNegativo carries only error columns. Every property has the same
 * shape: a private backing field, DataMember so the class's DataContract serializes it, a Column
 * attribute naming its column, and a setter that returns early when the value is unchanged and
 * otherwise raises the base class's changing notification, stores the value, then raises changed.
 * The notifications are the only behaviour; nothing here validates or derives one value from
 * another.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    /// <summary>
    /// ScheduleID, LabelId, IdAnagrafica and Location exist only here, while
    /// PianificazioneAttivitaEsitoPositivo has IdAttivita instead; the other columns match by name
    /// and type, but neither class inherits from the other, so a change to a shared column must be
    /// made in both.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazionePianificazioneAttivita : AbstractTempTableItem
    {
        /// <summary>
        /// An int field starts at 0, so an unassigned row reports ScheduleID 0, and assigning 0 to
        /// a fresh instance raises no notification because the guard sees no change.
        /// </summary>
        private int mScheduleID;
        [DataMember]
        [Column(Name = "ScheduleID")]
        public int ScheduleID
        {
            get
            {
                return mScheduleID;
            }
            set
            {
                // The guard keeps repeated assignments silent: setting ScheduleID to 5 twice
                // raises the changing and changed pair only on the first call.
                if (mScheduleID != value)
                {
                    // Changing is raised before the write so its handlers still read the old
                    // value; if this call throws, the field keeps its old value.
                    this.RaiseNotifyPropertyChanging("ScheduleID");
                    mScheduleID = value;
                    this.RaiseNotifyPropertyChanged("ScheduleID");
                }
            }
        }
        private string mOperatore;
        /// <summary>
        /// The property is Operatore but the Column attribute names CodOperaio; the notifications
        /// below use the property name, so anything that works by column must use CodOperaio.
        /// </summary>
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string Operatore
        {
            get
            {
                return mOperatore;
            }
            set
            {
                // String != compares content, so an equal string from another instance raises
                // nothing, while null and an empty string count as different values.
                if (mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    this.RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        /// <summary>
        /// Nothing links this to Operatore: setting either leaves the other as it was.
        /// </summary>
        private string mDescrizioneOperatore;
        [DataMember]
        [Column(Name = "DescrizioneOperatore")]
        public string DescrizioneOperatore
        {
            get
            {
                return mDescrizioneOperatore;
            }
            set
            {
                if (mDescrizioneOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneOperatore");
                    mDescrizioneOperatore = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneOperatore");
                }
            }
        }
        /// <summary>
        /// Spelled LabelId here, while IAttivitaCRM uses LabelID; this class does not implement
        /// that interface, so copying between them maps the names by hand.
        /// </summary>
        private int mLabelId;
        [DataMember]
        [Column(Name = "LabelId")]
        public int LabelId
        {
            get
            {
                return mLabelId;
            }
            set
            {
                if (mLabelId != value)
                {
                    this.RaiseNotifyPropertyChanging("LabelId");
                    mLabelId = value;
                    this.RaiseNotifyPropertyChanged("LabelId");
                }
            }
        }
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        private string mLocation;
        [DataMember]
        [Column(Name = "Location")]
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
                    this.RaiseNotifyPropertyChanging("Location");
                    mLocation = value;
                    this.RaiseNotifyPropertyChanged("Location");
                }
            }
        }
        /// <summary>
        /// Typed as Enum.TipoAnagrafica, not the TipoAnagraficaClienteFornitoreLeads of
        /// IAttivitaCRM, so moving a value between the two needs an explicit cast.
        /// </summary>
        private Enum.TipoAnagrafica mTipoAnagrafica;
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                // Enum comparison uses the underlying number, so any integer cast to the enum is
                // stored, even one that matches no named member.
                if (mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        private DateTime mStartDate;
        [DataMember]
        [Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get
            {
                return mStartDate;
            }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so assigning the same instant
                // with another Kind counts as no change and the stored Kind stays.
                if (mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }
        /// <summary>
        /// The StartDate and EndDate setters are independent; nothing here keeps EndDate at or
        /// after StartDate, so they can be assigned in either order.
        /// </summary>
        private DateTime mEndDate;
        [DataMember]
        [Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get
            {
                return mEndDate;
            }
            set
            {
                if (mEndDate != value)
                {
                    this.RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    this.RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }
        private string mSubject;
        [DataMember]
        [Column(Name = "Subject")]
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
                    this.RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    this.RaiseNotifyPropertyChanged("Subject");
                }
            }
        }
        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        private string mEtichetta;
        /// <summary>
        /// Like Operatore, the property name Etichetta differs from its column CodEtichetta;
        /// DescrizioneEtichetta below is held separately and is not filled from it.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichetta")]
        public string Etichetta
        {
            get
            {
                return mEtichetta;
            }
            set
            {
                if (mEtichetta != value)
                {
                    this.RaiseNotifyPropertyChanging("Etichetta");
                    mEtichetta = value;
                    this.RaiseNotifyPropertyChanged("Etichetta");
                }
            }
        }
        private string mDescrizioneEtichetta;
        [DataMember]
        [Column(Name = "DescrizioneEtichetta")]
        public string DescrizioneEtichetta
        {
            get
            {
                return mDescrizioneEtichetta;
            }
            set
            {
                if (mDescrizioneEtichetta != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneEtichetta");
                    mDescrizioneEtichetta = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneEtichetta");
                }
            }
        }
        /// <summary>
        /// StartHour and EndHour are plain ints kept apart from StartDate and EndDate; the setters
        /// accept any int, including negative ones.
        /// </summary>
        private int mStartHour;
        [DataMember]
        [Column(Name = "StartHour")]
        public int StartHour
        {
            get
            {
                return mStartHour;
            }
            set
            {
                if (mStartHour != value)
                {
                    this.RaiseNotifyPropertyChanging("StartHour");
                    mStartHour = value;
                    this.RaiseNotifyPropertyChanged("StartHour");
                }
            }
        }
        private int mEndHour;
        [DataMember]
        [Column(Name = "EndHour")]
        public int EndHour
        {
            get
            {
                return mEndHour;
            }
            set
            {
                if (mEndHour != value)
                {
                    this.RaiseNotifyPropertyChanging("EndHour");
                    mEndHour = value;
                    this.RaiseNotifyPropertyChanged("EndHour");
                }
            }
        }
        private string mRagioneSociale;
        /// <summary>
        /// DataContract serializes only members marked DataMember, so a property added to this
        /// class without that attribute would be left out of the serialized row.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
    }

    /// <summary>
    /// Base of PianificazioneAttivitaTestaEsitoNegativo, so a column added here also appears, and
    /// is serialized, in that subclass.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PianificazioneAttivitaEsitoPositivo : AbstractTempTableItem
    {
        private string mOperatore;
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string Operatore
        {
            get
            {
                return mOperatore;
            }
            set
            {
                // Same CodOperaio mapping as in RigaSimulazionePianificazioneAttivita; keep both
                // classes in step if that column name changes.
                if (mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    this.RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        private string mDescrizioneOperatore;
        [DataMember]
        [Column(Name = "DescrizioneOperatore")]
        public string DescrizioneOperatore
        {
            get
            {
                return mDescrizioneOperatore;
            }
            set
            {
                if (mDescrizioneOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneOperatore");
                    mDescrizioneOperatore = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneOperatore");
                }
            }
        }
        /// <summary>
        /// Only this class and its subclass expose IdAttivita; it reads 0 until assigned.
        /// </summary>
        private int mIdAttivita;
        [DataMember]
        [Column(Name = "IdAttivita")]
        public int IdAttivita
        {
            get
            {
                return mIdAttivita;
            }
            set
            {
                if (mIdAttivita != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAttivita");
                    mIdAttivita = value;
                    this.RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }
        private Enum.TipoAnagrafica mTipoAnagrafica;
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        private DateTime mStartDate;
        [DataMember]
        [Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get
            {
                return mStartDate;
            }
            set
            {
                if (mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }
        private DateTime mEndDate;
        [DataMember]
        [Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get
            {
                return mEndDate;
            }
            set
            {
                if (mEndDate != value)
                {
                    this.RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    this.RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }
        /// <summary>
        /// Subject and Description take any string with no length or null check; null is stored as
        /// given.
        /// </summary>
        private string mSubject;
        [DataMember]
        [Column(Name = "Subject")]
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
                    this.RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    this.RaiseNotifyPropertyChanged("Subject");
                }
            }
        }
        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        private string mEtichetta;
        [DataMember]
        [Column(Name = "CodEtichetta")]
        public string Etichetta
        {
            get
            {
                return mEtichetta;
            }
            set
            {
                if (mEtichetta != value)
                {
                    this.RaiseNotifyPropertyChanging("Etichetta");
                    mEtichetta = value;
                    this.RaiseNotifyPropertyChanged("Etichetta");
                }
            }
        }
        private string mDescrizioneEtichetta;
        [DataMember]
        [Column(Name = "DescrizioneEtichetta")]
        public string DescrizioneEtichetta
        {
            get
            {
                return mDescrizioneEtichetta;
            }
            set
            {
                if (mDescrizioneEtichetta != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneEtichetta");
                    mDescrizioneEtichetta = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneEtichetta");
                }
            }
        }
        private int mStartHour;
        [DataMember]
        [Column(Name = "StartHour")]
        public int StartHour
        {
            get
            {
                return mStartHour;
            }
            set
            {
                if (mStartHour != value)
                {
                    this.RaiseNotifyPropertyChanging("StartHour");
                    mStartHour = value;
                    this.RaiseNotifyPropertyChanged("StartHour");
                }
            }
        }
        /// <summary>
        /// No rule relates EndHour to StartHour, so EndHour may end up lower.
        /// </summary>
        private int mEndHour;
        [DataMember]
        [Column(Name = "EndHour")]
        public int EndHour
        {
            get
            {
                return mEndHour;
            }
            set
            {
                if (mEndHour != value)
                {
                    this.RaiseNotifyPropertyChanging("EndHour");
                    mEndHour = value;
                    this.RaiseNotifyPropertyChanged("EndHour");
                }
            }
        }
        private string mRagioneSociale;
        /// <summary>
        /// Inherited by PianificazioneAttivitaTestaEsitoNegativo, so RagioneSociale and each member
        /// above are serialized there as well.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
    }

    /// <summary>
    /// Adds only IdErrore to the PianificazioneAttivitaEsitoPositivo columns; DataContract is
    /// repeated because that attribute is not inherited, and DataContractSerializer requires it on
    /// each class in the chain.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PianificazioneAttivitaTestaEsitoNegativo : PianificazioneAttivitaEsitoPositivo
    {
        /// <summary>
        /// A column with the same name exists on PianificazioneAttivitaRigaEsitoNegativo, but that
        /// class shares none of the activity columns that this one inherits.
        /// </summary>
        private int mIdErrore;
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get
            {
                return mIdErrore;
            }
            set
            {
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
    }

    /// <summary>
    /// Derives straight from AbstractTempTableItem, so it holds only an error id, its text and a
    /// MessageType, with no activity columns.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PianificazioneAttivitaRigaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdErrore;
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get
            {
                return mIdErrore;
            }
            set
            {
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
        /// <summary>
        /// Nothing ties Errore to IdErrore; they are set independently and in any order.
        /// </summary>
        private string mErrore;
        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get
            {
                return mErrore;
            }
            set
            {
                if (mErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
        private MessageType mTipoErrore;
        /// <summary>
        /// Compared with != like the other enums, so a repeated assignment raises nothing; a fresh
        /// instance holds the enum's zero value until set.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get
            {
                return mTipoErrore;
            }
            set
            {
                if (mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
