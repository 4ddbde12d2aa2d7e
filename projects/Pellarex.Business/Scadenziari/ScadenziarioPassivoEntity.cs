/*
 * Holds the passivo schedule parameters. The constructor presets the supplier counterpart type
 * through its setter, the override fixes the report kind, and OnIsValid requires the end and
 * closing dates after the shared range check. Unlike the attivo entity it has no risk or effect
 * summary options, keeping only the company bank filter, its description and the notes flag.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
	/// <summary>
	/// Parametri per lo scadenziario passivo
	/// </summary>
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public class ScadenziarioPassivoEntity : ScadenziariCommonEntity
	{
		#region Constructors
		public ScadenziarioPassivoEntity()
		{
			// Fornitori
			TipoClienteFornitore = 2;
		}
		#endregion

		public override TipoStampaScadenziari TipoStampaScadenziari => TipoStampaScadenziari.ScadenziarioPassivo;

		#region Properties
		/// <summary>
		/// Starts at 0, the int default named by IgnoreIfDefault. The DataParameter points at
		/// IdBancaDitta in _RPTTMPEstratto with Equal.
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
		/// The base range check runs first, then a null RateAperteFinoAl and a null RateChiuseAl
		/// each add their own message.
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
