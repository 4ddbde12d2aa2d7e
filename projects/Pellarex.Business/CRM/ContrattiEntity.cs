/*
 * Holds a contract document for change tracking and serialization, checks it before saving, and
 * computes its expiry dates and the amounts on its fee rows. The property setters raise a changing
 * and a changed notification only when the value actually differs. The Set* methods copy settings
 * from the company parameters, the document property, the contract type, the customer, the
 * numbering and the exchange rate into protected-set properties. Later steps read those
 * properties, so the Set* calls must come before ImpostaDateScadenza, SetPrezziArticolo, OnIsValid
 * and the accessors for the two currencies. CalcolaTotaliRiga runs a fixed chain on one fee row:
 * discount, then taxable amount, then tax and total.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	/// <summary>
	/// Entity che rappresenta il documento Contratto.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ContrattiEntity : AbstractCardEntity
	{
		#region Properties
		/// <summary>
		/// Every column-backed property below uses the same setter: if the value is unchanged, no
		/// notification is raised and the field is not written. Otherwise the changing notification
		/// is raised, the field is set, and the changed notification follows.
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "IdDoc")]
		public Int32 IdDoc
		{
			get { return mIdDoc; }
			set { if (mIdDoc != value) { RaiseNotifyPropertyChanging("IdDoc"); mIdDoc = value; RaiseNotifyPropertyChanged("IdDoc"); } }
		}
		private Int32 mIdDoc;

		/// <summary>
		/// Unlike IdDoc, this property has no NoTemplate attribute, which separates the fields a
		/// template can carry from the fields it cannot.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public String Descrizione
		{
			get { return mDescrizione; }
			set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
		}
		private String mDescrizione;

		[DataMember]
		[Required]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set { if (mDataRegistrazione != value) { RaiseNotifyPropertyChanging("DataRegistrazione"); mDataRegistrazione = value; RaiseNotifyPropertyChanged("DataRegistrazione"); } }
		}
		private DateTime mDataRegistrazione;

		[DataMember]
		[Column(Name = "DataDecorrenza")]
		public DateTime DataDecorrenza
		{
			get { return mDataDecorrenza; }
			set
			{
				if (mDataDecorrenza != value) { RaiseNotifyPropertyChanging("DataDecorrenza"); mDataDecorrenza = value; RaiseNotifyPropertyChanged("DataDecorrenza"); }
			}
		}
		private DateTime mDataDecorrenza;

		/// <summary>
		/// This property has no Column attribute, unlike the dates around it. ImpostaDateScadenza
		/// fills it with the next expiry of a tacitly renewed contract, or with the null date
		/// otherwise.
		/// </summary>
		[DataMember]
		public DateTime DataPresScadenza
		{
			get { return mDataPresScadenza; }
			set { if (mDataPresScadenza != value) { RaiseNotifyPropertyChanging("DataPresScadenza"); mDataPresScadenza = value; RaiseNotifyPropertyChanged("DataPresScadenza"); } }
		}
		private DateTime mDataPresScadenza;

		/// <summary>
		/// A null date here means an open-ended contract. OnIsValid compares it with DataDecorrenza
		/// only when it is not null.
		/// </summary>
		[DataMember]
		[Column(Name = "DataScadenza")]
		public DateTime DataScadenza
		{
			get { return mDataScadenza; }
			set { if (mDataScadenza != value) { RaiseNotifyPropertyChanging("DataScadenza"); mDataScadenza = value; RaiseNotifyPropertyChanged("DataScadenza"); } }
		}
		private DateTime mDataScadenza;

		[DataMember]
		[Column(Name = "DataDisdetta")]
		public DateTime DataDisdetta
		{
			get { return mDataDisdetta; }
			set { if (mDataDisdetta != value) { RaiseNotifyPropertyChanging("DataDisdetta"); mDataDisdetta = value; RaiseNotifyPropertyChanged("DataDisdetta"); } }
		}
		private DateTime mDataDisdetta;

		/// <summary>
		/// When this is true, OnIsValid requires DataDisdetta, and ImpostaDateScadenza clears
		/// DataPresScadenza.
		/// </summary>
		[DataMember]
		[Column(Name = "Disdettato")]
		public Boolean Disdettato
		{
			get { return mDisdettato; }
			set { if (mDisdettato != value) { RaiseNotifyPropertyChanging("Disdettato"); mDisdettato = value; RaiseNotifyPropertyChanged("Disdettato"); } }
		}
		private Boolean mDisdettato;

		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public Int32 IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } }
		}
		private Int32 mIdAnagrafica;

		[DataMember]
		[Required]
		[Column(Name = "CodTipologiaContratto")]
		public String TipologiaContratto
		{
			get { return mTipologiaContratto; }
			set { if (mTipologiaContratto != value) { RaiseNotifyPropertyChanging("TipologiaContratto"); mTipologiaContratto = value; RaiseNotifyPropertyChanged("TipologiaContratto"); } }
		}
		private String mTipologiaContratto;

		[DataMember]
		[Column(Name = "CodProprieta")]
		public String CodiceProprieta
		{
			get { return mCodiceProprieta; }
			set { if (mCodiceProprieta != value) { RaiseNotifyPropertyChanging("CodiceProprieta"); mCodiceProprieta = value; RaiseNotifyPropertyChanged("CodiceProprieta"); } }
		}
		private String mCodiceProprieta;

		[DataMember]
		[Column(Name = "CodDivisa")]
		public String Divisa
		{
			get { return mDivisa; }
			set { if (mDivisa != value) { RaiseNotifyPropertyChanging("Divisa"); mDivisa = value; RaiseNotifyPropertyChanged("Divisa"); } }
		}
		private String mDivisa;

		[DataMember]
		[Required]
		[Column(Name = "CodFornitura")]
		public String CondizioneGeneraleFornitura
		{
			get { return mCodFornitura; }
			set { if (mCodFornitura != value) { RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura"); mCodFornitura = value; RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura"); } }
		}
		private String mCodFornitura;

		[DataMember]
		[Column(Name = "IdAgente")]
		public Int32 Agente
		{
			get { return mAgente; }
			set { if (mAgente != value) { RaiseNotifyPropertyChanging("Agente"); mAgente = value; RaiseNotifyPropertyChanged("Agente"); } }
		}
		private Int32 mAgente;

		[DataMember]
		[NoTemplate]
		[Column(Name = "NumeroContratto")]
		public String NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set { if (mNumeroDocumento != value) { RaiseNotifyPropertyChanging("NumeroDocumento"); mNumeroDocumento = value; RaiseNotifyPropertyChanged("NumeroDocumento"); } }
		}
		private String mNumeroDocumento;

		[DataMember]
		[Required]
		[Column(Name = "CodClasse")]
		public String ClasseContratto
		{
			get { return mClasseContratto; }
			set { if (mClasseContratto != value) { RaiseNotifyPropertyChanging("ClasseContratto"); mClasseContratto = value; RaiseNotifyPropertyChanged("ClasseContratto"); } }
		}
		private String mClasseContratto;

		/// <summary>
		/// The value Canone selects the fee-row validation in OnIsValid. Every other value requires
		/// prepaid rows instead.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoContratto")]
		public TipoOrdinePrepagati TipoContratto
		{
			get { return mTipoContratto; }
			set { if (mTipoContratto != value) { RaiseNotifyPropertyChanging("TipoContratto"); mTipoContratto = value; RaiseNotifyPropertyChanged("TipoContratto"); } }
		}
		private TipoOrdinePrepagati mTipoContratto;

		[DataMember]
		[Column(Name = "ValoreUnitarioIvato")]
		public Boolean ValoreUnitarioIvato
		{
			get { return mValoreUnitarioIvato; }
			set { if (mValoreUnitarioIvato != value) { RaiseNotifyPropertyChanging("ValoreUnitarioIvato"); mValoreUnitarioIvato = value; RaiseNotifyPropertyChanged("ValoreUnitarioIvato"); } }
		}
		private Boolean mValoreUnitarioIvato;

		[DataMember]
		[Column(Name = "Disattivo")]
		public Boolean Disattivo
		{
			get { return mDisattivo; }
			set { if (mDisattivo != value) { RaiseNotifyPropertyChanging("Disattivo"); mDisattivo = value; RaiseNotifyPropertyChanged("Disattivo"); } }
		}
		private Boolean mDisattivo;

		[DataMember]
		[Column(Name = "Note")]
		public String Note
		{
			get { return mNote; }
			set { if (mNote != value) { RaiseNotifyPropertyChanging("Note"); mNote = value; RaiseNotifyPropertyChanged("Note"); } }
		}
		private String mNote;

		[DataMember]
		[Column(Name = "FatturazioneFineMese")]
		public Boolean FatturazioneFineMese
		{
			get { return mFatturazioneFineMese; }
			set { if (mFatturazioneFineMese != value) { RaiseNotifyPropertyChanging("FatturazioneFineMese"); mFatturazioneFineMese = value; RaiseNotifyPropertyChanged("FatturazioneFineMese"); } }
		}
		private Boolean mFatturazioneFineMese;

		[DataMember]
		[Column(Name = "CodCausaleAnaCom")]
		public String CodCausaleCommessa
		{
			get { return mCodCausaleCommessa; }
			set { if (mCodCausaleCommessa != value) { RaiseNotifyPropertyChanging("CodCausaleCommessa"); mCodCausaleCommessa = value; RaiseNotifyPropertyChanged("CodCausaleCommessa"); } }
		}
		private String mCodCausaleCommessa;

		[DataMember]
		[Column(Name = "CodCommessa")]
		public String Commessa
		{
			get { return mCommessa; }
			set { if (mCommessa != value) { RaiseNotifyPropertyChanging("Commessa"); mCommessa = value; RaiseNotifyPropertyChanged("Commessa"); } }
		}
		private String mCommessa;

		[DataMember]
		[Column(Name = "CodSottoCommessa")]
		public String Sottocommessa
		{
			get { return mSottocommessa; }
			set { if (mSottocommessa != value) { RaiseNotifyPropertyChanging("Sottocommessa"); mSottocommessa = value; RaiseNotifyPropertyChanged("Sottocommessa"); } }
		}
		private String mSottocommessa;

		[DataMember]
		[Column(Name = "CodCDC")]
		public String CentroDiCosto
		{
			get { return mCentroDiCosto; }
			set { if (mCentroDiCosto != value) { RaiseNotifyPropertyChanging("CentroDiCosto"); mCentroDiCosto = value; RaiseNotifyPropertyChanged("CentroDiCosto"); } }
		}
		private String mCentroDiCosto;

		[DataMember]
		[Column(Name = "CodSottoCDC")]
		public String SottocentroDiCosto
		{
			get { return mSottocentroDiCosto; }
			set { if (mSottocentroDiCosto != value) { RaiseNotifyPropertyChanging("SottocentroDiCosto"); mSottocentroDiCosto = value; RaiseNotifyPropertyChanged("SottocentroDiCosto"); } }
		}
		private String mSottocentroDiCosto;

		[DataMember]
		[Column(Name = "ANADettaglio")]
		public Boolean DettagliCdc
		{
			get { return mDettagliCdc; }
			set { if (mDettagliCdc != value) { RaiseNotifyPropertyChanging("DettagliCdc"); mDettagliCdc = value; RaiseNotifyPropertyChanged("DettagliCdc"); } }
		}
		private Boolean mDettagliCdc;

		[DataMember]
		[Required]
		[Column(Name = "CodPagamento")]
		public String CondizionePagamento
		{
			get { return mCodPagamento; }
			set { if (mCodPagamento != value) { RaiseNotifyPropertyChanging("CondizionePagamento"); mCodPagamento = value; RaiseNotifyPropertyChanged("CondizionePagamento"); } }
		}
		private String mCodPagamento;

		[DataMember]
		[Column(Name = "AnnoRivalutazione")]
		[NoTemplate]
		public Int16 AnnoRivalutazione
		{
			get { return mAnnoRivalutazione; }
			set { if (mAnnoRivalutazione != value) { RaiseNotifyPropertyChanging("AnnoRivalutazione"); mAnnoRivalutazione = value; RaiseNotifyPropertyChanged("AnnoRivalutazione"); } }
		}
		private Int16 mAnnoRivalutazione;

		/// <summary>
		/// SetNumerazioneDocumento fills this with the number the numbering would assign, even when
		/// that number is not written into NumeroDocumento.
		/// </summary>
		[DataMember]
		public String NumeroDocumentoProposto { get; set; }

		/// <summary>
		/// Set by SetProprieta. OnIsValid reads its CheckCodiceIvaConto for Canone contracts, so it
		/// must be assigned before such a contract is validated.
		/// </summary>
		[DataMember]
		public ProprietaDocumentoVendita ProprietaVenditaEDI { get; protected set; }

		/// <summary>
		/// This is null when no valid numbering was supplied to SetNumerazioneDocumento, and
		/// OnIsValid reports that as an error.
		/// </summary>
		[DataMember]
		public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

		[DataMember]
		public Boolean NumeroDocumentoModificato { get; set; }
		[DataMember]
		public Boolean AbilitaGestioneDateValidita { get; protected set; }

		[DataMember]
		public Boolean NoScontoSuOmaggio { get; protected set; }

		[DataMember]
		public TipoScontoListino TipoScontoListino { get; protected set; }
		[DataMember]
		public Boolean ScontoAValoreUnitario { get; protected set; }

		/// <summary>
		/// Only SetCambio assigns this. The two currency accessors below read through it, so they
		/// throw NullReferenceException while it is null.
		/// </summary>
		[DataMember]
		public Cambio CambioDocumentoEDI { get; protected set; }

		public Valuta ValutaBase
		{
			get { return CambioDocumentoEDI.ValutaBase; }
		}

		public Valuta ValutaDocumento
		{
			get { return CambioDocumentoEDI.ValutaDocumento; }
		}

		/// <summary>
		/// The renewal period in months. ImpostaDateScadenza and CalcolaDataPresScadenza add
		/// multiples of it to the start date, and CalcolaImposta scales a row's instalment by it.
		/// </summary>
		[DataMember]
		public Int32 PeriodicitaRinnovo { get; protected set; }

		[DataMember]
		public Boolean RinnovoTacito { get; protected set; }

		/// <summary>
		/// When this is true, CalcolaDataPresScadenza counts periods from January 1 of the start
		/// year instead of from DataDecorrenza.
		/// </summary>
		[DataMember]
		public Boolean Scadenza3112 { get; protected set; }

		[DataMember]
		public Int16 NumeroSconti { get; set; }

		[DataMember]
		[NoTemplate]
		public Boolean TestaNonModificabile { get; set; }

		public TipologiaDocumento TipoDocumentoNavigazione => TipologiaDocumento.Contratto;

		/// <summary>
		/// This flag and the next one are copied from the analytic causal by SetCausaleAnalitica,
		/// and they decide whether the job and cost-centre fields are kept or cleared.
		/// </summary>
		[DataMember]
		public Boolean GeneraMovimentoCommessa { get; set; }

		[DataMember]
		public Boolean GeneraMovimentoCentroDiCosto { get; set; }

		/// <summary>
		/// The six *Default properties are filled by SetParametriAziendaAnalitica.
		/// SetCausaleAnalitica and SetDatiDefaultAnalitica only copy them onto the document, so
		/// that method has to run first.
		/// </summary>
		[DataMember]
		public String CodCommessaDefault { get; set; }

		[DataMember]
		public String CodSottoCommessaDefault { get; set; }

		[DataMember]
		public String CodCausaleComDefault { get; set; }

		[DataMember]
		public String CodCdcDefault { get; set; }

		[DataMember]
		public String CodSottoCentroDefault { get; set; }

		[DataMember]
		public Boolean DettagliCdcDefault { get; set; }

		[DataMember]
		[NoTemplate]
		public Boolean AbilitaGestioneDestini { get; protected set; }

		[DataMember]
		[NoTemplate]
		public Boolean IsAnagraficaDestino { get; set; }
		#endregion

		#region Overrides
		/// <summary>
		/// Checks run only for added or modified cards. All other states produce no messages.
		/// Errors go into messageList, and one check also writes to the entity: a blank
		/// NumeroDocumento is normalised to an empty string.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (EntityState is CardEntityState.Added or CardEntityState.Modified)
			{
				if (IdAnagrafica == 0)
				{
					messageList.Add(new MessageItem("Impostare il Cliente", -1, nameof(IdAnagrafica), MessageType.Error));
				}

				if (String.IsNullOrWhiteSpace(CodiceProprieta))
				{
					messageList.Add(new MessageItem("Impostare la Proprieta", -1, nameof(CodiceProprieta), MessageType.Error));
				}

				// A null DataScadenza skips the comparison, so a contract with no end date never
				// fails here. Equal dates pass, because the comparison is strict.
				if (!DBHelper.IsNullDate(DataScadenza) && DataDecorrenza > DataScadenza)
				{
					messageList.Add(new MessageItem("La Data Scadenza è antecedente alla Data Decorrenza", -1, nameof(DataScadenza), MessageType.Error));
				}

				if (NumerazioneDocumentoEDI is null)
				{
					messageList.Add(new MessageItem("Impostare le informazioni riguardanti la Numerazione del Documento", -1, MessageType.Error));
				}
				else
				{
					if (NumerazioneDocumentoEDI.NumerazioneManuale && String.IsNullOrWhiteSpace(NumeroDocumento))
					{
						messageList.Add(new MessageItem("Impostare il Numero Documento", -1, nameof(NumeroDocumento), MessageType.Error));
					}

					// A number that is present is checked by the numbering object itself. A number
					// that is blank and was neither edited nor meant to be typed by hand is reset
					// to String.Empty, so null or whitespace become one consistent empty value.
					if (!String.IsNullOrWhiteSpace(NumeroDocumento))
					{
						NumerazioneDocumentoEDI.CheckNumeroDocumento(messageList);
					}
					else if (!NumeroDocumentoModificato && !NumerazioneDocumentoEDI.NumerazioneManuale)
					{
						NumeroDocumento = String.Empty;
					}
				}

				if (Disdettato && DBHelper.IsNullDate(DataDisdetta))
				{
					messageList.Add(new MessageItem("Impostare la Data Disdetta", -1, nameof(DataDisdetta), MessageType.Error));
				}

				// A Canone contract needs at least one fee row, and each row must pass the rules
				// below. Every other contract type only needs at least one prepaid row. The
				// product and customer row collections are not checked here.
				if (TipoContratto == TipoOrdinePrepagati.Canone)
				{
					if (RigheContrattiCanoni.Count == 0)
					{
						messageList.Add(new MessageItem("Non è possibile inserire il contratto in quanto non sono presenti righe di Canone.", -1, MessageType.Error));
					}
					else
					{
						// Each RowValidation pairs a predicate that marks a row as wrong with a
						// factory for its message. The row position is passed to the factory, so
						// each message can name the offending row.
						RowValidations rows = new();

						rows.Add(new RowValidation<RigaContrattiCanoni> { Predicate = a => String.IsNullOrWhiteSpace(a.Canone), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Canone.", -1, MessageType.Error, pos) });
						rows.Add(new RowValidation<RigaContrattiCanoni> { Predicate = a => a.TipoRiga == TipoRigaDocumento.Nessuno, Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Tipo Riga", -1, MessageType.Error, pos) });
						rows.Add(new RowValidation<RigaContrattiCanoni> { Predicate = a => a.TipoRiga == TipoRigaDocumento.Articolo && String.IsNullOrWhiteSpace(a.Articolo), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Servizio di Fatturazione.", -1, MessageType.Error, pos) });

						// The VAT-code rule, and the counter-account rule under the accounting
						// licence, apply only when the document property asks for VAT and account
						// checks. Note rows are exempt from both.
						if (ProprietaVenditaEDI.CheckCodiceIvaConto)
						{
							rows.Add(new RowValidation<RigaContrattiCanoni> { Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && String.IsNullOrWhiteSpace(a.Iva), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare il Codice Iva.", -1, MessageType.Error, pos) });

							if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
							{
								rows.Add(new RowValidation<RigaContrattiCanoni> { Predicate = a => a.TipoRiga != TipoRigaDocumento.Nota && String.IsNullOrWhiteSpace(a.ContoContabile), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Contropartita", -1, MessageType.Error, pos) });
							}
						}

						// Rows entered by hand must have an end-of-validity date, whatever their
						// type.
						rows.Add(new RowValidation<RigaContrattiCanoni> { Predicate = a => a.RigaManuale && DBHelper.IsNullDate(a.DataFineValidita), Message = (row, pos) => new MessageItem("Riga: {0} - Impostare la Data Fine Validità.", -1, MessageType.Error, pos) });

						RigheContrattiCanoni.CheckValidationRules(rows, messageList);
					}
				}
				else
				{
					if (RigheContrattiPrepagati.Count == 0)
					{
						messageList.Add(new MessageItem("Non è possibile inserire il contratto in quanto non sono presenti righe di Prepagato.", -1, MessageType.Error));
					}
				}
			}
		}
		#endregion

		#region Slaves
		/// <summary>
		/// These collections are the contract's detail rows. Only RigheContrattiCanoni and
		/// RigheContrattiPrepagati are used by the validation and calculations in this class.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaContrattiCanoni> RigheContrattiCanoni { get; set; }

		[DataMember]
		public ObservableSlave1N<RigaContrattiProdotti> RigheContrattiProdotti { get; set; }

		[DataMember]
		public ObservableSlave1N<RigaContrattiPrepagati> RigheContrattiPrepagati { get; set; }

		[DataMember]
		public ObservableSlave1N<RigaContrattiClienti> RigheContrattiClienti { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// The two generate flags are always copied from the causal. Job and cost-centre fields
		/// change only when the document already has a causal code. A flag that is off clears its
		/// fields. A flag that is on fills them from the defaults only when applicaDefault is true,
		/// and leaves them unchanged otherwise.
		/// </summary>
		public virtual void SetCausaleAnalitica(CausaleMovimentoAnalitico causaleAnalitica, Boolean applicaDefault)
		{
			GeneraMovimentoCommessa = causaleAnalitica.GeneraMovimentoCommessa;
			GeneraMovimentoCentroDiCosto = causaleAnalitica.GeneraMovimentoCentroDiCosto;

			if (!String.IsNullOrWhiteSpace(CodCausaleCommessa))
			{
				if (GeneraMovimentoCommessa)
				{
					if (applicaDefault)
					{
						Commessa = CodCommessaDefault;
						Sottocommessa = CodSottoCommessaDefault;
					}
				}
				else
				{
					Commessa = String.Empty;
					Sottocommessa = String.Empty;
				}

				if (GeneraMovimentoCentroDiCosto)
				{
					if (applicaDefault)
					{
						CentroDiCosto = CodCdcDefault;
						SottocentroDiCosto = CodSottoCentroDefault;
						DettagliCdc = DettagliCdcDefault;
					}
				}
				else
				{
					CentroDiCosto = String.Empty;
					SottocentroDiCosto = String.Empty;
					DettagliCdc = false;
				}
			}
		}

		/// <summary>
		/// Copies the sales parameters that SetPrezziArticolo and the discount calculation rely on,
		/// such as NoScontoSuOmaggio and the discount mode. It also records whether the
		/// destinations module is licensed.
		/// </summary>
		public void SetParametriAzienda(ParametriAziendaVendite aziendaVendite)
		{
			AbilitaGestioneDateValidita = aziendaVendite.AbilitaGestioneDateValidita;
			NoScontoSuOmaggio = aziendaVendite.NoScontoSuOmaggio;
			ScontoAValoreUnitario = aziendaVendite.ScontoAValoreUnitario;
			TipoScontoListino = aziendaVendite.TipoScontoListino;
			NumeroSconti = aziendaVendite.NumeroScontiVendita;
			AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
		}

		/// <summary>
		/// Fills the causal only for a new document whose causal is still blank, so a value already
		/// chosen is never overwritten. CodCausaleComDefault must already have been set by
		/// SetParametriAziendaAnalitica.
		/// </summary>
		public void SetDatiDefaultAnalitica()
		{
			if (EntityState == CardEntityState.Added)
			{
				if (String.IsNullOrWhiteSpace(CodCausaleCommessa))
				{
					CodCausaleCommessa = CodCausaleComDefault;
				}
			}
		}

		public void SetParametriAziendaAnalitica(ParametriAziendaAnalitica aziendaAnalitica)
		{
			CodCausaleComDefault = aziendaAnalitica.CodCausaleComDefault;
			CodCommessaDefault = aziendaAnalitica.CodCommessaDefault;
			CodSottoCommessaDefault = aziendaAnalitica.CodSottoCommessaDefault;
			CodCdcDefault = aziendaAnalitica.CodCDCDefault;
			CodSottoCentroDefault = aziendaAnalitica.CodSottoCdcDefault;
			DettagliCdcDefault = aziendaAnalitica.AttivaDettagliAnaliticaCdC;
		}

		/// <summary>
		/// These three values control ImpostaDateScadenza: tacit renewal, the period length in
		/// months, and the December 31 alignment.
		/// </summary>
		public void SetTipologiaContratto(TipologiaContratto tipologiaContratto)
		{
			RinnovoTacito = tipologiaContratto.RinnovoTacito;
			PeriodicitaRinnovo = tipologiaContratto.PeriodicitaRinnovo;
			Scadenza3112 = tipologiaContratto.Scadenza3112;
		}

		public void SetCliente(AnagraficaCliente anagraficaCliente)
		{
			// A customer with a blank currency leaves the current Divisa in place. The supply
			// terms, agent and payment terms are copied unconditionally, even when they are empty.
			if (!String.IsNullOrWhiteSpace(anagraficaCliente.Divisa))
			{
				Divisa = anagraficaCliente.Divisa;
			}

			CondizioneGeneraleFornitura = anagraficaCliente.CondizioneGeneraleFornitura;
			Agente = anagraficaCliente.IdAgente;
			CondizionePagamento = anagraficaCliente.CondizionePagamento;
			IsAnagraficaDestino = anagraficaCliente.AnagraficaDestino;
		}

		/// <summary>
		/// Without tacit renewal, the contract has a fixed end date and no next-expiry date. With
		/// applicaDefault, the end date is the start date plus one period, minus one day. For
		/// example, a start on day 1 of month 1 with a 12-month period ends on day 31 of month 12
		/// of the same year.
		/// </summary>
		public void ImpostaDateScadenza(Boolean applicaDefault)
		{
			if (!RinnovoTacito)
			{
				DataPresScadenza = DBHelper.NullDateValue;

				if (applicaDefault)
				{
					DataScadenza = DataDecorrenza.AddMonths(PeriodicitaRinnovo).AddDays(-1);
				}
			}
			else
			{
				// With tacit renewal, there is no fixed end date when defaults apply. Only
				// contracts that have not been cancelled get a computed next expiry.
				if (applicaDefault)
				{
					DataScadenza = DBHelper.NullDateValue;
				}

				if (!Disdettato)
				{
					DataPresScadenza = CalcolaDataPresScadenza();
				}
				else
				{
					DataPresScadenza = DBHelper.NullDateValue;
				}
			}
		}

		/// <summary>
		/// Packages the header data and one fee row into the parameters used to look up the row's
		/// item or fee. The start date falls back to the registration date when it is null.
		/// fromCanone decides whether the lookup key is the fee code or the item code, and only one
		/// of the two is set.
		/// </summary>
		public RigaContrattiCanoneArticoloParamEntity GeneraRigaContrattiCanoneArticoloParamEntity(RigaContrattiCanoni riga, Boolean fromCanone)
		{
			RigaContrattiCanoneArticoloParamEntity rigaContrattiCanoneArticoloEntity = new()
			{
				CodiceProprieta = CodiceProprieta,
				Divisa = Divisa,
				IdAnagrafica = IdAnagrafica,
				IdListino = riga.IdListino,
				IdRiga = riga.IdRiga,
				NumeroRiga = riga.NrRiga,
				Quantita = riga.Quantita,
				Sconto1 = riga.Sconto1,
				Sconto2 = riga.Sconto2,
				Sconto3 = riga.Sconto3,
				Sconto4 = riga.Sconto4,
				ScontoAValore = riga.ScontoAValore,
				TipoAnagrafica = TipoAnagrafica.Cliente,
				TipoRiga = riga.TipoRiga,
				UnitaMisura = riga.UnitaMisura,
				ValoreUnitario = riga.ValoreUnitario,
				FattoreConversione = riga.FattoreConversione,
				DataContratto = DBHelper.IsNullDate(DataDecorrenza) ? DataRegistrazione : DataDecorrenza,
				CambioDocumentoEDI = CambioDocumentoEDI,
				ValoreUnitarioIvato = ValoreUnitarioIvato,
				Iva = riga.Iva
			};

			if (!fromCanone)
			{
				rigaContrattiCanoneArticoloEntity.Articolo = riga.Articolo;
			}
			else
			{
				rigaContrattiCanoneArticoloEntity.Canone = riga.Canone;
			}

			riga.ContoContabile = riga.ContoContabile;

			return rigaContrattiCanoneArticoloEntity;
		}

		/// <summary>
		/// A null result leaves the row unchanged. A lookup by fee code copies the fee code, its
		/// description and its periodicity. An item lookup on a row that has no fee gets
		/// periodicity 1, so CalcolaImposta divides the instalment by 1. Prices and discounts are
		/// then applied through SetPrezziArticolo.
		/// </summary>
		public void SetRigaRigaContrattiCanoneArticolo(RigaContrattiCanoni riga, RigaContrattiCanoneArticoloResult rigaContrattiCanoneArticoloesult, Boolean fromCanone)
		{
			if (rigaContrattiCanoneArticoloesult is not null)
			{
				if (fromCanone)
				{
					riga.Canone = rigaContrattiCanoneArticoloesult.Canone;
					riga.DescrizioneCanone = rigaContrattiCanoneArticoloesult.DescrizioneCanone;
					riga.Periodicita = rigaContrattiCanoneArticoloesult.Periodicita;
				}
				else
				{
					if (String.IsNullOrWhiteSpace(riga.Canone))
					{
						riga.Periodicita = 1;
					}
				}

				riga.Articolo = rigaContrattiCanoneArticoloesult.Articolo;
				riga.TipoRiga = rigaContrattiCanoneArticoloesult.TipoRiga;
				riga.Descrizione = rigaContrattiCanoneArticoloesult.Descrizione;
				riga.Quantita = rigaContrattiCanoneArticoloesult.Quantita;
				riga.QuantitaBase = rigaContrattiCanoneArticoloesult.QuantitaBase;
				riga.UnitaMisura = rigaContrattiCanoneArticoloesult.UnitaMisura;
				riga.FattoreConversione = rigaContrattiCanoneArticoloesult.FattoreConversione;
				riga.Iva = rigaContrattiCanoneArticoloesult.Iva;
				riga.ContoContabile = rigaContrattiCanoneArticoloesult.ContoContabile;
				riga.IdPromozione = rigaContrattiCanoneArticoloesult.IdPromozione;

				SetPrezziArticolo(riga, rigaContrattiCanoneArticoloesult.PrezziProdotto);
			}
		}

		/// <summary>
		/// Null or invalid numbering clears NumerazioneDocumentoEDI and leaves NumeroDocumento as
		/// it was. Valid numbering always updates the proposed number. It writes the actual number
		/// only when asked to and when the numbering is automatic, because manual numbering is
		/// typed by the user.
		/// </summary>
		public void SetNumerazioneDocumento(NumerazioneDocumento numerazione, Boolean assegnaNumeroDocumento)
		{
			if (numerazione is null || !numerazione.IsValid)
			{
				NumerazioneDocumentoEDI = null;
			}
			else
			{
				NumerazioneDocumentoEDI = numerazione;

				if (assegnaNumeroDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale)
				{
					NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
				}

				NumeroDocumentoProposto = NumerazioneDocumentoEDI.NumeroCompleto;
			}
		}

		/// <summary>
		/// The property is always stored. The analytic causal is taken from it only for a new
		/// document with a blank causal and defaults enabled. With applicaDefault, it also sets
		/// whether prices include VAT, the contract class, and the contract type that OnIsValid
		/// uses.
		/// </summary>
		public void SetProprieta(ProprietaDocumentoVendita proprietaDocumento, Boolean applicaDefault)
		{
			ProprietaVenditaEDI = proprietaDocumento;

			if (EntityState == CardEntityState.Added && !String.IsNullOrWhiteSpace(proprietaDocumento.CodCausaleCommessa) && applicaDefault && String.IsNullOrWhiteSpace(CodCausaleCommessa))
			{
				CodCausaleCommessa = proprietaDocumento.CodCausaleCommessa;
			}

			if (applicaDefault)
			{
				ValoreUnitarioIvato = proprietaDocumento.TipoValoreUnitario == TipoValoreUnitario.Ivato;
				ClasseContratto = proprietaDocumento.ClasseContratto;
				TipoContratto = ProprietaVenditaEDI.TipoDocumentoPrepagati;
			}
		}

		/// <summary>
		/// A null rate clears the stored one. A non-null rate that is not valid is ignored, which
		/// keeps the previous rate and Divisa. A valid rate also sets Divisa to the document
		/// currency.
		/// </summary>
		public void SetCambio(Cambio cambio)
		{
			if (cambio is not null)
			{
				if (cambio.IsValid)
				{
					CambioDocumentoEDI = cambio;
					Divisa = cambio.ValutaDocumento.Divisa;
				}
			}
			else
			{
				CambioDocumentoEDI = null;
			}
		}

		/// <summary>
		/// Invalid price data leaves the row unchanged. A free-gift row is given all-zero discounts
		/// when the company parameter forbids discounts on gifts, even if the price list supplies
		/// discounts.
		/// </summary>
		public void SetPrezziArticolo(RigaContrattiCanoni riga, PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento)
		{
			if (prezziScontiProdottoRigaDocumento.IsValid)
			{
				riga.ValoreUnitario = prezziScontiProdottoRigaDocumento.ValoreUnitario;

				if (riga.TipoRiga == TipoRigaDocumento.Omaggio && NoScontoSuOmaggio)
				{
					riga.Sconto1 = Decimal.Zero;
					riga.Sconto2 = Decimal.Zero;
					riga.Sconto3 = Decimal.Zero;
					riga.Sconto4 = Decimal.Zero;
					riga.ScontoAValore = Decimal.Zero;
				}
				else
				{
					riga.Sconto1 = prezziScontiProdottoRigaDocumento.Sconto1;
					riga.Sconto2 = prezziScontiProdottoRigaDocumento.Sconto2;
					riga.Sconto3 = prezziScontiProdottoRigaDocumento.Sconto3;
					riga.Sconto4 = prezziScontiProdottoRigaDocumento.Sconto4;
					riga.ScontoAValore = prezziScontiProdottoRigaDocumento.ScontoAValore;
				}

				riga.IdListino = prezziScontiProdottoRigaDocumento.IdListino;
				riga.DescrizioneListino = prezziScontiProdottoRigaDocumento.DescrizioneListino;
				riga.TipoListino = prezziScontiProdottoRigaDocumento.TipoListino;
			}
		}

		/// <summary>
		/// The steps must run in this order. The taxable amount subtracts riga.ImportoSconto, which
		/// CalcolaScontoRiga has just set, and the tax step reads that taxable amount. Settings
		/// come in as parameters, not from the entity's own properties. The discount step always
		/// runs with calcolaSconti set to true.
		/// </summary>
		public void CalcolaTotaliRiga(RigaContrattiCanoni riga, Cambio cambioDocumentoEDI, Boolean noScontoSuOmaggio, Boolean valoreUnitarioIvato, TipoScontoListino tipoScontoListino, Boolean scontoAValoreUnitario, AliquotaIva aliquotaIva)
		{
			riga.ImportoSconto = Decimal.Zero;
			riga.ImportoSconto = CalcolaScontoRiga(riga, cambioDocumentoEDI, true, noScontoSuOmaggio, tipoScontoListino, scontoAValoreUnitario);

			Decimal imponibileRiga = CalcolaImponbile(riga, cambioDocumentoEDI);

			CalcolaImposta(riga, imponibileRiga, cambioDocumentoEDI, valoreUnitarioIvato, aliquotaIva);
		}

		public void AzzeraRiga(RigaContrattiCanoni riga)
		{
			riga.ImportoSconto = Decimal.Zero;
			riga.ImportoRata = Decimal.Zero;
			riga.Totale = Decimal.Zero;
		}

		/// <summary>
		/// Counts how many whole renewal periods lie between the start date and today, then returns
		/// the day before the end of the next period. Example with a 12-month period: start on day
		/// 15 of month 3 of year Y, today on day 10 of month 8 of year Y+1. The day 10 is lower
		/// than 15, so one month is taken off: 12+8-3-1 = 16 months. Integer division by 12 gives 1
		/// period. The start plus (1+1)*12 months, minus one day, is day 14 of month 3 of year Y+2.
		/// </summary>
		private DateTime CalcolaDataPresScadenza()
		{
			DateTime dataTemp = DBHelper.NullDateValue;
			DateTime data;
			DateTime DataDelGiorno = UserContext.Current.DataApplicazione.Date;
			Int32 giornoParz = 0;
			Int32 DurataPeriodoFormDate = 0;

			if (Scadenza3112)
			{
				data = new(DataDecorrenza.Year, 1, 1);
			}
			else
			{
				data = DataDecorrenza;
			}

			// When the start is today or later, no periods are counted, and the result is the end
			// of the first period. A renewal period of 0 only protects the division. The date then
			// adds zero months, so the result is the day before the start.
			if (data < DataDelGiorno)
			{
				if (DataDelGiorno.Day >= data.Day)
				{
					giornoParz = 0;
				}
				else
				{
					giornoParz = -1;
				}

				// Every operand is Int32, so the division truncates and keeps only complete
				// periods elapsed.
				DurataPeriodoFormDate = Convert.ToInt32((((DataDelGiorno.Year - data.Year) * 12 + DataDelGiorno.Month - data.Month + giornoParz) / (PeriodicitaRinnovo == 0 ? 1 : PeriodicitaRinnovo)));
			}

			dataTemp = data.AddMonths((DurataPeriodoFormDate + 1) * PeriodicitaRinnovo);

			return (dataTemp.AddDays(-1));
		}

		/// <summary>
		/// The gross amount, quantity times unit value, less the row discount already stored,
		/// rounded in the document currency.
		/// </summary>
		private Decimal CalcolaImponbile(RigaContrattiCanoni riga, Cambio cambioDocumentoEDI)
		{
			return cambioDocumentoEDI.ValutaDocumento.Arrotonda((riga.Quantita * riga.ValoreUnitario) - riga.ImportoSconto);
		}

		/// <summary>
		/// When unit values include VAT, the rounded amount is treated as gross, and the tax is
		/// taken out of it. Otherwise the tax is computed on the net amount and added. The
		/// instalment then becomes the row total: directly for manual rows, and otherwise divided
		/// by the row periodicity and multiplied by the contract period. For example, 100 per month
		/// over 12 months gives 1200. A row periodicity of 0 throws DivideByZeroException.
		/// </summary>
		private void CalcolaImposta(RigaContrattiCanoni riga, Decimal imponibileRiga, Cambio cambioDocumentoEDI, Boolean valoreUnitarioIvato, AliquotaIva aliquotaIva)
		{
			Decimal importoRata = default;
			Decimal importoImpostaRiga = default;
			Decimal imponibileRigaCalcolato = imponibileRiga;

			if (valoreUnitarioIvato)
			{
				importoRata = cambioDocumentoEDI.ValutaDocumento.Arrotonda(imponibileRiga);
				importoImpostaRiga = cambioDocumentoEDI.ValutaDocumento.ScorporaImposta(importoRata, aliquotaIva.Aliquota);
				imponibileRigaCalcolato = importoRata - importoImpostaRiga;
			}
			else
			{
				importoImpostaRiga = cambioDocumentoEDI.ValutaDocumento.CalcolaImposta(imponibileRigaCalcolato, aliquotaIva.Aliquota);
				importoRata = imponibileRigaCalcolato + importoImpostaRiga;
			}

			riga.ImportoRata = importoRata;

			if (riga.RigaManuale)
			{
				riga.Totale = riga.ImportoRata;
			}
			else
			{
				riga.Totale = cambioDocumentoEDI.ValutaDocumento.Arrotonda(riga.ImportoRata / riga.Periodicita * PeriodicitaRinnovo);
			}
		}

		/// <summary>
		/// Returns zero for a free-gift row when gift discounts are disabled. scontoAValoreUnitario
		/// makes the value discount apply per unit, multiplied by the quantity. Otherwise it
		/// applies once per row. Negative gross amounts, such as returns, are discounted on their
		/// absolute value, and the sign is restored at the end.
		/// </summary>
		private new Decimal CalcolaScontoRiga(RigaContrattiCanoni riga, Cambio cambioDocumentoEDI, Boolean calcolaSconti, Boolean noScontoSuOmaggio, TipoScontoListino tipoSconto, Boolean scontoAValoreUnitario)
		{
			Decimal importoScontoRiga = Decimal.Zero;
			Decimal numeroMoltiplicatoreArticolo = scontoAValoreUnitario ? riga.Quantita : Decimal.One;

			if (calcolaSconti)
			{
				if (riga.TipoRiga != TipoRigaDocumento.Omaggio || (riga.TipoRiga == TipoRigaDocumento.Omaggio && !noScontoSuOmaggio))
				{
					Decimal importoLordo = riga.Quantita * riga.ValoreUnitario;
					Decimal importoSconto1 = Decimal.Zero;
					Decimal importoSconto2 = Decimal.Zero;
					Decimal importoSconto3 = Decimal.Zero;
					Decimal importoSconto4 = Decimal.Zero;

					// Here the four percentages cascade on the gross amount, and the value
					// discount is added afterwards. Example: gross 100, 10% and 5%, value discount
					// 3 per unit on 2 units. The result is 10 + 90*5% = 4.5, plus 6, which is
					// 20.5.
					if (tipoSconto == TipoScontoListino.PrimaPercentualiSconto)
					{
						if (importoLordo >= 0)
						{
							importoSconto1 = (importoLordo) * riga.Sconto1 / 100;
							importoSconto2 = (importoLordo - importoSconto1) * riga.Sconto2 / 100;
							importoSconto3 = (importoLordo - importoSconto1 - importoSconto2) * riga.Sconto3 / 100;
							importoSconto4 = (importoLordo - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100;
							importoScontoRiga = numeroMoltiplicatoreArticolo * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
						}
						else
						{
							Decimal appImporto = -importoLordo;
							importoSconto1 = (appImporto) * riga.Sconto1 / 100;
							importoSconto2 = (appImporto - importoSconto1) * riga.Sconto2 / 100;
							importoSconto3 = (appImporto - importoSconto1 - importoSconto2) * riga.Sconto3 / 100;
							importoSconto4 = (appImporto - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100;
							importoScontoRiga = numeroMoltiplicatoreArticolo * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
							importoScontoRiga = -importoScontoRiga;
						}
					}
					else
					{
						// Here the value discount comes off first, and the percentages cascade on
						// what remains. With the same example, the base is 100-6 = 94. That gives
						// 9.4 + 84.6*5% = 4.23, plus 6, which is 19.63.
						if (importoLordo >= 0)
						{
							importoSconto1 = (importoLordo - numeroMoltiplicatoreArticolo * riga.ScontoAValore) * riga.Sconto1 / 100;
							importoSconto2 = (((importoLordo - numeroMoltiplicatoreArticolo * riga.ScontoAValore) - importoSconto1) * riga.Sconto2 / 100);
							importoSconto3 = (((importoLordo - numeroMoltiplicatoreArticolo * riga.ScontoAValore) - importoSconto1 - importoSconto2) * riga.Sconto3 / 100);
							importoSconto4 = (((importoLordo - numeroMoltiplicatoreArticolo * riga.ScontoAValore) - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100);
							importoScontoRiga = numeroMoltiplicatoreArticolo * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
						}
						else
						{
							Decimal appImporto = -importoLordo;
							importoSconto1 = (appImporto - numeroMoltiplicatoreArticolo * riga.ScontoAValore) * riga.Sconto1 / 100;
							importoSconto2 = (((appImporto - numeroMoltiplicatoreArticolo * riga.ScontoAValore) - importoSconto1) * riga.Sconto2 / 100);
							importoSconto3 = (((appImporto - numeroMoltiplicatoreArticolo * riga.ScontoAValore) - importoSconto1 - importoSconto2) * riga.Sconto3 / 100);
							importoSconto4 = (((appImporto - numeroMoltiplicatoreArticolo * riga.ScontoAValore) - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4 / 100);
							importoScontoRiga = numeroMoltiplicatoreArticolo * riga.ScontoAValore + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4;
							importoScontoRiga = -importoScontoRiga;
						}
					}

					// Only the total discount is rounded. The partial discounts keep full decimal
					// precision while they cascade.
					importoScontoRiga = cambioDocumentoEDI.ValutaDocumento.Arrotonda(importoScontoRiga);
				}
			}

			return importoScontoRiga;
		}
		#endregion
	}
}
