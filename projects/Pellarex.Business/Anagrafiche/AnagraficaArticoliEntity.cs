/*
 * Validates an item master record and carries it as a serializable entity whose setters raise
 * change events. Most properties map to a column and raise changing and changed events through the
 * base class. The row collections and the DatiProduzione, DatiIntrastatArticoli and DatiRaee
 * objects are assigned by callers and are not created here. OnIsValid brings everything together:
 * it checks flag combinations on the entity, then builds a new rule set on each call and passes
 * it, with messageList, to each collection's CheckValidationRules and CheckDuplicatedValueRule.
 * ControlloSottoScortaObbligatorio, CheckDigitBarCodeManuale, GestioneBarCodeVarianti and the
 * number of variant categories decide which rules are built, so they must be set before
 * validation.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Item master entity. KnownType registers the three related data types with the DataContract
    /// serializer. Validation in OnIsValid reports every inconsistency as a message rather than
    /// throwing.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [KnownType(typeof(DatiIntrastatArticoli))]
    [KnownType(typeof(DatiRaee))]
    [KnownType(typeof(DatiProduzione))]
    public class AnagraficaArticoliEntity : AnagraficaProdottiOperativiEntity
    {
        #region Properties

        /// <summary>
        /// Each mapped property follows the same pattern. The setter raises nothing when the value
        /// is unchanged, and the changing event fires before the field is written, the changed
        /// event after.
        /// </summary>
        private string mAspettoBene;
        /// <summary>
        /// Here the Column name and the property name are the same. In several properties below
        /// they differ, for example Classe is stored as CodClasse, and only the Column attribute
        /// links the value to its stored column.
        /// </summary>
        [DataMember]
        [Column(Name = "AspettoBene")]
        public string AspettoBene
        {
            get
            {
                return mAspettoBene;
            }
            set
            {
                // The != test on strings compares contents, not references, so assigning an equal
                // string raises nothing. Null and the empty string are different values, so
                // changing from one to the other does raise both events.
                if (mAspettoBene != value)
                {
                    // The field still holds the old value when this event fires. A handler that
                    // reads AspettoBene during the changing event sees the old value, and during
                    // the changed event it sees the new one.
                    RaiseNotifyPropertyChanging("AspettoBene");
                    mAspettoBene = value;
                    RaiseNotifyPropertyChanged("AspettoBene");
                }
            }
        }

        private string mClasse;
        [DataMember]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get
            {
                return mClasse;
            }
            set
            {
                if (mClasse != value)
                {
                    // The event argument is the property name Classe, not the column name
                    // CodClasse, so listeners that filter by name must use the property name.
                    // Renaming the property also means editing these string literals, which the
                    // compiler does not check against the property.
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mDepositoTerzista;
        [DataMember]
        [Column(Name = "CodDepTerzista")]
        public string DepositoTerzista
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

        private string mFamiglia;
        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string Famiglia
        {
            get
            {
                return mFamiglia;
            }
            set
            {
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        private string mMarca;
        [DataMember]
        [Column(Name = "CodMarca")]
        public string Marca
        {
            get
            {
                return mMarca;
            }
            set
            {
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        /// <summary>
        /// OnIsValid requires MaterialeConai only while SoggettoConai is set. A value made only of
        /// spaces counts as missing, because the check uses IsNullOrWhiteSpace.
        /// </summary>
        private string mMaterialeConai;
        [DataMember]
        [Column(Name = "CodMaterialeConai")]
        public string MaterialeConai
        {
            get
            {
                return mMaterialeConai;
            }
            set
            {
                if (mMaterialeConai != value)
                {
                    RaiseNotifyPropertyChanging("MaterialeConai");
                    mMaterialeConai = value;
                    RaiseNotifyPropertyChanged("MaterialeConai");
                }
            }
        }

        private string mCategoriaMerceologica;
        [DataMember]
        [Column(Name = "CodMerc")]
        public string CategoriaMerceologica
        {
            get
            {
                return mCategoriaMerceologica;
            }
            set
            {
                if (mCategoriaMerceologica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        private string mCategoriaLifo;
        [DataMember]
        [Column(Name = "CodCatLifo")]
        public string CategoriaLifo
        {
            get
            {
                return mCategoriaLifo;
            }
            set
            {
                if (mCategoriaLifo != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaLifo");
                    mCategoriaLifo = value;
                    RaiseNotifyPropertyChanged("CategoriaLifo");
                }
            }
        }

        private string mModello;
        [DataMember]
        [Column(Name = "CodModello")]
        public string Modello
        {
            get
            {
                return mModello;
            }
            set
            {
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        private string mModelloVariante;
        [DataMember]
        [Column(Name = "CodModelloVariante")]
        public string ModelloVariante
        {
            get
            {
                return mModelloVariante;
            }
            set
            {
                if (mModelloVariante != value)
                {
                    RaiseNotifyPropertyChanging("ModelloVariante");
                    mModelloVariante = value;
                    RaiseNotifyPropertyChanged("ModelloVariante");
                }
            }
        }

        private string mNatura;
        [DataMember]
        [Column(Name = "CodNatura")]
        public string Natura
        {
            get
            {
                return mNatura;
            }
            set
            {
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        private string mCodLavEsterna;
        [DataMember]
        [Column(Name = "CodLavEsterna")]
        public string CodLavEsterna
        {
            get
            {
                return mCodLavEsterna;
            }
            set
            {
                if (mCodLavEsterna != value)
                {
                    RaiseNotifyPropertyChanging("CodLavEsterna");
                    mCodLavEsterna = value;
                    RaiseNotifyPropertyChanged("CodLavEsterna");
                }
            }
        }

        private short mCostoUnitarioMovimentiAnaliticiMateriali;
        [DataMember]
        [Column(Name = "CostoUnitarioDefaultANAMat")]
        public short CostoUnitarioMovimentiAnaliticiMateriali
        {
            get
            {
                return mCostoUnitarioMovimentiAnaliticiMateriali;
            }
            set
            {
                if (mCostoUnitarioMovimentiAnaliticiMateriali != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitarioMovimentiAnaliticiMateriali");
                    mCostoUnitarioMovimentiAnaliticiMateriali = value;
                    RaiseNotifyPropertyChanged("CostoUnitarioMovimentiAnaliticiMateriali");
                }
            }
        }

        private decimal mCubaggio;
        [DataMember]
        [Column(Name = "Cubaggio")]
        public decimal Cubaggio
        {
            get
            {
                return mCubaggio;
            }
            set
            {
                if (mCubaggio != value)
                {
                    RaiseNotifyPropertyChanging("Cubaggio");
                    mCubaggio = value;
                    RaiseNotifyPropertyChanged("Cubaggio");
                }
            }
        }

        /// <summary>
        /// SoggettoConai gates both Conai checks in OnIsValid. With the flag set, a blank
        /// MaterialeConai is reported first, and TipologiaConai is examined only once a material
        /// code is present. With the flag clear, neither field is checked.
        /// </summary>
        private bool mSoggettoConai;
        [DataMember]
        [Column(Name = "FlagSoggettoConai")]
        public bool SoggettoConai
        {
            get
            {
                return mSoggettoConai;
            }
            set
            {
                if (mSoggettoConai != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoConai");
                    mSoggettoConai = value;
                    RaiseNotifyPropertyChanged("SoggettoConai");
                }
            }
        }

        private short mVariante;
        [DataMember]
        [Column(Name = "FlagVariante")]
        public short Variante
        {
            get
            {
                return mVariante;
            }
            set
            {
                if (mVariante != value)
                {
                    RaiseNotifyPropertyChanging("Variante");
                    mVariante = value;
                    RaiseNotifyPropertyChanged("Variante");
                }
            }
        }

        /// <summary>
        /// OnIsValid treats 0 as no type chosen, and only when SoggettoConai is set and
        /// MaterialeConai is non-blank. Any other id, negative ones included, passes that check.
        /// </summary>
        private int mTipologiaConai;
        [DataMember]
        [Column(Name = "IdTipologiaConai")]
        public int TipologiaConai
        {
            get
            {
                return mTipologiaConai;
            }
            set
            {
                if (mTipologiaConai != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaConai");
                    mTipologiaConai = value;
                    RaiseNotifyPropertyChanged("TipologiaConai");
                }
            }
        }

        /// <summary>
        /// OnIsValid requires this flag and the four DatiRaee service codes to agree in both
        /// directions. With the flag set, at least one code must be non-blank. With it clear, every
        /// code must be blank. Example: flag off and only Servizio3 filled gives one error, and
        /// flag on with all four blank also gives one.
        /// </summary>
        private bool mSoggettoContributoRAEE;
        [DataMember]
        [Column(Name = "SoggettoContributoRAEE")]
        public bool SoggettoContributoRAEE
        {
            get
            {
                return mSoggettoContributoRAEE;
            }
            set
            {
                if (mSoggettoContributoRAEE != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoContributoRAEE");
                    mSoggettoContributoRAEE = value;
                    RaiseNotifyPropertyChanged("SoggettoContributoRAEE");
                }
            }
        }

        private bool mLibroEditoria;
        [DataMember]
        [Column(Name = "LibroEditoria")]
        public bool LibroEditoria
        {
            get
            {
                return mLibroEditoria;
            }
            set
            {
                if (mLibroEditoria != value)
                {
                    RaiseNotifyPropertyChanging("LibroEditoria");
                    mLibroEditoria = value;
                    RaiseNotifyPropertyChanged("LibroEditoria");
                }
            }
        }

        /// <summary>
        /// A base-variant item is exempt from the no-stock bans on lots, serial numbers and
        /// variants. OnIsValid still requires GestitoVarianti to be on for it, and through that at
        /// least one variant category.
        /// </summary>
        private bool mBaseVariante;
        [DataMember]
        [Column(Name = "BaseVariante")]
        public bool BaseVariante
        {
            get
            {
                return mBaseVariante;
            }
            set
            {
                if (mBaseVariante != value)
                {
                    RaiseNotifyPropertyChanging("BaseVariante");
                    mBaseVariante = value;
                    RaiseNotifyPropertyChanged("BaseVariante");
                }
            }
        }

        /// <summary>
        /// OnIsValid checks GestitoLotti against several settings. It cannot be combined with
        /// GestitoMatricole or ArticoloCollo, nor with NoMagazzino unless BaseVariante is set.
        /// While it is off, LottiAutomatici, ClasseNumerazioneLotti and
        /// GeneraCodiceLottoPreSalvataggio must all be empty or false.
        /// </summary>
        private bool mGestitoLotti;
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti
        {
            get
            {
                return mGestitoLotti;
            }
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

        /// <summary>
        /// LottiAutomatici needs a non-blank ClasseNumerazioneLotti and GestitoLotti on, and it
        /// blocks GestioneBarCodeVarianti. If GestitoLotti is cleared and this flag is left set,
        /// validation fails with the lot-settings message.
        /// </summary>
        private bool mLottiAutomatici;
        [DataMember]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici
        {
            get
            {
                return mLottiAutomatici;
            }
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

        /// <summary>
        /// OnIsValid accepts this flag only while GestitoLotti is on. It does not depend on
        /// LottiAutomatici, so it can be set with manual lot numbering.
        /// </summary>
        private bool mGeneraCodiceLottoPreSalvataggio;
        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio
        {
            get
            {
                return mGeneraCodiceLottoPreSalvataggio;
            }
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
        /// Whitespace counts as blank in both places that read this class. Under LottiAutomatici a
        /// class of spaces is reported as missing. While GestitoLotti is off, the same value is
        /// treated as empty and raises no lot-settings error.
        /// </summary>
        private string mClasseNumerazioneLotti;
        [DataMember]
        [Column(Name = "CodClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti
        {
            get
            {
                return mClasseNumerazioneLotti;
            }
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
        /// When GestitoMatricole is set, OnIsValid requires DatiProduzione.PercentualeSfrido to be
        /// exactly 0 and refuses GestitoLotti and ArticoloCollo. While it is off, any automatic
        /// serial, numbering class or pre-save serial flag is refused.
        /// </summary>
        private bool mGestitoMatricole;
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole
        {
            get
            {
                return mGestitoMatricole;
            }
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

        private string mFamigliaAttributo;
        [DataMember]
        [Column(Name = "CodFamigliaAttributo")]
        public string FamigliaAttributo
        {
            get
            {
                return mFamigliaAttributo;
            }
            set
            {
                if (mFamigliaAttributo != value)
                {
                    RaiseNotifyPropertyChanging("FamigliaAttributo");
                    mFamigliaAttributo = value;
                    RaiseNotifyPropertyChanged("FamigliaAttributo");
                }
            }
        }

        /// <summary>
        /// With GestitoVarianti on, CategorieVarianti must hold 1 to 5 rows, each with a non-blank
        /// code that appears only once. With it off, the list must be empty, so turning variants
        /// off also requires removing the categories.
        /// </summary>
        private bool mGestitoVarianti;
        [DataMember]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti
        {
            get
            {
                return mGestitoVarianti;
            }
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
        /// With GestitoOpzioni on, OpzioniConfigurazione must hold 1 to 20 rows with distinct
        /// non-blank codes, none equal to a variant category code. With it off, the list must be
        /// empty.
        /// </summary>
        private bool mGestitoOpzioni;
        [DataMember]
        [Column(Name = "GestitoOpzioni")]
        public bool GestitoOpzioni
        {
            get
            {
                return mGestitoOpzioni;
            }
            set
            {
                if (mGestitoOpzioni != value)
                {
                    RaiseNotifyPropertyChanging("GestitoOpzioni");
                    mGestitoOpzioni = value;
                    RaiseNotifyPropertyChanged("GestitoOpzioni");
                }
            }
        }

        /// <summary>
        /// OnIsValid counts the rows of CategorieVarianti directly and never compares them with
        /// NumeroVarianti. Nothing in this class keeps the two values in step.
        /// </summary>
        private short mNumeroVarianti;
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get
            {
                return mNumeroVarianti;
            }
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
        /// In the same way, the option checks count OpzioniConfigurazione and do not read
        /// NumeroOpzioni.
        /// </summary>
        private short mNumeroOpzioni;
        [DataMember]
        [Column(Name = "NrOpzioni")]
        public short NumeroOpzioni
        {
            get
            {
                return mNumeroOpzioni;
            }
            set
            {
                if (mNumeroOpzioni != value)
                {
                    RaiseNotifyPropertyChanging("NumeroOpzioni");
                    mNumeroOpzioni = value;
                    RaiseNotifyPropertyChanged("NumeroOpzioni");
                }
            }
        }

        /// <summary>
        /// MatricoleAutomatiche needs a non-blank ClasseNumerazioneMatricole and GestitoMatricole
        /// on, and it cannot be combined with GestioneBarCodeVarianti.
        /// </summary>
        private bool mMatricoleAutomatiche;
        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche
        {
            get
            {
                return mMatricoleAutomatiche;
            }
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

        private bool mMatricolaEsterna;
        [DataMember]
        [Column(Name = "MatricolaEsterna")]
        public bool MatricolaEsterna
        {
            get
            {
                return mMatricolaEsterna;
            }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        private bool mMatricolaEsternaObbligatoria;
        [DataMember]
        [Column(Name = "MatricolaEsternaObbligatoria")]
        public bool MatricolaEsternaObbligatoria
        {
            get
            {
                return mMatricolaEsternaObbligatoria;
            }
            set
            {
                if (mMatricolaEsternaObbligatoria != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsternaObbligatoria");
                    mMatricolaEsternaObbligatoria = value;
                    RaiseNotifyPropertyChanged("MatricolaEsternaObbligatoria");
                }
            }
        }

        /// <summary>
        /// OnIsValid accepts this flag only while GestitoMatricole is on, whether or not
        /// MatricoleAutomatiche is set.
        /// </summary>
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio
        {
            get
            {
                return mGeneraCodiceMatricolaPreSalvataggio;
            }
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
        /// A whitespace-only class counts as blank in both serial checks in OnIsValid. It is
        /// missing under MatricoleAutomatiche and empty while GestitoMatricole is off.
        /// </summary>
        private string mClasseNumerazioneMatricole;
        [DataMember]
        [Column(Name = "CodClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole
        {
            get
            {
                return mClasseNumerazioneMatricole;
            }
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

        private int mNumeroColli;
        [DataMember]
        [Column(Name = "NrColli")]
        public int NumeroColli
        {
            get
            {
                return mNumeroColli;
            }
            set
            {
                if (mNumeroColli != value)
                {
                    RaiseNotifyPropertyChanging("NumeroColli");
                    mNumeroColli = value;
                    RaiseNotifyPropertyChanged("NumeroColli");
                }
            }
        }

        private decimal mNumeroPezziPerCollo;
        [DataMember]
        [Column(Name = "NrPezziPerCollo")]
        public decimal NumeroPezziPerCollo
        {
            get
            {
                return mNumeroPezziPerCollo;
            }
            set
            {
                if (mNumeroPezziPerCollo != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPezziPerCollo");
                    mNumeroPezziPerCollo = value;
                    RaiseNotifyPropertyChanged("NumeroPezziPerCollo");
                }
            }
        }

        private short mNumeroDecimaliStampabiliUnitaMisura1;
        [DataMember]
        [Column(Name = "NumDecUMS1")]
        public short NumeroDecimaliStampabiliUnitaMisura1
        {
            get
            {
                return mNumeroDecimaliStampabiliUnitaMisura1;
            }
            set
            {
                if (mNumeroDecimaliStampabiliUnitaMisura1 != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDecimaliStampabiliUnitaMisura1");
                    mNumeroDecimaliStampabiliUnitaMisura1 = value;
                    RaiseNotifyPropertyChanged("NumeroDecimaliStampabiliUnitaMisura1");
                }
            }
        }

        private short mNumeroDecimaliStampabiliUnitaMisura2;
        [DataMember]
        [Column(Name = "NumDecUMS2")]
        public short NumeroDecimaliStampabiliUnitaMisura2
        {
            get
            {
                return mNumeroDecimaliStampabiliUnitaMisura2;
            }
            set
            {
                if (mNumeroDecimaliStampabiliUnitaMisura2 != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDecimaliStampabiliUnitaMisura2");
                    mNumeroDecimaliStampabiliUnitaMisura2 = value;
                    RaiseNotifyPropertyChanged("NumeroDecimaliStampabiliUnitaMisura2");
                }
            }
        }

        private short mNumeroDecimaliStampabiliUnitaMisura3;
        [DataMember]
        [Column(Name = "NumDecUMS3")]
        public short NumeroDecimaliStampabiliUnitaMisura3
        {
            get
            {
                return mNumeroDecimaliStampabiliUnitaMisura3;
            }
            set
            {
                if (mNumeroDecimaliStampabiliUnitaMisura3 != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDecimaliStampabiliUnitaMisura3");
                    mNumeroDecimaliStampabiliUnitaMisura3 = value;
                    RaiseNotifyPropertyChanged("NumeroDecimaliStampabiliUnitaMisura3");
                }
            }
        }

        private short mNumeroDecimaliStampabiliUnitaMisura4;
        [DataMember]
        [Column(Name = "NumDecUMS4")]
        public short NumeroDecimaliStampabiliUnitaMisura4
        {
            get
            {
                return mNumeroDecimaliStampabiliUnitaMisura4;
            }
            set
            {
                if (mNumeroDecimaliStampabiliUnitaMisura4 != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDecimaliStampabiliUnitaMisura4");
                    mNumeroDecimaliStampabiliUnitaMisura4 = value;
                    RaiseNotifyPropertyChanged("NumeroDecimaliStampabiliUnitaMisura4");
                }
            }
        }

        private decimal mPesoLordo;
        [DataMember]
        [Column(Name = "PesoLordo")]
        public decimal PesoLordo
        {
            get
            {
                return mPesoLordo;
            }
            set
            {
                if (mPesoLordo != value)
                {
                    RaiseNotifyPropertyChanging("PesoLordo");
                    mPesoLordo = value;
                    RaiseNotifyPropertyChanged("PesoLordo");
                }
            }
        }

        private decimal mPesoNetto;
        [DataMember]
        [Column(Name = "PesoNetto")]
        public decimal PesoNetto
        {
            get
            {
                return mPesoNetto;
            }
            set
            {
                if (mPesoNetto != value)
                {
                    RaiseNotifyPropertyChanging("PesoNetto");
                    mPesoNetto = value;
                    RaiseNotifyPropertyChanged("PesoNetto");
                }
            }
        }

        /// <summary>
        /// When DatiIntrastatArticoli.NonGenerareDatiIntrastat is set, OnIsValid requires this
        /// ratio to be exactly 0. Any other value, negative included, adds the Intrastat error,
        /// even though the ratio is stored on this entity and not with the other customs data.
        /// </summary>
        private decimal mRapportoPesoKGMassaNetta;
        [DataMember]
        [Column(Name = "RapportoPesoKGMassaNetta")]
        public decimal RapportoPesoKGMassaNetta
        {
            get
            {
                return mRapportoPesoKGMassaNetta;
            }
            set
            {
                if (mRapportoPesoKGMassaNetta != value)
                {
                    RaiseNotifyPropertyChanging("RapportoPesoKGMassaNetta");
                    mRapportoPesoKGMassaNetta = value;
                    RaiseNotifyPropertyChanged("RapportoPesoKGMassaNetta");
                }
            }
        }

        private bool mStopEsplosione;
        [DataMember]
        [Column(Name = "StopEsplosione")]
        public bool StopEsplosione
        {
            get
            {
                return mStopEsplosione;
            }
            set
            {
                if (mStopEsplosione != value)
                {
                    RaiseNotifyPropertyChanging("StopEsplosione");
                    mStopEsplosione = value;
                    RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
        }

        /// <summary>
        /// Enum setters compare the underlying values with !=, so assigning the member that is
        /// already set raises no events.
        /// </summary>
        private TipoArticoloProduzione mTipoArticoloProduzione;
        [DataMember]
        [Column(Name = "TipoArticoloProduzione")]
        public TipoArticoloProduzione TipoArticoloProduzione
        {
            get
            {
                return mTipoArticoloProduzione;
            }
            set
            {
                if (mTipoArticoloProduzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoArticoloProduzione");
                    mTipoArticoloProduzione = value;
                    RaiseNotifyPropertyChanged("TipoArticoloProduzione");
                }
            }
        }

        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
        [DataMember]
        [Column(Name = "TipoValorizzazione")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
        {
            get
            {
                return mTipoValorizzazione;
            }
            set
            {
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione = value;
                    RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }

        /// <summary>
        /// The setter compares references, so assigning the same list instance raises no events.
        /// Adding or removing rows raises no property change here either.
        /// </summary>
        private ObservableList<RigaVarianti> mCategorieVarianti;
        /// <summary>
        /// This list has no Column attribute, so it is not one of the mapped column values. It is
        /// carried only as a DataMember. OnIsValid uses its row count to choose the completeness
        /// rules for the combination table and the variant barcode table.
        /// </summary>
        [DataMember]
        public ObservableList<RigaVarianti> CategorieVarianti
        {
            get
            {
                return mCategorieVarianti;
            }
            set
            {
                if (mCategorieVarianti != value)
                {
                    RaiseNotifyPropertyChanging("CategorieVarianti");
                    mCategorieVarianti = value;
                    RaiseNotifyPropertyChanged("CategorieVarianti");
                }
            }
        }

        /// <summary>
        /// Options reuse the RigaVarianti row type and its CodiceCategoria. OnIsValid rejects any
        /// option whose code is the same string as a variant category code.
        /// </summary>
        private ObservableList<RigaVarianti> mOpzioniConfigurazione;
        [DataMember]
        public ObservableList<RigaVarianti> OpzioniConfigurazione
        {
            get
            {
                return mOpzioniConfigurazione;
            }
            set
            {
                if (mOpzioniConfigurazione != value)
                {
                    RaiseNotifyPropertyChanging("OpzioniConfigurazione");
                    mOpzioniConfigurazione = value;
                    RaiseNotifyPropertyChanged("OpzioniConfigurazione");
                }
            }
        }

        private bool mValorizzatoLifoCategoria;
        [DataMember]
        [Column(Name = "ValorizzatoLifoCategoria")]
        [NoTemplate]
        public bool ValorizzatoLifoCategoria
        {
            get
            {
                return mValorizzatoLifoCategoria;
            }
            set
            {
                if (mValorizzatoLifoCategoria != value)
                {
                    RaiseNotifyPropertyChanging("ValorizzatoLifoCategoria");
                    mValorizzatoLifoCategoria = value;
                    RaiseNotifyPropertyChanged("ValorizzatoLifoCategoria");
                }
            }
        }

        private int mIdRevisioneProdottoFinito;
        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisioneProdottoFinito
        {
            get
            {
                return mIdRevisioneProdottoFinito;
            }
            set
            {
                if (mIdRevisioneProdottoFinito != value)
                {
                    // The property name IdRevisioneProdottoFinito differs from the column
                    // IdRevisione. The change events carry the property name.
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito");
                    mIdRevisioneProdottoFinito = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito");
                }
            }
        }

        private bool mGerarchiaFamigliaClasseNatura;
        [DataMember]
        [Column(Name = "GerarchiaFamigliaClasseNatura")]
        public bool GerarchiaFamigliaClasseNatura
        {
            get
            {
                return mGerarchiaFamigliaClasseNatura;
            }
            set
            {
                if (mGerarchiaFamigliaClasseNatura != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaFamigliaClasseNatura");
                    mGerarchiaFamigliaClasseNatura = value;
                    RaiseNotifyPropertyChanged("GerarchiaFamigliaClasseNatura");
                }
            }
        }

        private bool mGerarchiaMarcaModello;
        [DataMember]
        [Column(Name = "GerarchiaMarcaModello")]
        public bool GerarchiaMarcaModello
        {
            get
            {
                return mGerarchiaMarcaModello;
            }
            set
            {
                if (mGerarchiaMarcaModello != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaMarcaModello");
                    mGerarchiaMarcaModello = value;
                    RaiseNotifyPropertyChanged("GerarchiaMarcaModello");
                }
            }
        }

        /// <summary>
        /// This flag has no column mapping, so it is not stored with the item. It switches the
        /// minimum-stock rules in OnIsValid between rejecting zero and rejecting only negative
        /// values.
        /// </summary>
        private bool mControlloSottoScortaObbligatorio;
        [DataMember]
        public bool ControlloSottoScortaObbligatorio
        {
            get
            {
                return mControlloSottoScortaObbligatorio;
            }
            set
            {
                if (mControlloSottoScortaObbligatorio != value)
                {
                    RaiseNotifyPropertyChanging("ControlloSottoScortaObbligatorio");
                    mControlloSottoScortaObbligatorio = value;
                    RaiseNotifyPropertyChanged("ControlloSottoScortaObbligatorio");
                }
            }
        }

        private string mCodTipologiaConfezione;
        [DataMember]
        [Column(Name = "CodTipologiaConfezione")]
        public string CodTipologiaConfezione
        {
            get
            {
                return mCodTipologiaConfezione;
            }
            set
            {
                if (mCodTipologiaConfezione != value)
                {
                    RaiseNotifyPropertyChanging("CodTipologiaConfezione");
                    mCodTipologiaConfezione = value;
                    RaiseNotifyPropertyChanged("CodTipologiaConfezione");
                }
            }
        }

        /// <summary>
        /// This is the entity-level packaging volume. The parcel volume sum in OnIsValid uses each
        /// packaging row's own VolumeConfezione and never reads this value.
        /// </summary>
        private decimal mVolumeConfezione;
        [DataMember]
        [Column(Name = "VolumeConfezione")]
        public decimal VolumeConfezione
        {
            get
            {
                return mVolumeConfezione;
            }
            set
            {
                if (mVolumeConfezione != value)
                {
                    RaiseNotifyPropertyChanging("VolumeConfezione");
                    mVolumeConfezione = value;
                    RaiseNotifyPropertyChanged("VolumeConfezione");
                }
            }
        }

        /// <summary>
        /// Setting ArticoloCollo turns on the parcel checks in OnIsValid. Lots, serial numbers and
        /// variants are refused without a BaseVariante exemption, and the packaging rows must fit
        /// within VolumeConfezioneCollo.
        /// </summary>
        private bool mArticoloCollo;
        [DataMember]
        [Column(Name = "ArticoloCollo")]
        public bool ArticoloCollo
        {
            get
            {
                return mArticoloCollo;
            }
            set
            {
                if (mArticoloCollo != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloCollo");
                    mArticoloCollo = value;
                    RaiseNotifyPropertyChanged("ArticoloCollo");
                }
            }
        }

        private string mCodTipologiaConfezioneCollo;
        [DataMember]
        [Column(Name = "CodTipologiaConfezioneCollo")]
        public string CodTipologiaConfezioneCollo
        {
            get
            {
                return mCodTipologiaConfezioneCollo;
            }
            set
            {
                if (mCodTipologiaConfezioneCollo != value)
                {
                    RaiseNotifyPropertyChanging("CodTipologiaConfezioneCollo");
                    mCodTipologiaConfezioneCollo = value;
                    RaiseNotifyPropertyChanged("CodTipologiaConfezioneCollo");
                }
            }
        }

        /// <summary>
        /// Used by OnIsValid as the capacity that the packaging rows of a parcel item must not
        /// exceed.
        /// </summary>
        private decimal mVolumeConfezioneCollo;
        [DataMember]
        [Column(Name = "VolumeConfezioneCollo")]
        public decimal VolumeConfezioneCollo
        {
            get
            {
                return mVolumeConfezioneCollo;
            }
            set
            {
                if (mVolumeConfezioneCollo != value)
                {
                    RaiseNotifyPropertyChanging("VolumeConfezioneCollo");
                    mVolumeConfezioneCollo = value;
                    RaiseNotifyPropertyChanged("VolumeConfezioneCollo");
                }
            }
        }

        private bool mAddebitaArticolo;
        [DataMember]
        [Column(Name = "AddebitaArticolo")]
        public bool AddebitaArticolo
        {
            get
            {
                return mAddebitaArticolo;
            }
            set
            {
                if (mAddebitaArticolo != value)
                {
                    RaiseNotifyPropertyChanging("AddebitaArticolo");
                    mAddebitaArticolo = value;
                    RaiseNotifyPropertyChanged("AddebitaArticolo");
                }
            }
        }

        private int mIdClasseCollaudo;
        [DataMember]
        [Column(Name = "IdClasseCollaudo")]
        public int IdClasseCollaudo
        {
            get
            {
                return mIdClasseCollaudo;
            }
            set
            {
                if (mIdClasseCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("IdClasseCollaudo");
                    mIdClasseCollaudo = value;
                    RaiseNotifyPropertyChanged("IdClasseCollaudo");
                }
            }
        }

        private bool mGestioneCombinazioniArticoliDaGenerare;
        [DataMember]
        [Column(Name = "GestioneCombinazioniArticoliDaGenerare")]
        public bool GestioneCombinazioniArticoliDaGenerare
        {
            get
            {
                return mGestioneCombinazioniArticoliDaGenerare;
            }
            set
            {
                if (mGestioneCombinazioniArticoliDaGenerare != value)
                {
                    RaiseNotifyPropertyChanging("GestioneCombinazioniArticoliDaGenerare");
                    mGestioneCombinazioniArticoliDaGenerare = value;
                    RaiseNotifyPropertyChanged("GestioneCombinazioniArticoliDaGenerare");
                }
            }
        }

        /// <summary>
        /// Only while this is on does OnIsValid check TipoBarCodeVarianti, the automatic lot and
        /// serial conflicts, and the RigheBarCodeVarianti table.
        /// </summary>
        private bool mGestioneBarCodeVarianti;
        [DataMember]
        [Column(Name = "GestioneBarCodeVarianti")]
        public bool GestioneBarCodeVarianti
        {
            get
            {
                return mGestioneBarCodeVarianti;
            }
            set
            {
                if (mGestioneBarCodeVarianti != value)
                {
                    RaiseNotifyPropertyChanging("GestioneBarCodeVarianti");
                    mGestioneBarCodeVarianti = value;
                    RaiseNotifyPropertyChanged("GestioneBarCodeVarianti");
                }
            }
        }

        /// <summary>
        /// One barcode type for every variant barcode row. With GestioneBarCodeVarianti on, Nessuno
        /// and the two import-only types are rejected, and Ean8 or Ean13 switches on the checksum
        /// rule for the variant rows.
        /// </summary>
        private TipoBarCode mTipoBarCodeVarianti;
        [DataMember]
        [Column(Name = "BarCodeTypeVarianti")]
        public TipoBarCode TipoBarCodeVarianti
        {
            get
            {
                return mTipoBarCodeVarianti;
            }
            set
            {
                if (mTipoBarCodeVarianti != value)
                {
                    RaiseNotifyPropertyChanging("TipoBarCodeVarianti");
                    mTipoBarCodeVarianti = value;
                    RaiseNotifyPropertyChanged("TipoBarCodeVarianti");
                }
            }
        }

        private int mIdTilby;
        [DataMember]
        [NoTemplate]
        [Column(Name = "IdTilby")]
        public int IdTilby
        {
            get
            {
                return mIdTilby;
            }
            set
            {
                if (mIdTilby != value)
                {
                    RaiseNotifyPropertyChanging("IdTilby");
                    mIdTilby = value;
                    RaiseNotifyPropertyChanged("IdTilby");
                }
            }
        }

        /// <summary>
        /// These auto-properties have no column mapping and raise no change notification.
        /// </summary>
        [DataMember]
        public bool CaricoAutomatico { get; set; }

        /// <summary>
        /// Like CaricoAutomatico, this flag is serialized but has no column mapping and raises no
        /// change events, so bound listeners do not see assignments to it.
        /// </summary>
        [DataMember]
        public bool FromGenerazioneCodiciArticoli { get; set; }

        private int mIdDistintaProdottoFinito;
        [DataMember]
        [Column(Name = "IdDistintaProdottoFinito")]
        public int IdDistintaProdottoFinito
        {
            get
            {
                return mIdDistintaProdottoFinito;
            }
            set
            {
                if (mIdDistintaProdottoFinito != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaProdottoFinito");
                    mIdDistintaProdottoFinito = value;
                    RaiseNotifyPropertyChanged("IdDistintaProdottoFinito");
                }
            }
        }

        /// <summary>
        /// This property raises change events like the mapped ones, but it has no Column attribute,
        /// so it is serialized and not mapped to a column.
        /// </summary>
        private string mGenerazioneArticoliSeparatore1;
        [DataMember]
        public string GenerazioneArticoliSeparatore1
        {
            get
            {
                return mGenerazioneArticoliSeparatore1;
            }
            set
            {
                if (mGenerazioneArticoliSeparatore1 != value)
                {
                    RaiseNotifyPropertyChanging("GenerazioneArticoliSeparatore1");
                    mGenerazioneArticoliSeparatore1 = value;
                    RaiseNotifyPropertyChanged("GenerazioneArticoliSeparatore1");
                }
            }
        }

        /// <summary>
        /// Another plain auto-property. It is serialized, raises no notification and has no column
        /// mapping.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneAttributiDettagli { get; set; }

        /// <summary>
        /// Raises change events and is serialized, but has no Column attribute.
        /// </summary>
        private bool mFigliBaseVariantePresenti;
        [DataMember]
        [NoTemplate]
        public bool FigliBaseVariantePresenti
        {
            get
            {
                return mFigliBaseVariantePresenti;
            }
            set
            {
                if (mFigliBaseVariantePresenti != value)
                {
                    RaiseNotifyPropertyChanging("FigliBaseVariantePresenti");
                    mFigliBaseVariantePresenti = value;
                    RaiseNotifyPropertyChanged("FigliBaseVariantePresenti");
                }
            }
        }

        /// <summary>
        /// Turns on the length rules that require the check digit to be typed in for EAN-8 and
        /// EAN-13 rows. Like the other auto-properties, it raises no change notification.
        /// </summary>
        [DataMember]
        public bool CheckDigitBarCodeManuale { get; set; }

        /// <summary>
        /// Read by OnIsValid for scrap, under-stock and standard-lot rules, so it must be assigned
        /// before validation.
        /// </summary>
        [DataMember]
        public DatiProduzione DatiProduzione { get; set; }

        /// <summary>
        /// OnIsValid reads NonGenerareDatiIntrastat and the four customs fields Nomenclatura,
        /// PaeseOrigine, ProvinciaOrigine and UnitaMisuraSupplementareDogana from this object.
        /// </summary>
        [DataMember]
        public DatiIntrastatArticoli DatiIntrastatArticoli { get; set; }

        /// <summary>
        /// The row collections below are read by OnIsValid without null checks.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaEquivalenti> RigheEquivalenti { get; set; }

        /// <summary>
        /// OnIsValid reads Servizio1 to Servizio4 from this object in two opposite rules, one for
        /// each state of SoggettoContributoRAEE. Both rules run on every validation, so this object
        /// must be assigned whatever the flag says.
        /// </summary>
        [DataMember]
        public DatiRaee DatiRaee { get; set; }

        /// <summary>
        /// OnIsValid allows each Deposito in only one row and checks each row's minimum, maximum
        /// and reorder values against that row's TipoApprovigionamento.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDatiPerDeposito> RigheDatiPerDeposito { get; set; }

        /// <summary>
        /// OnIsValid rejects a repeated BarCode across these rows and checks each row's type, code
        /// and, for EAN-8 and EAN-13, its check character.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public ObservableSlave1N<RigaBarCode> RigheBarCode { get; set; }

        /// <summary>
        /// OnIsValid reads these rows only when ArticoloCollo is set, to sum their package volumes
        /// against VolumeConfezioneCollo.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaConfezione> RigheConfezioni { get; set; }

        /// <summary>
        /// OnIsValid checks every row here on every validation, whatever GestitoVarianti says. The
        /// number of variant categories decides how many variant values each row must fill, and two
        /// rows may not share all five values.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaCombinazioniArticoliDaGenerare> RigheCombinazioniArtDaGenerare { get; set; }

        /// <summary>
        /// OnIsValid checks these rows only while GestioneBarCodeVarianti is on. They are then
        /// checked for duplicate barcodes, for the checksum of TipoBarCodeVarianti, for complete
        /// variant values and for repeated combinations.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaBarCodeVarianti> RigheBarCodeVarianti { get; set; }
        #endregion

        #region Abstract EntityPolimorphism
        /// <summary>
        /// Only the two category lists are created here, so the Count calls in OnIsValid find them
        /// non-null on a new instance. The other row collections and data objects are not created
        /// here. The serializer used with DataContract does not run constructors, so after
        /// deserialization these lists hold only what was serialized.
        /// </summary>
        public AnagraficaArticoliEntity()
        {
            // These assignments go through the setters, so changing and changed events fire during
            // construction. The fields start as null, and each new list is a different reference.
            CategorieVarianti = new ObservableList<RigaVarianti>();
            OpzioniConfigurazione = new ObservableList<RigaVarianti>();
        }

        /// <summary>
        /// Collects every error into messageList instead of stopping at the first, apart from the
        /// duplicate loops that break early. The base rules run first, so their messages come
        /// first. Row messages carry the row position through the {0} placeholder. DatiRaee,
        /// DatiIntrastatArticoli, DatiProduzione and the row collections are dereferenced without
        /// null checks, so they must be assigned before this runs.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base rules write into the same messageList, and nothing here clears it, so the
            // list ends up holding the base messages followed by every message added below.
            base.OnIsValid(messageList);

            // All four units of measure (base, sales, purchase and inventory) are required.
            if (String.IsNullOrWhiteSpace(UnitaMisuraBase))
            {
                // IsNullOrWhiteSpace treats a code made only of spaces as missing, the same as
                // null or empty. Example: a base unit of three spaces adds this message. The four
                // unit checks are independent, so four blank units give four messages.
                messageList.Add(new MessageItem("Impostare il codice dell'unità di misura", -1, "UnitaMisuraBase", MessageType.Error));
            }

            if (String.IsNullOrWhiteSpace(UnitaMisuraVendite))
            {
                messageList.Add(new MessageItem("Impostare il codice dell'unità di misura di vendita", -1, "UnitaMisuraVendite", MessageType.Error));
            }

            if (String.IsNullOrWhiteSpace(UnitaMisuraAcquisti))
            {
                messageList.Add(new MessageItem("Impostare il codice dell'unità di misura di acquisto", -1, "UnitaMisuraAcquisti", MessageType.Error));
            }

            if (String.IsNullOrWhiteSpace(UnitaMisuraInventario))
            {
                messageList.Add(new MessageItem("Impostare il codice dell'unità di misura di inventario", -1, "UnitaMisuraInventario", MessageType.Error));
            }

            // Automatic serial numbers need a numbering class to draw from.
            if (MatricoleAutomatiche)
            {
                if (String.IsNullOrWhiteSpace(ClasseNumerazioneMatricole))
                {
                    messageList.Add(new MessageItem("Impostare la classe numerazione matricole", -1, "ClasseNumerazioneMatricole", MessageType.Error));
                }
            }

            // Automatic lot numbers need a numbering class to draw from.
            if (LottiAutomatici)
            {
                if (String.IsNullOrWhiteSpace(ClasseNumerazioneLotti))
                {
                    messageList.Add(new MessageItem("Impostare la classe numerazione lotti", -1, "ClasseNumerazioneLotti", MessageType.Error));
                }
            }

            // SoggettoConai is read first, so a cleared flag skips both the material check and the
            // type check.
            if (SoggettoConai)
            {
                if (String.IsNullOrWhiteSpace(MaterialeConai))
                {
                    messageList.Add(new MessageItem("Impostare il Codice del Materiale Conai", -1, "MaterialeConai", MessageType.Error));
                }
                else if (TipologiaConai == 0)
                {
                    // Because this is an else-if, the type is checked only once a material code is
                    // present, so at most one Conai message is added. Example: a blank material
                    // with type 0 gives only the material message. Filling the material with the
                    // type still 0 then gives the type message.
                    messageList.Add(new MessageItem("Impostare la Tipologia del Materiale Conai", -1, "TipologiaConai", MessageType.Error));
                }
            }

            if (SoggettoContributoRAEE)
            {
                // At least one of the four RAEE service codes must be non-blank when the item is
                // subject to the RAEE fee. DatiRaee is read here without a null check, so it must
                // be assigned before validation.
                if (String.IsNullOrWhiteSpace(DatiRaee.Servizio1) && String.IsNullOrWhiteSpace(DatiRaee.Servizio2) && String.IsNullOrWhiteSpace(DatiRaee.Servizio3) && String.IsNullOrWhiteSpace(DatiRaee.Servizio4))
                {
                    // The message is tied to the SoggettoContributoRAEE field rather than to a
                    // service code, because no particular code is required. Any one of the four is
                    // enough.
                    messageList.Add(new MessageItem("Impostare almeno un contributo RAEE", -1, "SoggettoContributoRAEE", MessageType.Error));
                }
            }


            // Items not managed in stock cannot use lots, serial numbers or variants. A
            // base-variant item is exempt from all three bans.
            if (NoMagazzino && !BaseVariante)
            {
                // NoMagazzino is not declared in this class and is inherited. Each of the three
                // flags adds its own message, so an item with lots, serial numbers and variants
                // all set gets three errors here.
                if (GestitoLotti)
                {
                    messageList.Add(new MessageItem("L'articolo non è gestito a magazzino non si può gestire a lotti", -1, "GestitoLotti", MessageType.Error));
                }

                if (GestitoMatricole)
                {
                    messageList.Add(new MessageItem("L'articolo non è gestito a magazzino non si può gestire a matricole", -1, "GestitoMatricole", MessageType.Error));
                }

                if (GestitoVarianti)
                {
                    messageList.Add(new MessageItem("L'articolo non è gestito a magazzino non si può gestire a varianti", -1, "GestitoVarianti", MessageType.Error));
                }
            }

            #region Gestione Equivalenti

            // The rule set is a local built on each call, so rules never pile up across
            // validations, and the delegates can read this entity's current state, such as
            // Articolo, when they run.
            RowValidations rowValidations3 = new RowValidations();

            // Each RowValidation pairs a Predicate that returns true for a failing row with a
            // Message factory. The pos string given to the factory fills the {0} placeholder in
            // the text.
            rowValidations3.Add(new RowValidation<RigaEquivalenti>
            {
                Predicate = delegate (RigaEquivalenti a)
                {
                    // An item may not list itself as an equivalent. The comparison with Articolo
                    // is exact, case-sensitive string equality.
                    return a.ArticoloEquivalente == this.Articolo;
                },

                Message = delegate (RigaEquivalenti row, string pos)
                {
                    return new MessageItem("Riga: {0} - L' articolo non può essere equivalente a se stesso ", -1, "RigheEquivalenti", MessageType.Error, pos);
                }
            });

            rowValidations3.Add(new RowValidation<RigaEquivalenti>
            {
                Predicate = delegate (RigaEquivalenti a)
                {
                    // Equivalent rows without an item code are rejected. A blank row cannot be
                    // saved.
                    return String.IsNullOrWhiteSpace(a.ArticoloEquivalente);
                },

                Message = delegate (RigaEquivalenti row, string pos)
                {
                    return new MessageItem("Riga: {0} - Manca il codice dell'articolo equivalente", -1, "RigheEquivalenti", MessageType.Error, pos);
                }
            });

            // The row rules run before the duplicate check, so per-row messages come first for
            // this table.
            RigheEquivalenti.CheckValidationRules(rowValidations3, messageList);
            // The property to compare is passed by name as a string. Renaming ArticoloEquivalente
            // therefore also means updating this literal, which the compiler does not catch.
            RigheEquivalenti.CheckDuplicatedValueRule("ArticoloEquivalente", new MessageItem("Articolo equivalente duplicato", -1), messageList);
            #endregion

            #region Gestione Unità di misura

            // RigheUnitaMisura is read here but not declared in this class, so it is inherited
            // like the four unit codes checked earlier.
            RowValidations rowValidations = new RowValidations();

            rowValidations.Add(new RowValidation<RigaUnitaMisura>
            {
                Predicate = delegate (RigaUnitaMisura a)
                {
                    // A secondary unit equal to the base unit would be a conversion of the unit to
                    // itself.
                    return a.UnitaMisuraBase == a.UnitaMisuraSecondaria;
                },

                Message = delegate (RigaUnitaMisura row, string pos)
                {
                    return new MessageItem("Riga: {0} - Impossibile definire un fattore di conversione tra Unita Misura Base e sé stessa", -1, "RigheUnitaMisura", MessageType.Error, pos);
                }
            });

            rowValidations.Add(new RowValidation<RigaUnitaMisura>
            {
                Predicate = delegate (RigaUnitaMisura a)
                {
                    // A conversion factor must be above zero. Zero is rejected along with negative
                    // values.
                    return a.FattoreConversione <= 0;
                },

                Message = delegate (RigaUnitaMisura row, string pos)
                {
                    return new MessageItem("Riga: {0} - Impostare un fattore di conversione positivo", -1, "RigheUnitaMisura", MessageType.Error, pos);
                }
            });

            rowValidations.Add(new RowValidation<RigaUnitaMisura>
            {
                Predicate = delegate (RigaUnitaMisura a)
                {
                    // Every unit row must name its secondary unit.
                    return String.IsNullOrWhiteSpace(a.UnitaMisuraSecondaria);
                },

                Message = delegate (RigaUnitaMisura row, string pos)
                {
                    return new MessageItem("Riga: {0} - Manca il codice dell'unità di misura", -1, "RigheUnitaMisura", MessageType.Error, pos);
                }
            });

            // Here the duplicate check runs before the row rules, the reverse of the equivalents
            // section. That order decides the order of the messages.
            RigheUnitaMisura.CheckDuplicatedValueRule("UnitaMisuraSecondaria", new MessageItem("Unità di misura duplicata", -1), messageList);
            // The property name "UnitaMisuraSecondaria" in the duplicate check is a plain string
            // as well, and must follow any rename of that property.
            RigheUnitaMisura.CheckValidationRules(rowValidations, messageList);

            #endregion

            #region Gestione Depositi Preferenziali

            // rowValidations2 is built in steps: two fixed rules, then one of two minimum-stock
            // rules chosen by ControlloSottoScortaObbligatorio, then the maximum-stock rule. Rules
            // are added in that order.
            RowValidations rowValidations2 = new RowValidations();

            rowValidations2.Add(new RowValidation<RigaDatiPerDeposito>
            {
                Predicate = delegate (RigaDatiPerDeposito a)
                {
                    // Every depot row must name its depot before any other depot rule is
                    // meaningful.
                    return String.IsNullOrWhiteSpace(a.Deposito);
                },

                Message = delegate (RigaDatiPerDeposito row, string pos)
                {
                    return new MessageItem("Riga: {0} - Manca il codice del deposito", -1, "RigheDatiPerDeposito", MessageType.Error, pos);
                }
            });

            rowValidations2.Add(new RowValidation<RigaDatiPerDeposito>
            {
                Predicate = delegate (RigaDatiPerDeposito a)
                {
                    // Under TawmaticScortaFissa, a depot row needs a reorder lot above zero. Zero
                    // is rejected as well as negative values.
                    return a.TipoApprovigionamento == TipoApprovvigionamentoSottoscorta.TawmaticScortaFissa && a.LottoRiordino <= 0;
                },

                Message = delegate (RigaDatiPerDeposito row, string pos)
                {
                    return new MessageItem("Riga: {0} - Impostare il lotto di riordino", -1, "RigheDatiPerDeposito", MessageType.Error, pos);
                }
            });


            // With mandatory under-stock control, a minimum stock of zero is rejected for any
            // supply type other than NoApprovigionamento. Without it, zero is accepted and only a
            // negative minimum is rejected. Example: ScortaMin 0 fails in the first case and
            // passes in the second.
            if (ControlloSottoScortaObbligatorio)
            {
                // The flag is read once while the rule set is built, not for each row, so every
                // depot row in this call is checked with the same minimum-stock rule.
                rowValidations2.Add(new RowValidation<RigaDatiPerDeposito>
                {
                    Predicate = delegate (RigaDatiPerDeposito a)
                    {
                        // Rows set to NonRiordinare are exempt whatever their ScortaMin. For any
                        // other type, both 0 and negative values fail.
                        return a.TipoApprovigionamento != TipoApprovvigionamentoSottoscorta.NonRiordinare && a.ScortaMin <= 0;
                    },

                    Message = delegate (RigaDatiPerDeposito row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Impostare la scorta minima", -1, "RigheDatiPerDeposito", MessageType.Error, pos);
                    }
                });
            }
            else
            {
                rowValidations2.Add(new RowValidation<RigaDatiPerDeposito>
                {
                    Predicate = delegate (RigaDatiPerDeposito a)
                    {
                        // This comparison is strict, so for any type other than NonRiordinare
                        // ScortaMin 0 passes and ScortaMin -1 fails.
                        return a.TipoApprovigionamento != TipoApprovvigionamentoSottoscorta.NonRiordinare && a.ScortaMin < 0;
                    },

                    Message = delegate (RigaDatiPerDeposito row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Impostare la scorta minima", -1, "RigheDatiPerDeposito", MessageType.Error, pos);
                    }
                });      
            }

            rowValidations2.Add(new RowValidation<RigaDatiPerDeposito>
            {
                Predicate = delegate (RigaDatiPerDeposito a)
                {
                    // Under FabbisognoFissoMassimoConScadenza, a depot row needs a maximum stock
                    // above zero.
                    return a.TipoApprovigionamento == TipoApprovvigionamentoSottoscorta.FabbisognoFissoMassimoConScadenza && a.ScortaMax <= 0;
                },

                Message = delegate (RigaDatiPerDeposito row, string pos)
                {
                    return new MessageItem("Riga: {0} - Impostare la scorta massima", -1, "RigheDatiPerDeposito", MessageType.Error, pos);
                }
            });

            // Each depot may appear in only one row.
            RigheDatiPerDeposito.CheckDuplicatedValueRule("Deposito", new MessageItem("Deposito duplicato", -1), messageList);
            // The duplicate check runs first, so a repeated depot is reported before any per-row
            // depot message. "Deposito" is a property name passed as a string.
            RigheDatiPerDeposito.CheckValidationRules(rowValidations2, messageList);

            #endregion

            #region Flag non generare Dati Intrastat

            // Only a set flag triggers this check. With it clear, the customs fields may be filled
            // or left empty without any message.
            if (DatiIntrastatArticoli.NonGenerareDatiIntrastat)
            {
                // When Intrastat generation is turned off, none of the customs values may be
                // filled. This includes a nonzero RapportoPesoKGMassaNetta, which lives on this
                // entity rather than in DatiIntrastatArticoli.
                if (!String.IsNullOrWhiteSpace(DatiIntrastatArticoli.Nomenclatura) || !String.IsNullOrWhiteSpace(DatiIntrastatArticoli.PaeseOrigine) || !String.IsNullOrWhiteSpace(DatiIntrastatArticoli.ProvinciaOrigine) || !String.IsNullOrWhiteSpace(DatiIntrastatArticoli.UnitaMisuraSupplementareDogana) || RapportoPesoKGMassaNetta != 0)
                {
                    // A single message covers all five values, so it does not say which one is
                    // filled. It is tied to the NonGenerareDatiIntrastat field.
                    messageList.Add(new MessageItem("E' stato impostato il flag Non Generare dati Intrastat, non risulta possibile impostare uno dei seguenti valori: Nomenclatura Combinata, Paese di Origine, Provincia Origine, Unità di Misura Supplementare della Dogana, Rapporto Massa Netta/Unità Misura Peso", -1, "NonGenerareDatiIntrastat", MessageType.Error));                
                }
            }

            #endregion

            // Lots and serial numbers are mutually exclusive. This message names no field, so it
            // is not tied to a single input.
            if (GestitoLotti && GestitoMatricole)
            {
                // This message is added on top of any lot or serial messages from the no-stock and
                // parcel checks, since validation does not stop at the first error.
                messageList.Add(new MessageItem("Impossibile salvare un Articolo sia gestito a Lotti che gestito a Matricole.", -1, MessageType.Error));
            }

            // The converse of the automatic-serial check above. Any serial-number setting is
            // refused while serial management is off.
            if (!GestitoMatricole)
            {
                // A whitespace-only ClasseNumerazioneMatricole counts as empty here. Example:
                // GestitoMatricole off, MatricoleAutomatiche on and no class gives this message
                // and also the missing-class message from the automatic-serial check, so one
                // setting can produce two errors.
                if (MatricoleAutomatiche || !String.IsNullOrWhiteSpace(ClasseNumerazioneMatricole) || GeneraCodiceMatricolaPreSalvataggio)
                {
                    messageList.Add(new MessageItem("Impossibile definire le impostazioni per le Matricole senza averne attivato la gestione", -1, MessageType.Error));
                }                
            }

            // The converse of the automatic-lot check. Any lot setting is refused while lot
            // management is off.
            if (!GestitoLotti)
            {
                // Same pattern for lots. Example: GestitoLotti off with only
                // GeneraCodiceLottoPreSalvataggio set adds this single message.
                if (LottiAutomatici || !String.IsNullOrWhiteSpace(ClasseNumerazioneLotti) || GeneraCodiceLottoPreSalvataggio)
                {
                    messageList.Add(new MessageItem("Impossibile definire le impostazioni per i Lotti senza averne attivato la gestione", -1, MessageType.Error));
                }
            }

            // The converse of the RAEE rule above. Service codes may be filled only when the item
            // is subject to the fee, so the flag and the codes must always agree.
            if (!SoggettoContributoRAEE)
            {
                // Together with the rule that runs while the flag is set, this covers both
                // directions. The four service codes are compared with IsNullOrWhiteSpace, so
                // spaces count as blank.
                if (!String.IsNullOrWhiteSpace(DatiRaee.Servizio1) || !String.IsNullOrWhiteSpace(DatiRaee.Servizio2) || !String.IsNullOrWhiteSpace(DatiRaee.Servizio3) || !String.IsNullOrWhiteSpace(DatiRaee.Servizio4))
                {
                    messageList.Add(new MessageItem("Impossibile definire i Codici Servizi RAEE senza averne attivato la gestione", -1, MessageType.Error));
                }
            }

            // A base-variant item must be managed by variants. Together with the next section,
            // this means it also needs at least one variant category.
            if (BaseVariante && !GestitoVarianti)
            {
                // This check runs separately from the variant section below. A base-variant item
                // with variants off also gets no variant-category checks, because that section
                // looks only at GestitoVarianti.
                messageList.Add(new MessageItem("Impostare la gestione a varianti, l'articolo è definito come base variante", -1, "GestitoVarianti", MessageType.Error));
            }

            #region Gestione Varianti

            if (GestitoVarianti)
            {
                // With no categories this message is added, and the loop below then has no rows to
                // check.
                if (CategorieVarianti.Count() == 0)
                {
                    messageList.Add(new MessageItem("Impostare almeno una variante", -1, "GestitoVarianti", MessageType.Error));
                }

                // Five is the limit because combination and barcode rows hold at most five variant
                // values, Variante1 to Variante5.
                if (CategorieVarianti.Count() > 5)
                {
                    // The limit is passed as the format argument that fills {0}. The number 5
                    // appears both here and in the condition, so changing the limit means changing
                    // both.
                    messageList.Add(new MessageItem("Impossibile specificare più di {0} varianti", -1, "GestitoVarianti", MessageType.Error, 5.ToString()));
                }

                // One-based row position shown in the missing-code message. It advances for every
                // row, with or without a code, so it matches the row's place in the list.
                int riga = 1;

                // The loop runs even when the count check above has already failed, so six
                // categories can produce the limit message and per-row messages together.
                foreach (RigaVarianti categoriaVariante in CategorieVarianti)
                {
                    if (!String.IsNullOrWhiteSpace(categoriaVariante.CodiceCategoria))
                    {
                        // Codes are compared with string equality, so "a" and "A" count as
                        // different categories. The nested count is quadratic, which the
                        // five-category limit keeps small.
                        if (CategorieVarianti.Where(a => a.CodiceCategoria == categoriaVariante.CodiceCategoria).Count() > 1)
                        {
                            messageList.Add(new MessageItem("Variante duplicata", -1, MessageType.Error));
                            // The loop stops at the first category code that occurs more than
                            // once. So only one duplicate message is added however many duplicates
                            // exist, and rows after that point are not checked for a missing code.
                            break;
                        }
                    }
                    else
                    {
                        // riga is passed as text to fill {0}. Example: categories "A", blank, "B"
                        // give one message for row 2, and rows 1 and 3 pass.
                        messageList.Add(new MessageItem("Varianti - Riga: {0} - Manca il codice della Categoria Variante", -1, MessageType.Error, riga.ToString()));
                    }
                    // The counter advances for rows with or without a code, and is skipped only
                    // when the loop stops on a duplicate.
                    riga++;
                }
            }
            else if (CategorieVarianti.Count() > 0)
            {
                // Categories left in the list while variants are off are an error. They must be
                // removed, not just ignored.
                messageList.Add(new MessageItem("Eliminare le varianti specificate", -1, "GestitoVarianti", MessageType.Error));
            }
            #endregion
            #region Gestione Opzioni

            if (GestitoOpzioni)
            {
                
                // An empty option list with GestitoOpzioni on adds this message, and the loop
                // below then checks nothing.
                if (OpzioniConfigurazione.Count() == 0)
                {
                    messageList.Add(new MessageItem("Impostare almeno un'opzione", -1, "GestitoOpzioni", MessageType.Error));
                }

                // At most 20 options may be configured, and none is allowed while options are off.
                if (OpzioniConfigurazione.Count() > 20)
                {
                    // As with variants, the limit 20 appears both in the condition and as the {0}
                    // argument.
                    messageList.Add(new MessageItem("Impossibile specificare più di {0} opzioni", -1, "GestitoOpzioni", MessageType.Error, 20.ToString()));
                }

                // This is a separate counter from the one in the variant loop, starting again at 1
                // for the option list.
                int riga = 1;

                // Each option row goes through three checks in turn: a repeated code, a missing
                // code, and a clash with a variant category. The first of these can end the loop.
                foreach (RigaVarianti opzioneConfigurazione in OpzioniConfigurazione)
                {
                    if (!String.IsNullOrWhiteSpace(opzioneConfigurazione.CodiceCategoria))
                    {
                        if (OpzioniConfigurazione.Where(a => a.CodiceCategoria == opzioneConfigurazione.CodiceCategoria).Count() > 1)
                        {
                            messageList.Add(new MessageItem("Opzione duplicata", -1, MessageType.Error));
                            // As with variants, the first repeated option code ends the loop. Only
                            // one duplicate message is added, and later rows are checked neither
                            // for a missing code nor against the variant categories.
                            break;
                        }
                    }
                    else
                    {
                        // riga fills {0} with the one-based position of the option row that has no
                        // code.
                        messageList.Add(new MessageItem("Opzioni - Riga: {0} - Manca il codice dell'opzione di configurazione", -1, MessageType.Error, riga.ToString()));
                    }

                    // An option may not reuse a code already listed among the variant categories.
                    // Each option row that does so adds its own message with its position and
                    // code. The comparison is exact string equality, so it is case-sensitive.
                    if (CategorieVarianti.Where(a => a.CodiceCategoria == opzioneConfigurazione.CodiceCategoria).Count() > 0)
                    {
                        // Two arguments fill {0} and {1}: the option's position and its code.
                        // Example: a variant category "A" and option rows "B", "A" add this
                        // message once, for row 2 with code "A".
                        messageList.Add(new MessageItem("Opzioni - Riga: {0} - La categoria {1} è già utilizzata come Variante", -1, MessageType.Error, riga.ToString(), opzioneConfigurazione.CodiceCategoria));
                    }

                    // Reached for every row that does not end the loop, blank or not, so the
                    // positions match the list order.
                    riga++;
                }
            }
            else if (OpzioniConfigurazione.Count() > 0)
            {
                // Options left in the list while option management is off are an error and must be
                // removed.
                messageList.Add(new MessageItem("Eliminare le opzioni di configurazione specificate", -1, "GestitoOpzioni", MessageType.Error));
            }

            #endregion

            #region Gestione Produzione

            // An item managed by serial numbers may not have a scrap percentage. Any nonzero
            // value, positive or negative, is rejected.
            if (GestitoMatricole)
            {
                if (DatiProduzione.PercentualeSfrido != 0)
                {
                    messageList.Add(new MessageItem("Impostare la Percentuale Sfrido a 0, l'elemento è gestito a matricole e non può gestire lo sfrido", -1, "PercentualeSfrido", MessageType.Error));
                }
            }

            // The same zero-versus-negative rule as for the depot rows, applied to the item-level
            // production data. Both branches add the same message and field, so the user sees one
            // error either way.
            if (ControlloSottoScortaObbligatorio)
            {
                // This is the same NonRiordinare exemption as for the depot rows. When the
                // item-level supply type is NonRiordinare, ScortaMinimaSottoscorta is not checked
                // at all.
                if (DatiProduzione.TipoApprovvigionamentoSottoscorta != TipoApprovvigionamentoSottoscorta.NonRiordinare && DatiProduzione.ScortaMinimaSottoscorta <= 0)
                {
                    messageList.Add(new MessageItem("Impostare la Scorta Minima per il reintegro del Sottoscorta", -1, "ScortaMinimaSottoscorta", MessageType.Error));
                }
            }
            else if (DatiProduzione.TipoApprovvigionamentoSottoscorta != TipoApprovvigionamentoSottoscorta.NonRiordinare && DatiProduzione.ScortaMinimaSottoscorta < 0)
            {
                // Without mandatory control, ScortaMinimaSottoscorta 0 passes and -1 fails for any
                // type other than NonRiordinare.
                messageList.Add(new MessageItem("Impostare la Scorta Minima per il reintegro del Sottoscorta", -1, "ScortaMinimaSottoscorta", MessageType.Error));
            }

            // This message is triggered only by a standard lot quantity of exactly zero under
            // TawmaticScortaFissa.
            if (DatiProduzione.TipoApprovvigionamentoSottoscorta == TipoApprovvigionamentoSottoscorta.TawmaticScortaFissa && DatiProduzione.QuantitaLottoStandardSottoscorta == 0)
            {
                messageList.Add(new MessageItem("Impostare il Lotto Standard per il reintegro del Sottoscorta", -1, "QuantitaLottoStandardSottoscorta", MessageType.Error));
            }

            // This message is triggered only by a maximum stock of exactly zero under
            // FabbisognoFissoMassimoConScadenza.
            if (DatiProduzione.TipoApprovvigionamentoSottoscorta == TipoApprovvigionamentoSottoscorta.FabbisognoFissoMassimoConScadenza && DatiProduzione.ScortaMassimaSottoscorta == 0)
            {
                messageList.Add(new MessageItem("Impostare la Scorta Massima per il reintegro del Sottoscorta", -1, "ScortaMassimaSottoscorta", MessageType.Error));
            }

            // For purchase, internal production and subcontracting alike, a FabbisognoFissoMassimo
            // requirement needs a standard lot above zero. Zero and negative lots are both
            // rejected.
            if (DatiProduzione.TipoFabbisognoAcquisto == TipoFabbisogno.FabbisognoFissoMassimo && DatiProduzione.QuantitaLottoStandardAcquisto <= 0)
            {
                // The three requirement types are checked independently, so each one set to
                // FabbisognoFissoMassimo with a lot at or below 0 adds its own message. Example:
                // purchase and subcontracting both at 0 give two messages.
                messageList.Add(new MessageItem("Impostare il Lotto Standard degli Ordini a Fornitore", -1, "QuantitaLottoStandardAcquisto", MessageType.Error));
            }
            // Internal production uses its own requirement type and lot field, with the same rule.
            if (DatiProduzione.TipoFabbisognoProduzione == TipoFabbisogno.FabbisognoFissoMassimo && DatiProduzione.QuantitaLottoStandardProduzione <= 0)
            {
                messageList.Add(new MessageItem("Impostare il Lotto Standard degli Ordini di Produzione Interni", -1, "QuantitaLottoStandardProduzione", MessageType.Error));
            }

            // The subcontracting counterpart, using TipoFabbisognoTerzista and
            // QuantitaLottoStandardTerzista.
            if (DatiProduzione.TipoFabbisognoTerzista == TipoFabbisogno.FabbisognoFissoMassimo && DatiProduzione.QuantitaLottoStandardTerzista <= 0)
            {
                messageList.Add(new MessageItem("Impostare il Lotto Standard del Conto Lavoro", -1, "QuantitaLottoStandardTerzista", MessageType.Error));
            }

            #endregion

            #region Gestione BarCode

            // rowValidationsBarCode always gets the seven type, code and checksum rules. The two
            // length rules are added after them only when CheckDigitBarCodeManuale is set.
            RowValidations rowValidationsBarCode = new RowValidations();

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // Barcode type and code must be set together. A Nessuno row with a blank code
                    // passes, a typed row without a code fails here, and the reverse case fails in
                    // the next rule.
                    return a.TipoBarCode != TipoBarCode.Nessuno && String.IsNullOrWhiteSpace(a.BarCode);
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Indicare il codice del BarCode", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // The reverse of the previous rule: a code with no type chosen. A row with
                    // type Nessuno and a blank code matches neither rule and passes.
                    return a.TipoBarCode == TipoBarCode.Nessuno && !String.IsNullOrWhiteSpace(a.BarCode);
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Indicare il Tipo BarCode", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // These two barcode types are refused on manually entered rows. The message
                    // directs them to the barcode import schema.
                    return a.TipoBarCode == TipoBarCode.SchemaImportazioneBarCode || a.TipoBarCode == TipoBarCode.SerialControlSGTIN;
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Il Tipo BarCode indicato non è ammesso, deve essere gestito con Schema Importazione BarCode", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // This rule treats a return of -1 from ChecksumEan8 as a format failure. It
                    // applies only to EAN-8 rows with a non-blank code.
                    return a.TipoBarCode == TipoBarCode.Ean8 && !String.IsNullOrWhiteSpace(a.BarCode) && UtilityGestionale.ChecksumEan8(a.BarCode) == -1;
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Il BarCode inserito non rispecchia le regole EAN-8", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // A separate rule with its own message for an EAN-8 code whose check character
                    // IsCorrectEAN8 does not accept. A row can receive both this and the previous
                    // EAN-8 message.
                    return a.TipoBarCode == TipoBarCode.Ean8 && !String.IsNullOrWhiteSpace(a.BarCode) && !Common.UtilityGestionale.IsCorrectEAN8(a.BarCode);
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Il BarCode inserito non rispecchia le regole EAN-8, carattere di controllo errato", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // Same pair of checks as for EAN-8, here through ChecksumEan13 returning -1
                    // and, below, IsCorrectEAN13.
                    return a.TipoBarCode == TipoBarCode.Ean13 && !String.IsNullOrWhiteSpace(a.BarCode) && UtilityGestionale.ChecksumEan13(a.BarCode) == -1;
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Il BarCode inserito non rispecchia le regole EAN-13", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
            {
                Predicate = delegate (RigaBarCode a)
                {
                    // The EAN-13 counterpart of the IsCorrectEAN8 rule, with its own message for a
                    // wrong check character.
                    return a.TipoBarCode == TipoBarCode.Ean13 && !String.IsNullOrWhiteSpace(a.BarCode) && !UtilityGestionale.IsCorrectEAN13(a.BarCode);
                },

                Message = delegate (RigaBarCode row, string pos)
                {
                    return new MessageItem("Riga: {0} - Il BarCode inserito non rispecchia le regole EAN-13, carattere di controllo errato", -1, "RigheBarCode", MessageType.Error, pos);
                }
            });

            // The flag is read once while the rules are built, so every barcode row in this call
            // gets the same length rules.
            if (CheckDigitBarCodeManuale)
            {
                rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
                {
                    Predicate = delegate (RigaBarCode a)
                    {
                        // With the manual check digit flag, a 7-character EAN-8 is rejected,
                        // because the user must type all 8 characters including the check digit.
                        // Without the flag this length rule is not added.
                        return a.TipoBarCode == TipoBarCode.Ean8 && a.BarCode != null && a.BarCode.Length == 7;
                    },

                    Message = delegate (RigaBarCode row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Carattere di controllo manuale: il BarCode EAN-8 deve essere di 8 caratteri", -1, "RigheBarCode", MessageType.Error, pos);
                    }
                });

                rowValidationsBarCode.Add(new RowValidation<RigaBarCode>
                {
                    Predicate = delegate (RigaBarCode a)
                    {
                        // With the manual check digit flag, a 12-character EAN-13 is rejected,
                        // because the user must type all 13 characters. Without the flag this
                        // length rule is not added.
                        return a.TipoBarCode == TipoBarCode.Ean13 && a.BarCode != null && a.BarCode.Length == 12;
                    },

                    Message = delegate (RigaBarCode row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Carattere di controllo manuale: il BarCode EAN-13 deve essere di 13 caratteri", -1, "RigheBarCode", MessageType.Error, pos);
                    }
                });
            }

            // Repeated barcodes are reported before the per-row rules run, so duplicate messages
            // come before row messages in the list.
            RigheBarCode.CheckDuplicatedValueRule("BarCode", new MessageItem("BarCode duplicato", -1), messageList);
            // The rule list goes in the order it was built, so the manual-length rules, when
            // present, follow the checksum rules.
            RigheBarCode.CheckValidationRules(rowValidationsBarCode, messageList);
            #endregion
            #region Articolo COLLO
            // A parcel item cannot use lots, serial numbers or variants. Its packaging rows must
            // also fit within VolumeConfezioneCollo.
            if (ArticoloCollo)
            {
                // These three checks repeat the no-stock bans for parcel items, but BaseVariante
                // gives no exemption here. A no-stock parcel item can therefore get two messages
                // for the same flag.
                if (GestitoLotti)
                {
                    messageList.Add(new MessageItem("L'articolo è di tipo collo. Non si può gestire a lotti", -1, "GestitoLotti", MessageType.Error));
                }

                if (GestitoMatricole)
                {
                    messageList.Add(new MessageItem("L'articolo è di tipo collo. Non si può gestire a matricole", -1, "GestitoMatricole", MessageType.Error));
                }

                if (GestitoVarianti)
                {
                    messageList.Add(new MessageItem("L'articolo è di tipo collo. Non si può gestire a varianti", -1, "GestitoVarianti", MessageType.Error));
                }

                // Each packaging row adds its maximum package count times its volume less the
                // tolerance percentage. Example: 10 packages of volume 2 with tolerance 5 give 10
                // × (2 − 2 × 5 / 100) = 10 × 1.9 = 19. An empty packaging list sums to 0. The cast
                // to decimal keeps the whole product in decimal arithmetic.
                decimal volumeTotaleConfezioni = RigheConfezioni.Sum((RigaConfezione a) => (decimal)a.NrMassumoConfezioni * (a.VolumeConfezione - a.VolumeConfezione * a.Tolleranza / 100m));

                // Only a total strictly above the parcel capacity is rejected. A total equal to
                // VolumeConfezioneCollo passes. Example: rows totalling 19 pass against a capacity
                // of 19 and fail against 18.
                if (volumeTotaleConfezioni > VolumeConfezioneCollo)
                {
                    messageList.Add(new MessageItem("La somma dei volumi indicate nelle righe delle confezioni supera il volume massimo consentito.", -1, "GestitoVarianti", MessageType.Error));
                }
            }
            #endregion
            #region Gestione Tabella Varianti

            // This rule set is built whatever GestitoVarianti says. With an empty
            // CategorieVarianti no completeness rule is added, so only the duplicate-combination
            // check below can report anything.
            RowValidations rowValidationsTabVarianti = new RowValidations();

            // Which combination-row fields are required depends on how many variant categories are
            // defined. With N categories, Variante1 through VarianteN must be non-blank, and the
            // later slots are not checked. Example: with 3 categories, a row with Variante1 to
            // Variante3 filled and Variante4 blank passes. With 0 categories, or more than 5, no
            // completeness rule is added.
            if (CategorieVarianti.Count == 1)
            {
                rowValidationsTabVarianti.Add(new RowValidation<RigaCombinazioniArticoliDaGenerare>
                {
                    Predicate = delegate (RigaCombinazioniArticoliDaGenerare a)
                    {
                        return String.IsNullOrWhiteSpace(a.Variante1);
                    },

                    Message = delegate (RigaCombinazioniArticoliDaGenerare row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheCombinazioniArticoliDaGenerare", MessageType.Error, pos);
                    }
                });
            }
            // The five if blocks cannot both match, because Count has a single value, so at most
            // one completeness rule is added.
            if (CategorieVarianti.Count == 2)
            {
                rowValidationsTabVarianti.Add(new RowValidation<RigaCombinazioniArticoliDaGenerare>
                {
                    Predicate = delegate (RigaCombinazioniArticoliDaGenerare a)
                    {
                        return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2);
                    },

                    Message = delegate (RigaCombinazioniArticoliDaGenerare row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheCombinazioniArticoliDaGenerare", MessageType.Error, pos);
                    }
                });
            }
            if (CategorieVarianti.Count == 3)
            {
                rowValidationsTabVarianti.Add(new RowValidation<RigaCombinazioniArticoliDaGenerare>
                {
                    Predicate = delegate (RigaCombinazioniArticoliDaGenerare a)
                    {
                        return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2) || String.IsNullOrWhiteSpace(a.Variante3);
                    },

                    Message = delegate (RigaCombinazioniArticoliDaGenerare row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheCombinazioniArticoliDaGenerare", MessageType.Error, pos);
                    }
                });
            }
            if (CategorieVarianti.Count == 4)
            {
                rowValidationsTabVarianti.Add(new RowValidation<RigaCombinazioniArticoliDaGenerare>
                {
                    Predicate = delegate (RigaCombinazioniArticoliDaGenerare a)
                    {
                        return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2) || String.IsNullOrWhiteSpace(a.Variante3) || String.IsNullOrWhiteSpace(a.Variante4);
                    },

                    Message = delegate (RigaCombinazioniArticoliDaGenerare row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheCombinazioniArticoliDaGenerare", MessageType.Error, pos);
                    }
                });
            }
            if (CategorieVarianti.Count == 5)
            {
                rowValidationsTabVarianti.Add(new RowValidation<RigaCombinazioniArticoliDaGenerare>
                {
                    Predicate = delegate (RigaCombinazioniArticoliDaGenerare a)
                    {
                        return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2) || String.IsNullOrWhiteSpace(a.Variante3) || String.IsNullOrWhiteSpace(a.Variante4) || String.IsNullOrWhiteSpace(a.Variante5);
                    },

                    Message = delegate (RigaCombinazioniArticoliDaGenerare row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheCombinazioniArticoliDaGenerare", MessageType.Error, pos);
                    }
                });
            }

            RigheCombinazioniArtDaGenerare.CheckValidationRules(rowValidationsTabVarianti, messageList);

            // The guard only skips the grouping query. An empty table would produce no groups
            // anyway.
            if (RigheCombinazioniArtDaGenerare.Count > 0)
            {
                // Rows are grouped by all five variant values together, and any group with more
                // than one row is a repeated combination. Grouping uses default string equality,
                // so it is case-sensitive and a null value does not match an empty string.
                foreach (var item in from varianti in RigheCombinazioniArtDaGenerare.Cast<RigaCombinazioniArticoliDaGenerare>()
                                     group varianti by new { varianti.Variante1, varianti.Variante2, varianti.Variante3, varianti.Variante4, varianti.Variante5 } into valori
                                     select new { valori.Key.Variante1, valori.Key.Variante2, valori.Key.Variante3, valori.Key.Variante4, valori.Key.Variante5, Count = valori.Count() } into a
                                     where a.Count > 1
                                     select a)
                {
                    String message = "I valori";
                    if (!String.IsNullOrWhiteSpace(item.Variante1))
                    {
                        message += " " + item.Variante1;
                    }

                    if (!String.IsNullOrWhiteSpace(item.Variante2))
                    {
                        message += " " + item.Variante2;
                    }

                    if (!String.IsNullOrWhiteSpace(item.Variante3))
                    {
                        message += " " + item.Variante3;
                    }

                    if (!String.IsNullOrWhiteSpace(item.Variante4))
                    {
                        message += " " + item.Variante4;
                    }

                    if (!String.IsNullOrWhiteSpace(item.Variante5))
                    {
                        message += " " + item.Variante5;
                    }

                    message += " sono duplicati";

                    // One message for each repeated combination, however many rows share it. Three
                    // identical rows still give one message.
                    messageList.Add(new MessageItem(message, -1, "RigheCombinazioniArticoliDaGenerare", MessageType.Error));
                }
            }

            // Nothing in this branch runs while GestioneBarCodeVarianti is off, so the variant
            // barcode rows and TipoBarCodeVarianti are not checked at all then.
            if (GestioneBarCodeVarianti)
            {
                // Variant barcodes cannot be combined with automatic lot or serial numbering.
                if (LottiAutomatici)
                {
                    // The automatic lot and serial conflicts are reported separately, so an item
                    // with both automatic lots and automatic serials gets two messages.
                    messageList.Add(new MessageItem("Non è possibile abilitare la Gestione BarCode Varianti se l'articolo è gestito a Lotti Automatici.", -1, "GestioneBarCodeVarianti", MessageType.Error));
                }

                if (MatricoleAutomatiche)
                {
                    messageList.Add(new MessageItem("Non è possibile abilitare la Gestione BarCode Varianti se l'articolo è gestito a Matricole Automatiche.", -1, "GestioneBarCodeVarianti", MessageType.Error));
                }

                // When variant barcodes are enabled, a barcode type must be chosen, and the two
                // import-only types are refused, as on ordinary barcode rows.
                if (TipoBarCodeVarianti == TipoBarCode.Nessuno)
                {
                    // Nessuno is reported here. The two import-only types are reported by the next
                    // check, so a single value can never trigger both.
                    messageList.Add(new MessageItem("Indicare il Tipo BarCode delle varianti.", -1, "TipoBarCodeVarianti", MessageType.Error));
                }

                // The same two import-only types as for RigheBarCode, checked here on the single
                // entity-level type instead of per row.
                if (TipoBarCodeVarianti == TipoBarCode.SchemaImportazioneBarCode || TipoBarCodeVarianti == TipoBarCode.SerialControlSGTIN)
                {
                    messageList.Add(new MessageItem("Il Tipo BarCode indicato non è ammesso.", -1, "TipoBarCodeVarianti", MessageType.Error));
                }

                #region Gestione Tabella BarCode Varianti

                // The variant barcode table is validated only inside this branch, so with
                // GestioneBarCodeVarianti off none of its rows are checked here.
                RowValidations rowValidationsBarCodeVarianti = new RowValidations();

                rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                {
                    Predicate = delegate (RigaBarCodeVarianti a)
                    {
                        // These row rules take the barcode type from the entity-level
                        // TipoBarCodeVarianti, not from the row, so every variant barcode is
                        // checked against one symbology.
                        return TipoBarCodeVarianti == TipoBarCode.Ean8 && !String.IsNullOrWhiteSpace(a.BarCode) && UtilityGestionale.ChecksumEan8(a.BarCode) == -1;
                    },

                    Message = delegate (RigaBarCodeVarianti row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Il BarCode inserito non rispecchia le regole EAN-8", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                    }
                });

                rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                {
                    Predicate = delegate (RigaBarCodeVarianti a)
                    {
                        // Only the checksum rules apply to variant rows. The check-character rules
                        // and the manual-length rules used for RigheBarCode are not added to this
                        // set.
                        return TipoBarCodeVarianti == TipoBarCode.Ean13 && !String.IsNullOrWhiteSpace(a.BarCode) && UtilityGestionale.ChecksumEan13(a.BarCode) == -1;
                    },

                    Message = delegate (RigaBarCodeVarianti row, string pos)
                    {
                        return new MessageItem("Riga: {0} - Il BarCode inserito non rispecchia le regole EAN-13", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                    }
                });

                // Same completeness rule as for the combination table. The number of variant
                // categories decides how many of Variante1 to Variante5 must be filled on each
                // barcode row.
                if (CategorieVarianti.Count == 1)
                {
                    rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                    {
                        Predicate = delegate (RigaBarCodeVarianti a)
                        {
                            return String.IsNullOrWhiteSpace(a.Variante1);
                        },

                        Message = delegate (RigaBarCodeVarianti row, string pos)
                        {
                            return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                        }
                    });
                }
                if (CategorieVarianti.Count == 2)
                {
                    rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                    {
                        Predicate = delegate (RigaBarCodeVarianti a)
                        {
                            return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2);
                        },

                        Message = delegate (RigaBarCodeVarianti row, string pos)
                        {
                            return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                        }
                    });
                }
                if (CategorieVarianti.Count == 3)
                {
                    rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                    {
                        Predicate = delegate (RigaBarCodeVarianti a)
                        {
                            return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2) || String.IsNullOrWhiteSpace(a.Variante3);
                        },

                        Message = delegate (RigaBarCodeVarianti row, string pos)
                        {
                            return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                        }
                    });
                }
                if (CategorieVarianti.Count == 4)
                {
                    rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                    {
                        Predicate = delegate (RigaBarCodeVarianti a)
                        {
                            return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2) || String.IsNullOrWhiteSpace(a.Variante3) || String.IsNullOrWhiteSpace(a.Variante4);
                        },

                        Message = delegate (RigaBarCodeVarianti row, string pos)
                        {
                            return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                        }
                    });
                }
                if (CategorieVarianti.Count == 5)
                {
                    rowValidationsBarCodeVarianti.Add(new RowValidation<RigaBarCodeVarianti>
                    {
                        Predicate = delegate (RigaBarCodeVarianti a)
                        {
                            return String.IsNullOrWhiteSpace(a.Variante1) || String.IsNullOrWhiteSpace(a.Variante2) || String.IsNullOrWhiteSpace(a.Variante3) || String.IsNullOrWhiteSpace(a.Variante4) || String.IsNullOrWhiteSpace(a.Variante5);
                        },

                        Message = delegate (RigaBarCodeVarianti row, string pos)
                        {
                            return new MessageItem("Riga: {0} - Valore Variante non completo", -1, "RigheBarCodeVarianti", MessageType.Error, pos);
                        }
                    });
                }

                // Within the variant barcode table, each barcode may appear only once.
                RigheBarCodeVarianti.CheckDuplicatedValueRule("BarCode", new MessageItem("BarCode duplicato", -1), messageList);
                // The duplicate check covers only this table. A barcode that also appears in
                // RigheBarCode is not compared with it here.
                RigheBarCodeVarianti.CheckValidationRules(rowValidationsBarCodeVarianti, messageList);

                // The guard only skips the grouping query when the table has no rows.
                if (RigheBarCodeVarianti.Count > 0)
                {
                    // Same grouping as for the combination table. Two barcode rows may not carry
                    // the same five variant values, compared case-sensitively.
                    foreach (var item in from varianti in RigheBarCodeVarianti.Cast<RigaBarCodeVarianti>()
                                         group varianti by new { varianti.Variante1, varianti.Variante2, varianti.Variante3, varianti.Variante4, varianti.Variante5 } into valori
                                         select new { valori.Key.Variante1, valori.Key.Variante2, valori.Key.Variante3, valori.Key.Variante4, valori.Key.Variante5, Count = valori.Count() } into a
                                         where a.Count > 1
                                         select a)
                    {
                        // The message is built the same way as for the combination table, listing
                        // the non-blank values of the repeated combination in slot order.
                        String message = "I valori";
                        if (!String.IsNullOrWhiteSpace(item.Variante1))
                        {
                            message += " " + item.Variante1;
                        }

                        if (!String.IsNullOrWhiteSpace(item.Variante2))
                        {
                            message += " " + item.Variante2;
                        }

                        if (!String.IsNullOrWhiteSpace(item.Variante3))
                        {
                            message += " " + item.Variante3;
                        }

                        if (!String.IsNullOrWhiteSpace(item.Variante4))
                        {
                            message += " " + item.Variante4;
                        }

                        if (!String.IsNullOrWhiteSpace(item.Variante5))
                        {
                            message += " " + item.Variante5;
                        }

                        message += " sono duplicati";

                        // The field name sent with this message is RigheBarCodeVarianti, which
                        // ties it to the variant barcode table and not to the combination table.
                        messageList.Add(new MessageItem(message, -1, "RigheBarCodeVarianti", MessageType.Error));
                    }
                }
            }
                #endregion

            #endregion
        }
        #endregion

    }
}
