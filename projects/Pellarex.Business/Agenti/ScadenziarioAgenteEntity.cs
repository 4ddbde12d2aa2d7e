/*
 * Holds the input parameters of an agent's payment-schedule report as a data contract derived from
 * InvioMailBaseReportEntity. Its properties fall into three DataParameter groups. Formulas holds
 * NoSaldoProgressivo. LocationParameters holds the date limits, the customer, Partita, the
 * currency and ConsideraEffetti. RecordSelections holds the agent and the company bank, which
 * filter _RPTTMPEstratto with Equal. TipoPrimeNote, TipoStampa and TipologiePagamentoElenco have
 * no DataParameter. Every setter raises the changing and changed notifications only when the value
 * differs, and OnIsValid requires an end date for open instalments and checks the order of the two
 * ends.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Agenti
{
	// meta:resource:file=ScadenziarioAgenteEntity.resx
	/// <summary>Entity di business per la gestione dei dati richiesti in immissione nel report Elenco.</summary>
	/// <remarks>
	/// Sono presenti tutte le proprietà per impostare l'elenco di dati visualizzato. Sono presenti anche alcune informazioni descrittive
	/// del report.
	/// </remarks>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ScadenziarioAgenteEntity : InvioMailBaseReportEntity
    {
		/// <summary>
		/// Passed as the Formulas parameter NoSaldoProgressivo; like any bool it starts as false.
		/// </summary>
		private bool mNoSaldoProgressivo;
		/// <summary>Mai saldo progressivo nella stampa</summary>
		[DataMember]
		[DataParameter( Group = "Formulas", Name = "NoSaldoProgressivo")]
		public bool NoSaldoProgressivo
		{
			get
			{
				return this.mNoSaldoProgressivo;
			}
			set
			{
				if (this.mNoSaldoProgressivo != value)
				{
					RaiseNotifyPropertyChanging( "NoSaldoProgressivo" );
					this.mNoSaldoProgressivo = value;
					RaiseNotifyPropertyChanged( "NoSaldoProgressivo" );
				}
			}
		}

		/// <summary>
		/// RateAperteDal has no DynamicDate default, so it may stay unset, and OnIsValid then skips
		/// the ordering check for it.
		/// </summary>
		private DateTime mRateAperteDal;
		/// <summary>Data di inizio selezione delle rate aperte</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters",
            Name = "DataDal"
            )]
		public DateTime RateAperteDal
		{
			get
			{
				return this.mRateAperteDal;
			}
			set
			{
				if (this.mRateAperteDal != value)
				{
					RaiseNotifyPropertyChanging( "RateAperteDal" );
					this.mRateAperteDal = value;
					RaiseNotifyPropertyChanged( "RateAperteDal" );
				}
			}
		}

		/// <summary>
		/// The end of the open-instalment range gets a LastDayOfMonth DynamicDate default, and it
		/// is the one date that OnIsValid requires.
		/// </summary>
		private DateTime mRateAperteFinoAl;
		/// <summary>Data di fine selezione delle rate aperte</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters",
            Name = "DataAl"
            )]
		[DynamicDate( DefaultValue = DynamicDateValues.LastDayOfMonth )]
		public DateTime RateAperteFinoAl
		{
			get
			{
				return this.mRateAperteFinoAl;
			}
			set
			{
				if (this.mRateAperteFinoAl != value)
				{
					RaiseNotifyPropertyChanging( "RateAperteFinoAl" );
					this.mRateAperteFinoAl = value;
					RaiseNotifyPropertyChanged( "RateAperteFinoAl" );
				}
			}
		}
		/// <summary>
		/// Validazione aggiuntiva delle entità
		/// </summary>
		/// <param name="messageList"></param>
		protected override void OnIsValid( MessageList messageList )
		{
            base.OnIsValid(messageList);
			// These checks run after the base validation, and both can add a message in the same
			// call. Each MessageItem carries the text, -1, the name of the property it refers to
			// and MessageType.Error.
			if (DBHelper.IsNullDate( this.RateAperteFinoAl ))
			{
				messageList.Add(new MessageItem("Impostare la data di fine selezione", -1, "RateAperteFinoAl", MessageType.Error));
			}
			// The ordering check applies only when a start is given. With RateAperteDal on the
			// 10th and RateAperteFinoAl on the 5th of the same month, the error is added on
			// RateAperteDal. Equal dates pass because the test is strictly greater.
			if (!DBHelper.IsNullDate( this.RateAperteDal ) && this.RateAperteDal > this.RateAperteFinoAl)
			{
				messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione.", -1, "RateAperteDal", MessageType.Error));
			}
		}

		/// <summary>
		/// IdCliente is exposed under the parameter name IdAnagrafica, while the IdAnagrafica
		/// property below maps to IdAgente. A change to either Name has to keep this crossover in
		/// mind.
		/// </summary>
		private int mIdCliente;
		/// <summary>Cliente di selezione delle rate aperte</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
		public int IdCliente
		{
			get
			{
				return this.mIdCliente;
			}
			set
			{
				if (this.mIdCliente != value)
				{
					RaiseNotifyPropertyChanging( "IdCliente" );
					this.mIdCliente = value;
					RaiseNotifyPropertyChanged( "IdCliente" );
				}
			}
		}

		/// <summary>
		/// Overrides the base IdAnagrafica as the agent filter: an Equal selection on
		/// _RPTTMPEstratto.IdAgente with IgnoreIfDefault set.
		/// </summary>
		private int mIdAnagrafica;
		/// <summary>Agente di selezione delle rate aperte</summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections",
            Name = "IdAgente",
            TableName = "_RPTTMPEstratto",
            FieldName = "IdAgente",
            Operator = Operator.Equal,
            IgnoreIfDefault = true)]
		public override int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				if (this.mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging( "IdAnagrafica" );
					this.mIdAnagrafica = value;
					RaiseNotifyPropertyChanged( "IdAnagrafica" );
				}
			}
		}

		// meta:resource:property=TipoPrimeNote.displayname=stmPrimeNote_TipoPrimaNota
		private TipoPrimaNota mTipoPrimeNote;
		/// <summary>
		/// TipoPrimeNote and TipoStampa are enum choices without a DataParameter, so they declare
		/// no parameter of their own.
		/// </summary>
		[DataMember]
		public TipoPrimaNota TipoPrimeNote
		{
			get
			{
				return this.mTipoPrimeNote;
			}
			set
			{
				if (this.mTipoPrimeNote != value)
				{
					RaiseNotifyPropertyChanging( "TipoPrimeNote" );
					this.mTipoPrimeNote = value;
					RaiseNotifyPropertyChanged( "TipoPrimeNote" );
				}
			}
		}


        // meta:resource:property=TipoStampa.displayname=ContentMessage
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get
            {
                return this.mTipoStampa;
            }
            set
            {
                if (this.mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }
        private TipoStampaSinteticaDettagliata mTipoStampa;

		/// <summary>
		/// RateChiuseAl is a LocationParameters value named DataChiusuraAl, with no default and no
		/// check in OnIsValid.
		/// </summary>
		private DateTime mRateChiuseAl;
		/// <summary>Data limite di chiusura delle rate</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "DataChiusuraAl")]
		public DateTime RateChiuseAl
		{
			get
			{
				return this.mRateChiuseAl;
			}
			set
			{
				if (this.mRateChiuseAl != value)
				{
					RaiseNotifyPropertyChanging( "RateChiuseAl" );
					this.mRateChiuseAl = value;
					RaiseNotifyPropertyChanged( "RateChiuseAl" );
				}
			}
		}

        /// <summary>
        /// Items added to or removed from the current list do not pass through this setter, so the
        /// changing/changed pair here covers only replacing the list itself.
        /// </summary>
        private ObservableList<RigaTipologiaPagamento> mTipologiePagamentoElenco;
        [DataMember]
        public ObservableList<RigaTipologiaPagamento> TipologiePagamentoElenco
        {
            get
            {
                return mTipologiePagamentoElenco;
            }
            set
            {
                if (this.mTipologiePagamentoElenco != value)
                {
                    RaiseNotifyPropertyChanging("TipologiePagamentoElenco");
                    mTipologiePagamentoElenco = value;
                    RaiseNotifyPropertyChanged("TipologiePagamentoElenco");
                }
            }
        }

		private string mPartita;
		/// <summary>Partita di selezione delle rate aperte</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "Partita")]
		[StringLen( 26 )]
		public string Partita
		{
			get
			{
				return this.mPartita;
			}
			set
			{
				if (this.mPartita != value)
				{
					RaiseNotifyPropertyChanging( "Partita" );
					this.mPartita = value;
					RaiseNotifyPropertyChanged( "Partita" );
				}
			}
		}

		/// <summary>
		/// BancaDitta is the second RecordSelections filter on _RPTTMPEstratto, matched with Equal
		/// against IdBancaDitta and marked IgnoreIfDefault.
		/// </summary>
		private int mBancaDitta;
		/// <summary>Id della banca della ditta</summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections",
            Name = "IdBancaDitta",
            TableName = "_RPTTMPEstratto",
            FieldName = "IdBancaDitta",
            Operator = Operator.Equal,
            IgnoreIfDefault = true)]
		public int BancaDitta
		{
			get
			{
				return this.mBancaDitta;
			}
			set
			{
				if (this.mBancaDitta != value)
				{
					RaiseNotifyPropertyChanging( "BancaDitta" );
					this.mBancaDitta = value;
					RaiseNotifyPropertyChanged( "BancaDitta" );
				}
			}
		}

		/// <summary>
		/// A fully qualified enum from Pellarex.Scadenziari, passed as the LocationParameters value
		/// ConsideraEffetti.
		/// </summary>
		private Pellarex.Scadenziari.ConsideraEffetti mConsideraEffetti;
		/// <summary>Indica come devono essere considerati i titoli insoluti</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "ConsideraEffetti")]
		public Pellarex.Scadenziari.ConsideraEffetti ConsideraEffetti
		{
			get
			{
				return this.mConsideraEffetti;
			}
			set
			{
				if (this.mConsideraEffetti != value)
				{
					RaiseNotifyPropertyChanging( "ConsideraEffetti" );
					this.mConsideraEffetti = value;
					RaiseNotifyPropertyChanged( "ConsideraEffetti" );
				}
			}
		}

		/// <summary>
		/// Divisa is passed as CodDivisa and is limited by StringLen to 4 characters.
		/// </summary>
		private string mDivisa;
		/// <summary>Divisa di stampa</summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters", Name = "CodDivisa")]
		[StringLen( 4 )]
		public string Divisa
		{
			get
			{
				return this.mDivisa;
			}
			set
			{
				if (this.mDivisa != value)
				{
					RaiseNotifyPropertyChanging( "Divisa" );
					this.mDivisa = value;
					RaiseNotifyPropertyChanged( "Divisa" );
				}
			}
		}

	}
}
