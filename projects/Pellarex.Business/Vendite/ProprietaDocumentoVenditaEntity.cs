/*
 * Stores sales-specific settings on top of ProprietaDocumentoOperativoEntity: agent commission
 * kinds, purchase value and supplier kinds, transport-card copy flags, availability display
 * switches, packing-list options and purchase-cost movement options. Every settable property
 * follows one pattern: the getter returns a private backing field, and the setter acts only when
 * the new value differs, raising a changing notification, storing the value, then raising a
 * changed notification. So assigning an equal value is silent. Each property carries a DataMember
 * for serialization, all but NoteControparteInTesta under a short fixed wire name, and a Column
 * attribute whose name sometimes differs from the property name. OnIsValid adds one rule on credit
 * notes to the inherited checks, and TipoFamiglia derives a document family from TipoDocumento
 * alone.
 */
using System;
using System.Runtime.Serialization;
using System.Data.SqlTypes;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;



namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity Class per L'entity [ProprietaDocumentoVendita]
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaDocumentoVenditaEntity : ProprietaDocumentoOperativoEntity
    {
        //Campi specifici
        private Boolean mNoteControparteInTesta;
        /// <summary>
        /// Backing fields start at their type defaults (false, the enum value 0, 0 for the int,
        /// null for strings) until a setter assigns them; writing a field directly from inside the
        /// class skips both notifications.
        /// </summary>
        private TipoProvvigioneAgente mTipoProvvigioneAgente1;
        private TipoProvvigioneAgente mTipoProvvigioneAgente2;
        private TipoValoreAcquisto mValoreAcquisto1;
        private TipoValoreAcquisto mValoreAcquisto2;
        private TipoValoreAcquisto mValoreAcquisto3;
        private TipoValoreAcquisto mValoreAcquisto4;
        private Boolean mEvasioneQuantitaOfferta;
        private Boolean mAbilitaSchedaDiTrasporto;
        private Boolean mCopiaVettore1;
        private Boolean mCopiaCommittente;
        private Boolean mCopiaProprietarioMerce;
        private Boolean mCopiaCaricatore;
        private TipoAnagraficaSchedaTrasporto mTipoCommittente;
        private TipoAnagraficaSchedaTrasporto mTipoProprietarioMerce;
        /// <summary>
        /// Holds an integer id, mapped below to the IdCaricatore column; a new instance reads 0
        /// until Caricatore is assigned.
        /// </summary>
        private int mCaricatore;
        private TipoLuogoCaricoSchedaTrasporto mTipoLuogoCarico;
        private Boolean mCopiaLuogoCarico;
        private Boolean mCopiaLuogoScarico;
        private TipoFornitoreAcquisto mTipoFornitore1;
        private TipoFornitoreAcquisto mTipoFornitore2;
        private TipoFornitoreAcquisto mTipoFornitore3;
        /// <summary>
        /// String fields stay null until assigned, and the setters compare them with string value
        /// equality, so null and the empty string count as different values and each switch between
        /// them notifies.
        /// </summary>
        private string mSezionaleContabileProvvisorie;
        private string mCodClasseIntervento;
        private Boolean mScaricaDettagliAutomatici;
        private string mCodClasseContratto;
        private Boolean mVisualizzaDisponibile;
        private Boolean mVisualizzaPresuntoDisponibile;
        private Boolean mVisualizzaVendibile;
        private TipoControlloDisponibilita mTipoIndiceScaricoAutomatico;
        private Boolean mClienteDefaultInOfferta;
        private Boolean mPermettiImportazioneDDTInFatturaAccompagnatoria;
        private Boolean mUtilizzaBarCodePerColli;
        private string mClassePackingList;
        private bool mControlloRiempimentoColloSuNumeroConfezioni;
        private bool mOrdineQuadro;
        private Boolean mGeneraMovimentoCostoAcquisto;
		private string mCausaleMovimentoCostoAcquisto;

        /// <summary>
        /// verifica le corrrettezza dei dati inseriti 
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base rules run first, so their messages come before the one added here; without
            // this call every inherited check would be skipped for sales document properties.
            base.OnIsValid(messageList);

            // Fires only for TipologiaDocumento.NotaDiCreditoEmessa with a causale whose
            // TipoVentilazione is Ventilato. The null test comes before the property access so a
            // document with no CausaleContabileEDI skips the rule instead of throwing. Example: a
            // credit note with a non-ventilated causale, or an invoice with a ventilated one, adds
            // nothing.
            if (TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa && CausaleContabileEDI != null && CausaleContabileEDI.TipoVentilazione == TipoCorrispettivo.Ventilato)
            {
                // The message is added at MessageType.Info under the key "CausaleContabile"; what
                // that level means for saving is decided by the code that reads messageList.
                messageList.Add(new MessageItem("Non è possibile impostare un causale contabile con tipo corrispettivo ventilato.",
                                                -1, "CausaleContabile", MessageType.Info));
            }


        }

		/// <summary>
		/// Computed on every read from TipoDocumento with no backing field and no notification of
		/// its own, so a change of TipoDocumento changes this value without any event raised here.
		/// </summary>
		public override TipoFamigliaDocumento TipoFamiglia
		{
			get
			{
				// Checks run in order: DichiarazioneIntento or Preventivo give
				// OperativiAccompagnatoriPassivi, PackingList gives NessunFileLegato, and every
				// other type, for example NotaDiCreditoEmessa, falls through to the final return.
				if (TipoDocumento == TipologiaDocumento.DichiarazioneIntento ||
					TipoDocumento == TipologiaDocumento.Preventivo) 
					return TipoFamigliaDocumento.OperativiAccompagnatoriPassivi;
				if (TipoDocumento == TipologiaDocumento.PackingList)
					return TipoFamigliaDocumento.NessunFileLegato;

				// Default branch: any TipologiaDocumento value not tested above, including values
				// added to the enum later, is classed as OperativiAccompagnatoriAttivi.
				return TipoFamigliaDocumento.OperativiAccompagnatoriAttivi;

			}
		}


		#region Dichiarazione Proprieta

		#region NoteClientiInTesta

        /// <summary>
        /// The only property whose DataMember has no Name, so it serializes under the property name
        /// NoteControparteInTesta while the Column attribute names NoteClientiInTesta; renaming the
        /// property changes the wire name but leaves the column name as written.
        /// </summary>
        [DataMember]
        [Column(Name = "NoteClientiInTesta")]
        public Boolean NoteControparteInTesta
        {
            get
            {
                return mNoteControparteInTesta;
            }
            set
            {
                // The equality guard keeps repeated assignments of the same value silent; the
                // changing event fires before the field is written and the changed event after, so
                // handlers of the first still read the old value through the getter.
                if (this.mNoteControparteInTesta != value)
                {
                    this.RaiseNotifyPropertyChanging("NoteControparteInTesta");
                    mNoteControparteInTesta = value;
                    this.RaiseNotifyPropertyChanged("NoteControparteInTesta");
                }
            }
        }
        #endregion

        #region PercAgente1

        /// <summary>
        /// PV01 is the serialized element name, fixed apart from the property name, so renaming the
        /// property keeps the wire format; changing PV01 itself breaks exchange with data
        /// serialized under the old name. Because DataMember sits on the property, deserialization
        /// writes through this setter and its guard. The column is TipoPercAgente1.
        /// </summary>
        [DataMember(Name="PV01")]
        [Column(Name = "TipoPercAgente1")]
        public TipoProvvigioneAgente TipoProvvigioneAgente1
        {
            get
            {
                return mTipoProvvigioneAgente1;
            }
            set
            {
                if (this.mTipoProvvigioneAgente1 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProvvigioneAgente1");
                    mTipoProvvigioneAgente1 = value;
                    this.RaiseNotifyPropertyChanged("TipoProvvigioneAgente1");
                }
            }
        }
        #endregion

        #region PercAgente2

        /// <summary>
        /// Second agent setting with its own field, wire name PV02 and column TipoPercAgente2; it
        /// is stored and notified independently of TipoProvvigioneAgente1, and nothing here makes
        /// the two agree or differ.
        /// </summary>
        [DataMember(Name = "PV02")]
        [Column(Name = "TipoPercAgente2")]
        public TipoProvvigioneAgente TipoProvvigioneAgente2
        {
            get
            {
                return mTipoProvvigioneAgente2;
            }
            set
            {
                if (this.mTipoProvvigioneAgente2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProvvigioneAgente2");
                    mTipoProvvigioneAgente2 = value;
                    this.RaiseNotifyPropertyChanged("TipoProvvigioneAgente2");
                }
            }
        }
        #endregion

        #region ValoreAcquisto1

        /// <summary>
        /// ValoreAcquisto1 to ValoreAcquisto4 are four independent slots of the same enum,
        /// serialized as PV04 through PV07 and mapped to columns TipoValoreAcquisto1 to
        /// TipoValoreAcquisto4; no code in this class orders them, forbids duplicates or
        /// cross-checks them.
        /// </summary>
        [DataMember(Name = "PV04")]
        [Column(Name = "TipoValoreAcquisto1")]
        public TipoValoreAcquisto ValoreAcquisto1
        {
            get
            {
                return mValoreAcquisto1;
            }
            set
            {
                if (this.mValoreAcquisto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreAcquisto1");
                    mValoreAcquisto1 = value;
                    this.RaiseNotifyPropertyChanged("ValoreAcquisto1");
                }
            }
        }
        #endregion

        #region ValoreAcquisto2

        /// <summary>
        /// Second purchase-value slot, wire name PV05; it can hold the same value as any other
        /// slot.
        /// </summary>
        [DataMember(Name = "PV05")]
        [Column(Name = "TipoValoreAcquisto2")]
        public TipoValoreAcquisto ValoreAcquisto2
        {
            get
            {
                return mValoreAcquisto2;
            }
            set
            {
                if (this.mValoreAcquisto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreAcquisto2");
                    mValoreAcquisto2 = value;
                    this.RaiseNotifyPropertyChanged("ValoreAcquisto2");
                }
            }
        }
        #endregion

        #region ValoreAcquisto3

        /// <summary>
        /// Third purchase-value slot, wire name PV06, column TipoValoreAcquisto3.
        /// </summary>
        [DataMember(Name = "PV06")]
        [Column(Name = "TipoValoreAcquisto3")]
        public TipoValoreAcquisto ValoreAcquisto3
        {
            get
            {
                return mValoreAcquisto3;
            }
            set
            {
                if (this.mValoreAcquisto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreAcquisto3");
                    mValoreAcquisto3 = value;
                    this.RaiseNotifyPropertyChanged("ValoreAcquisto3");
                }
            }
        }
        #endregion

        #region ValoreAcquisto4

        /// <summary>
        /// Fourth and last purchase-value slot, wire name PV07, column TipoValoreAcquisto4.
        /// </summary>
        [DataMember(Name = "PV07")]
        [Column(Name = "TipoValoreAcquisto4")]
        public TipoValoreAcquisto ValoreAcquisto4
        {
            get
            {
                return mValoreAcquisto4;
            }
            set
            {
                if (this.mValoreAcquisto4 != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreAcquisto4");
                    mValoreAcquisto4 = value;
                    this.RaiseNotifyPropertyChanged("ValoreAcquisto4");
                }
            }
        }
        #endregion

        #region EvasioneQuantitaOfferta

        /// <summary>
        /// The column name is the shortened EvasioneQtaOfferta while the property and notification
        /// use EvasioneQuantitaOfferta; keep the notification string in step with the property name
        /// if it is renamed.
        /// </summary>
        [DataMember(Name = "PV09")]
        [Column(Name = "EvasioneQtaOfferta")]
        public Boolean EvasioneQuantitaOfferta
        {
            get
            {
                return mEvasioneQuantitaOfferta;
            }
            set
            {
                if (this.mEvasioneQuantitaOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("EvasioneQuantitaOfferta");
                    mEvasioneQuantitaOfferta = value;
                    this.RaiseNotifyPropertyChanged("EvasioneQuantitaOfferta");
                }
            }
        }
        #endregion

        #region AbilitaSchedaDiTrasporto

        /// <summary>
        /// A plain flag: the copy flags and anagrafica kinds that follow are not tied to it here,
        /// so they keep their stored values when it is false.
        /// </summary>
        [DataMember(Name = "PV10")]
        [Column(Name = "AbilitaSchedaDiTrasporto")]
        public Boolean AbilitaSchedaDiTrasporto
        {
            get
            {
                return mAbilitaSchedaDiTrasporto;
            }
            set
            {
                if (this.mAbilitaSchedaDiTrasporto != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaSchedaDiTrasporto");
                    mAbilitaSchedaDiTrasporto = value;
                    this.RaiseNotifyPropertyChanged("AbilitaSchedaDiTrasporto");
                }
            }
        }
        #endregion

        #region CopiaVettore1

        /// <summary>
        /// Copy flags CopiaVettore1, CopiaCommittente, CopiaProprietarioMerce, CopiaCaricatore,
        /// CopiaLuogoCarico and CopiaLuogoScarico are independent booleans on wire names PV11 to
        /// PV14, PV19 and PV20; any combination can be stored.
        /// </summary>
        [DataMember(Name = "PV11")]
        [Column(Name = "CopiaVettore1")]
        public Boolean CopiaVettore1
        {
            get
            {
                return mCopiaVettore1;
            }
            set
            {
                if (this.mCopiaVettore1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CopiaVettore1");
                    mCopiaVettore1 = value;
                    this.RaiseNotifyPropertyChanged("CopiaVettore1");
                }
            }
        }
        #endregion

        #region CopiaCommittente

        /// <summary>
        /// Wire name PV12; independent of TipoCommittente, which keeps its value whatever this flag
        /// holds.
        /// </summary>
        [DataMember(Name = "PV12")]
        [Column(Name = "CopiaCommittente")]
        public Boolean CopiaCommittente
        {
            get
            {
                return mCopiaCommittente;
            }
            set
            {
                if (this.mCopiaCommittente != value)
                {
                    this.RaiseNotifyPropertyChanging("CopiaCommittente");
                    mCopiaCommittente = value;
                    this.RaiseNotifyPropertyChanged("CopiaCommittente");
                }
            }
        }
        #endregion

        #region CopiaProprietarioMerce

        /// <summary>
        /// Wire name PV13; independent of TipoProprietarioMerce.
        /// </summary>
        [DataMember(Name = "PV13")]
        [Column(Name = "CopiaProprietarioMerce")]
        public Boolean CopiaProprietarioMerce
        {
            get
            {
                return mCopiaProprietarioMerce;
            }
            set
            {
                if (this.mCopiaProprietarioMerce != value)
                {
                    this.RaiseNotifyPropertyChanging("CopiaProprietarioMerce");
                    mCopiaProprietarioMerce = value;
                    this.RaiseNotifyPropertyChanged("CopiaProprietarioMerce");
               }
            }
        }
        #endregion

        #region CopiaCaricatore

        /// <summary>
        /// Wire name PV14; the matching loader id lives in Caricatore and is not cleared when this
        /// flag is false.
        /// </summary>
        [DataMember(Name = "PV14")]
        [Column(Name = "CopiaCaricatore")]
        public Boolean CopiaCaricatore
        {
            get
            {
                return mCopiaCaricatore;
            }
            set
            {
                if (this.mCopiaCaricatore != value)
                {
                    this.RaiseNotifyPropertyChanging("CopiaCaricatore");
                    mCopiaCaricatore = value;
                    this.RaiseNotifyPropertyChanged("CopiaCaricatore");
                }
            }
        }
        #endregion

        #region TipoCommittente

        /// <summary>
        /// TipoCommittente and TipoProprietarioMerce share the enum TipoAnagraficaSchedaTrasporto
        /// but have separate fields, wire names PV15 and PV16, so setting one never changes the
        /// other.
        /// </summary>
        [DataMember(Name = "PV15")]
        [Column(Name = "TipoCommittente")]
        public TipoAnagraficaSchedaTrasporto TipoCommittente
        {
            get
            {
                return mTipoCommittente;
            }
            set
            {
                if (this.mTipoCommittente != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoCommittente");
                    mTipoCommittente = value;
                    this.RaiseNotifyPropertyChanged("TipoCommittente");
                }
            }
        }
        #endregion

        #region TipoProprietarioMerce

        /// <summary>
        /// Same enum as TipoCommittente, separate storage; an undefined enum value cast from an int
        /// would be stored without a check here.
        /// </summary>
        [DataMember(Name = "PV16")]
        [Column(Name = "TipoProprietarioMerce")]
        public TipoAnagraficaSchedaTrasporto TipoProprietarioMerce
        {
            get
            {
                return mTipoProprietarioMerce;
            }
            set
            {
                if (this.mTipoProprietarioMerce != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProprietarioMerce");
                    mTipoProprietarioMerce = value;
                    this.RaiseNotifyPropertyChanged("TipoProprietarioMerce");
                }
            }
        }
        #endregion

        #region Caricatore

        /// <summary>
        /// Caricatore is an integer id mapped to IdCaricatore, not a reference to an object; no
        /// range check is made, so 0, negative and unknown ids are all stored as given.
        /// </summary>
        [DataMember(Name = "PV17")]
        [Column(Name = "IdCaricatore")]
        public int Caricatore
        {
            get
            {
                return mCaricatore;
            }
            set
            {
                if (this.mCaricatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Caricatore");
                    mCaricatore = value;
                    this.RaiseNotifyPropertyChanged("Caricatore");
                }
            }
        }
        #endregion

        #region TipoLuogoCarico

        /// <summary>
        /// Uses its own enum, TipoLuogoCaricoSchedaTrasporto, and is independent of the
        /// CopiaLuogoCarico and CopiaLuogoScarico flags.
        /// </summary>
        [DataMember(Name = "PV18")]
        [Column(Name = "TipoLuogoCarico")]
        public TipoLuogoCaricoSchedaTrasporto TipoLuogoCarico
        {
            get
            {
                return mTipoLuogoCarico;
            }
            set
            {
                if (this.mTipoLuogoCarico != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoLuogoCarico");
                    mTipoLuogoCarico = value;
                    this.RaiseNotifyPropertyChanged("TipoLuogoCarico");
                }
            }
        }
        #endregion

        #region CopiaLuogoCarico

        /// <summary>
        /// Wire name PV19; independent of TipoLuogoCarico.
        /// </summary>
        [DataMember(Name = "PV19")]
        [Column(Name = "CopiaLuogoCarico")]
        public Boolean CopiaLuogoCarico
        {
            get
            {
                return mCopiaLuogoCarico;
            }
            set
            {
                if (this.mCopiaLuogoCarico != value)
                {
                    this.RaiseNotifyPropertyChanging("CopiaLuogoCarico");
                    mCopiaLuogoCarico = value;
                    this.RaiseNotifyPropertyChanged("CopiaLuogoCarico");
                }
            }
        }
        #endregion

        #region CopiaLuogoScarico

        /// <summary>
        /// Wire name PV20; the only unloading-side setting in this class.
        /// </summary>
        [DataMember(Name = "PV20")]
        [Column(Name = "CopiaLuogoScarico")]
        public Boolean CopiaLuogoScarico
        {
            get
            {
                return mCopiaLuogoScarico;
            }
            set
            {
                if (this.mCopiaLuogoScarico != value)
                {
                    this.RaiseNotifyPropertyChanging("CopiaLuogoScarico");
                    mCopiaLuogoScarico = value;
                    this.RaiseNotifyPropertyChanged("CopiaLuogoScarico");
                }
            }
        }
        #endregion

        #region TipoFornitore1

        /// <summary>
        /// TipoFornitore1 to TipoFornitore3 are three independent slots of TipoFornitoreAcquisto,
        /// wire names PV21 to PV23, mapped to columns TipoFornitoreAcquisto1 to
        /// TipoFornitoreAcquisto3.
        /// </summary>
        [DataMember(Name = "PV21")]
        [Column(Name = "TipoFornitoreAcquisto1")]
        public TipoFornitoreAcquisto TipoFornitore1
        {
            get
            {
                return mTipoFornitore1;
            }
            set
            {
                if (this.mTipoFornitore1 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitore1");
                    mTipoFornitore1 = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitore1");
                }
            }
        }
        #endregion

        #region TipoFornitore2

        /// <summary>
        /// Second supplier slot; may repeat the value of either other slot.
        /// </summary>
        [DataMember(Name = "PV22")]
        [Column(Name = "TipoFornitoreAcquisto2")]
        public TipoFornitoreAcquisto TipoFornitore2
        {
            get
            {
                return mTipoFornitore2;
            }
            set
            {
                if (this.mTipoFornitore2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitore2");
                    mTipoFornitore2 = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitore2");
                }
            }
        }
        #endregion

        #region TipoFornitore3

        /// <summary>
        /// Third and last supplier slot, wire name PV23.
        /// </summary>
        [DataMember(Name = "PV23")]
        [Column(Name = "TipoFornitoreAcquisto3")]
        public TipoFornitoreAcquisto TipoFornitore3
        {
            get
            {
                return mTipoFornitore3;
            }
            set
            {
                if (this.mTipoFornitore3 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFornitore3");
                    mTipoFornitore3 = value;
                    this.RaiseNotifyPropertyChanged("TipoFornitore3");
                }
            }
        }
        #endregion
        
        #region SezionaleContabileProvv

		/// <summary>
		/// The column is the shortened SezionaleContabileProvv; the value is stored as given, since
		/// OnIsValid does not check it and null is accepted.
		/// </summary>
		[DataMember(Name = "PV24")]
		[Column(Name="SezionaleContabileProvv")]
		public string SezionaleContabileProvvisorie
        {
            get
            {
                return mSezionaleContabileProvvisorie;
            }
            set
            {
                // String != compares ordinally and case-sensitively, so changing "abc" to "ABC"
                // raises both notifications while assigning an equal copy raises none.
                if (this.mSezionaleContabileProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleContabileProvvisorie");
                    mSezionaleContabileProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("SezionaleContabileProvvisorie");
                }
            }
        }
        #endregion

		#region CodClasseIntervento

        /// <summary>
        /// Stored as given with no trimming or case folding, so " X" and "X" are distinct codes to
        /// the setter's guard.
        /// </summary>
        [DataMember(Name = "PV25")]
        [Column(Name = "CodClasseIntervento")]
        public string CodClasseIntervento
        {
            get
            {
                return mCodClasseIntervento;
            }
            set
            {
                if (this.mCodClasseIntervento != value)
                {
                    this.RaiseNotifyPropertyChanging("CodClasseIntervento");
                    mCodClasseIntervento = value;
                    this.RaiseNotifyPropertyChanged("CodClasseIntervento");
                }
            }
        }
        #endregion

        #region ScaricaDettagliAutomatici

        /// <summary>
        /// A plain flag; the separate TipoIndiceScaricoAutomatico setting keeps its value whether
        /// this is true or false.
        /// </summary>
        [DataMember(Name = "PV26")]
        [Column(Name = "ScaricaDettagliAutomatici")]
        public Boolean ScaricaDettagliAutomatici
        {
            get
            {
                return mScaricaDettagliAutomatici;
            }
            set
            {
                if (this.mScaricaDettagliAutomatici != value)
                {
                    this.RaiseNotifyPropertyChanging("ScaricaDettagliAutomatici");
                    mScaricaDettagliAutomatici = value;
                    this.RaiseNotifyPropertyChanged("ScaricaDettagliAutomatici");
                }
            }
        }
        #endregion

        #region CodClasseContratto

        /// <summary>
        /// Same string handling as CodClasseIntervento: no normalization, null allowed, wire name
        /// PV27.
        /// </summary>
        [DataMember(Name = "PV27")]
        [Column(Name = "CodClasseContratto")]
        public string CodClasseContratto
        {
            get
            {
                return mCodClasseContratto;
            }
            set
            {
                if (this.mCodClasseContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodClasseContratto");
                    mCodClasseContratto = value;
                    this.RaiseNotifyPropertyChanged("CodClasseContratto");
                }
            }
        }
        #endregion

        #region VisualizzaDisponibile

        /// <summary>
        /// VisualizzaDisponibile, VisualizzaPresuntoDisponibile and VisualizzaVendibile are
        /// independent booleans, so all eight combinations, including all off, can be stored.
        /// </summary>
        [DataMember(Name = "PV28")]
        [Column(Name = "VisualizzaDisponibile")]
        public Boolean VisualizzaDisponibile
        {
            get
            {
                return mVisualizzaDisponibile;
            }
            set
            {
                if (this.mVisualizzaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaDisponibile");
                    mVisualizzaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaDisponibile");
                }
            }
        }
        #endregion

        #region VisualizzaPresuntoDisponibile

        /// <summary>
        /// Wire name PV29; set and notified without reference to the other two display switches.
        /// </summary>
        [DataMember(Name = "PV29")]
        [Column(Name = "VisualizzaPresuntoDisponibile")]
        public Boolean VisualizzaPresuntoDisponibile
        {
            get
            {
                return mVisualizzaPresuntoDisponibile;
            }
            set
            {
                if (this.mVisualizzaPresuntoDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaPresuntoDisponibile");
                    mVisualizzaPresuntoDisponibile = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaPresuntoDisponibile");
                }
            }
        }
        #endregion
        
        #region VisualizzaVendibile

        /// <summary>
        /// Wire name PV30; last of the three display switches.
        /// </summary>
        [DataMember(Name = "PV30")]
        [Column(Name = "VisualizzaVendibile")]
        public Boolean VisualizzaVendibile
        {
            get
            {
                return mVisualizzaVendibile;
            }
            set
            {
                if (this.mVisualizzaVendibile != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaVendibile");
                    mVisualizzaVendibile = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaVendibile");
                }
            }
        }
        #endregion

        #region TipoIndiceScaricoAutomatico

        /// <summary>
        /// Typed TipoControlloDisponibilita and stored independently of ScaricaDettagliAutomatici;
        /// wire name PV31.
        /// </summary>
        [DataMember(Name = "PV31")]
        [Column(Name = "TipoIndiceScaricoAutomatico")]
        public TipoControlloDisponibilita TipoIndiceScaricoAutomatico
        {
            get
            {
                return mTipoIndiceScaricoAutomatico;
            }
            set
            {
                if (this.mTipoIndiceScaricoAutomatico != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoIndiceScaricoAutomatico");
                    mTipoIndiceScaricoAutomatico = value;
                    this.RaiseNotifyPropertyChanged("TipoIndiceScaricoAutomatico");
                }
            }
        }
        #endregion

        #region ClienteDefaultInOfferta

        /// <summary>
        /// A Boolean whose Column attribute names TipoAnagraficaClienteDefaultOfferte; the
        /// attribute carries that name, so a property rename leaves the column mapping unchanged.
        /// </summary>
        [DataMember(Name = "PV32")]
        [Column(Name = "TipoAnagraficaClienteDefaultOfferte")]
        public Boolean ClienteDefaultInOfferta
        {
            get
            {
                return mClienteDefaultInOfferta;
            }
            set
            {
                if (this.mClienteDefaultInOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("ClienteDefaultInOfferta");
                    this.mClienteDefaultInOfferta = value;
                    this.RaiseNotifyPropertyChanged("ClienteDefaultInOfferta");
                }
            }
        }
        #endregion

        #region PermettiImportazioneDDTInFatturaAccompagnatoria

        /// <summary>
        /// The column name is shortened to PermettiImportazioneDDTInFatturaAcc while the
        /// notifications use the full property name.
        /// </summary>
        [DataMember(Name = "PV33")]
        [Column(Name = "PermettiImportazioneDDTInFatturaAcc")]
        public Boolean PermettiImportazioneDDTInFatturaAccompagnatoria
        {
            get
            {
                return mPermettiImportazioneDDTInFatturaAccompagnatoria;
            }
            set
            {
                if (this.mPermettiImportazioneDDTInFatturaAccompagnatoria != value)
                {
                    this.RaiseNotifyPropertyChanging("PermettiImportazioneDDTInFatturaAccompagnatoria");
                    this.mPermettiImportazioneDDTInFatturaAccompagnatoria = value;
                    this.RaiseNotifyPropertyChanged("PermettiImportazioneDDTInFatturaAccompagnatoria");
                }
            }
        }
        #endregion

        #region UtilizzaBarCodePerColli

        /// <summary>
        /// Wire name PV34; a plain flag with no dependency on ClassePackingList or the collo fill
        /// check.
        /// </summary>
        [DataMember(Name = "PV34")]
        [Column(Name = "UtilizzaBarCodePerColli")]
        public Boolean UtilizzaBarCodePerColli
        {
            get
            {
                return mUtilizzaBarCodePerColli;
            }
            set
            {
                if (this.mUtilizzaBarCodePerColli != value)
                {
                    this.RaiseNotifyPropertyChanging("UtilizzaBarCodePerColli");
                    this.mUtilizzaBarCodePerColli = value;
                    this.RaiseNotifyPropertyChanged("UtilizzaBarCodePerColli");
                }
            }
        }
        #endregion

        #region ClassePackingList

        /// <summary>
        /// The column is CodClassePackingList; the string is stored as given, null included.
        /// </summary>
        [DataMember(Name = "PV35")]
        [Column(Name = "CodClassePackingList")]
        public string ClassePackingList
        {
            get
            {
                return mClassePackingList;
            }
            set
            {
                if (this.mClassePackingList != value)
                {
                    this.RaiseNotifyPropertyChanging("ClassePackingList");
                    this.mClassePackingList = value;
                    this.RaiseNotifyPropertyChanged("ClassePackingList");
                }
            }
        }
        #endregion

        #region ControlloRiempimentoColloSuNumeroConfezioni

        /// <summary>
        /// Declared bool, the same System.Boolean as the Boolean properties; independent of
        /// UtilizzaBarCodePerColli.
        /// </summary>
        [DataMember(Name = "PV36")]
        [Column(Name = "ControlloRiempimentoColloSuNumeroConfezioni")]
        public bool ControlloRiempimentoColloSuNumeroConfezioni
        {
            get
            {
                return mControlloRiempimentoColloSuNumeroConfezioni;
            }
            set
            {
                if (this.mControlloRiempimentoColloSuNumeroConfezioni != value)
                {
                    this.RaiseNotifyPropertyChanging("ControlloRiempimentoColloSuNumeroConfezioni");
                    this.mControlloRiempimentoColloSuNumeroConfezioni = value;
                    this.RaiseNotifyPropertyChanged("ControlloRiempimentoColloSuNumeroConfezioni");
                }
            }
        }
        #endregion

        #region OrdineQuadro

        /// <summary>
        /// Wire name PV37; a plain flag not read by OnIsValid or TipoFamiglia.
        /// </summary>
        [DataMember(Name = "PV37")]
        [Column(Name = "OrdineQuadro")]
        public bool OrdineQuadro
        {
            get
            {
                return mOrdineQuadro;
            }
            set
            {
                if (this.mOrdineQuadro != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdineQuadro");
                    this.mOrdineQuadro = value;
                    this.RaiseNotifyPropertyChanged("OrdineQuadro");
                }
            }
        }
        #endregion

        #region GeneraMovimentoCostoAcquisto

        /// <summary>
        /// The property is bool over a Boolean field, the same type; nothing here requires
        /// CausaleMovimentoCostoAcquisto to be set when this is true.
        /// </summary>
        [DataMember(Name = "PV38")]
        [Column(Name = "GeneraMovimentoCostoAcquisto")]
        public bool GeneraMovimentoCostoAcquisto
        {
            get
            {
                return mGeneraMovimentoCostoAcquisto;
            }
            set
            {
                if (this.mGeneraMovimentoCostoAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraMovimentoCostoAcquisto");
                    this.mGeneraMovimentoCostoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("GeneraMovimentoCostoAcquisto");
                }
            }
        }

        #endregion

        #region CausaleMovimentoCostoAcquisto

        /// <summary>
        /// Wire name PV39; the causale string is stored as given, with null or empty accepted even
        /// when GeneraMovimentoCostoAcquisto is true.
        /// </summary>
        [DataMember(Name = "PV39")]
        [Column(Name = "CausaleMovimentoCostoAcquisto")]
        public string CausaleMovimentoCostoAcquisto
        {
            get
            {
                return mCausaleMovimentoCostoAcquisto;
            }
            set
            {
                if (this.mCausaleMovimentoCostoAcquisto != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleMovimentoCostoAcquisto");
                    this.mCausaleMovimentoCostoAcquisto = value;
                    this.RaiseNotifyPropertyChanged("CausaleMovimentoCostoAcquisto");
                }
            }
        }
        #endregion
        #endregion
    }
}
