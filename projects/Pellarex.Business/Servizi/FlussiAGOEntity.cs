/*
 * Holds the settings and results of one export run as a serializable entity that raises change
 * notifications, together with the row types that carry the exported records. Five flags choose
 * what is exported: AnagraficaClienti, AnagraficaFornitori, Fatture, Corrispettivi and
 * PrimeNoteContabili. Each backed setter raises a changing notification, stores the value and then
 * raises a changed notification. It skips all three when the value is unchanged. OnIsValid reports
 * an error when no flag is set, or when Fatture, Corrispettivi or PrimeNoteContabili is set
 * without its start date. The four lists hold AnagraficheAGO, FattureAGO, CorrispettiviAGO and
 * PrimeNoteContabiliAGO rows, and the last three share the DocumentoAGO columns.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Servizi
{
    /// <summary>
    /// The DataContract namespace is part of the serialized contract: changing it changes the XML
    /// names a DataContractSerializer reads and writes, so both ends must use the same value. Every
    /// public property here carries DataMember, so all of them, including the four row lists, are
    /// serialized with the entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FlussiAGOEntity : AbstractActionViewEntity
    {
        #region Members

        /// <summary>
        /// The five selection flags; OnIsValid requires at least one of them to be true and ties
        /// three of them to a start date.
        /// </summary>
        private bool mAnagraficaClienti;
        private bool mAnagraficaFornitori;
        private bool mFatture;
        private bool mCorrispettivi;
        private bool mPrimeNoteContabili;
        private bool mEsportaUltimeModifiche;
        private bool mEsportaValide;
        /// <summary>
        /// Plain int that stays 0 until it is set.
        /// </summary>
        private int mNrTrasferimento;
        /// <summary>
        /// Start dates, one per dated export kind. OnIsValid checks each one only when its flag
        /// (Fatture, Corrispettivi, PrimeNoteContabili) is true. An unset DateTime field holds
        /// DateTime.MinValue, and DBHelper.IsNullDate decides whether that counts as missing.
        /// </summary>
        private DateTime mDataInizioEsportazioneFatt;
        private DateTime mDataInizioEsportazioneCorr;
        private DateTime mDataInizioEsportazionePNC;
        /// <summary>
        /// Last-export dates, one per export kind, with suffixes AC, AF, Fatt, Corr and PNC. The AC
        /// and AF kinds have a last date but no start date.
        /// </summary>
        private DateTime mDataUltimaEsportazioneAC;
        private DateTime mDataUltimaEsportazioneAF;
        private DateTime mDataUltimaEsportazioneFatt;
        private DateTime mDataUltimaEsportazioneCorr;
        private DateTime mDataUltimaEsportazionePNC;
        /// <summary>
        /// A second set of last-export dates with the same five suffixes. It is stored and
        /// serialized separately from the DataUltimaEsportazione fields, and nothing in this class
        /// copies values between the two sets.
        /// </summary>
        private DateTime mOldDataUltimaEsportazioneAC;
        private DateTime mOldDataUltimaEsportazioneAF;
        private DateTime mOldDataUltimaEsportazioneFatt;
        private DateTime mOldDataUltimaEsportazioneCorr;
        private DateTime mOldDataUltimaEsportazionePNC;
        private DateTime mDataEsportazione;
        /// <summary>
        /// Backs PathInterscambio, which is the only property here marked Required.
        /// </summary>
        private string mPathInterscambio;
        private string mNomeFile;

        /// <summary>
        /// The row lists start as null because the constructor does not create them, so code that
        /// reads them must check for null before iterating.
        /// </summary>
        private List<AnagraficheAGO> mAnagraficheAGO;
        private List<FattureAGO> mFattureAGO;
        private List<CorrispettiviAGO> mCorrispettiviAGO;
        private List<PrimeNoteContabiliAGO> mPrimeNoteContabiliAGO;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Adds no initialization of its own: every field keeps its default (false, 0,
        /// DateTime.MinValue, null) until a setter or deserialization assigns it. A
        /// DataContractSerializer does not call this constructor when it deserializes.
        /// </summary>
        public FlussiAGOEntity()
            : base()
        {
        }

        #endregion Constructors

        #region Properties

        [DataMember]
        public bool AnagraficaClienti
        {
            get { return mAnagraficaClienti; }
            set
            {
                // The equality guard means assigning the current value raises no notifications.
                // The changing notification fires before the field is written, so handlers still
                // see the old value; the changed notification fires after the write.
                if (mAnagraficaClienti != value)
                {
                    RaiseNotifyPropertyChanging("AnagraficaClienti");
                    mAnagraficaClienti = value;
                    RaiseNotifyPropertyChanged("AnagraficaClienti");
                }
            }
        }

        [DataMember]
        public bool AnagraficaFornitori
        {
            get { return mAnagraficaFornitori; }
            set
            {
                if (mAnagraficaFornitori != value)
                {
                    RaiseNotifyPropertyChanging("AnagraficaFornitori");
                    mAnagraficaFornitori = value;
                    RaiseNotifyPropertyChanged("AnagraficaFornitori");
                }
            }
        }

        [DataMember]
        public bool Fatture
        {
            get { return mFatture; }
            set
            {
                if (mFatture != value)
                {
                    RaiseNotifyPropertyChanging("Fatture");
                    mFatture = value;
                    RaiseNotifyPropertyChanged("Fatture");
                }
            }
        }

        [DataMember]
        public bool Corrispettivi
        {
            get { return mCorrispettivi; }
            set
            {
                if (mCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging("Corrispettivi");
                    mCorrispettivi = value;
                    RaiseNotifyPropertyChanged("Corrispettivi");
                }
            }
        }

        [DataMember]
        public bool PrimeNoteContabili
        {
            get { return mPrimeNoteContabili; }
            set
            {
                if (mPrimeNoteContabili != value)
                {
                    RaiseNotifyPropertyChanging("PrimeNoteContabili");
                    mPrimeNoteContabili = value;
                    RaiseNotifyPropertyChanged("PrimeNoteContabili");
                }
            }
        }

        [DataMember]
        public bool EsportaUltimeModifiche
        {
            get { return mEsportaUltimeModifiche; }
            set
            {
                if (mEsportaUltimeModifiche != value)
                {
                    RaiseNotifyPropertyChanging("EsportaUltimeModifiche");
                    mEsportaUltimeModifiche = value;
                    RaiseNotifyPropertyChanged("EsportaUltimeModifiche");
                }
            }
        }

        [DataMember]
        public bool EsportaValide
        {
            get { return mEsportaValide; }
            set
            {
                if (mEsportaValide != value)
                {
                    RaiseNotifyPropertyChanging("EsportaValide");
                    mEsportaValide = value;
                    RaiseNotifyPropertyChanged("EsportaValide");
                }
            }
        }

        [DataMember]
        public int NrTrasferimento
        {
            get { return mNrTrasferimento; }
            set
            {
                // Both int and bool compare by value, so writing 0 to a fresh entity raises
                // nothing.
                if (mNrTrasferimento != value)
                {
                    RaiseNotifyPropertyChanging("NrTrasferimento");
                    mNrTrasferimento = value;
                    RaiseNotifyPropertyChanged("NrTrasferimento");
                }
            }
        }

        [DataMember]
        public DateTime DataInizioEsportazioneFatt
        {
            get { return mDataInizioEsportazioneFatt; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind counts as no change and raises nothing.
                if (mDataInizioEsportazioneFatt != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioEsportazioneFatt");
                    mDataInizioEsportazioneFatt = value;
                    RaiseNotifyPropertyChanged("DataInizioEsportazioneFatt");
                }
            }
        }

        [DataMember]
        public DateTime DataInizioEsportazioneCorr
        {
            get { return mDataInizioEsportazioneCorr; }
            set
            {
                if (mDataInizioEsportazioneCorr != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioEsportazioneCorr");
                    mDataInizioEsportazioneCorr = value;
                    RaiseNotifyPropertyChanged("DataInizioEsportazioneCorr");
                }
            }
        }

        [DataMember]
        public DateTime DataInizioEsportazionePNC
        {
            get { return mDataInizioEsportazionePNC; }
            set
            {
                if (mDataInizioEsportazionePNC != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioEsportazionePNC");
                    mDataInizioEsportazionePNC = value;
                    RaiseNotifyPropertyChanged("DataInizioEsportazionePNC");
                }
            }
        }

        [DataMember]
        public DateTime DataUltimaEsportazioneAC
        {
            get { return mDataUltimaEsportazioneAC; }
            set
            {
                if (mDataUltimaEsportazioneAC != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaEsportazioneAC");
                    mDataUltimaEsportazioneAC = value;
                    RaiseNotifyPropertyChanged("DataUltimaEsportazioneAC");
                }
            }
        }

        [DataMember]
        public DateTime DataUltimaEsportazioneAF
        {
            get { return mDataUltimaEsportazioneAF; }
            set
            {
                if (mDataUltimaEsportazioneAF != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaEsportazioneAF");
                    mDataUltimaEsportazioneAF = value;
                    RaiseNotifyPropertyChanged("DataUltimaEsportazioneAF");
                }
            }
        }

        [DataMember]
        public DateTime DataUltimaEsportazioneFatt
        {
            get { return mDataUltimaEsportazioneFatt; }
            set
            {
                if (mDataUltimaEsportazioneFatt != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaEsportazioneFatt");
                    mDataUltimaEsportazioneFatt = value;
                    RaiseNotifyPropertyChanged("DataUltimaEsportazioneFatt");
                }
            }
        }

        [DataMember]
        public DateTime DataUltimaEsportazioneCorr
        {
            get { return mDataUltimaEsportazioneCorr; }
            set
            {
                if (mDataUltimaEsportazioneCorr != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaEsportazioneCorr");
                    mDataUltimaEsportazioneCorr = value;
                    RaiseNotifyPropertyChanged("DataUltimaEsportazioneCorr");
                }
            }
        }

        [DataMember]
        public DateTime DataUltimaEsportazionePNC
        {
            get { return mDataUltimaEsportazionePNC; }
            set
            {
                if (mDataUltimaEsportazionePNC != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaEsportazionePNC");
                    mDataUltimaEsportazionePNC = value;
                    RaiseNotifyPropertyChanged("DataUltimaEsportazionePNC");
                }
            }
        }

        [DataMember]
        public DateTime OldDataUltimaEsportazioneAC
        {
            get { return mOldDataUltimaEsportazioneAC; }
            set
            {
                if (mOldDataUltimaEsportazioneAC != value)
                {
                    RaiseNotifyPropertyChanging("OldDataUltimaEsportazioneAC");
                    mOldDataUltimaEsportazioneAC = value;
                    RaiseNotifyPropertyChanged("OldDataUltimaEsportazioneAC");
                }
            }
        }

        [DataMember]
        public DateTime OldDataUltimaEsportazioneAF
        {
            get { return mOldDataUltimaEsportazioneAF; }
            set
            {
                if (mOldDataUltimaEsportazioneAF != value)
                {
                    RaiseNotifyPropertyChanging("OldDataUltimaEsportazioneAF");
                    mOldDataUltimaEsportazioneAF = value;
                    RaiseNotifyPropertyChanged("OldDataUltimaEsportazioneAF");
                }
            }
        }

        [DataMember]
        public DateTime OldDataUltimaEsportazioneFatt
        {
            get { return mOldDataUltimaEsportazioneFatt; }
            set
            {
                if (mOldDataUltimaEsportazioneFatt != value)
                {
                    RaiseNotifyPropertyChanging("OldDataUltimaEsportazioneFatt");
                    mOldDataUltimaEsportazioneFatt = value;
                    RaiseNotifyPropertyChanged("OldDataUltimaEsportazioneFatt");
                }
            }
        }

        [DataMember]
        public DateTime OldDataUltimaEsportazioneCorr
        {
            get { return mOldDataUltimaEsportazioneCorr; }
            set
            {
                if (mOldDataUltimaEsportazioneCorr != value)
                {
                    RaiseNotifyPropertyChanging("OldDataUltimaEsportazioneCorr");
                    mOldDataUltimaEsportazioneCorr = value;
                    RaiseNotifyPropertyChanged("OldDataUltimaEsportazioneCorr");
                }
            }
        }

        [DataMember]
        public DateTime OldDataUltimaEsportazionePNC
        {
            get { return mOldDataUltimaEsportazionePNC; }
            set
            {
                if (mOldDataUltimaEsportazionePNC != value)
                {
                    RaiseNotifyPropertyChanging("OldDataUltimaEsportazionePNC");
                    mOldDataUltimaEsportazionePNC = value;
                    RaiseNotifyPropertyChanged("OldDataUltimaEsportazionePNC");
                }
            }
        }

        [DataMember]
        public DateTime DataEsportazione
        {
            get { return mDataEsportazione; }
            set
            {
                if (mDataEsportazione != value)
                {
                    RaiseNotifyPropertyChanging("DataEsportazione");
                    mDataEsportazione = value;
                    RaiseNotifyPropertyChanged("DataEsportazione");
                }
            }
        }

        [DataMember]
        [Required]
        public string PathInterscambio
        {
            get { return mPathInterscambio; }
            set
            {
                // String != compares by value, ordinally, so assigning an equal string from
                // another source raises nothing, while null and the empty string count as
                // different values.
                if (mPathInterscambio != value)
                {
                    RaiseNotifyPropertyChanging("PathInterscambio");
                    mPathInterscambio = value;
                    RaiseNotifyPropertyChanged("PathInterscambio");
                }
            }
        }

        [DataMember]
        public string NomeFile
        {
            get { return mNomeFile; }
            set
            {
                if (mNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("NomeFile");
                    mNomeFile = value;
                    RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        /// <summary>
        /// These four auto-properties store their values without raising change notifications,
        /// unlike the backed properties around them.
        /// </summary>
        [DataMember]
        public bool AbilitaDateFineValidita { get; set; }

        [DataMember]
        public string CodiceSoggetto { get; set; }

        [DataMember]
        public string AppRegistrata { get; set; }

        [DataMember]
        public string ContoContabileAppoggio { get; set; }

        [DataMember]
        public List<AnagraficheAGO> AnagraficheAGO
        {
            get { return mAnagraficheAGO; }
            set
            {
                // Lists compare by reference here. Assigning a different list raises notifications
                // even if its contents are identical, and adding or removing items in the current
                // list raises none.
                if (mAnagraficheAGO != value)
                {
                    RaiseNotifyPropertyChanging("AnagraficheAGO");
                    mAnagraficheAGO = value;
                    RaiseNotifyPropertyChanged("AnagraficheAGO");
                }
            }
        }

        [DataMember]
        public List<FattureAGO> FattureAGO
        {
            get { return mFattureAGO; }
            set
            {
                if (mFattureAGO != value)
                {
                    RaiseNotifyPropertyChanging("FattureAGO");
                    mFattureAGO = value;
                    RaiseNotifyPropertyChanged("FattureAGO");
                }
            }
        }

        [DataMember]
        public List<CorrispettiviAGO> CorrispettiviAGO
        {
            get { return mCorrispettiviAGO; }
            set
            {
                if (mCorrispettiviAGO != value)
                {
                    RaiseNotifyPropertyChanging("CorrispettiviAGO");
                    mCorrispettiviAGO = value;
                    RaiseNotifyPropertyChanged("CorrispettiviAGO");
                }
            }
        }

        [DataMember]
        public List<PrimeNoteContabiliAGO> PrimeNoteContabiliAGO
        {
            get { return mPrimeNoteContabiliAGO; }
            set
            {
                if (mPrimeNoteContabiliAGO != value)
                {
                    RaiseNotifyPropertyChanging("PrimeNoteContabiliAGO");
                    mPrimeNoteContabiliAGO = value;
                    RaiseNotifyPropertyChanged("PrimeNoteContabiliAGO");
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Each check runs on its own and appends to the same messageList, so one call can add
        /// several errors. For example, Fatture and Corrispettivi both true with neither start date
        /// set adds two messages. The method adds messages and returns nothing else.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Fires only when all five flags are false. This message passes no property name,
            // unlike the date messages below, which name the date property as their last argument.
            if (!AnagraficaClienti && !AnagraficaFornitori && !Fatture && !Corrispettivi && !PrimeNoteContabili)
                messageList.Add(new MessageItem("Impostare almeno un tipo di esportazione", -1, MessageType.Error));

            // AnagraficaClienti and AnagraficaFornitori have no matching date check, so selecting
            // only those flags adds no message here, whatever the dates hold.
            if (Fatture && DBHelper.IsNullDate(DataInizioEsportazioneFatt))
                messageList.Add(new MessageItem("Impostare la Data Inizio Esportazione Fatture", -1, MessageType.Error, "DataInizioEsportazioneFatt"));

            if (Corrispettivi && DBHelper.IsNullDate(DataInizioEsportazioneCorr))
                messageList.Add(new MessageItem("Impostare la Data Inizio Esportazione Corrispettivi", -1, MessageType.Error, "DataInizioEsportazioneCorr"));

            if (PrimeNoteContabili && DBHelper.IsNullDate(DataInizioEsportazionePNC))
                messageList.Add(new MessageItem("Impostare la Data Inizio Esportazione Prime Note Contabili", -1, MessageType.Error, "DataInizioEsportazionePNC"));
        }

        /// <summary>
        /// Returns the same fixed name whatever the entity's state, so every run that uses it
        /// targets the same file name.
        /// </summary>
        public string GetNomeFileLog()
        {
            return "Log.txt";
        }

        #endregion Methods
    }

    #region Entity

    #region AnagraficheAGO

    /// <summary>
    /// Row type for the AnagraficheAGO list. Every property maps through Column to a column of the
    /// same name, so a renamed source column must be renamed here too.
    /// </summary>
    public class AnagraficheAGO
    {
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; set; }

        [Column(Name = "Citta")]
        public string Citta { get; set; }

        [Column(Name = "CAP")]
        public string CAP { get; set; }

        [Column(Name = "IsoNazione")]
        public string IsoNazione { get; set; }

        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }

        [Column(Name = "PartitaIva")]
        public string PartitaIva { get; set; }

        [Column(Name = "PersonaFisica")]
        public bool PersonaFisica { get; set; }

        [Column(Name = "Nome")]
        public string Nome { get; set; }

        [Column(Name = "Cognome")]
        public string Cognome { get; set; }

        [Column(Name = "TipoAnagrafica")]
        public string TipoAnagrafica { get; set; }
    }

    #endregion AnagraficheAGO

    #region DocumentoAGO

    /// <summary>
    /// Base columns inherited by FattureAGO, CorrispettiviAGO and PrimeNoteContabiliAGO, so each of
    /// their rows also carries these seven values.
    /// </summary>
    public class DocumentoAGO
    {
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota { get; set; }

        [Column(Name = "CodCausale")]
        public string CodCausale { get; set; }

        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }

        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get; set; }

        [Column(Name = "Protocollo")]
        public int Protocollo { get; set; }

        [Column(Name = "ContoAGO")]
        public string ContoAGO { get; set; }

        //Causale Contabile
        [Column(Name = "CausaleAGO")]
        public string CausaleAGO { get; set; }
    }

    #endregion DocumentoAGO

    #region FattureAGO

    /// <summary>
    /// Adds invoice-level columns to the DocumentoAGO base. IdAnagrafica uses the same column name
    /// as AnagraficheAGO.IdAnagrafica. The property CodContoContropartita is bound to column
    /// CodConto, not to a column of its own name.
    /// </summary>
    public class FattureAGO : DocumentoAGO
    {
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento { get; set; }

        [Column(Name = "TotDocumentoVB")]
        public decimal TotDocumentoVB { get; set; }

        [Column(Name = "NrAttivitaAGO")]
        public short NrAttivitaAGO { get; set; }

        [Column(Name = "SezionaleAGO")]
        public short SezionaleAGO { get; set; }

        [Column(Name = "Commento")]
        public string Commento { get; set; }

        [Column(Name = "AltreRitenute")]
        public decimal AltreRitenute { get; set; }

        [Column(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB { get; set; }

        [Column(Name = "SplitPayment")]
        public bool SplitPayment { get; set; }

        [Column(Name = "InSospensione")]
        public bool InSospensione { get; set; }

        //Codice IVA AGO
        [Column(Name = "CodiceIvaAGO")]
        public string CodiceIvaAGO { get; set; }

        [Column(Name = "ImponibileVB")]
        public decimal ImponibileVB { get; set; }

        [Column(Name = "ImpostaVB")]
        public decimal ImpostaVB { get; set; }

        //Codice Norma IVA AGO
        [Column(Name = "CodiceNormaAGO")]
        public string CodiceNormaAGO { get; set; }

        //Conto Contropartita
        [Column(Name = "CodConto")]
        public string CodContoContropartita { get; set; }

        /// <summary>
        /// Declared as short like NrAttivitaAGO and SezionaleAGO, so source values must fit in
        /// -32768..32767.
        /// </summary>
        [Column(Name = "TipoRegIva")]
        public short TipoRegIva { get; set; }
    }

    #endregion FattureAGO

    #region CorrispettiviAGO

    /// <summary>
    /// Declares its own NrAttivitaAGO, SezionaleAGO, CodiceIvaAGO and CodiceNormaAGO instead of
    /// inheriting them. FattureAGO declares the same names, but the two classes share only the
    /// DocumentoAGO members.
    /// </summary>
    public class CorrispettiviAGO : DocumentoAGO
    {
        [Column(Name = "NrAttivitaAGO")]
        public short NrAttivitaAGO { get; set; }

        [Column(Name = "SezionaleAGO")]
        public short SezionaleAGO { get; set; }

        [Column(Name = "CodiceIvaAGO")]
        public string CodiceIvaAGO { get; set; }

        [Column(Name = "TotaleVB")]
        public decimal TotaleVB { get; set; }

        [Column(Name = "CodiceNormaAGO")]
        public string CodiceNormaAGO { get; set; }

        [Column(Name = "TipoCorrispettivoAGO")]
        public string TipoCorrispettivoAGO { get; set; }

        /// <summary>
        /// Typed as Enum.TipoCorrispettivo and bound to column TipoVentilazione, so the stored
        /// column values must convert to members of that enum.
        /// </summary>
        [Column(Name = "TipoVentilazione")]
        public Enum.TipoCorrispettivo TipoVentilazione { get; set; }

        [Column(Name = "NumeroRiga")]
        public int NumeroRiga { get; set; }

        [Column(Name = "ContoAGOIva")]
        public string ContoAGOIva { get; set; }
    }

    #endregion CorrispettiviAGO

    #region PrimaNoteContabiliAGO

    /// <summary>
    /// Adds header and line comments and a separate ImportoAvereVB and ImportoDareVB amount on each
    /// row, on top of the DocumentoAGO columns.
    /// </summary>
    public class PrimeNoteContabiliAGO : DocumentoAGO
    {
        [Column(Name = "CommentoTesta")]
        public string CommentoTesta { get; set; }

        [Column(Name = "CommentoRiga")]
        public string CommentoRiga { get; set; }

        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB { get; set; }

        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB { get; set; }

        [Column(Name = "TipoCliFor")]
        public short TipoCliFor { get; set; }

        /// <summary>
        /// The property is named IdAnagrafica but is bound to column IdCliFor, so anything that
        /// reads by column name must use IdCliFor.
        /// </summary>
        [Column(Name = "IdCliFor")]
        public int IdAnagrafica { get; set; }
    }

    #endregion PrimaNoteContabiliAGO

    #endregion Entity
}
