/*
 * Holds a customer's extra data as a serializable data contract that extends AltriDati. Almost
 * every property keeps its value in a private field. Its setter compares the incoming value with
 * the stored one, and only when they differ it calls RaiseNotifyPropertyChanging, writes the
 * field, then calls RaiseNotifyPropertyChanged, both inherited from the base. DataMember puts
 * every public property into the serialized form under the property's own name; a Column
 * attribute, where present, carries a separate name that may differ from it. GestioneAgentiinTesta
 * and AziendaSoggettoRitenutaAccontoAttiva are auto-properties outside that pattern and have no
 * Column attribute.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The Namespace here becomes the XML namespace of the contract, so data written under a
    /// different namespace will not be read back into this type by DataContractSerializer; change
    /// it only together with every reader and writer of this contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AltriDatiCliente : AltriDati
    {
        // campi di backup
        private TipoIncassoRID mTipoIncasso;
        /// <summary>
        /// Flag fields start as false, so assigning false to a fresh instance finds no change in
        /// the setter's comparison and raises no notification; only the first move to true does.
        /// </summary>
        private bool mEscludiMargineGlobale;
        private bool mAttivitaSeparate;
        private bool mEscludiDaCessioneCredito;
        private bool mEscludiDF;
        private int mGiorniRitardoDF;
        private string mRatingDF;
        private string mVoceFinanziariaDF;
        /// <summary>
        /// Backs PercentualeEsenzioneConaiModificabile; the short field name matches the Column
        /// name PercEsenzConaiModificabile rather than the property name, so search by both when
        /// tracing it.
        /// </summary>
        private bool mPercEsenzConaiModificabile;
        private bool mEsplodiNoteInAutomatico;
        /// <summary>
        /// Int16 holds -32768 to 32767; a caller converting an int must cast, and an unchecked cast
        /// of 40000 wraps to -25536 before reaching the setter.
        /// </summary>
        private Int16 mTipoUltimoSollecito;
        private bool mScadenzaInFattura;
        private Int16 mPriorita;
        private decimal mPercentualeEsenzioneConai;
        private bool mNonSollecitare;
        private int mAgente;
        private int mAgente2;
        private bool mSoggettoConai;
        private bool mFattureRiepilogate;
        /// <summary>
        /// Date fields start at default(DateTime), which is DateTime.MinValue, so an unassigned
        /// date reads as MinValue rather than as a missing value; callers testing for an unset date
        /// must compare against that.
        /// </summary>
        private DateTime mDataUltimoSollecito;
        private DateTime mDataLetteraConai;
        private DateTime mDataDiNascita;
        private string mClienteDebitore;
        private TipoSequenzaIncasso mTipoSequenza;
        private string mCategoria;
        private bool mGerarchiaCategorieClassificazioniClienti;
        private string mCategoriaClassificazioniClientiMacro;
        private string mCategoriaClassificazioniClienti;
        /// <summary>
        /// Backs CategoriaClassificazioniClientiSotto although its name lacks the word Clienti;
        /// trace that property through this field, not through a name built from the property.
        /// </summary>
        private string mCategoriaClassificazioniSotto;
        private bool mConsumatoreFinale;
        private string mCodUnitaBusiness;
        private string mProvinciaNascita;
        private string mLuogoNascita;
        private bool mPersonaFisica;
        private string mTipologiaFatturazione;
        private bool mFidoGestito;
        private string mCodiceDestinatario;
        private bool mConvertitoInCliente;
        private DateTime mDataConversione;
        /// <summary>
        /// Backs CondizioneGeneraleFornitura; the field matches the Column name CodFornitura rather
        /// than the property name.
        /// </summary>
        private string mCodFornitura;
        private bool mSoggettoB2B;
        private bool mUsaPartitaIvaRiba;
        private bool mSoggettoSplitPayment;
        private bool mAllegatiAutomaticiXML;
        private bool mAnagraficaDestino;
        private Int16 mIndirizzoUbicazioneProdottiDefault;
        private string mDepositoContoTerzi;
        /// <summary>
        /// Int32 is the same type as int; the value starts at 0 until assigned.
        /// </summary>
        private Int32 mIdTilby;
        private bool mFlagFluida;
        private string mIdFluida;
        private bool mSoggettoARitenutaAccontoAttiva;
        private decimal mPercentualeRitenutaAccontoAttiva;

        #region Proprietà 

        /// <summary>
        /// Tipo di incasso
        /// </summary>
        [DataMember, Column(Name = nameof(TipoIncasso))]
        public TipoIncassoRID TipoIncasso
        {
            // The getter returns the field as stored, with no conversion or loading, and never
            // raises a notification.
            get { return mTipoIncasso; }
            set
            {
                // The inequality guard makes repeated assignment of the same enum member silent:
                // setting TipoIncasso twice to one value raises notifications only on the first
                // assignment that actually changes it.
                if (mTipoIncasso != value)
                {
                    // Changing is raised while the field still holds the old value, so a handler
                    // reading TipoIncasso then sees the old value; Changed follows the write and
                    // sees the new one. Swapping these calls would hand both handlers the same
                    // value.
                    RaiseNotifyPropertyChanging(nameof(TipoIncasso));
                    mTipoIncasso = value;
                    RaiseNotifyPropertyChanged(nameof(TipoIncasso));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente deve essere escluso dal margine globale
        /// </summary>
        [DataMember, Column(Name = "EscludiRegistroIvaAlMargine")]
        public bool EscludiMargineGlobale
        {
            // The Column name EscludiRegistroIvaAlMargine differs from the property name, so
            // anything matching columns to properties by name must use the attribute's string.
            get { return mEscludiMargineGlobale; }
            set
            {
                if (mEscludiMargineGlobale != value)
                {
                    // DataContractSerializer fills DataMember properties through their setters on
                    // a freshly created object whose fields hold type defaults, so reading an
                    // instance raises this pair of notifications for every value that differs from
                    // its default.
                    RaiseNotifyPropertyChanging(nameof(EscludiMargineGlobale));
                    mEscludiMargineGlobale = value;
                    RaiseNotifyPropertyChanged(nameof(EscludiMargineGlobale));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente deve avere delle attività separate.
        /// </summary>
        [DataMember]
        public bool AttivitaSeparate
        {
            // Has DataMember but no Column attribute, so it is part of the serialized contract
            // without a column name; FidoGestito and GerarchiaCategorieClassificazioniClienti are
            // the same.
            get { return mAttivitaSeparate; }
            set
            {
                if (mAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AttivitaSeparate));
                    mAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged(nameof(AttivitaSeparate));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente è esclusdo da cessioni di credito
        /// </summary>
        [DataMember, Column(Name = nameof(EscludiDaCessioneCredito))]
        public bool EscludiDaCessioneCredito
        {
            get { return mEscludiDaCessioneCredito; }
            set
            {
                if (mEscludiDaCessioneCredito != value)
                {
                    // nameof ties the notification name to the property, so a rename updates it
                    // automatically; Column names written as string literals elsewhere in this
                    // class do not follow a rename.
                    RaiseNotifyPropertyChanging(nameof(EscludiDaCessioneCredito));
                    mEscludiDaCessioneCredito = value;
                    RaiseNotifyPropertyChanged(nameof(EscludiDaCessioneCredito));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente deve essere escluso dal Dossier Finanziario
        /// </summary>
        [DataMember, Column(Name = nameof(EscludiDF))]
        public bool EscludiDF
        {
            get { return mEscludiDF; }
            set
            {
                if (mEscludiDF != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EscludiDF));
                    mEscludiDF = value;
                    RaiseNotifyPropertyChanged(nameof(EscludiDF));
                }
            }
        }

        /// <summary>
        /// Giorni di ritardo richiesti per il Dossier Finanziario
        /// </summary>
        [DataMember, Column(Name = nameof(GiorniRitardoDF))]
        public int GiorniRitardoDF
        {
            // Any int is accepted, including negative numbers: assigning -5 passes the comparison
            // and is stored and notified like any other change.
            get { return mGiorniRitardoDF; }
            set
            {
                if (mGiorniRitardoDF != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GiorniRitardoDF));
                    mGiorniRitardoDF = value;
                    RaiseNotifyPropertyChanged(nameof(GiorniRitardoDF));
                }
            }
        }

        /// <summary>
        /// Rating del Dossier Finanziario
        /// </summary>
        [DataMember, Column(Name = nameof(RatingDF))]
        public string RatingDF
        {
            get { return mRatingDF; }
            set
            {
                // String != compares contents ordinally, so a new string with the same characters
                // raises nothing, "A" and "a" count as different, and null always differs from any
                // non-null string.
                if (mRatingDF != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RatingDF));
                    mRatingDF = value;
                    RaiseNotifyPropertyChanged(nameof(RatingDF));
                }
            }
        }

        /// <summary>
        /// Voce finanziaria del Dossier Finanziario
        /// </summary>
        [DataMember, Column(Name = nameof(VoceFinanziariaDF))]
        public string VoceFinanziariaDF
        {
            // Returns null until a value is assigned, so callers must check for null before using
            // string members on the result.
            get { return mVoceFinanziariaDF; }
            set
            {
                if (mVoceFinanziariaDF != value)
                {
                    RaiseNotifyPropertyChanging(nameof(VoceFinanziariaDF));
                    mVoceFinanziariaDF = value;
                    RaiseNotifyPropertyChanged(nameof(VoceFinanziariaDF));
                }
            }
        }

        /// <summary>
        /// Flag che documenti se è possibile modificare la percentuale di esenzione Conai nelle righe del documento
        /// </summary>
        [DataMember, Column(Name = "PercEsenzConaiModificabile")]
        public bool PercentualeEsenzioneConaiModificabile
        {
            // Setting this flag does not touch PercentualeEsenzioneConai; the two values are
            // stored independently.
            get { return mPercEsenzConaiModificabile; }
            set
            {
                if (mPercEsenzConaiModificabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercentualeEsenzioneConaiModificabile));
                    mPercEsenzConaiModificabile = value;
                    RaiseNotifyPropertyChanged(nameof(PercentualeEsenzioneConaiModificabile));
                }
            }
        }

        /// <summary>
        /// Indica se le note presenti nella base dati dei componenti del kit o delle varianti della configurazione
        /// devono essere esplose in automatico nelle righe di dettaglio in fase di creazione dei documenti di vendita
        /// indipendentemente dalle impostazioni dei campi NoteAssComponenti, NoteAssVarianti e NoteVarianti
        /// </summary>
        [DataMember, Column(Name = nameof(EsplodiNoteInAutomatico))]
        public bool EsplodiNoteInAutomatico
        {
            get { return mEsplodiNoteInAutomatico; }
            set
            {
                // Setting this flag changes no other property in this class; any effect on
                // document rows comes from code that reads it.
                if (mEsplodiNoteInAutomatico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EsplodiNoteInAutomatico));
                    mEsplodiNoteInAutomatico = value;
                    RaiseNotifyPropertyChanged(nameof(EsplodiNoteInAutomatico));
                }
            }
        }

        /// <summary>
        /// Tipo dell'ultimo sollecito effettuato
        /// </summary>
        [DataMember, Column(Name = nameof(TipoUltimoSollecito))]
        public Int16 TipoUltimoSollecito
        {
            get { return mTipoUltimoSollecito; }
            set
            {
                // Stored as Int16, the same narrow range as Priorita; the setter compares only for
                // change and applies no further limits.
                if (mTipoUltimoSollecito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoUltimoSollecito));
                    mTipoUltimoSollecito = value;
                    RaiseNotifyPropertyChanged(nameof(TipoUltimoSollecito));
                }
            }
        }

        /// <summary>
        /// Indica se la scadenza deve comparire nella fattura
        /// </summary>
        [DataMember, Column(Name = "ScadInFattura")]
        public bool ScadenzaInFattura
        {
            // Backed by a Column named ScadInFattura, not by the property name.
            get { return mScadenzaInFattura; }
            set
            {
                if (mScadenzaInFattura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ScadenzaInFattura));
                    mScadenzaInFattura = value;
                    RaiseNotifyPropertyChanged(nameof(ScadenzaInFattura));
                }
            }
        }

        /// <summary>
        /// Priorità del cliente attribuita per effettuare le cessioni credito
        /// </summary>
        [DataMember, Column(Name = nameof(Priorita))]
        public Int16 Priorita
        {
            get { return mPriorita; }
            set
            {
                // Negative priorities are accepted unchanged; the only test is inequality with the
                // stored value.
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Priorita));
                    mPriorita = value;
                    RaiseNotifyPropertyChanged(nameof(Priorita));
                }
            }
        }

        /// <summary>
        /// Percentuale di esenzione contributo Conai. Questa percentuale viene riportata nei documenti
        /// di vendita se il cliente è un'azienda e il percorso di vendita abilita la gestione del Conai.
        /// </summary>
        [DataMember, Column(Name = "PercEsenzConai")]
        public decimal PercentualeEsenzioneConai
        {
            get { return mPercentualeEsenzioneConai; }
            set
            {
                // Decimal != compares numerically, ignoring scale: with 10.0m stored, assigning
                // 10.00m finds no change, so the field keeps 10.0m and its text form stays "10.0".
                // Values above 100 or below 0 are not rejected.
                if (mPercentualeEsenzioneConai != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercentualeEsenzioneConai));
                    mPercentualeEsenzioneConai = value;
                    RaiseNotifyPropertyChanged(nameof(PercentualeEsenzioneConai));
                }
            }
        }

        /// <summary>
        /// Flag che indica se il cliente deve essere escluso dalle segnalazioni di fatture scadute
        /// </summary>
        [DataMember, Column(Name = nameof(NonSollecitare))]
        public bool NonSollecitare
        {
            get { return mNonSollecitare; }
            set
            {
                // Setting this flag leaves DataUltimoSollecito and TipoUltimoSollecito untouched;
                // each of the three changes only through its own setter.
                if (mNonSollecitare != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NonSollecitare));
                    mNonSollecitare = value;
                    RaiseNotifyPropertyChanged(nameof(NonSollecitare));
                }
            }
        }

        /// <summary>
        /// Codice dell'agente del cliente
        /// </summary>
        [DataMember, Column(Name = "IdAgente")]
        public int Agente
        {
            get { return mAgente; }
            set
            {
                // The value is an int code mapped to the IdAgente column; 0 is what an unassigned
                // instance holds.
                if (mAgente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Agente));
                    mAgente = value;
                    RaiseNotifyPropertyChanged(nameof(Agente));
                }
            }
        }

        /// <summary>
        /// Codice dell'agente secondario del cliente
        /// </summary>
        [DataMember, Column(Name = "IdAgente2")]
        public int Agente2
        {
            get { return mAgente2; }
            set
            {
                // Independent of Agente: neither setter reads the other, so both can hold the same
                // code.
                if (mAgente2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Agente2));
                    mAgente2 = value;
                    RaiseNotifyPropertyChanged(nameof(Agente2));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente è soggetto Conai
        /// </summary>
        [DataMember, Column(Name = "FlagSoggettoConai")]
        public bool SoggettoConai
        {
            get { return mSoggettoConai; }
            set
            {
                // Turning this flag off does not clear PercentualeEsenzioneConai or
                // DataLetteraConai; those keep their values until set directly.
                if (mSoggettoConai != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoggettoConai));
                    mSoggettoConai = value;
                    RaiseNotifyPropertyChanged(nameof(SoggettoConai));
                }
            }
        }

        /// <summary>
        /// Indica se le fatture di vendita emesse nei confronti del cliente devono essere riepilogate per articolo.
        /// </summary>
        [DataMember, Column(Name = nameof(FattureRiepilogate))]
        public bool FattureRiepilogate
        {
            get { return mFattureRiepilogate; }
            set
            {
                if (mFattureRiepilogate != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FattureRiepilogate));
                    mFattureRiepilogate = value;
                    RaiseNotifyPropertyChanged(nameof(FattureRiepilogate));
                }
            }
        }

        /// <summary>
        /// Data di emissione dell'ultimo sollecito effettuato
        /// </summary>
        [DataMember, Column(Name = nameof(DataUltimoSollecito))]
        public DateTime DataUltimoSollecito
        {
            get { return mDataUltimoSollecito; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so assigning the same instant
                // with a different Kind raises nothing and the field keeps its original Kind.
                if (mDataUltimoSollecito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataUltimoSollecito));
                    mDataUltimoSollecito = value;
                    RaiseNotifyPropertyChanged(nameof(DataUltimoSollecito));
                }
            }
        }

        /// <summary>
        /// Data dell'ultima lettera Conai inviata al cliente
        /// </summary>
        [DataMember, Column(Name = nameof(DataLetteraConai))]
        public DateTime DataLetteraConai
        {
            get { return mDataLetteraConai; }
            set
            {
                // Until assigned this reads as DateTime.MinValue, which callers can tell apart
                // from a real letter date only by comparing against that value.
                if (mDataLetteraConai != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataLetteraConai));
                    mDataLetteraConai = value;
                    RaiseNotifyPropertyChanged(nameof(DataLetteraConai));
                }
            }
        }

        /// <summary>
        /// Data di nascita del cliente se privato
        /// </summary>
        [DataMember, Column(Name = nameof(DataDiNascita))]
        public DateTime DataDiNascita
        {
            get { return mDataDiNascita; }
            set
            {
                // No check links this date to PersonaFisica: a birth date can be stored on a
                // record whose PersonaFisica is false, and a future date is accepted as well.
                if (mDataDiNascita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataDiNascita));
                    mDataDiNascita = value;
                    RaiseNotifyPropertyChanged(nameof(DataDiNascita));
                }
            }
        }

        /// <summary>
        ///  Codice del cliente debitore
        /// </summary>
        [DataMember, Column(Name = "CodClienteDebitore")]
        public string ClienteDebitore
        {
            get { return mClienteDebitore; }
            set
            {
                // The debtor code is stored as given, with no trimming or lookup, under the
                // CodClienteDebitore column name.
                if (mClienteDebitore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ClienteDebitore));
                    mClienteDebitore = value;
                    RaiseNotifyPropertyChanged(nameof(ClienteDebitore));
                }
            }
        }

        /// <summary>
        /// Tipo di sequenza RID rel cliente
        /// </summary>
        [DataMember, Column(Name = nameof(TipoSequenza))]
        public TipoSequenzaIncasso TipoSequenza
        {
            get { return mTipoSequenza; }
            set
            {
                // C# lets any value of the enum's underlying type be cast to TipoSequenzaIncasso,
                // and the setter tests only inequality, so a value matching no declared member can
                // be stored.
                if (mTipoSequenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoSequenza));
                    mTipoSequenza = value;
                    RaiseNotifyPropertyChanged(nameof(TipoSequenza));
                }
            }
        }


        /// <summary>
        /// Categoria del cliente
        /// </summary>
        [DataMember, Column(Name = "CodCatCliente")]
        public override string Categoria
        {
            // As an override, this getter and setter are used even through an AltriDati reference,
            // so the value always lives in mCategoria of this class.
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Categoria));
                    mCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(Categoria));
                }
            }
        }

        /// <summary>
        /// A titolo di default (ma perlopiù work in progress) indico che da queste anagrafiche andiamo a gestire delle categorie per i clienti in modo gerarchico. Nel dettaglio, vale: anagrafica -> CodClassClienti -> CodClassClientiSotto
        /// </summary>
        [DataMember]
        public bool GerarchiaCategorieClassificazioniClienti
        {
            // The flag is stored on its own; nothing in this class enforces a parent-child
            // relation between the three classification codes when it is true.
            get { return mGerarchiaCategorieClassificazioniClienti; }
            set
            {
                if (mGerarchiaCategorieClassificazioniClienti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GerarchiaCategorieClassificazioniClienti));
                    mGerarchiaCategorieClassificazioniClienti = value;
                    RaiseNotifyPropertyChanged(nameof(GerarchiaCategorieClassificazioniClienti));
                }
            }
        }

        /// <summary>
        /// Categoria aziendale del cliente
        /// </summary>
        [DataMember, Column(Name = "CodCatClassificazioniClientiMacro")]
        public string CategoriaClassificazioniClientiMacro
        {
            get { return mCategoriaClassificazioniClientiMacro; }
            set
            {
                // Mapped to the CodCatClassificazioniClientiMacro column; the string is stored
                // verbatim.
                if (mCategoriaClassificazioniClientiMacro != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaClassificazioniClientiMacro));
                    mCategoriaClassificazioniClientiMacro = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaClassificazioniClientiMacro));
                }
            }
        }

        /// <summary>
        /// Categoria zona geografica del cliente
        /// </summary>
        [DataMember, Column(Name = "CodCatClassificazioniClienti")]
        public string CategoriaClassificazioniClienti
        {
            get { return mCategoriaClassificazioniClienti; }
            set
            {
                // Assigning this code does not reset CategoriaClassificazioniClientiMacro or
                // CategoriaClassificazioniClientiSotto; each of the three codes changes only
                // through its own setter.
                if (mCategoriaClassificazioniClienti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaClassificazioniClienti));
                    mCategoriaClassificazioniClienti = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaClassificazioniClienti));
                }
            }
        }

        /// <summary>
        /// Categoria business del cliente
        /// </summary>
        [DataMember, Column(Name = "CodCatClassificazioniClientiSotto")]
        public string CategoriaClassificazioniClientiSotto
        {
            get { return mCategoriaClassificazioniSotto; }
            set
            {
                // The comparison uses mCategoriaClassificazioniSotto, the same field the getter
                // returns, so read and write stay on one storage slot despite the differing names.
                if (mCategoriaClassificazioniSotto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaClassificazioniClientiSotto));
                    mCategoriaClassificazioniSotto = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaClassificazioniClientiSotto));
                }
            }
        }

        /// <summary>
        /// Flag che indica se i clienti sono consumatori finali
        /// </summary>
        [DataMember, Column(Name = nameof(ConsumatoreFinale))]
        public bool ConsumatoreFinale
        {
            get { return mConsumatoreFinale; }
            set
            {
                // Stored independently of PersonaFisica and SoggettoB2B; any combination of these
                // flags is accepted as assigned.
                if (mConsumatoreFinale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ConsumatoreFinale));
                    mConsumatoreFinale = value;
                    RaiseNotifyPropertyChanged(nameof(ConsumatoreFinale));
                }
            }
        }

        /// <summary>
        /// Unità di Business del cliente
        /// </summary>
        [DataMember, Column(Name = nameof(CodUnitaBusiness))]
        public string CodUnitaBusiness
        {
            get { return mCodUnitaBusiness; }
            set
            {
                if (mCodUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodUnitaBusiness));
                    mCodUnitaBusiness = value;
                    RaiseNotifyPropertyChanged(nameof(CodUnitaBusiness));
                }
            }
        }

        /// <summary>
        /// Provincia di nascita del cliente se persona fisica
        /// </summary>
        [DataMember, Column(Name = "ProvNascita")]
        public string ProvinciaNascita
        {
            get { return mProvinciaNascita; }
            set
            {
                // Mapped to the ProvNascita column; no length or format check is applied to the
                // province text.
                if (mProvinciaNascita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ProvinciaNascita));
                    mProvinciaNascita = value;
                    RaiseNotifyPropertyChanged(nameof(ProvinciaNascita));
                }
            }
        }

        /// <summary>
        /// Luogo di nascita del cliente se persona fisica
        /// </summary>
        [DataMember, Column(Name = nameof(LuogoNascita))]
        public string LuogoNascita
        {
            get { return mLuogoNascita; }
            set
            {
                if (mLuogoNascita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LuogoNascita));
                    mLuogoNascita = value;
                    RaiseNotifyPropertyChanged(nameof(LuogoNascita));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente è una persona fisica
        /// </summary>
        [DataMember, Column(Name = nameof(PersonaFisica))]
        public bool PersonaFisica
        {
            get { return mPersonaFisica; }
            set
            {
                // Changing this flag does not clear DataDiNascita, LuogoNascita or
                // ProvinciaNascita, so those keep their values when it turns false.
                if (mPersonaFisica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PersonaFisica));
                    mPersonaFisica = value;
                    RaiseNotifyPropertyChanged(nameof(PersonaFisica));
                }
            }
        }

        /// <summary>
        /// Codice tipo di fatturazione 
        /// </summary>
        [DataMember, Column(Name = "CodTipologiaFat")]
        public string TipologiaFatturazione
        {
            get { return mTipologiaFatturazione; }
            set
            {
                // Mapped to the CodTipologiaFat column, a name that differs from the property.
                if (mTipologiaFatturazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipologiaFatturazione));
                    mTipologiaFatturazione = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiaFatturazione));
                }
            }
        }

        /// <summary>
        /// Indica se nell'anagrafica del cliente viene calcolato un fido cassa sulla base della gestione del credito utilizzata
        /// </summary>
        [DataMember]
        public bool FidoGestito
        {
            get { return mFidoGestito; }
            set
            {
                // Has no Column attribute; like the other properties without one, it appears only
                // in the serialized contract.
                if (mFidoGestito != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FidoGestito));
                    mFidoGestito = value;
                    RaiseNotifyPropertyChanged(nameof(FidoGestito));
                }
            }
        }

        /// <summary>
        /// Codice univoco per fatturazione elettronica
        /// </summary>
        [DataMember, Column(Name = nameof(CodiceDestinatario))]
        public string CodiceDestinatario
        {
            get { return mCodiceDestinatario; }
            set
            {
                // The code is stored exactly as assigned, without trimming or case folding, so
                // "abc" and "ABC" count as different and raise notifications.
                if (mCodiceDestinatario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceDestinatario));
                    mCodiceDestinatario = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceDestinatario));
                }
            }
        }

        /// <summary>
        /// Indica se il prospect è stato convertito in cliente
        /// </summary>
        [DataMember, Column(Name = nameof(ConvertitoInCliente))]
        public bool ConvertitoInCliente
        {
            get { return mConvertitoInCliente; }
            set
            {
                // Setting this flag does not stamp DataConversione; the conversion date must be
                // assigned separately, or it stays DateTime.MinValue.
                if (mConvertitoInCliente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ConvertitoInCliente));
                    mConvertitoInCliente = value;
                    RaiseNotifyPropertyChanged(nameof(ConvertitoInCliente));
                }
            }
        }

        /// <summary>
        /// Data di conversione da prospect a cliente
        /// </summary>
        [DataMember, Column(Name = nameof(DataConversione))]
        public DateTime DataConversione
        {
            get { return mDataConversione; }
            set
            {
                if (mDataConversione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataConversione));
                    mDataConversione = value;
                    RaiseNotifyPropertyChanged(nameof(DataConversione));
                }
            }
        }

        /// <summary>
        /// Condizioni di fornitura da usare di default nell'accettazione d'ordine
        /// </summary>
        [DataMember, Column(Name = "CodFornitura")]
        public string CondizioneGeneraleFornitura
        {
            get { return mCodFornitura; }
            set
            {
                // Compares against and writes mCodFornitura, the field whose name matches the
                // CodFornitura column rather than this property.
                if (mCodFornitura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CondizioneGeneraleFornitura));
                    mCodFornitura = value;
                    RaiseNotifyPropertyChanged(nameof(CondizioneGeneraleFornitura));
                }
            }
        }

        /// <summary>
        /// Flag per dichiarare soggetto B2B (uno di questa tipologia è stato dichiarato obbligatorio con la normativa del 2021)
        /// </summary>
        [DataMember, Column(Name = nameof(SoggettoB2B))]
        public bool SoggettoB2B
        {
            get { return mSoggettoB2B; }
            set
            {
                // No cross-check with CodiceDestinatario or ConsumatoreFinale happens here; the
                // flag is stored as assigned.
                if (mSoggettoB2B != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoggettoB2B));
                    mSoggettoB2B = value;
                    RaiseNotifyPropertyChanged(nameof(SoggettoB2B));
                }
            }
        }

        /// <summary>
        /// Flag per usare la PartitaIva dell'altro MatricolaFonte nel caso di RIBA e RID
        /// (nei file RIBA e RID il cliente è identificato dalla partita Iva: con questo flag viene considerata la stessa partita Iva anche per le fatture emesse con una partita Iva diversa)
        /// </summary>
        [DataMember, Column(Name = nameof(UsaPartitaIvaRiba))]
        public bool UsaPartitaIvaRiba
        {
            get { return mUsaPartitaIvaRiba; }
            set
            {
                // Only the flag is stored here; this setter does no VAT number lookup or
                // substitution.
                if (mUsaPartitaIvaRiba != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UsaPartitaIvaRiba));
                    mUsaPartitaIvaRiba = value;
                    RaiseNotifyPropertyChanged(nameof(UsaPartitaIvaRiba));
                }
            }
        } 

        /// <summary>
        /// Flag per dichiarare che il cliente è soggetto split payment.(cioè pagamento scissione)
        /// </summary>
        [DataMember, Column(Name = nameof(SoggettoSplitPayment))]
        public bool SoggettoSplitPayment
        {
            get { return mSoggettoSplitPayment; }
            set
            {
                // Stored independently of the other tax flags; setting it changes no percentage or
                // other property.
                if (mSoggettoSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoggettoSplitPayment));
                    mSoggettoSplitPayment = value;
                    RaiseNotifyPropertyChanged(nameof(SoggettoSplitPayment));
                }
            }
        }

        /// <summary>
        /// Allegati schema automatici XML
        /// </summary>
        [DataMember, Column(Name = nameof(AllegatiAutomaticiXML))]
        public bool AllegatiAutomaticiXML
        {
            get { return mAllegatiAutomaticiXML; }
            set
            {
                // The flag is stored as assigned; no attachments are produced by this setter.
                if (mAllegatiAutomaticiXML != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AllegatiAutomaticiXML));
                    mAllegatiAutomaticiXML = value;
                    RaiseNotifyPropertyChanged(nameof(AllegatiAutomaticiXML));
                }
            }
        }

        /// <summary>
        /// An auto-property: assignments are not reported through RaiseNotifyPropertyChanging or
        /// RaiseNotifyPropertyChanged, and it has no Column attribute, so it is part of the
        /// serialized contract only.
        /// </summary>
        [DataMember]
        public bool GestioneAgentiinTesta { get; set; } 

        /// <summary>
        /// Follows the same change-guarded notification pattern, with a Column name equal to the
        /// property name.
        /// </summary>
        [DataMember, Column(Name = nameof(AnagraficaDestino))]
        public bool AnagraficaDestino
        {
            get { return mAnagraficaDestino; }
            set
            {
                if (mAnagraficaDestino != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AnagraficaDestino));
                    mAnagraficaDestino = value;
                    RaiseNotifyPropertyChanged(nameof(AnagraficaDestino));
                }
            }
        }

        /// <summary>
        /// The Column name IdIndUbicazioneProdottiDefault differs from the property, and the value
        /// is an Int16, so it ranges from -32768 to 32767.
        /// </summary>
        [DataMember, Column(Name = "IdIndUbicazioneProdottiDefault")]
        public Int16 IndirizzoUbicazioneProdottiDefault
        {
            get { return mIndirizzoUbicazioneProdottiDefault; }
            set
            {
                if (mIndirizzoUbicazioneProdottiDefault != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IndirizzoUbicazioneProdottiDefault));
                    mIndirizzoUbicazioneProdottiDefault = value;
                    RaiseNotifyPropertyChanged(nameof(IndirizzoUbicazioneProdottiDefault));
                }
            }
        }


        /// <summary>
        /// Codice del deposito conto terzi.
        /// </summary>
        [DataMember, Column(Name = "CodDepContoTerzi")]
        public string DepositoContoTerzi
        {
            get { return mDepositoContoTerzi; }
            set
            {
                // Mapped to the CodDepContoTerzi column; the code is stored as assigned.
                if (mDepositoContoTerzi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DepositoContoTerzi));
                    mDepositoContoTerzi = value;
                    RaiseNotifyPropertyChanged(nameof(DepositoContoTerzi));
                }
            }
        }

        /// <summary>
        /// Codice in uso presso il cliente Tilby
        /// </summary>
        [DataMember, Column(Name = nameof(IdTilby)), NoTemplate]
        public Int32 IdTilby
        {
            get { return mIdTilby; }
            set
            {
                // Like IdFluida, this property also carries the NoTemplate attribute besides
                // DataMember and Column; the setter itself follows the usual guarded pattern.
                if (mIdTilby != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdTilby));
                    mIdTilby = value;
                    RaiseNotifyPropertyChanged(nameof(IdTilby));
                }
            }
        }

        [DataMember, Column(Name = nameof(FlagFluida))]
        public bool FlagFluida
        {
            get { return mFlagFluida; }
            set
            {
                // Setting this flag does not assign or clear IdFluida; the two are stored
                // independently.
                if (mFlagFluida != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FlagFluida));
                    mFlagFluida = value;
                    RaiseNotifyPropertyChanged(nameof(FlagFluida));
                }
            }
        }

        [DataMember, Column(Name = nameof(IdFluida)), NoTemplate]
        public string IdFluida
        {
            get { return mIdFluida; }
            set
            {
                // Null until assigned; the ordinal string comparison decides whether a
                // notification is raised.
                if (mIdFluida != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdFluida));
                    mIdFluida = value;
                    RaiseNotifyPropertyChanged(nameof(IdFluida));
                }
            }
        }

        /// <summary>
        /// Indica se il cliente è soggetto a ritenuta d'acconto attiva
        /// </summary>
        [DataMember, Column(Name = nameof(SoggettoARitenutaAccontoAttiva))]
        public bool SoggettoARitenutaAccontoAttiva
        {
            get { return mSoggettoARitenutaAccontoAttiva; }
            set
            {
                // Turning this flag off leaves PercentualeRitenutaAccontoAttiva unchanged; the
                // percentage must be reset separately if needed.
                if (mSoggettoARitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoggettoARitenutaAccontoAttiva));
                    mSoggettoARitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged(nameof(SoggettoARitenutaAccontoAttiva));
                }
            }
        }

        /// <summary>
        /// Percentuale della ritenuta d'acconto attiva
        /// </summary>
        [DataMember, Column(Name = nameof(PercentualeRitenutaAccontoAttiva))]
        public decimal PercentualeRitenutaAccontoAttiva
        {
            get { return mPercentualeRitenutaAccontoAttiva; }
            set
            {
                // Decimal comparison ignores scale, so 4.0m and 4.00m count as equal and no
                // notification fires; the setter does not check that the value is between 0 and
                // 100.
                if (mPercentualeRitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercentualeRitenutaAccontoAttiva));
                    mPercentualeRitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged(nameof(PercentualeRitenutaAccontoAttiva));
                }
            }
        }

        /// <summary>
        /// An auto-property distinct from SoggettoARitenutaAccontoAttiva: the two flags are stored
        /// separately, and assignments here raise no notification and carry no Column name.
        /// </summary>
        [DataMember]
        public bool AziendaSoggettoRitenutaAccontoAttiva { get; set; }

        #endregion

       
    }
}
