/*
 * Holds string codes, decimal percentages and amounts, and flags as bindable, serializable
 * properties. Most properties wrap a private field and, only when the new value differs, raise a
 * changing notification, assign, and raise a changed notification. The totals,
 * CausalePercipientiEDI, EnasarcoFattura and TotaliIndetrailiConto are plain auto-properties that
 * raise nothing. Each Set method copies from one source object (ParametriAziendaPercipienti,
 * ParametriAziendaAcquisti, CausaliPercipienti, AnagraficaFornitore, ScaglioniInps or
 * ScaglioniInail) into its own group of properties. No two groups overlap, so the methods can run
 * in any order without overwriting each other. TotaleIndetraibileConto carries the same kinds of
 * totals per code for the TotaliIndetrailiConto list.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Every property below, notifying or not, is a DataMember, so the whole state travels when the
    /// object is serialized.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniPercipienti : AbstractBindableEntity
    {
        #region Const

        #region
        /// <summary>
        /// Backing fields for the notifying properties. Code here writes them only through their
        /// properties, so every write made in this class passes the change check and raises
        /// notifications. Until assigned they hold null, 0 or false.
        /// </summary>
        private string mContoEnasarcoAzienda;
        private string mContoEnasarcoPercipiente;
        private string mContoEnasarcoTotale;
        private string mContoInps;
        private string mContoContributiInps;
        private string mContoInail;
        private string mContoContributiInail;
        private string mContoErario;
        private string mContoBolli;
        private string mIvaBolli;
        /// <summary>
        /// Three of these flags are filled by SetDefaultAnagrafica. SoggettoEnasarco is written by
        /// no method here, so it stays false unless a caller assigns it.
        /// </summary>
        private bool mSoggettoRitenuta;
        private bool mSoggettoInps;
        private bool mSoggettoInail;
        private bool mSoggettoEnasarco;
        private string mContoCompensiAnagraficaFornitore;
        private string mIvaAnagraficaFornitore;
        /// <summary>
        /// Percentages are stored as given, with no range check. Each one is filled by
        /// SetCausalePercipienti, SetScaglioniInps or SetScaglioniInail.
        /// </summary>
        private decimal mPercentualeRitenuta;
        private decimal mPercentualeImponibile;
        private decimal mPercentualeEnasarco;
        private decimal mPercentualeRiduzioneInail;
        private decimal mPercentualeInail;
        private decimal mPercentualeRiduzioneInps;
        private decimal mPercentualeInps;
        private string mIvaImponibile;
        private string mIvaNonImponibile;
        private decimal mPercentualeImponibileEnasarco;
        private decimal mPercentualeEnasarcoAzienda;
        /// <summary>
        /// Neither CompensoLordo amount is written by any method here, so callers must assign them
        /// directly.
        /// </summary>
        private decimal mCompensoLordoIrpef;
        private decimal mCompensoLordoEnasarco;
        private bool mSpeseSoggetteRitenutaAcconto;
        private bool mSpeseSoggetteCassa;
        private bool mSpeseSoggetteEnasarco;
        private string mContoSpeseAnticipate;
        private string mIvaSpeseAnticipate;
        private bool mCassaSoggettaRitenuta;
        private bool mCassaSoggettaIva;
        private bool mCassaSoggettaEnasarco;
        #endregion
        #endregion

        #region
        /// <summary>
        /// Sets up the two members that are not simple values. DataContractSerializer skips
        /// constructors when deserializing, so a received instance has these only if the payload
        /// carries them.
        /// </summary>
        public ImpostazioniPercipienti()
        {
            // Starts with a fresh CausaliPercipienti so the property holds a value before
            // SetCausalePercipienti replaces it.
            CausalePercipientiEDI = new CausaliPercipienti();
            // Starts as an empty list rather than null so callers can Add at once. The setter is
            // public, so the list can later be replaced or set to null, and neither raises a
            // notification.
            TotaliIndetrailiConto = new List<TotaleIndetraibileConto>();
        }
        #endregion


        #region Properties

        #region Parametri

        /// <summary>
        /// Every notifying property follows this pattern. The inequality guard skips both
        /// notifications when the value is unchanged. The changing event fires before the field is
        /// written, so the getter still returns the old value at that point. The name is a string
        /// literal, so renaming the property without updating both literals leaves listeners
        /// receiving a stale name.
        /// </summary>
        [DataMember]
        public string ContoEnasarcoAzienda
        {
            get { return mContoEnasarcoAzienda; }
            set
            {
                // String != compares contents, so assigning an equal string from another instance
                // raises nothing. Null versus empty counts as a change.
                if (mContoEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("ContoEnasarcoAzienda");
                    this.mContoEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("ContoEnasarcoAzienda");
                }
            }
        }

        /// <summary>
        /// This account comes from SetCausalePercipienti, while ContoEnasarcoAzienda and
        /// ContoEnasarcoTotale come from SetParametriAziendaPercipienti.
        /// </summary>
        [DataMember]
        public string ContoEnasarcoPercipiente
        {
            get { return mContoEnasarcoPercipiente; }
            set
            {
                if (mContoEnasarcoPercipiente != value)
                {
                    RaiseNotifyPropertyChanging("ContoEnasarcoPercipiente");
                    this.mContoEnasarcoPercipiente = value;
                    RaiseNotifyPropertyChanged("ContoEnasarcoPercipiente");
                }
            }
        }

        [DataMember]
        public string ContoEnasarcoTotale
        {
            get { return mContoEnasarcoTotale; }
            set
            {
                if (mContoEnasarcoTotale != value)
                {
                    RaiseNotifyPropertyChanging("ContoEnasarcoTotale");
                    this.mContoEnasarcoTotale = value;
                    RaiseNotifyPropertyChanged("ContoEnasarcoTotale");
                }
            }
        }

        [DataMember]
        public string ContoInps
        {
            get { return mContoInps; }
            set
            {
                if (mContoInps != value)
                {
                    RaiseNotifyPropertyChanging("ContoInps");
                    this.mContoInps = value;
                    RaiseNotifyPropertyChanged("ContoInps");
                }
            }
        }

        [DataMember]
        public string ContoContributiInps
        {
            get { return mContoContributiInps; }
            set
            {
                if (mContoContributiInps != value)
                {
                    RaiseNotifyPropertyChanging("ContoContributiInps");
                    this.mContoContributiInps = value;
                    RaiseNotifyPropertyChanged("ContoContributiInps");
                }
            }
        }

        [DataMember]
        public string ContoInail
        {
            get { return mContoInail; }
            set
            {
                if (mContoInail != value)
                {
                    RaiseNotifyPropertyChanging("ContoInail");
                    this.mContoInail = value;
                    RaiseNotifyPropertyChanged("ContoInail");
                }
            }
        }

        [DataMember]
        public string ContoContributiInail
        {
            get { return mContoContributiInail; }
            set
            {
                if (mContoContributiInail != value)
                {
                    RaiseNotifyPropertyChanging("ContoContributiInail");
                    this.mContoContributiInail = value;
                    RaiseNotifyPropertyChanged("ContoContributiInail");
                }
            }
        }

        /// <summary>
        /// Filled only by SetCausalePercipienti, from the causale's ContoErario.
        /// </summary>
        [DataMember]
        public string ContoErario
        {
            get { return mContoErario; }
            set
            {
                if (mContoErario != value)
                {
                    RaiseNotifyPropertyChanging("ContoErario");
                    this.mContoErario = value;
                    RaiseNotifyPropertyChanged("ContoErario");
                }
            }
        }

        /// <summary>
        /// ContoBolli and IvaBolli are written only by SetParametriAziendaAcquisti.
        /// </summary>
        [DataMember]
        public string ContoBolli
        {
            get { return mContoBolli; }
            set
            {
                if (mContoBolli != value)
                {
                    RaiseNotifyPropertyChanging("ContoBolli");
                    this.mContoBolli = value;
                    RaiseNotifyPropertyChanged("ContoBolli");
                }
            }
        }

        [DataMember]
        public string IvaBolli
        {
            get { return mIvaBolli; }
            set
            {
                if (mIvaBolli != value)
                {
                    RaiseNotifyPropertyChanging("IvaBolli");
                    this.mIvaBolli = value;
                    RaiseNotifyPropertyChanged("IvaBolli");
                }
            }
        }

        [DataMember]
        public bool SoggettoRitenuta
        {
            get { return mSoggettoRitenuta; }
            set
            {
                // For bools the guard means that assigning the current value, for example true
                // over true, raises no events.
                if (mSoggettoRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoRitenuta");
                    this.mSoggettoRitenuta = value;
                    RaiseNotifyPropertyChanged("SoggettoRitenuta");
                }
            }
        }

        [DataMember]
        public bool SoggettoInps
        {
            get { return mSoggettoInps; }
            set
            {
                if (mSoggettoInps != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoInps");
                    this.mSoggettoInps = value;
                    RaiseNotifyPropertyChanged("SoggettoInps");
                }
            }
        }

        [DataMember]
        public bool SoggettoInail
        {
            get { return mSoggettoInail; }
            set
            {
                if (mSoggettoInail != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoInail");
                    this.mSoggettoInail = value;
                    RaiseNotifyPropertyChanged("SoggettoInail");
                }
            }
        }

        [DataMember]
        public bool SoggettoEnasarco
        {
            get { return mSoggettoEnasarco; }
            set
            {
                if (mSoggettoEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoEnasarco");
                    this.mSoggettoEnasarco = value;
                    RaiseNotifyPropertyChanged("SoggettoEnasarco");
                }
            }
        }

        [DataMember]
        public string ContoCompensiAnagraficaFornitore
        {
            get { return mContoCompensiAnagraficaFornitore; }
            set
            {
                if (mContoCompensiAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("ContoCompensiAnagraficaFornitore");
                    this.mContoCompensiAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("ContoCompensiAnagraficaFornitore");
                }
            }
        }

        [DataMember]
        public string IvaAnagraficaFornitore
        {
            get { return mIvaAnagraficaFornitore; }
            set
            {
                if (mIvaAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IvaAnagraficaFornitore");
                    this.mIvaAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("IvaAnagraficaFornitore");
                }
            }
        }

        [DataMember]
        public decimal PercentualeRitenuta
        {
            get { return mPercentualeRitenuta; }
            set
            {
                // Decimal != compares numeric value and ignores scale. With 20.0 stored, assigning
                // 20.00 counts as equal, so no notification fires and the field keeps 20.0 with
                // its original scale.
                if (mPercentualeRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRitenuta");
                    this.mPercentualeRitenuta = value;
                    RaiseNotifyPropertyChanged("PercentualeRitenuta");
                }
            }
        }

        [DataMember]
        public decimal PercentualeImponibile
        {
            get { return mPercentualeImponibile; }
            set
            {
                if (mPercentualeImponibile != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeImponibile");
                    this.mPercentualeImponibile = value;
                    RaiseNotifyPropertyChanged("PercentualeImponibile");
                }
            }
        }

        [DataMember]
        public decimal PercentualeEnasarco
        {
            get { return mPercentualeEnasarco; }
            set
            {
                if (mPercentualeEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeEnasarco");
                    this.mPercentualeEnasarco = value;
                    RaiseNotifyPropertyChanged("PercentualeEnasarco");
                }
            }
        }

        [DataMember]
        public decimal PercentualeRiduzioneInail
        {
            get { return mPercentualeRiduzioneInail; }
            set
            {
                if (mPercentualeRiduzioneInail != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRiduzioneInail");
                    this.mPercentualeRiduzioneInail = value;
                    RaiseNotifyPropertyChanged("PercentualeRiduzioneInail");
                }
            }
        }

        [DataMember]
        public decimal PercentualeInail
        {
            get { return mPercentualeInail; }
            set
            {
                if (mPercentualeInail != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeInail");
                    this.mPercentualeInail = value;
                    RaiseNotifyPropertyChanged("PercentualeInail");
                }
            }
        }

        [DataMember]
        public decimal PercentualeRiduzioneInps
        {
            get { return mPercentualeRiduzioneInps; }
            set
            {
                if (mPercentualeRiduzioneInps != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRiduzioneInps");
                    this.mPercentualeRiduzioneInps = value;
                    RaiseNotifyPropertyChanged("PercentualeRiduzioneInps");
                }
            }
        }

        [DataMember]
        public decimal PercentualeInps
        {
            get { return mPercentualeInps; }
            set
            {
                if (mPercentualeInps != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeInps");
                    this.mPercentualeInps = value;
                    RaiseNotifyPropertyChanged("PercentualeInps");
                }
            }
        }

        [DataMember]
        public string IvaImponibile
        {
            get { return mIvaImponibile; }
            set
            {
                if (mIvaImponibile != value)
                {
                    RaiseNotifyPropertyChanging("IvaImponibile");
                    this.mIvaImponibile = value;
                    RaiseNotifyPropertyChanged("IvaImponibile");
                }
            }
        }

        [DataMember]
        public string IvaNonImponibile
        {
            get { return mIvaNonImponibile; }
            set
            {
                if (mIvaNonImponibile != value)
                {
                    RaiseNotifyPropertyChanging("IvaNonImponibile");
                    this.mIvaNonImponibile = value;
                    RaiseNotifyPropertyChanged("IvaNonImponibile");
                }
            }
        }

        [DataMember]
        public decimal PercentualeImponibileEnasarco
        {
            get { return mPercentualeImponibileEnasarco; }
            set
            {
                if (mPercentualeImponibileEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeImponibileEnasarco");
                    this.mPercentualeImponibileEnasarco = value;
                    RaiseNotifyPropertyChanged("PercentualeImponibileEnasarco");
                }
            }
        }

        [DataMember]
        public decimal PercentualeEnasarcoAzienda
        {
            get { return mPercentualeEnasarcoAzienda; }
            set
            {
                if (mPercentualeEnasarcoAzienda != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeEnasarcoAzienda");
                    this.mPercentualeEnasarcoAzienda = value;
                    RaiseNotifyPropertyChanged("PercentualeEnasarcoAzienda");
                }
            }
        }

        [DataMember]
        public decimal CompensoLordoIrpef
        {
            get { return mCompensoLordoIrpef; }
            set
            {
                if (mCompensoLordoIrpef != value)
                {
                    RaiseNotifyPropertyChanging("CompensoLordoIrpef");
                    this.mCompensoLordoIrpef = value;
                    RaiseNotifyPropertyChanged("CompensoLordoIrpef");
                }
            }
        }

        [DataMember]
        public decimal CompensoLordoEnasarco
        {
            get { return mCompensoLordoEnasarco; }
            set
            {
                if (mCompensoLordoEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("CompensoLordoEnasarco");
                    this.mCompensoLordoEnasarco = value;
                    RaiseNotifyPropertyChanged("CompensoLordoEnasarco");
                }
            }
        }

        /// <summary>
        /// Auto-property: replacing the causale raises no notification, unlike most of the scalar
        /// values SetCausalePercipienti copies out of it.
        /// </summary>
        [DataMember]
        public CausaliPercipienti CausalePercipientiEDI { get; set; }

        /// <summary>
        /// Also an auto-property without notification. SetCausalePercipienti fills it from
        /// EnasarcoCompetenza, but bound listeners are not told when it changes.
        /// </summary>
        [DataMember]
        public bool EnasarcoFattura { get; set; }

        /// <summary>
        /// The three SpeseSoggette flags and the three CassaSoggetta flags further down are all
        /// copied from the causale by SetCausalePercipienti.
        /// </summary>
        [DataMember]
        public bool SpeseSoggetteRitenutaAcconto
        {
            get { return mSpeseSoggetteRitenutaAcconto; }
            set
            {
                if (mSpeseSoggetteRitenutaAcconto != value)
                {
                    RaiseNotifyPropertyChanging("SpeseSoggetteRitenutaAcconto");
                    this.mSpeseSoggetteRitenutaAcconto = value;
                    RaiseNotifyPropertyChanged("SpeseSoggetteRitenutaAcconto");
                }
            }
        }

        [DataMember]
        public bool SpeseSoggetteCassa
        {
            get { return mSpeseSoggetteCassa; }
            set
            {
                if (mSpeseSoggetteCassa != value)
                {
                    RaiseNotifyPropertyChanging("SpeseSoggetteCassa");
                    this.mSpeseSoggetteCassa = value;
                    RaiseNotifyPropertyChanged("SpeseSoggetteCassa");
                }
            }
        }

        [DataMember]
        public bool SpeseSoggetteEnasarco
        {
            get { return mSpeseSoggetteEnasarco; }
            set
            {
                if (mSpeseSoggetteEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("SpeseSoggetteEnasarco");
                    this.mSpeseSoggetteEnasarco = value;
                    RaiseNotifyPropertyChanged("SpeseSoggetteEnasarco");
                }
            }
        }

        [DataMember]
        public string ContoSpeseAnticipate
        {
            get { return mContoSpeseAnticipate; }
            set
            {
                if (mContoSpeseAnticipate != value)
                {
                    RaiseNotifyPropertyChanging("ContoSpeseAnticipate");
                    this.mContoSpeseAnticipate = value;
                    RaiseNotifyPropertyChanged("ContoSpeseAnticipate");
                }
            }
        }

        [DataMember]
        public string IvaSpeseAnticipate
        {
            get { return mIvaSpeseAnticipate; }
            set
            {
                if (mIvaSpeseAnticipate != value)
                {
                    RaiseNotifyPropertyChanging("IvaSpeseAnticipate");
                    this.mIvaSpeseAnticipate = value;
                    RaiseNotifyPropertyChanged("IvaSpeseAnticipate");
                }
            }
        }

        [DataMember]
        public bool CassaSoggettaRitenuta
        {
            get { return mCassaSoggettaRitenuta; }
            set
            {
                if (mCassaSoggettaRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("CassaSoggettaRitenuta");
                    this.mCassaSoggettaRitenuta = value;
                    RaiseNotifyPropertyChanged("CassaSoggettaRitenuta");
                }
            }
        }

        [DataMember]
        public bool CassaSoggettaIva
        {
            get { return mCassaSoggettaIva; }
            set
            {
                if (mCassaSoggettaIva != value)
                {
                    RaiseNotifyPropertyChanging("CassaSoggettaIva");
                    this.mCassaSoggettaIva = value;
                    RaiseNotifyPropertyChanged("CassaSoggettaIva");
                }
            }
        }

        [DataMember]
        public bool CassaSoggettaEnasarco
        {
            get { return mCassaSoggettaEnasarco; }
            set
            {
                if (mCassaSoggettaEnasarco != value)
                {
                    RaiseNotifyPropertyChanging("CassaSoggettaEnasarco");
                    this.mCassaSoggettaEnasarco = value;
                    RaiseNotifyPropertyChanged("CassaSoggettaEnasarco");
                }
            }
        }

        /// <summary>
        /// Per-code totals. Adding, removing or replacing entries raises no notification on this
        /// object.
        /// </summary>
        [DataMember]
        public List<TotaleIndetraibileConto> TotaliIndetrailiConto { get; set; }

        /// <summary>
        /// Totals come in pairs, a plain value and a VB-suffixed value, matching the four amounts
        /// of TotaleIndetraibileConto. No method here sets them and none raises notifications.
        /// </summary>
        [DataMember]
        public decimal TotaleIndetraibileSpeseAnticipate { get; set; }

        [DataMember]
        public decimal TotaleIndetraibileSpeseAnticipateVB { get; set; }

        [DataMember]
        public decimal TotaleACostoSpesenticipate { get; set; }

        [DataMember]
        public decimal TotaleACostoSpesenticipateVB { get; set; }

        [DataMember]
        public decimal TotaleIndetraibileBolli { get; set; }

        [DataMember]
        public decimal TotaleIndetraibileBolliVB { get; set; }

        [DataMember]
        public decimal TotaleACostoBolli { get; set; }

        [DataMember]
        public decimal TotaleACostoBolliVB { get; set; }
        [DataMember]
        public decimal TotaleIndetraibileContoCompensi { get; set; }

        [DataMember]
        public decimal TotaleIndetraibileContoCompensiVB { get; set; }

        [DataMember]
        public decimal TotaleACostoContoCompensi { get; set; }

        [DataMember]
        public decimal TotaleACostoContoCompensiVB { get; set; }
        #endregion
        #endregion

        #region Methods

        #region Public methods
        /// <summary>
        /// Copies six codes from parametri. The pairing is not name for name:
        /// ContoContributiEnasarco goes to ContoEnasarcoTotale, and the Azienda-suffixed
        /// contribution codes go to ContoContributiInps and ContoContributiInail.
        /// ContoEnasarcoPercipiente is left alone, because SetCausalePercipienti owns it. Each
        /// assignment goes through a setter, so only values that actually differ notify.
        /// </summary>
        public void SetParametriAziendaPercipienti(ParametriAziendaPercipienti parametri)
        {
            ContoEnasarcoAzienda = parametri.ContoContributiEnasarcoAzienda;
            ContoEnasarcoTotale = parametri.ContoContributiEnasarco;
            ContoInps = parametri.ContoInps;
            ContoContributiInps = parametri.ContoContributiInpsAzienda;
            ContoInail = parametri.ContoInail;
            ContoContributiInail = parametri.ContoContributiInailAzienda;
        }

        /// <summary>
        /// Fills only ContoBolli and IvaBolli. Every other property keeps its value.
        /// </summary>
        public void SetParametriAziendaAcquisti(ParametriAziendaAcquisti parametriAzienda)
        {
            ContoBolli = parametriAzienda.ContoBolliAcquisti;
            IvaBolli = parametriAzienda.AliquotaIvaSpeseBolli;
        }

        /// <summary>
        /// Keeps causale in CausalePercipientiEDI and copies eighteen of its values into the flat
        /// properties. Values are copied at call time, so later edits to causale do not reach the
        /// flat properties, and edits to the flat properties do not reach causale; call this again
        /// to resync. If causale is null it is stored first and the next line throws, leaving every
        /// other property unchanged.
        /// </summary>
        public void SetCausalePercipienti(CausaliPercipienti causale)
        {
            CausalePercipientiEDI = causale;
            PercentualeImponibile = causale.PercentualeImponibile;
            PercentualeRitenuta = causale.PercentualeRitenuta;
            PercentualeEnasarco = causale.PercentualeEnasarco;
            PercentualeImponibileEnasarco = causale.PercentualeImponibileEnasarco;
            PercentualeEnasarcoAzienda = causale.PercentualeEnasarcoAzienda;
            ContoErario = causale.ContoErario;
            SpeseSoggetteCassa = causale.SpeseSoggetteCassa;
            // The source names differ from the target names here and on CassaSoggRitenuta below,
            // so a search by name alone misses these pairings.
            SpeseSoggetteRitenutaAcconto = causale.SpeseSoggetteRitenuta;
            SpeseSoggetteEnasarco = causale.SpeseSoggetteEnasarco;
            ContoSpeseAnticipate = causale.ContoSpeseAnticipate;
            CassaSoggettaIva = causale.CassaSoggettaIva;
            CassaSoggettaRitenuta = causale.CassaSoggRitenuta;
            CassaSoggettaEnasarco = causale.CassaSoggettaEnasarco;
            IvaImponibile = causale.CodIvaParcella;
            IvaNonImponibile = causale.CodIvaParcellaNonImponibile;
            IvaSpeseAnticipate = causale.CodIvaSpeseAnticipate;
            ContoEnasarcoPercipiente = causale.ContoEnasarcoPercipiente;
            // EnasarcoFattura is an auto-property, so this is the only assignment in the method
            // that raises no notification.
            EnasarcoFattura = causale.EnasarcoCompetenza;
        }

        /// <summary>
        /// Takes the three subject flags and two codes from the AnagraficaFornitore.
        /// SoggettoEnasarco is not touched.
        /// </summary>
        public void SetDefaultAnagrafica(AnagraficaFornitore anagrafica)
        {
            SoggettoRitenuta = anagrafica.PercipienteSoggettoaRitenuta;
            SoggettoInps = anagrafica.PercipienteSoggettoaInps;
            SoggettoInail = anagrafica.PercipienteSoggettoaInail;
            ContoCompensiAnagraficaFornitore = anagrafica.Contropartita;
            IvaAnagraficaFornitore = anagrafica.AliquotaIva;
        }

        /// <summary>
        /// Copies the rate and then the reduction. Each setter notifies on its own, so a listener
        /// handling the first change sees the new PercentualeInps still paired with the old
        /// PercentualeRiduzioneInps.
        /// </summary>
        public void SetScaglioniInps(ScaglioniInps scaglioniInps)
        {
            PercentualeInps = scaglioniInps.PercentualeInps;
            PercentualeRiduzioneInps = scaglioniInps.PercentualeRiduzioneInps;
        }

        /// <summary>
        /// Same two-step copy as SetScaglioniInps. Between the two lines, the new PercentualeInail
        /// sits beside the old PercentualeRiduzioneInail.
        /// </summary>
        public void SetScaglioniInail(ScaglioniInail scaglioniInail)
        {
            PercentualeInail = scaglioniInail.PercentualeInail;
            PercentualeRiduzioneInail = scaglioniInail.PercentualeRiduzioneInail;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// One row of per-code totals for TotaliIndetrailiConto. It raises no notifications and has no
    /// parameterless constructor, so code must pass all five values; DataContractSerializer fills
    /// instances without calling any constructor.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TotaleIndetraibileConto
    {
        /// <summary>
        /// Assigns the arguments unchanged with no validation, so conto may be null and amounts may
        /// be zero or negative.
        /// </summary>
        public TotaleIndetraibileConto(string conto, decimal totaleIndetraibile, decimal totaleIndetraibileVB, decimal totaleACosto, decimal totaleACostoVB)
        {
            Conto = conto;
            TotaleIndetraibile = totaleIndetraibile;
            TotaleIndetraibileVB = totaleIndetraibileVB;
            TotaleACosto = totaleACosto;
            TotaleACostoVB = totaleACostoVB;
        }

        [DataMember]
        public string Conto { get; set; }

        [DataMember]
        public decimal TotaleIndetraibile { get; set; }

        [DataMember]
        public decimal TotaleIndetraibileVB { get; set; }

        [DataMember]
        public decimal TotaleACosto { get; set; }

        [DataMember]
        public decimal TotaleACostoVB { get; set; }
    }
}
