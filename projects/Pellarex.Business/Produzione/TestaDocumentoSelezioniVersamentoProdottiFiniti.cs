/*
 * Holds one record of production-order header data (order state, quantities, dates, costing
 * choices, stock causals and depot, lot, serial-number, variant and analytic-accounting settings)
 * as a bag of properties. Each settable property stores its value in a private backing field and
 * calls RaiseNotifyPropertyChanging, assigns, then calls RaiseNotifyPropertyChanged, and it does
 * so only when the new value differs from the stored one. DataMember puts a property into the data
 * contract, and Column carries a mapping name that sometimes differs from the property name. Three
 * read-only properties at the end derive flags from the lot, serial-number and location settings
 * and hold no state of their own.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The Namespace string becomes the XML namespace of this data contract, so any peer that reads
    /// or writes these objects must use the same value; changing it makes earlier payloads
    /// unreadable as this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaDocumentoSelezioniVersamentoProdottiFiniti : AbstractTempTableItem
    {
        #region Fields

        /// <summary>
        /// Backing fields are declared without initializers, so on a new instance strings start as
        /// null, numbers and enums as zero, bools as false and dates as DateTime.MinValue until
        /// something assigns them.
        /// </summary>
        private int mIdDocumento;
        /// <summary>
        /// The enum starts at whatever StatoChiusuraDocumento member has value 0, or at an unnamed
        /// 0 if it has none.
        /// </summary>
        private StatoChiusuraDocumento mStatoOrdine;
        private bool mRegistrato;
        private bool mPrelievoWIP;
        private string mCausaleCaricoMPWIP;
        private string mDepositoWIP;
        private string mCausaleScaricoPrelievoWIP;
        private string mCausaleScaricoVersamento;
        private bool mValorizzaConsuntivo;
        private bool mValorizzaConsuntivoFasi;
        private string mClasse;
        private string mNumeroDocumento;
        /// <summary>
        /// This and the other DateTime fields start at DateTime.MinValue, so an unset date reads as
        /// year 1, not as null.
        /// </summary>
        private DateTime mDataRegistrazione;
        private int mIdRevisioneDistinta;
        private string mArticolo;
        private string mDescrizione;
        private string mUnitaMisura;
        /// <summary>
        /// Quantities and the order cost are decimal, so they hold exact base-ten values with no
        /// rounding from binary fractions.
        /// </summary>
        private decimal mQuantitaDaProdurre;
        private decimal mQuantitaProdotta;
        private decimal mQuantitaDaVersare;
        private decimal mQuantitaNonFatturata;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        private decimal mTotaleCostoOrdine;
        private DateTime mDataPresuntaConsegna;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private DateTime mDataPresuntoInizioProduzione;
        private int mOrdinamentoProduzione;
        private TipoValorizzazioneConsuntivoPrelievoMateriePrime mTipoValorizzazioneConsuntivoPreliovoMP;
        private TipoValorizzazioneAnalitica mTipoValorizzazioneAnalitica;
        private bool mForzaChiusura;
        private string mCausaleCaricoPF;
        private bool mCausaleCaricoPF_MovimentoDaDepositoADeposito;
        private Segno mCausaleCaricoPF_FlagQtaDisponibile;
        private string mDeposito;
        private bool mDeposito_GestisceUbicazioni;
        /// <summary>
        /// Stored as a short, so the coordinate count is limited to -32768 through 32767.
        /// </summary>
        private short mDeposito_NumeroCoordinate;
        private bool mDeposito_UbicazioniFacoltative;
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
        private short mNumeroVarianti;
        private string mContoAnalitico;
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottoCommessa;
        private bool mGeneraAnaliticoComPrelVers;
        /// <summary>
        /// Declared last among the fields but exposed after the three computed properties, with the
        /// same notifying setter as the others.
        /// </summary>
        private bool mRigaVerificata;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Because DataMember sits on the property rather than the field, serialization reads
        /// through the getter and writes through the setter; with no Order set, the serializer
        /// emits the members of this type in alphabetical order of their names.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            // The setter pattern below repeats for every stored property: compare, and only on a
            // real change raise the changing notice, assign, then raise the changed notice.
            set
            {
                // Without this guard, assigning the same value again would still fire both
                // notifications; with it, setting 5 when the field already holds 5 does nothing.
                if (mIdDocumento != value)
                {
                    // The name passed is a string literal that matches the property name, so
                    // renaming the property needs this literal and the matching one after the
                    // assignment changed as well.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "StatoOrdine")]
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

        [DataMember]
        [Column(Name = "Registrato")]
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

        [DataMember]
        [Column(Name = "PrelievoWIP")]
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

        /// <summary>
        /// String properties compare with the string != operator, which checks content ordinally,
        /// so "ABC" replacing "ABC" is no change, but null replaced by "" counts as a change and
        /// fires both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleCaricoMPWIP")]
        public string CausaleCaricoMPWIP
        {
            get { return mCausaleCaricoMPWIP; }
            set
            {
                if (mCausaleCaricoMPWIP != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCaricoMPWIP");
                    mCausaleCaricoMPWIP = value;
                    RaiseNotifyPropertyChanged("CausaleCaricoMPWIP");
                }
            }
        }

        [DataMember]
        [Column(Name = "DepositoWIP")]
        public string DepositoWIP
        {
            get { return mDepositoWIP; }
            set
            {
                if (mDepositoWIP != value)
                {
                    RaiseNotifyPropertyChanging("DepositoWIP");
                    mDepositoWIP = value;
                    RaiseNotifyPropertyChanged("DepositoWIP");
                }
            }
        }

        [DataMember]
        [Column(Name = "CausaleScaricoPrelievoWIP")]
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
        [Column(Name = "CausaleScaricoVersamento")]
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

        [DataMember]
        [Column(Name = "ValorizConsuntivo")]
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
        [Column(Name = "ValorizConsuntivoFasi")]
        public bool ValorizzaConsuntivoFasi
        {
            get { return mValorizzaConsuntivoFasi; }
            set
            {
                if (mValorizzaConsuntivoFasi != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivoFasi");
                    mValorizzaConsuntivoFasi = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivoFasi");
                }
            }
        }

        /// <summary>
        /// The Column name CodClasse differs from the property name Classe, while the notifications
        /// and the data contract member both use Classe.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasse")]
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

        [DataMember]
        [Column(Name = "NumeroDocumento")]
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
        /// DateTime equality compares ticks only, so replacing a value with the same instant
        /// carrying a different DateTimeKind is treated as no change and the stored Kind stays the
        /// old one.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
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

        [DataMember]
        [Column(Name = "IdRevisioneDistinta")]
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
        /// Mapped as CodArt; the notification and contract member still use Articolo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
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
        [Column(Name = "Descrizione")]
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
        [Column(Name = "CodUnMis")]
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
        /// Decimal equality ignores scale, so assigning 10.00m when 10.0m is stored is no change;
        /// the field keeps 10.0m and no notification fires.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaProdurre")]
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
        [Column(Name = "QtaProdotta")]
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
        /// The quantity setters check nothing beyond equality: a negative value, or one larger than
        /// QuantitaDaProdurre, is stored and notified like any other.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaVersare")]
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

        [DataMember]
        [Column(Name = "QuantitaNonFatturata")]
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

        /// <summary>
        /// Enum setters accept any integer cast to the enum type, including values with no named
        /// member; only equality is checked.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValCostoPF")]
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
        /// The order total is a plain stored value; nothing here computes it from the quantities.
        /// </summary>
        [DataMember]
        [Column(Name = "TotCostoOrdine")]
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

        [DataMember]
        [Column(Name = "DataPresConsegna")]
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
        [Column(Name = "DataInizio")]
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
        [Column(Name = "DataFine")]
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

        /// <summary>
        /// The property is DataPresuntoInizioProduzione and its Column name is the shorter
        /// DataPresInizioProd; the notification uses the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresInizioProd")]
        public DateTime DataPresuntoInizioProduzione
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

        [DataMember]
        [Column(Name = "OrdinamentoProduzione")]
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

        /// <summary>
        /// The property name, its backing field and both notification literals share this exact
        /// spelling, so they must be changed together to keep listeners matched.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValConsPrelMP")]
        public TipoValorizzazioneConsuntivoPrelievoMateriePrime TipoValorizzazioneConsuntivoPreliovoMP
        {
            get { return mTipoValorizzazioneConsuntivoPreliovoMP; }
            set
            {
                if (mTipoValorizzazioneConsuntivoPreliovoMP != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneConsuntivoPreliovoMP");
                    mTipoValorizzazioneConsuntivoPreliovoMP = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneConsuntivoPreliovoMP");
                }
            }
        }

        /// <summary>
        /// Here the Column name and the property name are identical, unlike most properties in this
        /// class.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValorizzazioneAnalitica")]
        public TipoValorizzazioneAnalitica TipoValorizzazioneAnalitica
        {
            get { return mTipoValorizzazioneAnalitica; }
            set
            {
                if (mTipoValorizzazioneAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazioneAnalitica");
                    mTipoValorizzazioneAnalitica = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazioneAnalitica");
                }
            }
        }

        [DataMember]
        [Column(Name = "ForzaChiusura")]
        public bool ForzaChiusura
        {
            get { return mForzaChiusura; }
            set
            {
                if (mForzaChiusura != value)
                {
                    RaiseNotifyPropertyChanging("ForzaChiusura");
                    mForzaChiusura = value;
                    RaiseNotifyPropertyChanged("ForzaChiusura");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleCaricoPF")]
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
        /// The Column name abbreviates the property name, so code that maps by column must use
        /// CodCausaleCaricoPF_MovDaDepADep, while bindings use the full property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleCaricoPF_MovDaDepADep")]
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
        /// Stored as the Segno enum with the same change guard as the other enums.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleCaricoPF_FlagQtaDisponibile")]
        public Segno CausaleCaricoPF_FlagQtaDisponibile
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
        /// Mapped as CodDepCaricoPF; the derived GestisceUbicazioni reads the sibling flag
        /// Deposito_GestisceUbicazioni, not this code.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepCaricoPF")]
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

        /// <summary>
        /// This flag is the only input of GestisceUbicazioni; its setter raises notices for
        /// Deposito_GestisceUbicazioni alone, not for the derived properties that read it.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepCaricoPF_GestisceUbicazioni")]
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

        /// <summary>
        /// Int16 is the same type as the short backing field, so no conversion happens on get or
        /// set.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDepCaricoPF_NumeroCoordinate")]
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

        [DataMember]
        [Column(Name = "CodDepCaricoPF_UbicazioniFacoltative")]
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
        /// One of the two inputs of GestitoDettagli; changing it raises a notice for GestitoLotti
        /// only.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoLotti")]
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

        [DataMember]
        [Column(Name = "LottiAutomatici")]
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

        [DataMember]
        [Column(Name = "LottiCaricoAutomatico")]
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
        [Column(Name = "LottiScaricoAutomatico")]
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

        /// <summary>
        /// Same pattern as the lot flags above; this flag is not read by any computed property in
        /// this class.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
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
        /// A string code stored as given; no check ties it to GestitoLotti or LottiAutomatici.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseNumerazioneLotti")]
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
        /// The second input of GestitoDettagli; like GestitoLotti, its setter notifies only under
        /// its own name.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoMatricole")]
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

        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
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

        [DataMember]
        [Column(Name = "MatricoleCaricoAutomatico")]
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

        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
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

        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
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

        [DataMember]
        [Column(Name = "CodClasseNumerazioneMatricole")]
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

        [DataMember]
        [Column(Name = "GestitoVarianti")]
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

        /// <summary>
        /// Int16 like Deposito_NumeroCoordinate; GestitoVarianti and this count are independent, so
        /// a count can be stored while GestitoVarianti is false.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianti")]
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

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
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

        [DataMember]
        [Column(Name = "CodCausaleAnaCom")]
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
        [Column(Name = "CodCommessa")]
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
        [Column(Name = "CodSottoCommessa")]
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
        /// The Column name spells the middle word Analitica while the property, field and
        /// notifications use Analitico; mapping code and binding code must each use their own
        /// spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraAnaliticaComPrelVers")]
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
        /// Has no DataMember or Column, so it is left out of the data contract and carries no
        /// column mapping; it is computed on every read.
        /// </summary>
        public bool GestitoDettagli
        {
            get
            {
                // True when either detail kind is on: GestitoLotti false and GestitoMatricole true
                // gives true; both false gives false.
                return GestitoLotti || GestitoMatricole;
            }
        }

        /// <summary>
        /// Returns the depot flag unchanged, so its value always equals
        /// Deposito_GestisceUbicazioni; it has no setter and is not in the contract.
        /// </summary>
        public bool GestisceUbicazioni
        {
            get
            {
                return Deposito_GestisceUbicazioni;
            }
        }

        /// <summary>
        /// Combines the two derived flags, which no setter notifies about, so a listener watching
        /// this name gets no notice when GestitoLotti, GestitoMatricole or
        /// Deposito_GestisceUbicazioni change.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni
        {
            get
            {
                // Example: GestitoLotti false, GestitoMatricole false and
                // Deposito_GestisceUbicazioni true gives GestitoDettagli false, GestisceUbicazioni
                // true, so this returns true; it is false only when all three inputs are false.
                return GestitoDettagli || GestisceUbicazioni;
            }
        }

        /// <summary>
        /// Back to a stored, contract-bound property after the computed ones; its position in the
        /// file does not change its serialized order, which is alphabetical.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaVerificata")]
        public bool RigaVerificata
        {
            get { return mRigaVerificata; }
            set
            {
                if (mRigaVerificata != value)
                {
                    // The same ordering as every other setter: the changing notice fires while the
                    // old value is still stored, and the changed notice fires after the new one is
                    // in place.
                    RaiseNotifyPropertyChanging("RigaVerificata");
                    mRigaVerificata = value;
                    RaiseNotifyPropertyChanged("RigaVerificata");
                }
            }
        }

        #endregion Properties
    }
}
