/*
 * Carries the criteria, the target state and the selection set for a bulk change of offer states,
 * as a view entity that is serialized and observed through change notifications. Every setter
 * compares the new value with the stored one and, only when they differ, raises the changing
 * notification, stores the value, then raises the changed notification, so assigning the same
 * value is silent. Properties tagged DataParameter with Group LeggiOfferte feed that read as named
 * parameters over the given field. The number range, the new state, the selection table and Leads
 * are not in that group.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.entities.example/entity")]
	public class ManutenzioneStatoOfferteEntity : AbstractActionViewEntity
	{
		/// <summary>
		/// The override adds no messages, so this entity contributes no checks of its own to
		/// validation.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{

		}

		/// <summary>
		/// Leads has neither DataMember nor DataParameter, so it is left out of the serialized
		/// contract and out of the LeggiOfferte parameters.
		/// </summary>
		private Boolean mLeads;
		public Boolean Leads
		{
			get
			{
				return mLeads;
			}
			set
			{
				if (mLeads != value)
				{
					RaiseNotifyPropertyChanging("Leads");
					mLeads = value;
					RaiseNotifyPropertyChanged("Leads");
				}
			}
		}

		private int mIdAnagrafica;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "IdAnagrafica", Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;

			}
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

		/// <summary>
		/// This property and AllaDataDocumento bind to the same field, DataDocumento, and differ
		/// only by parameter Name, forming a from/to range. The two DataFineVal properties below
		/// pair up the same way.
		/// </summary>
		private DateTime mDallaDataDocumento;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "DataDocumento", Name = "DallaDataDocumento")]
		public DateTime DallaDataDocumento
		{
			get
			{
				return mDallaDataDocumento;

			}
			set
			{
				if (mDallaDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DallaDataDocumento");
					mDallaDataDocumento = value;
					RaiseNotifyPropertyChanged("DallaDataDocumento");
				}
			}
		}

		private DateTime mAllaDataDocumento;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "DataDocumento", Name = "AllaDataDocumento")]
		public DateTime AllaDataDocumento
		{
			get
			{
				return mAllaDataDocumento;

			}
			set
			{
				if (mAllaDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("AllaDataDocumento");
					mAllaDataDocumento = value;
					RaiseNotifyPropertyChanged("AllaDataDocumento");
				}
			}
		}

		private DateTime mDallaDataFineValidita;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "DataFineVal", Name = "DallaDataFineValidita")]
		public DateTime DallaDataFineValidita
		{
			get
			{
				return mDallaDataFineValidita;

			}
			set
			{
				if (mDallaDataFineValidita != value)
				{
					RaiseNotifyPropertyChanging("DallaDataFineValidita");
					mDallaDataFineValidita = value;
					RaiseNotifyPropertyChanged("DallaDataFineValidita");
				}
			}
		}

		private DateTime mAllaDataFineValidita;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "DataFineVal", Name = "AllaDataFineValidita")]
		public DateTime AllaDataFineValidita
		{
			get
			{
				return mAllaDataFineValidita;

			}
			set
			{
				if (mAllaDataFineValidita != value)
				{
					RaiseNotifyPropertyChanging("AllaDataFineValidita");
					mAllaDataFineValidita = value;
					RaiseNotifyPropertyChanged("AllaDataFineValidita");
				}
			}
		}
		/// <summary>
		/// The parameter is named IdStatoOfferta while notifications use the property name
		/// StatoOfferta, so binding and change events go by different names.
		/// </summary>
		private int mStatoOfferta;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "IdStatoOfferta", Name = "IdStatoOfferta")]
		public int StatoOfferta
		{
			get
			{
				return mStatoOfferta;

			}
			set
			{
				if (mStatoOfferta != value)
				{
					RaiseNotifyPropertyChanging("StatoOfferta");
					mStatoOfferta = value;
					RaiseNotifyPropertyChanged("StatoOfferta");
				}
			}
		}

		/// <summary>
		/// The two number bounds carry StringLen(20) but no DataParameter, so these attributes do
		/// not pass them to LeggiOfferte.
		/// </summary>
		private string mDalNumeroDocumento;
		[DataMember]
		[StringLen(20)]
		public string DalNumeroDocumento
		{
			get
			{
				return mDalNumeroDocumento;
			}
			set
			{
				if (mDalNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("DalNumeroDocumento");
					mDalNumeroDocumento = value;
					RaiseNotifyPropertyChanged("DalNumeroDocumento");
				}
			}
		}

		private string mAlNumeroDocumento;
		[DataMember]
		[StringLen(20)]
		public string AlNumeroDocumento
		{
			get
			{
				return mAlNumeroDocumento;
			}
			set
			{
				if (mAlNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("AlNumeroDocumento");
					mAlNumeroDocumento = value;
					RaiseNotifyPropertyChanged("AlNumeroDocumento");
				}
			}
		}

		private string mClasseOfferta;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "CodClasseOfferta", Name = "CodClasseOfferta")]
		public string ClasseOfferta
		{
			get
			{
				return mClasseOfferta;
			}
			set
			{
				if (mClasseOfferta != value)
				{
					RaiseNotifyPropertyChanging("ClasseOfferta");
					mClasseOfferta = value;
					RaiseNotifyPropertyChanged("ClasseOfferta");
				}
			}
		}

		/// <summary>
		/// The parameter Name StatoChiusura differs from the property name, and change events are
		/// raised as StatoDocumento.
		/// </summary>
		private StatoChiusuraDocumento mStatoDocumento;
		[DataMember]
		[DataParameter(Group = "LeggiOfferte", FieldName = "StatoChiusura", Name = "StatoChiusura")]
		public StatoChiusuraDocumento StatoDocumento
		{
			get
			{
				return mStatoDocumento;
			}
			set
			{
				if (mStatoDocumento != value)
				{
					RaiseNotifyPropertyChanging("StatoDocumento");
					mStatoDocumento = value;
					RaiseNotifyPropertyChanged("StatoDocumento");
				}
			}
		}

		/// <summary>
		/// Unlike the current-state filter, the target state has no DataParameter and is only
		/// serialized.
		/// </summary>
		private int mNuovoStatoOfferta;
		[DataMember]
		public int NuovoStatoOfferta
		{
			get
			{
				return mNuovoStatoOfferta;
			}
			set
			{
				if (mNuovoStatoOfferta != value)
				{
					RaiseNotifyPropertyChanging("NuovoStatoOfferta");
					mNuovoStatoOfferta = value;
					RaiseNotifyPropertyChanged("NuovoStatoOfferta");
				}
			}
		}

		/// <summary>
		/// The setter compares with != on TempTable, so what counts as a change depends on how that
		/// type defines equality.
		/// </summary>
		private TempTable mSelezioneOfferte;
		[DataMember]
		public TempTable SelezioneOfferte
		{
			get
			{
				return mSelezioneOfferte;
			}
			set
			{
				if (mSelezioneOfferte != value)
				{
					RaiseNotifyPropertyChanging("SelezioneOfferte");
					mSelezioneOfferte = value;
					RaiseNotifyPropertyChanged("SelezioneOfferte");
				}
			}
		}
	}
}
