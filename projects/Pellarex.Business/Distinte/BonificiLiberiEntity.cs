/*
 * Holds the header of a batch of bonifico rows as a data-contract entity. Each mapped property
 * stores into a private backing field and, only when the new value differs, raises a changing
 * notification before the store and a changed one after it. Company settings, the exchange rate
 * and the fiscal year come in through the Set methods, which fill the default switches and the
 * read-only EDI properties that validation and recalculation later read. OnIsValid checks the
 * header only when RegistraDefinitiva is true, and CalcolaCambiRigheDaCambioFixing converts every
 * row amount through the stored rate and sums the results into TotaleVB. SetCambio has to run
 * before either of those, and RigheBonificiLiberi has to be assigned before they or
 * RigheBonificiTableName are used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Extends AbstractActiveCardEntity, which supplies the RaiseNotifyPropertyChanging/Changed
    /// methods the setters call and the OnIsValid hook overridden below.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BonificiLiberiEntity : AbstractActiveCardEntity
    {   
        /// <summary>
        /// Starts RigheScadenzeFornitori as an empty list so callers can add to it without a null
        /// check; RigheBonificiLiberi is left null and has to be assigned separately.
        /// </summary>
        public BonificiLiberiEntity() {
            RigheScadenzeFornitori = new List<RigaScadenza>();           
        }

        /// <summary>
        /// Pattern shared by every mapped property here: the equality guard means assigning the
        /// current value again raises no notification, and the changing event fires while the field
        /// still holds the old value. Strings compare by content, so reassigning an equal string is
        /// silent too.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBonifico")]
        public int IdBonifico {
            get { return mIdBonifico; }
            set {
                if (mIdBonifico != value) {
                    RaiseNotifyPropertyChanging("IdBonifico");
                    mIdBonifico = value;
                    RaiseNotifyPropertyChanged("IdBonifico");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataOperativa")]
        [Required]
        public DateTime DataOperativa {
            get { return mDataOperativa; }
            set {
                if (mDataOperativa != value)
                {
                    RaiseNotifyPropertyChanging("DataOperativa");
                    mDataOperativa = value;
                    RaiseNotifyPropertyChanged("DataOperativa");
                }
            }
        }
        /// <summary>
        /// Exposed as IdBancaDitta but mapped to the IdBanca column; OnIsValid treats 0 as not set
        /// and warns.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "IdBanca")]
        public int IdBancaDitta {
            get { return mIdBancaDitta; }
            set {
                if (mIdBancaDitta != value) {
                    RaiseNotifyPropertyChanging("IdBancaDitta");
                    mIdBancaDitta = value;
                    RaiseNotifyPropertyChanged("IdBancaDitta");
                }
            }
        }
        /// <summary>
        /// Mapped to the IdTipologiaPagamento column; 0 means no payment type and yields a
        /// validation warning.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public int TipologiaPagamento {
            get { return mTipologiaPagamento; }
            set {
                if (mTipologiaPagamento != value) {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }
        /// <summary>
        /// SetCambio overwrites this with the rate's document currency. DocumentoInDivisa compares
        /// it with the user context's base currency, while OnIsValid compares it with CambioEDI's
        /// base currency.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodDivisa")]
        public string Divisa {
            get { return mDivisa; }
            set {
                if (mDivisa != value) {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        /// <summary>
        /// Copied from the rate by SetCambio; a value of 0 is flagged by OnIsValid only when Divisa
        /// differs from the rate's base currency.
        /// </summary>
        [DataMember]
        [Column(Name = "Fixing")]
        public decimal Fixing {
            get { return mFixing; }
            set {
                if (mFixing != value) {
                    RaiseNotifyPropertyChanging("Fixing");
                    mFixing = value;
                    RaiseNotifyPropertyChanged("Fixing");
                }
            }
        }
        /// <summary>
        /// Required by OnIsValid only when NumerazioneAutomatica is true.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasse")]
        public string ClasseNumerazionePagamenti {
            get { return mClasseNumerazionePagamenti; }
            set {
                if (mClasseNumerazionePagamenti != value) {
                    RaiseNotifyPropertyChanging("ClasseNumerazionePagamenti");
                    mClasseNumerazionePagamenti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazionePagamenti");
                }
            }
        }
        /// <summary>
        /// Required by OnIsValid only when NumerazioneAutomatica is false.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta {
            get { return mNumeroDistinta; }
            set {
                if (mNumeroDistinta != value) {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodProprieta")]
        public string CodProprieta {
            get { return mCodProprieta; }
            set {
                if (mCodProprieta != value) {
                    RaiseNotifyPropertyChanging("CodProprieta");
                    mCodProprieta = value;
                    RaiseNotifyPropertyChanged("CodProprieta");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale {
            get { return mCausale; }
            set {
                if (mCausale != value) {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }
        [DataMember]
        [Column(Name = "Stato")]
        public StatoBonificiLiberi Stato {
            get { return mStato; }
            set {
                if (mStato != value) {
                    RaiseNotifyPropertyChanging("Stato");
                    mStato = value;
                    RaiseNotifyPropertyChanged("Stato");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodContropartita")]
        public string Contropartita {
            get { return mContropartita; }
            set {
                if (mContropartita != value) {
                    RaiseNotifyPropertyChanging("Contropartita");
                    mContropartita = value;
                    RaiseNotifyPropertyChanged("Contropartita");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdPNGenerata")]
        public int IdPNGenerata {
            get { return mIdPNGenerata; }
            set {
                if (mIdPNGenerata != value) {
                    RaiseNotifyPropertyChanging("IdPNGenerata");
                    mIdPNGenerata = value;
                    RaiseNotifyPropertyChanged("IdPNGenerata");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdDistintaGenerata")]
        public int IdDistintaGenerata {
            get { return mIdDistintaGenerata; }
            set {
                if (mIdDistintaGenerata != value) {
                    RaiseNotifyPropertyChanging("IdDistintaGenerata");
                    mIdDistintaGenerata = value;
                    RaiseNotifyPropertyChanged("IdDistintaGenerata");
                }
            }
        }
        /// <summary>
        /// Nothing in this class computes Totale; only TotaleVB is recalculated here.
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale {
            get { return mTotale; }
            set {
                if (mTotale != value) {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }
        /// <summary>
        /// Replaced by the sum of the rows' ImportoVB whenever CalcolaCambiRigheDaCambioFixing
        /// finds at least one row; left as it was when there are none.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleVB")]
        public decimal TotaleVB {
            get { return mTotaleVB; }
            set {
                if (mTotaleVB != value) {
                    RaiseNotifyPropertyChanging("TotaleVB");
                    mTotaleVB = value;
                    RaiseNotifyPropertyChanged("TotaleVB");
                }
            }
        }
        [DataMember]
        [Column(Name = "Sezionale")]
        public string Sezionale {
            get { return mSezionale; }
            set {
                if (mSezionale != value) {
                    RaiseNotifyPropertyChanging("Sezionale");
                    mSezionale = value;
                    RaiseNotifyPropertyChanged("Sezionale");
                }
            }
        }
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento {
            get { return mCommento; }
            set {
                if (mCommento != value) {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        [DataMember]
        [Column(Name = "ClasseAutorizzazione")]
        public string ClasseAutorizzazione {
            get { return mClasseAutorizzazione; }
            set {
                if (mClasseAutorizzazione != value) {
                    RaiseNotifyPropertyChanging("ClasseAutorizzazione");
                    mClasseAutorizzazione = value;
                    RaiseNotifyPropertyChanged("ClasseAutorizzazione");
                }
            }
        }
        /// <summary>
        /// Like RegistraDefinitiva and the properties after it, this is serialized but carries no
        /// Column attribute.
        /// </summary>
        [DataMember]
        public bool SalvaDocumento {
            get { return mSalvaDocumento; }
            set {
                if (mSalvaDocumento != value) {
                    RaiseNotifyPropertyChanging("SalvaDocumento");
                    mSalvaDocumento = value;
                    RaiseNotifyPropertyChanged("SalvaDocumento");
                }
            }
        }
        /// <summary>
        /// Switches OnIsValid on: while false, no header check runs and no message is added.
        /// </summary>
        [DataMember]
        public bool RegistraDefinitiva {
            get { return mRegistraDefinitiva; }
            set {
                if (mRegistraDefinitiva != value) {
                    RaiseNotifyPropertyChanging("RegistraDefinitiva");
                    mRegistraDefinitiva = value;
                    RaiseNotifyPropertyChanged("RegistraDefinitiva");
                }
            }
        }
        /// <summary>
        /// Row container. OnIsValid reads IsEmpty on it and CalcolaCambiRigheDaCambioFixing
        /// enumerates it, so both throw while it is still null; RigheBonificiTableName further
        /// expects the instance to be a TempTable.
        /// </summary>
        [DataMember]
        public Pellarex.EstroAF.AbstractPagedData RigheBonificiLiberi {
            get { return mRigheBonificiLiberi; }
            set {
                if (mRigheBonificiLiberi != value) {
                    RaiseNotifyPropertyChanging("RigheBonificiLiberi");
                    mRigheBonificiLiberi = value;
                    RaiseNotifyPropertyChanged("RigheBonificiLiberi");
                }
            }
        }

        /// <summary>
        /// Filled only through SetEsercizioData; the protected setter leaves outside code unable to
        /// assign it directly.
        /// </summary>
        [DataMember]
        public Esercizio EsercizioEDI {
            get;
            protected set;
        }
        [DataMember]
        public BancaDitta BancheDittaEDI {
            get;
            protected set;
        }
        /// <summary>
        /// Set by SetCambio. OnIsValid reads ValutaBase from it and the recalculation calls
        /// ControvaloreVB on it, so both need SetCambio first.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI {
            get;
            protected set;
        }
        /// <summary>
        /// Plain auto-properties from here on raise no change notifications, unlike the mapped ones
        /// above.
        /// </summary>
        [DataMember]
        public bool AbilitaAutorizzazioneDistintaPagamenti {
            get;
            set;
        }
        /// <summary>
        /// Taken from ClasseDefaultBonifici, or from SezionaleDefaultDistintePagamenti when that is
        /// blank; see SetParametriAzienda.
        /// </summary>
        [DataMember]
        public string ClasseDefault
        {
            get;
            set;
        }
        [DataMember]
        public string SezionaleDefault
        {
            get;
            set;
        }
        [DataMember]
        public string ContropartitaDefault
        {
            get;
            set;
        }
        [DataMember]
        public int TipologiaPagamentoDefault
        {
            get;
            set;
        }
        /// <summary>
        /// Chooses which number field OnIsValid requires: ClasseNumerazionePagamenti when true,
        /// NumeroDistinta when false.
        /// </summary>
        [DataMember]
        public bool NumerazioneAutomatica
        {
            get;
            set;
        }
        [DataMember]
        public bool AbilitaGestioneDateValidita {
            get;
            set;
        }
        [DataMember]
        public bool DettagliCdc {
            get;
            set;
        }
        /// <summary>
        /// Only half of the test in GestioneInfragruppo; the licensed module is the other half.
        /// </summary>
        [DataMember]
        public bool GestisciPrimeNoteInfragruppo {
            get;
            set;
        }

        /// <summary>
        /// True whenever Divisa differs from the current user's base currency, so a null Divisa
        /// counts as foreign unless the base currency is null too.
        /// </summary>
        public bool DocumentoInDivisa {
            get { return Divisa != Pellarex.Common.CurrentUserContext.DivisaBase(UserContext.Current); }
        }

        /// <summary>
        /// Needs both the Infragruppo module licensed and the company setting on; either one false
        /// gives false.
        /// </summary>
        public bool GestioneInfragruppo() {
            return LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Infragruppo) && GestisciPrimeNoteInfragruppo;
        }
        /// <summary>
        /// Casts the row container to TempTable, so any other AbstractPagedData type throws
        /// InvalidCastException, and returns its table name as a string.
        /// </summary>
        public string RigheBonificiTableName {
            get { return ((TempTable)RigheBonificiLiberi).TableName.ToString(); }
        }
        /// <summary>
        /// Set to an empty list by the constructor; no logic in this class reads it.
        /// </summary>
        [DataMember]
        public List<RigaScadenza> RigheScadenzeFornitori
        {
            get;
            set;
        }

        /// <summary>
        /// Adds to the caller's list instead of returning a result. The two numbering messages are
        /// added without a MessageType, and every other check adds a warning. Example: with
        /// RegistraDefinitiva true, manual numbering, a blank NumeroDistinta and IdBancaDitta 0, at
        /// least two messages are added; with RegistraDefinitiva false, none are.
        /// </summary>
        protected override void OnIsValid(EstroAF.MessageList messageList) {
            if (RegistraDefinitiva) {
                // Only one of the two numbering fields is required, depending on the company
                // setting.
                if (this.NumerazioneAutomatica) {
                    if (string.IsNullOrWhiteSpace(this.ClasseNumerazionePagamenti))
                    {
                        messageList.Add(new MessageItem("Classe Numerazione è un valore richiesto", -1, "ClasseNumerazione"));
                    }
                }
                else {
                    if (string.IsNullOrWhiteSpace(this.NumeroDistinta))
                    {
                        messageList.Add(new MessageItem("Numero Distinta è un valore richiesto", -1, "NumeroDistinta"));
                    }
                }
                if (string.IsNullOrWhiteSpace(this.Divisa)) {
                    messageList.Add(new MessageItem("Impostare la divisa del documento", -1, "CodDivisa", Pellarex.EstroAF.MessageType.Warning));
                }
                if (this.TipologiaPagamento == 0) {
                    messageList.Add(new MessageItem("Impostare la Tipologia di pagamento", -1, "TipologiaPagamento", MessageType.Warning));
                }
                // The base currency here comes from CambioEDI, not from the user context that
                // DocumentoInDivisa uses, and a null CambioEDI makes this line throw. Example:
                // Divisa USD against a base of EUR with Fixing 0 warns; Divisa equal to the base
                // with Fixing 0 passes.
                if (this.Fixing == 0 && this.Divisa != this.CambioEDI.ValutaBase.Divisa) {
                    messageList.Add(new MessageItem("Il cambio inserito non può essere uguale a 0", -1, "Fixing", MessageType.Warning));
                }
                // DBHelper.IsNullDate decides what counts as an unset date, so the DateTime
                // default is not tested directly.
                if (DBHelper.IsNullDate(this.DataOperativa)) {
                    messageList.Add(new MessageItem("Impostare la Data", -1, "DataOperativa", MessageType.Warning));
                }
                if (string.IsNullOrWhiteSpace(this.Causale)) {
                    messageList.Add(new MessageItem("Impostare la Causale Contabile", -1, "Causale", MessageType.Warning));
                }
                if (string.IsNullOrWhiteSpace(this.CodProprieta)) {
                    messageList.Add(new MessageItem("Impostare la Proprieta del documento", -1, "Codproprieta", MessageType.Warning));
                }
                if (string.IsNullOrWhiteSpace(this.Contropartita)) {
                    messageList.Add(new MessageItem("Impostare il conto di contropartita", -1, "Contropartita", MessageType.Warning));
                }
                if (this.IdBancaDitta == 0) {
                    messageList.Add(new MessageItem("Impostare la Banca", -1, "IdBancaDitta", MessageType.Warning));
                }
                // RigheBonificiLiberi must already be assigned; an empty container blocks saving
                // with a warning.
                if (RigheBonificiLiberi.IsEmpty) {
                    messageList.Add(new MessageItem("Non è possibile effettuare il salvataggio senza righe. Inserire almeno una riga nella griglia", -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Copies company settings into the default and switch properties only. It does not assign
        /// the mapped header fields such as Sezionale or Contropartita, and it raises no
        /// notifications because these are auto-properties. Example: a blank ClasseDefaultBonifici
        /// with SezionaleDefaultDistintePagamenti set gives ClasseDefault that sezionale value.
        /// </summary>
        public void SetParametriAzienda(ParametriAziendaContabili parametriAzienda) {
            this.ClasseDefault =
                !string.IsNullOrWhiteSpace(parametriAzienda.ClasseDefaultBonifici)
                    ? parametriAzienda.ClasseDefaultBonifici
                    : parametriAzienda.SezionaleDefaultDistintePagamenti;
            this.NumerazioneAutomatica = parametriAzienda.NumerazioneDistintePagamentiAutomatico;
            this.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            this.GestisciPrimeNoteInfragruppo = parametriAzienda.GestisciPrimeNoteInfragruppo;
            this.SezionaleDefault = parametriAzienda.SezionaleDefaultBonifici;
            this.ContropartitaDefault = parametriAzienda.ContropartitaDefault;
            this.TipologiaPagamentoDefault = parametriAzienda.TipologiaPagamentiDefault;
        }
        /// <summary>
        /// Only AttivaDettagliAnaliticaCdC is read, into DettagliCdc.
        /// </summary>
        public void SetParametriAziendaAnalitica(ParametriAziendaAnalitica parametriAnalitica) {
            this.DettagliCdc = parametriAnalitica.AttivaDettagliAnaliticaCdC;
        }
        /// <summary>
        /// Stores the rate first, then copies its document currency and fixing through the public
        /// setters, so both raise change notifications when they differ. A null argument is stored
        /// before the next line dereferences it, which throws NullReferenceException.
        /// </summary>
        public void SetCambio(Cambio cambio) {
            this.CambioEDI = cambio;
            this.Divisa = this.CambioEDI.ValutaDocumento.Divisa;
            this.Fixing = this.CambioEDI.Fixing;
        }
        public void SetEsercizioData(Esercizio esercizio) {
            this.EsercizioEDI = esercizio;
        }
        /// <summary>
        /// Converts each row's Importo with CambioEDI.ControvaloreVB, writes the result to the
        /// row's ImportoVB and sets TotaleVB to their sum. Example: two rows whose converted values
        /// are 10 and 25.5 leave TotaleVB at 35.5. With no rows it returns before touching
        /// TotaleVB, so an earlier total stays.
        /// </summary>
        public void CalcolaCambiRigheDaCambioFixing() {
            if (RigheBonificiLiberi.IsEmpty)
            {
                return;
            }
            decimal totaleVB = 0;
            // The foreach casts every element to RigaBonificiLiberi, so any other item type in the
            // container throws InvalidCastException.
            foreach (RigaBonificiLiberi item in RigheBonificiLiberi)
            {
                item.ImportoVB = this.CambioEDI.ControvaloreVB(item.Importo);
                totaleVB += item.ImportoVB;
            }
            this.TotaleVB = totaleVB;
        }

        #region Private members

        /// <summary>
        /// Backing fields for the notifying properties; until set, they hold 0, false, null or
        /// DateTime.MinValue.
        /// </summary>
        int mIdBonifico;
        DateTime mDataOperativa;
        int mIdBancaDitta;
        int mTipologiaPagamento;
        string mDivisa;
        decimal mFixing;
        string mClasseNumerazionePagamenti;
        string mNumeroDistinta;
        string mCodProprieta;
        string mCausale;
        StatoBonificiLiberi mStato;
        string mContropartita;
        int mIdPNGenerata;
        int mIdDistintaGenerata;
        decimal mTotale;
        decimal mTotaleVB;
        string mSezionale;
        string mCommento;
        string mClasseAutorizzazione;
        bool mSalvaDocumento;
        bool mRegistraDefinitiva;
        Pellarex.EstroAF.AbstractPagedData mRigheBonificiLiberi;

        #endregion
    }
}
