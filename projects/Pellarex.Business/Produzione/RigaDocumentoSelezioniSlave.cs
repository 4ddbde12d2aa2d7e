using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
	/// <summary>
	///     Rappresenta una riga del documento SELEZIONI da gestire in slave.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDocumentoSelezioniSlave : AbstractTempTableItem
	{
		#region Region di dichiarazione variabili

		/// <summary>
		/// Each backing field should be written only through its property setter. Assigning a field
		/// directly skips both change events, so bound listeners keep showing the old value.
		/// </summary>
		private int mNumeroDistinta;
		private short mLivello;
		private TipoRigaLegameDistintaBase mTipoFiglio;
		private int mIdRiga;
		private int mSequenza;
		private string mArticolo;
		private string mDescrizione;
		private string mPadre;
		private string mDepositoProvenienza;
		private bool mDeposito1_GestisceUbicazioni;
		private short mDeposito1_NumeroCoordinate;
		private string mUnitaMisura;
		private decimal mQuantitaDaProdurreBase;
		private decimal mQuantitaRichiestaBase;
		private decimal mQuantitaRichiesta;
		private decimal mQuantitaDaProdurre;
		private decimal mValoreUnitario;
		private decimal mFattoreConversione;
		private bool mFattoreConversioneVariabile;
		private string mUnitaMisuraBase;
		private int mIdDistintaPadre;
		private int mIdRevisioneSemilavorato;
		private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazione;
		private TipoProvenienza mProvenienza;
		private bool mGestitoDettagliOrUbicazioni;
		private bool mGestitoLotti;
		private bool mLottiAutomatici;
		private bool mLottiCaricoAutomatico;
		private bool mLottiScaricoAutomatico;
		private bool mGeneraCodiceLottoPreSalvataggio;
		private string mClasseNumerazioneLotti;
		private bool mGestitoMatricole;
		private bool mMatricoleAutomatiche;
		private bool mMatricoleCaricoAutomatico;
		private bool mMatricoleScaricoAutomatico;
		private bool mGeneraCodiceMatricolaPreSalvataggio;
		private string mClasseNumerazioneMatricole;
		private bool mGestitoVarianti;
		private short mNumeroVarianti;
		private int mIdDistintaFase;
		private int mIdRigaFase;
		private int mSequenzaFase;
		private string mCodiceFase;
		private string mNota;
		private decimal mPercentualeSfrido;

		#endregion

		#region Region di dichiarazione proprietà

		/// <summary>
		///     Ottiene o imposta l'id della distinta selezionata.
		/// </summary>
		[DataMember]
		[Column(Name = "NrDistinta")]
		public int NumeroDistinta
		{
			// The DataMember here has no Name, so the serialized member is called after the
			// property ("NumeroDistinta"). The table column is named separately as "NrDistinta" by
			// the Column attribute. Renaming the property changes the data contract but not the
			// column mapping.
			get { return this.mNumeroDistinta; }
			set
			{
				// The equality guard makes assigning the current value a no-op, so neither event
				// fires. Every setter in this class follows the same guard, then Changing, then
				// assign, then Changed pattern. Keep new properties consistent with it.
				if (this.mNumeroDistinta != value)
				{
					// Changing is raised before the field is written, so its handlers still read
					// the old value through the getter. Changed is raised after, so its handlers
					// read the new one. Swapping these lines would give both handlers the wrong
					// value.
					this.RaiseNotifyPropertyChanging("NumeroDistinta");
					this.mNumeroDistinta = value;
					// The literal passed to both events must equal the property name exactly. If
					// the property is renamed and this string is not, listeners get a name that
					// matches no property.
					this.RaiseNotifyPropertyChanged("NumeroDistinta");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta il livello
		/// </summary>
		[DataMember]
		[Column(Name = "Livello")]
		public short Livello
		{
			get { return this.mLivello; }
			set
			{
				if (this.mLivello != value)
				{
					// Livello is a short, range -32768 to 32767. An int assigned here needs an
					// explicit cast, and in an unchecked context an out-of-range int wraps
					// silently before it reaches this setter.
					this.RaiseNotifyPropertyChanging("Livello");
					this.mLivello = value;
					this.RaiseNotifyPropertyChanged("Livello");
				}
			}
		}

		/// <summary>
		///     Tipo di legame esistente fra la riga e il padre.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoRiga")]
		public TipoRigaLegameDistintaBase TipoFiglio
		{
			get { return this.mTipoFiglio; }
			set
			{
				if (this.mTipoFiglio != value)
				{
					this.RaiseNotifyPropertyChanging("TipoFiglio");
					this.mTipoFiglio = value;
					this.RaiseNotifyPropertyChanged("TipoFiglio");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta l'id della riga dalla quale si origina la fase
		/// </summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return this.mIdRiga; }
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta numero di sequenza della riga
		/// </summary>
		[DataMember]
		[Column(Name = "Sequenza")]
		public int Sequenza
		{
			get { return this.mSequenza; }
			set
			{
				if (this.mSequenza != value)
				{
					this.RaiseNotifyPropertyChanging("Sequenza");
					this.mSequenza = value;
					this.RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta codice dell'articolo
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return this.mArticolo; }
			set
			{
				// String inequality in C# compares content, not references. A different instance
				// with the same text raises nothing. A change from null to any text, or from text
				// to null, does raise both events.
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					this.mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta descrizione dell'articolo
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta codice dell'articolo padre della riga
		/// </summary>
		[DataMember]
		[Column(Name = "CodArtPadre")]
		public string Padre
		{
			get { return this.mPadre; }
			set
			{
				if (this.mPadre != value)
				{
					this.RaiseNotifyPropertyChanging("Padre");
					this.mPadre = value;
					this.RaiseNotifyPropertyChanged("Padre");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta codice deposito di provenienza
		/// </summary>
		[DataMember]
		[Column(Name = "CodDepProvenienza")]
		public string DepositoProvenienza
		{
			get { return this.mDepositoProvenienza; }
			set
			{
				if (this.mDepositoProvenienza != value)
				{
					this.RaiseNotifyPropertyChanging("DepositoProvenienza");
					this.mDepositoProvenienza = value;
					this.RaiseNotifyPropertyChanged("DepositoProvenienza");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta flag gestione ubicazioni del deposito di provenienza
		/// </summary>
		[DataMember]
		[Column(Name = "CodDepProvenienza_GestisceUbicazioni")]
		public bool Deposito1_GestisceUbicazioni
		{
			get { return this.mDeposito1_GestisceUbicazioni; }
			set
			{
				if (this.mDeposito1_GestisceUbicazioni != value)
				{
					// The Deposito1_ property names map to CodDepProvenienza_ columns. The mapping
					// rests only on the Column attribute, so renaming either side must keep the
					// pair aligned.
					this.RaiseNotifyPropertyChanging("Deposito1_GestisceUbicazioni");
					this.mDeposito1_GestisceUbicazioni = value;
					this.RaiseNotifyPropertyChanged("Deposito1_GestisceUbicazioni");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta numeri di coordinate delle ubicazioni del deposito di provenienza
		/// </summary>
		[DataMember]
		[Column(Name = "CodDepProvenienza_NumeroCoordinate")]
		public short Deposito1_NumeroCoordinate
		{
			get { return this.mDeposito1_NumeroCoordinate; }
			set
			{
				if (this.mDeposito1_NumeroCoordinate != value)
				{
					// Deposito1_NumeroCoordinate is a short that is stored as given. No check ties
					// it to Deposito1_GestisceUbicazioni.
					this.RaiseNotifyPropertyChanging("Deposito1_NumeroCoordinate");
					this.mDeposito1_NumeroCoordinate = value;
					this.RaiseNotifyPropertyChanged("Deposito1_NumeroCoordinate");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta unità di misura della riga
		/// </summary>
		[DataMember]
		[Column(Name = "CodUnMis")]
		public string UnitaMisura
		{
			get { return this.mUnitaMisura; }
			set
			{
				if (this.mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");
					this.mUnitaMisura = value;
					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta quantità della riga da produrre nella unità di misura base
		/// </summary>
		[DataMember]
		[Column(Name = "QuantitaDaProdurreBase")]
		public decimal QuantitaDaProdurreBase
		{
			get { return this.mQuantitaDaProdurreBase; }
			set
			{
				// Decimal equality ignores scale, so 2.5m and 2.50m compare equal. Assigning 2.50m
				// over a stored 2.5m raises no events and keeps the stored 2.5m. The same holds
				// for every decimal property here.
				if (this.mQuantitaDaProdurreBase != value)
				{
					// Quantities are stored exactly as assigned, with no sign or range check. Zero
					// and negative values pass through. Nothing in this class keeps the base
					// quantities consistent with QuantitaRichiesta or QuantitaDaProdurre; whoever
					// sets one pair must set the other.
					this.RaiseNotifyPropertyChanging("QuantitaDaProdurreBase");
					this.mQuantitaDaProdurreBase = value;
					this.RaiseNotifyPropertyChanged("QuantitaDaProdurreBase");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta quantità della riga richiesta nella unità di misura base
		/// </summary>
		[DataMember]
		[Column(Name = "QuantitaRichiestaBase")]
		public decimal QuantitaRichiestaBase
		{
			get { return this.mQuantitaRichiestaBase; }
			set
			{
				if (this.mQuantitaRichiestaBase != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaRichiestaBase");
					this.mQuantitaRichiestaBase = value;
					this.RaiseNotifyPropertyChanged("QuantitaRichiestaBase");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta quantità della riga richiesta
		/// </summary>
		[DataMember]
		[Column(Name = "QuantitaRichiesta")]
		public decimal QuantitaRichiesta
		{
			get { return this.mQuantitaRichiesta; }
			set
			{
				if (this.mQuantitaRichiesta != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaRichiesta");
					this.mQuantitaRichiesta = value;
					this.RaiseNotifyPropertyChanged("QuantitaRichiesta");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta quantità della riga da produrre
		/// </summary>
		[DataMember]
		[Column(Name = "QuantitaDaProdurre")]
		public decimal QuantitaDaProdurre
		{
			get { return this.mQuantitaDaProdurre; }
			set
			{
				if (this.mQuantitaDaProdurre != value)
				{
					this.RaiseNotifyPropertyChanging("QuantitaDaProdurre");
					this.mQuantitaDaProdurre = value;
					this.RaiseNotifyPropertyChanged("QuantitaDaProdurre");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta valore unitario associato all'unità di misura della riga
		/// </summary>
		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get { return this.mValoreUnitario; }
			set
			{
				if (this.mValoreUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario");
					this.mValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta FATTORE DI CONVERSIONE
		/// </summary>
		[DataMember]
		[Column(Name = "FattoreConversione")]
		public decimal FattoreConversione
		{
			get { return this.mFattoreConversione; }
			set
			{
				if (this.mFattoreConversione != value)
				{
					// Zero and negative values are accepted and stored as given. Any caller
					// dividing by this factor must handle zero itself.
					this.RaiseNotifyPropertyChanging("FattoreConversione");
					this.mFattoreConversione = value;
					this.RaiseNotifyPropertyChanged("FattoreConversione");
				}
			}
		}


		/// <summary>
		///     Fattore di conversione variabile = si
		/// </summary>
		[DataMember]
		[Column(Name = "FattoreConversioneVariabile")]
		public bool FattoreConversioneVariabile
		{
			get { return this.mFattoreConversioneVariabile; }
			set
			{
				if (this.mFattoreConversioneVariabile != value)
				{
					// This flag is stored independently of FattoreConversione. Setting it does not
					// alter or lock the factor.
					this.RaiseNotifyPropertyChanging("FattoreConversioneVariabile");
					this.mFattoreConversioneVariabile = value;
					this.RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta unità di misura Base
		/// </summary>
		[DataMember]
		[Column(Name = "CodUnMisBase")]
		public string UnitaMisuraBase
		{
			get { return this.mUnitaMisuraBase; }
			set
			{
				if (this.mUnitaMisuraBase != value)
				{
					// UnitaMisuraBase maps to CodUnMisBase, and UnitaMisura maps to CodUnMis. The
					// two are compared by text content only, so differing case counts as a change.
					this.RaiseNotifyPropertyChanging("UnitaMisuraBase");
					this.mUnitaMisuraBase = value;
					this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta l'id della distinta padre (vale 0 se la riga è a livello zero)
		/// </summary>
		[DataMember]
		[Column(Name = "IdDistintaPadre")]
		public int IdDistintaPadre
		{
			get { return this.mIdDistintaPadre; }
			set
			{
				if (this.mIdDistintaPadre != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaPadre");
					this.mIdDistintaPadre = value;
					this.RaiseNotifyPropertyChanged("IdDistintaPadre");
				}
			}
		}


		/// <summary>
		///     Ottiene o imposta l'id della revisione distinta semilavorato
		/// </summary>
		[DataMember]
		[Column(Name = "IdRevisioneSL")]
		public int IdRevisioneSemilavorato
		{
			get { return this.mIdRevisioneSemilavorato; }
			set
			{
				if (this.mIdRevisioneSemilavorato != value)
				{
					// This setter uses the same guard and notification sequence as the other id
					// properties. Zero is an ordinary value here and raises events when it
					// replaces a nonzero id.
					this.RaiseNotifyPropertyChanging("IdRevisioneSemilavorato");
					this.mIdRevisioneSemilavorato = value;
					this.RaiseNotifyPropertyChanged("IdRevisioneSemilavorato");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta il tipo valorizzazione (vale solo per i semilavorati)
		/// </summary>
		[DataMember]
		[Column(Name = "TipoValorizzazione")]
		public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazione
		{
			get { return this.mTipoValorizzazione; }
			set
			{
				if (this.mTipoValorizzazione != value)
				{
					// No check here ties TipoValorizzazione to the row actually being a
					// semi-finished item. Any enum value is stored as given.
					this.RaiseNotifyPropertyChanging("TipoValorizzazione");
					this.mTipoValorizzazione = value;
					this.RaiseNotifyPropertyChanged("TipoValorizzazione");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta provenienza (versamento o prelevamento)
		/// </summary>
		[DataMember]
		[Column(Name = "Provenienza")]
		public TipoProvenienza Provenienza
		{
			get { return this.mProvenienza; }
			set
			{
				if (this.mProvenienza != value)
				{
					this.RaiseNotifyPropertyChanging("Provenienza");
					this.mProvenienza = value;
					this.RaiseNotifyPropertyChanged("Provenienza");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta flag dati dettaglio/ubicazioni
		/// </summary>
		[DataMember]
		[Column(Name = "GestitoDettagliOrUbicazioni")]
		public bool GestitoDettagliOrUbicazioni
		{
			get { return this.mGestitoDettagliOrUbicazioni; }
			set
			{
				if (this.mGestitoDettagliOrUbicazioni != value)
				{
					this.RaiseNotifyPropertyChanging("GestitoDettagliOrUbicazioni");
					this.mGestitoDettagliOrUbicazioni = value;
					this.RaiseNotifyPropertyChanged("GestitoDettagliOrUbicazioni");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta flag parametro gestione dei lotti
		/// </summary>
		[DataMember]
		[Column(Name = "GestitoLotti")]
		public bool GestitoLotti
		{
			get { return this.mGestitoLotti; }
			set
			{
				if (this.mGestitoLotti != value)
				{
					// Each lot flag is independent. Setting GestitoLotti to false leaves
					// LottiAutomatici, the load and unload flags, GeneraCodiceLottoPreSalvataggio
					// and ClasseNumerazioneLotti as they were.
					this.RaiseNotifyPropertyChanging("GestitoLotti");
					this.mGestitoLotti = value;
					this.RaiseNotifyPropertyChanged("GestitoLotti");
				}
			}
		}

		/// <summary>
		///     Lotti automatici = si
		/// </summary>
		[DataMember]
		[Column(Name = "LottiAutomatici")]
		public bool LottiAutomatici
		{
			get { return this.mLottiAutomatici; }
			set
			{
				if (this.mLottiAutomatici != value)
				{
					this.RaiseNotifyPropertyChanging("LottiAutomatici");
					this.mLottiAutomatici = value;
					this.RaiseNotifyPropertyChanged("LottiAutomatici");
				}
			}
		}

		/// <summary>
		///     Lotti carico automatico = si
		/// </summary>
		[DataMember]
		[Column(Name = "LottiCaricoAutomatico")]
		public bool LottiCaricoAutomatico
		{
			get { return this.mLottiCaricoAutomatico; }
			set
			{
				if (this.mLottiCaricoAutomatico != value)
				{
					this.RaiseNotifyPropertyChanging("LottiCaricoAutomatico");
					this.mLottiCaricoAutomatico = value;
					this.RaiseNotifyPropertyChanged("LottiCaricoAutomatico");
				}
			}
		}

		/// <summary>
		///     Lotti scarico automatico = si
		/// </summary>
		[DataMember]
		[Column(Name = "LottiScaricoAutomatico")]
		public bool LottiScaricoAutomatico
		{
			get { return this.mLottiScaricoAutomatico; }
			set
			{
				if (this.mLottiScaricoAutomatico != value)
				{
					this.RaiseNotifyPropertyChanging("LottiScaricoAutomatico");
					this.mLottiScaricoAutomatico = value;
					this.RaiseNotifyPropertyChanged("LottiScaricoAutomatico");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta il flag generazione automatica del codice del lotto
		/// </summary>
		[DataMember]
		[Column(Name = "GeneraCodiceLottoPreSalvataggio")]
		public bool GeneraCodiceLottoPreSalvataggio
		{
			get { return this.mGeneraCodiceLottoPreSalvataggio; }
			set
			{
				if (this.mGeneraCodiceLottoPreSalvataggio != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio");
					this.mGeneraCodiceLottoPreSalvataggio = value;
					this.RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta classe di numerazone per la generazione del codice del lotto
		/// </summary>
		[DataMember]
		[Column(Name = "CodClasseNumerazioneLotti")]
		public string ClasseNumerazioneLotti
		{
			get { return this.mClasseNumerazioneLotti; }
			set
			{
				if (this.mClasseNumerazioneLotti != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseNumerazioneLotti");
					this.mClasseNumerazioneLotti = value;
					this.RaiseNotifyPropertyChanged("ClasseNumerazioneLotti");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta flag parametro gestione delle matricole
		/// </summary>
		[DataMember]
		[Column(Name = "GestitoMatricole")]
		public bool GestitoMatricole
		{
			get { return this.mGestitoMatricole; }
			set
			{
				if (this.mGestitoMatricole != value)
				{
					// As with lots, clearing GestitoMatricole does not reset the automatic, load,
					// unload or pre-save generation flags, nor ClasseNumerazioneMatricole.
					this.RaiseNotifyPropertyChanging("GestitoMatricole");
					this.mGestitoMatricole = value;
					this.RaiseNotifyPropertyChanged("GestitoMatricole");
				}
			}
		}

		/// <summary>
		///     Matricole automatiche = si
		/// </summary>
		[DataMember]
		[Column(Name = "MatricoleAutomatiche")]
		public bool MatricoleAutomatiche
		{
			get { return this.mMatricoleAutomatiche; }
			set
			{
				if (this.mMatricoleAutomatiche != value)
				{
					this.RaiseNotifyPropertyChanging("MatricoleAutomatiche");
					this.mMatricoleAutomatiche = value;
					this.RaiseNotifyPropertyChanged("MatricoleAutomatiche");
				}
			}
		}

		/// <summary>
		///     Matricole carico automatico = si
		/// </summary>
		[DataMember]
		[Column(Name = "MatricoleCaricoAutomatico")]
		public bool MatricoleCaricoAutomatico
		{
			get { return this.mMatricoleCaricoAutomatico; }
			set
			{
				if (this.mMatricoleCaricoAutomatico != value)
				{
					this.RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico");
					this.mMatricoleCaricoAutomatico = value;
					this.RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico");
				}
			}
		}

		/// <summary>
		///     Matricole scarico automatico = si
		/// </summary>
		[DataMember]
		[Column(Name = "MatricoleScaricoAutomatico")]
		public bool MatricoleScaricoAutomatico
		{
			get { return this.mMatricoleScaricoAutomatico; }
			set
			{
				if (this.mMatricoleScaricoAutomatico != value)
				{
					this.RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico");
					this.mMatricoleScaricoAutomatico = value;
					this.RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta il flag generazione automatica del codice della matricola
		/// </summary>
		[DataMember]
		[Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
		public bool GeneraCodiceMatricolaPreSalvataggio
		{
			get { return this.mGeneraCodiceMatricolaPreSalvataggio; }
			set
			{
				if (this.mGeneraCodiceMatricolaPreSalvataggio != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio");
					this.mGeneraCodiceMatricolaPreSalvataggio = value;
					this.RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta classe di numerazone per la generazione del codice della matricola
		/// </summary>
		[DataMember]
		[Column(Name = "CodClasseNumerazioneMatricole")]
		public string ClasseNumerazioneMatricole
		{
			get { return this.mClasseNumerazioneMatricole; }
			set
			{
				if (this.mClasseNumerazioneMatricole != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseNumerazioneMatricole");
					this.mClasseNumerazioneMatricole = value;
					this.RaiseNotifyPropertyChanged("ClasseNumerazioneMatricole");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta flag parametro gestione delle varianti
		/// </summary>
		[DataMember]
		[Column(Name = "GestitoVarianti")]
		public bool GestitoVarianti
		{
			get { return this.mGestitoVarianti; }
			set
			{
				if (this.mGestitoVarianti != value)
				{
					this.RaiseNotifyPropertyChanging("GestitoVarianti");
					this.mGestitoVarianti = value;
					this.RaiseNotifyPropertyChanged("GestitoVarianti");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta numero di varianti
		/// </summary>
		[DataMember]
		[Column(Name = "NrVarianti")]
		public short NumeroVarianti
		{
			get { return this.mNumeroVarianti; }
			set
			{
				if (this.mNumeroVarianti != value)
				{
					// NumeroVarianti is a short stored as given. It is not tied to
					// GestitoVarianti, so a count can remain while the flag is false.
					this.RaiseNotifyPropertyChanging("NumeroVarianti");
					this.mNumeroVarianti = value;
					this.RaiseNotifyPropertyChanged("NumeroVarianti");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta l'id della distinta della fase
		/// </summary>
		[DataMember]
		[Column(Name = "IdDistintaFase")]
		public int IdDistintaFase
		{
			get { return this.mIdDistintaFase; }
			set
			{
				if (this.mIdDistintaFase != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaFase");
					this.mIdDistintaFase = value;
					this.RaiseNotifyPropertyChanged("IdDistintaFase");
				}
			}
		}


		/// <summary>
		///     Ottiene o imposta l'id della riga della fase
		/// </summary>
		[DataMember]
		[Column(Name = "IdRigaFase")]
		public int IdRigaFase
		{
			get { return this.mIdRigaFase; }
			set
			{
				if (this.mIdRigaFase != value)
				{
					this.RaiseNotifyPropertyChanging("IdRigaFase");
					this.mIdRigaFase = value;
					this.RaiseNotifyPropertyChanged("IdRigaFase");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta la sequenza della fase
		/// </summary>
		[DataMember]
		[Column(Name = "SequenzaFase")]
		public int SequenzaFase
		{
			get { return this.mSequenzaFase; }
			set
			{
				if (this.mSequenzaFase != value)
				{
					// SequenzaFase, like Sequenza, is stored without any uniqueness or ordering
					// check across rows.
					this.RaiseNotifyPropertyChanging("SequenzaFase");
					this.mSequenzaFase = value;
					this.RaiseNotifyPropertyChanged("SequenzaFase");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta il codice della fase
		/// </summary>
		[DataMember]
		[Column(Name = "CodFase")]
		public string CodiceFase
		{
			get { return this.mCodiceFase; }
			set
			{
				if (this.mCodiceFase != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceFase");
					this.mCodiceFase = value;
					this.RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}


		/// <summary>
		///		Ottiene o imposta la nota
		/// </summary>
		[DataMember]
		[Column(Name = "Nota")]
		public string Nota
		{
			get { return this.mNota; }
			set
			{
				if (this.mNota != value)
				{
					// Nota follows the string rule above. Replacing null with text raises events,
					// and replacing text with identical text does not.
					this.RaiseNotifyPropertyChanging("Nota");
					this.mNota = value;
					this.RaiseNotifyPropertyChanged("Nota");
				}
			}
		}

		/// <summary>
		///     Ottiene o imposta la percentuale di sfrido della fase
		/// </summary>
		[DataMember]
		[Column(Name = "PercSfrido")]
		public decimal PercentualeSfrido
		{
			get { return this.mPercentualeSfrido; }
			set
			{
				if (this.mPercentualeSfrido != value)
				{
					// The percentage is stored as assigned, with no bound to 0..100 and no check
					// on its scale. The decimal scale rule also applies: 5.0m over 5m raises no
					// events.
					this.RaiseNotifyPropertyChanging("PercentualeSfrido");
					this.mPercentualeSfrido = value;
					this.RaiseNotifyPropertyChanged("PercentualeSfrido");
				}
			}
		}

		/// <summary>
		///     Info di organizzazione dell'albero (es: per esplosione distinta esploso)
		/// </summary>
		[DataMember]
		[Column(Name = "RelationInfo")]
		public string RelationInfo
		{
			// This is an auto-property, so unlike the other members it raises neither
			// RaiseNotifyPropertyChanging nor RaiseNotifyPropertyChanged. Listeners are not told
			// when it changes, yet it is still serialized and still mapped to the RelationInfo
			// column.
			get;
			set;
		}

		/// <summary>
		///     Campo che riporta il percorso dell'articolo all'interno dell'albero
		/// </summary>
		[DataMember]
		[Column(Name = "OrdNode")]
		public string OrdNode
		{
			// Like RelationInfo, OrdNode raises no change notification on assignment. It is still
			// serialized and mapped to the OrdNode column.
			get;
			set;
		}

		#endregion
	}
}
