/*
 * Holds the header of an accounting journal entry as an abstract, partial, data-contract entity
 * derived from DocumentoEntityBase, which concrete subclasses complete by implementing
 * CalcolaTotali and SetCausaleAnalitica. Most fields are paired with a Column mapping and a short
 * DataMember name, and most setters raise a changing and a changed notification around the store.
 * The constructor prepares the child lists and helper objects so callers can fill them at once.
 * Two computed properties, DocumentoInDivisa and IsDocumentoSplitPayment, derive their answers
 * from the Impostazioni settings, the dates and the currency fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(AnagraficaCliente))]
	[KnownType(typeof(AnagraficaFornitore))]
	[KnownType(typeof(AnagraficaCorrispettivi))]
	[KnownType(typeof(ImpostazioniContabili))]
	[KnownType(typeof(DatiParcelle))]
	public abstract partial class PrimaNotaEntity : DocumentoEntityBase
	{

		/// <summary>
		/// DataContractSerializer does not run constructors when it deserializes, so these defaults
		/// only apply to instances built with new; a deserialized entity holds whatever the payload
		/// carried, including null lists. RigheDefinizioneRateiRisconti, DatiFiscalitaAgevolata and
		/// CambioEDI are not assigned here and start as null.
		/// </summary>
		public PrimaNotaEntity()
		{
			this.ValoriOriginari = new ValoriOriginari();
			Impostazioni = new ImpostazioniContabili();
			this.ScadenzeApertura = new List<RigaScadenza>();
			this.ScadenzeChiusura = new List<RigaScadenza>();
			ScadenzaProvvigioniEDI = new List<RigaScadenzaProvvigione>();
			CausaleEDI = new CausaliContabili();
			MovimentiAnaliticiCDCDaCancellare = new List<int>();
			RiferimentoLinkMovSpeseCdcEntity = new RiferimentoLinkMovSpeseCdcEntity();
			RettificheBDGEconomico = new List<RigaCheckCapienza>();
		}

		/// <summary>
		/// With a bare DataMember the value is serialized under the property name, unlike the coded
		/// names used by most members of this class.
		/// </summary>
		[DataMember]
		public bool IgnoraWarningAnno
		{
			get { return mIgnoraWarningAnno; }
			set
			{
				// Notifications are raised only on a real change, with Changing before the store
				// and Changed after it, so handlers of the first event still see the old value.
				// Assigning the same value twice raises nothing the second time.
				if (mIgnoraWarningAnno != value)
				{
				this.RaiseNotifyPropertyChanging("IgnoraWarningAnno");
				mIgnoraWarningAnno = value;
				this.RaiseNotifyPropertyChanged("IgnoraWarningAnno");

				}
			}
		}



		private bool mIgnoraWarningAnno;

		/// <summary>
		/// The property name differs from the mapped column TipoDocumento, so queries against the
		/// table must use the column name.
		/// </summary>
		[EstroAF.NoTemplate]
		[DataMember(Name="T105")]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumentoCollegato
		{
			get { return mTipoDocumentoCollegato; }
			set
			{
				// Enum comparison is by underlying value, so two names sharing one value count as
				// no change.
				if (mTipoDocumentoCollegato != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
					mTipoDocumentoCollegato = value;
					this.RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
				}
			}
		}
		private TipologiaDocumento mTipoDocumentoCollegato;

		[EstroAF.NoTemplate]
		[DataMember(Name="T98")]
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


		private int mIdPrimaNota;
		[DataMember(Name="T99")]
		[Column(Name = "CodProprieta")]
		[Required(Title = "Proprietà")]
		public string Proprieta
		{
			get { return mProprieta; }
			set
			{
				// String inequality is ordinal and case-sensitive, so changing "abc" to "ABC"
				// raises both events, and so does changing null to an empty string.
				if (mProprieta != value)
				{
					this.RaiseNotifyPropertyChanging("Proprieta");
					mProprieta = value;
					this.RaiseNotifyPropertyChanged("Proprieta");
				}
			}
		}

		private string mProprieta;
		[DataMember(Name="T100")]
		[Column(Name = "CodCausale")]
		[Required(Title = "Causale Contabile")]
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

		private string mCausaleContabile;
		/// <summary>
		/// Overrides the base member, so code that reads DataRegistrazione through
		/// DocumentoEntityBase gets this backing field.
		/// </summary>
		[EstroAF.NoTemplate]
		[DataMember(Name="T101")]
		[Required(Title = "Data Registrazione")]
		[Column(Name = "DataRegistrazione")]
		public override DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				// DateTime equality compares ticks only and ignores Kind, so the same instant
				// given as Local and as Utc with equal ticks is not a change and raises nothing.
				if (mDataRegistrazione != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}


		private DateTime mDataRegistrazione;
		/// <summary>
		/// Required on a DateTime cannot see null, so any emptiness test has to look at the value
		/// itself, such as DateTime.MinValue.
		/// </summary>
		[DataMember(Name="T102")]
		[EstroAF.NoTemplate]
		[Column(Name = "DataCompetenza")]
		[Required(Title = "Data Competenza")]
		public DateTime DataCompetenzaContabile
		{
			get { return mDataCompetenzaContabile; }
			set
			{
				if (mDataCompetenzaContabile != value)
				{
					this.RaiseNotifyPropertyChanging("DataCompetenzaContabile");
					mDataCompetenzaContabile = value;
					this.RaiseNotifyPropertyChanged("DataCompetenzaContabile");
				}
			}
		}


		private DateTime mDataCompetenzaContabile;
		[DataMember(Name="T10")]
		[EstroAF.NoTemplate]
		[Column(Name = "DataDocumento")]
		public override DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set
			{
				if (mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}


		private DateTime mDataDocumento;
		[DataMember(Name="T11")]
		[EstroAF.NoTemplate]
		[Column(Name = "NumeroDocumento")]
		public override string NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				if (mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		private string mNumeroDocumento;
		/// <summary>
		/// Only derived types can write this auto-property, and writing it raises no change
		/// notification.
		/// </summary>
		[DataMember(Name="T12")]
		[Column(Name = "TipoRegIva")]
		public TipoRegistro TipoRegistroIva { get; protected set; }

		/// <summary>
		/// Unlike its neighbours, this setter does not compare first, so every assignment raises
		/// both events, even when the value is unchanged.
		/// </summary>
		[DataMember(Name="T13")]
		[Column(Name = "SezionaleIva")]
		[Required(Title = "Sezionale")]
		public string SezionaleIva
		{
			get { return mSezionaleIva; }
			set
			{
				this.RaiseNotifyPropertyChanging("SezionaleIva"); mSezionaleIva = value; this.RaiseNotifyPropertyChanged("SezionaleIva");
			}
		}

		private string mSezionaleIva;


		[DataMember(Name="T14")]
		[EstroAF.NoTemplate]
		[Column(Name = "Protocollo")]
		public override int Protocollo
		{
			get { return mProtocollo; }
			set
			{
				if (mProtocollo != value)
				{
					this.RaiseNotifyPropertyChanging("Protocollo");
					mProtocollo = value;
					this.RaiseNotifyPropertyChanged("Protocollo");
				}
			}
		}

		private int mProtocollo;
		[DataMember(Name="T15")]
		[EstroAF.NoTemplate]
		[Column(Name = "Riferimento")]
		public string Riferimento
		{
			get { return mRiferimento; }
			set
			{
				if (mRiferimento != value)
				{
					this.RaiseNotifyPropertyChanging("Riferimento");
					mRiferimento = value;
					this.RaiseNotifyPropertyChanged("Riferimento");
				}
			}
		}

		private string mRiferimento;
		/// <summary>
		/// The property, its backing field and its column have different names; the notification
		/// uses the property name, which is what bound views listen for.
		/// </summary>
		[DataMember(Name="T16")]
		[Column(Name = "Provvisoria")]
		public TipoPrimaNota TipoPrimaNotaProvvDefinitiva
		{
			get { return mProvvisoria; }
			set
			{
				if (mProvvisoria != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPrimaNotaProvvDefinitiva");
					mProvvisoria = value;
					this.RaiseNotifyPropertyChanged("TipoPrimaNotaProvvDefinitiva");
				}
			}
		}

		private TipoPrimaNota mProvvisoria;
		[DataMember(Name="T17")]
		[EstroAF.NoTemplate]
		[Column(Name = "Partita")]
		public string Partita
		{
			get { return mPartita; }
			set
			{
				if (mPartita != value)
				{
					this.RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					this.RaiseNotifyPropertyChanged("Partita");
				}
			}
		}


		private string mPartita;
		[DataMember(Name="T20")]
		[Column(Name = "CodPagamento")]
		public string CondizionePagamento
		{
			get { return mCondizionePagamento; }
			set
			{
				if (mCondizionePagamento != value)
				{
					this.RaiseNotifyPropertyChanging("CondizionePagamento");
					mCondizionePagamento = value;
					this.RaiseNotifyPropertyChanged("CondizionePagamento");
				}
			}
		}

		private string mCondizionePagamento;
		[DataMember(Name="T21")]
		[Column(Name = "CodDivisa")]
		[Required(Title = "Codice Divisa")]
		public string Divisa
		{
			get { return mDivisa; }
			set
			{
				if (mDivisa != value)
				{
					this.RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					this.RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}

		private string mDivisa;
		/// <summary>
		/// Decimal equality ignores scale, so setting 1.00 when the field holds 1.0 is treated as
		/// no change and raises nothing.
		/// </summary>
		[DataMember(Name="T22")]
		[Column(Name = "Fixing")]
		public decimal Fixing
		{
			get { return mFixing; }
			set
			{
				if (mFixing != value)
				{
					this.RaiseNotifyPropertyChanging("Fixing");
					mFixing = value;
					this.RaiseNotifyPropertyChanged("Fixing");
				}
			}
		}

		private decimal mFixing;
		[DataMember(Name="T24")]
		[Column(Name = "TotDocumento")]
		public decimal TotaleDocumento
		{
			get { return mTotaleDocumento; }
			set
			{
				if (mTotaleDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TotaleDocumento");
					mTotaleDocumento = value;
					this.RaiseNotifyPropertyChanged("TotaleDocumento");
				}
			}
		}

		private decimal mTotaleDocumento;
		[DataMember(Name="T26")]
		[Column(Name = "TotDocumentoVB")]
		public decimal TotaleDocumentoVB
		{
			get { return mTotaleDocumentoVB; }
			set
			{
				if (mTotaleDocumentoVB != value)
				{
					this.RaiseNotifyPropertyChanging("TotaleDocumentoVB");
					mTotaleDocumentoVB = value;
					this.RaiseNotifyPropertyChanged("TotaleDocumentoVB");
				}
			}
		}

		private decimal mTotaleDocumentoVB;
		[DataMember(Name="T29")]
		[Column(Name = "Commento")]
		public string Commento
		{
			get { return mCommento; }
			set
			{
				if (mCommento != value)
				{
					this.RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					this.RaiseNotifyPropertyChanged("Commento");
				}
			}
		}



		private string mCommento;
		[DataMember(Name="T38")]
		[Column(Name = "ScadenzeManuali")]
		public bool ScadenzeManuali
		{
			get { return mScadenzeManuali; }
			set
			{
				if (mScadenzeManuali != value)
				{
					this.RaiseNotifyPropertyChanging("ScadenzeManuali");
					mScadenzeManuali = value;
					this.RaiseNotifyPropertyChanged("ScadenzeManuali");
				}
			}
		}

		private bool mScadenzeManuali;
		[EstroAF.NoTemplate]
		[DataMember(Name="T45")]
		[Column(Name = "Automatica")]
		public bool Automatica
		{
			get { return mAutomatica; }
			set
			{
				if (mAutomatica != value)
				{
					this.RaiseNotifyPropertyChanging("Automatica");
					mAutomatica = value;
					this.RaiseNotifyPropertyChanged("Automatica");
				}
			}
		}

		private bool mAutomatica;
		[DataMember(Name="T46")]
		[Column(Name = "Rettifica")]
		public bool Rettifica
		{
			get { return mRettifica; }
			set
			{
				if (mRettifica != value)
				{
					this.RaiseNotifyPropertyChanging("Rettifica");
					mRettifica = value;
					this.RaiseNotifyPropertyChanged("Rettifica");
				}
			}
		}

		private bool mRettifica;
		[EstroAF.NoTemplate]
		[DataMember(Name="T51")]
		[Column(Name = "Infragruppo")]
		public bool Infragruppo
		{
			get { return mInfragruppo; }
			set
			{
				if (mInfragruppo != value)
				{
					this.RaiseNotifyPropertyChanging("Infragruppo");
					mInfragruppo = value;
					this.RaiseNotifyPropertyChanged("Infragruppo");
				}
			}
		}

		private bool mInfragruppo;
		[EstroAF.NoTemplate]
		[DataMember(Name="T59")]
		[Column(Name = "Anticipata")]
		public bool Anticipata
		{
			get { return mAnticipata; }
			set
			{
				if (mAnticipata != value)
				{
					this.RaiseNotifyPropertyChanging("Anticipata");
					mAnticipata = value;
					this.RaiseNotifyPropertyChanged("Anticipata");
				}
			}
		}

		private bool mAnticipata;

		[EstroAF.NoTemplate]
		[DataMember(Name="T63")]
		[Column(Name = "IdDoc")]
		public int IdDocumentoCollegato
		{
			get { return mIdDocumentoCollegato; }
			set
			{
				if (mIdDocumentoCollegato != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumentoCollegato");
					mIdDocumentoCollegato = value;
					this.RaiseNotifyPropertyChanged("IdDocumentoCollegato");
				}
			}
		}

		private int mIdDocumentoCollegato;
		[DataMember(Name="T114")]
		[Column(Name = "DataManualeCalcoloScadenze")]
		public DateTime DataManualeCalcoloScadenze
		{
			get { return mDataManualeCalcoloScadenze; }
			set
			{
				if (mDataManualeCalcoloScadenze != value)
				{
					this.RaiseNotifyPropertyChanging("DataManualeCalcoloScadenze");
					mDataManualeCalcoloScadenze = value;
					this.RaiseNotifyPropertyChanged("DataManualeCalcoloScadenze");
				}
			}
		}

		private DateTime mDataManualeCalcoloScadenze;
		[DataMember(Name="T130")]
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

		private string mCentroDiCosto;
		/// <summary>
		/// Same Column attribute as the others, written with its namespace prefix.
		/// </summary>
		[EstroAF.Column(Name = "CodSottoCDC")]
		[DataMember(Name="T131")]
		public string SottocentroDiCosto
		{
			get { return mSottocentroDiCosto; }
			set
			{
				if (mSottocentroDiCosto != value)
				{
					this.RaiseNotifyPropertyChanging("SottocentroDiCosto");
					mSottocentroDiCosto = value;
					this.RaiseNotifyPropertyChanged("SottocentroDiCosto");
				}
			}
		}

		private string mSottocentroDiCosto;

		/// <summary>
		/// Maps to the column ANADettaglio although the property is named DettagliCdc.
		/// </summary>
		[DataMember(Name="T135")]
		[Column(Name = "ANADettaglio")]
		public bool DettagliCdc
		{
			get { return mDettagliCdc; }
			set
			{
				if (mDettagliCdc != value)
				{
					this.RaiseNotifyPropertyChanging("DettagliCdc");
					mDettagliCdc = value;
					this.RaiseNotifyPropertyChanged("DettagliCdc");
				}
			}
		}

		private bool mDettagliCdc;
		[DataMember(Name="T132")]
		[Column(Name = "CodCausaleAnaCom")]
		public string CodCausaleCommessa
		{
			get { return mCodCausaleCommessa; }
			set
			{
				if (mCodCausaleCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("CodCausaleCommessa");
					mCodCausaleCommessa = value;
					this.RaiseNotifyPropertyChanged("CodCausaleCommessa");
				}
			}
		}

		private string mCodCausaleCommessa;
		[DataMember(Name="T133")]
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

		private string mCommessa;
		[DataMember(Name="T134")]
		[Column(Name = "CodSottocommessa")]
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


		private string mSottocommessa;
		[DataMember(Name="T138")]
		[EstroAF.Column(Name = "ChiusuraContabileAutomatica")]
		public bool ChiusuraContabileAutomatica
		{
			get { return mChiusuraContabileAutomatica; }
			set
			{
				if (mChiusuraContabileAutomatica != value)
				{
					this.RaiseNotifyPropertyChanging("ChiusuraContabileAutomatica");
					mChiusuraContabileAutomatica = value;
					this.RaiseNotifyPropertyChanged("ChiusuraContabileAutomatica");
				}
			}
		}

		private bool mChiusuraContabileAutomatica;
		[DataMember(Name="T160")]
		[Column(Name = "IdDistintaAnticipi")]
		[EstroAF.NoTemplate]
		public int IdDistintaAnticipi
		{
			get { return this.mIdDistintaAnticipi; }
			set
			{
				if (mIdDistintaAnticipi != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaAnticipi");
					mIdDistintaAnticipi = value;
					this.RaiseNotifyPropertyChanged("IdDistintaAnticipi");
				}
			}
		}

		private int mIdDistintaAnticipi;

		/// <summary>
		/// Serialized under its own name and plain, with no notification; CanCheckBudgetEconomici
		/// reads it.
		/// </summary>
		[DataMember]
		public bool DisabilitaControlloBDGEconomico { get; set; }
		/// <summary>
		/// Returns true only when the flag is off and the entity is not Deleted. For example, flag
		/// false with state Modified gives true, while flag false with state Deleted gives false.
		/// Virtual, so subclasses can narrow the test further.
		/// </summary>
		public virtual bool CanCheckBudgetEconomici()
		{
			return !DisabilitaControlloBDGEconomico && EntityState != CardEntityState.Deleted;
		}

		/// <summary>
		/// Created empty by the constructor.
		/// </summary>
		[DataMember]
		public List<Pellarex.Common.RigaCheckCapienza> RettificheBDGEconomico { get; set; }

		[DataMember]
		public bool GestioneAutomaticaDate { get; set; }
		/// <summary>
		/// Has no equality check and raises no notifications, so bindings are not told when the
		/// message list is replaced.
		/// </summary>
		[DataMember(Name="T64")]
		public EstroAF.MessageList MessaggioCambioFixing
		{
			get
			{
				return this.mMessaggioCambioFixing;
			}
			set
			{
				mMessaggioCambioFixing = value;
			}
		}

		private MessageList mMessaggioCambioFixing;



		public bool DocumentoInDivisa
		{
			get
			{
				// With DivisaSuRighe the currency is read from each accounting row instead of the
				// header Divisa.
				if (this.Impostazioni.DivisaSuRighe)
				{
					// FirstOrDefault(...) != null acts like Any: true as soon as one row's
					// CodiceDivisa differs from the user's base currency, and false when there are
					// no rows. DivisaBase is called again for each row checked.
					return this.GetRigheContabili<PrimaNotaRigaContabileBase>().FirstOrDefault(r => r.CodiceDivisa != CurrentUserContext.DivisaBase(UserContext.Current)) != null;
				}
				// With the setting off, only the header matters; a null Divisa differs from any
				// non-null base currency and so counts as foreign.
				return this.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);
			}
		}

		/// <summary>
		/// Decides in order: the company flag off gives false; a start date present but equal to
		/// the null-date sentinel gives true, meaning no start limit; a real start date is compared
		/// with the document date, or with the registration date when the document date is the null
		/// date; a missing start date gives false.
		/// </summary>
		public bool IsDocumentoSplitPayment
		{
			get
			{
				// The company-level switch overrides every date rule below.
				if (this.Impostazioni.AziendaSplitPayment == false)
					return false;

				if (this.Impostazioni.DataInizioSplitPayment != null)
				{
					// A sentinel start date means split payment applies to documents of any date.
					if (DBHelper.IsNullDate(this.Impostazioni.DataInizioSplitPayment))
					{
						return true;
					}
				}

				if (this.Impostazioni.DataInizioSplitPayment != null)
				{
					if (DBHelper.IsNullDate(Impostazioni.DataInizioSplitPayment) == false)
					{
						// Falls back to the registration date when the document carries no date of
						// its own.
						if (DBHelper.IsNullDate(DataDocumento))
						{
							// The comparison is inclusive, so a document on the start day itself
							// is split payment and one dated the day before is not.
							return this.DataRegistrazione >= this.Impostazioni.DataInizioSplitPayment;
						}
						else
						{
							return this.DataDocumento >= this.Impostazioni.DataInizioSplitPayment;
						}
					}
					else
					{
						return false;
					}
				}

				return false;
			}
		}

		[DataMember(Name="T65")]
		public bool ChiusuraRateInSospensione { get; set; }

		[DataMember(Name="T111")]
		public bool DaPresentazioneEffetti { get; set; }

		[DataMember(Name="T112")]
		public bool RiaperturaRateInSospensione { get; set; }

		/// <summary>
		/// The constructor gives it a fresh instance; deserialization replaces it with the
		/// payload's value.
		/// </summary>
		[DataMember(Name="T67")]
		public ValoriOriginari ValoriOriginari { get; set; }

		[DataMember(Name="T109")]
		public bool ChiusureCollegate { get; set; }

		[DataMember(Name="T110")]
		public bool NumeroDocumentoModificato { get; set; }

		/// <summary>
		/// Only derived types can assign the list, and it stays null until one of them does.
		/// </summary>
		[DataMember(Name = "T124")]
		public List<RigaDefinizioneRateiRisconti> RigheDefinizioneRateiRisconti { get; protected set; }

		/// <summary>
		/// Created empty by the constructor; callers add ids to it rather than replacing the list.
		/// </summary>
		[DataMember(Name = "T126")]
		public List<int> MovimentiAnaliticiCDCDaCancellare { get; protected set; }

		[DataMember(Name = "T128")]
		public int IdMovCommessaDaCancellare { get; set; }

		[DataMember(Name="T129")]
		public RiferimentoLinkMovSpeseCdcEntity RiferimentoLinkMovSpeseCdcEntity { get; set; }

		[DataMember(Name = "T137")]
		public int IdMovCdcDettagliDaCancellare { get; set; }

		[DataMember(Name="T139")]
		public bool PrimaNotaDaOrdine { get; set; }

		[DataMember]
		public bool MovimentiCDCGenerati { get; set; }

		[DataMember]
		public bool MovimentiComGenerati { get; set; }

		[DataMember]
		public int IdAnagraficaIntegrazioneSource { get; set; }

		[DataMember]
		public int IdScadenzaIntegrazioneSource { get; set; }

		[DataMember]
		public short TipoScadenzaIntegrazioneSource { get; set; }

		[DataMember]
		public DatiParcellaResult ResultDatiParcella { get; set; }

		[DataMember]
		public bool IsScadenzePregresseAutorizzazioni { get; set; }
		
		[DataMember]
		public decimal SogliaAutorizzazioneSingolaRata { get; set; }

		[DataMember]
		public bool FromGeneraProforma { get; set; }

		/// <summary>
		/// Every concrete subclass must supply how totals are computed; the flag is passed through
		/// as given.
		/// </summary>
		public abstract void CalcolaTotali(bool ancheBD);

		/// <summary>
		/// Every concrete subclass must supply how the analytic causale is set.
		/// </summary>
		public abstract void SetCausaleAnalitica();

		[DataMember]
		public InfoAnaliticaIntegrazioneSource InfoAnaliticaIntegrazioneSource { get; set; }

		[DataMember]
		public InfoAnaliticaCOMIntegrazioneSource InfoAnaliticaCOMIntegrazioneSource { get; set; }

		[DataMember]
		public bool RigaVerificataCancellata { get; set; }

		[DataMember(Name="T83")]
		public DatiFiscalitaAgevolata DatiFiscalitaAgevolata { get; protected set; }

		[DataMember(Name="T74")]
		public Cambio CambioEDI { get; protected set; }

		/// <summary>
		/// Created empty by the constructor; only derived types can replace the list.
		/// </summary>
		[DataMember(Name="T76")]
		public List<RigaScadenza> ScadenzeApertura { get; protected set; }

		/// <summary>
		/// The property and its backing field are both data members, so the same string is written
		/// twice, as T107 and under the field name, and a reader sets both from the payload.
		/// </summary>
		[DataMember(Name = "T107")]
		public string IdScadenzaRighe
		{
			get { return mIdScadenzaRighe; }
			set
			{
				mIdScadenzaRighe = value;
			}
		}

		[DataMember]
		private string mIdScadenzaRighe;
		[DataMember(Name = "T108")]
		public string PartitaRighe
		{
			get { return mPartitaRighe; }
			set
			{
				mPartitaRighe = value;
			}
		}

		[DataMember]
		private string mPartitaRighe;

		/// <summary>
		/// Only the property below is a data member here, so this string travels once, as T119.
		/// </summary>
		private string mCespitiRighe;

		[DataMember(Name = "T119")]
		public string CespitiRighe
		{
			get { return mCespitiRighe; }
			set
			{
				mCespitiRighe = value;
			}
		}

		/// <summary>
		/// Not a data member itself; the value is serialized through IdParcellaRighe as T121.
		/// </summary>
		private string mIdParcellaRighe;


		[DataMember(Name = "T121")]
		public string IdParcellaRighe
		{
			get { return mIdParcellaRighe; }
			set
			{
				mIdParcellaRighe = value;
			}
		}

		private string mTipoScadenzaCollegataRighe;

		private bool mDistintaCollegata;

		private string mIdFiscalitaRighe;

		private TipologiaDocumento mOldTipoDocumento;

		private decimal mTotaleDare;

		private decimal mTotaleAvere;

		private decimal mScostamento;

		private decimal mTotaleDareVB;

		private decimal mTotaleAvereVB;

		private decimal mScostamentoVB;

		private TipoPrimaNotaContabileDoc mTipoPrimaNotaContDoc;

		/// <summary>
		/// Protected, so subclasses can reach the settings object directly.
		/// </summary>
		protected ImpostazioniContabili mImpostazioni;

		/// <summary>
		/// Private but still serialized as T125, because DataContractSerializer includes private
		/// members marked DataMember; it has no property in this file and no notifications.
		/// </summary>
		[DataMember(Name="T125")]
		private ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mMovimentiAnaliticiCDC;
		/// <summary>
		/// Serialized as T127 through the private field alone.
		/// </summary>
		[DataMember(Name="T127")]
		private MovimentoAnaliticoCom mMovimentoAnaliticoCom;

		/// <summary>
		/// Serialized as T118; DatiParcelle is also a KnownType on the class so the serializer can
		/// resolve it.
		/// </summary>
		[DataMember(Name="T118")]
		private DatiParcelle mDatiParcelle;

		/// <summary>
		/// Serialized as T136 directly from the private field.
		/// </summary>
		[DataMember(Name = "T136")]
		private MovimentoAnaliticoCdc mMovimentoAnaliticoCdcDettagli;
	}//End Of Class
}//End Of Namespace
