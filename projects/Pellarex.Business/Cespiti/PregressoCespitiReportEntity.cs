using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Cespiti
{
	/// <summary>
	/// Parameters for the prior-year asset summary. Every property except ImportoAmmtoIntegrale
	/// goes to the report as a location parameter. The class declares no constructor, so the
	/// implicit parameterless one is used.
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class PregressoCespitiReportEntity : InvioMailBaseReportEntity
	{
		#region Fields

		/// <summary>
		/// DalCodice and AlCodice are each limited to 44 characters by StringLen.
		/// </summary>
		string mDalCodice;
		string mAlCodice;
		string mCategoria;
		string mClasse;
		string mSottoclasse;
		/// <summary>
		/// Works together with LimiteCostoStorico. When true, only assets whose historical cost is
		/// below that limit are printed. The limit starts at 0.
		/// </summary>
		bool mCespitiInferiori;
		decimal mLimiteCostoStorico;
		TipologiaCespite mTipoCespite;
		/// <summary>
		/// DallaDataAcquisizione and AllaDataAcquisizione both default to today. Left untouched,
		/// they cover a single day of acquisitions.
		/// </summary>
		DateTime mDallaDataAcquisizione;
		DateTime mAllaDataAcquisizione;
		/// <summary>
		/// Serialized but not marked DataParameter, so it is not handed to the report as a
		/// parameter by this class.
		/// </summary>
		decimal mImportoAmmtoIntegrale;

		#endregion

		#region Properties

		/// <summary>
		/// Codice del primo cespite da stampare
		/// </summary>
		[DataMember]
		[StringLen(44)]
		[DataParameter(Group = "LocationParameters")]
		public string DalCodice
		{
			get { return mDalCodice; }
			set
			{
				if (mDalCodice != value)
				{
					RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		/// <summary>
		/// Codice dell'ultimo cespite da stampare
		/// </summary>
		[DataMember]
		[StringLen(44)]
		[DataParameter(Group = "LocationParameters")]
		public string AlCodice
		{
			get { return mAlCodice; }
			set
			{
				if (mAlCodice != value)
				{
					RaiseNotifyPropertyChanging("AlCodice");
					mAlCodice = value;
					RaiseNotifyPropertyChanged("AlCodice");
				}
			}
		}

		/// <summary>
		/// Codice della categoria di cespiti da stampare.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public string Categoria
		{
			get { return mCategoria; }
			set
			{
				if (mCategoria != value)
				{
					RaiseNotifyPropertyChanging("Categoria");
					mCategoria = value;
					RaiseNotifyPropertyChanged("Categoria");
				}
			}
		}

		/// <summary>
		/// Codice della classe di cespiti da stampare.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public string Classe
		{
			get { return mClasse; }
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		/// <summary>
		/// Codice della sottoclasse di cespiti da stampare.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public string Sottoclasse
		{
			get { return mSottoclasse; }
			set
			{
				if (mSottoclasse != value)
				{
					RaiseNotifyPropertyChanging("Sottoclasse");
					mSottoclasse = value;
					RaiseNotifyPropertyChanged("Sottoclasse");
				}
			}
		}

		/// <summary>
		/// Se impostato a true vengono stampati solo i cespiti che hanno costo storico inferiore al valore dell’opzione.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public bool CespitiInferiori
		{
			get { return mCespitiInferiori; }
			set
			{
				if (mCespitiInferiori != value)
				{
					RaiseNotifyPropertyChanging("CespitiInferiori");
					mCespitiInferiori = value;
					RaiseNotifyPropertyChanged("CespitiInferiori");
				}
			}
		}

		/// <summary>
		/// Costo storico.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public decimal LimiteCostoStorico
		{
			get { return mLimiteCostoStorico; }
			set
			{
				if (mLimiteCostoStorico != value)
				{
					RaiseNotifyPropertyChanging("LimiteCostoStorico");
					mLimiteCostoStorico = value;
					RaiseNotifyPropertyChanged("LimiteCostoStorico");
				}
			}
		}

		/// <summary>
		/// Tipologia Cespite
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public TipologiaCespite TipoCespite
		{
			get { return mTipoCespite; }
			set
			{
				if (mTipoCespite != value)
				{
					RaiseNotifyPropertyChanging("TipoCespite");
					mTipoCespite = value;
					RaiseNotifyPropertyChanged("TipoCespite");
				}
			}
		}

		/// <summary>
		/// Periodo di selezione acqusizione cespiti dalla data
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DallaDataAcquisizione
		{
			get { return mDallaDataAcquisizione; }
			set
			{
				if (mDallaDataAcquisizione != value)
				{
					RaiseNotifyPropertyChanging("DallaDataAcquisizione");
					mDallaDataAcquisizione = value;
					RaiseNotifyPropertyChanged("DallaDataAcquisizione");
				}
			}
		}

		/// <summary>
		/// Periodo di selezione acqusizione cespiti alla data
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime AllaDataAcquisizione
		{
			get { return mAllaDataAcquisizione; }
			set
			{
				if (mAllaDataAcquisizione != value)
				{
					RaiseNotifyPropertyChanging("AllaDataAcquisizione");
					mAllaDataAcquisizione = value;
					RaiseNotifyPropertyChanged("AllaDataAcquisizione");
				}
			}
		}

		/// <summary>
		/// Il campo contiene l’importo iniziale che deve essere inserito all’interno della scheda di dettaglio dei cespiti in esercizi pregressi in sede di attivazione.
		/// </summary>
		[DataMember]
		public decimal ImportoAmmtoIntegrale
		{
			get { return mImportoAmmtoIntegrale; }
			set
			{
				if (mImportoAmmtoIntegrale != value)
				{
					RaiseNotifyPropertyChanging("ImportoAmmtoIntegrale");
					mImportoAmmtoIntegrale = value;
					RaiseNotifyPropertyChanged("ImportoAmmtoIntegrale");
				}
			}
		}

		#endregion
		/// <summary>
		/// Adds no validation messages of its own.
		/// </summary>
		protected override void OnIsValid(MessageList messageList){}
	}
}
