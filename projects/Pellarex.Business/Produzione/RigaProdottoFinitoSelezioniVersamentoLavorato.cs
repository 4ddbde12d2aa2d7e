/*
 * Holds one row of a temporary table item as plain values, such as document and linked-document
 * keys, quantities, dates, valuation modes, movement codes, warehouse, lot, serial, variant and
 * analytic settings, and a verified flag. Each stored value lives in a private field and is
 * exposed by a property. The property carries DataMember for DataContractSerializer and a Column
 * attribute naming the table column, and that column name often differs from the property name.
 * Every setter compares the new value with the stored one. Only when they differ does it raise the
 * changing notification, store the value and raise the changed notification, in that order. Three
 * read-only properties combine the lot, serial and location flags and store nothing.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Because the class has DataContract, DataContractSerializer writes only the members marked
    /// DataMember. The three computed properties at the end are therefore never serialized. The
    /// namespace string is part of the contract, so the sending and receiving sides must use the
    /// same one or deserialization will not match the members. RaiseNotifyPropertyChanging and
    /// RaiseNotifyPropertyChanged are called unqualified and are not declared here, so they come
    /// from the base class.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProdottoFinitoSelezioniVersamentoLavorato:Pellarex.EstroAF.AbstractTempTableItem
    {
        #region FIELDS

        /// <summary>
        /// The fields have no initializers and no validation, so an unset row holds 0 for numbers,
        /// null for strings, false for flags, DateTime.MinValue for dates and the zero value for
        /// enums. For an enum, that zero value may not be a named member.
        /// </summary>
        private int mIdInterno;
        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private int mIdRiga;
        private int mNrRiga;
        private TipologiaDocumento mTipoDocumentoCollegato;
        private int mIdDocumentoCollegato;
        private int mIdRigaCollegato;
        /// <summary>
        /// StatoOrdine is stored as given. No setter here checks it against Registrato or any other
        /// field, so any combination of the two can be held.
        /// </summary>
        private StatoChiusuraDocumento mStatoOrdine;
        private bool mRegistrato;
        private bool mPrelievoWIP;
        private string mCausaleCaricoMPWIP;
        private string mDepositoWIP;
        private string mCausaleScaricoPrelievoWIP;
        private string mCausaleScaricoVersamento;
        private bool mValorizzaConsuntivo;
        private string mClasse;
        private string mNumeroDocumento;
        /// <summary>
        /// Every DateTime field starts at DateTime.MinValue. Assigning DateTime.MinValue to a fresh
        /// row is therefore seen as no change and raises no notification.
        /// </summary>
        private DateTime mDataRegistrazione;
        private int mIdRevisioneDistinta;
        private string mArticolo;
        private string mDescrizione;
        private string mUnitaMisura;
        /// <summary>
        /// The four quantity fields are independent decimals, and no setter relates them. For
        /// example, QuantitaProdotta can be set to 12 while QuantitaDaProdurre is 10, and
        /// QuantitaDaVersare is not recomputed from either.
        /// </summary>
        private decimal mQuantitaDaProdurre;
        private decimal mQuantitaProdotta;
        private decimal mQuantitaDaVersare;
        private decimal mQuantitaNonFatturata;
        /// <summary>
        /// Both valuation-mode fields use enum types whose members are not shown. The setters only
        /// compare underlying values and never restrict them to defined members, so a cast integer
        /// is stored as is.
        /// </summary>
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        private decimal mTotaleCostoOrdine;
        private DateTime mDataPresuntaConsegna;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private DateTime mDataPresuntoInizioProduzione;
        private int mOrdinamentoProduzione;
        private TipoValorizzazioneConsuntivoPrelievoMateriePrime mTipoValorizzazioneConsuntivoPreliovoMP;
        private string mCausaleCaricoPF;
        /// <summary>
        /// The CausaleCaricoPF_ prefix groups flags kept next to the CausaleCaricoPF code. Nothing
        /// here keeps them in step with that code, so changing CausaleCaricoPF leaves these two
        /// fields as they were.
        /// </summary>
        private bool mCausaleCaricoPF_MovimentoDaDepositoADeposito;
        private Segno mCausaleCaricoPF_FlagQtaDisponibile;
        private string mDeposito;
        /// <summary>
        /// The Deposito_ fields sit alongside the Deposito code and are likewise set independently
        /// of it. GestisceUbicazioni and GestitoDettagliOrUbicazioni read
        /// Deposito_GestisceUbicazioni.
        /// </summary>
        private bool mDeposito_GestisceUbicazioni;
        /// <summary>
        /// Int16 limits this value to the range -32768 to 32767. Callers holding an int must cast,
        /// and an unchecked cast of 40000 wraps to -25536.
        /// </summary>
        private Int16 mDeposito_NumeroCoordinate;
        private bool mDeposito_UbicazioniFacoltative;
        /// <summary>
        /// The lot and serial flags are separate booleans. No setter ties LottiAutomatici,
        /// LottiCaricoAutomatico or LottiScaricoAutomatico to GestitoLotti, or the serial flags to
        /// GestitoMatricole. GestitoDettagli reads only the two Gestito flags.
        /// </summary>
        private bool mGestitoLotti;
        private bool mLottiAutomatici;
        private bool mLottiCaricoAutomatico;
        private bool mLottiScaricoAutomatico;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private string mClasseNumerazioneLotti;
        private bool mGestitoMatricole;
        private bool mMatricoleAutomatiche;
        private bool mMatricoleCaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private string mClasseNumerazioneMatricole;
        
        private bool mGestitoVarianti;
        /// <summary>
        /// Like the coordinate count, NumeroVarianti is Int16. It is stored whether or not
        /// GestitoVarianti is true.
        /// </summary>
        private Int16 mNumeroVarianti;

        private string mContoAnalitico;
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottoCommessa;

        private bool mGeneraAnaliticoComPrelVers;

        private bool mRigaVerificata;
        
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Every persisted property in this class follows this shape. The getter returns the field.
        /// The setter returns silently when the value is equal, and otherwise raises changing,
        /// assigns, and raises changed. DataContractSerializer fills members through these setters,
        /// so the same notifications fire during deserialization for each value that differs from
        /// the field's default.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdInterno")]
        public int IdInterno
        {
            get { return mIdInterno; }
            set
            {
                // This equality guard makes re-assigning the current value a no-op. Code that sets
                // a property to force a refresh therefore gets no notification. For example,
                // setting IdInterno to 7 twice notifies only the first time.
                if (mIdInterno != value)
                {
                    // Changing is raised before the assignment, so a handler reading IdInterno at
                    // that moment still sees the old value. Changed is raised after, when the new
                    // value is visible. Swapping these lines would give both handlers the same
                    // value.
                    RaiseNotifyPropertyChanging("IdInterno");
                    mIdInterno = value;
                    RaiseNotifyPropertyChanged("IdInterno");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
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
        /// The column is IdDoc but the property and the notification name are IdDocumento.
        /// Listeners and data bindings must use the property name, while the Column attribute alone
        /// decides the table column.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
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
        /// IdRiga and NrRiga are distinct integers stored under their own columns, and neither
        /// setter updates the other.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// The three ...Collegato properties map to columns ending in Link. Their notifications use
        /// the Collegato names, so the mapping between the two spellings exists only in these
        /// attributes.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoDocumentoLink")]
        public TipologiaDocumento TipoDocumentoCollegato
        {
            get { return mTipoDocumentoCollegato; }
            set
            {
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDocumentoLink")]
        public int IdDocumentoCollegato
        {
            get { return mIdDocumentoCollegato; }
            set
            {
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaLink")]
        public int IdRigaCollegato
        {
            get { return mIdRigaCollegato; }
            set
            {
                if (mIdRigaCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaCollegato");
                    mIdRigaCollegato = value;
                    RaiseNotifyPropertyChanged("IdRigaCollegato");
                }
            }
        }
        /// <summary>
        /// Enum equality compares underlying values. Assigning a cast integer equal to the current
        /// member is therefore treated as unchanged.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "StatoOrdine")]
        public StatoChiusuraDocumento StatoOrdine
        {
            get { return mStatoOrdine; }
            set
            {
                if (mStatoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }
        /// <summary>
        /// Registrato is a plain stored flag. Setting it triggers nothing in this class beyond the
        /// two notifications.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Registrato")]
        public bool Registrato
        {
            get { return mRegistrato; }
            set
            {
                if (mRegistrato != value)
                {
                    RaiseNotifyPropertyChanging("Registrato");
                    mRegistrato = value;
                    RaiseNotifyPropertyChanged("Registrato");
                }
            }
        }

        /// <summary>
        /// PrelievoWIP and the following WIP codes are stored independently. Setting PrelievoWIP to
        /// false does not clear DepositoWIP or the WIP movement codes.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "PrelievoWIP")]
        public bool PrelievoWIP
        {
            get { return mPrelievoWIP; }
            set
            {
                if (mPrelievoWIP != value)
                {
                    RaiseNotifyPropertyChanging("PrelievoWIP");
                    mPrelievoWIP = value;
                    RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CausaleCaricoMPWIP")]
        public string CausaleCaricoMPWIP
        {
            get { return mCausaleCaricoMPWIP; }
            set
            {
                // For strings, != compares contents ordinally, so "ab" and "AB" differ. Null and
                // the empty string also count as different values, so replacing null with an empty
                // string raises both notifications and stores the empty string.
                if (mCausaleCaricoMPWIP != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoMPWIP");
                    mCausaleCaricoMPWIP = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoMPWIP");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DepositoWIP")]
        public string DepositoWIP
        {
            get { return mDepositoWIP; }
            set
            {
                // DepositoWIP has no link to the Deposito property or its flags. The Deposito_
                // location settings describe only the warehouse held in Deposito.
                if (mDepositoWIP != value)
                {
                    RaiseNotifyPropertyChanging("DepositoWIP");
                    mDepositoWIP = value;
                    RaiseNotifyPropertyChanged("DepositoWIP");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CausaleScaricoPrelievoWIP")]
        public string CausaleScaricoPrelievoWIP
        {
            get { return mCausaleScaricoPrelievoWIP; }
            set
            {
                if (mCausaleScaricoPrelievoWIP != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoPrelievoWIP");
                    mCausaleScaricoPrelievoWIP = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoPrelievoWIP");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CausaleScaricoVersamento")]
        public string CausaleScaricoVersamento
        {
            get { return mCausaleScaricoVersamento; }
            set
            {
                if (mCausaleScaricoVersamento != value)
                {
                    RaiseNotifyPropertyChanging("CausaleScaricoVersamento");
                    mCausaleScaricoVersamento = value;
                    RaiseNotifyPropertyChanged("CausaleScaricoVersamento");
                }
            }
        }
        /// <summary>
        /// The property is ValorizzaConsuntivo, but its column is the shorter ValorizConsuntivo. A
        /// rename of either side must keep the attribute string as it is for the column binding to
        /// hold.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ValorizConsuntivo")]
        public bool ValorizzaConsuntivo
        {
            get { return mValorizzaConsuntivo; }
            set
            {
                if (mValorizzaConsuntivo != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivo");
                    mValorizzaConsuntivo = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivo");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodClasse")]//CodClasse
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        /// <summary>
        /// NumeroDocumento is a string, unlike the integer IdDocumento. Leading zeros or text in it
        /// are kept exactly as set.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        /// <summary>
        /// DateTime equality compares ticks and ignores Kind. Setting a Utc value with the same
        /// ticks as a stored Local value is therefore seen as no change, and the stored Kind stays
        /// Local.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        /// <summary>
        /// IdRevisioneDistinta is a plain integer that stays 0 until set. Nothing here checks that
        /// it refers to an existing revision.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRevisioneDistinta")]
        public int IdRevisioneDistinta
        {
            get { return mIdRevisioneDistinta; }
            set
            {
                if (mIdRevisioneDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneDistinta");
                    mIdRevisioneDistinta = value;
                    RaiseNotifyPropertyChanged("IdRevisioneDistinta");
                }
            }
        }
        /// <summary>
        /// Articolo maps to CodArt and UnitaMisura maps to CodUnMis. In both cases the notification
        /// carries the property name, not the column name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        /// <summary>
        /// Decimal equality ignores scale. If the field holds 5.0m, setting 5.00m counts as equal,
        /// so nothing is raised and the field keeps 5.0m. Formatting the value then still shows one
        /// decimal place.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDaProdurre")]
        public decimal QuantitaDaProdurre
        {
            get { return mQuantitaDaProdurre; }
            set
            {
                if (mQuantitaDaProdurre != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaProdurre");
                    mQuantitaDaProdurre = value;
                    RaiseNotifyPropertyChanged("QuantitaDaProdurre");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaProdotta")]
        public decimal QuantitaProdotta
        {
            get { return mQuantitaProdotta; }
            set
            {
                if (mQuantitaProdotta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProdotta");
                    mQuantitaProdotta = value;
                    RaiseNotifyPropertyChanged("QuantitaProdotta");
                }
            }
        }
        /// <summary>
        /// QuantitaDaVersare is stored exactly as assigned. It is not derived from
        /// QuantitaDaProdurre minus QuantitaProdotta, so callers that want that difference must
        /// compute and set it.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaDaVersare")]
        public decimal QuantitaDaVersare
        {
            get { return mQuantitaDaVersare; }
            set
            {
                if (mQuantitaDaVersare != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDaVersare");
                    mQuantitaDaVersare = value;
                    RaiseNotifyPropertyChanged("QuantitaDaVersare");
                }
            }
        }
        /// <summary>
        /// QuantitaNonFatturata is one of the few decimals whose column name matches the property
        /// name exactly.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QuantitaNonFatturata")]
        public decimal QuantitaNonFatturata
        {
            get { return mQuantitaNonFatturata; }
            set
            {
                if (mQuantitaNonFatturata != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaNonFatturata");
                    mQuantitaNonFatturata = value;
                    RaiseNotifyPropertyChanged("QuantitaNonFatturata");
                }
            }
        }
        [DataMember]//TipoValCostoPF
        [Pellarex.EstroAF.Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito
        {
            get { return mTipoValorizzazioneProdottoFinito; }
            set
            {
                if (mTipoValorizzazioneProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
                    mTipoValorizzazioneProdottoFinito = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
                }
            }
        }
        /// <summary>
        /// TotaleCostoOrdine is a stored total, not a sum computed from other fields. Changing
        /// quantities leaves it unchanged.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotCostoOrdine")]
        public decimal TotaleCostoOrdine
        {
            get { return mTotaleCostoOrdine; }
            set
            {
                if (mTotaleCostoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("TotaleCostoOrdine");
                    mTotaleCostoOrdine = value;
                    RaiseNotifyPropertyChanged("TotaleCostoOrdine");
                }
            }
        }
        /// <summary>
        /// The four dates are independent. No setter checks that DataInizio precedes DataFine or
        /// that DataPresuntoInizioProduzione precedes DataPresuntaConsegna.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataPresConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataInizio")]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataFine")]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataPresInizioProd")]
        public  DateTime DataPresuntoInizioProduzione
        {
            get { return mDataPresuntoInizioProduzione; }
            set
            {
                if (mDataPresuntoInizioProduzione != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntoInizioProduzione");
                    mDataPresuntoInizioProduzione = value;
                    RaiseNotifyPropertyChanged("DataPresuntoInizioProduzione");
                }
            }
        }
        /// <summary>
        /// OrdinamentoProduzione is a plain int. Duplicates across rows are not prevented here,
        /// since each row holds only its own value.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "OrdinamentoProduzione")]
        public int OrdinamentoProduzione
        {
            get { return mOrdinamentoProduzione; }
            set
            {
                if (mOrdinamentoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("OrdinamentoProduzione");
                    mOrdinamentoProduzione = value;
                    RaiseNotifyPropertyChanged("OrdinamentoProduzione");
                }
            }
        }
        [DataMember]//TipoValConsPrelMP
        [Pellarex.EstroAF.Column(Name = "TipoValConsPrelMP")] 
        public  TipoValorizzazioneConsuntivoPrelievoMateriePrime TipoValorizzazioneConsuntivoPreliovoMP
        {
            get { return mTipoValorizzazioneConsuntivoPreliovoMP; }
            set
            {
                if (mTipoValorizzazioneConsuntivoPreliovoMP != value)
                {
                    // The notification string must match the property name exactly, including the
                    // Preliovo spelling. Renaming the property without updating this string would
                    // make listeners hear about a name that no longer exists.
                    RaiseNotifyPropertyChanging("TipoValorizzazioneConsuntivoPreliovoMP");
                    mTipoValorizzazioneConsuntivoPreliovoMP = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneConsuntivoPreliovoMP");
                }
            }
        }       
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCausaleCaricoPF")] 
        public string CausaleCaricoPF
        {
            get { return mCausaleCaricoPF; }
            set
            {
                if (mCausaleCaricoPF != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoPF");
                    mCausaleCaricoPF = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoPF");
                }
            }
        }
        /// <summary>
        /// The column name adds a suffix to CodCausaleCaricoPF, as do the next flag and the
        /// Deposito_ columns. The attribute strings are the only place these suffixed column names
        /// are recorded.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCausaleCaricoPF_MovDaDepADep")]
        public bool CausaleCaricoPF_MovimentoDaDepositoADeposito
        {
            get { return mCausaleCaricoPF_MovimentoDaDepositoADeposito; }
            set
            {
                if (mCausaleCaricoPF_MovimentoDaDepositoADeposito != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoPF_MovimentoDaDepositoADeposito");
                    mCausaleCaricoPF_MovimentoDaDepositoADeposito = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoPF_MovimentoDaDepositoADeposito");
                }
            }
        }
        /// <summary>
        /// Segno is an enum type held as given. Like the other enums, it is compared by underlying
        /// value in the guard.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCausaleCaricoPF_FlagQtaDisponibile")]
        public  Segno CausaleCaricoPF_FlagQtaDisponibile
        {
            get { return mCausaleCaricoPF_FlagQtaDisponibile; }
            set
            {
                if (mCausaleCaricoPF_FlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoPF_FlagQtaDisponibile");
                    mCausaleCaricoPF_FlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoPF_FlagQtaDisponibile");
                }
            }
        }
        /// <summary>
        /// Deposito maps to CodDepCaricoPF, so the warehouse property and its column use different
        /// names. The Deposito_ flags map to columns built on CodDepCaricoPF as well.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDepCaricoPF")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDepCaricoPF_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni
        {
            get { return mDeposito_GestisceUbicazioni; }
            set
            {
                if (mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    mDeposito_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDepCaricoPF_NumeroCoordinate")]
        public Int16 Deposito_NumeroCoordinate
        {
            get { return mDeposito_NumeroCoordinate; }
            set
            {
                if (mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    mDeposito_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }
        /// <summary>
        /// Deposito_UbicazioniFacoltative is stored even when Deposito_GestisceUbicazioni is false.
        /// GestisceUbicazioni reads only the latter flag.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDepCaricoPF_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative
        {
            get { return mDeposito_UbicazioniFacoltative; }
            set
            {
                if (mDeposito_UbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_UbicazioniFacoltative");
                    mDeposito_UbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("Deposito_UbicazioniFacoltative");
                }
            }
        }
        /// <summary>
        /// From here on, several properties list Column before DataMember. Attribute order has no
        /// effect in C#, so these behave the same as the properties that list DataMember first.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "GestitoLotti")]
        [DataMember]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "LottiAutomatici")]
        [DataMember]
        public bool LottiAutomatici
        {
            get { return mLottiAutomatici; }
            set
            {
                if (mLottiAutomatici != value)
                {
                    RaiseNotifyPropertyChanging("LottiAutomatici");
                    mLottiAutomatici = value;
                    RaiseNotifyPropertyChanged("LottiAutomatici");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "LottiCaricoAutomatico")]
        [DataMember]
        public bool LottiCaricoAutomatico
        {
            get { return mLottiCaricoAutomatico; }
            set
            {
                if (mLottiCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
                    mLottiCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico
        {
            get { return mLottiScaricoAutomatico; }
            set
            {
                if (mLottiScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
                    mLottiScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get { return mGeneraCodiceLottoPreSalvataggio; }
            set
            {
                if (mGeneraCodiceLottoPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
                    mGeneraCodiceLottoPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
                }
            }
        }
        /// <summary>
        /// ClasseNumerazioneLotti is a string code that may stay null when GestitoLotti is false.
        /// The setter accepts null and the empty string as different values.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "CodClasseNumerazioneLotti")]
        [DataMember]
        public string ClasseNumerazioneLotti
        {
            get { return mClasseNumerazioneLotti; }
            set
            {
                if (mClasseNumerazioneLotti != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
                    mClasseNumerazioneLotti = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
                }
            }
        }
        /// <summary>
        /// GestitoMatricole is one of the two inputs to GestitoDettagli, together with
        /// GestitoLotti.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "GestitoMatricole")]
        [DataMember]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "MatricoleAutomatiche")]
        [DataMember]
        public bool MatricoleAutomatiche
        {
            get { return mMatricoleAutomatiche; }
            set
            {
                if (mMatricoleAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleAutomatiche");
                    mMatricoleAutomatiche = value;
                    RaiseNotifyPropertyChanged("MatricoleAutomatiche");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "MatricoleCaricoAutomatico")]
        [DataMember]
        public bool MatricoleCaricoAutomatico
        {
            get { return mMatricoleCaricoAutomatico; }
            set
            {
                if (mMatricoleCaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
                    mMatricoleCaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "MatricoleScaricoAutomatico")]
        [DataMember]
        public bool MatricoleScaricoAutomatico
        {
            get { return mMatricoleScaricoAutomatico; }
            set
            {
                if (mMatricoleScaricoAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
                    mMatricoleScaricoAutomatico = value;
                    RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get { return mGeneraCodiceMatricolaPreSalvataggio; }
            set
            {
                if (mGeneraCodiceMatricolaPreSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
                    mGeneraCodiceMatricolaPreSalvataggio = value;
                    RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
                }
            }
        }
        /// <summary>
        /// ClasseNumerazioneMatricole mirrors ClasseNumerazioneLotti for serials, with the same
        /// string guard rules and no link to GestitoMatricole.
        /// </summary>
        [Pellarex.EstroAF.Column(Name = "CodClasseNumerazioneMatricole")]
        [DataMember]
        public string ClasseNumerazioneMatricole
        {
            get { return mClasseNumerazioneMatricole; }
            set
            {
                if (mClasseNumerazioneMatricole != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
                    mClasseNumerazioneMatricole = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "GestitoVarianti")]
        [DataMember]
        public bool GestitoVarianti
        {
            get { return mGestitoVarianti; }
            set
            {
                if (mGestitoVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoVarianti");
                    mGestitoVarianti = value;
                    RaiseNotifyPropertyChanged("GestitoVarianti");
                }
            }
        }
        [Pellarex.EstroAF.Column(Name = "NrVarianti")]
        [DataMember]
        public Int16 NumeroVarianti
        {
            get { return mNumeroVarianti; }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }
        /// <summary>
        /// The four analytic codes are separate strings. Commessa and SottoCommessa are not checked
        /// against each other, so a SottoCommessa can be stored with a null Commessa.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get { return mContoAnalitico; }
            set
            {
                if (mContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnalitico");
                    mContoAnalitico = value;
                    RaiseNotifyPropertyChanged("ContoAnalitico");
                }
            }
        }
        /// <summary>
        /// CausaleAnalitica maps to CodCausaleAnaCom, another case where the column name differs
        /// from the property name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCausaleAnaCom")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        /// <summary>
        /// The column spelling GeneraAnaliticaComPrelVers differs from the property
        /// GeneraAnaliticoComPrelVers by one letter. The binding goes by the attribute string, so
        /// the property must not be renamed into the attribute or the reverse.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "GeneraAnaliticaComPrelVers")]
        public bool GeneraAnaliticoComPrelVers
        {
            get { return mGeneraAnaliticoComPrelVers; }
            set
            {
                if (mGeneraAnaliticoComPrelVers != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnaliticoComPrelVers");
                    mGeneraAnaliticoComPrelVers = value;
                    RaiseNotifyPropertyChanged("GeneraAnaliticoComPrelVers");
                }
            }
        }
        /// <summary>
        /// GestitoDettagli has no field, setter or attribute, so it is never serialized and raises
        /// no notification of its own. A listener watching it must react to GestitoLotti or
        /// GestitoMatricole instead. For example, with lots false and serials true it returns true.
        /// </summary>
        public bool GestitoDettagli
        {
            get { return GestitoLotti || GestitoMatricole; }
        }
        /// <summary>
        /// GestisceUbicazioni is a read-only alias of Deposito_GestisceUbicazioni. Changes to that
        /// flag notify only under the name Deposito_GestisceUbicazioni.
        /// </summary>
        public bool GestisceUbicazioni
        {
            get { return Deposito_GestisceUbicazioni; }
        }
        /// <summary>
        /// GestitoDettagliOrUbicazioni is true when any of lots, serials or locations is on. For
        /// example, lots false, serials false and Deposito_GestisceUbicazioni true give false, then
        /// true, so the result is true. With all three false it is false.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni
        {
            get { return GestitoDettagli || GestisceUbicazioni; }
        }
        /// <summary>
        /// RigaVerificata is persisted and serialized like the other flags. It is declared after
        /// the computed properties, but its position does not affect serialization order, because
        /// DataMember without Order is sorted by name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RigaVerificata")]
        public bool RigaVerificata
        {
            get { return mRigaVerificata; }
            set
            {
                if (mRigaVerificata != value)
                {
                    RaiseNotifyPropertyChanging("RigaVerificata");
                    mRigaVerificata = value;
                    RaiseNotifyPropertyChanged("RigaVerificata");
                }
            }
        }

        #endregion
        
    }
}
