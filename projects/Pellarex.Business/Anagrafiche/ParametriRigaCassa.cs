namespace Pellarex.Anagrafiche
{
	using Pellarex;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	
	
	/// <summary>
	/// One configuration row for a till. IdParametri is the key, and IdRiga allows more than one
	/// row for the same Workstation. DataMember gives no Name, so each serialized member name is
	/// the property name. Together with the namespace below, these names form the contract:
	/// renaming a property or changing the namespace stops data in one shape from being read by the
	/// other.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public sealed class ParametriRigaCassa : AbstractUpdatableEntity
	{
		
		#region Attributi "PROTECTED"
		/// <summary>
		/// Fields start at their CLR defaults: ints and enums at 0, strings at null. A new instance
		/// reports IdParametri 0, every register id 0 and every code null until a value is
		/// assigned. The enum fields hold the value 0 until set.
		/// </summary>
		private int mIdParametri;
		private int mIdRiga;
		private string mWorkstation;
		private ModelloCassa mModelloCassa;
		private PortaCOMCassa mPortaCOMCassa;
		private VelocitaCOMCassa mVelocitaCOMCassa;
		private TipoPagamentoCassa mTipoPagamentoContanti;
		private TipoPagamentoCassa mTipoPagamentoCartaCredito;
		private TipoPagamentoCassa mTipoPagamentoAssegno;
		private TipoPagamentoCassa mTipoPagamentoPOS;
		private TipoPagamentoCassa mTipoPagamentoNonRiscosso;
		private TipoPagamentoCassa mTipoPagamentoBuonoPasto;
		private string mCodDeposito;
		private string mCodDepositoCliente;
		private string mCodDepositoReso;
		private string mSezionaleIva;
		private string mIndirizzoIP;
		private string mPorta;
		private int mIdCassaContantiRegistratore;
		private int mIdCassaAssegnoRegistratore;
		private int mIdCassaCartaCreditoRegistratore;
		private int mIdCassaPOSRegistratore;
		private int mIdCassaBuonoPastoRegistratore;
		private int mIdCassaFattureRegistratore;
		private string mCassaContanti;
		private string mCassaAssegno;
		private string mCassaCartaDiCredito;
		private string mCassaPOS;
		private string mCassaBuonoPasto;
		private string mCassaFatture;
		#endregion
		
		#region Proprietą
		
		/// <summary>
		/// Pk di questa tabella.
		/// </summary>
		[DataMember]
		[Column(Name="IdParametri")]
		public int IdParametri
		{
			get{ return mIdParametri;}
			set{ 
				// Every setter in this class follows the same pattern. When the new value equals
				// the current one, nothing is stored and nothing is raised, so listeners see only
				// real changes.
				if (mIdParametri != value)
				{
					// Changing is raised while the field still holds the old value, and Changed is
					// raised after the store. A handler on Changing reads the previous value
					// through the getter, and a handler on Changed reads the new one. Keep this
					// order in any property added here.
					this.RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
					this.RaiseNotifyPropertyChanged("IdParametri");
				}
			}
		}
		/// <summary>
		/// IdRiga, progressivo che permette di gestire piů configurazioni per la stessa workstation (default 0) da 0 a 99
		/// </summary>
		[DataMember]
		[Column(Name="IdRiga")]
		public int IdRiga
		{
			get{ return mIdRiga;}
			set{ 
				// This setter does not check the 0 to 99 range given in the summary; any int is
				// stored and notified.
				if (mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		/// <summary>
		/// Workstation (o alias IP) a cui sono associati con questi parametri
		/// </summary>
		[DataMember]
		[Column(Name="Workstation")]
		public string Workstation
		{
			get{ return mWorkstation;}
			set{ 
				// For strings the != operator compares content, not reference, so assigning an
				// equal string built elsewhere raises nothing. Null and the empty string count as
				// different values, so switching between them stores the new value and raises both
				// notifications.
				if (mWorkstation != value)
				{
					this.RaiseNotifyPropertyChanging("Workstation");
					mWorkstation = value;
					this.RaiseNotifyPropertyChanged("Workstation");
				}
			}
		}
		/// <summary>
		/// Numero di stampanti scontrini da utilizzare.
		/// </summary>
		[DataMember]
		[Column(Name="ModelloCassa")]
		public ModelloCassa ModelloCassa
		{
			get{ return mModelloCassa;}
			set{ 
				// Enum comparison works on the underlying integer. A number cast to the enum type
				// is stored and notified like any named member, whether or not a member has that
				// value.
				if (mModelloCassa != value)
				{
					this.RaiseNotifyPropertyChanging("ModelloCassa");
					mModelloCassa = value;
					this.RaiseNotifyPropertyChanged("ModelloCassa");
				}
			}
		}
		/// <summary>
		/// Porta COM a cui č collegata la stampante.
		/// </summary>
		[DataMember]
		[Column(Name="PortaCOMCassa")]
		public PortaCOMCassa PortaCOMCassa
		{
			get{ return mPortaCOMCassa;}
			set{ 
				if (mPortaCOMCassa != value)
				{
					this.RaiseNotifyPropertyChanging("PortaCOMCassa");
					mPortaCOMCassa = value;
					this.RaiseNotifyPropertyChanged("PortaCOMCassa");
				}
			}
		}
		/// <summary>
		/// Velocitą porta COM a cui č collegata la stampante.
		/// </summary>
		[DataMember]
		[Column(Name="VelocitaCOMCassa")]
		public VelocitaCOMCassa VelocitaCOMCassa
		{
			get{ return mVelocitaCOMCassa;}
			set{ 
				if (mVelocitaCOMCassa != value)
				{
					this.RaiseNotifyPropertyChanging("VelocitaCOMCassa");
					mVelocitaCOMCassa = value;
					this.RaiseNotifyPropertyChanged("VelocitaCOMCassa");
				}
			}
		}
		/// <summary>
		/// Tipo di stampante associato al tipo di pagamento contanti
		/// </summary>
		[DataMember]
		[Column(Name="TipoPagamentoContanti")]
		public TipoPagamentoCassa TipoPagamentoContanti
		{
			get{ return mTipoPagamentoContanti;}
			set{ 
				if (mTipoPagamentoContanti != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPagamentoContanti");
					mTipoPagamentoContanti = value;
					this.RaiseNotifyPropertyChanged("TipoPagamentoContanti");
				}
			}
		}
		/// <summary>
		/// Tipo di stampante associato al tipo di pagamento carta di credito
		/// </summary>
		[DataMember]
		[Column(Name="TipoPagamentoCartaCredito")]
		public TipoPagamentoCassa TipoPagamentoCartaCredito
		{
			get{ return mTipoPagamentoCartaCredito;}
			set{ 
				if (mTipoPagamentoCartaCredito != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPagamentoCartaCredito");
					mTipoPagamentoCartaCredito = value;
					this.RaiseNotifyPropertyChanged("TipoPagamentoCartaCredito");
				}
			}
		}
		/// <summary>
		/// Tipo di stampante associato al tipo di pagamento assegno
		/// </summary>
		[DataMember]
		[Column(Name="TipoPagamentoAssegno")]
		public TipoPagamentoCassa TipoPagamentoAssegno
		{
			get{ return mTipoPagamentoAssegno;}
			set{ 
				if (mTipoPagamentoAssegno != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPagamentoAssegno");
					mTipoPagamentoAssegno = value;
					this.RaiseNotifyPropertyChanged("TipoPagamentoAssegno");
				}
			}
		}
		/// <summary>
		/// Tipo di stampante associato al tipo di pagamento POS
		/// </summary>
		[DataMember]
		[Column(Name="TipoPagamentoPOS")]
		public TipoPagamentoCassa TipoPagamentoPOS
		{
			get{ return mTipoPagamentoPOS;}
			set{ 
				if (mTipoPagamentoPOS != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPagamentoPOS");
					mTipoPagamentoPOS = value;
					this.RaiseNotifyPropertyChanged("TipoPagamentoPOS");
				}
			}
		}
		/// <summary>
		/// Tipo di stampante associato al tipo di pagamento non riscosso
		/// </summary>
		[DataMember]
		[Column(Name="TipoPagamentoNonRiscosso")]
		public TipoPagamentoCassa TipoPagamentoNonRiscosso
		{
			get{ return mTipoPagamentoNonRiscosso;}
			set{ 
				if (mTipoPagamentoNonRiscosso != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPagamentoNonRiscosso");
					mTipoPagamentoNonRiscosso = value;
					this.RaiseNotifyPropertyChanged("TipoPagamentoNonRiscosso");
				}
			}
		}
		/// <summary>
		/// Tipo di stampante associato al tipo di pagamento buono pasto
		/// </summary>
		[DataMember]
		[Column(Name="TipoPagamentoBuonoPasto")]
		public TipoPagamentoCassa TipoPagamentoBuonoPasto
		{
			get{ return mTipoPagamentoBuonoPasto;}
			set{ 
				if (mTipoPagamentoBuonoPasto != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPagamentoBuonoPasto");
					mTipoPagamentoBuonoPasto = value;
					this.RaiseNotifyPropertyChanged("TipoPagamentoBuonoPasto");
				}
			}
		}
		/// <summary>
		/// Deposito da associare agli scarichi di cassa (movmag interni)
		/// </summary>
		[DataMember]
		[Column(Name="CodDeposito")]
		public string CodDeposito
		{
			get{ return mCodDeposito;}
			set{ 
				if (mCodDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("CodDeposito");
					mCodDeposito = value;
					this.RaiseNotifyPropertyChanged("CodDeposito");
				}
			}
		}
		/// <summary>
		/// Deposito da movimentare con la vendita di cassa
		/// </summary>
		[DataMember]
		[Column(Name="CodDepositoCliente")]
		public string CodDepositoCliente
		{
			get{ return mCodDepositoCliente;}
			set{ 
				if (mCodDepositoCliente != value)
				{
					this.RaiseNotifyPropertyChanging("CodDepositoCliente");
					mCodDepositoCliente = value;
					this.RaiseNotifyPropertyChanged("CodDepositoCliente");
				}
			}
		}
		/// <summary>
		/// Deposito da movimentare con il reso di cassa
		/// </summary>
		[DataMember]
		[Column(Name="CodDepositoReso")]
		public string CodDepositoReso
		{
			get{ return mCodDepositoReso;}
			set{ 
				if (mCodDepositoReso != value)
				{
					this.RaiseNotifyPropertyChanging("CodDepositoReso");
					mCodDepositoReso = value;
					this.RaiseNotifyPropertyChanged("CodDepositoReso");
				}
			}
		}
		/// <summary>
		/// Sezionale da associare ai movimenti di cassa
		/// </summary>
		[DataMember]
		[Column(Name="SezionaleIva")]
		public string SezionaleIva
		{
			get{ return mSezionaleIva;}
			set{ 
				if (mSezionaleIva != value)
				{
					this.RaiseNotifyPropertyChanging("SezionaleIva");
					mSezionaleIva = value;
					this.RaiseNotifyPropertyChanged("SezionaleIva");
				}
			}
		}
		/// <summary>
		/// Indirizzo IP del registratore di cassa (solo se utilizzato nuovo modello PuntoCassa)
		/// </summary>
		[DataMember]
		[Column(Name="IndirizzoIP")]
		public string IndirizzoIP
		{
			get{ return mIndirizzoIP;}
			set{ 
				// The address is kept as free text. It is not parsed or checked here, so any
				// string, including null, is stored.
				if (mIndirizzoIP != value)
				{
					this.RaiseNotifyPropertyChanging("IndirizzoIP");
					mIndirizzoIP = value;
					this.RaiseNotifyPropertyChanged("IndirizzoIP");
				}
			}
		}
		/// <summary>
		/// Porta del registratore di cassa (solo se utilizzato nuovo modello PuntoCassa)
		/// </summary>
		[DataMember]
		[Column(Name="Porta")]
		public string Porta
		{
			get{ return mPorta;}
			set{ 
				// The port is stored as text, not as a number. Code that needs a numeric port must
				// convert it and handle null, empty or non-numeric values itself.
				if (mPorta != value)
				{
					this.RaiseNotifyPropertyChanging("Porta");
					mPorta = value;
					this.RaiseNotifyPropertyChanged("Porta");
				}
			}
		}
		/// <summary>
		/// Identificativo Registratore Di Cassa Associato Al Tipo Pagamento Contanti
		/// </summary>
		[DataMember]
		[Column(Name="IdCassaContantiRegistratore")]
		public int IdCassaContantiRegistratore
		{
			get{ return mIdCassaContantiRegistratore;}
			set{ 
				// Register ids are plain ints with 0 as the starting value. Because the setter
				// compares values, assigning 0 to a new instance stores nothing and raises no
				// notification.
				if (mIdCassaContantiRegistratore != value)
				{
					this.RaiseNotifyPropertyChanging("IdCassaContantiRegistratore");
					mIdCassaContantiRegistratore = value;
					this.RaiseNotifyPropertyChanged("IdCassaContantiRegistratore");
				}
			}
		}
		/// <summary>
		/// Identificativo Registratore Di Cassa Associato Al Tipo Pagamento Assegni
		/// </summary>
		[DataMember]
		[Column(Name="IdCassaAssegnoRegistratore")]
		public int IdCassaAssegnoRegistratore
		{
			get{ return mIdCassaAssegnoRegistratore;}
			set{ 
				if (mIdCassaAssegnoRegistratore != value)
				{
					this.RaiseNotifyPropertyChanging("IdCassaAssegnoRegistratore");
					mIdCassaAssegnoRegistratore = value;
					this.RaiseNotifyPropertyChanged("IdCassaAssegnoRegistratore");
				}
			}
		}
		/// <summary>
		/// Identificativo Registratore Di Cassa Associato Al Tipo Pagamento Carta Di Credito
		/// </summary>
		[DataMember]
		[Column(Name="IdCassaCartaCreditoRegistratore")]
		public int IdCassaCartaCreditoRegistratore
		{
			get{ return mIdCassaCartaCreditoRegistratore;}
			set{ 
				if (mIdCassaCartaCreditoRegistratore != value)
				{
					this.RaiseNotifyPropertyChanging("IdCassaCartaCreditoRegistratore");
					mIdCassaCartaCreditoRegistratore = value;
					this.RaiseNotifyPropertyChanged("IdCassaCartaCreditoRegistratore");
				}
			}
		}
		/// <summary>
		/// Identificativo Registratore Di Cassa Associato Al Tipo Pagamento POS
		/// </summary>
		[DataMember]
		[Column(Name="IdCassaPOSRegistratore")]
		public int IdCassaPOSRegistratore
		{
			get{ return mIdCassaPOSRegistratore;}
			set{ 
				if (mIdCassaPOSRegistratore != value)
				{
					this.RaiseNotifyPropertyChanging("IdCassaPOSRegistratore");
					mIdCassaPOSRegistratore = value;
					this.RaiseNotifyPropertyChanged("IdCassaPOSRegistratore");
				}
			}
		}
		/// <summary>
		/// Identificativo Registratore Di Cassa Associato Al Tipo Pagamento Buoni Pasto
		/// </summary>
		[DataMember]
		[Column(Name="IdCassaBuonoPastoRegistratore")]
		public int IdCassaBuonoPastoRegistratore
		{
			get{ return mIdCassaBuonoPastoRegistratore;}
			set{ 
				if (mIdCassaBuonoPastoRegistratore != value)
				{
					this.RaiseNotifyPropertyChanging("IdCassaBuonoPastoRegistratore");
					mIdCassaBuonoPastoRegistratore = value;
					this.RaiseNotifyPropertyChanged("IdCassaBuonoPastoRegistratore");
				}
			}
		}
		/// <summary>
		/// Identificativo Registratore Di Cassa Associato A Tipo Pagamento Fatture
		/// </summary>
		[DataMember]
		[Column(Name="IdCassaFattureRegistratore")]
		public int IdCassaFattureRegistratore
		{
			get{ return mIdCassaFattureRegistratore;}
			set{ 
				if (mIdCassaFattureRegistratore != value)
				{
					this.RaiseNotifyPropertyChanging("IdCassaFattureRegistratore");
					mIdCassaFattureRegistratore = value;
					this.RaiseNotifyPropertyChanged("IdCassaFattureRegistratore");
				}
			}
		}
		/// <summary>
		/// Cassa Da Utilizzare Nel PuntoCassa Per Il Registratore Di Cassa Associato Al Tipo Pagamento Contanti.
		/// </summary>
		[DataMember]
		[Column(Name="CassaContanti")]
		public string CassaContanti
		{
			get{ return mCassaContanti;}
			set{ 
				// The summaries pair each Cassa string with the IdCassa register id of the same
				// payment type. The two are separate properties with separate notifications, so
				// code that changes one of a pair must set the other itself.
				if (mCassaContanti != value)
				{
					this.RaiseNotifyPropertyChanging("CassaContanti");
					mCassaContanti = value;
					this.RaiseNotifyPropertyChanged("CassaContanti");
				}
			}
		}
		/// <summary>
		/// Cassa Da Utilizzare Nel PuntoCassa Per Il Registratore Di Cassa Associato Al Tipo Pagamento Assegno.
		/// </summary>
		[DataMember]
		[Column(Name="CassaAssegno")]
		public string CassaAssegno
		{
			get{ return mCassaAssegno;}
			set{ 
				if (mCassaAssegno != value)
				{
					this.RaiseNotifyPropertyChanging("CassaAssegno");
					mCassaAssegno = value;
					this.RaiseNotifyPropertyChanged("CassaAssegno");
				}
			}
		}
		/// <summary>
		/// Cassa Da Utilizzare Nel PuntoCassa Per Il Registratore Di Cassa Associato Al Tipo Pagamento Carta Di Credito.
		/// </summary>
		[DataMember]
		[Column(Name="CassaCartaDiCredito")]
		public string CassaCartaDiCredito
		{
			get{ return mCassaCartaDiCredito;}
			set{ 
				if (mCassaCartaDiCredito != value)
				{
					this.RaiseNotifyPropertyChanging("CassaCartaDiCredito");
					mCassaCartaDiCredito = value;
					this.RaiseNotifyPropertyChanged("CassaCartaDiCredito");
				}
			}
		}
		/// <summary>
		/// Cassa Da Utilizzare Nel PuntoCassa Per Il Registratore Di Cassa Associato Al Tipo Pagamento POS.
		/// </summary>
		[DataMember]
		[Column(Name="CassaPOS")]
		public string CassaPOS
		{
			get{ return mCassaPOS;}
			set{ 
				if (mCassaPOS != value)
				{
					this.RaiseNotifyPropertyChanging("CassaPOS");
					mCassaPOS = value;
					this.RaiseNotifyPropertyChanged("CassaPOS");
				}
			}
		}
		/// <summary>
		/// Cassa Da Utilizzare Nel PuntoCassa Per Il Registratore Di Cassa Associato Al Tipo Pagamento Buoni Pasto.
		/// </summary>
		[DataMember]
		[Column(Name="CassaBuonoPasto")]
		public string CassaBuonoPasto
		{
			get{ return mCassaBuonoPasto;}
			set{ 
				if (mCassaBuonoPasto != value)
				{
					this.RaiseNotifyPropertyChanging("CassaBuonoPasto");
					mCassaBuonoPasto = value;
					this.RaiseNotifyPropertyChanged("CassaBuonoPasto");
				}
			}
		}
		/// <summary>
		/// Cassa Da Utilizzare Nel PuntoCassa Per Il Registratore Di Cassa Associato Al Tipo Pagamento Fatture.
		/// </summary>
		[DataMember]
		[Column(Name="CassaFatture")]
		public string CassaFatture
		{
			get{ return mCassaFatture;}
			set{ 
				if (mCassaFatture != value)
				{
					this.RaiseNotifyPropertyChanging("CassaFatture");
					mCassaFatture = value;
					this.RaiseNotifyPropertyChanged("CassaFatture");
				}
			}
		}
		#endregion
	}
}
