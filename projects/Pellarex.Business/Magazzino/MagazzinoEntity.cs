/*
 * Defines the serializable records for warehouse movement outcomes and for three kinds of item
 * category: merchandise, statistical and valuation. Each record keeps its values in private fields
 * behind properties marked with DataMember and with Column attributes that name the stored column.
 * Every such setter follows one pattern: it compares the new value with the stored one, and only
 * on a difference it calls the inherited changing hook, assigns, then calls the changed hook. The
 * outcome records derive from AbstractTempTableItem and the category records from
 * AbstractCardEntity. Each category record overrides OnIsValid with an empty body.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex;

namespace Pellarex.Magazzino
{
    #region Srap

    /// <summary>
    /// Positive-outcome row that ties a movement identifier to a registration date and a deposit
    /// code. It has no validation override and no explicit constructor, so its fields start at the
    /// language defaults.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPositivo : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields are read and written only through the properties below. Writing them
        /// directly would skip the change notifications.
        /// </summary>
        private int mIdMovMag;
        private DateTime mDataRegistrazione;
        private string mDeposito;

        /// <summary>
        /// The serialized member and the Column mapping share the property name. Renaming either
        /// one changes the wire contract or the column binding.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovMag")]
        public int IdMovMag
        {
            get
            {
                return mIdMovMag;
            }
            set
            {
                // Assigning the current value is a no-op that raises nothing. On a fresh instance,
                // for example, setting 0 leaves the default 0 in place and fires neither hook.
                if (mIdMovMag != (value))
                {
                    // The changing hook runs before the field is overwritten, so a listener
                    // reading the property at that moment still sees the old value. The changed
                    // hook runs after the assignment and sees the new one.
                    this.RaiseNotifyPropertyChanging("IdMovMag");
                    mIdMovMag = value;
                    this.RaiseNotifyPropertyChanged("IdMovMag");
                }
            }
        }

        /// <summary>
        /// A fresh instance holds DateTime.MinValue here until a value is assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                // DateTime inequality compares ticks only. A value that differs from the stored
                // one only in its Kind counts as equal and raises no notification.
                if (mDataRegistrazione != (value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// The deposit code starts as null on a new instance.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                // String inequality compares by value, not by reference. Null and an empty string
                // count as different, so replacing null with "" raises both notifications.
                if (mDeposito != (value))
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
    }

    /// <summary>
    /// Negative-outcome header with one descriptive text per movement identifier. The rows below
    /// share IdMovMag, which can link them to a header.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdMovMag;
        private string mDescrizione;

        /// <summary>
        /// Same guarded set pattern as the other records. Setting an identical identifier raises
        /// nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovMag")]
        public int IdMovMag
        {
            get
            {
                return mIdMovMag;
            }
            set
            {
                if (mIdMovMag != (value))
                {
                    this.RaiseNotifyPropertyChanging("IdMovMag");
                    mIdMovMag = value;
                    this.RaiseNotifyPropertyChanged("IdMovMag");
                }
            }
        }

        /// <summary>
        /// Starts as null. Any change, including to or from null, runs both hooks around the
        /// assignment.
        /// </summary>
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
                if (mDescrizione != (value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }

    /// <summary>
    /// Negative-outcome row that carries an error code, a message and a MessageType for one
    /// movement.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdMovMag;
        private int mErrore;
        private string mMessaggio;
        /// <summary>
        /// The enum field starts at the default value of MessageType, whichever member that is,
        /// until a value is assigned.
        /// </summary>
        private MessageType mTipoErrore;

        [DataMember]
        [Column(Name = "IdMovMag")]
        public int IdMovMag
        {
            get
            {
                return mIdMovMag;
            }
            set
            {
                if (mIdMovMag != (value))
                {
                    this.RaiseNotifyPropertyChanging("IdMovMag");
                    mIdMovMag = value;
                    this.RaiseNotifyPropertyChanged("IdMovMag");
                }
            }
        }

        /// <summary>
        /// The property name and the column name differ here. The column is IdErrore while the
        /// notifications use "Errore", so code that matches on column names must use the attribute
        /// value.
        /// </summary>
        [DataMember]
        [Column(Name = "IdErrore")]
        public int Errore
        {
            get
            {
                return mErrore;
            }
            set
            {
                // The property name passed to both hooks is "Errore", not the column name.
                if (mErrore != (value))
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get
            {
                return mMessaggio;
            }
            set
            {
                if (mMessaggio != (value))
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }

        /// <summary>
        /// Stored under the TipoErrore column, and serialized along with the other outcome fields.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get
            {
                return mTipoErrore;
            }
            set
            {
                // Enum values are compared by their underlying numeric value.
                if (mTipoErrore != (value))
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }

    #endregion

    #region CategorieMerceologicheEntity

    /// <summary>
    /// Pellarex CategorieMerceologicheEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieMerceologicheEntity : AbstractCardEntity
    {
        #region private fields

        /// <summary>
        /// Five string fields start as null, the two flags start false and the integer identifier
        /// starts at 0. Only the properties change them.
        /// </summary>
        private string mCategoriaMerceologica;
        private string mDescrizione;
        private string mContoAnaliticaVenditeCommessaDefault;
        private string mContoAnaliticaAcquistiCommesseDefault;
        private string mContoAnaliticaVenditeCdcDefault;
        private string mContoAnaliticaAcquistiCdcDefault;
        private bool mFlagAzure;
        private bool mFlagTilby;
        private int mIdTilby;

        #endregion

        #region public properties

        /// <summary>
        /// The category code maps to the CodCatMerc column, so the property and column names
        /// differ. It carries no Required attribute here, unlike Descrizione.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatMerc")]
        public string CategoriaMerceologica
        {
            get
            {
                return mCategoriaMerceologica;
            }
            set
            {
                if (mCategoriaMerceologica != (value))
                {
                    this.RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        /// <summary>
        /// The Required attribute titled "Descrizione" marks the description as required. This
        /// class adds no check of its own for it.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != (value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The four default analytic account codes follow the same pattern and differ only in
        /// column name: sales or purchases, each for the order variant or the cost-centre variant.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAVenComDefault")]
        public string ContoAnaliticaVenditeCommessaDefault
        {
            get
            {
                return mContoAnaliticaVenditeCommessaDefault;
            }
            set
            {
                if (mContoAnaliticaVenditeCommessaDefault != (value))
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticaVenditeCommessaDefault");
                    mContoAnaliticaVenditeCommessaDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticaVenditeCommessaDefault");
                }
            }
        }

        /// <summary>
        /// Column CodContoANAAcqComDefault is the purchases counterpart of the sales account above.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAAcqComDefault")]
        public string ContoAnaliticaAcquistiCommesseDefault
        {
            get
            {
                return mContoAnaliticaAcquistiCommesseDefault;
            }
            set
            {
                if (mContoAnaliticaAcquistiCommesseDefault != (value))
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticaAcquistiCommesseDefault");
                    mContoAnaliticaAcquistiCommesseDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticaAcquistiCommesseDefault");
                }
            }
        }

        /// <summary>
        /// Maps to CodContoANAVenCdcDefault. The set guard here works the same as for the other
        /// string properties.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAVenCdcDefault")]
        public string ContoAnaliticaVenditeCdcDefault
        {
            get
            {
                return mContoAnaliticaVenditeCdcDefault;
            }
            set
            {
                if (mContoAnaliticaVenditeCdcDefault != (value))
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticaVenditeCdcDefault");
                    mContoAnaliticaVenditeCdcDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticaVenditeCdcDefault");
                }
            }
        }

        /// <summary>
        /// Maps to CodContoANAAcqCdcDefault. A fresh instance leaves it null.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAAcqCdcDefault")]
        public string ContoAnaliticaAcquistiCdcDefault
        {
            get
            {
                return mContoAnaliticaAcquistiCdcDefault;
            }
            set
            {
                if (mContoAnaliticaAcquistiCdcDefault != (value))
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticaAcquistiCdcDefault");
                    mContoAnaliticaAcquistiCdcDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticaAcquistiCdcDefault");
                }
            }
        }

        /// <summary>
        /// A plain boolean flag. Only a real true/false transition raises the notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "FlagAzure")]
        public bool FlagAzure
        {
            get
            {
                return mFlagAzure;
            }
            set
            {
                if (mFlagAzure != (value))
                {
                    this.RaiseNotifyPropertyChanging("FlagAzure");
                    mFlagAzure = value;
                    this.RaiseNotifyPropertyChanged("FlagAzure");
                }
            }
        }

        /// <summary>
        /// A second independent flag with the same guarded setter. Nothing in this class links it
        /// to the integer identifier below.
        /// </summary>
        [DataMember]
        [Column(Name = "FlagTilby")]
        public bool FlagTilby
        {
            get
            {
                return mFlagTilby;
            }
            set
            {
                if (mFlagTilby != (value))
                {
                    this.RaiseNotifyPropertyChanging("FlagTilby");
                    mFlagTilby = value;
                    this.RaiseNotifyPropertyChanged("FlagTilby");
                }
            }
        }

        /// <summary>
        /// The NoTemplate attribute sets this integer apart from the other columns. Like them, it
        /// uses the guarded setter and starts at 0.
        /// </summary>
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
                if (mIdTilby != (value))
                {
                    this.RaiseNotifyPropertyChanging("IdTilby");
                    mIdTilby = value;
                    this.RaiseNotifyPropertyChanged("IdTilby");
                }
            }
        }

        #endregion public properties

        #region non-Entity properties

        /// <summary>
        /// An auto-property with no Column attribute and no notification calls. It is serialized
        /// but has no column mapping, and setting it never runs the change hooks.
        /// </summary>
        [DataMember]
        public bool AbilitaDataFineValidita { get; set; }

        #endregion non-Entity properties

        /// <summary>
        /// The empty override adds no entries to messageList, so this class contributes no
        /// validation of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region construtor

        /// <summary>
        /// The empty constructor only chains to the base constructor, so all field defaults come
        /// from the language.
        /// </summary>
        public CategorieMerceologicheEntity()
            : base()
        {
        }

        #endregion construtor
    }

    #endregion

    #region CategorieStatisticheEntity

    /// <summary>
    /// Pellarex CategorieStatisticheEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieStatisticheEntity : AbstractCardEntity
    {
        #region private fields

        /// <summary>
        /// Both string fields start as null.
        /// </summary>
        private string mCategoriaStatistica;
        private string mDescrizione;

        #endregion

        #region public properties

        /// <summary>
        /// The code maps to column CodCatStat. Setting it to an equal string raises no
        /// notification.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatStat")]
        public string CategoriaStatistica
        {
            get
            {
                return mCategoriaStatistica;
            }
            set
            {
                if (mCategoriaStatistica != (value))
                {
                    this.RaiseNotifyPropertyChanging("CategoriaStatistica");
                    mCategoriaStatistica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        /// <summary>
        /// Marked Required with title "Descrizione", the same as the description of the merchandise
        /// category.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != (value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        #endregion public properties

        /// <summary>
        /// Adds no validation messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region construtor

        /// <summary>
        /// Only chains to the base constructor.
        /// </summary>
        public CategorieStatisticheEntity()
            : base()
        {
        }

        #endregion construtor
    }

    #endregion

    #region CategorieValorizzazioneEntity

    /// <summary>
    /// Pellarex CategorieValorizzazioneEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieValorizzazioneEntity : AbstractCardEntity
    {
        #region private fields

        /// <summary>
        /// The valuation type field starts at the enum's default value.
        /// </summary>
        private string mCategoriaValorizzazione;
        private string mDescrizione;
        private TipoValorizzazioneMagazzino mTipoValorizzazione;

        #endregion

        #region public properties

        /// <summary>
        /// The property name differs from its column CodCategoria. Mapping code must use the
        /// attribute value.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoria")]
        public string CategoriaValorizzazione
        {
            get
            {
                return mCategoriaValorizzazione;
            }
            set
            {
                if (mCategoriaValorizzazione != (value))
                {
                    this.RaiseNotifyPropertyChanging("CategoriaValorizzazione");
                    mCategoriaValorizzazione = value;
                    this.RaiseNotifyPropertyChanged("CategoriaValorizzazione");
                }
            }
        }

        /// <summary>
        /// The attributes are in reverse order compared with the other classes, which does not
        /// matter in C#. The description is still marked Required.
        /// </summary>
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != (value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The type is a TipoValorizzazioneMagazzino enum value stored under the TipoValorizzazione
        /// column.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValorizzazione")]
        public TipoValorizzazioneMagazzino TipoValorizzazione
        {
            get
            {
                return mTipoValorizzazione;
            }
            set
            {
                // The guard compares enum values, so reassigning the same member raises nothing.
                if (mTipoValorizzazione != (value))
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazione");
                    mTipoValorizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazione");
                }
            }
        }

        #endregion public properties

        /// <summary>
        /// Adds no validation messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region construtor

        /// <summary>
        /// Only chains to the base constructor, so TipoValorizzazione keeps its enum default until
        /// it is set.
        /// </summary>
        public CategorieValorizzazioneEntity()
            : base()
        {
        }

        #endregion construtor
    }

    #endregion
}
