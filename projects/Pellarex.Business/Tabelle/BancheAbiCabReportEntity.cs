/*
 * Report parameter entity for the bank ABI/CAB table STDABICAB. It offers five filters: Abi, Cab,
 * Citta, Indirizzo and Descrizione. All of them go into the "RecordSelections" group with
 * Operator.In and IgnoreIfDefault set, and each maps from the input property of the same name.
 * Setters raise PropertyChanging and PropertyChanged only when the stored value changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class BancheAbiCabReportEntity : InvioMailBaseReportEntity
	{
		#region Constructors
		public BancheAbiCabReportEntity()
			: base()
		{

		}

		#endregion

		#region DataMember

		private string mAbi;

		/// <summary>
		/// Filters column CodAbi using the In operator, not a range as in the other report
		/// entities.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "CodAbi", TableName = "STDABICAB", Operator = EstroAF.Operator.In, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "Abi")]
		public string Abi
		{
			get { return mAbi; }
			set
			{
				if (mAbi != value)
				{
					RaiseNotifyPropertyChanging("Abi");
					mAbi = value;
					RaiseNotifyPropertyChanged("Abi");
				}
			}
		}

		private string mCab;

		/// <summary>
		/// Filters column CodCab using the In operator. Its DataParameter settings match those on
		/// Abi.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "CodCab", TableName = "STDABICAB", Operator = EstroAF.Operator.In, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "Cab")]
		public string Cab
		{
			get { return mCab; }
			set
			{
				if (mCab != value)
				{
					RaiseNotifyPropertyChanging("Cab");
					mCab = value;
					RaiseNotifyPropertyChanged("Cab");
				}
			}
		}

		private string mCitta;

		/// <summary>
		/// Filters column Citta. RicercaAbicabParamEntity has a Citta property with the same name.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "Citta", TableName = "STDABICAB", Operator = EstroAF.Operator.In, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "Citta")]
		public string Citta
		{
			get { return mCitta; }
			set
			{
				if (mCitta != value)
				{
					RaiseNotifyPropertyChanging("Citta");
					mCitta = value;
					RaiseNotifyPropertyChanged("Citta");
				}
			}
		}

		private string mIndirizzo;

		/// <summary>
		/// Filters column Indirizzo using the same In, IgnoreIfDefault settings.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "Indirizzo", TableName = "STDABICAB", Operator = EstroAF.Operator.In, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "Indirizzo")]
		public string Indirizzo
		{
			get { return mIndirizzo; }
			set
			{
				if (mIndirizzo != value)
				{
					RaiseNotifyPropertyChanging("Indirizzo");
					mIndirizzo = value;
					RaiseNotifyPropertyChanged("Indirizzo");
				}
			}
		}

		private string mDescrizione;

		/// <summary>
		/// Filters column Descrizione. It completes the set of five STDABICAB filters.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "Descrizione", TableName = "STDABICAB", Operator = EstroAF.Operator.In, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		#endregion

	}
}
