/*
 * Keeps a supplier's extra master data as serializable properties layered on AltriDati. Each
 * property is backed by a private field and tagged with a column name, which often differs from
 * the property name. Reads return the field unchanged. Writes of an unequal value are bracketed by
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged, always named after the property
 * rather than the column. SessoRadio is the one setter with logic: it turns 0, 1 or 2 into Sesso's
 * text and assigns through the Sesso property, so Sesso's notifications fire nested inside its
 * own. Apart from SessoRadio ignoring other values, nothing here validates input or initializes
 * fields, so each starts at its type's default.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Qualita;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Extra supplier master data on top of AltriDati. Every mapped setter follows one pattern: it
    /// compares with the stored value and, only when it differs, raises the changing notification,
    /// stores the value, then raises the changed notification. Assigning an equal value therefore
    /// fires nothing.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AltriDatiFornitore:AltriDati
    {
        #region DECLARATION
        /// <summary>
        /// Value-type fields start at their defaults, so GiorniRitardoDF reads 0 and EscludiDF
        /// reads false until assigned. Assigning those same defaults later raises no notification,
        /// because the setter sees no difference.
        /// </summary>
        private Int32 mGiorniRitardoDF;
        private Boolean mEscludiDF;

        /// <summary>
        /// Every string field below starts null. Because the setters compare with !=, the first
        /// assignment of any non-null string, even an empty one, counts as a change and fires both
        /// notifications.
        /// </summary>
        private String mRatingDF;

        private String mVoceFinanziariaDF;


        /// <summary>
        /// Declared with the bool keyword while most flags here use Boolean. They are the same
        /// type, so comparison and the false default behave identically.
        /// </summary>
        private bool mEsplodiNoteInAutomatico;
        /// <summary>
        /// Until assigned, the DateTime fields hold DateTime.MinValue, never null, so an unset date
        /// and a stored minimum date look the same.
        /// </summary>
        private DateTime mDataDiNascita;

        private string mCategoria;
        /// <summary>
        /// Unlike the property ContoAnaliticaCommesseAcquistiDefault that exposes it, this field
        /// name has no Default suffix. Find its uses by reading the property, not by matching
        /// names.
        /// </summary>
        private String mContoAnaliticaCommesseAcquisti;
        private String mCausaleAnaliticaCommesseAcquistiDefault;
        private String mTipologiaFatturazione;
        private String mDepositoAzienda;
        private String mDepositoTerzista;
        /// <summary>
        /// Lower-case v here and in the column, but upper-case V in the property and its
        /// notification name ControValoreIntra. Listeners must match the property spelling.
        /// </summary>
        private String mControvaloreIntra;
        private Boolean mInstallatore;
        /// <summary>
        /// Int32 id paired with the Int16 address id on the next field. The two are assigned
        /// independently, so an address id can be set with no terzista id, or remain after the
        /// terzista id changes.
        /// </summary>
        private Int32 mTerzistaCaricoProdottoFinito;
        private Int16 mIndirizzoTerzistaCaricoProdottoFinito;
        /// <summary>
        /// The residence and birth fields are plain strings with no format or length rule in this
        /// class. An empty string and null are distinct stored values.
        /// </summary>
        private String mIndirizzoResidenza;
        private String mProvinciaResidenza;
        private String mCittaResidenza;
        private String mProvinciaNascita;
        private String mLuogoNascita;
        /// <summary>
        /// PersonaFisica does not gate the personal fields. Setting it to false leaves
        /// DataDiNascita, Sesso and the residence and birth fields as they were.
        /// </summary>
        private Boolean mPersonaFisica;
        private Boolean mReverseCharge;
        private Boolean mTerzista;
        /// <summary>
        /// Percipiente and the flags and codes after it are independent fields. Turning Percipiente
        /// off does not reset SoggettoARitenuta, ScaglioneInail, ScaglioneInps, CausalePercipiente
        /// or the CodLavAut codes.
        /// </summary>
        private Boolean mPercipiente;
        private String mCodiceTipologiaReddituale;
        private Boolean mSoggettoARitenuta;
        private Boolean mSoggettoInail;
        private Boolean mSoggettoAInps;
        private String mScaglioneInail;
        private String mScaglioneInps;
        private String mCausalePercipiente;
        private Int16 mCodLavAutPercipiente;
        private Int16 mCodLavAutSpese;
        private Int16 mCodLavAutBolli;
        /// <summary>
        /// Kept in step with mSesso only through the SessoRadio setter: 0 pairs with an empty
        /// string, 1 with "M", 2 with "F".
        /// </summary>
        private int mSessoRadio;
        /// <summary>
        /// Starts null while SessoRadio starts 0. The SessoRadio setter returns early when the
        /// value equals the field, so assigning 0 to a new instance leaves Sesso null rather than
        /// making it empty.
        /// </summary>
        private string mSesso;

        private Boolean mGeneraAutofattura;
        /// <summary>
        /// Separate from the auto-property AziendaSoggettaSplitPaymentPassivo; writing one never
        /// changes the other.
        /// </summary>
        private Boolean mNoSoggettoSplitPayment;


        /// <summary>
        /// Only the code text is held, under column CodClasseQualificazione, with no lookup of what
        /// it refers to.
        /// </summary>
        private String mClasseQualificazione;
        private String mCodRegime;

        private String mCausaleSepaXML;

        private DateTime mDataUltimoAggiornamentoQualita;
        
        private string mCodFirmatarioSignBook1;
        private string mCodFirmatarioSignBook2;

        private bool mGerarchiaCategorieClassificazioniFornitori;
        private string mCodCatClassificazioniFornitoriMacro;
        private string mCodCatClassificazioniFornitori;
        private string mCodCatClassificazioniFornitoriSotto;


        #endregion DECLARATION

        #region PROPERTIES

        /// <summary>
        /// Any Int32 is accepted, including zero and negative values; no range check is made here.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniRitardoDF")]
        public Int32 GiorniRitardoDF
        {
            get
            {
                return mGiorniRitardoDF;
            }
            set
            {
                if (mGiorniRitardoDF != value)
                {
                    // Changing is raised before the store, so a listener can still read the old
                    // value from the getter. Changed follows once the new value is in place.
                    RaiseNotifyPropertyChanging("GiorniRitardoDF");
                    mGiorniRitardoDF = value;
                    RaiseNotifyPropertyChanged("GiorniRitardoDF");
                }
            }
        }


        /// <summary>
        /// No link to GiorniRitardoDF: setting this flag true does not zero the delay days, and the
        /// days are kept while the flag is set.
        /// </summary>
        [DataMember]
        [Column(Name = "EscludiDF")]
        public Boolean EscludiDF
        {
            get
            {
                return mEscludiDF;
            }
            set
            {
                if (mEscludiDF != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDF");
                    mEscludiDF = value;
                    RaiseNotifyPropertyChanged("EscludiDF");
                }
            }
        }

        /// <summary>
        /// Free string under column RatingDF; no list of allowed ratings is checked here.
        /// </summary>
        [DataMember()]
        [Column(Name = "RatingDF")]
        public String RatingDF
        {
            get
            {
                return mRatingDF;
            }
            set
            {
                // String inequality compares by value and treats null and empty as different, so
                // replacing null with "" raises both notifications.
                if (mRatingDF != value)
                {
                    RaiseNotifyPropertyChanging("RatingDF");
                    mRatingDF = value;
                    RaiseNotifyPropertyChanged("RatingDF");
                }
            }
        }


        /// <summary>
        /// Same pattern as RatingDF, stored under VoceFinanziariaDF with no lookup of the code.
        /// </summary>
        [DataMember()]
        [Column(Name = "VoceFinanziariaDF")]
        public String VoceFinanziariaDF
        {
            get
            {
                return mVoceFinanziariaDF;
            }
            set
            {
                if (mVoceFinanziariaDF != value)
                {
                    RaiseNotifyPropertyChanging("VoceFinanziariaDF");
                    mVoceFinanziariaDF = value;
                    RaiseNotifyPropertyChanged("VoceFinanziariaDF");
                }
            }
        }


        /// <summary>
        /// Defaults to false. Only a real flip between true and false raises notifications, so
        /// reassigning false on a new instance is silent.
        /// </summary>
        [DataMember]
        [Column(Name = "EsplodiNoteInAutomatico")]
        public bool EsplodiNoteInAutomatico
        {
            get
            {
                return mEsplodiNoteInAutomatico;
            }
            set
            {
                if (mEsplodiNoteInAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("EsplodiNoteInAutomatico");
                    mEsplodiNoteInAutomatico = value;
                    RaiseNotifyPropertyChanged("EsplodiNoteInAutomatico");
                }
            }
        }

        /// <summary>
        /// The property is DataDiNascita but the column is DataNascita, and notifications carry the
        /// property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataNascita")]
        public DateTime DataDiNascita
        {
            get
            {
                return mDataDiNascita;
            }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so the same instant
                // given as Local instead of Unspecified is not a change and raises nothing.
                if (mDataDiNascita != value)
                {
                    RaiseNotifyPropertyChanging("DataDiNascita");
                    mDataDiNascita = value;
                    RaiseNotifyPropertyChanged("DataDiNascita");
                }
            }
        }


        /// <summary>
        /// Overrides the base Categoria so that the supplier category is stored in CodCatFornitore.
        /// Notifications still use the name Categoria.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatFornitore")]
        public override string Categoria
        {
            get
            {
                return mCategoria;
            }
            set
            {
                // Neither accessor calls base, so on this type the category lives only in
                // mCategoria, and any logic in the base Categoria setter is skipped.
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// Holds only the default conto. The default causale below is a separate property, and
        /// changing one leaves the other as it was.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodContoANAAcqComDefault")]
        public String ContoAnaliticaCommesseAcquistiDefault
        {
            get
            {
                return mContoAnaliticaCommesseAcquisti;
            }
            set
            {
                if (mContoAnaliticaCommesseAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticaCommesseAcquistiDefault");
                    mContoAnaliticaCommesseAcquisti = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticaCommesseAcquistiDefault");
                }
            }
        }

        /// <summary>
        /// Column CodCausaleANAAcqComDefault. Like the conto above, it is plain text with no check
        /// that the two belong together.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleANAAcqComDefault")]
        public String CausaleAnaliticaCommesseAcquistiDefault
        {
            get
            {
                return mCausaleAnaliticaCommesseAcquistiDefault;
            }
            set
            {
                if (mCausaleAnaliticaCommesseAcquistiDefault != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommesseAcquistiDefault");
                    mCausaleAnaliticaCommesseAcquistiDefault = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommesseAcquistiDefault");
                }
            }
        }

        /// <summary>
        /// The property and notification are TipologiaFatturazione while the column is
        /// CodTipologiaFat. Code that matches notification names to columns must map the two.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodTipologiaFat")]
        public String TipologiaFatturazione
        {
            get
            {
                return mTipologiaFatturazione;
            }
            set
            {
                if (mTipologiaFatturazione != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaFatturazione");
                    mTipologiaFatturazione = value;
                    RaiseNotifyPropertyChanged("TipologiaFatturazione");
                }
            }
        }

        /// <summary>
        /// Column CodDepAzienda holds the text as given. Nothing here compares it with
        /// DepositoTerzista, so both can hold the same code.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepAzienda")]
        public String DepositoAzienda
        {
            get
            {
                return mDepositoAzienda;
            }
            set
            {
                if (mDepositoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DepositoAzienda");
                    mDepositoAzienda = value;
                    RaiseNotifyPropertyChanged("DepositoAzienda");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodDepTerzista")]
        public String DepositoTerzista
        {
            get
            {
                return mDepositoTerzista;
            }
            set
            {
                if (mDepositoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("DepositoTerzista");
                    mDepositoTerzista = value;
                    RaiseNotifyPropertyChanged("DepositoTerzista");
                }
            }
        }

        [DataMember()]
        [Column(Name = "ControvaloreIntra")]
        public String ControValoreIntra
        {
            get
            {
                return mControvaloreIntra;
            }
            set
            {
                if (mControvaloreIntra != value)
                {
                    RaiseNotifyPropertyChanging("ControValoreIntra");
                    mControvaloreIntra = value;
                    RaiseNotifyPropertyChanged("ControValoreIntra");
                }
            }
        }


        /// <summary>
        /// Installatore and Terzista are separate flags. Both may be true at once, since no setter
        /// clears the other.
        /// </summary>
        [DataMember()]
        [Column(Name = "Installatore")]
        public Boolean Installatore
        {
            get
            {
                return mInstallatore;
            }
            set
            {
                if (mInstallatore != value)
                {
                    RaiseNotifyPropertyChanging("Installatore");
                    mInstallatore = value;
                    RaiseNotifyPropertyChanged("Installatore");
                }
            }
        }


        /// <summary>
        /// Holds a numeric id written to IdTerzistaCaricoPF, not a code; it reads 0 until assigned.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdTerzistaCaricoPF")]
        public Int32 TerzistaCaricoProdottoFinito
        {
            get
            {
                return mTerzistaCaricoProdottoFinito;
            }
            set
            {
                if (mTerzistaCaricoProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("TerzistaCaricoProdottoFinito");
                    mTerzistaCaricoProdottoFinito = value;
                    RaiseNotifyPropertyChanged("TerzistaCaricoProdottoFinito");
                }
            }
        }



        /// <summary>
        /// Stored as Int16, so it cannot hold an id above 32767. It reads 0 until assigned.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdIndirizzoTerzistaCaricoPF")]
        public Int16 IndirizzoTerzistaCaricoProdottoFinito
        {
            get
            {
                return mIndirizzoTerzistaCaricoProdottoFinito;
            }
            set
            {
                if (mIndirizzoTerzistaCaricoProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoTerzistaCaricoProdottoFinito");
                    mIndirizzoTerzistaCaricoProdottoFinito = value;
                    RaiseNotifyPropertyChanged("IndirizzoTerzistaCaricoProdottoFinito");
                }
            }
        }

        /// <summary>
        /// The residence parts are set one by one, so listeners get a separate notification pair
        /// for each. They may see a partly updated address between assignments.
        /// </summary>
        [DataMember()]
        [Column(Name = "IndirizzoResidenza")]
        public String IndirizzoResidenza
        {
            get
            {
                return mIndirizzoResidenza;
            }
            set
            {
                if (mIndirizzoResidenza != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoResidenza");
                    mIndirizzoResidenza = value;
                    RaiseNotifyPropertyChanged("IndirizzoResidenza");
                }
            }
        }

        /// <summary>
        /// No StringLen is declared here, unlike CodiceTipologiaReddituale, so no length limit is
        /// attached to this value.
        /// </summary>
        [DataMember()]
        [Column(Name = "ProvinciaResidenza")]
        public String ProvinciaResidenza
        {
            get
            {
                return mProvinciaResidenza;
            }
            set
            {
                if (mProvinciaResidenza != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaResidenza");
                    mProvinciaResidenza = value;
                    RaiseNotifyPropertyChanged("ProvinciaResidenza");
                }
            }
        }

        /// <summary>
        /// String != is ordinal and case-sensitive, so changing only the letter case of the city
        /// counts as a change and fires notifications.
        /// </summary>
        [DataMember()]
        [Column(Name = "CittaResidenza")]
        public String CittaResidenza
        {
            get
            {
                return mCittaResidenza;
            }
            set
            {
                if (mCittaResidenza != value)
                {
                    RaiseNotifyPropertyChanging("CittaResidenza");
                    mCittaResidenza = value;
                    RaiseNotifyPropertyChanged("CittaResidenza");
                }
            }
        }

        /// <summary>
        /// The property ProvinciaNascita maps to the shorter column ProvNascita, while
        /// notifications use ProvinciaNascita.
        /// </summary>
        [DataMember()]
        [Column(Name = "ProvNascita")]
        public String ProvinciaNascita
        {
            get
            {
                return mProvinciaNascita;
            }
            set
            {
                if (mProvinciaNascita != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaNascita");
                    mProvinciaNascita = value;
                    RaiseNotifyPropertyChanged("ProvinciaNascita");
                }
            }
        }

        /// <summary>
        /// Free text; nothing checks it against ProvinciaNascita or DataDiNascita.
        /// </summary>
        [DataMember()]
        [Column(Name = "LuogoNascita")]
        public String LuogoNascita
        {
            get
            {
                return mLuogoNascita;
            }
            set
            {
                if (mLuogoNascita != value)
                {
                    RaiseNotifyPropertyChanging("LuogoNascita");
                    mLuogoNascita = value;
                    RaiseNotifyPropertyChanged("LuogoNascita");
                }
            }
        }


        [DataMember()]
        [Column(Name = "PersonaFisica")]
        public Boolean PersonaFisica
        {
            get
            {
                return mPersonaFisica;
            }
            set
            {
                if (mPersonaFisica != value)
                {
                    RaiseNotifyPropertyChanging("PersonaFisica");
                    mPersonaFisica = value;
                    RaiseNotifyPropertyChanged("PersonaFisica");
                }
            }
        }

        /// <summary>
        /// Stored on its own; setting it neither sets nor clears GeneraAutofattura.
        /// </summary>
        [DataMember()]
        [Column(Name = "ReverseCharge")]
        public Boolean ReverseCharge
        {
            get
            {
                return mReverseCharge;
            }
            set
            {
                if (mReverseCharge != value)
                {
                    RaiseNotifyPropertyChanging("ReverseCharge");
                    mReverseCharge = value;
                    RaiseNotifyPropertyChanged("ReverseCharge");
                }
            }
        }

        /// <summary>
        /// A plain flag. TerzistaCaricoProdottoFinito, its address id and DepositoTerzista keep
        /// their values whatever it is set to.
        /// </summary>
        [DataMember()]
        [Column(Name = "Terzista")]
        public Boolean Terzista
        {
            get
            {
                return mTerzista;
            }
            set
            {
                if (mTerzista != value)
                {
                    RaiseNotifyPropertyChanging("Terzista");
                    mTerzista = value;
                    RaiseNotifyPropertyChanged("Terzista");
                }
            }
        }

        /// <summary>
        /// Switching this flag raises only Percipiente's notifications. Listeners for the related
        /// Soggetto, Scaglione and CodLavAut properties hear nothing.
        /// </summary>
        [DataMember()]
        [Column(Name = "Percipiente")]
        public Boolean Percipiente
        {
            get
            {
                return mPercipiente;
            }
            set
            {
                if (mPercipiente != value)
                {
                    RaiseNotifyPropertyChanging("Percipiente");
                    mPercipiente = value;
                    RaiseNotifyPropertyChanged("Percipiente");
                }
            }
        }

        /// <summary>
        /// StringLen(3) declares a three-character limit. The setter itself neither truncates nor
        /// rejects a longer value.
        /// </summary>
        [DataMember()]
        [StringLen(3)]
        [Column(Name = "CodTipologiaReddituale")]
        public String CodiceTipologiaReddituale
        {
            get
            {
                return mCodiceTipologiaReddituale;
            }
            set
            {
                if (mCodiceTipologiaReddituale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceTipologiaReddituale");
                    mCodiceTipologiaReddituale = value;
                    RaiseNotifyPropertyChanged("CodiceTipologiaReddituale");
                }
            }
        }

        /// <summary>
        /// The column carries a Prc prefix that the property SoggettoARitenuta lacks, and the
        /// notification uses the property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "PrcSoggRitenuta")]
        public Boolean SoggettoARitenuta
        {
            get
            {
                return mSoggettoARitenuta;
            }
            set
            {
                if (mSoggettoARitenuta != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoARitenuta");
                    mSoggettoARitenuta = value;
                    RaiseNotifyPropertyChanged("SoggettoARitenuta");
                }
            }
        }

        /// <summary>
        /// Property SoggettoInail, column PrcSoggInail. It is independent of ScaglioneInail, which
        /// keeps its code when this flag is false.
        /// </summary>
        [DataMember()]
        [Column(Name = "PrcSoggInail")]
        public Boolean SoggettoInail
        {
            get
            {
                return mSoggettoInail;
            }
            set
            {
                if (mSoggettoInail != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoInail");
                    mSoggettoInail = value;
                    RaiseNotifyPropertyChanged("SoggettoInail");
                }
            }
        }

        /// <summary>
        /// Note the extra A in SoggettoAInps, absent in SoggettoInail. Notification names follow
        /// each spelling exactly.
        /// </summary>
        [DataMember()]
        [Column(Name = "PrcSoggInps")]
        public Boolean SoggettoAInps
        {
            get
            {
                return mSoggettoAInps;
            }
            set
            {
                if (mSoggettoAInps != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoAInps");
                    mSoggettoAInps = value;
                    RaiseNotifyPropertyChanged("SoggettoAInps");
                }
            }
        }

        [DataMember()]
        [Column(Name = "PrcScaglioneInail")]
        public String ScaglioneInail
        {
            get
            {
                return mScaglioneInail;
            }
            set
            {
                if (mScaglioneInail != value)
                {
                    RaiseNotifyPropertyChanging("ScaglioneInail");
                    mScaglioneInail = value;
                    RaiseNotifyPropertyChanged("ScaglioneInail");
                }
            }
        }

        /// <summary>
        /// Column PrcScaglioneInps. Stored as text, so leading zeros are kept and 01 and 1 count as
        /// different values.
        /// </summary>
        [DataMember()]
        [Column(Name = "PrcScaglioneInps")]
        public String ScaglioneInps
        {
            get
            {
                return mScaglioneInps;
            }
            set
            {
                if (mScaglioneInps != value)
                {
                    RaiseNotifyPropertyChanging("ScaglioneInps");
                    mScaglioneInps = value;
                    RaiseNotifyPropertyChanged("ScaglioneInps");
                }
            }
        }

        /// <summary>
        /// The property CausalePercipiente maps to column PrcCausale.
        /// </summary>
        [DataMember()]
        [Column(Name = "PrcCausale")]
        public String CausalePercipiente
        {
            get
            {
                return mCausalePercipiente;
            }
            set
            {
                if (mCausalePercipiente != value)
                {
                    RaiseNotifyPropertyChanging("CausalePercipiente");
                    mCausalePercipiente = value;
                    RaiseNotifyPropertyChanged("CausalePercipiente");
                }
            }
        }

        /// <summary>
        /// These three codes are Int16 and start at 0. The setters accept any Int16 without
        /// checking it against a table.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodLavAutPercipiente")]
        public Int16 CodLavAutPercipiente
        {
            get
            {
                return mCodLavAutPercipiente;
            }
            set
            {
                if (mCodLavAutPercipiente != value)
                {
                    RaiseNotifyPropertyChanging("CodLavAutPercipiente");
                    mCodLavAutPercipiente = value;
                    RaiseNotifyPropertyChanged("CodLavAutPercipiente");
                }
            }
        }

        /// <summary>
        /// CodLavAutSpese and CodLavAutBolli are set separately from CodLavAutPercipiente. None of
        /// the three setters copies its value to the others.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodLavAutSpese")]
        public Int16 CodLavAutSpese
        {
            get
            {
                return mCodLavAutSpese;
            }
            set
            {
                if (mCodLavAutSpese != value)
                {
                    RaiseNotifyPropertyChanging("CodLavAutSpese");
                    mCodLavAutSpese = value;
                    RaiseNotifyPropertyChanged("CodLavAutSpese");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodLavAutBolli")]
        public Int16 CodLavAutBolli
        {
            get
            {
                return mCodLavAutBolli;
            }
            set
            {
                if (mCodLavAutBolli != value)
                {
                    RaiseNotifyPropertyChanging("CodLavAutBolli");
                    mCodLavAutBolli = value;
                    RaiseNotifyPropertyChanged("CodLavAutBolli");
                }
            }
        }


        /// <summary>
        /// Radio-button form of Sesso. Writing this property also rewrites Sesso, so the two stay
        /// consistent when changes go through here.
        /// </summary>
        [DataMember()]
        [Column(Name = "SessoRadio")]
        public Int32 SessoRadio
        {
            get
            {
                return mSessoRadio;
            }
            set
            {
                if (mSessoRadio != value)
                {
                    // Only 0, 1 and 2 are handled. Any other value, for example 3, falls through
                    // all three branches and leaves the field, Sesso and every notification
                    // untouched.
                    if (value == 0)
                    {
                        // Sesso is assigned between the SessoRadio changing and changed events.
                        // Its own notification pair therefore fires nested inside them, and only
                        // when the text actually differs.
                        RaiseNotifyPropertyChanging("SessoRadio");
                        // 0 clears Sesso to an empty string rather than null, so a later write of
                        // null to Sesso still counts as a change.
                        Sesso = String.Empty;
                        // The field is stored after Sesso, so a listener reacting to Sesso's
                        // changed notification still reads the old SessoRadio.
                        mSessoRadio = 0;
                        RaiseNotifyPropertyChanged("SessoRadio");

                    }

                    // These are separate if statements rather than else-if, but value is compared
                    // with distinct constants, so at most one branch runs.
                    if (value == 1)
                    {
                        RaiseNotifyPropertyChanging("SessoRadio");
                        // Example: going from 0 to 1 fires SessoRadio changing, then Sesso
                        // changing and changed as Sesso becomes M (unless it already was M), then
                        // SessoRadio changed.
                        Sesso = "M";
                        mSessoRadio = 1;
                        RaiseNotifyPropertyChanged("SessoRadio");
                    }

                    if (value == 2)
                    {
                        RaiseNotifyPropertyChanging("SessoRadio");
                        // If Sesso was already set to F directly, this assignment is silent, and
                        // only the SessoRadio pair fires.
                        Sesso = "F";
                        mSessoRadio = 2;
                        RaiseNotifyPropertyChanged("SessoRadio");
                    }
                }
            }
        }

        /// <summary>
        /// An independent flag. Setting it does not check Percipiente, ReverseCharge or any other
        /// property.
        /// </summary>
        [DataMember()]
        [Column(Name = "GeneraAutofattura")]
        public Boolean GeneraAutofattura
        {
            get
            {
                return mGeneraAutofattura;
            }
            set
            {
                if (mGeneraAutofattura != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAutofattura");
                    mGeneraAutofattura = value;
                    RaiseNotifyPropertyChanged("GeneraAutofattura");
                }
            }
        }

        [DataMember()]
        [Column(Name = "NoSoggettoSplitPayment")]
        public Boolean NoSoggettoSplitPayment
        {
            get
            {
                return mNoSoggettoSplitPayment;
            }
            set
            {
                if (mNoSoggettoSplitPayment != value)
                {
                    RaiseNotifyPropertyChanging("NoSoggettoSplitPayment");
                    mNoSoggettoSplitPayment = value;
                    RaiseNotifyPropertyChanged("NoSoggettoSplitPayment");
                }
            }
        }

        /// <summary>
        /// A direct write here leaves SessoRadio as it was, so writing "M" does not move the radio
        /// value to 1. A value other than "", "M" or "F" has no radio counterpart.
        /// </summary>
        [DataMember()]
        [Column(Name = "Sesso")]
        public string Sesso
        {
            get
            {
                return mSesso;
            }
            set
            {
                if (mSesso != value)
                {
                    RaiseNotifyPropertyChanging("Sesso");
                    mSesso = value;
                    RaiseNotifyPropertyChanged("Sesso");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodClasseQualificazione")]
        public string ClasseQualificazione
        {
            get
            {
                return mClasseQualificazione;
            }
            set
            {
                if (mClasseQualificazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseQualificazione");
                    mClasseQualificazione = value;
                    RaiseNotifyPropertyChanged("ClasseQualificazione");
                }
            }
        }

        /// <summary>
        /// Free text under CodRegime, with no StringLen or other limit declared on it.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodRegime")]
        public string CodRegime
        {
            get
            {
                return mCodRegime;
            }
            set
            {
                if (mCodRegime != value)
                {
                    RaiseNotifyPropertyChanging("CodRegime");
                    mCodRegime = value;
                    RaiseNotifyPropertyChanged("CodRegime");
                }
            }
        }

        /// <summary>
        /// Plain text only; nothing in this class builds or reads XML from it.
        /// </summary>
        [DataMember()]
        [Column(Name = "CausaleSepaXML")]
        public String CausaleSepaXML
        {
            get
            {
                return mCausaleSepaXML;
            }
            set
            {
                if (mCausaleSepaXML != value)
                {
                    RaiseNotifyPropertyChanging("CausaleSepaXML");
                    mCausaleSepaXML = value;
                    RaiseNotifyPropertyChanged("CausaleSepaXML");
                }
            }
        }

        /// <summary>
        /// This is the only member here marked NoTemplate. It still keeps its DataMember and Column
        /// attributes like the rest.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "DataUltimoAggiornamentoQualita")]
        public DateTime DataUltimoAggiornamentoQualita
        {
            get
            {
                return mDataUltimoAggiornamentoQualita;
            }
            set
            {
                if (mDataUltimoAggiornamentoQualita != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimoAggiornamentoQualita");
                    mDataUltimoAggiornamentoQualita = value;
                    RaiseNotifyPropertyChanged("DataUltimoAggiornamentoQualita");
                }
            }
        }


        /// <summary>
        /// The two signer codes are set independently. Nothing here stops both from holding the
        /// same code or requires the first to be filled before the second.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodFirmatarioSignBook1")]
        public string CodFirmatarioSignBook1
        {
            get
            {
                return mCodFirmatarioSignBook1;
            }
            set
            {
                if (mCodFirmatarioSignBook1 != value)
                {
                    RaiseNotifyPropertyChanging("CodFirmatarioSignBook1");
                    mCodFirmatarioSignBook1 = value;
                    RaiseNotifyPropertyChanged("CodFirmatarioSignBook1");
                }
            }
        }
        /// <summary>
        /// Same pattern as the first signer code, stored under column CodFirmatarioSignBook2.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodFirmatarioSignBook2")]
        public string CodFirmatarioSignBook2
        {
            get
            {
                return mCodFirmatarioSignBook2;
            }
            set
            {
                if (mCodFirmatarioSignBook2 != value)
                {
                    RaiseNotifyPropertyChanging("CodFirmatarioSignBook2");
                    mCodFirmatarioSignBook2 = value;
                    RaiseNotifyPropertyChanged("CodFirmatarioSignBook2");
                }
            }
        }


        /// <summary>
        /// Serialized and notifying, but unlike its neighbours it has no Column attribute. It is
        /// therefore not tied to a column through this class.
        /// </summary>
        [DataMember()]
        public bool GerarchiaCategorieClassificazioniFornitori
        {
            get
            {
                return mGerarchiaCategorieClassificazioniFornitori;
            }
            set
            {
                if (mGerarchiaCategorieClassificazioniFornitori != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaCategorieClassificazioniFornitori");
                    mGerarchiaCategorieClassificazioniFornitori = value;
                    RaiseNotifyPropertyChanged("GerarchiaCategorieClassificazioniFornitori");
                }
            }
        }

        /// <summary>
        /// The three classification codes are stored independently. No setter checks that they form
        /// a consistent chain, or clears the lower levels when a higher one changes.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatClassificazioniFornitoriMacro")]
        public string CodCatClassificazioniFornitoriMacro
        {
            get
            {
                return mCodCatClassificazioniFornitoriMacro;
            }
            set
            {
                if (mCodCatClassificazioniFornitoriMacro != value)
                {
                    RaiseNotifyPropertyChanging("CodCatClassificazioniFornitoriMacro");
                    mCodCatClassificazioniFornitoriMacro = value;
                    RaiseNotifyPropertyChanged("CodCatClassificazioniFornitoriMacro");
                }
            }
        }

        /// <summary>
        /// The middle level of the classification. Changing it fires only its own notifications,
        /// and Macro and Sotto stay as they were.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatClassificazioniFornitori")]
        public string CodCatClassificazioniFornitori
        {
            get
            {
                return mCodCatClassificazioniFornitori;
            }
            set
            {
                if (mCodCatClassificazioniFornitori != value)
                {
                    RaiseNotifyPropertyChanging("CodCatClassificazioniFornitori");
                    mCodCatClassificazioniFornitori = value;
                    RaiseNotifyPropertyChanged("CodCatClassificazioniFornitori");
                }
            }
        }

        /// <summary>
        /// The lowest level. It can be set while Macro and the middle level are still null, since
        /// no setter reads the others.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatClassificazioniFornitoriSotto")]
        public string CodCatClassificazioniFornitoriSotto
        {
            get
            {
                return mCodCatClassificazioniFornitoriSotto;
            }
            set
            {
                if (mCodCatClassificazioniFornitoriSotto != value)
                {
                    RaiseNotifyPropertyChanging("CodCatClassificazioniFornitoriSotto");
                    mCodCatClassificazioniFornitoriSotto = value;
                    RaiseNotifyPropertyChanged("CodCatClassificazioniFornitoriSotto");
                }
            }
        }



        /// <summary>
        /// This is an auto-property, so it has no Column mapping and raises no change
        /// notifications. Only the data contract carries it, and bound listeners are not told when
        /// it is written.
        /// </summary>
        [DataMember()]
        public Boolean AziendaSoggettaSplitPaymentPassivo
        {
            get;
            set;
        }


        #endregion PROPERTIES
    }
}
