/*
 * Holds one fixed asset under amortization: its identity and classification, the purchase it comes
 * from, fiscal and civil percentages, cost-centre and job assignments, lists of amortization and
 * movement rows, and totals carried over from the previous year. Each property with a backing
 * field raises a changing call before the write and a changed call after it, and only when the
 * value differs. SetCategoriaCespite stores the category and can fill defaults through
 * SetDatiCivilistici and SetDatiAnalitici. SetDatiStorici stores the historical data and derives
 * the previous-year totals in AggiornaTotali. OnIsValid reads the stored category without a null
 * check, so a category must be assigned before validation.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// The DataContract namespace together with the DataMember marks below decide which members
    /// data contract serialization reads and writes; unmarked fields such as the backing fields are
    /// never serialized directly.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CespitiInAmmortamentoEntity : AbstractCardEntity
    {
		#region Fields

        #region Private Fields

        /// <summary>
        /// Backing fields for the notifying properties; in this class each one is written only
        /// inside its own property setter, so every change in value goes through the notification
        /// calls.
        /// </summary>
        private string mAnagraficaCespite;
        private string mCodiceCespite;
        private string mDescrizione;
        private string mCategoria;
        private string mClasse;
        private string mSottoclasse;
        private decimal mCostoStoricoAcquisto;
        private int mIdDocAcq;
        private int mIdRigaAcq;
        private int mIdPrimaNota;
        private int mIdRigaPrimaNota;
        private DateTime mDataAcquisto;
        private int mQuantitaAcquisto;
        private decimal mPercentualeCivilistica;
        private decimal mPercentualeFiscale;
        private bool mAbilitaAmmortamentoCivilistico;
        private bool mManutenzioneOrdinaria;
        private decimal mPercentualeDeducibile;
        private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
        private short mDurataConcessione;
        private decimal mContributoConcedente;
        private TipologiaDocumento mTipoDocumentoAcquisto;
        private short mEsercizio;
        private bool mAmmortamentoEsercizioCorrenteDefinitivo;
        private bool mEsisteAmmortamentoDefinitivoDoppioBinario;
        private bool mDaPregressoSpeseManutenzione;
        private bool mMovimentatoInPregressoCespiti;
        private string mCommessa;
        private string mSottocommessa;
        private string mContoAnaliticoCommessa;
        private string mCentroDiCosto;
        private string mSottocentro;
        private string mModelloRiparto;
        private string mContoAnaliticoCdc;
        /// <summary>
        /// Three separate lists of the same row type; the constructor gives each an empty instance,
        /// but the setters accept null, so a later assignment can leave them null.
        /// </summary>
        private ObservableList<RigaAmmtiEffettuati> mRigheAmmtiEffettuati;
        private ObservableList<RigaAmmtiEffettuati> mRigheAmmtiFinanziariEffettuati;
        private ObservableList<RigaAmmtiEffettuati> mRigheAmmtiCivilisticiEffettuati;
        /// <summary>
        /// Until assigned these hold DateTime.MinValue; SetDatiCivilistici writes
        /// DBHelper.NullDateValue instead, and OnIsValid tests them with DBHelper.IsNullDate.
        /// </summary>
        private DateTime mDataInizioVitaUtile;
        private DateTime mDataFineVitaUtile;
        private short mDurataVitaUtile;
        private decimal mTotAmmtiCivilisticiEsercizioPrec;
        private decimal mTotFondoCivilisticoEsercizioPrec;
        private decimal mTotResiduoCivilisticoEsercizioPrec;
        private bool mEsisteAmmortamentoDefinitivo;
        private ObservableList<RigaMovimentiCespite> mRigheMovimentiCespite;
        #endregion
		#endregion

        #region Constructor
        /// <summary>
        /// Constructor for CespitiInAmmortamentoEntity
		/// </summary>
        public CespitiInAmmortamentoEntity()
        {
            // The lists are assigned through their properties, so each setter sees null replaced
            // by a new list and raises its notifications during construction.
            this.RigheAmmtiEffettuati = new ObservableList<RigaAmmtiEffettuati>();
            this.RigheAmmtiFinanziariEffettuati = new ObservableList<RigaAmmtiEffettuati>();
            this.RigheAmmtiCivilisticiEffettuati = new ObservableList<RigaAmmtiEffettuati>();
            this.RigheMovimentiCespite = new ObservableList<RigaMovimentiCespite>();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Not created by the constructor, so it stays null until a caller assigns it.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaMatricoleCespiti> RigheMatricole { get; set; }
        /// <summary>
        /// Set only through SetCategoriaCespite; OnIsValid, SetDatiCivilistici and SetDatiAnalitici
        /// all read it.
        /// </summary>
        [DataMember]
        public Pellarex.Common.CategorieCespiti CategorieCespitiEDI { get; protected set; }
        /// <summary>
        /// Set only through SetDatiStorici, which immediately derives the previous-year totals from
        /// it.
        /// </summary>
        [DataMember]
        public Pellarex.Cespiti.DatiStoriciCespite DatiStoriciCespiteEDI { get; protected set; }

        #region Interface Properties

        #region Data Properties
        /// <summary>
        /// The column name differs from the property name. OnIsValid requires a value that is not
        /// null or whitespace unless the category type is AltriBeni_NC.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string AnagraficaCespite
        {
            get { return mAnagraficaCespite; }
            set
            {
                // String inequality compares contents, so assigning an equal string raises no
                // notification and leaves the field unchanged.
                if (mAnagraficaCespite != value)
                {
                    // The changing call runs while the old value is still in place and the changed
                    // call after the new one is stored; moving the write would break that order
                    // for listeners.
                    this.RaiseNotifyPropertyChanging("AnagraficaCespite");
                    mAnagraficaCespite = value;
                    this.RaiseNotifyPropertyChanged("AnagraficaCespite");
                }
            }
        }
        /// <summary>
        /// SetAnagraficaCespite builds this value as the register code, a dot and a five-digit
        /// progressive number.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodiceCespite
        {
            get { return mCodiceCespite; }
            set
            {
                if (mCodiceCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCespite");
                    mCodiceCespite = value;
                    this.RaiseNotifyPropertyChanged("CodiceCespite");
                }
            }
        }
        /// <summary>
        /// Marked Required with a title; OnIsValid in this class does not check it itself.
        /// </summary>
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Copied from the register record by SetAnagraficaCespite.
        /// </summary>
        [DataMember]
        [Required(Title = "Categoria")]
        [Column(Name = "CodCategoria")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string Sottoclasse
        {
            get { return mSottoclasse; }
            set
            {
                if (mSottoclasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottoclasse");
                    mSottoclasse = value;
                    this.RaiseNotifyPropertyChanged("Sottoclasse");
                }
            }
        }
        /// <summary>
        /// Has no default-filling method in this class; it is written only by callers.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStoricoAcquisto")]
        [NoTemplate]
        public decimal CostoStoricoAcquisto
        {
            get { return mCostoStoricoAcquisto; }
            set
            {
                if (mCostoStoricoAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("CostoStoricoAcquisto");
                    mCostoStoricoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("CostoStoricoAcquisto");
                }
            }
        }
        /// <summary>
        /// The purchase document, purchase row and journal references are plain ints that stay 0
        /// until set.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocAcq")]
        public int IdDocAcq
        {
            get { return mIdDocAcq; }
            set
            {
                if (mIdDocAcq != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocAcq");
                    mIdDocAcq = value;
                    this.RaiseNotifyPropertyChanged("IdDocAcq");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRigaAcq")]
        public int IdRigaAcq
        {
            get { return mIdRigaAcq; }
            set
            {
                if (mIdRigaAcq != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaAcq");
                    mIdRigaAcq = value;
                    this.RaiseNotifyPropertyChanged("IdRigaAcq");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRigaPrimaNota")]
        public int IdRigaPrimaNota
        {
            get { return mIdRigaPrimaNota; }
            set
            {
                if (mIdRigaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaPrimaNota");
                    mIdRigaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdRigaPrimaNota");
                }
            }
        }
        /// <summary>
        /// Defaults to DateTime.MinValue; no method here fills it.
        /// </summary>
        [DataMember]
        [Column(Name = "DataAcquisto")]
        [NoTemplate]
        public DateTime DataAcquisto
        {
            get { return mDataAcquisto; }
            set
            {
                if (mDataAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("DataAcquisto");
                    mDataAcquisto = value;
                    this.RaiseNotifyPropertyChanged("DataAcquisto");
                }
            }
        }
        [DataMember]
        [Column(Name = "QtaAcquisto")]
        [NoTemplate]
        public int QuantitaAcquisto
        {
            get { return mQuantitaAcquisto; }
            set
            {
                if (mQuantitaAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaAcquisto");
                    mQuantitaAcquisto = value;
                    this.RaiseNotifyPropertyChanged("QuantitaAcquisto");
                }
            }
        }
        /// <summary>
        /// SetDatiCivilistici decides this value: 0 for life-based categories, the category's civil
        /// percentage otherwise, or a copy of PercentualeFiscale when civil amortization is off.
        /// </summary>
        [DataMember]
        [Column(Name = "PercCivilistica")]
        public decimal PercentualeCivilistica
        {
            get { return mPercentualeCivilistica; }
            set
            {
                if (mPercentualeCivilistica != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    mPercentualeCivilistica = value;
                    this.RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }
        /// <summary>
        /// Overwritten from the category when SetCategoriaCespite applies defaults;
        /// SetDatiCivilistici copies it into PercentualeCivilistica when civil amortization is off.
        /// </summary>
        [DataMember]
        [Column(Name = "PercFiscale")]
        public decimal PercentualeFiscale
        {
            get { return mPercentualeFiscale; }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    this.RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }
        /// <summary>
        /// SetCategoriaCespite only switches this on, for life-based categories, and never off.
        /// OnIsValid rejects it when TipoAmmortamento is Finanziario.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaAmmCivilistico")]
        public bool AbilitaAmmortamentoCivilistico
        {
            get { return mAbilitaAmmortamentoCivilistico; }
            set
            {
                if (mAbilitaAmmortamentoCivilistico != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaAmmortamentoCivilistico");
                    mAbilitaAmmortamentoCivilistico = value;
                    this.RaiseNotifyPropertyChanged("AbilitaAmmortamentoCivilistico");
                }
            }
        }
        /// <summary>
        /// Copied from the register record by SetAnagraficaCespite.
        /// </summary>
        [DataMember]
        [Column(Name = "ManutenzioneOrdinaria")]
        public bool ManutenzioneOrdinaria
        {
            get { return mManutenzioneOrdinaria; }
            set
            {
                if (mManutenzioneOrdinaria != value)
                {
                    this.RaiseNotifyPropertyChanging("ManutenzioneOrdinaria");
                    mManutenzioneOrdinaria = value;
                    this.RaiseNotifyPropertyChanged("ManutenzioneOrdinaria");
                }
            }
        }
        /// <summary>
        /// Overwritten from the category when defaults are applied.
        /// </summary>
        [DataMember]
        [Column(Name = "PercDeducibile")]
        public decimal PercentualeDeducibile
        {
            get { return mPercentualeDeducibile; }
            set
            {
                if (mPercentualeDeducibile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercentualeDeducibile");
                    mPercentualeDeducibile = value;
                    this.RaiseNotifyPropertyChanged("PercentualeDeducibile");
                }
            }
        }
        /// <summary>
        /// Mapped to a column named TipoAcquisizione. SetAnagraficaCespite copies it from the
        /// register, and OnIsValid compares it with Finanziario.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAcquisizione")]
        [Required(Title = "Tipo Ammortamento")]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get { return mTipoAmmortamento; }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    this.RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }
        /// <summary>
        /// Marked NoTemplate like the purchase cost, date and quantity; the short value is separate
        /// from TotDurataConcessioneEsercizioPrec, which is filled from historical data.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "DurataConcessioneIniz")]
        public short DurataConcessione
        {
            get { return mDurataConcessione; }
            set
            {
                if (mDurataConcessione != value)
                {
                    this.RaiseNotifyPropertyChanging("DurataConcessione");
                    mDurataConcessione = value;
                    this.RaiseNotifyPropertyChanged("DurataConcessione");
                }
            }
        }
        [DataMember]
        [NoTemplate]
        [Column(Name = "ContributoConcedenteIniz")]
        public decimal ContributoConcedente
        {
            get { return mContributoConcedente; }
            set
            {
                if (mContributoConcedente != value)
                {
                    this.RaiseNotifyPropertyChanging("ContributoConcedente");
                    mContributoConcedente = value;
                    this.RaiseNotifyPropertyChanged("ContributoConcedente");
                }
            }
        }
        /// <summary>
        /// Enum-typed, so the inequality check compares the underlying values.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumentoAcq")]
        public TipologiaDocumento TipoDocumentoAcquisto
        {
            get { return mTipoDocumentoAcquisto; }
            set
            {
                if (mTipoDocumentoAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoAcquisto");
                    mTipoDocumentoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoAcquisto");
                }
            }
        }
        /// <summary>
        /// This property and the four flags below carry DataMember but no Column attribute, unlike
        /// most of the data properties above.
        /// </summary>
        [DataMember]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    this.RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    this.RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        /// <summary>
        /// Kept apart from EsisteAmmortamentoDefinitivo further down; no method in this class reads
        /// or writes either one.
        /// </summary>
        [DataMember]
        public bool AmmortamentoEsercizioCorrenteDefinitivo
        {
            get { return mAmmortamentoEsercizioCorrenteDefinitivo; }
            set
            {
                if (mAmmortamentoEsercizioCorrenteDefinitivo != value)
                {
                    this.RaiseNotifyPropertyChanging("AmmortamentoEsercizioCorrenteDefinitivo");
                    mAmmortamentoEsercizioCorrenteDefinitivo = value;
                    this.RaiseNotifyPropertyChanged("AmmortamentoEsercizioCorrenteDefinitivo");
                }
            }
        }
        [DataMember]
        public bool EsisteAmmortamentoDefinitivoDoppioBinario
        {
            get { return mEsisteAmmortamentoDefinitivoDoppioBinario; }
            set
            {
                if (mEsisteAmmortamentoDefinitivoDoppioBinario != value)
                {
                    this.RaiseNotifyPropertyChanging("EsisteAmmortamentoDefinitivoDoppioBinario");
                    mEsisteAmmortamentoDefinitivoDoppioBinario = value;
                    this.RaiseNotifyPropertyChanged("EsisteAmmortamentoDefinitivoDoppioBinario");
                }
            }
        }
        [DataMember]
        public bool DaPregressoSpeseManutenzione
        {
            get { return mDaPregressoSpeseManutenzione; }
            set
            {
                if (mDaPregressoSpeseManutenzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DaPregressoSpeseManutenzione");
                    mDaPregressoSpeseManutenzione = value;
                    this.RaiseNotifyPropertyChanged("DaPregressoSpeseManutenzione");
                }
            }
        }
        [DataMember]
        public bool MovimentatoInPregressoCespiti
        {
            get { return mMovimentatoInPregressoCespiti; }
            set
            {
                if (mMovimentatoInPregressoCespiti != value)
                {
                    this.RaiseNotifyPropertyChanging("MovimentatoInPregressoCespiti");
                    mMovimentatoInPregressoCespiti = value;
                    this.RaiseNotifyPropertyChanged("MovimentatoInPregressoCespiti");
                }
            }
        }
        /// <summary>
        /// Written only by SetQuoteAmmortamentoCespiti, which ignores results flagged as
        /// definitive, so this keeps the last non-definitive result.
        /// </summary>
        [DataMember]
        public QuoteAmmortamentoResult QuoteAmmortamentoCespiti { get; protected set; }
        /// <summary>
        /// Plain auto-property: assigning it raises no notification.
        /// </summary>
        [DataMember]
        public bool ImportatoDaXml { get; set; }
        /// <summary>
        /// This and the six analytic properties below are overwritten from the category by
        /// SetDatiAnalitici whenever defaults are applied.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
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
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa
        {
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
        [DataMember]
        [Column(Name = "CodContoANACom")]
        public string ContoAnaliticoCommessa
        {
            get { return mContoAnaliticoCommessa; }
            set
            {
                if (mContoAnaliticoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    mContoAnaliticoCommessa = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto
        {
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
        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro
        {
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
        [DataMember]
        [Column(Name = "CodRiparto")]
        public string ModelloRiparto
        {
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
        [DataMember]
        [Column(Name = "CodContoANACdc")]
        public string ContoAnaliticoCdc
        {
            get { return mContoAnaliticoCdc; }
            set
            {
                if (mContoAnaliticoCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    mContoAnaliticoCdc = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no notification and no use in this class.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        /// <summary>
        /// The setter compares list references, so replacing the list with another instance
        /// notifies, while adding or removing rows never reaches this setter.
        /// </summary>
        [DataMember]
        public ObservableList<RigaAmmtiEffettuati> RigheAmmtiEffettuati
        {
            get { return mRigheAmmtiEffettuati; }
            set
            {
                if (mRigheAmmtiEffettuati != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheAmmtiEffettuati");
                    mRigheAmmtiEffettuati = value;
                    this.RaiseNotifyPropertyChanged("RigheAmmtiEffettuati");
                }
            }
        }
        [DataMember]
        public ObservableList<RigaAmmtiEffettuati> RigheAmmtiFinanziariEffettuati
        {
            get { return mRigheAmmtiFinanziariEffettuati; }
            set
            {
                if (mRigheAmmtiFinanziariEffettuati != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheAmmtiFinanziariEffettuati");
                    mRigheAmmtiFinanziariEffettuati = value;
                    this.RaiseNotifyPropertyChanged("RigheAmmtiFinanziariEffettuati");
                }
            }
        }
        [DataMember]
        public ObservableList<RigaAmmtiEffettuati> RigheAmmtiCivilisticiEffettuati
        {
            get { return mRigheAmmtiCivilisticiEffettuati; }
            set
            {
                if (mRigheAmmtiCivilisticiEffettuati != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheAmmtiCivilisticiEffettuati");
                    mRigheAmmtiCivilisticiEffettuati = value;
                    this.RaiseNotifyPropertyChanged("RigheAmmtiCivilisticiEffettuati");
                }
            }
        }
        /// <summary>
        /// Required by OnIsValid when civil amortization is on and the category is life-based;
        /// reset to the null date by SetDatiCivilistici when civil amortization is off.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioVitaUtile")]
        public DateTime DataInizioVitaUtile
        {
            get { return mDataInizioVitaUtile; }
            set
            {
                if (mDataInizioVitaUtile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioVitaUtile");
                    mDataInizioVitaUtile = value;
                    this.RaiseNotifyPropertyChanged("DataInizioVitaUtile");
                }
            }
        }
        /// <summary>
        /// Same rules as the start date: checked for the null date by OnIsValid and reset by
        /// SetDatiCivilistici.
        /// </summary>
        [DataMember]
        [Column(Name = "DataFineVitaUtile")]
        public DateTime DataFineVitaUtile
        {
            get { return mDataFineVitaUtile; }
            set
            {
                if (mDataFineVitaUtile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineVitaUtile");
                    mDataFineVitaUtile = value;
                    this.RaiseNotifyPropertyChanged("DataFineVitaUtile");
                }
            }
        }
        /// <summary>
        /// Copied from the category for life-based civil amortization and set to 0 when it is off;
        /// OnIsValid treats 0 as missing.
        /// </summary>
        [DataMember]
        [Column(Name = "DurataVitaUtile")]
        public short DurataVitaUtile
        {
            get { return mDurataVitaUtile; }
            set
            {
                if (mDurataVitaUtile != value)
                {
                    this.RaiseNotifyPropertyChanging("DurataVitaUtile");
                    mDurataVitaUtile = value;
                    this.RaiseNotifyPropertyChanged("DurataVitaUtile");
                }
            }
        }
        /// <summary>
        /// The three previous-year civil totals notify on change but, unlike the totals further
        /// down, are not written by AggiornaTotali.
        /// </summary>
        [DataMember]
        public decimal TotAmmtiCivilisticiEsercizioPrec
        {
            get { return mTotAmmtiCivilisticiEsercizioPrec; }
            set
            {
                if (mTotAmmtiCivilisticiEsercizioPrec != value)
                {
                    this.RaiseNotifyPropertyChanging("TotAmmtiCivilisticiEsercizioPrec");
                    mTotAmmtiCivilisticiEsercizioPrec = value;
                    this.RaiseNotifyPropertyChanged("TotAmmtiCivilisticiEsercizioPrec");
                }
            }
        }
        [DataMember]
        public decimal TotFondoCivilisticoEsercizioPrec
        {
            get { return mTotFondoCivilisticoEsercizioPrec; }
            set
            {
                if (mTotFondoCivilisticoEsercizioPrec != value)
                {
                    this.RaiseNotifyPropertyChanging("TotFondoCivilisticoEsercizioPrec");
                    mTotFondoCivilisticoEsercizioPrec = value;
                    this.RaiseNotifyPropertyChanged("TotFondoCivilisticoEsercizioPrec");
                }
            }
        }
        [DataMember]
        public decimal TotResiduoCivilisticoEsercizioPrec
        {
            get { return mTotResiduoCivilisticoEsercizioPrec; }
            set
            {
                if (mTotResiduoCivilisticoEsercizioPrec != value)
                {
                    this.RaiseNotifyPropertyChanging("TotResiduoCivilisticoEsercizioPrec");
                    mTotResiduoCivilisticoEsercizioPrec = value;
                    this.RaiseNotifyPropertyChanged("TotResiduoCivilisticoEsercizioPrec");
                }
            }
        }
        /// <summary>
        /// Separate from AmmortamentoEsercizioCorrenteDefinitivo and
        /// EsisteAmmortamentoDefinitivoDoppioBinario; nothing in this class derives one from
        /// another.
        /// </summary>
        [DataMember]
        public bool EsisteAmmortamentoDefinitivo
        {
            get { return mEsisteAmmortamentoDefinitivo; }
            set
            {
                if (mEsisteAmmortamentoDefinitivo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsisteAmmortamentoDefinitivo");
                    mEsisteAmmortamentoDefinitivo = value;
                    this.RaiseNotifyPropertyChanged("EsisteAmmortamentoDefinitivo");
                }
            }
        }
        #endregion

        /// <summary>
        /// Plain auto-properties with no notification; AggiornaTotali writes each of these nine
        /// from DatiStoriciCespiteEDI.
        /// </summary>
        [DataMember]
        public decimal TotAmmtiOrdinariEsercizioPrec { get; set; }
        [DataMember]
        public decimal TotAmmtiFinanziariEsercizioPrec { get; set; }
        [DataMember]
        public decimal TotContributoConcedenteEsercizioPrec { get; set; }
        /// <summary>
        /// Decimal although it is filled from a duration, which AggiornaTotali casts explicitly.
        /// </summary>
        [DataMember]
        public decimal TotDurataConcessioneEsercizioPrec { get; set; }
        [DataMember]
        public decimal CostoStoricoEsercizioPrec { get; set; }
        [DataMember]
        public decimal CostoStoricoFiscaleEsercizioPrec { get; set; }
        [DataMember]
        public decimal TotFondoEsercizioPrec { get; set; }
        [DataMember]
        public decimal TotResiduoEsercizioPrec { get; set; }
        [DataMember]
        public decimal TotResiduoFiscaleEsercizioPrec { get; set; }

        /// <summary>
        /// Same reference-based notification as the amortization row lists.
        /// </summary>
        [DataMember]
        public ObservableList<RigaMovimentiCespite> RigheMovimentiCespite
        {
            get { return mRigheMovimentiCespite; }
            set
            {
                if (mRigheMovimentiCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheMovimentiCespite");
                    mRigheMovimentiCespite = value;
                    this.RaiseNotifyPropertyChanged("RigheMovimentiCespite");
                }
            }
        }

        #endregion
        #endregion
        #region Protected Method

        /// <summary>
        /// Runs three independent checks and adds one Error message per failed rule, naming the
        /// property concerned, so several errors can be reported together. CategorieCespitiEDI must
        /// already be set, since it is read in the first two checks.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The life-dates checks apply only when civil amortization is enabled and the category
            // is life-based; otherwise the dates may stay null.
            if (this.AbilitaAmmortamentoCivilistico && CategorieCespitiEDI.GestitoAVitaUtile)
            {
                if (DBHelper.IsNullDate(this.DataInizioVitaUtile))
                {
                    messageList.Add(new MessageItem("Impostare la Data Inizio Vita Utile", -1, "DataInizioVitaUtile", MessageType.Error));
                }
                if (DBHelper.IsNullDate(this.DataFineVitaUtile))
                {
                    messageList.Add(new MessageItem("Impostare la Data Fine Vita Utile", -1, "DataFineVitaUtile", MessageType.Error));
                }
                // A duration of 0 days counts as missing; negative values pass this check.
                if (DurataVitaUtile == 0)
                {
                    messageList.Add(new MessageItem("Impostare i Giorni di Durata Vita Utile", -1, "DurataVitaUtile", MessageType.Error));
                }
            }

            // Whitespace-only text counts as missing; only the AltriBeni_NC category type may
            // leave the register reference empty.
            if (CategorieCespitiEDI.TipoCespite != TipologiaCespite.AltriBeni_NC && string.IsNullOrWhiteSpace(AnagraficaCespite))
            {
                messageList.Add(new MessageItem("Impostare l'anagrafica cespite", -1, "AnagraficaCespite", MessageType.Error));
            }

            // The combination is rejected whatever the order in which the two values were set, so
            // a caller that picks Finanziario must also clear the civil flag.
            if (AbilitaAmmortamentoCivilistico == true && TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Finanziario)
            {
                messageList.Add(new MessageItem("I cespiti con ammortamento finanziario non possono avere gestioni separate tra ammortamento finanziario e civilistico", -1, "AbilitaAmmortamentoCivilistico", MessageType.Error));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Convenience overload that always applies the category defaults.
        /// </summary>
        public void SetCategoriaCespite(CategorieCespiti categorieCespiti)
        {
            SetCategoriaCespite(categorieCespiti, true);
        }
        /// <summary>
        /// With impostaDefault false only the category reference changes and every other property
        /// keeps its value, which suits loading a stored asset.
        /// </summary>
        public void SetCategoriaCespite(CategorieCespiti categorieCespiti, bool impostaDefault)
        {
            this.CategorieCespitiEDI = categorieCespiti;

            if (impostaDefault)
            {
                // These overwrite any percentages typed earlier.
                this.PercentualeFiscale = categorieCespiti.PercentualeFiscale;
                this.PercentualeDeducibile = categorieCespiti.PercentualeDeducibile;

                // For a category that is not life-based the flag keeps its previous value rather
                // than being cleared.
                if (categorieCespiti.GestitoAVitaUtile)
                {
                    this.AbilitaAmmortamentoCivilistico = true;
                }

                // Must follow the two assignments above, because SetDatiCivilistici reads the
                // civil flag and PercentualeFiscale. Example: fiscal 20, category not life-based,
                // flag false gives PercentualeCivilistica 20, null dates and duration 0.
                SetDatiCivilistici();
                SetDatiAnalitici();
            }
        }
        /// <summary>
        /// Public so callers can rerun it after toggling AbilitaAmmortamentoCivilistico; when the
        /// flag is on it reads CategorieCespitiEDI, so a category must have been set.
        /// </summary>
        public void SetDatiCivilistici()
        {
            if (AbilitaAmmortamentoCivilistico)
            {
                if (CategorieCespitiEDI.GestitoAVitaUtile)
                {
                    // Life-based civil amortization works on duration rather than a percentage;
                    // the start and end dates are left for the user, as OnIsValid then requires
                    // them.
                    PercentualeCivilistica = 0;
                    DurataVitaUtile = CategorieCespitiEDI.DurataVitaUtile;
                }
                else
                {
                    PercentualeCivilistica = CategorieCespitiEDI.PercentualeCivilistica;
                }
            }
            else
            {
                // With civil amortization off the civil percentage mirrors the fiscal one and all
                // life data is cleared, so stale dates cannot fail validation.
                PercentualeCivilistica = PercentualeFiscale;
                DataInizioVitaUtile = DBHelper.NullDateValue;
                DataFineVitaUtile = DBHelper.NullDateValue;
                DurataVitaUtile = 0;
            }
        }
        /// <summary>
        /// The stored data must not be null, because AggiornaTotali reads it straight away.
        /// </summary>
        public void SetDatiStorici(DatiStoriciCespite datiStorici)
        {
            this.DatiStoriciCespiteEDI = datiStorici;
            AggiornaTotali();
        }
        /// <summary>
        /// Virtual so derived types can change the rule; a definitive result leaves the previous
        /// QuoteAmmortamentoCespiti untouched.
        /// </summary>
        public virtual void SetQuoteAmmortamentoCespiti(QuoteAmmortamentoResult quoteAmmortamento)
        {
            if (!quoteAmmortamento.AmmortamentoDefinitivo)
            {
                this.QuoteAmmortamentoCespiti = quoteAmmortamento;
            }
        }

        /// <summary>
        /// Copies classification, description and amortization type from the register record and
        /// derives a new asset code. Example: code ABC with ProgressivoCespite 41 gives ABC.00042;
        /// PadLeft only pads, so a number with more than five digits keeps all of them.
        /// </summary>
        public void SetAnagraficaCespite(AnagraficaCespiti anagraficaCespite)
        {
            
            Categoria = anagraficaCespite.Categoria;
            Classe = anagraficaCespite.ClasseCespite;
            Sottoclasse = anagraficaCespite.SottoClasseCespite;
            ManutenzioneOrdinaria = anagraficaCespite.ManutenzioneOrdinaria;
            this.Descrizione = anagraficaCespite.Descrizione;
            string progressivo = (anagraficaCespite.ProgressivoCespite + 1).ToString();
            this.CodiceCespite = anagraficaCespite.CodiceCespite + "." + progressivo.PadLeft(5, '0');
            this.TipoAmmortamento = anagraficaCespite.TipoAmmortamento;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// With no category the analytic values are left as they are; with one, all seven are
        /// overwritten, including with empty values from the category.
        /// </summary>
        private void SetDatiAnalitici()
        {
            if (CategorieCespitiEDI != null)
            {
                CentroDiCosto = CategorieCespitiEDI.CentroDiCosto;
                Sottocentro = CategorieCespitiEDI.Sottocentro;
                ContoAnaliticoCdc = CategorieCespitiEDI.ContoAnaliticoCdc;
                ModelloRiparto = CategorieCespitiEDI.ModelloRiparto;
                Commessa = CategorieCespitiEDI.Commessa;
                Sottocommessa = CategorieCespitiEDI.Sottocommessa;
                ContoAnaliticoCommessa = CategorieCespitiEDI.ContoAnaliticoCom;
            }
        }

        /// <summary>
        /// Fund equals ordinary plus financial amortization plus fund change minus disposed fund.
        /// Example: cost 10000, non-depreciable 2000, ordinary 3000, financial 0, change 500,
        /// disposed 0, grant 1000 give fund 3500, residual 5500 and fiscal residual 3500.
        /// </summary>
        private void AggiornaTotali()
        {
            TotAmmtiOrdinariEsercizioPrec = DatiStoriciCespiteEDI.AmmortamentoOrdinario;
            TotAmmtiFinanziariEsercizioPrec = DatiStoriciCespiteEDI.AmmortamentoFinanziario;
            TotContributoConcedenteEsercizioPrec = DatiStoriciCespiteEDI.ContributoConcedente;
            TotDurataConcessioneEsercizioPrec = (decimal)DatiStoriciCespiteEDI.DurataConcessione;
            TotFondoEsercizioPrec = DatiStoriciCespiteEDI.AmmortamentoOrdinario + DatiStoriciCespiteEDI.AmmortamentoFinanziario + DatiStoriciCespiteEDI.VariazioneFondo - DatiStoriciCespiteEDI.FondoDismessoBil;
            // The cost and fund properties must be written before the two residual lines, which
            // read them back instead of recomputing from DatiStoriciCespiteEDI.
            CostoStoricoEsercizioPrec = DatiStoriciCespiteEDI.CostoStorico;
            CostoStoricoFiscaleEsercizioPrec = DatiStoriciCespiteEDI.CostoStorico - DatiStoriciCespiteEDI.CostoStoricoNonAmmortizzabile;
            TotResiduoEsercizioPrec = CostoStoricoEsercizioPrec - TotContributoConcedenteEsercizioPrec - TotFondoEsercizioPrec;
            TotResiduoFiscaleEsercizioPrec = CostoStoricoFiscaleEsercizioPrec - TotContributoConcedenteEsercizioPrec - TotFondoEsercizioPrec;
        }
        #endregion
    }
}
