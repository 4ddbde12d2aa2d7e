/*
 * Defines the abstract base for registry entities: a shared set of contact, address, tax and role
 * fields, plus validation and a copy routine for importing another entity's data. Persisted
 * properties use the guarded setter pattern with change notifications, while the auxiliary
 * auto-properties and Impostazioni skip notifications. The constructor sets a default currency and
 * a fresh Impostazioni instance, and OnIsValid relies on that instance. ImportAnagrafica copies
 * from another entity through EntityMapper.Copy, skipping the names from the overridable
 * ProprietaDaIgnorare. It then sets the entity's state depending on whether either side is a Lead.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Subclasses must supply TipoAnagrafica, and ImportAnagrafica branches on that value for both
    /// the source and the target.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnagraficaEntity: AbstractCardEntity
    {

        /// <summary>
        /// mImpostazioni is protected, so subclasses can read or replace it directly, bypassing the
        /// property setter.
        /// </summary>
        protected Impostazioni mImpostazioni;


        /// <summary>
        /// The constructor does not create this list, so RigheInvioMail reads null until something
        /// assigns it.
        /// </summary>
        private List<RigaAnagraficheInvioMail> mRigheInvioMail;
        private bool mMessaggioBloccante;
        private bool mIsAgente;
        private string mCap;
        private bool mIsCassaCorrispettivi;
        private string mCitta;
        private bool mIsCliente;
        private string mDivisa;
        private string mCodiceFiscale;
        private string mLingua;
        private string mNazione;
        private string mE_mail;
        private string mE_mailPec;
        private string mFax;
        private bool mIsFornitore;
        private int mIdAnagrafica;
        private string mIndirizzo;
        private string mInternet;
        private string mLocalita;
        private string mPartitaIva;
        private string mPortatile;
        private string mProvincia;
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mTelefono;
        private string mTelefono2;
        private bool mIsVettore;
        private bool mPIErrata;
        /// <summary>
        /// This read-only value is compared with TipoAnagrafica.Lead in ImportAnagrafica to decide
        /// which fields are copied and which entity state is set afterwards.
        /// </summary>
        public abstract TipoAnagrafica TipoAnagrafica { get; }

        /// <summary>
        /// base() runs before the body, so the card-entity setup already exists when the defaults
        /// below go through the property setters.
        /// </summary>
        public AnagraficaEntity(): base()
        {
            // Divisa is assigned through its property, so the notify calls run during construction
            // whenever the base currency differs from null.
            Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            // OnIsValid reads Impostazioni.IdAnagraficaManuale, so every instance starts with a
            // settings object instead of null.
            Impostazioni = new Impostazioni();
        }

        /// <summary>
        /// The Anticipay, inheritance and EDI values are plain auto-properties with no Column
        /// attribute and no change notifications.
        /// </summary>
        [DataMember]
        public UtenteAutorizzatoAnticipay UtenteAnticipay { get; set; }

        [DataMember]
        [NoTemplate]
        public DatiAnticipay DatiAnticipay { get; set; }

        [DataMember]
        public ParametriAnticipay ParametriAnticipay { get; set; }

        [DataMember]
        public bool AnagraficaEreditata { get; set; }

        [DataMember]
        [NoTemplate]
        public bool Movimentata { get; set; }

        [DataMember]
        public Nazioni NazioneEDI { get; set; }

        /// <summary>
        /// Unlike the persisted properties, Impostazioni raises no change notification and has no
        /// Column attribute; its setter simply stores a different reference.
        /// </summary>
        [DataMember]
        public Impostazioni Impostazioni
        {
            get
            {
                return this.mImpostazioni;
            }
            set
            {
                if (this.mImpostazioni != value)
                {
                    this.mImpostazioni = value;
                }
            }
        }
        [DataMember]
        public bool GestioneAttivitaOperatore { get; set; }

        /// <summary>
        /// List&lt;T&gt; does not overload !=, so the guard compares references. Adding or removing
        /// rows in the existing list raises nothing; only assigning a different list instance
        /// notifies.
        /// </summary>
        [DataMember]
        public List<RigaAnagraficheInvioMail> RigheInvioMail
        {
            get
            {
                return this.mRigheInvioMail;
            }
            set
            {
                if (this.mRigheInvioMail != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheInvioMail");
                    this.mRigheInvioMail = value;
                    this.RaiseNotifyPropertyChanged("RigheInvioMail");
                }

            }
        }

        [DataMember]
        [Column(Name = "MessaggioBloccante")]
        public bool MessaggioBloccante
        {
            get
            {
                return this.mMessaggioBloccante;
            }
            set
            {
                if (this.mMessaggioBloccante != value)
                {
                    this.RaiseNotifyPropertyChanging("MessaggioBloccante");
                    this.mMessaggioBloccante = value;
                    this.RaiseNotifyPropertyChanged("MessaggioBloccante");
                }

            }
        }

        /// <summary>
        /// The role flags map to columns without the Is prefix: IsAgente to Agente, IsCliente to
        /// Cliente, IsFornitore to Fornitore, IsVettore to Vettore. They are independent, so one
        /// entity can hold several roles at once.
        /// </summary>
        [DataMember]
        [Column(Name = "Agente")]
        public bool IsAgente
        {
            get
            {
                return this.mIsAgente;
            }
            set
            {
                if (this.mIsAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("IsAgente");
                    this.mIsAgente = value;
                    this.RaiseNotifyPropertyChanged("IsAgente");
                }

            }
        }
        [DataMember]
        [Column(Name = "Cap")]
        public string Cap
        {
            get
            {
                return this.mCap;
            }
            set
            {
                if (this.mCap != value)
                {
                    this.RaiseNotifyPropertyChanging("Cap");
                    this.mCap = value;
                    this.RaiseNotifyPropertyChanged("Cap");
                }

            }
        }
        [DataMember]
        [Column(Name = "CassaCorrispettivi")]
        public bool IsCassaCorrispettivi
        {
            get
            {
                return this.mIsCassaCorrispettivi;
            }
            set
            {
                if (this.mIsCassaCorrispettivi != value)
                {
                    this.RaiseNotifyPropertyChanging("IsCassaCorrispettivi");
                    this.mIsCassaCorrispettivi = value;
                    this.RaiseNotifyPropertyChanged("IsCassaCorrispettivi");
                }

            }
        }
        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get
            {
                return this.mCitta;
            }
            set
            {
                if (this.mCitta != value)
                {
                    this.RaiseNotifyPropertyChanging("Citta");
                    this.mCitta = value;
                    this.RaiseNotifyPropertyChanged("Citta");
                }

            }
        }
        [DataMember]
        [Column(Name = "Cliente")]
        public bool IsCliente
        {
            get
            {
                return this.mIsCliente;
            }
            set
            {
                if (this.mIsCliente != value)
                {
                    this.RaiseNotifyPropertyChanging("IsCliente");
                    this.mIsCliente = value;
                    this.RaiseNotifyPropertyChanged("IsCliente");
                }

            }
        }
        /// <summary>
        /// Divisa is marked Required and already holds the base currency from the constructor, so a
        /// new entity starts with a value here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        [Required]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }

            }
        }
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get
            {
                return this.mCodiceFiscale;
            }
            set
            {
                if (this.mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }

            }
        }
        [DataMember]
        [Column(Name = "CodLingua")]
        public string Lingua
        {
            get
            {
                return this.mLingua;
            }
            set
            {
                if (this.mLingua != value)
                {
                    this.RaiseNotifyPropertyChanging("Lingua");
                    this.mLingua = value;
                    this.RaiseNotifyPropertyChanged("Lingua");
                }

            }
        }
        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione
        {
            get
            {
                return this.mNazione;
            }
            set
            {
                if (this.mNazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Nazione");
                    this.mNazione = value;
                    this.RaiseNotifyPropertyChanged("Nazione");
                }

            }
        }
        [DataMember]
        [Column(Name = "E_mail")]
        public string E_mail
        {
            get
            {
                return this.mE_mail;
            }
            set
            {
                if (this.mE_mail != value)
                {
                    this.RaiseNotifyPropertyChanging("E_mail");
                    this.mE_mail = value;
                    this.RaiseNotifyPropertyChanged("E_mail");
                }

            }
        }
        [DataMember]
        [Column(Name = "E_mailPec")]
        public string E_mailPec
        {
            get
            {
                return this.mE_mailPec;
            }
            set
            {
                if (this.mE_mailPec != value)
                {
                    this.RaiseNotifyPropertyChanging("E_mailPec");
                    this.mE_mailPec = value;
                    this.RaiseNotifyPropertyChanged("E_mailPec");
                }

            }
        }
        [DataMember]
        [Column(Name = "Fax")]
        public string Fax
        {
            get
            {
                return this.mFax;
            }
            set
            {
                if (this.mFax != value)
                {
                    this.RaiseNotifyPropertyChanging("Fax");
                    this.mFax = value;
                    this.RaiseNotifyPropertyChanged("Fax");
                }

            }
        }
        [DataMember]
        [Column(Name = "Fornitore")]
        public bool IsFornitore
        {
            get
            {
                return this.mIsFornitore;
            }
            set
            {
                if (this.mIsFornitore != value)
                {
                    this.RaiseNotifyPropertyChanging("IsFornitore");
                    this.mIsFornitore = value;
                    this.RaiseNotifyPropertyChanged("IsFornitore");
                }

            }
        }
        /// <summary>
        /// IdAnagrafica is 0 until assigned. OnIsValid treats 0 as missing when manual ids are on,
        /// and ImportAnagrafica keeps this value when the source is a Lead.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }

            }
        }
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get
            {
                return this.mIndirizzo;
            }
            set
            {
                if (this.mIndirizzo != value)
                {
                    this.RaiseNotifyPropertyChanging("Indirizzo");
                    this.mIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("Indirizzo");
                }

            }
        }
        [DataMember]
        [Column(Name = "Internet")]
        public string Internet
        {
            get
            {
                return this.mInternet;
            }
            set
            {
                if (this.mInternet != value)
                {
                    this.RaiseNotifyPropertyChanging("Internet");
                    this.mInternet = value;
                    this.RaiseNotifyPropertyChanged("Internet");
                }

            }
        }
        [DataMember]
        [Column(Name = "Localita")]
        public string Localita
        {
            get
            {
                return this.mLocalita;
            }
            set
            {
                if (this.mLocalita != value)
                {
                    this.RaiseNotifyPropertyChanging("Localita");
                    this.mLocalita = value;
                    this.RaiseNotifyPropertyChanged("Localita");
                }

            }
        }
        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get
            {
                return this.mPartitaIva;
            }
            set
            {
                if (this.mPartitaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }

            }
        }
        [DataMember]
        [Column(Name = "Portatile")]
        public string Portatile
        {
            get
            {
                return this.mPortatile;
            }
            set
            {
                if (this.mPortatile != value)
                {
                    this.RaiseNotifyPropertyChanging("Portatile");
                    this.mPortatile = value;
                    this.RaiseNotifyPropertyChanged("Portatile");
                }

            }
        }
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get
            {
                return this.mProvincia;
            }
            set
            {
                if (this.mProvincia != value)
                {
                    this.RaiseNotifyPropertyChanging("Provincia");
                    this.mProvincia = value;
                    this.RaiseNotifyPropertyChanged("Provincia");
                }

            }
        }
        /// <summary>
        /// RagioneSociale is the second property marked Required, alongside Divisa; RagioneSociale2
        /// has no such mark.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [Required]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }

            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get
            {
                return this.mRagioneSociale2;
            }
            set
            {
                if (this.mRagioneSociale2 != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale2");
                }

            }
        }
        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get
            {
                return this.mTelefono;
            }
            set
            {
                if (this.mTelefono != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono");
                    this.mTelefono = value;
                    this.RaiseNotifyPropertyChanged("Telefono");
                }

            }
        }
        [DataMember]
        [Column(Name = "Telefono2")]
        public string Telefono2
        {
            get
            {
                return this.mTelefono2;
            }
            set
            {
                if (this.mTelefono2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono2");
                    this.mTelefono2 = value;
                    this.RaiseNotifyPropertyChanged("Telefono2");
                }

            }
        }
        [DataMember]
        [Column(Name = "Vettore")]
        public bool IsVettore
        {
            get
            {
                return this.mIsVettore;
            }
            set
            {
                if (this.mIsVettore != value)
                {
                    this.RaiseNotifyPropertyChanging("IsVettore");
                    this.mIsVettore = value;
                    this.RaiseNotifyPropertyChanged("IsVettore");
                }

            }
        }
        /// <summary>
        /// PIErrata has DataMember but no Column attribute, unlike its persisted neighbours, yet it
        /// still raises change notifications.
        /// </summary>
        [DataMember]
        public bool PIErrata
        {
            get
            {
                return this.mPIErrata;
            }
            set
            {
                if (this.mPIErrata != value)
                {
                    this.RaiseNotifyPropertyChanging("PIErrata");
                    this.mPIErrata = value;
                    this.RaiseNotifyPropertyChanged("PIErrata");
                }

            }
        }

        /// <summary>
        /// Validation only appends messages and never throws. The two checks are independent, so a
        /// single call can add both errors.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The non-short-circuit & evaluates both operands, and the error is added only when
            // both hold. For example, IdAnagrafica 0 with IdAnagraficaManuale false adds nothing,
            // and IdAnagrafica 5 with it true also adds nothing.
            if (this.IdAnagrafica == 0 & this.Impostazioni.IdAnagraficaManuale)
            {
                messageList.Add(new MessageItem("Inserire il Codice Anagrafico", -1, "IdAnagrafica", MessageType.Error));
            }
            // Whatever CheckEmail rejects produces an error tied to the E_mail field; the rule
            // itself lives in UtilityGestionale.
            if (!UtilityGestionale.CheckEmail(this.E_mail))
            {
                messageList.Add(new MessageItem("Indirizzo mail non valido", -1, "E_mail", MessageType.Error));
            }
        }


        /// <summary>
        /// Copies another entity's values onto this one, then sets EntityState and State. The state
        /// is set after the copy so that it replaces whatever the copy left.
        /// </summary>
        public virtual void ImportAnagrafica(AnagraficaEntity anagraficaSelezionata, bool FromVerifica)
        {
            // ProprietaDaIgnorare builds a new list on each call, so adding to it here never
            // affects later calls.
            var proprietaDaIgnorare = this.ProprietaDaIgnorare();

            // When the source is a Lead, IdAnagrafica is skipped as well, so this entity keeps its
            // own id. The list grows from six names to seven.
            if (anagraficaSelezionata.TipoAnagrafica == TipoAnagrafica.Lead)
            {
                proprietaDaIgnorare.Add("IdAnagrafica");
            }
            EntityMapper.Copy(anagraficaSelezionata, this, proprietaDaIgnorare);
            // If either side is a Lead, the result is marked Added and Modified. For example, a
            // Lead imported into a customer is Added/Modified, while a customer imported into a
            // supplier is None/Unchanged, so the copied values are not flagged as pending changes.
            if (anagraficaSelezionata.TipoAnagrafica == TipoAnagrafica.Lead || this.TipoAnagrafica == TipoAnagrafica.Lead)
            {
                this.EntityState = CardEntityState.Added;
                this.State = Pellarex.EstroAF.EntityState.Modified;
            }
            else
            {
                this.EntityState = CardEntityState.None;
                this.State = Pellarex.EstroAF.EntityState.Unchanged;
            }
        }

        /// <summary>
        /// Subclasses override this to extend the names that ImportAnagrafica must not copy. The
        /// base list holds six names.
        /// </summary>
        protected virtual List<string> ProprietaDaIgnorare()
        {
            return new List<string>() { "IdAnagraficaManuale", "ControlloCodiceFiscaleBloccante", "CreaContoContabile", "ContoAppartenenza", "NumeroSconti", "Contatto" };
        }

        /// <summary>
        /// Sets NazioneEDI through its auto-property, so no change notification fires.
        /// </summary>
        public void SetNazione(Nazioni nazione)
        {
            this.NazioneEDI = nazione;
        }
    }
}
