/*
 * Holds the shared master data of an operational product card and checks it for consistency before
 * use. Each column-mapped property pairs a private field with a setter that, only when the new
 * value differs, calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged. Plain auto-properties carry company settings, such as how many sales
 * and purchase discounts are allowed and whether a variable conversion factor is enabled, plus
 * status flags; they raise no notifications. OnIsValid reads those settings next to the stored
 * values, the language rows and the service-link rows, and adds an error item to the given
 * MessageList for each rule broken. The settings therefore have to be filled before OnIsValid
 * runs, or its checks run against defaults such as zero and false.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Abstract, so only derived card types are created. Under the data contract only members
    /// marked DataMember are serialized, which leaves EsempioConversione and the private fields out
    /// of the serialized form.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnagraficaProdottiOperativiEntity : AbstractCardEntity
    {
        #region Fields

        /// <summary>
        /// Backing fields are private, so derived classes reach them only through the properties,
        /// and every change made that way goes through the paired changing and changed calls.
        /// </summary>
        private string mArticolo;
        private bool mNoMagazzino;
        private bool mEscludiDaGiornaleMagazzino;
        private string mUnitaMisuraBase;
        private string mUnitaMisuraAcquisti;
        private string mUnitaMisuraVendite;
        private string mUnitaMisuraInventario;
        private string mCategoriaValorizzazione;
        private string mCategoriaProvvigioni;
        private string mCategoriaScontoCliente;
        private string mCategoriaScontoFornitore;
        private string mCausaleAnaliticaCommesseAcquisti;
        private string mCausaleAnaliticaCommesseVendite;
        private string mCentroCostoAcquisti;
        private string mCentroCostoVendite;
        private string mContoAcquisti;
        private string mContoAnaliticaCommesseAcquisti;
        private string mContoAnaliticaCentriCostoAcquisti;
        private string mContoAnaliticaCentriCostoVendite;
        private string mContoAnaliticaCommmesseVendite;
        private string mContoVendite;
        private string mIva;
        private string mSottocentroCostoAcquisti;
        private string mSottocentroCostoVendite;
        private string mCategoriaStatistica;
        /// <summary>
        /// Decimal fields start at 0m. OnIsValid treats 0 in the four discount percentages of each
        /// side as "no discount", so an untouched slot never breaks a discount-count rule.
        /// </summary>
        private decimal mCostoAcquisto;
        private decimal mCostoStandard;
        private string mDescrizione;
        private bool mEsplodiNoteInAutomatico;
        /// <summary>
        /// Starts at DateTime.MinValue until something assigns it; no code here gives it another
        /// default.
        /// </summary>
        private DateTime mFineValidita;
        private string mLavorazioneEsterna;
        private string mLavorazioneInterna;
        private bool mNonStampareNoteEsplose;
        private decimal mPercentualeScontoVendite1;
        private decimal mScontoAValoreVendite;
        private decimal mScontoAValoreAcquisti;
        private decimal mPercentualeScontoAcquisti1;
        private decimal mPercentualeScontoVendite2;
        private decimal mPercentualeScontoAcquisti2;
        private decimal mPercentualeScontoVendite3;
        private decimal mPercentualeScontoAcquisti3;
        private decimal mPercentualeScontoVendite4;
        private decimal mPercentualeScontoAcquisti4;
        private decimal mPrezzoVendita;
        /// <summary>
        /// An enum field starts at the member whose underlying value is 0, whichever that is, until
        /// loaded or assigned.
        /// </summary>
        private TipoArticolo mTipoArticolo;
        /// <summary>
        /// Both supplier identifiers start at 0 and are not range-checked in this class.
        /// </summary>
        private int mFornitore;
        private int mUltimoFornitore;
        private bool mFattoreConversioneVariabile;
        private string mCodLineaProdotto;
        private TipoServizioPrepagato mTipoServizioPrepagato;
        private string mCodContoPrepagati;
        private string mCodDivisa;
        private string mServizioDetratto;
        private bool mIvaAlMargine;
        private bool mSpesaIvaAlMargine;
        private string mCodIvaAlMargineVen;
        private string mCodIvaAlMargineAcq;
        private string mReparto;
        private bool mSoggettoARitenutaAccontoAttiva;
        private decimal mPercentualeRitenutaAccontoAttiva;
        private bool mEscludidaProvvigioni;
        /// <summary>
        /// Backing field of the one notifying property that has neither a column mapping nor
        /// DataMember, so it is neither stored as a column nor serialized.
        /// </summary>
        private TextItem mEsempioConversione;

        #endregion

        #region Properties

        /// <summary>
        /// CodArt
        /// </summary>
        [ColumnAttribute(Name = "CodArt")]
        [DataMember]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // The inequality test means that assigning the value already held calls neither
                // notification, so reloading identical data produces no change events. For strings
                // the comparison is by content and case-sensitive, and null differs from "":
                // assigning "" to a null field counts as a change.
                if (mArticolo != value)
                {
                    // Changing is raised before the field is written and Changed after, so a
                    // handler that reads the property sees the old value in the first call and the
                    // new value in the second. Swapping the order would hand both handlers the
                    // same value.
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// NoMagazzino
        /// </summary>
        [ColumnAttribute(Name = "NoMagazzino")]
        [DataMember]
        public bool NoMagazzino
        {
            get
            {
                return mNoMagazzino;
            }
            set
            {
                // A bool field starts false, so assigning false to a fresh instance raises
                // nothing; only the first true produces notifications.
                if (mNoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("NoMagazzino");
                    mNoMagazzino = value;
                    RaiseNotifyPropertyChanged("NoMagazzino");
                }
            }
        }

        /// <summary>
        /// EscludiDaGiornaleMagazzino
        /// </summary>
        [ColumnAttribute(Name = "EscludiDaGiornaleMagazzino")]
        [DataMember]
        public bool EscludiDaGiornaleMagazzino
        {
            get
            {
                return mEscludiDaGiornaleMagazzino;
            }
            set
            {
                if (mEscludiDaGiornaleMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("EscludiDaGiornaleMagazzino");
                    mEscludiDaGiornaleMagazzino = value;
                    RaiseNotifyPropertyChanged("EscludiDaGiornaleMagazzino");
                }
            }
        }

        /// <summary>
        /// CodUnMisBase
        /// </summary>
        [ColumnAttribute(Name = "CodUnMisBase")]
        [DataMember]
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                // Units of measure are compared as exact strings, so "pz" and "PZ" count as
                // different and trigger a change. OnIsValid does not compare any of the four unit
                // codes with RigheUnitaMisura.
                if (mUnitaMisuraBase != value)
                {
                    // The name passed here must match the property name exactly, because listeners
                    // that go by name see only this literal; renaming the property means changing
                    // all three occurrences in the setter.
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// CodUnMisAcq
        /// </summary>
        [ColumnAttribute(Name = "CodUnMisAcq")]
        [DataMember]
        public string UnitaMisuraAcquisti
        {
            get
            {
                return mUnitaMisuraAcquisti;
            }
            set
            {
                // The base, purchase, sales and inventory units are stored independently; no code
                // in this class requires them to be equal or related.
                if (mUnitaMisuraAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraAcquisti");
                    mUnitaMisuraAcquisti = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraAcquisti");
                }
            }
        }

        /// <summary>
        /// CodUnMisVend
        /// </summary>
        [ColumnAttribute(Name = "CodUnMisVend")]
        [DataMember]
        public string UnitaMisuraVendite
        {
            get
            {
                return mUnitaMisuraVendite;
            }
            set
            {
                if (mUnitaMisuraVendite != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraVendite");
                    mUnitaMisuraVendite = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraVendite");
                }
            }
        }

        /// <summary>
        /// CodUnMisInv
        /// </summary>
        [ColumnAttribute(Name = "CodUnMisInv")]
        [DataMember]
        public string UnitaMisuraInventario
        {
            get
            {
                return mUnitaMisuraInventario;
            }
            set
            {
                if (mUnitaMisuraInventario != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraInventario");
                    mUnitaMisuraInventario = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraInventario");
                }
            }
        }

        /// <summary>
        /// CodCategoriaVal
        /// </summary>
        [ColumnAttribute(Name = "CodCategoriaVal")]
        [DataMember]
        public string CategoriaValorizzazione
        {
            get
            {
                return mCategoriaValorizzazione;
            }
            set
            {
                // The stored column is CodCategoriaVal while the notification uses the property
                // name, so storage mapping and change listeners use two different names for the
                // same value.
                if (mCategoriaValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaValorizzazione");
                    mCategoriaValorizzazione = value;
                    RaiseNotifyPropertyChanged("CategoriaValorizzazione");
                }
            }
        }

        /// <summary>
        /// CodCatProvvArt
        /// </summary>
        [ColumnAttribute(Name = "CodCatProvvArt")]
        [DataMember]
        public string CategoriaProvvigioni
        {
            get
            {
                return mCategoriaProvvigioni;
            }
            set
            {
                if (mCategoriaProvvigioni != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaProvvigioni");
                    mCategoriaProvvigioni = value;
                    RaiseNotifyPropertyChanged("CategoriaProvvigioni");
                }
            }
        }

        /// <summary>
        /// CodCatScontoArt
        /// </summary>
        [ColumnAttribute(Name = "CodCatScontoArt")]
        [DataMember]
        public string CategoriaScontoCliente
        {
            get
            {
                return mCategoriaScontoCliente;
            }
            set
            {
                if (mCategoriaScontoCliente != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaScontoCliente");
                    mCategoriaScontoCliente = value;
                    RaiseNotifyPropertyChanged("CategoriaScontoCliente");
                }
            }
        }

        /// <summary>
        /// CodCatScontoArtFornitore
        /// </summary>
        [ColumnAttribute(Name = "CodCatScontoArtFornitore")]
        [DataMember]
        public string CategoriaScontoFornitore
        {
            get
            {
                return mCategoriaScontoFornitore;
            }
            set
            {
                if (mCategoriaScontoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaScontoFornitore");
                    mCategoriaScontoFornitore = value;
                    RaiseNotifyPropertyChanged("CategoriaScontoFornitore");
                }
            }
        }

        /// <summary>
        /// CodCausaleANAAcqComDefault
        /// </summary>
        [ColumnAttribute(Name = "CodCausaleANAAcqComDefault")]
        [DataMember]
        public string CausaleAnaliticaCommesseAcquisti
        {
            get
            {
                return mCausaleAnaliticaCommesseAcquisti;
            }
            set
            {
                // Purchase and sales defaults, such as this causal code and its sales twin, are
                // separate fields; nothing here copies one into the other or checks that both are
                // filled.
                if (mCausaleAnaliticaCommesseAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommesseAcquisti");
                    mCausaleAnaliticaCommesseAcquisti = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommesseAcquisti");
                }
            }
        }

        /// <summary>
        /// CodCausaleANAVenComDefault
        /// </summary>
        [ColumnAttribute(Name = "CodCausaleANAVenComDefault")]
        [DataMember]
        public string CausaleAnaliticaCommesseVendite
        {
            get
            {
                return mCausaleAnaliticaCommesseVendite;
            }
            set
            {
                if (mCausaleAnaliticaCommesseVendite != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommesseVendite");
                    mCausaleAnaliticaCommesseVendite = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommesseVendite");
                }
            }
        }

        /// <summary>
        /// CodCDCAcq
        /// </summary>
        [ColumnAttribute(Name = "CodCDCAcq")]
        [DataMember]
        public string CentroCostoAcquisti
        {
            get
            {
                return mCentroCostoAcquisti;
            }
            set
            {
                // Cost centre and sub-centre codes are independent strings; OnIsValid does not
                // require a sub-centre to go with a centre.
                if (mCentroCostoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("CentroCostoAcquisti");
                    mCentroCostoAcquisti = value;
                    RaiseNotifyPropertyChanged("CentroCostoAcquisti");
                }
            }
        }

        /// <summary>
        /// CodCDCVen
        /// </summary>
        [ColumnAttribute(Name = "CodCDCVen")]
        [DataMember]
        public string CentroCostoVendite
        {
            get
            {
                return mCentroCostoVendite;
            }
            set
            {
                if (mCentroCostoVendite != value)
                {
                    RaiseNotifyPropertyChanging("CentroCostoVendite");
                    mCentroCostoVendite = value;
                    RaiseNotifyPropertyChanged("CentroCostoVendite");
                }
            }
        }

        /// <summary>
        /// CodContoAcq
        /// </summary>
        [ColumnAttribute(Name = "CodContoAcq")]
        [DataMember]
        public string ContoAcquisti
        {
            get
            {
                return mContoAcquisti;
            }
            set
            {
                if (mContoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ContoAcquisti");
                    mContoAcquisti = value;
                    RaiseNotifyPropertyChanged("ContoAcquisti");
                }
            }
        }

        /// <summary>
        /// CodContoANAAcqComDefault
        /// </summary>
        [ColumnAttribute(Name = "CodContoANAAcqComDefault")]
        [DataMember]
        public string ContoAnaliticaCommesseAcquisti
        {
            get
            {
                return mContoAnaliticaCommesseAcquisti;
            }
            set
            {
                if (mContoAnaliticaCommesseAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticaCommesseAcquisti");
                    mContoAnaliticaCommesseAcquisti = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticaCommesseAcquisti");
                }
            }
        }

        /// <summary>
        /// CodContoANACdcAcq
        /// </summary>
        [ColumnAttribute(Name = "CodContoANACdcAcq")]
        [DataMember]
        public string ContoAnaliticaCentriCostoAcquisti
        {
            get
            {
                return mContoAnaliticaCentriCostoAcquisti;
            }
            set
            {
                if (mContoAnaliticaCentriCostoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticaCentriCostoAcquisti");
                    mContoAnaliticaCentriCostoAcquisti = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticaCentriCostoAcquisti");
                }
            }
        }

        /// <summary>
        /// CodContoANACdcVen
        /// </summary>
        [ColumnAttribute(Name = "CodContoANACdcVen")]
        [DataMember]
        public string ContoAnaliticaCentriCostoVendite
        {
            get
            {
                return mContoAnaliticaCentriCostoVendite;
            }
            set
            {
                if (mContoAnaliticaCentriCostoVendite != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticaCentriCostoVendite");
                    mContoAnaliticaCentriCostoVendite = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticaCentriCostoVendite");
                }
            }
        }

        /// <summary>
        /// CodContoANAVenComDefault
        /// </summary>
        [ColumnAttribute(Name = "CodContoANAVenComDefault")]
        [DataMember]
        public string ContoAnaliticaCommmesseVendite
        {
            // The notification literal repeats this property's exact spelling,
            // ContoAnaliticaCommmesseVendite; a rename has to change the property, the field and
            // this literal together.
            get
            {
                return mContoAnaliticaCommmesseVendite;
            }
            set
            {
                if (mContoAnaliticaCommmesseVendite != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticaCommmesseVendite");
                    mContoAnaliticaCommmesseVendite = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticaCommmesseVendite");
                }
            }
        }

        /// <summary>
        /// CodContoVend
        /// </summary>
        [ColumnAttribute(Name = "CodContoVend")]
        [DataMember]
        public string ContoVendite
        {
            get
            {
                return mContoVendite;
            }
            set
            {
                if (mContoVendite != value)
                {
                    RaiseNotifyPropertyChanging("ContoVendite");
                    mContoVendite = value;
                    RaiseNotifyPropertyChanged("ContoVendite");
                }
            }
        }

        /// <summary>
        /// CodIva
        /// </summary>
        [ColumnAttribute(Name = "CodIva")]
        [DataMember]
        public string Iva
        {
            get
            {
                return mIva;
            }
            set
            {
                // The ordinary VAT code is stored separately from the two margin-VAT codes further
                // down, and no rule in OnIsValid links them.
                if (mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// CodSottoCDCAcq
        /// </summary>
        [ColumnAttribute(Name = "CodSottoCDCAcq")]
        [DataMember]
        public string SottocentroCostoAcquisti
        {
            get
            {
                return mSottocentroCostoAcquisti;
            }
            set
            {
                if (mSottocentroCostoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroCostoAcquisti");
                    mSottocentroCostoAcquisti = value;
                    RaiseNotifyPropertyChanged("SottocentroCostoAcquisti");
                }
            }
        }

        /// <summary>
        /// CodSottoCDCVen
        /// </summary>
        [ColumnAttribute(Name = "CodSottoCDCVen")]
        [DataMember]
        public string SottocentroCostoVendite
        {
            get
            {
                return mSottocentroCostoVendite;
            }
            set
            {
                if (mSottocentroCostoVendite != value)
                {
                    RaiseNotifyPropertyChanging("SottocentroCostoVendite");
                    mSottocentroCostoVendite = value;
                    RaiseNotifyPropertyChanged("SottocentroCostoVendite");
                }
            }
        }

        /// <summary>
        /// CodStat
        /// </summary>
        [ColumnAttribute(Name = "CodStat")]
        [DataMember]
        public string CategoriaStatistica
        {
            get
            {
                return mCategoriaStatistica;
            }
            set
            {
                if (mCategoriaStatistica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaStatistica");
                    mCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        /// <summary>
        /// CostoAcquisto
        /// </summary>
        [ColumnAttribute(Name = "CostoAcquisto")]
        [DataMember]
        public decimal CostoAcquisto
        {
            get
            {
                return mCostoAcquisto;
            }
            set
            {
                // Decimal equality ignores trailing zeros, so assigning 12.50m while 12.5m is held
                // compares equal: no notification fires and the field keeps the old scale, 12.5.
                if (mCostoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("CostoAcquisto");
                    mCostoAcquisto = value;
                    RaiseNotifyPropertyChanged("CostoAcquisto");
                }
            }
        }

        /// <summary>
        /// CostoStandard
        /// </summary>
        [ColumnAttribute(Name = "CostoStandard")]
        [DataMember]
        public decimal CostoStandard
        {
            get
            {
                return mCostoStandard;
            }
            set
            {
                if (mCostoStandard != value)
                {
                    RaiseNotifyPropertyChanging("CostoStandard");
                    mCostoStandard = value;
                    RaiseNotifyPropertyChanged("CostoStandard");
                }
            }
        }

        /// <summary>
        /// Descrizione
        /// </summary>
        [ColumnAttribute(Name = "Descrizione")]
        [RequiredAttribute(Title = "Descrizione")]
        [DataMember]
        public string Descrizione
        {
            // Descrizione is the only property here marked RequiredAttribute; OnIsValid does not
            // test it, so an empty description gets through this method.
            get
            {
                return mDescrizione;
            }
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

        /// <summary>
        /// EsplodiNoteInAutomatico
        /// </summary>
        [ColumnAttribute(Name = "EsplodiNoteInAutomatico")]
        [DataMember]
        public bool EsplodiNoteInAutomatico
        {
            get
            {
                return mEsplodiNoteInAutomatico;
            }
            set
            {
                // OnIsValid ties this flag to NonStampareNoteEsplose, but the setter does not:
                // clearing this flag while the other is true is accepted and only reported at
                // validation.
                if (mEsplodiNoteInAutomatico != value)
                {
                    RaiseNotifyPropertyChanging("EsplodiNoteInAutomatico");
                    mEsplodiNoteInAutomatico = value;
                    RaiseNotifyPropertyChanged("EsplodiNoteInAutomatico");
                }
            }
        }

        /// <summary>
        /// FineValidita
        /// </summary>
        [ColumnAttribute(Name = "FineValidita")]
        [DataMember]
        public DateTime FineValidita
        {
            get
            {
                return mFineValidita;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as unchanged and is not stored. AbilitaDataFineValidita is not read
                // anywhere in this class, so no date rule depends on it here.
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// LavEsterna
        /// </summary>
        [ColumnAttribute(Name = "LavEsterna")]
        [DataMember]
        public string LavorazioneEsterna
        {
            get
            {
                return mLavorazioneEsterna;
            }
            set
            {
                if (mLavorazioneEsterna != value)
                {
                    RaiseNotifyPropertyChanging("LavorazioneEsterna");
                    mLavorazioneEsterna = value;
                    RaiseNotifyPropertyChanged("LavorazioneEsterna");
                }
            }
        }

        /// <summary>
        /// LavInterna
        /// </summary>
        [ColumnAttribute(Name = "LavInterna")]
        [DataMember]
        public string LavorazioneInterna
        {
            get
            {
                return mLavorazioneInterna;
            }
            set
            {
                if (mLavorazioneInterna != value)
                {
                    RaiseNotifyPropertyChanging("LavorazioneInterna");
                    mLavorazioneInterna = value;
                    RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }
        }

        /// <summary>
        /// NonStampareNoteEsplose
        /// </summary>
        [ColumnAttribute(Name = "NonStampareNoteEsplose")]
        [DataMember]
        public bool NonStampareNoteEsplose
        {
            get
            {
                return mNonStampareNoteEsplose;
            }
            set
            {
                // Setting this true while EsplodiNoteInAutomatico is false is stored without
                // complaint; OnIsValid is where that pair is rejected.
                if (mNonStampareNoteEsplose != value)
                {
                    RaiseNotifyPropertyChanging("NonStampareNoteEsplose");
                    mNonStampareNoteEsplose = value;
                    RaiseNotifyPropertyChanged("NonStampareNoteEsplose");
                }
            }
        }

        /// <summary>
        /// PercSconto1
        /// </summary>
        [ColumnAttribute(Name = "PercSconto1")]
        [DataMember]
        public decimal PercentualeScontoVendite1
        {
            get
            {
                return mPercentualeScontoVendite1;
            }
            set
            {
                // Sales discount 1 is never limited by OnIsValid, because even the smallest
                // allowed count, 1, leaves slot 1 open.
                if (mPercentualeScontoVendite1 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoVendite1");
                    mPercentualeScontoVendite1 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoVendite1");
                }
            }
        }

        /// <summary>
        /// ScontoAValore
        /// </summary>
        [ColumnAttribute(Name = "ScontoAValore")]
        [DataMember]
        public decimal ScontoAValoreVendite
        {
            get
            {
                return mScontoAValoreVendite;
            }
            set
            {
                // The fixed-amount discounts, sales and purchase, do not count toward
                // NumeroScontiVendite or NumeroScontiAcquisti; only the four percentage slots of
                // each side are checked.
                if (mScontoAValoreVendite != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValoreVendite");
                    mScontoAValoreVendite = value;
                    RaiseNotifyPropertyChanged("ScontoAValoreVendite");
                }
            }
        }

        /// <summary>
        /// ScontoAValoreAcq
        /// </summary>
        [ColumnAttribute(Name = "ScontoAValoreAcq")]
        [DataMember]
        public decimal ScontoAValoreAcquisti
        {
            get
            {
                return mScontoAValoreAcquisti;
            }
            set
            {
                if (mScontoAValoreAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ScontoAValoreAcquisti");
                    mScontoAValoreAcquisti = value;
                    RaiseNotifyPropertyChanged("ScontoAValoreAcquisti");
                }
            }
        }

        /// <summary>
        /// PercSconto1Acq
        /// </summary>
        [ColumnAttribute(Name = "PercSconto1Acq")]
        [DataMember]
        public decimal PercentualeScontoAcquisti1
        {
            get
            {
                return mPercentualeScontoAcquisti1;
            }
            set
            {
                if (mPercentualeScontoAcquisti1 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoAcquisti1");
                    mPercentualeScontoAcquisti1 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoAcquisti1");
                }
            }
        }

        /// <summary>
        /// PercSconto2
        /// </summary>
        [ColumnAttribute(Name = "PercSconto2")]
        [DataMember]
        public decimal PercentualeScontoVendite2
        {
            get
            {
                return mPercentualeScontoVendite2;
            }
            set
            {
                // Sales discount 2 is rejected only when NumeroScontiVendite is exactly 1 and this
                // value is non-zero.
                if (mPercentualeScontoVendite2 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoVendite2");
                    mPercentualeScontoVendite2 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoVendite2");
                }
            }
        }

        /// <summary>
        /// PercSconto2Acq
        /// </summary>
        [ColumnAttribute(Name = "PercSconto2Acq")]
        [DataMember]
        public decimal PercentualeScontoAcquisti2
        {
            get
            {
                return mPercentualeScontoAcquisti2;
            }
            set
            {
                if (mPercentualeScontoAcquisti2 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoAcquisti2");
                    mPercentualeScontoAcquisti2 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoAcquisti2");
                }
            }
        }

        /// <summary>
        /// PercSconto3
        /// </summary>
        [ColumnAttribute(Name = "PercSconto3")]
        [DataMember]
        public decimal PercentualeScontoVendite3 
        {
            get
            {
                return mPercentualeScontoVendite3;
            }
            set
            {
                // Sales discount 3 is rejected when NumeroScontiVendite is 1 or 2 and this value
                // is non-zero.
                if (mPercentualeScontoVendite3 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoVendite3");
                    mPercentualeScontoVendite3 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoVendite3");
                }
            }
        }

        /// <summary>
        /// PercSconto3Acq
        /// </summary>
        [ColumnAttribute(Name = "PercSconto3Acq")]
        [DataMember]
        public decimal PercentualeScontoAcquisti3
        {
            get
            {
                return mPercentualeScontoAcquisti3;
            }
            set
            {
                if (mPercentualeScontoAcquisti3 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoAcquisti3");
                    mPercentualeScontoAcquisti3 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoAcquisti3");
                }
            }
        }

        /// <summary>
        /// PercSconto4
        /// </summary>
        [ColumnAttribute(Name = "PercSconto4")]
        [DataMember]
        public decimal PercentualeScontoVendite4
        {
            get
            {
                return mPercentualeScontoVendite4;
            }
            set
            {
                // Sales discount 4 is rejected whenever NumeroScontiVendite is 1, 2 or 3 and this
                // value is non-zero; with 0, 4 or any other count it is not checked.
                if (mPercentualeScontoVendite4 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoVendite4");
                    mPercentualeScontoVendite4 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoVendite4");
                }
            }
        }

        /// <summary>
        /// PercSconto4Acq
        /// </summary>
        [ColumnAttribute(Name = "PercSconto4Acq")]
        [DataMember]
        public decimal PercentualeScontoAcquisti4
        {
            get
            {
                return mPercentualeScontoAcquisti4;
            }
            set
            {
                // Purchase discount 4 follows the same rule against NumeroScontiAcquisti: rejected
                // for counts 1 to 3 when non-zero.
                if (mPercentualeScontoAcquisti4 != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScontoAcquisti4");
                    mPercentualeScontoAcquisti4 = value;
                    RaiseNotifyPropertyChanged("PercentualeScontoAcquisti4");
                }
            }
        }

        /// <summary>
        /// PrezzoVendita
        /// </summary>
        [ColumnAttribute(Name = "PrezzoVendita")]
        [DataMember]
        public decimal PrezzoVendita
        {
            get
            {
                return mPrezzoVendita;
            }
            set
            {
                // Sale price is stored as given; no sign or range check applies here or in
                // OnIsValid.
                if (mPrezzoVendita != value)
                {
                    RaiseNotifyPropertyChanging("PrezzoVendita");
                    mPrezzoVendita = value;
                    RaiseNotifyPropertyChanged("PrezzoVendita");
                }
            }
        }

        /// <summary>
        /// TipoArticolo
        /// </summary>
        [ColumnAttribute(Name = "TipoArticolo")]
        [DataMember]
        public TipoArticolo TipoArticolo
        {
            get
            {
                return mTipoArticolo;
            }
            set
            {
                // The article type decides which service-link checks OnIsValid runs: Servizio and
                // Prodotto each have a branch, and any other value skips the link checks.
                if (mTipoArticolo != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticolo");
                    mTipoArticolo = value;
                    RaiseNotifyPropertyChanged("TipoArticolo");
                }
            }
        }

        /// <summary>
        /// IdFornitore
        /// </summary>
        [ColumnAttribute(Name = "IdFornitore")]
        [DataMember]
        public int Fornitore
        {
            get
            {
                return mFornitore;
            }
            set
            {
                // The supplier is held as an integer identifier, 0 when unset; OnIsValid does not
                // require it.
                if (mFornitore != value)
                {
                    RaiseNotifyPropertyChanging("Fornitore");
                    mFornitore = value;
                    RaiseNotifyPropertyChanged("Fornitore");
                }
            }
        }

        /// <summary>
        /// IdUltFornitore
        /// </summary>
        [ColumnAttribute(Name = "IdUltFornitore")]
        [IgnorePropertyInXML]
        [NoTemplateAttribute]
        [DataMember]
        public int UltimoFornitore
        {
            // Unlike Fornitore, this property also carries the IgnorePropertyInXML and
            // NoTemplateAttribute markers; its getter and setter otherwise work like the others.
            get
            {
                return mUltimoFornitore;
            }
            set
            {
                if (mUltimoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("UltimoFornitore");
                    mUltimoFornitore = value;
                    RaiseNotifyPropertyChanged("UltimoFornitore");
                }
            }
        }

        /// <summary>
        /// FattoreConversioneVariabile
        /// </summary>
        [ColumnAttribute(Name = "FattoreConversioneVariabile")]
        [DataMember]
        public bool FattoreConversioneVariabile
        {
            get
            {
                return mFattoreConversioneVariabile;
            }
            set
            {
                // The setter accepts true even when AbilitaFattoreConversioneVariabile is false;
                // that combination is caught only by OnIsValid.
                if (mFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
                    mFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// CodLineaProdotto
        /// </summary>
        [ColumnAttribute(Name = "CodLineaProdotto")]
        [DataMember]
        public string CodLineaProdotto
        {
            get
            {
                return mCodLineaProdotto;
            }
            set
            {
                if (mCodLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("CodLineaProdotto");
                    mCodLineaProdotto = value;
                    RaiseNotifyPropertyChanged("CodLineaProdotto");
                }
            }
        }

        /// <summary>
        /// TipoServizioPrepagato
        /// </summary>
        [ColumnAttribute(Name = "TipoServizioPrepagato")]
        [DataMember]
        public TipoServizioPrepagato TipoServizioPrepagato
        {
            get
            {
                return mTipoServizioPrepagato;
            }
            set
            {
                // For a Servizio, any value other than Nessuno switches OnIsValid from checking
                // link rows for duplicates to checking that a deducted service comes with a
                // currency.
                if (mTipoServizioPrepagato != value)
                {
                    RaiseNotifyPropertyChanging("TipoServizioPrepagato");
                    mTipoServizioPrepagato = value;
                    RaiseNotifyPropertyChanged("TipoServizioPrepagato");
                }
            }
        }

        /// <summary>
        /// CodContoPrepagato
        /// </summary>
        [ColumnAttribute(Name = "CodContoPrepagato")]
        [DataMember]
        public string CodContoPrepagati
        {
            get
            {
                return mCodContoPrepagati;
            }
            set
            {
                if (mCodContoPrepagati != value)
                {
                    RaiseNotifyPropertyChanging("CodContoPrepagati");
                    mCodContoPrepagati = value;
                    RaiseNotifyPropertyChanged("CodContoPrepagati");
                }
            }
        }

        /// <summary>
        /// CodDivisa
        /// </summary>
        [ColumnAttribute(Name = "CodDivisa")]
        [DataMember]
        public string CodDivisa
        {
            get
            {
                return mCodDivisa;
            }
            set
            {
                // OnIsValid uses IsNullOrWhiteSpace, so a currency of "  " is stored by this
                // setter but treated as missing during validation.
                if (mCodDivisa != value)
                {
                    RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }

        /// <summary>
        /// ServizioDetratto
        /// </summary>
        [ColumnAttribute(Name = "ServizioDetratto")]
        [DataMember]
        public string ServizioDetratto
        {
            get
            {
                return mServizioDetratto;
            }
            set
            {
                // For a prepaid Servizio, a non-blank value here without a non-blank CodDivisa
                // produces an error; for example ServizioDetratto "S1" with CodDivisa null fails.
                if (mServizioDetratto != value)
                {
                    RaiseNotifyPropertyChanging("ServizioDetratto");
                    mServizioDetratto = value;
                    RaiseNotifyPropertyChanged("ServizioDetratto");
                }
            }
        }

        /// <summary>
        /// IvaAlMargine
        /// </summary>
        [ColumnAttribute(Name = "IvaAlMargine")]
        [DataMember]
        public bool IvaAlMargine
        {
            get
            {
                return mIvaAlMargine;
            }
            set
            {
                // The margin-VAT flags and codes are independent; no code in this class requires a
                // margin code when either flag is set.
                if (mIvaAlMargine != value)
                {
                    RaiseNotifyPropertyChanging("IvaAlMargine");
                    mIvaAlMargine = value;
                    RaiseNotifyPropertyChanged("IvaAlMargine");
                }
            }
        }

        /// <summary>
        /// SpesaIvaAlMargine
        /// </summary>
        [ColumnAttribute(Name = "SpesaIvaAlMargine")]
        [DataMember]
        public bool SpesaIvaAlMargine
        {
            get
            {
                return mSpesaIvaAlMargine;
            }
            set
            {
                if (mSpesaIvaAlMargine != value)
                {
                    RaiseNotifyPropertyChanging("SpesaIvaAlMargine");
                    mSpesaIvaAlMargine = value;
                    RaiseNotifyPropertyChanged("SpesaIvaAlMargine");
                }
            }
        }

        /// <summary>
        /// CodIvaAlMargineVen
        /// </summary>
        [ColumnAttribute(Name = "CodIvaAlMargineVen")]
        [DataMember]
        public string CodIvaAlMargineVen
        {
            get
            {
                return mCodIvaAlMargineVen;
            }
            set
            {
                if (mCodIvaAlMargineVen != value)
                {
                    RaiseNotifyPropertyChanging("CodIvaAlMargineVen");
                    mCodIvaAlMargineVen = value;
                    RaiseNotifyPropertyChanged("CodIvaAlMargineVen");
                }
            }
        }

        /// <summary>
        /// CodIvaAlMargineAcq
        /// </summary>
        [ColumnAttribute(Name = "CodIvaAlMargineAcq")]
        [DataMember]
        public string CodIvaAlMargineAcq
        {
            get
            {
                return mCodIvaAlMargineAcq;
            }
            set
            {
                if (mCodIvaAlMargineAcq != value)
                {
                    RaiseNotifyPropertyChanging("CodIvaAlMargineAcq");
                    mCodIvaAlMargineAcq = value;
                    RaiseNotifyPropertyChanged("CodIvaAlMargineAcq");
                }
            }
        }

        /// <summary>
        /// CodReparto
        /// </summary>
        [ColumnAttribute(Name = "CodReparto")]
        [DataMember]
        public string Reparto
        {
            get
            {
                return mReparto;
            }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// SoggettoARitenutaAccontoAttiva
        /// </summary>
        [ColumnAttribute(Name = "SoggettoARitenutaAccontoAttiva")]
        [DataMember]
        public bool SoggettoARitenutaAccontoAttiva
        {
            get
            {
                return mSoggettoARitenutaAccontoAttiva;
            }
            set
            {
                // This product-level flag is not compared with
                // AziendaSoggettoRitenutaAccontoAttiva or with the percentage below anywhere in
                // this class.
                if (mSoggettoARitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoARitenutaAccontoAttiva");
                    mSoggettoARitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged("SoggettoARitenutaAccontoAttiva");
                }
            }
        }

        /// <summary>
        /// PercentualeRitenutaAccontoAttiva
        /// </summary>
        [ColumnAttribute(Name = "PercentualeRitenutaAccontoAttiva")]
        [DataMember]
        public decimal PercentualeRitenutaAccontoAttiva
        {
            get
            {
                return mPercentualeRitenutaAccontoAttiva;
            }
            set
            {
                // No range is enforced on the withholding percentage; negative values and values
                // above 100 are stored as given.
                if (mPercentualeRitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRitenutaAccontoAttiva");
                    mPercentualeRitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged("PercentualeRitenutaAccontoAttiva");
                }
            }
        }

        /// <summary>
        /// EscludidaProvvigioni
        /// </summary>
        [ColumnAttribute(Name = "EscludidaProvvigioni")]
        [DataMember]
        public bool EscludidaProvvigioni
        {
            get
            {
                return mEscludidaProvvigioni;
            }
            set
            {
                // Stored like the other flags; OnIsValid does not read it.
                if (mEscludidaProvvigioni != value)
                {
                    RaiseNotifyPropertyChanging("EscludidaProvvigioni");
                    mEscludidaProvvigioni = value;
                    RaiseNotifyPropertyChanged("EscludidaProvvigioni");
                }
            }
        }

        /// <summary>
        /// The auto-properties from here on raise no change notifications, unlike the column-mapped
        /// ones, so listeners are not told when they change.
        /// </summary>
        [DataMember]
        public bool AziendaSoggettoRitenutaAccontoAttiva { get; set; }

        /// <summary>
        /// The setter is protected, so code outside the class hierarchy can only set this through
        /// SetParametriAziendaAnalitica.
        /// </summary>
        [DataMember]
        public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; protected set; }

        /// <summary>
        /// Read only by OnIsValid: 1, 2 or 3 caps how many sales percentage slots may be non-zero.
        /// For example, with 2 and PercentualeScontoVendite3 = 5, the "più di due sconti di
        /// vendita" error is added.
        /// </summary>
        [DataMember]
        public int NumeroScontiVendite { get; set; }

        /// <summary>
        /// Same role for purchases: with 1, any non-zero value in purchase slots 2 to 4 adds one
        /// error, regardless of how many slots break the rule.
        /// </summary>
        [DataMember]
        public int NumeroScontiAcquisti { get; set; }

        /// <summary>
        /// Not read anywhere in this class; FineValidita is accepted whatever this flag holds.
        /// </summary>
        [DataMember]
        public bool AbilitaDataFineValidita { get; set; }

        /// <summary>
        /// Must be set before validation: if it is left false, OnIsValid rejects a true
        /// FattoreConversioneVariabile.
        /// </summary>
        [DataMember]
        public bool AbilitaFattoreConversioneVariabile { get; set; }

        /// <summary>
        /// The three movement and initial-state flags are marked NoTemplateAttribute and are not
        /// read in this class.
        /// </summary>
        [DataMember]
        [NoTemplateAttribute]
        public bool ProdottoMovimentato { get; set; }

        [DataMember]
        [NoTemplateAttribute]
        public bool ProdottoMovimentatoProduzione { get; set; }        
        
        [DataMember]
        [NoTemplateAttribute]
        public bool ProdottoInSituazioneIniziale { get; set; }

        /// <summary>
        /// EsempioConversione
        /// </summary>
        public TextItem EsempioConversione
        {
            // Because this property has no DataMember, a value set here does not survive
            // serialization and has to be assigned again on the receiving side.
            get
            {
                return mEsempioConversione;
            }
            set
            {
                // The comparison uses whatever != means for TextItem; when it means reference
                // inequality, a different instance with equal content still counts as a change.
                if (mEsempioConversione != value)
                {
                    RaiseNotifyPropertyChanging("EsempioConversione");
                    mEsempioConversione = value;
                    RaiseNotifyPropertyChanged("EsempioConversione");
                }
            }
        }

        /// <summary>
        /// These listing and duplication members are plain data for callers; no code in this class
        /// reads or sets them.
        /// </summary>
        [DataMember]
        public bool ListiniPresenti { get; set; }
        [DataMember]
        public bool DuplicaListini { get; set; }
        [DataMember]
        public string ProdottoDuplicato { get; set; }
        [DataMember]
        public string DescrizioneOld { get; set; }

        #endregion

        /// <summary>
        /// Each rule that fails adds its own MessageItem to messageList, so one call can report
        /// several errors; a row with no problems adds nothing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // A language repeated on two rows adds the "Lingua già presente" error, one for each
            // check of the RigheLingue collection.
            RigheLingue.CheckDuplicatedValueRule("Lingua", new MessageItem("Lingua già presente", -1, MessageType.Error), messageList);
            // Row rules are collected first and applied together at the CheckValidationRules call;
            // adding a rule after that call would leave it unchecked.
            RowValidations rowValidations = new RowValidations();

            // Fires for a row whose language is null, empty or only whitespace; the row position
            // fills the {0} placeholder of the message.
            rowValidations.Add(new RowValidation<RigaLingueProdotto>
            {
                Predicate = a => string.IsNullOrWhiteSpace(a.Lingua),
                Message = (row, pos) => new MessageItem("Riga {0}: Impostare la lingua", -1, MessageType.Error, pos)
            });
            // Fires only when a language is present, so with the previous rule a row gives at most
            // one of the two messages; for example, a row with language "EN" and a blank short
            // description reports that language in {1}.
            rowValidations.Add(new RowValidation<RigaLingueProdotto>
            {
                Predicate = a => !string.IsNullOrWhiteSpace(a.Lingua) && string.IsNullOrWhiteSpace(a.DescrizioneBreve),
                Message = (row, pos) => new MessageItem("Riga {0}: Impostare la descrizione breve per lingua {1}", -1, MessageType.Error, pos, row.Lingua)
            });
            RigheLingue.CheckValidationRules(rowValidations, messageList);
            
            // No default branch: a count of 0, 4 or any other value leaves all four sales
            // percentages unchecked. Each case adds at most one message however many slots are
            // over the limit.
            switch (NumeroScontiVendite)
            {
                case 1:
                    // Any non-zero slot 2 to 4 breaks a limit of one; for example slots 3 = 0 and
                    // 4 = 2.5 still add the error.
                    if (PercentualeScontoVendite2 != 0 ||
                        PercentualeScontoVendite3 != 0 ||
                        PercentualeScontoVendite4 != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile specificare più di uno sconto di vendita, controllare i Parametri Azienda", -1, MessageType.Error));
                    }
                    break;
                case 2:
                    if (PercentualeScontoVendite3 != 0 ||
                        PercentualeScontoVendite4 != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile specificare più di due sconti di vendita, controllare i Parametri Azienda", -1, MessageType.Error));
                    }
                    break;
                case 3:
                    if (PercentualeScontoVendite4 != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile specificare più di tre sconti di vendita, controllare i Parametri Azienda", -1, MessageType.Error));
                    }
                    break;
            }

            // Purchase limits mirror the sales switch one for one, using NumeroScontiAcquisti and
            // the Acquisti slots.
            switch (NumeroScontiAcquisti)
            {
                case 1:
                    if (PercentualeScontoAcquisti2 != 0 ||
                        PercentualeScontoAcquisti3 != 0 ||
                        PercentualeScontoAcquisti4 != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile specificare più di uno sconto di acquisto, controllare i Parametri Azienda", -1, MessageType.Error));
                    }
                    break;
                case 2:
                    if (PercentualeScontoAcquisti3 != 0 ||
                        PercentualeScontoAcquisti4 != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile specificare più di due sconti di acquisto, controllare i Parametri Azienda", -1, MessageType.Error));
                    }
                    break;
                case 3:
                    if (PercentualeScontoAcquisti4 != 0)
                    {
                        messageList.Add(new MessageItem("Impossibile specificare più di tre sconti di acquisto, controllare i Parametri Azienda", -1, MessageType.Error));
                    }
                    break;
            }

            // Not printing exploded notes needs automatic note explosion on; the other three
            // combinations of these two flags pass.
            if (NonStampareNoteEsplose && !EsplodiNoteInAutomatico)
            {
                messageList.Add(new MessageItem("Impossibile specificare di Non Stampare le Note Esplose se non viene selezionato Esplodi Note in Automatico."
                                                    , -1, MessageType.Error));
            }

            // The setting has to be on before the product flag may be true; with the setting on,
            // either product value passes.
            if (!AbilitaFattoreConversioneVariabile && FattoreConversioneVariabile)
            {
                messageList.Add(new MessageItem("Impossibile abilitare il Fattore di Conversione Variabile se non viene prima abilitato l'opzione nella maschera dei Parametri Azienda."
                                                    , -1, MessageType.Error));
            }

            // The Servizio and Prodotto branches are independent ifs on one enum value, so at most
            // one of them runs in a call.
            if (TipoArticolo == TipoArticolo.Servizio)
            {
                // A prepaid Servizio checks only the currency rule; its link rows are not checked
                // for duplicates on this path.
                if (TipoServizioPrepagato != TipoServizioPrepagato.Nessuno)
                {
                    // Both tests treat whitespace as empty, so ServizioDetratto "X" with CodDivisa
                    // " " adds the error, while a blank ServizioDetratto needs no currency.
                    if (!string.IsNullOrWhiteSpace(ServizioDetratto) && string.IsNullOrWhiteSpace(CodDivisa))
                        messageList.Add(new MessageItem("E' stato indicato un servizio associato senza indicare la relativa divisa.", -1, MessageType.Error));
                }
                else
                {
                    // Count is read directly, so RigheLegamiServizi must be non-null whenever a
                    // non-prepaid Servizio is validated.
                    if (RigheLegamiServizi.Count > 0)
                    {
                        // Link rows may not repeat a prepaid service or a currency; each
                        // duplicated column adds its own error message.
                        RigheLegamiServizi.CheckDuplicatedValueRule("ServizioPrepagato", new MessageItem("Servizio prepagato già presente", -1, MessageType.Error), messageList);
                        RigheLegamiServizi.CheckDuplicatedValueRule("CodDivisa", new MessageItem("Divisa/Valuta già presente", -1, MessageType.Error), messageList);
                    }
                }
            }

            // A Prodotto runs the same two duplicate checks on its link rows, and
            // RigheLegamiServizi must again be non-null because Count is read.
            if(TipoArticolo == TipoArticolo.Prodotto)
            {
                if(RigheLegamiServizi.Count > 0)
                {
                    RigheLegamiServizi.CheckDuplicatedValueRule("ServizioPrepagato", new MessageItem("Servizio prepagato già presente", -1, MessageType.Error), messageList);
                    RigheLegamiServizi.CheckDuplicatedValueRule("CodDivisa", new MessageItem("Divisa/Valuta già presente", -1, MessageType.Error), messageList);
                }
            }
        }

        #region Slave 1N

        /// <summary>
        /// RigheLingue
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaLingueProdotto> RigheLingue { get; set; }

        /// <summary>
        /// RigheNoteProdotto
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaNoteProdotto> RigheNoteProdotto { get; set; }

        /// <summary>
        /// RigheUnitaMisura
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaUnitaMisura> RigheUnitaMisura { get; set; }

        /// <summary>
        /// RigheLegamiServizi
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaLegamiServizi> RigheLegamiServizi { get; set; }

        /// <summary>
        /// DefinizioneVariante
        /// </summary>
        [DataMember]
        public DefinizioneVariante DefinizioneVariante { get; set; }

        #endregion

        /// <summary>
        /// Public entry point for the protected setter; the value is assigned as given, null
        /// included, and no notification is raised.
        /// </summary>
        public void SetParametriAziendaAnalitica(ParametriAziendaAnalitica parametriAziendaAnalitica)
        {
            this.ParametriAziendaAnaliticaEDI = parametriAziendaAnalitica;
        }
    }
}
