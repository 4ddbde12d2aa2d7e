/*
 * Carries the data of a modal window for detail availability: calculation parameters go in, a
 * master/child list of detail rows comes out, and a set of properties holds the settings of a
 * manual unloading criterion. Every property with a backing field follows one setter pattern:
 * compare with the stored value, raise a changing notification, store, then raise a changed
 * notification, so bound views see each real change once and a same-value assignment stays silent.
 * The auto-properties raise nothing. RigaDettaglioDisponibilitaDettagli adds a relation string and
 * four load coordinates to the base detail row, each coordinate an int id paired with a string
 * value, all carried by data-contract serialization.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Entity modale di input/output per 
    /// Disponibilità dettagli scarico, Selezione Ricetta e Coordinate 
    /// </summary>
    [DataContract(Namespace = "http://entity.example/entity")]
    public class DisponibilitaDettagliModalEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing store for DettagliMovimentazione; the first type argument is the row class
        /// declared below, the second is RigaMovimentiDettagli. It is null until assigned.
        /// </summary>
        private ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli> mDettagliMovimentazione;
        /// <summary>
        /// The date fields start at DateTime.MinValue and the bool fields at false until a setter
        /// runs; a setter call that passes these defaults raises no notification, since the
        /// comparison finds no change.
        /// </summary>
        private System.DateTime mDataRegistrazione;
        private System.DateTime mDataPresuntaConsegna;
        private bool mVisualizzaDettMovMag;
        private System.DateTime mDataInizioMovimentazione;
        private bool mSoloDettagliDisponibili;
        /// <summary>
        /// Starts at the enum's zero value until CriterioScarico is set.
        /// </summary>
        private Enum.CriterioScaricoManuale mCriterioScarico;
        private bool mCriterioScaricoManualeDiscendente;

        /// <summary>
        /// Parametri calcolo dettagli
        /// </summary>
        [DataMember]
        public ParametriDettagliDisponibiltaDettagliModal ParametriDettagli { get; set; }
        /// <summary>
        /// [OUTPUT] dettagli movimentazione
        /// </summary>
        [DataMember]
        public ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli> DettagliMovimentazione
        {
            get
            { return mDettagliMovimentazione; }
            set
            {
                // The guard keeps an assignment that compares equal from raising either event; the
                // changing event is raised before the write, so listeners can still read the old
                // value, and the changed event after it.
                if (mDettagliMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("DettagliMovimentazione");
                    mDettagliMovimentazione = value;
                    RaiseNotifyPropertyChanged("DettagliMovimentazione");
                }
            }
        }
        /// <summary>
        /// Plain auto-property: unlike the notifying properties around it, setting it raises no
        /// change events, so bound views are not told of a new value.
        /// </summary>
        [DataMember]
        public bool NumerazionePerAnno { get; set; }
        #region PROPRIETA PER CRITERIO SCARICO DETTAGLI
        /// <summary>
        /// Data di registrazione de documento 
        /// (per ore: determinazione anzianità dei dettagli )
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // Same notify pattern as DettagliMovimentazione; the Column attribute maps the
                // property by a name equal to the property name.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        /// <summary>
        /// data presunta consegna (x manc. mov. riservate)
        /// </summary>
        [DataMember]
        [Column(Name = "DataPresuntaConsegna")]
        public System.DateTime DataPresuntaConsegna
        {
            // DateTime != compares ticks only, so two dates that differ only in Kind count as
            // equal and the setter raises nothing.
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
        /// <summary>
        /// Il maschero visualizza mov. magazzino collegate a un dettaglio
        /// </summary>
        [DataMember]
        [Column(Name = "VisualizzaDettMovMag")]
        public bool VisualizzaDettMovMag
        {
            get { return mVisualizzaDettMovMag; }
            set
            {
                if (mVisualizzaDettMovMag != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaDettMovMag");
                    mVisualizzaDettMovMag = value;
                    RaiseNotifyPropertyChanged("VisualizzaDettMovMag");
                }
            }
        }
        /// <summary>
        /// Data inizio movimentazione
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioMovimentazione")]
        public System.DateTime DataInizioMovimentazione
        {
            get { return mDataInizioMovimentazione; }
            set
            {
                if (mDataInizioMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioMovimentazione");
                    mDataInizioMovimentazione = value;
                    RaiseNotifyPropertyChanged("DataInizioMovimentazione");
                }
            }
        }
        /// <summary>
        /// Dettagli completamente disponibili
        /// </summary>
        [DataMember]
        public bool SoloDettagliDisponibili
        {
            // Unlike the date and flag properties above, this property and CriterioScarico carry
            // only DataMember, with no Column attribute.
            get
            { return mSoloDettagliDisponibili; }
            set
            {
                if (mSoloDettagliDisponibili != value)
                {
                    RaiseNotifyPropertyChanging("SoloDettagliDisponibili");
                    mSoloDettagliDisponibili = value;
                    RaiseNotifyPropertyChanged("SoloDettagliDisponibili");
                }
            }
        }
        /// <summary>
        /// Tipo di criterio dettagli manuale
        /// </summary>
        [DataMember]
        public Enum.CriterioScaricoManuale CriterioScarico
        {
            get
            { return mCriterioScarico; }
            set
            {
                if (mCriterioScarico != value)
                {
                    // Enum values compare by their underlying number, so reassigning the current
                    // criterion does not notify.
                    RaiseNotifyPropertyChanging("CriterioScarico");
                    mCriterioScarico = value;
                    RaiseNotifyPropertyChanged("CriterioScarico");
                }
            }
        }
        /// <summary>
        /// Ascendente/discendente
        /// </summary>
        [DataMember]
        [Column(Name = "CriterioScaricoManualeDiscendente")]
        public bool CriterioScaricoManualeDiscendente
        {
            get { return mCriterioScaricoManualeDiscendente; }
            set
            {
                // Starts at false until a true value is set; the value is sent through
                // serialization and mapped by Column like the dates.
                if (mCriterioScaricoManualeDiscendente != value)
                {
                    RaiseNotifyPropertyChanging("CriterioScaricoManualeDiscendente");
                    mCriterioScaricoManualeDiscendente = value;
                    RaiseNotifyPropertyChanged("CriterioScaricoManualeDiscendente");
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Sottoclasse per gestire eventuali "T_.." per riga disponibilità dettagli
    /// </summary>
    [DataContract(Namespace = "http://entity.example/entity")]
    public class RigaDettaglioDisponibilitaDettagli : RigaDettaglioMovimentazioneBase
    {
        /// <summary>
        /// [INPUT] Eventuale nome della tabella di transito  per la selezione dei dettagli movimentazione
        /// </summary>
        [DataMember]
        public string RelationInfo { get; set; }
        /// <summary>
        /// Coordinata IdCoordinataXCarico
        /// </summary>
        [DataMember]
        public int IdCoordinataXCarico { get; set; }
        /// <summary>
        /// Coordinata CoordinataXCarico
        /// </summary>
        [DataMember]
        public string CoordinataXCarico { get; set; }
        /// <summary>
        /// Coordinata IdCoordinataYCarico
        /// </summary>
        [DataMember]
        public int IdCoordinataYCarico { get; set; }
        /// <summary>
        /// Coordinata CoordinataYCarico
        /// </summary>
        [DataMember]
        public string CoordinataYCarico { get; set; }
        /// <summary>
        /// Coordinata IdCoordinataZCarico
        /// </summary>
        [DataMember]
        public int IdCoordinataZCarico { get; set; }
        /// <summary>
        /// Coordinata CoordinataZCarico
        /// </summary>
        [DataMember]
        public string CoordinataZCarico { get; set; }
        /// <summary>
        /// Coordinata IdCoordinataWCarico
        /// </summary>
        [DataMember]
        public int IdCoordinataWCarico { get; set; }
        /// <summary>
        /// Coordinata CoordinataWCarico
        /// </summary>
        [DataMember]
        public string CoordinataWCarico { get; set; }
    }
}
