/*
 * Holds one record of prima-nota property settings as a serializable card entity: a flat set of
 * codes, flags and enum choices. Each value lives in a private field and is exposed through a
 * property that carries DataMember, for data-contract serialization, and a Column attribute naming
 * its storage column. Every property except CodiceEsercizio uses the same setter. When the
 * incoming value differs from the stored one, the setter calls RaiseNotifyPropertyChanging, writes
 * the field, then calls RaiseNotifyPropertyChanged, each time passing the property's own name. No
 * member reads another, so properties can be set in any order, and the class adds no validation
 * messages of its own.
 */
#region

using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Contabilita {
	/// <summary>
	/// The contract namespace is part of every serialized element name, so changing it stops data
	/// written under the old namespace from being read back into this type. Only members marked
	/// DataMember take part in serialization, which here means the public properties and not the
	/// private fields.
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class ProprietaPrimeNoteEntity : AbstractCardEntity {
		#region Variables

		/// <summary>
		/// Backing fields for the properties below. Each is written only inside its property
		/// setter, so assigning a field directly would skip both change notifications. Until set,
		/// strings are null, flags are false, enums hold their zero value and numbers are 0.
		/// </summary>
		private string                                              mProprieta;
		private CondizionePagamentoFE                               mCondizionePagamentoFE;
		private string                                              mDescrizione;
		/// <summary>
		/// Three independent slots of the same enum type, TipoDefaultContropartitaPercipiente,
		/// exposed as TipoContropartita, TipoContropartita2 and TipoContropartita3; none is derived
		/// from another.
		/// </summary>
		private TipoDefaultContropartitaPercipiente                 mTipoContropartita;
		private TipoDefaultContropartitaPercipiente                 mTipoContropartita2;
		private TipoDefaultContropartitaPercipiente                 mTipoContropartita3;
		private string                                              mContropartita;
		private bool                                                mDivisaSuRighe;
		private bool                                                mPredefinito;
		private bool                                                mNoCanc;
		private string                                              mSezionaleIva;
		private string                                              mPagamentoDefault;
		private bool                                                mFixingSuRighe;
		private bool                                                mEliminaRigheZero;
		private string                                              mCausaleFatturaIntra;
		private string                                              mCausaleNoteCreditoIntra;
		private string                                              mCausaleFatturaReverseCharge;
		private string                                              mCausaleNoteCreditoReverse;
		private string                                              mCausaleAutofattura;
		private string                                              mCausaleAutofatturaNC;
		private bool                                                mPrimaNotaDocumento;
		private bool                                                mDuplicaRateiRisconti;
		private bool                                                mDuplicaMovimentiAnaliticiCdc;
		private bool                                                mDuplicaMovimentiAnaliticiCom;
		private bool                                                mDuplicaFiscalita;
		private bool                                                mDuplicaIntrastat;
		private bool                                                mDuplicaScadenze;
		private bool                                                mDuplicaParcelle;
		/// <summary>
		/// Six sezionale codes, split by register and by the Definitivo/Provvisorio pair. They are
		/// plain strings with no cross-check between the pairs, so the entity accepts the same code
		/// in both or a code in only one.
		/// </summary>
		private string                                              mSezionaleIvaAcquistiDefinitivo;
		private string                                              mSezionaleIvaVenditeDefinitivo;
		private string                                              mSezionaleIvaCorrispettiviDefinitivo;
		private string                                              mSezionaleIvaAcquistiProvvisorio;
		private string                                              mSezionaleIvaVenditeProvvisorio;
		private string                                              mSezIvaCorrispettiviProvvisorio;
		private string                                              mSezionaleContabileDefinitivo;
		private string                                              mSezionaleContabileProvvisorio;
		private string                                              mSchemaImportazioneFileXls;
		private string                                              mCausaleAcquistoCespite;
		private string                                              mCausaleContributoConcedente;
		private string                                              mCausaleDurataConcessione;
		private string                                              mClasseCespite;
		/// <summary>
		/// These three fields back TipoContropartitaPercipiente, TipoContropartitaPercipiente2 and
		/// TipoContropartitaPercipiente3 and are typed TipoDefaultContropartitaContabile. The
		/// Percipiente enum type is the one used by TipoContropartita through TipoContropartita3.
		/// </summary>
		private TipoDefaultContropartitaContabile                   tipoContropartitaPercipient;
		private TipoDefaultContropartitaContabile                   tipoContropartitaPercipient2;
		private TipoDefaultContropartitaContabile                   tipoContropartitaPercipient3;
		private string                                              mContropartitaPercipiente;
		private string                                              mClasseDefaultMovimentiCDC;
		private string                                              mClasseDefaultMovimentiCom;
		private string                                              mCausaleAnaliticaCommessaDefault;
		private string                                              mCausaleAnaliticaCommessaDefaultVend;
		/// <summary>
		/// Stored as a plain int rather than an enum, so any value, including a negative one, is
		/// accepted; it is 0 until set.
		/// </summary>
		private int                                                 mTipoRigaAttivaEsclusa;
		private string                                              mClasseAutorizzazione;

		#endregion

		#region Constructor

		/// <summary>
		/// Leaves every field at its default. Data-contract deserialization does not run
		/// constructors, so any initialization added here would not apply to instances read back
		/// from a serialized stream.
		/// </summary>
		public ProprietaPrimeNoteEntity() {
		}

		#endregion

		#region Method

		/// <summary>
		/// Overrides the validation hook with an empty body, so this entity appends nothing to
		/// messageList. The Required attribute on Descrizione is not checked in this method.
		/// </summary>
		protected override void OnIsValid( MessageList messageList ) {
		}

		#endregion

		#region Properties

		/// <summary>
		/// The column name CodProprieta differs from the property name. Renaming the property
		/// leaves the stored column unchanged, while the notification name, taken from nameof,
		/// follows the rename.
		/// </summary>
		[DataMember]
		[Column( Name = "CodProprieta" )]
		public string Proprieta {
			get => mProprieta;
			set {
				// String != compares contents ordinally and case-sensitively. Reassigning an equal
				// string raises nothing, but changing only letter case, or switching between null
				// and an empty string, counts as a change and raises both notifications.
				if (mProprieta != value) {
					// Changing is raised before the write, so a handler reached from it that reads
					// Proprieta still sees the old value; Changed comes after the write. Every
					// setter below keeps this same order.
					this.RaiseNotifyPropertyChanging( nameof(Proprieta) );
					mProprieta = value;
					this.RaiseNotifyPropertyChanged( nameof(Proprieta) );
				}
			}
		}

		/// <summary>
		/// Property and enum type share the name CondizionePagamentoFE. The setter compares by
		/// underlying enum value, so two enum names mapped to the same number count as equal and
		/// raise nothing.
		/// </summary>
		[DataMember]
		[Column( Name = "CondizionePagamentoFE" )]
		public CondizionePagamentoFE CondizionePagamentoFE {
			get => mCondizionePagamentoFE;
			set {
				if (mCondizionePagamentoFE != value) {
					this.RaiseNotifyPropertyChanging( nameof(CondizionePagamentoFE) );
					mCondizionePagamentoFE = value;
					this.RaiseNotifyPropertyChanged( nameof(CondizionePagamentoFE) );
				}
			}
		}

		/// <summary>
		/// The Required attribute and its Title are only metadata on this property. The setter
		/// still accepts null or empty text and raises notifications as for any other string.
		/// </summary>
		[DataMember]
		[Required( Title = "Descrizione" )]
		[Column( Name = "Descrizione" )]
		public string Descrizione {
			get => mDescrizione;
			set {
				if (mDescrizione != value) {
					this.RaiseNotifyPropertyChanging( nameof(Descrizione) );
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged( nameof(Descrizione) );
				}
			}
		}

		/// <summary>
		/// First of three independent TipoDefaultContropartitaPercipiente choices. Because the
		/// setter compares by enum value, a cast number with no named member is stored without
		/// complaint.
		/// </summary>
		[DataMember]
		[Column( Name = "TipoContropartita" )]
		public TipoDefaultContropartitaPercipiente TipoContropartita {
			get => mTipoContropartita;
			set {
				if (mTipoContropartita != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoContropartita) );
					mTipoContropartita = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoContropartita) );
				}
			}
		}

		[DataMember]
		[Column( Name = "TipoContropartita2" )]
		public TipoDefaultContropartitaPercipiente TipoContropartita2 {
			get => mTipoContropartita2;
			set {
				if (mTipoContropartita2 != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoContropartita2) );
					mTipoContropartita2 = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoContropartita2) );
				}
			}
		}

		/// <summary>
		/// Third Percipiente-typed slot; setting it never changes TipoContropartita or
		/// TipoContropartita2.
		/// </summary>
		[DataMember]
		[Column( Name = "TipoContropartita3" )]
		public TipoDefaultContropartitaPercipiente TipoContropartita3 {
			get => mTipoContropartita3;
			set {
				if (mTipoContropartita3 != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoContropartita3) );
					mTipoContropartita3 = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoContropartita3) );
				}
			}
		}

		/// <summary>
		/// Maps to column CodContropartita. It is a free string code, not checked against the
		/// TipoContropartita values.
		/// </summary>
		[DataMember]
		[Column( Name = "CodContropartita" )]
		public string Contropartita {
			get => mContropartita;
			set {
				if (mContropartita != value) {
					this.RaiseNotifyPropertyChanging( nameof(Contropartita) );
					mContropartita = value;
					this.RaiseNotifyPropertyChanged( nameof(Contropartita) );
				}
			}
		}

		/// <summary>
		/// Bool flags such as this one raise notifications only when the value flips between true
		/// and false; setting true twice in a row raises a single Changing/Changed pair.
		/// </summary>
		[DataMember]
		[Column( Name = "DivisaSuRighe" )]
		public bool DivisaSuRighe {
			get => mDivisaSuRighe;
			set {
				if (mDivisaSuRighe != value) {
					this.RaiseNotifyPropertyChanging( nameof(DivisaSuRighe) );
					mDivisaSuRighe = value;
					this.RaiseNotifyPropertyChanged( nameof(DivisaSuRighe) );
				}
			}
		}

		/// <summary>
		/// Nothing in this class enforces that only one record carries Predefinito set to true; the
		/// setter just stores the flag.
		/// </summary>
		[DataMember]
		[Column( Name = "Predefinito" )]
		public bool Predefinito {
			get => mPredefinito;
			set {
				if (mPredefinito != value) {
					this.RaiseNotifyPropertyChanging( nameof(Predefinito) );
					mPredefinito = value;
					this.RaiseNotifyPropertyChanged( nameof(Predefinito) );
				}
			}
		}

		/// <summary>
		/// Stored flag only; this class refuses no operation when it is true.
		/// </summary>
		[DataMember]
		[Column( Name = "NoCanc" )]
		public bool NoCanc {
			get => mNoCanc;
			set {
				if (mNoCanc != value) {
					this.RaiseNotifyPropertyChanging( nameof(NoCanc) );
					mNoCanc = value;
					this.RaiseNotifyPropertyChanged( nameof(NoCanc) );
				}
			}
		}

		/// <summary>
		/// A single sezionale code kept alongside the six Definitivo/Provvisorio codes further
		/// down. The class never copies values between them.
		/// </summary>
		[DataMember]
		[Column( Name = "SezionaleIva" )]
		public string SezionaleIva {
			get => mSezionaleIva;
			set {
				if (mSezionaleIva != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleIva) );
					mSezionaleIva = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleIva) );
				}
			}
		}

		/// <summary>
		/// Maps to column CodPagamentoDefault, not PagamentoDefault.
		/// </summary>
		[DataMember]
		[Column( Name = "CodPagamentoDefault" )]
		public string PagamentoDefault {
			get => mPagamentoDefault;
			set {
				if (mPagamentoDefault != value) {
					this.RaiseNotifyPropertyChanging( nameof(PagamentoDefault) );
					mPagamentoDefault = value;
					this.RaiseNotifyPropertyChanged( nameof(PagamentoDefault) );
				}
			}
		}

		[DataMember]
		[Column( Name = "FixingSuRighe" )]
		public bool FixingSuRighe {
			get => mFixingSuRighe;
			set {
				if (mFixingSuRighe != value) {
					this.RaiseNotifyPropertyChanging( nameof(FixingSuRighe) );
					mFixingSuRighe = value;
					this.RaiseNotifyPropertyChanged( nameof(FixingSuRighe) );
				}
			}
		}

		/// <summary>
		/// Stored flag only; no rows are removed by this class.
		/// </summary>
		[DataMember]
		[Column( Name = "EliminaRigheZero" )]
		public bool EliminaRigheZero {
			get => mEliminaRigheZero;
			set {
				if (mEliminaRigheZero != value) {
					this.RaiseNotifyPropertyChanging( nameof(EliminaRigheZero) );
					mEliminaRigheZero = value;
					this.RaiseNotifyPropertyChanged( nameof(EliminaRigheZero) );
				}
			}
		}

		/// <summary>
		/// The four causale codes for intra and reverse-charge invoices and credit notes map to
		/// abbreviated columns: CodCausaleFattIntra, CodCausaleNoteIntra, CodCausaleFattReverse and
		/// CodCausaleNoteReverse. Property and column names therefore do not match one to one.
		/// </summary>
		[DataMember]
		[Column( Name = "CodCausaleFattIntra" )]
		public string CausaleFatturaIntra {
			get => mCausaleFatturaIntra;
			set {
				if (mCausaleFatturaIntra != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleFatturaIntra) );
					mCausaleFatturaIntra = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleFatturaIntra) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CodCausaleNoteIntra" )]
		public string CausaleNoteCreditoIntra {
			get => mCausaleNoteCreditoIntra;
			set {
				if (mCausaleNoteCreditoIntra != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleNoteCreditoIntra) );
					mCausaleNoteCreditoIntra = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleNoteCreditoIntra) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CodCausaleFattReverse" )]
		public string CausaleFatturaReverseCharge {
			get => mCausaleFatturaReverseCharge;
			set {
				if (mCausaleFatturaReverseCharge != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleFatturaReverseCharge) );
					mCausaleFatturaReverseCharge = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleFatturaReverseCharge) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CodCausaleNoteReverse" )]
		public string CausaleNoteCreditoReverse {
			get => mCausaleNoteCreditoReverse;
			set {
				if (mCausaleNoteCreditoReverse != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleNoteCreditoReverse) );
					mCausaleNoteCreditoReverse = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleNoteCreditoReverse) );
				}
			}
		}

		/// <summary>
		/// CausaleAutofattura and CausaleAutofatturaNC are separate codes; setting one never
		/// touches the other.
		/// </summary>
		[DataMember]
		[Column( Name = "CodCausaleAutofattura" )]
		public string CausaleAutofattura {
			get => mCausaleAutofattura;
			set {
				if (mCausaleAutofattura != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleAutofattura) );
					mCausaleAutofattura = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleAutofattura) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CodCausaleAutofatturaNC" )]
		public string CausaleAutofatturaNC {
			get => mCausaleAutofatturaNC;
			set {
				if (mCausaleAutofatturaNC != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleAutofatturaNC) );
					mCausaleAutofatturaNC = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleAutofatturaNC) );
				}
			}
		}

		/// <summary>
		/// Property PrimaNotaDocumento maps to the short column PNDocumento.
		/// </summary>
		[DataMember]
		[Column( Name = "PNDocumento" )]
		public bool PrimaNotaDocumento {
			get => mPrimaNotaDocumento;
			set {
				if (mPrimaNotaDocumento != value) {
					this.RaiseNotifyPropertyChanging( nameof(PrimaNotaDocumento) );
					mPrimaNotaDocumento = value;
					this.RaiseNotifyPropertyChanged( nameof(PrimaNotaDocumento) );
				}
			}
		}

		/// <summary>
		/// The seven Duplica flags from here to DuplicaParcelle are independent booleans. The class
		/// applies none of them; it only stores them and raises notifications.
		/// </summary>
		[DataMember]
		[Column( Name = "DuplicaRateiRisconti" )]
		public bool DuplicaRateiRisconti {
			get => mDuplicaRateiRisconti;
			set {
				if (mDuplicaRateiRisconti != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaRateiRisconti) );
					mDuplicaRateiRisconti = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaRateiRisconti) );
				}
			}
		}

		[DataMember]
		[Column( Name = "DuplicaMovimentiAnaliticiCdc" )]
		public bool DuplicaMovimentiAnaliticiCdc {
			get => mDuplicaMovimentiAnaliticiCdc;
			set {
				if (mDuplicaMovimentiAnaliticiCdc != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaMovimentiAnaliticiCdc) );
					mDuplicaMovimentiAnaliticiCdc = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaMovimentiAnaliticiCdc) );
				}
			}
		}

		[DataMember]
		[Column( Name = "DuplicaMovimentiAnaliticiCom" )]
		public bool DuplicaMovimentiAnaliticiCom {
			get => mDuplicaMovimentiAnaliticiCom;
			set {
				if (mDuplicaMovimentiAnaliticiCom != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaMovimentiAnaliticiCom) );
					mDuplicaMovimentiAnaliticiCom = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaMovimentiAnaliticiCom) );
				}
			}
		}

		[DataMember]
		[Column( Name = "DuplicaFiscalita" )]
		public bool DuplicaFiscalita {
			get => mDuplicaFiscalita;
			set {
				if (mDuplicaFiscalita != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaFiscalita) );
					mDuplicaFiscalita = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaFiscalita) );
				}
			}
		}

		[DataMember]
		[Column( Name = "DuplicaIntrastat" )]
		public bool DuplicaIntrastat {
			get => mDuplicaIntrastat;
			set {
				if (mDuplicaIntrastat != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaIntrastat) );
					mDuplicaIntrastat = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaIntrastat) );
				}
			}
		}

		[DataMember]
		[Column( Name = "DuplicaScadenze" )]
		public bool DuplicaScadenze {
			get => mDuplicaScadenze;
			set {
				if (mDuplicaScadenze != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaScadenze) );
					mDuplicaScadenze = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaScadenze) );
				}
			}
		}

		[DataMember]
		[Column( Name = "DuplicaParcelle" )]
		public bool DuplicaParcelle {
			get => mDuplicaParcelle;
			set {
				if (mDuplicaParcelle != value) {
					this.RaiseNotifyPropertyChanging( nameof(DuplicaParcelle) );
					mDuplicaParcelle = value;
					this.RaiseNotifyPropertyChanged( nameof(DuplicaParcelle) );
				}
			}
		}

		/// <summary>
		/// Sezionale properties map to abbreviated columns: SezIvaAcqDef, SezIvaVenDef,
		/// SezIvaCorrDef, SezIvaAcqProvv, SezIvaVenProvv, SezIvaCorrProvv, SezContDef and
		/// SezContProvv.
		/// </summary>
		[DataMember]
		[Column( Name = "SezIvaAcqDef" )]
		public string SezionaleIvaAcquistiDefinitivo {
			get => mSezionaleIvaAcquistiDefinitivo;
			set {
				if (mSezionaleIvaAcquistiDefinitivo != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleIvaAcquistiDefinitivo) );
					mSezionaleIvaAcquistiDefinitivo = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleIvaAcquistiDefinitivo) );
				}
			}
		}

		[DataMember]
		[Column( Name = "SezIvaVenDef" )]
		public string SezionaleIvaVenditeDefinitivo {
			get => mSezionaleIvaVenditeDefinitivo;
			set {
				if (mSezionaleIvaVenditeDefinitivo != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleIvaVenditeDefinitivo) );
					mSezionaleIvaVenditeDefinitivo = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleIvaVenditeDefinitivo) );
				}
			}
		}

		[DataMember]
		[Column( Name = "SezIvaCorrDef" )]
		public string SezionaleIvaCorrispettiviDefinitivo {
			get => mSezionaleIvaCorrispettiviDefinitivo;
			set {
				if (mSezionaleIvaCorrispettiviDefinitivo != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleIvaCorrispettiviDefinitivo) );
					mSezionaleIvaCorrispettiviDefinitivo = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleIvaCorrispettiviDefinitivo) );
				}
			}
		}

		[DataMember]
		[Column( Name = "SezIvaAcqProvv" )]
		public string SezionaleIvaAcquistiProvvisorio {
			get => mSezionaleIvaAcquistiProvvisorio;
			set {
				if (mSezionaleIvaAcquistiProvvisorio != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleIvaAcquistiProvvisorio) );
					mSezionaleIvaAcquistiProvvisorio = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleIvaAcquistiProvvisorio) );
				}
			}
		}

		[DataMember]
		[Column( Name = "SezIvaVenProvv" )]
		public string SezionaleIvaVenditeProvvisorio {
			get => mSezionaleIvaVenditeProvvisorio;
			set {
				if (mSezionaleIvaVenditeProvvisorio != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleIvaVenditeProvvisorio) );
					mSezionaleIvaVenditeProvvisorio = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleIvaVenditeProvvisorio) );
				}
			}
		}

		/// <summary>
		/// The property name keeps the short SezIva prefix, unlike its siblings. Bindings and
		/// nameof-based lookups must use SezIvaCorrispettiviProvvisorio exactly as written.
		/// </summary>
		[DataMember]
		[Column( Name = "SezIvaCorrProvv" )]
		public string SezIvaCorrispettiviProvvisorio {
			get => mSezIvaCorrispettiviProvvisorio;
			set {
				if (mSezIvaCorrispettiviProvvisorio != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezIvaCorrispettiviProvvisorio) );
					mSezIvaCorrispettiviProvvisorio = value;
					this.RaiseNotifyPropertyChanged( nameof(SezIvaCorrispettiviProvvisorio) );
				}
			}
		}

		[DataMember]
		[Column( Name = "SezContDef" )]
		public string SezionaleContabileDefinitivo {
			get => mSezionaleContabileDefinitivo;
			set {
				if (mSezionaleContabileDefinitivo != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleContabileDefinitivo) );
					mSezionaleContabileDefinitivo = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleContabileDefinitivo) );
				}
			}
		}

		[DataMember]
		[Column( Name = "SezContProvv" )]
		public string SezionaleContabileProvvisorio {
			get => mSezionaleContabileProvvisorio;
			set {
				if (mSezionaleContabileProvvisorio != value) {
					this.RaiseNotifyPropertyChanging( nameof(SezionaleContabileProvvisorio) );
					mSezionaleContabileProvvisorio = value;
					this.RaiseNotifyPropertyChanged( nameof(SezionaleContabileProvvisorio) );
				}
			}
		}

		/// <summary>
		/// Maps to column CodSchemaXls. It holds a code string only; no file is read here.
		/// </summary>
		[DataMember]
		[Column( Name = "CodSchemaXls" )]
		public string SchemaImportazioneFileXls {
			get => mSchemaImportazioneFileXls;
			set {
				if (mSchemaImportazioneFileXls != value) {
					this.RaiseNotifyPropertyChanging( nameof(SchemaImportazioneFileXls) );
					mSchemaImportazioneFileXls = value;
					this.RaiseNotifyPropertyChanged( nameof(SchemaImportazioneFileXls) );
				}
			}
		}

		/// <summary>
		/// The three cespite-related causali and ClasseCespite map to columns with the same names
		/// as their properties.
		/// </summary>
		[DataMember]
		[Column( Name = "CausaleAcquistoCespite" )]
		public string CausaleAcquistoCespite {
			get => mCausaleAcquistoCespite;
			set {
				if (mCausaleAcquistoCespite != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleAcquistoCespite) );
					mCausaleAcquistoCespite = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleAcquistoCespite) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CausaleContributoConcedente" )]
		public string CausaleContributoConcedente {
			get => mCausaleContributoConcedente;
			set {
				if (mCausaleContributoConcedente != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleContributoConcedente) );
					mCausaleContributoConcedente = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleContributoConcedente) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CausaleDurataConcessione" )]
		public string CausaleDurataConcessione {
			get => mCausaleDurataConcessione;
			set {
				if (mCausaleDurataConcessione != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleDurataConcessione) );
					mCausaleDurataConcessione = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleDurataConcessione) );
				}
			}
		}

		[DataMember]
		[Column( Name = "ClasseCespite" )]
		public string ClasseCespite {
			get => mClasseCespite;
			set {
				if (mClasseCespite != value) {
					this.RaiseNotifyPropertyChanging( nameof(ClasseCespite) );
					mClasseCespite = value;
					this.RaiseNotifyPropertyChanged( nameof(ClasseCespite) );
				}
			}
		}

		/// <summary>
		/// The type here is TipoDefaultContropartitaContabile although the property name ends in
		/// Percipiente, while TipoContropartita through TipoContropartita3 use
		/// TipoDefaultContropartitaPercipiente. Assignments must follow the declared types, not the
		/// names. This property is backed by tipoContropartitaPercipient.
		/// </summary>
		[DataMember]
		[Column( Name = "TipoContropartitaPercipiente" )]
		public TipoDefaultContropartitaContabile TipoContropartitaPercipiente {
			get => tipoContropartitaPercipient;
			set {
				if (tipoContropartitaPercipient != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoContropartitaPercipiente) );
					tipoContropartitaPercipient = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoContropartitaPercipiente) );
				}
			}
		}

		/// <summary>
		/// Second of the three Contabile-typed slots; it is independent of the first and third.
		/// </summary>
		[DataMember]
		[Column( Name = "TipoContropartitaPercipiente2" )]
		public TipoDefaultContropartitaContabile TipoContropartitaPercipiente2 {
			get => tipoContropartitaPercipient2;
			set {
				if (tipoContropartitaPercipient2 != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoContropartitaPercipiente2) );
					tipoContropartitaPercipient2 = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoContropartitaPercipiente2) );
				}
			}
		}

		[DataMember]
		[Column( Name = "TipoContropartitaPercipiente3" )]
		public TipoDefaultContropartitaContabile TipoContropartitaPercipiente3 {
			get => tipoContropartitaPercipient3;
			set {
				if (tipoContropartitaPercipient3 != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoContropartitaPercipiente3) );
					tipoContropartitaPercipient3 = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoContropartitaPercipiente3) );
				}
			}
		}

		/// <summary>
		/// Maps to column CodContropartitaPercipiente. It is a free code string, not checked
		/// against the three TipoContropartitaPercipiente values.
		/// </summary>
		[DataMember]
		[Column( Name = "CodContropartitaPercipiente" )]
		public string ContropartitaPercipiente {
			get => mContropartitaPercipiente;
			set {
				if (mContropartitaPercipiente != value) {
					this.RaiseNotifyPropertyChanging( nameof(ContropartitaPercipiente) );
					mContropartitaPercipiente = value;
					this.RaiseNotifyPropertyChanged( nameof(ContropartitaPercipiente) );
				}
			}
		}

		/// <summary>
		/// Default class codes for movements, one for CDC and one for Com, mapped to columns with
		/// the same names. Null or empty values are stored as given.
		/// </summary>
		[DataMember]
		[Column( Name = "ClasseDefaultMovimentiCDC" )]
		public string ClasseDefaultMovimentiCDC {
			get => mClasseDefaultMovimentiCDC;
			set {
				if (mClasseDefaultMovimentiCDC != value) {
					this.RaiseNotifyPropertyChanging( nameof(ClasseDefaultMovimentiCDC) );
					mClasseDefaultMovimentiCDC = value;
					this.RaiseNotifyPropertyChanged( nameof(ClasseDefaultMovimentiCDC) );
				}
			}
		}

		[DataMember]
		[Column( Name = "ClasseDefaultMovimentiCom" )]
		public string ClasseDefaultMovimentiCom {
			get => mClasseDefaultMovimentiCom;
			set {
				if (mClasseDefaultMovimentiCom != value) {
					this.RaiseNotifyPropertyChanging( nameof(ClasseDefaultMovimentiCom) );
					mClasseDefaultMovimentiCom = value;
					this.RaiseNotifyPropertyChanged( nameof(ClasseDefaultMovimentiCom) );
				}
			}
		}

		/// <summary>
		/// Two default analytic commessa causali, the second with the Vend suffix. They map to
		/// columns CodCausaleAnaComDefault and CodCausaleAnaComDefaultVend.
		/// </summary>
		[DataMember]
		[Column( Name = "CodCausaleAnaComDefault" )]
		public string CausaleAnaliticaCommessaDefault {
			get => mCausaleAnaliticaCommessaDefault;
			set {
				if (mCausaleAnaliticaCommessaDefault != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleAnaliticaCommessaDefault) );
					mCausaleAnaliticaCommessaDefault = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleAnaliticaCommessaDefault) );
				}
			}
		}

		[DataMember]
		[Column( Name = "CodCausaleAnaComDefaultVend" )]
		public string CausaleAnaliticaCommessaDefaultVend {
			get => mCausaleAnaliticaCommessaDefaultVend;
			set {
				if (mCausaleAnaliticaCommessaDefaultVend != value) {
					this.RaiseNotifyPropertyChanging( nameof(CausaleAnaliticaCommessaDefaultVend) );
					mCausaleAnaliticaCommessaDefaultVend = value;
					this.RaiseNotifyPropertyChanged( nameof(CausaleAnaliticaCommessaDefaultVend) );
				}
			}
		}

		/// <summary>
		/// The int comparison is by value. Setting 0 on a fresh instance raises no notification
		/// because 0 is already the default. Setting 3 and then 3 again raises exactly one
		/// Changing/Changed pair.
		/// </summary>
		[DataMember]
		[Column( Name = "TipoRigaAttivaEsclusa" )]
		public int TipoRigaAttivaEsclusa {
			get => mTipoRigaAttivaEsclusa;
			set {
				if (mTipoRigaAttivaEsclusa != value) {
					this.RaiseNotifyPropertyChanging( nameof(TipoRigaAttivaEsclusa) );
					mTipoRigaAttivaEsclusa = value;
					this.RaiseNotifyPropertyChanged( nameof(TipoRigaAttivaEsclusa) );
				}
			}
		}


		/// <summary>
		/// A stored code like the others; this class performs no authorization check with it.
		/// </summary>
		[DataMember]
		[Column( Name = "ClasseAutorizzazione" )]
		public string ClasseAutorizzazione {
			get => mClasseAutorizzazione;
			set {
				if (mClasseAutorizzazione != value) {
					this.RaiseNotifyPropertyChanging( nameof(ClasseAutorizzazione) );
					mClasseAutorizzazione = value;
					this.RaiseNotifyPropertyChanged( nameof(ClasseAutorizzazione) );
				}
			}
		}


		/// <summary>
		/// Unlike every other property, CodiceEsercizio is an auto-property. Setting it raises no
		/// change notifications, and it carries no Column attribute, though DataMember still
		/// includes it in serialization. Its short range is -32768 to 32767, and it defaults to 0.
		/// </summary>
		[DataMember]
		public short CodiceEsercizio { get; set; }

		#endregion
	}
}
