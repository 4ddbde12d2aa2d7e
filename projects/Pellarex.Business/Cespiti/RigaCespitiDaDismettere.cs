/*
 * Holds one flat, serializable row: string codes, a quantity, a purchase date, two enum-typed
 * fields, and many decimal amounts. Some amounts come in Old* pairs, and a second group of amounts
 * maps to columns ending in Bil. Every property wraps a private field, carries DataMember for
 * DataContract serialization and a Column attribute that names its storage column. Every setter
 * follows one pattern. It compares with the stored value and, only on a real change, raises the
 * inherited changing notification, stores the value, then raises the changed notification. The
 * class computes nothing: each amount, difference and flag is whatever a caller or the serializer
 * last assigned.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// The Namespace given here becomes part of the serialized element names, so any
    /// DataContractSerializer that writes or reads this row must use the same namespace string.
    /// Data written under a different namespace string will not map back onto these members.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaCespitiDaDismettere : AbstractTempTableItem
    {

        /// <summary>
        /// Like every string field here, this starts as null until a setter or the serializer
        /// assigns it, and the setters treat null and an empty string as different values.
        /// </summary>
        private string mCodCespite;
        private string mDescrizione;
        /// <summary>
        /// No range check anywhere in this class: zero or negative quantities are stored as given.
        /// </summary>
        private int mQtaDaDismettere;
        private decimal mValoreDaDismettere;
        /// <summary>
        /// Each Old* field is independent of its partner. Nothing in this class copies
        /// ValoreDaDismettere into OldValoreDaDismettere, so a caller that needs the earlier amount
        /// must assign the Old* property itself before overwriting the current one.
        /// </summary>
        private decimal mOldValoreDaDismettere;
        private decimal mAmmortamentiPrecedenti;
        private decimal mFondiDismessi;
        private decimal mQuotaGiaAmmortizzata;
        /// <summary>
        /// Same rule as the other Old* field: QuotaGiaAmmortizzata and OldQuotaGiaAmmortizzata
        /// change only through their own setters.
        /// </summary>
        private decimal mOldQuotaGiaAmmortizzata;
        /// <summary>
        /// Stored as assigned; this class never derives it from the amounts around it, so it can
        /// disagree with them if a caller updates only some of the fields.
        /// </summary>
        private decimal mValoreNetto;
        private decimal mOldValoreNetto;
        private decimal mRicavoVendita;
        private decimal mDifferenza;
        /// <summary>
        /// An enum field starts at its type's zero value. The setter treats that as the current
        /// value, so explicitly assigning the zero member on a new row raises no notification.
        /// </summary>
        private TipoRisultatoDismissione mTipoDifferenza;
        private string mCodConto;
        private string mDescrizioneConto;
        private string mCategoria;
        private string mClasseCespite;
        private string mSottoClasseCespite;
        private decimal mCostoStoricoAcquisto;
        /// <summary>
        /// Starts at DateTime.MinValue. DateTime equality compares ticks only and ignores Kind, so
        /// assigning the same instant with a different Kind is not seen as a change and keeps the
        /// old Kind.
        /// </summary>
        private DateTime mDataAcquisto;
        private TipologiaCespite mTipoCespite;
        // valori della parte civilistica, utili a eseguire la generazione delle scritture
        // solo su part.analit., senza precludere il generate normale, ossia di tutte le scritture civilistiche e analitiche
        private decimal mAmmortamentiPrecedentiCivilistici;
        /// <summary>
        /// This group is stored apart from the matching non-Bil fields above. No setter copies or
        /// checks one group against the other, so the two sets of amounts may hold different
        /// values.
        /// </summary>
        private decimal mFondiDismessiCivilistici;
        private decimal mQuotaGiaAmmortizzataCivilistica;
        private decimal mOldQuotaGiaAmmortizzataCivilistica;
        private decimal mValoreNettoCivilistico;
        private decimal mOldValoreNettoCivilistico;
        private decimal mDifferenzaCivilistica;
        /// <summary>
        /// Paired with mDifferenzaCivilistica only by convention; setting one never updates the
        /// other.
        /// </summary>
        private TipoRisultatoDismissione mTipoDifferenzaCivilistica;
        // valori di default della tabella cespiti e categoria, utili a eseguire la generazione delle scritture
        // solo su part.analit., senza precludere il generate normale, ossia di tutte le scritture civilistiche e analitiche
        private bool mGeneraMovimentoCdc;
        /// <summary>
        /// Booleans start false, so assigning false to a fresh row raises no notification and
        /// leaves the property looking untouched to listeners.
        /// </summary>
        private bool mGeneraMovimentoCom;
        private SezioneBilancio mSezioneContabile;
        private string mModelloRiparto;
        private string mCommessa;
        private string mSottocommessa;
        private string mContoAnaliticoCom;
        /// <summary>
        /// The Fdo fields mirror GeneraMovimentoCdc, GeneraMovimentoCom, SezioneContabile,
        /// ModelloRiparto and the two analytic account codes, each with its own column. Commessa,
        /// Sottocommessa, CentroDiCosto and Sottocentro have no Fdo twin in this class.
        /// </summary>
        private bool mGeneraMovimentoCdcFdo;
        private bool mGeneraMovimentoComFdo;
        private SezioneBilancio mSezioneContabileFdo;
        private string mModelloRipartoFdo;
        private string mContoAnaliticoComFdo;
        private string mCentroDiCosto;
        private string mSottocentro;
        private string mContoAnaliticoCdc;
        private string mContoAnaliticoCdcFdo;

        /// <summary>
        /// Column and property share the name CodCespite here. The change notifications use the
        /// property name as a string literal, which the compiler does not check, so renaming the
        /// property alone leaves listeners hearing the old name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            // Getters only return the field, with no lazy loading or side effects, so reading any
            // property never raises a notification.
            get
            {
                return mCodCespite;
            }
            set
            {
                // String inequality here is ordinal and case-sensitive. Changing "ab" to "AB"
                // counts as a change and raises both notifications, while assigning an equal
                // string does nothing.
                if (mCodCespite != value)
                {
                    // Raised before the assignment, so a handler that reads CodCespite during this
                    // call still sees the old value.
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    // Raised after the assignment, so handlers see the new value. If the changing
                    // call throws, the field keeps its old value and this line never runs.
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                // Going from null to "" passes this test and raises both notifications. Assigning
                // null again when the field is already null does not.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Accepts any int, including zero and negatives; no link to ValoreDaDismettere is
        /// enforced.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaDismettere")]
        public int QtaDaDismettere
        {
            get
            {
                return mQtaDaDismettere;
            }
            set
            {
                if (mQtaDaDismettere != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaDismettere");
                    mQtaDaDismettere = value;
                    RaiseNotifyPropertyChanged("QtaDaDismettere");
                }
            }
        }
        [DataMember]
        [Column(Name = "ValoreDaDismettere")]
        public decimal ValoreDaDismettere
        {
            get
            {
                return mValoreDaDismettere;
            }
            set
            {
                // Decimal comparison ignores scale: with 10.0m stored, assigning 10.00m is equal,
                // so nothing is raised and the field keeps 10.0m, whose ToString gives "10.0".
                if (mValoreDaDismettere != value)
                {
                    RaiseNotifyPropertyChanging("ValoreDaDismettere");
                    mValoreDaDismettere = value;
                    RaiseNotifyPropertyChanged("ValoreDaDismettere");
                }
            }
        }
        /// <summary>
        /// Holds whatever the caller last assigned; the ValoreDaDismettere setter never writes
        /// here.
        /// </summary>
        [DataMember]
        [Column(Name = "OldValoreDaDismettere")]
        public decimal OldValoreDaDismettere
        {
            get
            {
                return mOldValoreDaDismettere;
            }
            set
            {
                if (mOldValoreDaDismettere != value)
                {
                    RaiseNotifyPropertyChanging("OldValoreDaDismettere");
                    mOldValoreDaDismettere = value;
                    RaiseNotifyPropertyChanged("OldValoreDaDismettere");
                }
            }
        }
        /// <summary>
        /// Stored as given, with no sign or range check; negative amounts are accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmortamentiPrecedenti")]
        public decimal AmmortamentiPrecedenti
        {
            get
            {
                return mAmmortamentiPrecedenti;
            }
            set
            {
                if (mAmmortamentiPrecedenti != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentiPrecedenti");
                    mAmmortamentiPrecedenti = value;
                    RaiseNotifyPropertyChanged("AmmortamentiPrecedenti");
                }
            }
        }
        /// <summary>
        /// Independent of AmmortamentiPrecedenti and QuotaGiaAmmortizzata; no total across them is
        /// kept here.
        /// </summary>
        [DataMember]
        [Column(Name = "FondiDismessi")]
        public decimal FondiDismessi
        {
            get
            {
                return mFondiDismessi;
            }
            set
            {
                if (mFondiDismessi != value)
                {
                    RaiseNotifyPropertyChanging("FondiDismessi");
                    mFondiDismessi = value;
                    RaiseNotifyPropertyChanged("FondiDismessi");
                }
            }
        }
        [DataMember]
        [Column(Name = "QuotaGiaAmmortizzata")]
        public decimal QuotaGiaAmmortizzata
        {
            get
            {
                return mQuotaGiaAmmortizzata;
            }
            set
            {
                if (mQuotaGiaAmmortizzata != value)
                {
                    RaiseNotifyPropertyChanging("QuotaGiaAmmortizzata");
                    mQuotaGiaAmmortizzata = value;
                    RaiseNotifyPropertyChanged("QuotaGiaAmmortizzata");
                }
            }
        }
        /// <summary>
        /// Only this setter changes the field; updating QuotaGiaAmmortizzata leaves it as it was.
        /// </summary>
        [DataMember]
        [Column(Name = "OldQuotaGiaAmmortizzata")]
        public decimal OldQuotaGiaAmmortizzata
        {
            get
            {
                return mOldQuotaGiaAmmortizzata;
            }
            set
            {
                if (mOldQuotaGiaAmmortizzata != value)
                {
                    RaiseNotifyPropertyChanging("OldQuotaGiaAmmortizzata");
                    mOldQuotaGiaAmmortizzata = value;
                    RaiseNotifyPropertyChanged("OldQuotaGiaAmmortizzata");
                }
            }
        }
        /// <summary>
        /// Not derived from the other amounts in this class: it changes only through this setter or
        /// deserialization.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreNetto")]
        public decimal ValoreNetto
        {
            get
            {
                return mValoreNetto;
            }
            set
            {
                if (mValoreNetto != value)
                {
                    RaiseNotifyPropertyChanging("ValoreNetto");
                    mValoreNetto = value;
                    RaiseNotifyPropertyChanged("ValoreNetto");
                }
            }
        }
        [DataMember]
        [Column(Name = "OldValoreNetto")]
        public decimal OldValoreNetto
        {
            get
            {
                return mOldValoreNetto;
            }
            set
            {
                if (mOldValoreNetto != value)
                {
                    RaiseNotifyPropertyChanging("OldValoreNetto");
                    mOldValoreNetto = value;
                    RaiseNotifyPropertyChanged("OldValoreNetto");
                }
            }
        }
        /// <summary>
        /// Accepts zero and negative values alike; nothing here compares it with ValoreNetto.
        /// </summary>
        [DataMember]
        [Column(Name = "RicavoVendita")]
        public decimal RicavoVendita
        {
            get
            {
                return mRicavoVendita;
            }
            set
            {
                if (mRicavoVendita != value)
                {
                    RaiseNotifyPropertyChanging("RicavoVendita");
                    mRicavoVendita = value;
                    RaiseNotifyPropertyChanged("RicavoVendita");
                }
            }
        }
        /// <summary>
        /// Not computed here. A caller that changes the amounts must assign Differenza and
        /// TipoDifferenza itself for the row to stay consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "Differenza")]
        public decimal Differenza
        {
            get
            {
                return mDifferenza;
            }
            set
            {
                if (mDifferenza != value)
                {
                    RaiseNotifyPropertyChanging("Differenza");
                    mDifferenza = value;
                    RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }
        /// <summary>
        /// The column is TipoDifferenzaEnum, but notifications carry "TipoDifferenza". Code that
        /// matches notification names against column names will not see them line up for this
        /// member.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDifferenzaEnum")]
        public TipoRisultatoDismissione TipoDifferenza
        {
            get
            {
                return mTipoDifferenza;
            }
            set
            {
                if (mTipoDifferenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoDifferenza");
                    mTipoDifferenza = value;
                    RaiseNotifyPropertyChanged("TipoDifferenza");
                }
            }
        }
        /// <summary>
        /// Stored as a plain code. Nothing here loads or checks DescrizioneConto when this changes,
        /// so the two can drift apart.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodConto
        {
            get
            {
                return mCodConto;
            }
            set
            {
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get
            {
                return mDescrizioneConto;
            }
            set
            {
                if (mDescrizioneConto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneConto");
                    mDescrizioneConto = value;
                    RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }
        /// <summary>
        /// An ordinary string; two rows with different casing of the same text compare as different
        /// values.
        /// </summary>
        [DataMember]
        [Column(Name = "Categoria")]
        public string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }
        /// <summary>
        /// Property ClasseCespite maps to column CodClasseCespite, and the notification uses the
        /// property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string ClasseCespite
        {
            get
            {
                return mClasseCespite;
            }
            set
            {
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }
        /// <summary>
        /// Same naming split as ClasseCespite: column CodSottoClasseCespite, notification
        /// "SottoClasseCespite".
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasseCespite
        {
            get
            {
                return mSottoClasseCespite;
            }
            set
            {
                if (mSottoClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasseCespite");
                    mSottoClasseCespite = value;
                    RaiseNotifyPropertyChanged("SottoClasseCespite");
                }
            }
        }
        /// <summary>
        /// Stored as given, with no link to ValoreDaDismettere or QtaDaDismettere.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStoricoAcquisto")]
        public decimal CostoStoricoAcquisto
        {
            get
            {
                return mCostoStoricoAcquisto;
            }
            set
            {
                if (mCostoStoricoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("CostoStoricoAcquisto");
                    mCostoStoricoAcquisto = value;
                    RaiseNotifyPropertyChanged("CostoStoricoAcquisto");
                }
            }
        }
        /// <summary>
        /// Because DateTime equality ignores Kind, swapping a Local value for a Utc value with
        /// equal ticks raises nothing and keeps the earlier Kind.
        /// </summary>
        [DataMember]
        [Column(Name = "DataAcquisto")]
        public DateTime DataAcquisto
        {
            get
            {
                return mDataAcquisto;
            }
            set
            {
                if (mDataAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("DataAcquisto");
                    mDataAcquisto = value;
                    RaiseNotifyPropertyChanged("DataAcquisto");
                }
            }
        }
        /// <summary>
        /// An enum setter compares underlying values, so any integer cast to TipologiaCespite is
        /// stored, even one that names no declared member.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCespite")]
        public TipologiaCespite TipoCespite
        {
            get
            {
                return mTipoCespite;
            }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }
        /// <summary>
        /// From here on, properties ending in Civilistici or Civilistica map to columns ending in
        /// Bil. The notification names keep the long property names, not the column names.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmortamentiPrecedentiBil")]
        public decimal AmmortamentiPrecedentiCivilistici
        {
            get
            {
                return mAmmortamentiPrecedentiCivilistici;
            }
            set
            {
                if (mAmmortamentiPrecedentiCivilistici != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentiPrecedentiCivilistici");
                    mAmmortamentiPrecedentiCivilistici = value;
                    RaiseNotifyPropertyChanged("AmmortamentiPrecedentiCivilistici");
                }
            }
        }
        /// <summary>
        /// Changes only through this setter; FondiDismessi is not touched.
        /// </summary>
        [DataMember]
        [Column(Name = "FondiDismessiBil")]
        public decimal FondiDismessiCivilistici
        {
            get
            {
                return mFondiDismessiCivilistici;
            }
            set
            {
                if (mFondiDismessiCivilistici != value)
                {
                    RaiseNotifyPropertyChanging("FondiDismessiCivilistici");
                    mFondiDismessiCivilistici = value;
                    RaiseNotifyPropertyChanged("FondiDismessiCivilistici");
                }
            }
        }
        [DataMember]
        [Column(Name = "QuotaGiaAmmortizzataBil")]
        public decimal QuotaGiaAmmortizzataCivilistica
        {
            get
            {
                return mQuotaGiaAmmortizzataCivilistica;
            }
            set
            {
                if (mQuotaGiaAmmortizzataCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("QuotaGiaAmmortizzataCivilistica");
                    mQuotaGiaAmmortizzataCivilistica = value;
                    RaiseNotifyPropertyChanged("QuotaGiaAmmortizzataCivilistica");
                }
            }
        }
        /// <summary>
        /// Like the non-Bil pair, this Old value is kept by the caller; the
        /// QuotaGiaAmmortizzataCivilistica setter never writes here.
        /// </summary>
        [DataMember]
        [Column(Name = "OldQuotaGiaAmmortizzataBil")]
        public decimal OldQuotaGiaAmmortizzataCivilistica
        {
            get
            {
                return mOldQuotaGiaAmmortizzataCivilistica;
            }
            set
            {
                if (mOldQuotaGiaAmmortizzataCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("OldQuotaGiaAmmortizzataCivilistica");
                    mOldQuotaGiaAmmortizzataCivilistica = value;
                    RaiseNotifyPropertyChanged("OldQuotaGiaAmmortizzataCivilistica");
                }
            }
        }
        /// <summary>
        /// Stored independently of ValoreNetto, so both can hold different amounts on the same row.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreNettoBil")]
        public decimal ValoreNettoCivilistico
        {
            get
            {
                return mValoreNettoCivilistico;
            }
            set
            {
                if (mValoreNettoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("ValoreNettoCivilistico");
                    mValoreNettoCivilistico = value;
                    RaiseNotifyPropertyChanged("ValoreNettoCivilistico");
                }
            }
        }
        [DataMember]
        [Column(Name = "OldValoreNettoBil")]
        public decimal OldValoreNettoCivilistico
        {
            get
            {
                return mOldValoreNettoCivilistico;
            }
            set
            {
                if (mOldValoreNettoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("OldValoreNettoCivilistico");
                    mOldValoreNettoCivilistico = value;
                    RaiseNotifyPropertyChanged("OldValoreNettoCivilistico");
                }
            }
        }
        /// <summary>
        /// Set by callers together with TipoDifferenzaCivilistica; the class keeps no link between
        /// the amount and its type.
        /// </summary>
        [DataMember]
        [Column(Name = "DifferenzaBil")]
        public decimal DifferenzaCivilistica
        {
            get
            {
                return mDifferenzaCivilistica;
            }
            set
            {
                if (mDifferenzaCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("DifferenzaCivilistica");
                    mDifferenzaCivilistica = value;
                    RaiseNotifyPropertyChanged("DifferenzaCivilistica");
                }
            }
        }
        /// <summary>
        /// Column TipoDifferenzaEnumBil, notification "TipoDifferenzaCivilistica"; the enum's zero
        /// value is the starting state.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDifferenzaEnumBil")]
        public TipoRisultatoDismissione TipoDifferenzaCivilistica
        {
            get
            {
                return mTipoDifferenzaCivilistica;
            }
            set
            {
                if (mTipoDifferenzaCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("TipoDifferenzaCivilistica");
                    mTipoDifferenzaCivilistica = value;
                    RaiseNotifyPropertyChanged("TipoDifferenzaCivilistica");
                }
            }
        }

        /// <summary>
        /// Column GeneraMovCdc shortens the property name. As with every bool here, only a
        /// true-to-false or false-to-true change raises notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraMovCdc")]
        public bool GeneraMovimentoCdc
        {
            get
            {
                return mGeneraMovimentoCdc;
            }
            set
            {
                if (mGeneraMovimentoCdc != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovimentoCdc");
                    mGeneraMovimentoCdc = value;
                    RaiseNotifyPropertyChanged("GeneraMovimentoCdc");
                }
            }
        }
        /// <summary>
        /// Independent of GeneraMovimentoCdc: both, one or neither flag may be true at once, as no
        /// setter clears the other.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraMovCom")]
        public bool GeneraMovimentoCom
        {
            get
            {
                return mGeneraMovimentoCom;
            }
            set
            {
                if (mGeneraMovimentoCom != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovimentoCom");
                    mGeneraMovimentoCom = value;
                    RaiseNotifyPropertyChanged("GeneraMovimentoCom");
                }
            }
        }
        /// <summary>
        /// A SezioneBilancio enum starting at its zero value; any cast integer is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "SezioneContabile")]
        public SezioneBilancio SezioneContabile
        {
            get
            {
                return mSezioneContabile;
            }
            set
            {
                if (mSezioneContabile != value)
                {
                    RaiseNotifyPropertyChanging("SezioneContabile");
                    mSezioneContabile = value;
                    RaiseNotifyPropertyChanged("SezioneContabile");
                }
            }
        }
        /// <summary>
        /// Property ModelloRiparto maps to column CodRiparto. Null and empty codes are stored as
        /// distinct values.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRiparto")]
        public string ModelloRiparto
        {
            get
            {
                return mModelloRiparto;
            }
            set
            {
                if (mModelloRiparto != value)
                {
                    RaiseNotifyPropertyChanging("ModelloRiparto");
                    mModelloRiparto = value;
                    RaiseNotifyPropertyChanged("ModelloRiparto");
                }
            }
        }
        /// <summary>
        /// Column CodCommessa; nothing here requires it to be set when GeneraMovimentoCom is true.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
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
        /// <summary>
        /// Column CodSottoCommessa; stored without any check against Commessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        /// <summary>
        /// Column CodContoANACom; a plain string with no lookup or validation in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANACom")]
        public string ContoAnaliticoCom
        {
            get
            {
                return mContoAnaliticoCom;
            }
            set
            {
                if (mContoAnaliticoCom != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCom");
                    mContoAnaliticoCom = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCom");
                }
            }
        }

        /// <summary>
        /// Twin of GeneraMovimentoCdc with its own column; setting either flag leaves the other
        /// unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraMovCdcFdo")]
        public bool GeneraMovimentoCdcFdo
        {
            get
            {
                return mGeneraMovimentoCdcFdo;
            }
            set
            {
                if (mGeneraMovimentoCdcFdo != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovimentoCdcFdo");
                    mGeneraMovimentoCdcFdo = value;
                    RaiseNotifyPropertyChanged("GeneraMovimentoCdcFdo");
                }
            }
        }
        [DataMember]
        [Column(Name = "GeneraMovComFdo")]
        public bool GeneraMovimentoComFdo
        {
            get
            {
                return mGeneraMovimentoComFdo;
            }
            set
            {
                if (mGeneraMovimentoComFdo != value)
                {
                    RaiseNotifyPropertyChanging("GeneraMovimentoComFdo");
                    mGeneraMovimentoComFdo = value;
                    RaiseNotifyPropertyChanged("GeneraMovimentoComFdo");
                }
            }
        }
        /// <summary>
        /// Separate from SezioneContabile and may hold a different member.
        /// </summary>
        [DataMember]
        [Column(Name = "SezioneContabileFdo")]
        public SezioneBilancio SezioneContabileFdo
        {
            get
            {
                return mSezioneContabileFdo;
            }
            set
            {
                if (mSezioneContabileFdo != value)
                {
                    RaiseNotifyPropertyChanging("SezioneContabileFdo");
                    mSezioneContabileFdo = value;
                    RaiseNotifyPropertyChanged("SezioneContabileFdo");
                }
            }
        }
        /// <summary>
        /// Column CodRipartoFdo; independent of ModelloRiparto.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRipartoFdo")]
        public string ModelloRipartoFdo
        {
            get
            {
                return mModelloRipartoFdo;
            }
            set
            {
                if (mModelloRipartoFdo != value)
                {
                    RaiseNotifyPropertyChanging("ModelloRipartoFdo");
                    mModelloRipartoFdo = value;
                    RaiseNotifyPropertyChanged("ModelloRipartoFdo");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodContoANAComFdo")]
        public string ContoAnaliticoComFdo
        {
            get
            {
                return mContoAnaliticoComFdo;
            }
            set
            {
                if (mContoAnaliticoComFdo != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoComFdo");
                    mContoAnaliticoComFdo = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoComFdo");
                }
            }
        }
        /// <summary>
        /// Property CentroDiCosto maps to column CodCDC; there is no Fdo twin, so both groups of
        /// flags may refer to this one value.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto
        {
            get
            {
                return mCentroDiCosto;
            }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }
        /// <summary>
        /// Column CodSottoCDC; stored without any check against CentroDiCosto.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro
        {
            get
            {
                return mSottocentro;
            }
            set
            {
                if (mSottocentro != value)
                {
                    RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodContoANACdc")]
        public string ContoAnaliticoCdc
        {
            get
            {
                return mContoAnaliticoCdc;
            }
            set
            {
                if (mContoAnaliticoCdc != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    mContoAnaliticoCdc = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }
        }
        /// <summary>
        /// Column CodContoANACdcFdo. Like every other setter, it raises changing and then changed
        /// only when the new string differs ordinally from the stored one.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANACdcFdo")]
        public string ContoAnaliticoCdcFdo
        {
            get
            {
                return mContoAnaliticoCdcFdo;
            }
            set
            {
                if (mContoAnaliticoCdcFdo != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCdcFdo");
                    mContoAnaliticoCdcFdo = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCdcFdo");
                }
            }
        }



    }
}
