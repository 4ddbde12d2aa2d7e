/*
 * Keeps one operational document line as a flat set of values that a data contract carries and
 * that are also mapped to table columns. Most properties pair a private field with a setter that
 * compares the old and new values and, only when they differ, wraps the write in a
 * Changing/Changed pair raised through notification members this class calls but does not declare.
 * Overrides of RigaDocumentoBase members such as IdDocumento, NumeroRiga, TipoRiga and
 * ScontoAValore mean code holding a base reference reads and writes these fields. QuantitaNetta,
 * QuantitaNonFatturataBase, TipoRigaRateiRisconti and IsPercentualiDiScontoAZero are computed on
 * read from other values. Changing QuantitaNonFatturata sets off the extra notifications for the
 * first two.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Every DataMember Name and the contract Namespace are wire identifiers. Renaming either
    /// breaks exchange with peers and with stored data that use the old names. Most setters follow
    /// one rule: nothing happens when the new value equals the current one. Otherwise Changing is
    /// raised while the field still holds the old value, then the field is written, then Changed is
    /// raised.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public partial class RigaDocumentoOperativo : RigaDocumentoBase
    {
        #region Variabili

        /// <summary>
        /// Storage for the ImportoSconto override. The overriding accessors never call base, so any
        /// value assigned through a RigaDocumentoBase reference ends up here and not in base
        /// storage. It starts at zero.
        /// </summary>
        decimal mImportoSconto;

        /// <summary>
        /// Starts at 0. Assigning 0 to a new instance matches the field, so the setter raises
        /// nothing.
        /// </summary>
        int mIdDocumento;

        /// <summary>
        /// Starts at 0. Only the NumeroRiga override reads or writes it. Nothing here keeps line
        /// numbers unique or consecutive across the lines of a document.
        /// </summary>
        int mNumeroRiga;

        #endregion Variabili

        #region Proprieta'

        /// <summary>
        /// This property is mapped to the column IdDoc but carries no DataMember attribute in this
        /// class. The same applies to ImportoSconto, TipoRiga and ValoreUnitario.
        /// </summary>
        [NoTemplate]
        [Column(Name = "IdDoc")]
        public override int IdDocumento
        {
            // Returns the field directly. Because IdDocumento overrides a base member, a read
            // through a base-typed reference also arrives here.
            get
            {
                return mIdDocumento;
            }
            set
            {
                // An int comparison. Reassigning the current id, for example 17 over 17, is a
                // no-op with no events.
                if (mIdDocumento != value)
                {
                    // Changing fires before the write. A handler that reads IdDocumento at this
                    // point sees the outgoing id, and one on Changed sees the new id.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// "R4" is the only wire name in this class with a single digit and no O or zero after the
        /// R. It must stay exactly as written to match stored and exchanged data.
        /// </summary>
        [DataMember(Name = "R4")]
        [Column(Name = "NrRiga")]
        public override int NumeroRiga
        {
            // Returns the field without any range check. Zero or negative line numbers come back
            // as stored.
            get
            {
                return mNumeroRiga;
            }
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// decimal equality is numeric, so assigning 5.00 over 5.0 counts as no change. No events
        /// fire, and the stored value keeps its scale of 5.0. The same holds for every decimal
        /// property here.
        /// </summary>
        [Column(Name = "ImportoSconto")]
        public override decimal ImportoSconto
        {
            // Returns the stored discount amount as it is. Nothing here derives it from
            // ValoreUnitario, the Sconto percentages or ScontoAValore.
            get { return mImportoSconto; }
            set
            {
                // Any numeric difference counts, however small. 10.00 to 10.01 raises both events,
                // while 10.0 to 10.00 raises nothing.
                if (mImportoSconto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    this.RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        /// <summary>
        /// Starts as null. A line that never had Iva assigned reads null, not an empty string.
        /// </summary>
        string mIva;

        [DataMember(Name = "RO2")]
        [Column(Name = "CodIva")]
        public string Iva
        {
            // Returns the code exactly as it was assigned. No trimming or case folding happens
            // here.
            get { return mIva; }
            set
            {
                // String != is ordinal and case-sensitive. Changing "a" to "A", or null to "",
                // counts as a change and raises both events. This applies to every string property
                // in the class.
                if (mIva != value)
                {
                    this.RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    this.RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// Starts as null. Nothing in this class checks the code against a chart of accounts.
        /// </summary>
        string mContoContabile;

        [DataMember(Name = "RO3")]
        [Column(Name = "CodConto")]
        public string ContoContabile
        {
            // Returns the stored code without validation.
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Starts false. Nothing in this class acts on the flag. It is only stored, announced and
        /// carried as "RO4".
        /// </summary>
        bool mChiudiRigaCollegata;

        [NoTemplate]
        [DataMember(Name="RO4")]
        [Column(Name="ChiudiRigaLinkDoc")]
        public bool ChiudiRigaCollegata
        {
            // A plain read of the flag.
            get { return mChiudiRigaCollegata; }
            set
            {
                // A bool can only toggle, so every accepted assignment flips the value and raises
                // both events exactly once.
                if (mChiudiRigaCollegata != value)
                {
                    this.RaiseNotifyPropertyChanging("ChiudiRigaCollegata");
                    mChiudiRigaCollegata = value;
                    this.RaiseNotifyPropertyChanged("ChiudiRigaCollegata");
                }
            }
        }

        /// <summary>
        /// Starts at zero. Being decimal, it keeps the scale it was assigned with, so 1.250 reads
        /// back as 1.250.
        /// </summary>
        decimal mCubaggio;

        [DataMember(Name = "RO7")]
        [Column(Name = "Cubaggio")]
        public decimal Cubaggio
        {
            // Returns the stored volume without any unit conversion.
            get { return mCubaggio; }
            set
            {
                if (mCubaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Cubaggio");
                    mCubaggio = value;
                    this.RaiseNotifyPropertyChanged("Cubaggio");
                }
            }
        }

        /// <summary>
        /// Starts as DateTime.MinValue, the default for a DateTime field.
        /// </summary>
        DateTime mDataConsegna;

        [NoTemplate]
        [DataMember(Name = "RO8")]
        [Column(Name = "DataConsegna")]
        public DateTime DataConsegna
        {
            // Returns the stored date, Kind included, as it was last accepted by the setter.
            get { return mDataConsegna; }
            set
            {
                // DateTime != compares ticks only. A value that differs only in Kind counts as
                // equal and is not stored. An unset date stays DateTime.MinValue.
                if (mDataConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataConsegna");
                    mDataConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataConsegna");
                }
            }
        }

        /// <summary>
        /// The start date, the end date and NrGiorniRateiRisconti are set independently. Nothing
        /// here checks that start precedes end or derives the day count from the two dates.
        /// </summary>
        private DateTime mDataFineRateiRisconti;
        /// <summary>
        /// A value that differs from the stored date only in Kind is treated as equal, and the old
        /// Kind is kept.
        /// </summary>
        [DataMember(Name = "RO9")]
        [Column(Name = "DataFineRateiRisconti")]
        public DateTime DataFineRateiRisconti
        {
            // A plain read. An unset end date reads as DateTime.MinValue, and nothing here tells
            // that apart from a real date.
            get { return mDataFineRateiRisconti; }
            set
            {
                if (mDataFineRateiRisconti != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineRateiRisconti");
                    mDataFineRateiRisconti = value;
                    this.RaiseNotifyPropertyChanged("DataFineRateiRisconti");
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue, like the end date. A freshly built line therefore has start
        /// equal to end until one is assigned.
        /// </summary>
        private DateTime mDataInizioRateiRisconti;
        [DataMember(Name = "RO10")]
        [Column(Name = "DataInizioRateiRisconti")]
        public DateTime DataInizioRateiRisconti
        {
            // A plain read of the start date, with no check against the end date.
            get { return mDataInizioRateiRisconti; }
            set
            {
                if (mDataInizioRateiRisconti != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioRateiRisconti");
                    mDataInizioRateiRisconti = value;
                    this.RaiseNotifyPropertyChanged("DataInizioRateiRisconti");
                }
            }
        }

        /// <summary>
        /// The property name DataPresConsegnaConfermata differs from its column DataPresConsegna.
        /// Change events use the property name.
        /// </summary>
        DateTime mDataPresConsegnaConfermata;

        [NoTemplate]
        [DataMember(Name = "RO11")]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegnaConfermata
        {
            // Returns the stored date. It is not derived from DataConsegna or
            // DataPresConsegnaRichiesta.
            get { return mDataPresConsegnaConfermata; }
            set
            {
                if (mDataPresConsegnaConfermata != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegnaConfermata");
                    mDataPresConsegnaConfermata = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegnaConfermata");
                }
            }
        }

        /// <summary>
        /// The property and column names both contain DataPresConsegnaRichiesta. It starts at
        /// DateTime.MinValue.
        /// </summary>
        DateTime mDataPresConsegnaRichiesta;

        [NoTemplate]
        [DataMember(Name = "RO12")]
        [Column(Name = "DataPresConsegnaRichiesta")]
        public DateTime DataPresConsegnaRichiesta
        {
            // Returns the stored date with no link to the confirmed date above.
            get { return mDataPresConsegnaRichiesta; }
            set
            {
                if (mDataPresConsegnaRichiesta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresConsegnaRichiesta");
                    mDataPresConsegnaRichiesta = value;
                    this.RaiseNotifyPropertyChanged("DataPresConsegnaRichiesta");
                }
            }
        }

        /// <summary>
        /// Starts at zero. Imponibile and ImponibileVB are independent fields, and setting one
        /// leaves the other unchanged.
        /// </summary>
        decimal mImponibile;

        [DataMember(Name = "RO13")]
        [Column(Name = "Imponibile")]
        public decimal Imponibile
        {
            // Returns the stored taxable amount. Nothing here recomputes it from quantity and
            // price.
            get { return mImponibile; }
            set
            {
                if (mImponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("Imponibile");
                    mImponibile = value;
                    this.RaiseNotifyPropertyChanged("Imponibile");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of Imponibile. It has its own field, wire name "RO14" and column, and
        /// its setter updates nothing else.
        /// </summary>
        decimal mImponibileVB;

        [DataMember(Name = "RO14")]
        [Column(Name = "ImponibileVB")]
        public decimal ImponibileVB
        {
            // A plain read of the stored value.
            get { return mImponibileVB; }
            set
            {
                if (mImponibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImponibileVB");
                    mImponibileVB = value;
                    this.RaiseNotifyPropertyChanged("ImponibileVB");
                }
            }
        }

        /// <summary>
        /// Starts at zero. ImportoNettoRiga and ImportoNettoRigaVB are stored separately and never
        /// synchronised here.
        /// </summary>
        decimal mImportoNettoRiga;

        [DataMember(Name = "RO15")]
        [Column(Name = "ImportoNettoRiga")]
        public decimal ImportoNettoRiga
        {
            // Returns the stored net line amount without recalculating it.
            get { return mImportoNettoRiga; }
            set
            {
                if (mImportoNettoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoNettoRiga");
                    mImportoNettoRiga = value;
                    this.RaiseNotifyPropertyChanged("ImportoNettoRiga");
                }
            }
        }

        /// <summary>
        /// This is the only new property in this class declared virtual. A derived class can
        /// override it, and then whether events fire depends on that override.
        /// </summary>
        decimal mImportoNettoRigaVB;

        [DataMember(Name = "RO16")]
        [Column(Name = "ImportoNettoRigaVb")]
        public virtual decimal ImportoNettoRigaVB
        {
            // Returns the field. An override in a derived class would bypass this accessor
            // entirely.
            get { return mImportoNettoRigaVB; }
            set
            {
                if (mImportoNettoRigaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoNettoRigaVB");
                    mImportoNettoRigaVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoNettoRigaVB");
                }
            }
        }

        /// <summary>
        /// Starts at zero. Imposta is stored, not computed from Imponibile and Iva.
        /// </summary>
        decimal mImposta;

        [DataMember(Name = "RO17")]
        [Column(Name = "Imposta")]
        public decimal Imposta
        {
            // A plain read of the stored tax amount.
            get { return mImposta; }
            set
            {
                if (mImposta != value)
                {
                    this.RaiseNotifyPropertyChanging("Imposta");
                    mImposta = value;
                    this.RaiseNotifyPropertyChanged("Imposta");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of Imposta, with its own field and column and no link to Imposta.
        /// </summary>
        decimal mImpostaVB;

        [DataMember(Name = "RO18")]
        [Column(Name = "ImpostaVB")]
        public decimal ImpostaVB
        {
            // A plain read of the stored value.
            get { return mImpostaVB; }
            set
            {
                if (mImpostaVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImpostaVB");
                    mImpostaVB = value;
                    this.RaiseNotifyPropertyChanged("ImpostaVB");
                }
            }
        }

        /// <summary>
        /// An int mapped to the column LinkNotaPadre. It starts at 0, and the code here gives zero
        /// no special meaning.
        /// </summary>
        int mNotaCollegata;

        [DataMember(Name = "RO19")]
        [Column(Name = "LinkNotaPadre")]
        public int NotaCollegata
        {
            // Returns the stored link value.
            get { return mNotaCollegata; }
            set
            {
                if (mNotaCollegata != value)
                {
                    this.RaiseNotifyPropertyChanging("NotaCollegata");
                    mNotaCollegata = value;
                    this.RaiseNotifyPropertyChanged("NotaCollegata");
                }
            }
        }

        /// <summary>
        /// Starts false. This class only stores and announces the flag. Nothing here consults it.
        /// </summary>
        bool mNonStampa;

        [DataMember(Name = "RO20")]
        [Column(Name = "NonStampa")]
        public bool NonStampa
        {
            // A plain read of the flag.
            get { return mNonStampa; }
            set
            {
                if (mNonStampa != value)
                {
                    this.RaiseNotifyPropertyChanging("NonStampa");
                    mNonStampa = value;
                    this.RaiseNotifyPropertyChanged("NonStampa");
                }
            }
        }

        /// <summary>
        /// Starts at 0. Negative counts are not rejected.
        /// </summary>
        int mNumeroColli;

        /// <summary>
        /// NumeroColli is an int while PesoLordo, PesoNetto and Cubaggio are decimal. Fractional
        /// package counts cannot be stored here.
        /// </summary>
        [DataMember(Name = "RO21")]
        [Column(Name = "NrColli")]
        public int NumeroColli
        {
            // Returns the stored package count.
            get { return mNumeroColli; }
            set
            {
                if (mNumeroColli != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroColli");
                    mNumeroColli = value;
                    this.RaiseNotifyPropertyChanged("NumeroColli");
                }
            }
        }

        /// <summary>
        /// Declared as short, so the day count must fit in −32768 to 32767.
        /// </summary>
        private short mNrGiorniRateiRisconti;
        /// <summary>
        /// A short property. Callers holding an int need an explicit cast, and an unchecked cast of
        /// 40000 wraps to a negative number before it ever reaches this setter.
        /// </summary>
        [DataMember(Name = "RO22")]
        [Column(Name = "NrGiorniRateiRisconti")]
        public short NrGiorniRateiRisconti
        {
            // Returns the stored day count. It is not computed from the start and end dates.
            get { return mNrGiorniRateiRisconti; }
            set
            {
                if (mNrGiorniRateiRisconti != value)
                {
                    this.RaiseNotifyPropertyChanging("NrGiorniRateiRisconti");
                    mNrGiorniRateiRisconti = value;
                    this.RaiseNotifyPropertyChanged("NrGiorniRateiRisconti");
                }
            }
        }

        /// <summary>
        /// Starts at zero. Nothing here requires PesoLordo to be at least PesoNetto.
        /// </summary>
        decimal mPesoLordo;

        [DataMember(Name = "RO23")]
        [Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            // A plain read of the stored gross weight.
            get { return mPesoLordo; }
            set
            {
                if (mPesoLordo != value)
                {
                    this.RaiseNotifyPropertyChanging("PesoLordo");
                    mPesoLordo = value;
                    this.RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It is independent of PesoLordo and Cubaggio.
        /// </summary>
        decimal mPesoNetto;

        [DataMember(Name = "RO24")]
        [Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            // A plain read of the stored net weight.
            get { return mPesoNetto; }
            set
            {
                if (mPesoNetto != value)
                {
                    this.RaiseNotifyPropertyChanging("PesoNetto");
                    mPesoNetto = value;
                    this.RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }

        /// <summary>
        /// Starts at zero. Marked NoTemplate like the other evasion and delivery fields in this
        /// class.
        /// </summary>
        decimal mQuantitaEvasa;

        [NoTemplate]
        [DataMember(Name = "RO25")]
        [Column(Name = "QtaEvasa")]
        public decimal QuantitaEvasa
        {
            // Returns the stored value. Changing it does not touch QuantitaDaEvadere.
            get { return mQuantitaEvasa; }
            set
            {
                if (mQuantitaEvasa != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaEvasa");
                    mQuantitaEvasa = value;
                    this.RaiseNotifyPropertyChanged("QuantitaEvasa");
                }
            }
        }

        /// <summary>
        /// The setter announces only "TipoRiga". TipoRigaRateiRisconti also depends on this value,
        /// but it is not announced.
        /// </summary>
        TipoRigaDocumento mTipoRiga;

        /// <summary>
        /// This override has no DataMember here. TipoRiga reaches the wire only if something else
        /// serializes it.
        /// </summary>
        [Column(Name = "TipoRiga")]
        public override TipoRigaDocumento TipoRiga
        {
            // Returns the field. TipoRigaRateiRisconti reads TipoRiga through this accessor.
            get { return mTipoRiga; }
            set
            {
                // An enum comparison on the underlying value. Reassigning the same member raises
                // nothing.
                if (mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        /// <summary>
        /// Starts at zero. Totale is stored as given and is not recomputed from Imponibile and
        /// Imposta.
        /// </summary>
        decimal mTotale;

        [DataMember(Name = "RO27")]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            // A plain read of the stored total.
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of Totale. Its field and column are separate, and neither setter
        /// updates the other.
        /// </summary>
        decimal mTotaleVB;

        [DataMember(Name = "RO28")]
        [Column(Name = "TotaleVB")]
        public decimal TotaleVB
        {
            // A plain read of the stored value.
            get { return mTotaleVB; }
            set
            {
                if (mTotaleVB != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleVB");
                    mTotaleVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleVB");
                }
            }
        }

        /// <summary>
        /// Storage for the ValoreUnitario override. Writes through a base-typed reference also land
        /// here.
        /// </summary>
        decimal mValoreUnitario;

        [Column(Name = "ValoreUnitario")]
        public override decimal ValoreUnitario
        {
            // Returns the unit value as stored. It is not derived from ValoreUnitarioNetto.
            get { return mValoreUnitario; }
            set
            {
                if (mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It is independent of ValoreUnitario and the discount values.
        /// </summary>
        decimal mValoreUnitarioNetto;

        [DataMember(Name = "RO29")]
        [Column(Name = "ValoreUnitarioNetto")]
        public decimal ValoreUnitarioNetto
        {
            // A plain read of the stored net unit value.
            get { return mValoreUnitarioNetto; }
            set
            {
                if (mValoreUnitarioNetto != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitarioNetto");
                    mValoreUnitarioNetto = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitarioNetto");
                }
            }
        }

        /// <summary>
        /// Starts at zero. No range check is applied, so values below 0 or above 100 are stored as
        /// given.
        /// </summary>
        decimal mPercentualeEsenzioneConai;

        [DataMember(Name = "RO30")]
        [Column(Name = "percEsenzConai")]
        public decimal PercentualeEsenzioneConai
        {
            // Returns the stored percentage as a decimal.
            get { return mPercentualeEsenzioneConai; }
            set
            {
                if (mPercentualeEsenzioneConai != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeEsenzioneConai");
                    mPercentualeEsenzioneConai = value;
                    this.RaiseNotifyPropertyChanged("PercentualeEsenzioneConai");
                }
            }
        }

        /// <summary>
        /// The property name matches its column ImportoContributoConaiTONEURO exactly, and change
        /// events use that same name.
        /// </summary>
        decimal mImportoContributoConaiTONEURO;

        [DataMember(Name = "RO31")]
        [Column(Name = "ImportoContributoConaiTONEURO")]
        public decimal ImportoContributoConaiTONEURO
        {
            // A plain read of the stored amount.
            get { return mImportoContributoConaiTONEURO; }
            set
            {
                if (mImportoContributoConaiTONEURO != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoContributoConaiTONEURO");
                    mImportoContributoConaiTONEURO = value;
                    this.RaiseNotifyPropertyChanged("ImportoContributoConaiTONEURO");
                }
            }
        }

        /// <summary>
        /// Starts at zero. ImportoConai is stored, not computed from QuantitaConai and
        /// ImportoContributoConaiTONEURO.
        /// </summary>
        decimal mImportoConai;

        [DataMember(Name = "RO32")]
        [Column(Name = "ImportoConai")]
        public decimal ImportoConai
        {
            // A plain read of the stored amount.
            get { return mImportoConai; }
            set
            {
                if (mImportoConai != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoConai");
                    mImportoConai = value;
                    this.RaiseNotifyPropertyChanged("ImportoConai");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of ImportoConai, stored separately with its own column.
        /// </summary>
        decimal mImportoConaiVB;

        [DataMember(Name = "RO33")]
        [Column(Name = "ImportoConaiVB")]
        public decimal ImportoConaiVB
        {
            // A plain read of the stored value.
            get { return mImportoConaiVB; }
            set
            {
                if (mImportoConaiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoConaiVB");
                    mImportoConaiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoConaiVB");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It is independent of Quantita and QuantitaNetta.
        /// </summary>
        decimal mQuantitaConai;

        [DataMember(Name = "RO34")]
        [Column(Name = "QtaConai")]
        public decimal QuantitaConai
        {
            // A plain read of the stored quantity.
            get { return mQuantitaConai; }
            set
            {
                if (mQuantitaConai != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaConai");
                    mQuantitaConai = value;
                    this.RaiseNotifyPropertyChanged("QuantitaConai");
                }
            }
        }

        /// <summary>
        /// Starts false. This class only stores and announces it.
        /// </summary>
        bool mInTrasformazione;

        [NoTemplate]
        [DataMember(Name="RO35")]
        [Column(Name="InTrasformazione")]
        public bool InTrasformazione
        {
            // A plain read of the flag.
            get { return mInTrasformazione; }
            set
            {
                if (mInTrasformazione != value)
                {
                    this.RaiseNotifyPropertyChanging("InTrasformazione");
                    mInTrasformazione = value;
                    this.RaiseNotifyPropertyChanged("InTrasformazione");
                }
            }
        }

        /// <summary>
        /// Starts at 0. Its wire name "RO57" follows the letter-O pattern.
        /// </summary>
        int mLinkMovimentoAnaliticoCdc;

        [DataMember(Name = "RO57")]
        [Column(Name = "LinkMovimentoANACdc")]
        public int LinkMovimentoAnaliticoCdc
        {
            // A plain read of the stored link.
            get { return mLinkMovimentoAnaliticoCdc; }
            // This setter writes the field without comparing and without raising Changing or
            // Changed. Listeners and any change tracking driven by those events never learn of a
            // new value.
            set { mLinkMovimentoAnaliticoCdc = value; }
        }

        decimal mIndetraibile;

        /// <summary>
        /// This property and the three after it have no Column attribute. They travel in the data
        /// contract but have no column mapping in this class.
        /// </summary>
        [DataMember(Name = "RO60")]
        public decimal Indetraibile
        {
            // A plain read of the stored amount.
            get { return mIndetraibile; }
            set
            {
                if (mIndetraibile != value)
                {
                    this.RaiseNotifyPropertyChanging("Indetraibile");
                    mIndetraibile = value;
                    this.RaiseNotifyPropertyChanged("Indetraibile");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of Indetraibile. It is in the data contract only, with no column.
        /// </summary>
        decimal mIndetraibileVB;

        [DataMember(Name = "RO61")]
        public decimal IndetraibileVB
        {
            // A plain read of the stored value.
            get { return mIndetraibileVB; }
            set
            {
                if (mIndetraibileVB != value)
                {
                    this.RaiseNotifyPropertyChanging("IndetraibileVB");
                    mIndetraibileVB = value;
                    this.RaiseNotifyPropertyChanged("IndetraibileVB");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It goes over the wire as "RO62" and has no column mapping.
        /// </summary>
        decimal mIndetraibileCosto;

        [DataMember(Name = "RO62")]
        public decimal IndetraibileCosto
        {
            // A plain read of the stored amount.
            get { return mIndetraibileCosto; }
            set
            {
                if (mIndetraibileCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("IndetraibileCosto");
                    mIndetraibileCosto = value;
                    this.RaiseNotifyPropertyChanged("IndetraibileCosto");
                }
            }
        }

        /// <summary>
        /// The VB counterpart of IndetraibileCosto. It too is wire-only.
        /// </summary>
        decimal mIndetraibileCostoVB;

        [DataMember(Name = "RO63")]
        public decimal IndetraibileCostoVB
        {
            // A plain read of the stored value.
            get { return mIndetraibileCostoVB; }
            set
            {
                if (mIndetraibileCostoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("IndetraibileCostoVB");
                    mIndetraibileCostoVB = value;
                    this.RaiseNotifyPropertyChanged("IndetraibileCostoVB");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It has a column mapping, unlike the Indetraibile values just above.
        /// </summary>
        decimal mSpeseRipartiteVB;

        [DataMember(Name = "RO65")]
        [Column(Name = "SpeseRipartiteVB")]
        public decimal SpeseRipartiteVB
        {
            // A plain read of the stored amount.
            get { return mSpeseRipartiteVB; }
            set
            {
                if (mSpeseRipartiteVB != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseRipartiteVB");
                    mSpeseRipartiteVB = value;
                    this.RaiseNotifyPropertyChanged("SpeseRipartiteVB");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It is stored as given, and no split is calculated here.
        /// </summary>
        decimal mMaggiorazioniScontiRipartitiVB;

        [DataMember(Name = "RO67")]
        [Column(Name = "MaggiorazioniScontiRipartitiVB")]
        public decimal MaggiorazioniScontiRipartitiVB
        {
            // A plain read of the stored amount.
            get { return mMaggiorazioniScontiRipartitiVB; }
            set
            {
                if (mMaggiorazioniScontiRipartitiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("MaggiorazioniScontiRipartitiVB");
                    mMaggiorazioniScontiRipartitiVB = value;
                    this.RaiseNotifyPropertyChanged("MaggiorazioniScontiRipartitiVB");
                }
            }
        }

        /// <summary>
        /// Starts false. Nothing here stops it from being true on a line whose
        /// TipoRigaRateiRisconti is false.
        /// </summary>
        bool mGeneraRateiRisconti;

        [DataMember(Name = "RO36")]
        [Column(Name = "GeneraRateiRisconti")]
        public bool GeneraRateiRisconti
        {
            // A plain read of the flag.
            get { return mGeneraRateiRisconti; }
            set
            {
                if (mGeneraRateiRisconti != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraRateiRisconti");
                    mGeneraRateiRisconti = value;
                    this.RaiseNotifyPropertyChanged("GeneraRateiRisconti");
                }
            }
        }

        /// <summary>
        /// Starts false. SoggettoRAEE and IsContributoRAEE are independent, so both can be true at
        /// once.
        /// </summary>
        bool mSoggettoRAEE;
        [DataMember(Name = "RO37")]
        [Column(Name = "SoggettoRAEE")]
        public bool SoggettoRAEE
        {
            // A plain read of the flag.
            get { return mSoggettoRAEE; }
            set
            {
                if (mSoggettoRAEE != value)
                {
                    this.RaiseNotifyPropertyChanging("SoggettoRAEE");
                    mSoggettoRAEE = value;
                    this.RaiseNotifyPropertyChanged("SoggettoRAEE");
                }
            }
        }

        /// <summary>
        /// Starts false. Its setter does not touch SoggettoRAEE.
        /// </summary>
        bool mIsContributoRAEE;
        [DataMember(Name = "RO38")]
        [Column(Name = "IsContributoRAEE")]
        public bool IsContributoRAEE
        {
            // A plain read of the flag.
            get { return mIsContributoRAEE; }
            set
            {
                if (mIsContributoRAEE != value)
                {
                    this.RaiseNotifyPropertyChanging("IsContributoRAEE");
                    mIsContributoRAEE = value;
                    this.RaiseNotifyPropertyChanged("IsContributoRAEE");
                }
            }
        }

        /// <summary>
        /// Starts as null. This and the next two Importatore values are independent and stored as
        /// given.
        /// </summary>
        string mImportatoreNumeroDocumento;

        [DataMember(Name = "RO39")]
        [Column(Name = "ImportatoreNumeroDocumento")]
        public string ImportatoreNumeroDocumento
        {
            // A plain read of the stored string.
            get { return mImportatoreNumeroDocumento; }
            set
            {
                if (mImportatoreNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportatoreNumeroDocumento");
                    mImportatoreNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreNumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue. Differences in Kind alone are ignored, as with the other
        /// dates.
        /// </summary>
        DateTime mImportatoreDataDocumento;

        [DataMember(Name = "RO40")]
        [Column(Name = "ImportatoreDataDocumento")]
        public DateTime ImportatoreDataDocumento
        {
            // A plain read of the stored date.
            get { return mImportatoreDataDocumento; }
            set
            {
                if (mImportatoreDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportatoreDataDocumento");
                    mImportatoreDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreDataDocumento");
                }
            }
        }

        /// <summary>
        /// Starts as null. It is compared ordinally, like the other strings.
        /// </summary>
        string mImportatoreCodiceNumerazione;

        [DataMember(Name = "RO41")]
        [Column(Name = "ImportatoreCodiceNumerazione")]
        public string ImportatoreCodiceNumerazione
        {
            // A plain read of the stored string.
            get { return mImportatoreCodiceNumerazione; }
            set
            {
                if (mImportatoreCodiceNumerazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportatoreCodiceNumerazione");
                    mImportatoreCodiceNumerazione = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreCodiceNumerazione");
                }
            }
        }

        decimal mQuantitaDaEvadere;

        /// <summary>
        /// QuantitaDaEvadere, QuantitaEvasa, QuantitaPagata and QuantitaTotale are stored
        /// independently. No setter in this class recalculates one from another.
        /// </summary>
        [DataMember(Name = "RO42")]
        [Column(Name = "QtaDaEvadere")]
        public decimal QuantitaDaEvadere
        {
            // Returns the stored quantity. With QuantitaTotale 10 and QuantitaEvasa 4 it still
            // reads whatever was last assigned, not 6.
            get { return mQuantitaDaEvadere; }
            set
            {
                if (mQuantitaDaEvadere != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDaEvadere");
                    mQuantitaDaEvadere = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDaEvadere");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It is stored independently of the other quantities.
        /// </summary>
        decimal mQuantitaPagata;

        [DataMember(Name = "RO44")]
        [Column(Name = "QtaPagata")]
        public decimal QuantitaPagata
        {
            // A plain read of the stored quantity.
            get { return mQuantitaPagata; }
            set
            {
                if (mQuantitaPagata != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaPagata");
                    mQuantitaPagata = value;
                    this.RaiseNotifyPropertyChanged("QuantitaPagata");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It is stored as given and is not the sum of the other quantities.
        /// </summary>
        decimal mQuantitaTotale;

        [DataMember(Name = "RO45")]
        [Column(Name = "QtaTotale")]
        public decimal QuantitaTotale
        {
            // A plain read of the stored quantity.
            get { return mQuantitaTotale; }
            set
            {
                if (mQuantitaTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaTotale");
                    mQuantitaTotale = value;
                    this.RaiseNotifyPropertyChanged("QuantitaTotale");
                }
            }
        }

        /// <summary>
        /// Starts false. It is marked NoTemplate and only stored and announced here.
        /// </summary>
        bool mNonGenerareDatiIntrastat;

        [NoTemplate]
        [DataMember(Name = "RO46")]
        [Column(Name = "NonGenerareDatiIntrastat")]
        public bool NonGenerareDatiIntrastat
        {
            // A plain read of the flag.
            get { return mNonGenerareDatiIntrastat; }
            set
            {
                if (mNonGenerareDatiIntrastat != value)
                {
                    this.RaiseNotifyPropertyChanging("NonGenerareDatiIntrastat");
                    mNonGenerareDatiIntrastat = value;
                    this.RaiseNotifyPropertyChanged("NonGenerareDatiIntrastat");
                }
            }
        }

        /// <summary>
        /// Auto-property. Assignments raise no change events, and the property has no column
        /// mapping. It exists only as the data contract member "R047".
        /// </summary>
        [DataMember(Name = "R047")]
        public bool NonGeneraPeriodoCompetenza
        {
            // Compiler-generated storage. Reads return false until something assigns the property.
            get;
            // Assigning writes straight to the hidden field, with no equality check and no events.
            set;
        }

        /// <summary>
        /// Computed from TipoRiga. It is true only for Normale, Componente,
        /// FineLavorazioneSemilavorato and AcquistoDiServizio. No change event is ever raised under
        /// this name, so anything bound to it has to react to TipoRiga changes instead. It belongs
        /// to neither the data contract nor the column mapping.
        /// </summary>
        public bool TipoRigaRateiRisconti
        {
            // Four comparisons joined by ||. The result is true when TipoRiga equals Articolo,
            // Componente, FineLavorazioneSemilavorato or Servizio, and false for any other value,
            // including an unnamed enum value. For example, with TipoRiga set to Servizio it reads
            // true.
            get { return TipoRiga == TipoRigaDocumento.Articolo || TipoRiga == TipoRigaDocumento.Componente || TipoRiga == TipoRigaDocumento.FineLavorazioneSemilavorato || TipoRiga == TipoRigaDocumento.Servizio; }
        }

        /// <summary>
        /// Starts false. It is independent of GeneraMovimentoAnaliticoCom, so both can be set.
        /// </summary>
        bool mGeneraMovimentoAnaliticoCDC;

        [DataMember(Name = "RO48")]
        [Column(Name = "GeneraMovCdc")]
        public bool GeneraMovimentoAnaliticoCDC
        {
            // A plain read of the flag.
            get { return mGeneraMovimentoAnaliticoCDC; }
            set
            {
                if (mGeneraMovimentoAnaliticoCDC != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraMovimentoAnaliticoCDC");
                    mGeneraMovimentoAnaliticoCDC = value;
                    this.RaiseNotifyPropertyChanged("GeneraMovimentoAnaliticoCDC");
                }
            }
        }

        /// <summary>
        /// Starts false. Its column is GeneraMovCom.
        /// </summary>
        bool mGeneraMovimentoAnaliticoCom;

        [DataMember(Name = "RO49")]
        [Column(Name = "GeneraMovCom")]
        public bool GeneraMovimentoAnaliticoCom
        {
            // A plain read of the flag.
            get { return mGeneraMovimentoAnaliticoCom; }
            set
            {
                if (mGeneraMovimentoAnaliticoCom != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraMovimentoAnaliticoCom");
                    mGeneraMovimentoAnaliticoCom = value;
                    this.RaiseNotifyPropertyChanged("GeneraMovimentoAnaliticoCom");
                }
            }
        }

        /// <summary>
        /// Starts as null. It is stored as given, and no split rule is applied here.
        /// </summary>
        string mModelloRiparto;

        /// <summary>
        /// The column name is CodRipartoAna but the notification name is ModelloRiparto. Listeners
        /// filtering on names must use the property name, as with every property here.
        /// </summary>
        [DataMember(Name = "RO50")]
        [Column(Name = "CodRipartoAna")]
        public string ModelloRiparto
        {
            // A plain read of the stored code.
            get { return mModelloRiparto; }
            set
            {
                if (mModelloRiparto != value)
                {
                    this.RaiseNotifyPropertyChanging("ModelloRiparto");
                    mModelloRiparto = value;
                    this.RaiseNotifyPropertyChanged("ModelloRiparto");
                }
            }
        }

        /// <summary>
        /// Starts as null. CentroDiCosto and Sottocentro are independent, so nothing here requires
        /// a sub-centre to belong to the centre.
        /// </summary>
        string mCentroDiCosto;

        [DataMember(Name = "RO51")]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto
        {
            // A plain read of the stored code.
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its column is CodSottoCDC.
        /// </summary>
        string mSottocentro;

        [DataMember(Name = "RO52")]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro
        {
            // A plain read of the stored code.
            get { return mSottocentro; }
            set
            {
                if (mSottocentro != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    this.RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its column is CodLineaProdotto.
        /// </summary>
        string mLineaProdotto;

        [DataMember(Name = "RO53")]
        [Column(Name = "CodLineaProdotto")]
        public string LineaProdotto
        {
            // A plain read of the stored code.
            get { return mLineaProdotto; }
            set
            {
                if (mLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its wire name "RO55" uses the letter O.
        /// </summary>
        string mContoAnaliticoCOM;

        [DataMember(Name = "RO55")]
        [Column(Name = "CodContoAnaliticoCOM")]
        public string ContoAnaliticoCOM
        {
            // A plain read of the stored code.
            get { return mContoAnaliticoCOM; }
            set
            {
                if (mContoAnaliticoCOM != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCOM");
                    mContoAnaliticoCOM = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCOM");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its wire name "RO56" uses the letter O.
        /// </summary>
        string mContoAnaliticoCDC;

        [DataMember(Name = "RO56")]
        [Column(Name = "CodContoAnaliticoCDC")]
        public string ContoAnaliticoCDC
        {
            // A plain read of the stored code.
            get { return mContoAnaliticoCDC; }
            set
            {
                if (mContoAnaliticoCDC != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCDC");
                    mContoAnaliticoCDC = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCDC");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its wire name is "RO58".
        /// </summary>
        string mCausaleAnalitica;

        [DataMember(Name = "RO58")]
        [Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            // A plain read of the stored code.
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its wire name "RO54" sits among the analytic codes.
        /// </summary>
        string mUnitaBusiness;

        [DataMember(Name = "RO54")]
        [Column(Name = "CodUnitaBusiness")]
        public string UnitaBusiness
        {
            // A plain read of the stored code.
            get { return mUnitaBusiness; }
            set
            {
                if (mUnitaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaBusiness");
                    mUnitaBusiness = value;
                    this.RaiseNotifyPropertyChanged("UnitaBusiness");
                }
            }
        }

        /// <summary>
        /// Starts as null. Commessa and Sottocommessa are stored independently.
        /// </summary>
        string mCommessa;

        /// <summary>
        /// "R055" is written with the digit zero, which makes it a different wire name from "RO55"
        /// on ContoAnaliticoCOM. Changing it to the letter form would give two members the same
        /// name, which DataContractSerializer rejects. It would also stop matching data already
        /// written under this name.
        /// </summary>
        [DataMember(Name = "R055")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            // A plain read of the stored code.
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Starts as null. Its column is CodSottocommessa.
        /// </summary>
        string mSottocommessa;

        /// <summary>
        /// "R056" uses the digit zero and must stay distinct from "RO56" on ContoAnaliticoCDC, for
        /// the same reason.
        /// </summary>
        [DataMember(Name = "R056")]
        [Column(Name = "CodSottocommessa")]
        public string Sottocommessa
        {
            // A plain read of the stored code.
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Changing the value raises events under "IdRevisioneSemilavorato" rather than the column
        /// name IdRevisioneSL. Listeners must use the property name.
        /// </summary>
        int mIdRevisioneSemilavorato;

        /// <summary>
        /// The wire name "R059" uses the digit zero. Its column is IdRevisioneSL.
        /// </summary>
        [DataMember(Name = "R059")]
        [Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato
        {
            // A plain read of the stored id. It starts at 0.
            get { return mIdRevisioneSemilavorato; }
            set
            {
                if (mIdRevisioneSemilavorato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
                    mIdRevisioneSemilavorato = value;
                    this.RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
                }
            }
        }

        /// <summary>
        /// Storage for the ScontoAValore override. IsPercentualiDiScontoAZero never reads it.
        /// </summary>
        decimal mScontoAValore;

        /// <summary>
        /// "R060" differs from "RO60" on Indetraibile only by zero versus the letter O. The two
        /// names must not be made equal.
        /// </summary>
        [DataMember(Name = "R060")]
        [Column(Name = "ScontoAValore")]
        public override decimal ScontoAValore
        {
            // Returns the stored value discount. Reads through a base-typed reference also arrive
            // here.
            get { return mScontoAValore; }
            set
            {
                // A plain decimal comparison. 5.0 over 5.00 counts as unchanged.
                if (mScontoAValore != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoAValore");
                    mScontoAValore = value;
                    this.RaiseNotifyPropertyChanged("ScontoAValore");
                }
            }
        }

        /// <summary>
        /// Starts false. It is stored and announced, nothing more.
        /// </summary>
        bool mAbilitaGestioneQuantitaNonFatturata;

        /// <summary>
        /// This flag does not gate the quantity arithmetic in this class. QuantitaNetta subtracts
        /// QuantitaNonFatturata whether the flag is true or false.
        /// </summary>
        [DataMember(Name = "R064")]
        [Column(Name = "AbilitaGestioneQuantitaNonFatturata")]
        public bool AbilitaGestioneQuantitaNonFatturata
        {
            // A plain read of the flag.
            get { return mAbilitaGestioneQuantitaNonFatturata; }
            set
            {
                if (mAbilitaGestioneQuantitaNonFatturata != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaGestioneQuantitaNonFatturata");
                    mAbilitaGestioneQuantitaNonFatturata = value;
                    this.RaiseNotifyPropertyChanged("AbilitaGestioneQuantitaNonFatturata");
                }
            }
        }

        /// <summary>
        /// Starts at zero. It feeds both computed quantities below.
        /// </summary>
        decimal mQuantitaNonFatturata;

        /// <summary>
        /// "R061", "R062" and "R063" on this property and the next two sit beside "RO61" to "RO63"
        /// on the Indetraibile properties. The pairs differ only by zero versus the letter O.
        /// </summary>
        [DataMember(Name = "R061")]
        [Column(Name = "QtaNonFatturata")]
        public decimal QuantitaNonFatturata
        {
            // A plain read of the stored quantity.
            get { return mQuantitaNonFatturata; }
            set
            {
                // Only a real change reaches the two extra notifications. Assigning 3 over 3
                // raises nothing, even for QuantitaNetta.
                if (mQuantitaNonFatturata != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNonFatturata");
                    mQuantitaNonFatturata = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNonFatturata");
                    // QuantitaNetta and QuantitaNonFatturataBase are computed from this value, so
                    // their listeners are told here, after this property's own Changed event.
                    // Without these two calls, anything bound to them would keep showing the old
                    // derived numbers.
                    this.NotificaAggiornamentoQuantitaNetta();
                    // This runs after the QuantitaNetta notification, so listeners see
                    // QuantitaNonFatturata, then QuantitaNetta, then QuantitaNonFatturataBase, in
                    // that order.
                    this.NotificaAggiornamentoQuantitaNonFatturataBase();
                }
            }
        }

        /// <summary>
        /// This field is written by the setter below but never read by its getter.
        /// </summary>
        decimal mQuantitaNonFatturataBase;

        [DataMember(Name = "R062")]
        [Column(Name = "QtaNonFatturataBase")]
        public decimal QuantitaNonFatturataBase
        {
            // Computed on every read as QuantitaNonFatturata times FattoreConversione, so 4 units
            // with a factor of 12 read as 48. A value passed to the setter is stored in the field
            // and announced, but reads still return the product.
            get { return this.QuantitaNonFatturata * this.FattoreConversione; }
            // The setter compares against the stored field, not against the computed read value.
            // With QuantitaNonFatturata 4, FattoreConversione 12 and the field at 0, assigning 48
            // raises both events even though reads were already 48, while assigning 0 raises
            // nothing and reads stay 48.
            set
            {
                if (mQuantitaNonFatturataBase != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNonFatturataBase");
                    mQuantitaNonFatturataBase = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNonFatturataBase");
                }
            }
        }

        decimal mQuantitaNetta;

        [DataMember(Name = "R063")]
        [Column(Name = "QtaNetta")]
        public decimal QuantitaNetta
        {
            // Computed on every read as Quantita minus QuantitaNonFatturata, so 10 − 3 reads as 7.
            // Nothing clamps the result, so 2 − 5 reads as −3. The field written by the setter
            // below is never read here.
            get { return (this.Quantita - this.QuantitaNonFatturata); }
            // The comparison uses the stored field, not the computed difference. With Quantita 10,
            // QuantitaNonFatturata 3 and the field at 0, assigning 7 raises events even though
            // reads already return 7.
            set
            {
                if (mQuantitaNetta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNetta");
                    mQuantitaNetta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNetta");
                }
            }
        }

        /// <summary>
        /// Raises only Changed for the computed QuantitaNetta. No Changing event comes first, so a
        /// listener never sees the value before the change.
        /// </summary>
        protected override void NotificaAggiornamentoQuantitaNetta() { this.RaiseNotifyPropertyChanged("QuantitaNetta"); }

        /// <summary>
        /// As above, but for QuantitaNonFatturataBase. Only Changed is raised.
        /// </summary>
        protected override void NotificaAggiornamentoQuantitaNonFatturataBase() { this.RaiseNotifyPropertyChanged("QuantitaNonFatturataBase"); }

        /// <summary>
        /// True only when all four percentage discounts are exactly zero. ScontoAValore is not
        /// checked, so a line with only a value discount still reads true. The value is computed
        /// and has no change event of its own.
        /// </summary>
        public bool IsPercentualiDiScontoAZero { get { return this.Sconto1 == 0 && this.Sconto2 == 0 && this.Sconto3 == 0 && this.Sconto4 == 0; } }

        /// <summary>
        /// There is no explicit Name, so the data contract uses the property name itself, and
        /// renaming the property changes the wire name. It has no Column attribute and raises no
        /// change events.
        /// </summary>
        [DataMember]
        public string JsonPrezziSconti { get; set; }

        /// <summary>
        /// Starts at 0. Its DataMember has no Name, so the wire name is the property name
        /// "IdServizio", and renaming the property changes it.
        /// </summary>
        int mIdServizio;

        /// <summary>
        /// Servizio di spedizione (TRAServiziSpedizione) della riga; zero se la riga non ne ha.
        /// SetDatePresuntaConsegna data le sole righe di bolle e rese che ne hanno uno.
        /// </summary>
        [DataMember]
        [Column(Name = "IdServizio")]
        public int IdServizio
        {
            // A plain read of the stored id.
            get { return mIdServizio; }
            set
            {
                // An int comparison. Setting 0 on a new instance raises nothing.
                if (mIdServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdServizio");
                    mIdServizio = value;
                    this.RaiseNotifyPropertyChanged("IdServizio");
                }
            }
        }

        #endregion Proprieta'

    }
}
