/*
 * Holds the parameters of the attivo schedule. The constructor presets the customer counterpart
 * type through its setter, the override fixes the report kind, and OnIsValid requires the end and
 * closing dates on top of the shared range check. Its properties add risk, company bank, effect
 * summary and notes options, each raising change notifications only on a real change.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Parametri per lo scadenziario attivo
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class ScadenziarioAttivoEntity : ScadenziariCommonEntity
	{
		#region Constructors
		public ScadenziarioAttivoEntity()
		{
			// Clienti
			TipoClienteFornitore = 1;
		}
		#endregion

		public override TipoStampaScadenziari TipoStampaScadenziari => TipoStampaScadenziari.ScadenziarioAttivo;

		#region Properties
		private Boolean mValutaRischio;
		[DataMember]
		public bool ValutaRischio
		{
			get { return mValutaRischio; }
			set
			{
				if (mValutaRischio != value)
				{
					RaiseNotifyPropertyChanging(nameof(ValutaRischio));
					mValutaRischio = value;
					RaiseNotifyPropertyChanged(nameof(ValutaRischio));
				}
			}
		}

		/// <summary>
		/// Unlike DataRischio on EstrattoClientiEntity, this one carries a DynamicDate default of
		/// TodayAddYear1.
		/// </summary>
		private DateTime mDataRischio;
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.TodayAddYear1)]
		public DateTime DataRischio
		{
			get { return mDataRischio; }
			set
			{
				if (mDataRischio != value)
				{
					RaiseNotifyPropertyChanging(nameof(DataRischio));
					mDataRischio = value;
					RaiseNotifyPropertyChanged(nameof(DataRischio));
				}
			}
		}

		/// <summary>
		/// Starts at 0, the int default that the IgnoreIfDefault flag refers to. Its
		/// RecordSelections DataParameter names field IdBancaDitta of _RPTTMPEstratto with the
		/// Equal operator.
		/// </summary>
		private int mBancaDitta;
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "_RPTTMPEstratto", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public int BancaDitta
		{
			get { return mBancaDitta; }
			set
			{
				if (mBancaDitta != value)
				{
					RaiseNotifyPropertyChanging(nameof(BancaDitta));
					mBancaDitta = value;
					RaiseNotifyPropertyChanged(nameof(BancaDitta));
				}
			}
		}

		private bool mRiepilogoEffetti;
		[DataMember]
		public bool RiepilogoEffetti
		{
			get { return mRiepilogoEffetti; }
			set
			{
				if (mRiepilogoEffetti != value)
				{
					RaiseNotifyPropertyChanging(nameof(RiepilogoEffetti));
					mRiepilogoEffetti = value;
					RaiseNotifyPropertyChanged(nameof(RiepilogoEffetti));
				}
			}
		}

		private bool mStampaAnnotazioni;
		[DataMember]
		public bool StampaAnnotazioni
		{
			get { return mStampaAnnotazioni; }
			set
			{
				if (mStampaAnnotazioni != value)
				{
					RaiseNotifyPropertyChanging(nameof(StampaAnnotazioni));
					mStampaAnnotazioni = value;
					RaiseNotifyPropertyChanged(nameof(StampaAnnotazioni));
				}
			}
		}

		/// <summary>
		/// Text kept beside BancaDitta; nothing in this class fills it from the bank id.
		/// </summary>
		private String mDescrizioneBanca;
		[DataMember]
		public String DescrizioneBanca
		{
			get { return mDescrizioneBanca; }
			set
			{
				if (mDescrizioneBanca != value)
				{
					RaiseNotifyPropertyChanging(nameof(DescrizioneBanca));
					mDescrizioneBanca = value;
					RaiseNotifyPropertyChanged(nameof(DescrizioneBanca));
				}
			}
		}
		#endregion

		/// <summary>
		/// After the base range check, each missing date adds its own message keyed on that
		/// property, so a form with both dates empty gets two messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
			// Controlli delle date Dal Al obbligatorie
			if (Pellarex.EstroAF.DBHelper.IsNullDate(RateAperteFinoAl))
			{
				messageList.Add(new MessageItem("Impostare la data di fine elaborazione.", -1, nameof(RateAperteFinoAl)));
			}
			if (Pellarex.EstroAF.DBHelper.IsNullDate(RateChiuseAl))
			{
				messageList.Add(new MessageItem("Impostare la data di Considera Chiusure Fino Al", -1, nameof(RateChiuseAl)));
			}
		}

	}
}
