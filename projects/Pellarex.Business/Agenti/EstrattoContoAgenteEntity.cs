/*
 * Holds the selection parameters for an agent's statement-of-account report. Each property is a
 * field-backed value that raises change notifications. DataParameter attributes bind most
 * properties to named report parameters in the LocationParameters, RecordSelections or Formulas
 * groups. TipoPrimeNote, TipoStampa, TipologiePagamento and TipoAnalisi carry only DataMember.
 * FetchReportSource picks the rate or the partite report layout from TipoAnalisi, and OnIsValid
 * checks the date range before the report can be considered valid.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Scadenziari;
using System.Runtime.Serialization;
using System.ComponentModel;
using Pellarex.Enum;


namespace Pellarex.Agenti
{
    /// <summary>
    /// EstrattoContoAgenteEntity.
    /// Estratto conto di un Agente selezionato
    /// Stampato il legate alle rate
    /// </summary>
    /// <!-- PropertyGroup Default -->
    /// <!-- PropertyGroup IdAnagrafica -->
    /// <!-- PropertyGroup Data -->
    /// <!-- PropertyGroup TipoPrimeNote -->
    /// <!-- PropertyGroup TipoStampa -->
    /// <!-- PropertyGroup Annotazioni -->
    /// <!-- PropertyGroup RateChiuseAl -->
    /// <!-- PropertyGroup TipologiePagamento -->
    /// <!-- PropertyGroup PartitaFormulas -->
    /// <!-- PropertyGroup Analisi -->
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class EstrattoContoAgenteEntity:InvioMailBaseReportEntity 
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public EstrattoContoAgenteEntity()
		{}

		#region Property

		// <!-- PropertyDebug -->
		private DateTime mRateAperteDal;
		/// <summary>
		/// RateAperteDal.
		/// </summary>
		/// <value>The RateAperteDal.</value>
		/// <!-- PropertyGroup Default -->
		[DataParameter(Group = "LocationParameters", Name = "DataDal")]
		[DataMember]
		public DateTime RateAperteDal
		{
			// Start of the open-instalment range, sent as DataDal. It may be left as a null date,
			// in which case OnIsValid skips the ordering check.
			get { return mRateAperteDal; }
			set
			{
				// Every setter in this class uses the same guard, so assigning the current value
				// raises no notifications.
				if (mRateAperteDal != value)
				{
					// Changing is raised before the field is written and Changed after it, so a
					// Changing listener still reads the old value through the getter.
					RaiseNotifyPropertyChanging("RateAperteDal");
					mRateAperteDal = value;
					RaiseNotifyPropertyChanged("RateAperteDal");
				}
			}
		}

		// <!-- PropertyDebug -->
		private DateTime mRateAperteFinoAl;
		/// <summary>
		/// RateAperteFinoAl.
		/// </summary>
		/// <value>The RateAperteFinoAl.</value>
		/// <!-- PropertyGroup Default -->
		[DataParameter(Group = "LocationParameters", Name = "DataAl")]
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
		public DateTime RateAperteFinoAl
		{
			// Required end of the range, sent as DataAl. OnIsValid reports an error on this
			// property when it holds a null date.
			get { return mRateAperteFinoAl; }
			set
			{
				if (mRateAperteFinoAl != value)
				{
					RaiseNotifyPropertyChanging("RateAperteFinoAl");
					mRateAperteFinoAl = value;
					RaiseNotifyPropertyChanged("RateAperteFinoAl");
				}
			}
		}

		// <!-- PropertyDebug -->
		private int mIdCliente;
		/// <summary>
		/// IdCliente.
		/// </summary>
		/// <value>The IdCliente.</value>
		/// <!-- PropertyGroup Default -->
		[DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
		[DataMember]
		public int IdCliente
		{
			// This value is sent under the report parameter name IdAnagrafica, while the
			// IdAnagrafica property below is sent as IdAgente.
			get { return mIdCliente; }
			set
			{
				if (mIdCliente != value)
				{
					RaiseNotifyPropertyChanging("IdCliente");
					mIdCliente = value;
					RaiseNotifyPropertyChanged("IdCliente");
				}
			}
		}
		// <!-- PropertyDebug -->
		private int mIdAnagrafica;
		/// <summary>
		/// IdAnagrafica.
		/// </summary>
		/// <value>The IdAnagrafica.</value>
		/// <!-- PropertyGroup IdAnagrafica -->
		[DataParameter(Group = "RecordSelections", Name = "IdAgente", TableName = "_RPTTMPEstratto", FieldName = "IdAgente", Operator = Operator.Equal, IgnoreIfDefault = true)]
		[DataMember]
		public override int IdAnagrafica
		{
			// This override is bound as an equality filter on IdAgente of _RPTTMPEstratto and is
			// flagged IgnoreIfDefault. The int default is 0.
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		// <!-- PropertyDebug -->
		private TipoPrimaNota mTipoPrimeNote;
		/// <summary>
		/// PrimeNote.
		/// </summary>
		/// <value>The PrimeNote.</value>
		/// <!-- PropertyGroup TipoPrimeNote -->
		[DataMember]
		public TipoPrimaNota TipoPrimeNote
		{
			// This property has no DataParameter, so no report parameter is bound to it by
			// attribute; it is only a serialized data member.
			get { return mTipoPrimeNote; }
			set
			{
				if (mTipoPrimeNote != value)
				{
					RaiseNotifyPropertyChanging("TipoPrimeNote");
					mTipoPrimeNote = value;
					RaiseNotifyPropertyChanged("TipoPrimeNote");
				}
			}
		}

		// <!-- PropertyDebug -->
		private TipoStampaSinteticaDettagliata mTipoStampa;
		/// <summary>
		/// TipoStampa.
		/// </summary>
		/// <value>The TipoStampa.</value>
		/// <!-- PropertyGroup TipoStampa -->
		[DataMember]
		public TipoStampaSinteticaDettagliata TipoStampa
		{
			// Like TipoPrimeNote, this property carries only DataMember and is bound to no report
			// parameter.
			get { return mTipoStampa; }
			set
			{
				if (mTipoStampa != value)
				{
					RaiseNotifyPropertyChanging("TipoStampa");
					mTipoStampa = value;
					RaiseNotifyPropertyChanged("TipoStampa");
				}
			}
		}

		// <!-- PropertyDebug -->
		private bool mAnnotazioni;
		/// <summary>
		/// Annotazioni.
		/// </summary>
		/// <value>The Annotazioni.</value>
		/// <!-- PropertyGroup Annotazioni -->
		[DataParameter(Group = "Formulas", Name = "Annotazioni")]
		[DataMember]
		public bool Annotazioni
		{
			// This is the only property sent in the Formulas group rather than LocationParameters.
			get { return mAnnotazioni; }
			set
			{
				if (mAnnotazioni != value)
				{
					RaiseNotifyPropertyChanging("Annotazioni");
					mAnnotazioni = value;
					RaiseNotifyPropertyChanged("Annotazioni");
				}
			}
		}

		// <!-- PropertyDebug -->
		private DateTime mRateChiuseAl;
		/// <summary>
		/// RateChiuseAl.
		/// </summary>
		/// <value>The RateChiuseAl.</value>
		/// <!-- PropertyGroup RateChiuseAl -->
		[DataParameter(Group = "LocationParameters", Name = "DataChiusuraAl")]
		[DataMember]
		public DateTime RateChiuseAl
		{
			// Sent as DataChiusuraAl. OnIsValid does not check this date.
			get { return mRateChiuseAl; }
			set
			{
				if (mRateChiuseAl != value)
				{
					RaiseNotifyPropertyChanging("RateChiuseAl");
					mRateChiuseAl = value;
					RaiseNotifyPropertyChanged("RateChiuseAl");
				}
			}
		}
		// <!-- PropertyDebug -->
		private int mTipologiePagamento;
		/// <summary>
		/// TipologiePagamento.
		/// </summary>
		/// <value>The TipologiePagamento.</value>
		/// <!-- PropertyGroup TipologiePagamento -->
		[DataMember]
		public int TipologiePagamento
		{
			// This property carries only DataMember and is bound to no report parameter.
			get { return mTipologiePagamento; }
			set
			{
				if (mTipologiePagamento != value)
				{
					RaiseNotifyPropertyChanging("TipologiePagamento");
					mTipologiePagamento = value;
					RaiseNotifyPropertyChanged("TipologiePagamento");
				}
			}
		}

		// <!-- PropertyDebug -->
		private string mPartita;
		/// <summary>
		/// PartitaFormulas.
		/// </summary>
		/// <value>The PartitaFormulas.</value>
		/// <!-- PropertyGroup PartitaFormulas -->
		[DataParameter(Group = "LocationParameters", Name = "Partita")]
		[StringLen(26)]
		[DataMember]
		public string Partita
		{
			// The setter accepts null. String != compares by value, so assigning an equal string
			// raises no notifications. StringLen marks 26 characters.
			get { return mPartita; }
			set
			{
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");
					mPartita = value;
					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		// <!-- PropertyDebug -->
		private TipoAnalisiSituazione mTipoAnalisi;
		/// <summary>
		/// TipoAnalisi.
		/// </summary>
		/// <value>The TipoAnalisi.</value>
		/// <!-- PropertyGroup Analisi -->
		[DataMember]
		public TipoAnalisiSituazione TipoAnalisi
		{
			// FetchReportSource reads this value to choose the report layout.
			get { return mTipoAnalisi; }
			set
			{
				if (mTipoAnalisi != value)
				{
					RaiseNotifyPropertyChanging("TipoAnalisi");
					mTipoAnalisi = value;
					RaiseNotifyPropertyChanged("TipoAnalisi");
				}
			}
		}

		// <!-- PropertyDebug -->
		private ConsideraEffetti mConsideraEffetti;
		/// <summary>
		/// ConsideraEffetti.
		/// </summary>
		/// <value>The ConsideraEffetti.</value>
		/// <!-- PropertyGroup Analisi -->
		[DataParameter(Group = "LocationParameters", Name = "ConsideraEffetti")]
		[DataMember]
		public ConsideraEffetti ConsideraEffetti
		{
			// Sent as the ConsideraEffetti location parameter.
			get { return mConsideraEffetti; }
			set
			{
				if (mConsideraEffetti != value)
				{
					RaiseNotifyPropertyChanging("ConsideraEffetti");
					mConsideraEffetti = value;
					RaiseNotifyPropertyChanged("ConsideraEffetti");
				}
			}
		}

		protected override void FetchReportSource(string propertyName)
		{
			// Only these two property names trigger a layout change. Changes to dates, ids or any
			// other property leave the selected report as it is.
			if (propertyName == "ReportSources" || propertyName == "TipoAnalisi")
			{
				// Only Rate selects the rate layout. Partite, or any other integer cast to the
				// enum, falls through to EstrattoContoAgentePartite.
				if (TipoAnalisi == TipoAnalisiSituazione.Rate)
				{
					ReportSources.SelectedItem = ReportSources["EstrattoContoAgenteRate"];
				}
				else
				{
					ReportSources.SelectedItem = ReportSources["EstrattoContoAgentePartite"];
				}
			}
		}

		protected override void OnIsValid(MessageList messageList)
		{
			// The base checks run first, so their messages precede the date errors in the list.
			base.OnIsValid(messageList);
			// A null end date is an error attached to RateAperteFinoAl; the start date may stay
			// empty.
			if (DBHelper.IsNullDate(RateAperteFinoAl))
				messageList.Add(new MessageItem("Impostare la data di fine selezione", -1, "RateAperteFinoAl", MessageType.Error));
			// The comparison is strict, so equal start and end dates pass. For example, a start on
			// the 10th and an end on the 1st adds an error on RateAperteDal. Both date errors can
			// be added in the same call.
			if (!DBHelper.IsNullDate(RateAperteDal) && RateAperteDal > RateAperteFinoAl)
				messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione.", -1, "RateAperteDal", MessageType.Error));
		}
		// <!-- PropertyDebug -->
		private string mDivisa;
		/// <summary>
		/// Divisa.
		/// </summary>
		/// <value>The Divisa.</value>
		[DataParameter(Group = "LocationParameters", Name = "CodDivisa")]
		[StringLen(4)]
		[DataMember]
		public string Divisa
		{
			// Sent as CodDivisa. StringLen marks 4 characters, and, as with Partita, null is
			// accepted.
			get { return mDivisa; }
			set
			{
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");
					mDivisa = value;
					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Rate is 0, so a newly constructed entity has TipoAnalisi equal to Rate and FetchReportSource
	/// selects the rate layout until the value is changed.
	/// </summary>
	public enum TipoAnalisiSituazione
	{
		Rate = 0, Partite = 1
	}
}
