/*
 * Holds the options attached to one document type: which type it serves, its accounting codes,
 * warehouse reason and depot, pricing and discount slots, and duplication flags. It is an abstract
 * entity, serializable and column-mapped, and each concrete subclass completes it by supplying
 * TipoFamiglia. Almost every option is a private field behind a property whose setter does nothing
 * for an equal value, and otherwise raises a changing notification, stores the value and raises a
 * changed notification. OnIsValid reads several options together and adds one error per broken
 * rule to the list it receives. SetCausaleContabile and SetDefaultContabili are the public ways to
 * replace CausaleContabileEDI, whose setter is protected.
 */
namespace Pellarex.Operativi
{
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	using Pellarex.Intrastat;
	using Pellarex.Tabelle;
	using Pellarex.Agenti;
	using Pellarex.Common;
	using Pellarex.Analitica;

	/// <summary>
	/// The DataContract namespace and the short DataMember names such as P01 fix the serialized
	/// shape, so changing either breaks exchange with data already written in that shape. KnownType
	/// registers ParametriEsplosioneDistintaBaseEntity, the type of CodaParametriEsplosioneDB, with
	/// the data contract serializer.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(Pellarex.Common.ParametriEsplosioneDistintaBaseEntity))]
	public abstract class ProprietaDocumentoOperativoEntity : AbstractCardEntity
	{
		#region Codice inserito dal programmatore.

        /// <summary>
        /// Unlike the other options, this auto-property raises no change notifications and has no
        /// column mapping. It holds a whole CausaliContabili object rather than a code, starting as
        /// an empty instance from the constructor.
        /// </summary>
        [DataMember]
        public Pellarex.Common.CausaliContabili CausaleContabileEDI { get; protected set; }

		/// <summary>
		/// Both assignments run for every instance, subclasses included, so TipoPrimaNota starts as
		/// Prevalente rather than the enum's default value. CodaParametriEsplosioneDB is not
		/// assigned here, yet OnIsValid reads its members, so it has to be set before validation
		/// runs.
		/// </summary>
		public ProprietaDocumentoOperativoEntity()
		{
            // Going through the property rather than mTipoPrimaNota means the changing and changed
            // notifications fire here whenever Prevalente differs from the field's default.
            TipoPrimaNota = TipoPrimaNotaContabileDoc.Prevalente;
			CausaleContabileEDI = new Common.CausaliContabili();
		}

        /// <summary>
        /// Indica se la proprietà è utilizzata in almeno un documento
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool ProprietaUtilizzata { get; set; }

        /// <summary>
        /// True se la proprietà della tipologia di documento prevede la gestione analitica degli Interventi
        /// </summary>
        [DataMember]
        public bool GestioneAnaliticaInterventi { get; set; }

		#endregion

		/// <summary>
		/// Each field backs the property of the same name without the m prefix, except
		/// mCodProprietaPN, which backs ProprietaPN. Only the property setters write these fields,
		/// so the notifications always match what is stored.
		/// </summary>
		private string mCausaleContabile;
		private TipologiaDocumento mTipoDocumento;
		private bool mCalcoliSuImponibile;
		private bool mControllaCodiceIvaConto;
		private string mBollettario;
		private string mCausaleAnaliticaCommesseDefault;
		private string mCausaleMagazzino;
		private string mCausaleOmaggi;
		private string mCausaleIntra;
		private string mClasseOrdine;
		private string mClasseOfferta;
		private string mContropartita;
		private string mDeposito;
		private string mProprieta;
		private bool mConsideraInStatistiche;
		private string mDescrizione;
		private int mStatoOffertaEmissione;
		private int mStatoOffertaTrasformazione;
		private int mStatoOffertaTrasformazioneParz;
		private bool mMostraPesiColliCubaggio;
		private bool mNoCanc;
		private bool mPredefinito;
		private bool mRicalcolaValoriRighe;
		private string mSezionaleIva;
		private short mContropartita1;
		private short mContropartita2;
		private short mContropartita3;
		private short mContropartita4;
		private TipoScontoProdotto mSconto1;
		private TipoScontoProdotto mSconto2;
		private TipoScontoProdotto mSconto3;
		private TipoScontoProdotto mSconto4;
		private TipoScontoProdotto mSconto5;
		private TipoScontoProdotto mSconto6;
		private TipoValoreUnitario mTipoValoreUnitario;
		private TipoPrezzoProdotto mValoreUnitario1;
		private TipoPrezzoProdotto mValoreUnitario2;
		private TipoPrezzoProdotto mValoreUnitario3;
		private TipoPrezzoProdotto mValoreUnitario4;
		private bool mEsplosioneAutomaticaRAEE;
		private string mSchemaImportazioneFile;
		private bool mControlliMagazzinoConferma;
		private TipoControlloDisponibilita mTipoControllo;
		private bool mDuplicaFiscalita;
		private bool mDuplicaScadenze;
		private bool mDuplicaIntrastat;
		private bool mConsideraPromozioni;
		private bool mDataListinoDaDataConsegna;
		private bool mAggiornaProdottiControparte;
		private bool mGestisciDescrizioniAggiuntive;
		private TipoGestioneDescrizioni mTipoGestioneDescrizioni;
		private bool mControlloDataConsegna;
		private bool mAccompagnatoria;
		private string mSchemaImportazioneFileXls;
		private bool mDettagliMovimentazioneObbligatori;
		private bool mScontoZeroSignificativo;
		/// <summary>
		/// Starts as Prevalente through the constructor, and OnIsValid rejects the value Tutte.
		/// </summary>
		private TipoPrimaNotaContabileDoc mTipoPrimaNota;
		/// <summary>
		/// Backs ProprietaPN. Its name follows the CodProprietaPN column rather than the property.
		/// </summary>
		private string mCodProprietaPN;
		private bool mDuplicaRateiRisconti;
		private TipoPrezzoLavorazione mValoreUnitarioLavorazione1;
		private TipoPrezzoLavorazione mValoreUnitarioLavorazione2;
		private TipoPrezzoLavorazione mValoreUnitarioLavorazione3;
		private short mScontoLavorazione1;
		private short mScontoLavorazione2;
		private short mScontoLavorazione3;
		private bool mAggiornaUltimoCostoLavorazioneTerzista;
		private string mClasseDefaultMovimentiCDC;
		private string mClasseDefaultMovimentiCom;
		private bool mDuplicaMovimentiAnaliticiCdc;
		private bool mDuplicaMovimentiAnaliticiCom;
		private TipoOrdinePrepagati mTipoOrdine;
		/// <summary>
		/// Backs TipoPrimaNotaCont, the one string option here with no column mapping.
		/// </summary>
		private string mTipoPrimaNotaCont;
		private string mClasseAutorizzazione;
		private bool mControlloSottoscortaSalvataggio;

		/// <summary>
		/// Every check runs independently and none returns early, so one call can add several
		/// messages. Each message carries -1, the name of the property to flag, and
		/// MessageType.Error. Example: a DDTEmesso with CausaleMagazzino null and Deposito set to
		/// spaces gets both the warehouse-reason and the depot errors. It also gets the accounting
		/// errors if DocumentoContabile returns true for that type. Existing entries in messageList
		/// are left in place.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// Nessuno counts as not chosen even though the property carries Required, since an
			// enum property always holds some value. The checks below still run with Nessuno as
			// the type.
			if (TipoDocumento == TipologiaDocumento.Nessuno)
			{
                messageList.Add(new MessageItem("Inserire il Tipo Documento", -1, "TipoDocumento", MessageType.Error));
			}

            // The three checks below apply only to types that UtilityGestionale.DocumentoContabile
            // accepts. For any other type, ProprietaPN and CausaleContabile may stay blank and
            // ControllaCodiceIvaConto may stay false.
            if (UtilityGestionale.DocumentoContabile(TipoDocumento))
            {
                // IsNullOrWhiteSpace treats null, empty and all-blank codes alike. The empty
                // strings written by SetDefaultContabili therefore fail here.
                if(string.IsNullOrWhiteSpace(ProprietaPN))
                {
                    messageList.Add(new MessageItem("Inserire la Proprieta Contabile", -1, "ProprietaPN", MessageType.Error));
                }

                if (string.IsNullOrWhiteSpace(CausaleContabile))
                {
                    messageList.Add(new MessageItem("Inserire la Causale Contabile", -1, "CausaleContabile", MessageType.Error));
                }

                // For accounting types this option is compulsory, not a choice: false always adds
                // an error, whatever the other fields hold.
                if(!ControllaCodiceIvaConto)
                {
                    messageList.Add(new MessageItem("Per questo tipo di Documento è necessario selezionare l'opzione 'Controlla Codice Iva e Codice Conto'", -1, "ControllaCodiceIvaConto", MessageType.Error));
                }
            }

            // Tutte is rejected as a setting. Any other value passes, including the Prevalente
            // given by the constructor and by SetDefaultContabili(true).
            if(TipoPrimaNota == TipoPrimaNotaContabileDoc.Tutte)
            {
                messageList.Add(new MessageItem("Impossibile Selezionate il valore 'Tutte' come opzione del Tipo di Prima Nota", -1, "TipoPrimaNota", MessageType.Error));
            }

            // The mode matters only while the option is on. With GestisciDescrizioniAggiuntive
            // false, Nessuno is accepted.
            if (GestisciDescrizioniAggiuntive && TipoGestioneDescrizioni == TipoGestioneDescrizioni.Nessuno)
            {
                messageList.Add(new MessageItem("E' necessario selezionare un tipo di gestione delle descrizioni aggiuntive", -1, "TipoGestioneDescrizioni", MessageType.Error));
            }

            // A level limit is required only when ConsideraLivelli is true. Livello 0 or -1 adds
            // an error and 1 passes; with ConsideraLivelli false, any Livello is accepted.
            // CodaParametriEsplosioneDB has to be assigned before this line runs.
            if(CodaParametriEsplosioneDB.ConsideraLivelli && CodaParametriEsplosioneDB.Livello <= 0)
            {
                messageList.Add(new MessageItem("E' necessario specificare un livello massimo di esplosione della distinta base", -1, "TipoGestioneDescrizioni", MessageType.Error));
            }

            // && binds tighter than ||, and the parentheses keep it that way. Warehouse documents,
            // sales and purchase delivery notes, DDT, FatturaTelematica and
            // CorrispettivoProvvigionale always need a warehouse reason and a depot. A customer
            // order (OrdinobreRae) needs them only when DettagliMovimentazioneObbligatori is
            // true. If a type is added to this list, every existing record of that type must
            // already have both fields.
            if (TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino || (TipoDocumento == TipologiaDocumento.OrdinobreRae && DettagliMovimentazioneObbligatori) ||
                    TipoDocumento == TipologiaDocumento.DDTEmesso || TipoDocumento == TipologiaDocumento.DDTRicevuto ||
                        TipoDocumento == TipologiaDocumento.DDT || TipoDocumento == TipologiaDocumento.FatturaTelematica ||
                            TipoDocumento == TipologiaDocumento.CorrispettivoProvvigionale)
			{
				// The same blank test as the accounting codes applies, so a reason made only of
				// spaces counts as missing.
				if (string.IsNullOrWhiteSpace(CausaleMagazzino))
				{
                    messageList.Add(new MessageItem("Inserire la Causale di Magazzino", -1, "CausaleMagazzino", MessageType.Error));
				}

				if (string.IsNullOrWhiteSpace(Deposito))
				{
                    messageList.Add(new MessageItem("Inserire il Deposito", -1, "Deposito", MessageType.Error));
				}
			}
		}

		/// <summary>
		/// OnIsValid requires this only for accounting types, and SetDefaultContabili sets it to an
		/// empty string rather than null. Every property below shares this setter pattern. An equal
		/// value raises no events, and for strings null and empty count as different, so replacing
		/// null with an empty string raises both notifications.
		/// </summary>
		[DataMember(Name = "P01")]
		[Column(Name = "CodCausaleCont")]
		public string CausaleContabile
		{
			get { return mCausaleContabile; }
			set
			{
				if (mCausaleContabile != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleContabile");
					mCausaleContabile = value;
					this.RaiseNotifyPropertyChanged("CausaleContabile");
				}
			}
		}

		/// <summary>
		/// Drives most of OnIsValid: it selects the accounting checks and the warehouse checks, and
		/// Nessuno is itself an error. The setter only stores and notifies, so options tied to the
		/// previous type keep their values after a change.
		/// </summary>
		[DataMember(Name = "P02")]
		[Required]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
			set
			{
				if (mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		[DataMember(Name = "P03")]
		[Column(Name = "CalcoliSuImponibile")]
		public bool CalcoliSuImponibile
		{
			get { return mCalcoliSuImponibile; }
			set
			{
				if (mCalcoliSuImponibile != value)
				{
					this.RaiseNotifyPropertyChanging("CalcoliSuImponibile");
					mCalcoliSuImponibile = value;
					this.RaiseNotifyPropertyChanged("CalcoliSuImponibile");
				}
			}
		}

		/// <summary>
		/// Mapped to the column CheckCodIvaConto. OnIsValid requires it to be true whenever
		/// DocumentoContabile accepts TipoDocumento.
		/// </summary>
		[DataMember(Name = "P04")]
		[Column(Name = "CheckCodIvaConto")]
		public bool ControllaCodiceIvaConto
		{
			get { return mControllaCodiceIvaConto; }
			set
			{
				if (mControllaCodiceIvaConto != value)
				{
					this.RaiseNotifyPropertyChanging("ControllaCodiceIvaConto");
					mControllaCodiceIvaConto = value;
					this.RaiseNotifyPropertyChanged("ControllaCodiceIvaConto");
				}
			}
		}

		[DataMember(Name = "P05")]
		[Column(Name = "CodBollettario")]
		public string Bollettario
		{
			get { return mBollettario; }
			set
			{
				if (mBollettario != value)
				{
					this.RaiseNotifyPropertyChanging("Bollettario");
					mBollettario = value;
					this.RaiseNotifyPropertyChanged("Bollettario");
				}
			}
		}

		[DataMember(Name = "P06")]
		[Column(Name = "CodCausaleAnaComDefault")]
		public string CausaleAnaliticaCommesseDefault
		{
			get { return mCausaleAnaliticaCommesseDefault; }
			set
			{
				if (mCausaleAnaliticaCommesseDefault != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleAnaliticaCommesseDefault");
					mCausaleAnaliticaCommesseDefault = value;
					this.RaiseNotifyPropertyChanged("CausaleAnaliticaCommesseDefault");
				}
			}
		}

		/// <summary>
		/// Required together with Deposito for the types listed in the OnIsValid warehouse check.
		/// For other types it may stay blank.
		/// </summary>
		[DataMember(Name = "P07")]
		[Column(Name = "CodCausaleMag")]
		public string CausaleMagazzino
		{
			get { return mCausaleMagazzino; }
			set
			{
				if (mCausaleMagazzino != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleMagazzino");
					mCausaleMagazzino = value;
					this.RaiseNotifyPropertyChanged("CausaleMagazzino");
				}
			}
		}

		/// <summary>
		/// This is the only column-mapped option whose DataMember has no explicit Name, so it
		/// serializes under the property name. Renaming this property changes the serialized shape,
		/// which is not true of the P-named ones.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCausaleOmaggi")]
		public string CausaleOmaggi
		{
			get { return mCausaleOmaggi; }
			set
			{
				if (mCausaleOmaggi != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleOmaggi");
					mCausaleOmaggi = value;
					this.RaiseNotifyPropertyChanged("CausaleOmaggi");
				}
			}
		}

		[DataMember(Name = "P08")]
		[Column(Name = "CodCausIntra")]
		public string CausaleIntra
		{
			get { return mCausaleIntra; }
			set
			{
				if (mCausaleIntra != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleIntra");
					mCausaleIntra = value;
					this.RaiseNotifyPropertyChanged("CausaleIntra");
				}
			}
		}

		[DataMember(Name = "P10")]
		[Column(Name = "CodClasse")]
		public string ClasseOrdine
		{
			get { return mClasseOrdine; }
			set
			{
				if (mClasseOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseOrdine");
					mClasseOrdine = value;
					this.RaiseNotifyPropertyChanged("ClasseOrdine");
				}
			}
		}

		[DataMember(Name = "P11")]
		[Column(Name = "CodClasseOfferta")]
		public string ClasseOfferta
		{
			get { return mClasseOfferta; }
			set
			{
				if (mClasseOfferta != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseOfferta");
					mClasseOfferta = value;
					this.RaiseNotifyPropertyChanged("ClasseOfferta");
				}
			}
		}

		/// <summary>
		/// A string code, separate from the four short values Contropartita1 to Contropartita4
		/// further down.
		/// </summary>
		[DataMember(Name = "P14")]
		[Column(Name = "CodContropartita")]
		public string Contropartita
		{
			get { return mContropartita; }
			set
			{
				if (mContropartita != value)
				{
					this.RaiseNotifyPropertyChanging("Contropartita");
					mContropartita = value;
					this.RaiseNotifyPropertyChanged("Contropartita");
				}
			}
		}

		/// <summary>
		/// The second field the OnIsValid warehouse check demands. A value made only of spaces
		/// counts as missing.
		/// </summary>
		[DataMember(Name = "P15")]
		[Column(Name = "CodDep")]
		public string Deposito
		{
			get { return mDeposito; }
			set
			{
				if (mDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					this.RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		[DataMember(Name = "P16")]
		[Column(Name = "CodProprieta")]
		public string Proprieta
		{
			get { return mProprieta; }
			set
			{
				if (mProprieta != value)
				{
					this.RaiseNotifyPropertyChanging("Proprieta");
					mProprieta = value;
					this.RaiseNotifyPropertyChanged("Proprieta");
				}
			}
		}

		[DataMember(Name = "P19")]
		[Column(Name = "ConsideraInStatistiche")]
		public bool ConsideraInStatistiche
		{
			get { return mConsideraInStatistiche; }
			set
			{
				if (mConsideraInStatistiche != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraInStatistiche");
					mConsideraInStatistiche = value;
					this.RaiseNotifyPropertyChanged("ConsideraInStatistiche");
				}
			}
		}

		/// <summary>
		/// Marked Required with a title, but OnIsValid does not test it, so an empty description
		/// passes that method.
		/// </summary>
		[DataMember(Name = "P20")]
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
		/// A plain int mapped to IdStatoOffertaEmissione, like the two StatoOfferta options after
		/// it. No range or existence check is made here, and a new instance holds 0.
		/// </summary>
		[DataMember(Name = "P21")]
		[Column(Name = "IdStatoOffertaEmissione")]
		public int StatoOffertaEmissione
		{
			get { return mStatoOffertaEmissione; }
			set
			{
				if (mStatoOffertaEmissione != value)
				{
					this.RaiseNotifyPropertyChanging("StatoOffertaEmissione");
					mStatoOffertaEmissione = value;
					this.RaiseNotifyPropertyChanged("StatoOffertaEmissione");
				}
			}
		}

		[DataMember(Name = "P22")]
		[Column(Name = "IdStatoOffertaTrasformazione")]
		public int StatoOffertaTrasformazione
		{
			get { return mStatoOffertaTrasformazione; }
			set
			{
				if (mStatoOffertaTrasformazione != value)
				{
					this.RaiseNotifyPropertyChanging("StatoOffertaTrasformazione");
					mStatoOffertaTrasformazione = value;
					this.RaiseNotifyPropertyChanged("StatoOffertaTrasformazione");
				}
			}
		}

		[DataMember(Name = "P23")]
		[Column(Name = "IdStatoOffertaTrasformazioneParz")]
		public int StatoOffertaTrasformazioneParz
		{
			get { return mStatoOffertaTrasformazioneParz; }
			set
			{
				if (mStatoOffertaTrasformazioneParz != value)
				{
					this.RaiseNotifyPropertyChanging("StatoOffertaTrasformazioneParz");
					mStatoOffertaTrasformazioneParz = value;
					this.RaiseNotifyPropertyChanged("StatoOffertaTrasformazioneParz");
				}
			}
		}

		[DataMember(Name = "P24")]
		[Column(Name = "MostraPesiColliCubaggio")]
		public bool MostraPesiColliCubaggio
		{
			get { return mMostraPesiColliCubaggio; }
			set
			{
				if (mMostraPesiColliCubaggio != value)
				{
					this.RaiseNotifyPropertyChanging("MostraPesiColliCubaggio");
					mMostraPesiColliCubaggio = value;
					this.RaiseNotifyPropertyChanged("MostraPesiColliCubaggio");
				}
			}
		}

		[DataMember(Name = "P25")]
		[Column(Name = "NoCanc")]
		public bool NoCanc
		{
			get { return mNoCanc; }
			set
			{
				if (mNoCanc != value)
				{
					this.RaiseNotifyPropertyChanging("NoCanc");
					mNoCanc = value;
					this.RaiseNotifyPropertyChanged("NoCanc");
				}
			}
		}

		[DataMember(Name = "P26")]
		[Column(Name = "Predefinito")]
		public bool Predefinito
		{
			get { return mPredefinito; }
			set
			{
				if (mPredefinito != value)
				{
					this.RaiseNotifyPropertyChanging("Predefinito");
					mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}

		[DataMember(Name = "P27")]
		[Column(Name = "RicValRigheImp")]
		public bool RicalcolaValoriRighe
		{
			get { return mRicalcolaValoriRighe; }
			set
			{
				if (mRicalcolaValoriRighe != value)
				{
					this.RaiseNotifyPropertyChanging("RicalcolaValoriRighe");
					mRicalcolaValoriRighe = value;
					this.RaiseNotifyPropertyChanged("RicalcolaValoriRighe");
				}
			}
		}

		[DataMember(Name = "P28")]
		[Column(Name = "SezionaleIva")]
		public string SezionaleIva
		{
			get { return mSezionaleIva; }
			set
			{
				if (mSezionaleIva != value)
				{
					this.RaiseNotifyPropertyChanging("SezionaleIva");
					mSezionaleIva = value;
					this.RaiseNotifyPropertyChanged("SezionaleIva");
				}
			}
		}

		/// <summary>
		/// The four Contropartita slots, P41 to P44, are stored as raw short numbers, unlike the
		/// enum-typed discount and price slots. Nothing here limits their range.
		/// </summary>
		[DataMember(Name = "P41")]
		[Column(Name = "TipoContropartita1")]
		public short Contropartita1
		{
			get { return mContropartita1; }
			set
			{
				if (mContropartita1 != value)
				{
					this.RaiseNotifyPropertyChanging("Contropartita1");
					mContropartita1 = value;
					this.RaiseNotifyPropertyChanged("Contropartita1");
				}
			}
		}

		[DataMember(Name = "P42")]
		[Column(Name = "TipoContropartita2")]
		public short Contropartita2
		{
			get { return mContropartita2; }
			set
			{
				if (mContropartita2 != value)
				{
					this.RaiseNotifyPropertyChanging("Contropartita2");
					mContropartita2 = value;
					this.RaiseNotifyPropertyChanged("Contropartita2");
				}
			}
		}

		[DataMember(Name = "P43")]
		[Column(Name = "TipoContropartita3")]
		public short Contropartita3
		{
			get { return mContropartita3; }
			set
			{
				if (mContropartita3 != value)
				{
					this.RaiseNotifyPropertyChanging("Contropartita3");
					mContropartita3 = value;
					this.RaiseNotifyPropertyChanged("Contropartita3");
				}
			}
		}

		[DataMember(Name = "P44")]
		[Column(Name = "TipoContropartita4")]
		public short Contropartita4
		{
			get { return mContropartita4; }
			set
			{
				if (mContropartita4 != value)
				{
					this.RaiseNotifyPropertyChanging("Contropartita4");
					mContropartita4 = value;
					this.RaiseNotifyPropertyChanged("Contropartita4");
				}
			}
		}

		/// <summary>
		/// Six independent discount slots, P48 to P53, each holding a TipoScontoProdotto value. No
		/// order or uniqueness among them is enforced in this class.
		/// </summary>
		[DataMember(Name = "P48")]
		[Column(Name = "TipoSconto1")]
		public TipoScontoProdotto Sconto1
		{
			get { return mSconto1; }
			set
			{
				if (mSconto1 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto1");
					mSconto1 = value;
					this.RaiseNotifyPropertyChanged("Sconto1");
				}
			}
		}

		[DataMember(Name = "P49")]
		[Column(Name = "TipoSconto2")]
		public TipoScontoProdotto Sconto2
		{
			get { return mSconto2; }
			set
			{
				if (mSconto2 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto2");
					mSconto2 = value;
					this.RaiseNotifyPropertyChanged("Sconto2");
				}
			}
		}

		[DataMember(Name = "P50")]
		[Column(Name = "TipoSconto3")]
		public TipoScontoProdotto Sconto3
		{
			get { return mSconto3; }
			set
			{
				if (mSconto3 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto3");
					mSconto3 = value;
					this.RaiseNotifyPropertyChanged("Sconto3");
				}
			}
		}

		[DataMember(Name = "P51")]
		[Column(Name = "TipoSconto4")]
		public TipoScontoProdotto Sconto4
		{
			get { return mSconto4; }
			set
			{
				if (mSconto4 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto4");
					mSconto4 = value;
					this.RaiseNotifyPropertyChanged("Sconto4");
				}
			}
		}

		[DataMember(Name = "P52")]
		[Column(Name = "TipoSconto5")]
		public TipoScontoProdotto Sconto5
		{
			get { return mSconto5; }
			set
			{
				if (mSconto5 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto5");
					mSconto5 = value;
					this.RaiseNotifyPropertyChanged("Sconto5");
				}
			}
		}

		[DataMember(Name = "P53")]
		[Column(Name = "TipoSconto6")]
		public TipoScontoProdotto Sconto6
		{
			get { return mSconto6; }
			set
			{
				if (mSconto6 != value)
				{
					this.RaiseNotifyPropertyChanging("Sconto6");
					mSconto6 = value;
					this.RaiseNotifyPropertyChanged("Sconto6");
				}
			}
		}

		/// <summary>
		/// The general unit-value mode, stored apart from the four ValoreUnitario slots that follow
		/// it.
		/// </summary>
		[DataMember(Name = "P54")]
		[Column(Name = "TipoValoreUnitario")]
		public TipoValoreUnitario TipoValoreUnitario
		{
			get { return mTipoValoreUnitario; }
			set
			{
				if (mTipoValoreUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("TipoValoreUnitario");
					mTipoValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("TipoValoreUnitario");
				}
			}
		}

		/// <summary>
		/// Four price-source slots, P55 to P58, each holding a TipoPrezzoProdotto value. They
		/// change independently of one another and of TipoValoreUnitario.
		/// </summary>
		[DataMember(Name = "P55")]
		[Column(Name = "TipoValUnitario1")]
		public TipoPrezzoProdotto ValoreUnitario1
		{
			get { return mValoreUnitario1; }
			set
			{
				if (mValoreUnitario1 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario1");
					mValoreUnitario1 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario1");
				}
			}
		}

		[DataMember(Name = "P56")]
		[Column(Name = "TipoValUnitario2")]
		public TipoPrezzoProdotto ValoreUnitario2
		{
			get { return mValoreUnitario2; }
			set
			{
				if (mValoreUnitario2 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario2");
					mValoreUnitario2 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario2");
				}
			}
		}

		[DataMember(Name = "P57")]
		[Column(Name = "TipoValUnitario3")]
		public TipoPrezzoProdotto ValoreUnitario3
		{
			get { return mValoreUnitario3; }
			set
			{
				if (mValoreUnitario3 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario3");
					mValoreUnitario3 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario3");
				}
			}
		}

		[DataMember(Name = "P58")]
		[Column(Name = "TipoValUnitario4")]
		public TipoPrezzoProdotto ValoreUnitario4
		{
			get { return mValoreUnitario4; }
			set
			{
				if (mValoreUnitario4 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario4");
					mValoreUnitario4 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario4");
				}
			}
		}

		[DataMember(Name = "P59")]
		[Column(Name = "EsplosioneAutomaticaRAEE")]
		public bool EsplosioneAutomaticaRAEE
		{
			get { return mEsplosioneAutomaticaRAEE; }
			set
			{
				if (mEsplosioneAutomaticaRAEE != value)
				{
					this.RaiseNotifyPropertyChanging("EsplosioneAutomaticaRAEE");
					mEsplosioneAutomaticaRAEE = value;
					this.RaiseNotifyPropertyChanged("EsplosioneAutomaticaRAEE");
				}
			}
		}

		[DataMember(Name = "P60")]
		[Column(Name = "CodSchema")]
		public string SchemaImportazioneFile
		{
			get { return mSchemaImportazioneFile; }
			set
			{
				if (mSchemaImportazioneFile != value)
				{
					this.RaiseNotifyPropertyChanging("SchemaImportazioneFile");
					mSchemaImportazioneFile = value;
					this.RaiseNotifyPropertyChanged("SchemaImportazioneFile");
				}
			}
		}

		[DataMember(Name = "P62")]
		[Column(Name = "ControlliMagazzinoConferma")]
		public bool ControlliMagazzinoConferma
		{
			get { return mControlliMagazzinoConferma; }
			set
			{
				if (mControlliMagazzinoConferma != value)
				{
					this.RaiseNotifyPropertyChanging("ControlliMagazzinoConferma");
					mControlliMagazzinoConferma = value;
					this.RaiseNotifyPropertyChanged("ControlliMagazzinoConferma");
				}
			}
		}

		/// <summary>
		/// Stored as a TipoControlloDisponibilita value. This class applies no rule linking it to
		/// ControlliMagazzinoConferma.
		/// </summary>
		[DataMember(Name = "P64")]
		[Column(Name = "TipoControllo")]
		public TipoControlloDisponibilita TipoControllo
		{
			get { return mTipoControllo; }
			set
			{
				if (mTipoControllo != value)
				{
					this.RaiseNotifyPropertyChanging("TipoControllo");
					mTipoControllo = value;
					this.RaiseNotifyPropertyChanged("TipoControllo");
				}
			}
		}

		/// <summary>
		/// First of the duplication flags, followed by DuplicaScadenze and DuplicaIntrastat. Each
		/// is a separate bool with no dependency checked here.
		/// </summary>
		[DataMember(Name = "P65")]
		[Column(Name = "DuplicaFiscalita")]
		public bool DuplicaFiscalita
		{
			get { return mDuplicaFiscalita; }
			set
			{
				if (mDuplicaFiscalita != value)
				{
					this.RaiseNotifyPropertyChanging("DuplicaFiscalita");
					mDuplicaFiscalita = value;
					this.RaiseNotifyPropertyChanged("DuplicaFiscalita");
				}
			}
		}

		[DataMember(Name = "P66")]
		[Column(Name = "DuplicaScadenze")]
		public bool DuplicaScadenze
		{
			get { return mDuplicaScadenze; }
			set
			{
				if (mDuplicaScadenze != value)
				{
					this.RaiseNotifyPropertyChanging("DuplicaScadenze");
					mDuplicaScadenze = value;
					this.RaiseNotifyPropertyChanged("DuplicaScadenze");
				}
			}
		}

		[DataMember(Name = "P67")]
		[Column(Name = "DuplicaIntrastat")]
		public bool DuplicaIntrastat
		{
			get { return mDuplicaIntrastat; }
			set
			{
				if (mDuplicaIntrastat != value)
				{
					this.RaiseNotifyPropertyChanging("DuplicaIntrastat");
					mDuplicaIntrastat = value;
					this.RaiseNotifyPropertyChanged("DuplicaIntrastat");
				}
			}
		}

		[DataMember(Name = "P68")]
		[Column(Name = "ConsideraPromozioni")]
		public bool ConsideraPromozioni
		{
			get { return mConsideraPromozioni; }
			set
			{
				if (mConsideraPromozioni != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraPromozioni");
					mConsideraPromozioni = value;
					this.RaiseNotifyPropertyChanged("ConsideraPromozioni");
				}
			}
		}

		[DataMember(Name = "P69")]
		[Column(Name = "DataListinoDaDataConsegna")]
		public bool DataListinoDaDataConsegna
		{
			get { return mDataListinoDaDataConsegna; }
			set
			{
				if (mDataListinoDaDataConsegna != value)
				{
					this.RaiseNotifyPropertyChanging("DataListinoDaDataConsegna");
					mDataListinoDaDataConsegna = value;
					this.RaiseNotifyPropertyChanged("DataListinoDaDataConsegna");
				}
			}
		}

		/// <summary>
		/// Mapped to the column AggiornaCliFor, whose name differs from the property name.
		/// </summary>
		[DataMember(Name = "P70")]
		[Column(Name = "AggiornaCliFor")]
		public bool AggiornaProdottiControparte
		{
			get { return mAggiornaProdottiControparte; }
			set
			{
				if (mAggiornaProdottiControparte != value)
				{
					this.RaiseNotifyPropertyChanging("AggiornaProdottiControparte");
					mAggiornaProdottiControparte = value;
					this.RaiseNotifyPropertyChanged("AggiornaProdottiControparte");
				}
			}
		}

		[DataMember(Name = "P71")]
		[Column(Name = "GestisciDescrizioniAggiuntive")]
		public bool GestisciDescrizioniAggiuntive
		{
			get { return mGestisciDescrizioniAggiuntive; }
			set
			{
				if (mGestisciDescrizioniAggiuntive != value)
				{
					this.RaiseNotifyPropertyChanging("GestisciDescrizioniAggiuntive");
					mGestisciDescrizioniAggiuntive = value;
					this.RaiseNotifyPropertyChanged("GestisciDescrizioniAggiuntive");
				}
			}
		}

		/// <summary>
		/// OnIsValid reads this only while GestisciDescrizioniAggiuntive is true, and then rejects
		/// Nessuno.
		/// </summary>
		[DataMember(Name = "P72")]
		[Column(Name = "TipoGestioneDescrizioni")]
		public TipoGestioneDescrizioni TipoGestioneDescrizioni
		{
			get { return mTipoGestioneDescrizioni; }
			set
			{
				if (mTipoGestioneDescrizioni != value)
				{
					this.RaiseNotifyPropertyChanging("TipoGestioneDescrizioni");
					mTipoGestioneDescrizioni = value;
					this.RaiseNotifyPropertyChanged("TipoGestioneDescrizioni");
				}
			}
		}

		[DataMember(Name = "P73")]
		[Column(Name = "ControlloDataConsegna")]
		public bool ControlloDataConsegna
		{
			get { return mControlloDataConsegna; }
			set
			{
				if (mControlloDataConsegna != value)
				{
					this.RaiseNotifyPropertyChanging("ControlloDataConsegna");
					mControlloDataConsegna = value;
					this.RaiseNotifyPropertyChanged("ControlloDataConsegna");
				}
			}
		}

		[DataMember(Name = "P74")]
		[Column(Name = "Accompagnatoria")]
		public bool Accompagnatoria
		{
			get { return mAccompagnatoria; }
			set
			{
				if (mAccompagnatoria != value)
				{
					this.RaiseNotifyPropertyChanging("Accompagnatoria");
					mAccompagnatoria = value;
					this.RaiseNotifyPropertyChanged("Accompagnatoria");
				}
			}
		}

		[DataMember(Name = "P75")]
		[Column(Name = "CodSchemaXls")]
		public string SchemaImportazioneFileXls
		{
			get { return mSchemaImportazioneFileXls; }
			set
			{
				if (mSchemaImportazioneFileXls != value)
				{
					this.RaiseNotifyPropertyChanging("SchemaImportazioneFileXls");
					mSchemaImportazioneFileXls = value;
					this.RaiseNotifyPropertyChanged("SchemaImportazioneFileXls");
				}
			}
		}

		/// <summary>
		/// In OnIsValid, this flag changes the outcome only when TipoDocumento is OrdinobreRae. For
		/// every other type it has no effect on validation.
		/// </summary>
		[DataMember(Name = "P76")]
		[Column(Name = "DettagliMovimentazioneObbligatori")]
		public bool DettagliMovimentazioneObbligatori
		{
			get { return mDettagliMovimentazioneObbligatori; }
			set
			{
				if (mDettagliMovimentazioneObbligatori != value)
				{
					this.RaiseNotifyPropertyChanging("DettagliMovimentazioneObbligatori");
					mDettagliMovimentazioneObbligatori = value;
					this.RaiseNotifyPropertyChanged("DettagliMovimentazioneObbligatori");
				}
			}
		}

		[DataMember(Name = "P77")]
		[Column(Name = "ScontoZeroSignificativo")]
		public bool ScontoZeroSignificativo
		{
			get { return mScontoZeroSignificativo; }
			set
			{
				if (mScontoZeroSignificativo != value)
				{
					this.RaiseNotifyPropertyChanging("ScontoZeroSignificativo");
					mScontoZeroSignificativo = value;
					this.RaiseNotifyPropertyChanged("ScontoZeroSignificativo");
				}
			}
		}

		/// <summary>
		/// Backs the check that rejects Tutte. SetDefaultContabili resets it to Prevalente only
		/// when called with true.
		/// </summary>
		[DataMember(Name = "P78")]
		[Column(Name = "TipoPrimaNota")]
		public TipoPrimaNotaContabileDoc TipoPrimaNota
		{
			get { return mTipoPrimaNota; }
			set
			{
				if (mTipoPrimaNota != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPrimaNota");
					mTipoPrimaNota = value;
					this.RaiseNotifyPropertyChanged("TipoPrimaNota");
				}
			}
		}

		/// <summary>
		/// Required by OnIsValid for accounting types. SetDefaultContabili writes an empty string,
		/// which that check treats as missing.
		/// </summary>
		[DataMember(Name = "P79")]
		[Column(Name = "CodProprietaPN")]
		public string ProprietaPN
		{
			get { return mCodProprietaPN; }
			set
			{
				if (mCodProprietaPN != value)
				{
					this.RaiseNotifyPropertyChanging("ProprietaPN");
					mCodProprietaPN = value;
					this.RaiseNotifyPropertyChanged("ProprietaPN");
				}
			}
		}

		/// <summary>
		/// Another independent duplication flag, serialized as P80.
		/// </summary>
		[DataMember(Name = "P80")]
		[Column(Name = "DuplicaRateiRisconti")]
		public bool DuplicaRateiRisconti
		{
			get { return mDuplicaRateiRisconti; }
			set
			{
				if (mDuplicaRateiRisconti != value)
				{
					this.RaiseNotifyPropertyChanging("DuplicaRateiRisconti");
					mDuplicaRateiRisconti = value;
					this.RaiseNotifyPropertyChanged("DuplicaRateiRisconti");
				}
			}
		}

		/// <summary>
		/// Three processing-price slots, P81 to P83, holding TipoPrezzoLavorazione values. They are
		/// separate from the four product ValoreUnitario slots.
		/// </summary>
		[DataMember(Name = "P81")]
		[Column(Name = "TipoValUnitLavorazione1")]
		public TipoPrezzoLavorazione ValoreUnitarioLavorazione1
		{
			get { return mValoreUnitarioLavorazione1; }
			set
			{
				if (mValoreUnitarioLavorazione1 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitarioLavorazione1");
					mValoreUnitarioLavorazione1 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitarioLavorazione1");
				}
			}
		}

		[DataMember(Name = "P82")]
		[Column(Name = "TipoValUnitLavorazione2")]
		public TipoPrezzoLavorazione ValoreUnitarioLavorazione2
		{
			get { return mValoreUnitarioLavorazione2; }
			set
			{
				if (mValoreUnitarioLavorazione2 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitarioLavorazione2");
					mValoreUnitarioLavorazione2 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitarioLavorazione2");
				}
			}
		}

		[DataMember(Name = "P83")]
		[Column(Name = "TipoValUnitLavorazione3")]
		public TipoPrezzoLavorazione ValoreUnitarioLavorazione3
		{
			get { return mValoreUnitarioLavorazione3; }
			set
			{
				if (mValoreUnitarioLavorazione3 != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitarioLavorazione3");
					mValoreUnitarioLavorazione3 = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitarioLavorazione3");
				}
			}
		}

		/// <summary>
		/// The three processing discount slots are raw shorts mapped to columns TipoSconto1Lav to
		/// TipoSconto3Lav. This differs from the enum-typed Sconto1 to Sconto6.
		/// </summary>
		[DataMember(Name = "P84")]
		[Column(Name = "TipoSconto1Lav")]
		public short ScontoLavorazione1
		{
			get { return mScontoLavorazione1; }
			set
			{
				if (mScontoLavorazione1 != value)
				{
					this.RaiseNotifyPropertyChanging("ScontoLavorazione1");
					mScontoLavorazione1 = value;
					this.RaiseNotifyPropertyChanged("ScontoLavorazione1");
				}
			}
		}

		[DataMember(Name = "P85")]
		[Column(Name = "TipoSconto2Lav")]
		public short ScontoLavorazione2
		{
			get { return mScontoLavorazione2; }
			set
			{
				if (mScontoLavorazione2 != value)
				{
					this.RaiseNotifyPropertyChanging("ScontoLavorazione2");
					mScontoLavorazione2 = value;
					this.RaiseNotifyPropertyChanged("ScontoLavorazione2");
				}
			}
		}

		[DataMember(Name = "P86")]
		[Column(Name = "TipoSconto3Lav")]
		public short ScontoLavorazione3
		{
			get { return mScontoLavorazione3; }
			set
			{
				if (mScontoLavorazione3 != value)
				{
					this.RaiseNotifyPropertyChanging("ScontoLavorazione3");
					mScontoLavorazione3 = value;
					this.RaiseNotifyPropertyChanged("ScontoLavorazione3");
				}
			}
		}

		[DataMember(Name = "P87")]
		[Column(Name = "AggUltCostoLavTerzista")]
		public bool AggiornaUltimoCostoLavorazioneTerzista
		{
			get { return mAggiornaUltimoCostoLavorazioneTerzista; }
			set
			{
				if (mAggiornaUltimoCostoLavorazioneTerzista != value)
				{
					this.RaiseNotifyPropertyChanging("AggiornaUltimoCostoLavorazioneTerzista");
					mAggiornaUltimoCostoLavorazioneTerzista = value;
					this.RaiseNotifyPropertyChanged("AggiornaUltimoCostoLavorazioneTerzista");
				}
			}
		}

		/// <summary>
		/// Default class codes for the two kinds of analytic movements, stored as free strings. No
		/// check in this class ties them to the DuplicaMovimentiAnalitici flags.
		/// </summary>
		[DataMember(Name = "P88")]
		[Column(Name = "ClasseDefaultMovimentiCDC")]
		public string ClasseDefaultMovimentiCDC
		{
			get { return mClasseDefaultMovimentiCDC; }
			set
			{
				if (mClasseDefaultMovimentiCDC != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseDefaultMovimentiCDC");
					mClasseDefaultMovimentiCDC = value;
					this.RaiseNotifyPropertyChanged("ClasseDefaultMovimentiCDC");
				}
			}
		}

		[DataMember(Name = "P89")]
		[Column(Name = "ClasseDefaultMovimentiCom")]
		public string ClasseDefaultMovimentiCom
		{
			get { return mClasseDefaultMovimentiCom; }
			set
			{
				if (mClasseDefaultMovimentiCom != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseDefaultMovimentiCom");
					mClasseDefaultMovimentiCom = value;
					this.RaiseNotifyPropertyChanged("ClasseDefaultMovimentiCom");
				}
			}
		}

		[DataMember(Name = "P90")]
		[Column(Name = "DuplicaMovimentiAnaliticiCdc")]
		public bool DuplicaMovimentiAnaliticiCdc
		{
			get { return mDuplicaMovimentiAnaliticiCdc; }
			set
			{
				if (mDuplicaMovimentiAnaliticiCdc != value)
				{
					this.RaiseNotifyPropertyChanging("DuplicaMovimentiAnaliticiCdc");
					mDuplicaMovimentiAnaliticiCdc = value;
					this.RaiseNotifyPropertyChanged("DuplicaMovimentiAnaliticiCdc");
				}
			}
		}

		[DataMember(Name = "P91")]
		[Column(Name = "DuplicaMovimentiAnaliticiCom")]
		public bool DuplicaMovimentiAnaliticiCom
		{
			get { return mDuplicaMovimentiAnaliticiCom; }
			set
			{
				if (mDuplicaMovimentiAnaliticiCom != value)
				{
					this.RaiseNotifyPropertyChanging("DuplicaMovimentiAnaliticiCom");
					mDuplicaMovimentiAnaliticiCom = value;
					this.RaiseNotifyPropertyChanged("DuplicaMovimentiAnaliticiCom");
				}
			}
		}

		/// <summary>
		/// Stored as a TipoOrdinePrepagati value mapped to the TipoOrdine column, with no
		/// validation in this class.
		/// </summary>
		[DataMember(Name = "P92")]
		[Column(Name = "TipoOrdine")]
		public TipoOrdinePrepagati TipoOrdine
		{
			get { return mTipoOrdine; }
			set
			{
				if (mTipoOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("TipoOrdine");
					mTipoOrdine = value;
					this.RaiseNotifyPropertyChanged("TipoOrdine");
				}
			}
		}

		/// <summary>
		/// Has no Column attribute and no explicit DataMember name, unlike the neighbouring
		/// options, but it still raises change notifications like them.
		/// </summary>
		[DataMember]
		public string TipoPrimaNotaCont
		{
			get { return mTipoPrimaNotaCont; }
			set
			{
				if (mTipoPrimaNotaCont != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPrimaNotaCont");
					mTipoPrimaNotaCont = value;
					this.RaiseNotifyPropertyChanged("TipoPrimaNotaCont");
				}
			}
		}

		[DataMember(Name = "P94")]
		[Column(Name = "ClasseAutorizzazione")]
		public string ClasseAutorizzazione
		{
			get { return mClasseAutorizzazione; }
			set
			{
				if (mClasseAutorizzazione != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseAutorizzazione");
					mClasseAutorizzazione = value;
					this.RaiseNotifyPropertyChanged("ClasseAutorizzazione");
				}
			}
		}

		/// <summary>
		/// The last column-mapped option, serialized as P95, with the same equal-value and
		/// notification behaviour as the others.
		/// </summary>
		[DataMember(Name = "P95")]
		[Column(Name = "ControlloSottoscortaSalvataggio")]
		public bool ControlloSottoscortaSalvataggio
		{
			get { return mControlloSottoscortaSalvataggio; }
			set
			{
				if (mControlloSottoscortaSalvataggio != value)
				{
					this.RaiseNotifyPropertyChanging("ControlloSottoscortaSalvataggio");
					mControlloSottoscortaSalvataggio = value;
					this.RaiseNotifyPropertyChanged("ControlloSottoscortaSalvataggio");
				}
			}
		}

		/// <summary>
		/// An auto-property with no notification and no default. OnIsValid reads ConsideraLivelli
		/// and Livello from it directly, so it has to hold an instance before validation runs.
		/// </summary>
		[DataMember]
		public Pellarex.Common.ParametriEsplosioneDistintaBaseEntity CodaParametriEsplosioneDB { get; set; }

		/// <summary>
		/// Assigns the argument as given, with no check and no notification, because
		/// CausaleContabileEDI is an auto-property.
		/// </summary>
		public void SetCausaleContabile(CausaliContabili causaleContabile)
		{
			CausaleContabileEDI = causaleContabile;
		}

        /// <summary>
        /// Clears the accounting options to empty strings and a fresh CausaliContabili, and resets
        /// TipoPrimaNota only when the flag is true. Example: on an accounting type, calling
        /// SetDefaultContabili(false) and then OnIsValid reports ProprietaPN and CausaleContabile
        /// as missing. If TipoPrimaNota was Tutte, it stays Tutte and that error remains as well.
        /// </summary>
        public void SetDefaultContabili(bool tipoPrimaNota)
        {
			// With false, the current TipoPrimaNota is kept whatever its value.
			if(tipoPrimaNota)
				TipoPrimaNota = TipoPrimaNotaContabileDoc.Prevalente;
			// Empty rather than null. Each setter raises notifications if the old value was null
			// or non-empty, and OnIsValid treats empty and null alike.
			ProprietaPN = string.Empty;
            CausaleContabile = string.Empty;
            CausaleContabileEDI = new CausaliContabili();
            SezionaleIva = string.Empty;
        }

        /// <summary>
        /// Each concrete subclass supplies the family. IgnoreDataMember keeps it out of the
        /// serialized form, so after deserialization its value comes from the concrete subclass,
        /// not from the data.
        /// </summary>
        [IgnoreDataMember]
		public abstract TipoFamigliaDocumento TipoFamiglia { get; }

    }
}
