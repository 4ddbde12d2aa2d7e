/*
 * Represents one record, identified by the CodCausale column, as a serializable entity built on
 * AbstractCardEntity. Each property maps to a column through EstroAF.Column and is serialized
 * through DataMember. Every setter compares the new value with its backing field and, only when
 * they differ, raises the base class's changing and changed notifications around the assignment.
 * SetTipoRegIva fills several related properties with defaults that follow from TipoRegistroIVA.
 * OnIsValid adds two cross-field error checks to the MessageList it receives, and the defaults
 * SetTipoRegIva writes for register Nessuno already satisfy the first of them.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// With no Name on the DataMember attributes, serialized member names are the property names
    /// under this contract namespace, so renaming a property changes the serialized shape.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliContabiliEntity : AbstractCardEntity
    {
        #region Attributi
        /// <summary>
        /// Backing fields are meant to be written only through the setters below; assigning a field
        /// directly changes the value without any notification.
        /// </summary>
        private string mCausale;
        private string mDescrizione;
        private int mTipoMovimento;
        private Boolean mNoCanc;
        private OperazioneContabile mOperazione;
        private bool mPredefinito;
        private Boolean mRegistrazioneLibera;
        private Segno mSegnoIVA;
        private TipoAnagraficaOperativa mTipoAnagrafica;
        private TipoRegistro mTipoRegistroIVA;
        private TipoCorrispettivo mTipoVentilazione;
        private bool mDocumentoStorno;
        private bool mVariazioneSoloIva;
        private bool mDettaglioContiAnagrafici;
        private string mTipoDocumentoIntegrazione;
        private TipoInvio mTipoInvio;
        /// <summary>
        /// These three fields have no access modifier, so they are private like the others.
        /// </summary>
        Boolean mUtilizzataInContabilita;
        string mCausaleAGO;
        bool mNonEsportareAGO;
        #endregion

        #region Metodi
        /// <summary>
        /// A new instance starts with null strings, false flags, 0 for TipoMovimento and each enum
        /// at its zero value.
        /// </summary>
        public CausaliContabiliEntity()
        {
        }

        /// <summary>
        /// Fills counterpart, ventilation and related flags from TipoRegistroIVA; call it after
        /// choosing the register, since setting TipoRegistroIVA alone does not trigger it.
        /// </summary>
        public void SetTipoRegIva()
        {
            // Every assignment goes through the property setters, so only values that actually
            // change raise notifications; a register value matching none of the four cases leaves
            // everything untouched.
            switch (TipoRegistroIVA)
            {
                // Besides the counterpart type, this case clears DocumentoStorno,
                // VariazioneSoloIva and RegistrazioneLibera, so switching to Acquisti discards
                // those earlier choices.
                case TipoRegistro.Acquisti:
                    TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                    DocumentoStorno = false;
                    VariazioneSoloIva = false;
                    RegistrazioneLibera = false;
                    TipoVentilazione = TipoCorrispettivo.Esigibilità;
                    break;
                // Corrispettivi and Vendite set the same two values and leave the other flags,
                // including DettaglioContiAnagrafici, as they were.
                case TipoRegistro.Corrispettivi:
                    TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
                    TipoVentilazione = TipoCorrispettivo.Esigibilità;
                    break;
                case TipoRegistro.Vendite:
                    TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
                    TipoVentilazione = TipoCorrispettivo.Esigibilità;
                    break;
                // Choosing NoCorrispettivo here keeps the record clear of the first OnIsValid
                // rule, which rejects Esigibilità together with Nessuno; DettaglioContiAnagrafici
                // is also cleared.
                case TipoRegistro.Nessuno:
                    TipoAnagrafica = TipoAnagraficaOperativa.Altro;
                    TipoVentilazione = TipoCorrispettivo.NoCorrispettivo;
                    DettaglioContiAnagrafici = false;
                    break;
            }
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// Setter pattern shared by every property: string inequality compares text, so assigning
        /// equal text (or null over null) raises nothing; the changing notification fires before
        /// the field is updated and the changed one after.
        /// </summary>
        [EstroAF.Column(Name = "CodCausale")]
        [DataMember()]
        public string Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [EstroAF.Required(Title = "Descrizione")]
        [EstroAF.Column(Name = "Descrizione")]
        [DataMember()]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Integer stored in IdTipoMovimento and marked Required; it holds 0 until a value is
        /// assigned.
        /// </summary>
        [Required(Title = "Tipo Movimento")]
        [EstroAF.Column(Name = "IdTipoMovimento")]
        [DataMember()]
        public int TipoMovimento
        {
            get { return this.mTipoMovimento; }
            set
            {
                if (this.mTipoMovimento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoMovimento");
                    this.mTipoMovimento = value;
                    this.RaiseNotifyPropertyChanged("TipoMovimento");
                }
            }

        }

        /// <summary>
        /// Boolean read from and written to the NoCanc column; nothing in this class checks it.
        /// </summary>
        [EstroAF.Column(Name = "NoCanc")]
        [DataMember()]
        public bool NoCanc
        {
            get { return this.mNoCanc; }
            set
            {
                if (this.mNoCanc != value)
                {
                    this.RaiseNotifyPropertyChanging("NoCanc");
                    this.mNoCanc = value;
                    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        [EstroAF.Column(Name = "Operazione")]
        [DataMember()]
        public OperazioneContabile Operazione
        {
            get { return this.mOperazione; }
            set
            {
                if (this.mOperazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Operazione");
                    this.mOperazione = value;
                    this.RaiseNotifyPropertyChanged("Operazione");
                }
            }
        }

        [EstroAF.Column(Name = "Predefinito")]
        [DataMember()]
        public bool Predefinito
        {
            get { return this.mPredefinito; }
            set
            {
                if (this.mPredefinito != value)
                {
                    this.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito = value;
                    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        [EstroAF.Column(Name = "RegistrazioneLibera")]
        [DataMember()]
        public bool RegistrazioneLibera
        {
            get { return this.mRegistrazioneLibera; }
            set
            {
                if (this.mRegistrazioneLibera != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistrazioneLibera");
                    this.mRegistrazioneLibera = value;
                    this.RaiseNotifyPropertyChanged("RegistrazioneLibera");
                }
            }
        }

        [EstroAF.Column(Name = "SegnoIVA")]
        [DataMember()]
        public Segno SegnoIVA
        {
            get { return this.mSegnoIVA; }
            set
            {
                if (this.mSegnoIVA != value)
                {
                    this.RaiseNotifyPropertyChanging("SegnoIVA");
                    this.mSegnoIVA = value;
                    this.RaiseNotifyPropertyChanged("SegnoIVA");
                }
            }
        }

        [EstroAF.Column(Name = "TipoAnagrafica")]
        [DataMember()]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Assigning this property does not run SetTipoRegIva, so TipoAnagrafica and
        /// TipoVentilazione keep their old values until that method is called.
        /// </summary>
        [EstroAF.Column(Name = "TipoRegIVA")]
        [DataMember()]
        public TipoRegistro TipoRegistroIVA
        {
            get { return this.mTipoRegistroIVA; }
            set
            {
                if (this.mTipoRegistroIVA != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRegistroIVA");
                    this.mTipoRegistroIVA = value;
                    this.RaiseNotifyPropertyChanged("TipoRegistroIVA");
                }
            }
        }

        /// <summary>
        /// Checked against TipoRegistroIVA in OnIsValid: Esigibilità is rejected when the register
        /// is Nessuno.
        /// </summary>
        [EstroAF.Column(Name = "TipoVentilazione")]
        [DataMember()]
        public TipoCorrispettivo TipoVentilazione
        {
            get { return this.mTipoVentilazione; }
            set
            {
                if (this.mTipoVentilazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoVentilazione");
                    this.mTipoVentilazione = value;
                    this.RaiseNotifyPropertyChanged("TipoVentilazione");
                }
            }
        }

        [EstroAF.Column(Name = "DocumentoStorno")]
        [DataMember()]
        public bool DocumentoStorno
        {
            get { return this.mDocumentoStorno; }
            set
            {
                if (this.mDocumentoStorno != value)
                {
                    this.RaiseNotifyPropertyChanging("DocumentoStorno");
                    this.mDocumentoStorno = value;
                    this.RaiseNotifyPropertyChanged("DocumentoStorno");
                }
            }
        }

        [EstroAF.Column(Name = "VariazioneSoloIva")]
        [DataMember()]
        public bool VariazioneSoloIva
        {
            get { return this.mVariazioneSoloIva; }
            set
            {
                if (this.mVariazioneSoloIva != value)
                {
                    this.RaiseNotifyPropertyChanging("VariazioneSoloIva");
                    this.mVariazioneSoloIva = value;
                    this.RaiseNotifyPropertyChanged("VariazioneSoloIva");
                }
            }
        }

        [EstroAF.Column(Name = "DettaglioContiAnagrafici")]
        [DataMember()]
        public bool DettaglioContiAnagrafici
        {
            get { return this.mDettaglioContiAnagrafici; }
            set
            {
                if (this.mDettaglioContiAnagrafici != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioContiAnagrafici");
                    this.mDettaglioContiAnagrafici = value;
                    this.RaiseNotifyPropertyChanged("DettaglioContiAnagrafici");
                }
            }
        }

        /// <summary>
        /// Uses nameof for notification names, as do the properties after it, so the raised name
        /// follows a rename; a non-empty value makes OnIsValid require a TipoInvio other than
        /// Nessuno.
        /// </summary>
        [EstroAF.Column(Name = "TipoDocumentoIntegrazione")]
        [DataMember()]
        public String TipoDocumentoIntegrazione
        {
            get { return mTipoDocumentoIntegrazione; }
            set
            {
                if (mTipoDocumentoIntegrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumentoIntegrazione));
                    mTipoDocumentoIntegrazione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumentoIntegrazione));
                }
            }
        }

        /// <summary>
        /// Enum value stored in the TipoInvio column; OnIsValid rejects Nessuno only while
        /// TipoDocumentoIntegrazione is non-empty.
        /// </summary>
        [EstroAF.Column(Name = "TipoInvio")]
        [DataMember()]
        public TipoInvio TipoInvio
        {
            get { return mTipoInvio; }
            set
            {
                if (mTipoInvio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoInvio));
                    mTipoInvio = value;
                    RaiseNotifyPropertyChanged(nameof(TipoInvio));
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this one carries DataMember but no EstroAF.Column
        /// attribute.
        /// </summary>
        [DataMember()]
        public Boolean UtilizzataInContabilita
        {
            get { return mUtilizzataInContabilita; }
            set
            {
                if (mUtilizzataInContabilita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UtilizzataInContabilita));
                    mUtilizzataInContabilita = value;
                    RaiseNotifyPropertyChanged(nameof(UtilizzataInContabilita));
                }
            }
        }

        /// <summary>
        /// String stored in the CausaleAGO column; this class neither checks it nor links it to
        /// NonEsportareAGO.
        /// </summary>
        [EstroAF.Column(Name = "CausaleAGO")]
        [DataMember()]
        public string CausaleAGO
        {
            get { return mCausaleAGO; }
            set
            {
                if (mCausaleAGO != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CausaleAGO));
                    mCausaleAGO = value;
                    RaiseNotifyPropertyChanged(nameof(CausaleAGO));
                }
            }
        }

        [EstroAF.Column(Name = "NonEsportareAGO")]
        [DataMember()]
        public bool NonEsportareAGO
        {
            get { return mNonEsportareAGO; }
            set
            {
                if (mNonEsportareAGO != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NonEsportareAGO));
                    mNonEsportareAGO = value;
                    RaiseNotifyPropertyChanged(nameof(NonEsportareAGO));
                }
            }
        }

        /// <summary>
        /// Adds cross-field errors to the list passed in; it returns nothing itself, so callers
        /// read the outcome from the MessageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Example: TipoRegistroIVA = Nessuno with TipoVentilazione = Esigibilità adds one
            // error whose two placeholders are filled with the enum names Esigibilità and Nessuno;
            // any other register passes this check.
            if (TipoRegistroIVA == TipoRegistro.Nessuno && TipoVentilazione == TipoCorrispettivo.Esigibilità)
                messageList.Add(new MessageItem("Il tipo di corrispettivo non può essere {0} per il registro {1}.",-1 , MessageType.Error, TipoCorrispettivo.Esigibilità.ToString(), TipoRegistro.Nessuno.ToString()));

            // Null or empty TipoDocumentoIntegrazione skips the check; for example "X" with
            // TipoInvio Nessuno adds the error, while "X" with any other TipoInvio passes.
            if (!string.IsNullOrEmpty(TipoDocumentoIntegrazione) && TipoInvio == Pellarex.Enum.TipoInvio.Nessuno)
                messageList.Add(new MessageItem("Impostare un Tipo Invio", -1, MessageType.Error));
        }
        #endregion
    }
}
