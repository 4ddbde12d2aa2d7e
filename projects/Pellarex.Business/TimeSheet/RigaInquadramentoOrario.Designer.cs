#pragma warning disable 1591

namespace Pellarex.TimeSheet
{
	/// <summary>
	/// Modella una struttura per archiviare gli orari assegnati nella giornata del dipendente .-
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public sealed class RigaInquadramentoOrario : global::Pellarex.EstroAF.AbstractUpdatableEntity
	{
		
		#region Private Fields
		private int mIdInquadramento;
		private int mIdRiga;
		private int mNumeroRiga;
		private int mMaxOre;
		private int mOrarioInizio;
		private int mOrarioFine;
		private int mLunedi;
		private int mMartedi;
		private int mMercoledi;
		private int mGiovedi;
		private int mVenerdi;
		private int mSabato;
		private int mDomenica;
		private bool mSovrapponibile;
		private string mRegimeOrario;
		private string mDescrizioneRegimeOrario;
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		private int mTotOre;
		#endregion
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="IdInquadramento")]
		public int IdInquadramento
		{
			get
			{
				return this.mIdInquadramento;
			}
			set
			{
				if ((this.mIdInquadramento != value))
				{
					this.RaiseNotifyPropertyChanging("IdInquadramento");
					this.mIdInquadramento = value;
					this.RaiseNotifyPropertyChanged("IdInquadramento");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="IdRiga")]
		public int IdRiga
		{
			get
			{
				return this.mIdRiga;
			}
			set
			{
				if ((this.mIdRiga != value))
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="NrRiga")]
		public int NumeroRiga
		{
			get
			{
				return this.mNumeroRiga;
			}
			set
			{
				if ((this.mNumeroRiga != value))
				{
					this.RaiseNotifyPropertyChanging("NumeroRiga");
					this.mNumeroRiga = value;
					this.RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="MaxOre")]
		public int MaxOre
		{
			get
			{
				return this.mMaxOre;
			}
			set
			{
				if ((this.mMaxOre != value))
				{
					this.RaiseNotifyPropertyChanging("MaxOre");
					this.mMaxOre = value;
					this.RaiseNotifyPropertyChanged("MaxOre");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="OrarioInizio")]
		public int OrarioInizio
		{
			get
			{
				return this.mOrarioInizio;
			}
			set
			{
				if ((this.mOrarioInizio != value))
				{
					this.RaiseNotifyPropertyChanging("OrarioInizio");
					this.mOrarioInizio = value;
					this.RaiseNotifyPropertyChanged("OrarioInizio");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="OrarioFine")]
		public int OrarioFine
		{
			get
			{
				return this.mOrarioFine;
			}
			set
			{
				if ((this.mOrarioFine != value))
				{
					this.RaiseNotifyPropertyChanging("OrarioFine");
					this.mOrarioFine = value;
					this.RaiseNotifyPropertyChanged("OrarioFine");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Lunedi")]
		public int Lunedi
		{
			get
			{
				return this.mLunedi;
			}
			set
			{
				if ((this.mLunedi != value))
				{
					this.RaiseNotifyPropertyChanging("Lunedi");
					this.mLunedi = value;
					this.RaiseNotifyPropertyChanged("Lunedi");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Martedi")]
		public int Martedi
		{
			get
			{
				return this.mMartedi;
			}
			set
			{
				if ((this.mMartedi != value))
				{
					this.RaiseNotifyPropertyChanging("Martedi");
					this.mMartedi = value;
					this.RaiseNotifyPropertyChanged("Martedi");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Mercoledi")]
		public int Mercoledi
		{
			get
			{
				return this.mMercoledi;
			}
			set
			{
				if ((this.mMercoledi != value))
				{
					this.RaiseNotifyPropertyChanging("Mercoledi");
					this.mMercoledi = value;
					this.RaiseNotifyPropertyChanged("Mercoledi");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Giovedi")]
		public int Giovedi
		{
			get
			{
				return this.mGiovedi;
			}
			set
			{
				if ((this.mGiovedi != value))
				{
					this.RaiseNotifyPropertyChanging("Giovedi");
					this.mGiovedi = value;
					this.RaiseNotifyPropertyChanged("Giovedi");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Venerdi")]
		public int Venerdi
		{
			get
			{
				return this.mVenerdi;
			}
			set
			{
				if ((this.mVenerdi != value))
				{
					this.RaiseNotifyPropertyChanging("Venerdi");
					this.mVenerdi = value;
					this.RaiseNotifyPropertyChanged("Venerdi");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Sabato")]
		public int Sabato
		{
			get
			{
				return this.mSabato;
			}
			set
			{
				if ((this.mSabato != value))
				{
					this.RaiseNotifyPropertyChanging("Sabato");
					this.mSabato = value;
					this.RaiseNotifyPropertyChanged("Sabato");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Domenica")]
		public int Domenica
		{
			get
			{
				return this.mDomenica;
			}
			set
			{
				if ((this.mDomenica != value))
				{
					this.RaiseNotifyPropertyChanging("Domenica");
					this.mDomenica = value;
					this.RaiseNotifyPropertyChanged("Domenica");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="Sovrapponibile")]
		public bool Sovrapponibile
		{
			get
			{
				return this.mSovrapponibile;
			}
			set
			{
				if ((this.mSovrapponibile != value))
				{
					this.RaiseNotifyPropertyChanging("Sovrapponibile");
					this.mSovrapponibile = value;
					this.RaiseNotifyPropertyChanged("Sovrapponibile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="CodRegimeOrario")]
		public string RegimeOrario
		{
			get
			{
				return this.mRegimeOrario;
			}
			set
			{
				if ((this.mRegimeOrario != value))
				{
					this.RaiseNotifyPropertyChanging("RegimeOrario");
					this.mRegimeOrario = value;
					this.RaiseNotifyPropertyChanged("RegimeOrario");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::Pellarex.EstroAF.ColumnAttribute(Name="DescrizioneRegimeOrario")]
		public string DescrizioneRegimeOrario
		{
			get
			{
				return this.mDescrizioneRegimeOrario;
			}
			set
			{
				if ((this.mDescrizioneRegimeOrario != value))
				{
					this.RaiseNotifyPropertyChanging("DescrizioneRegimeOrario");
					this.mDescrizioneRegimeOrario = value;
					this.RaiseNotifyPropertyChanged("DescrizioneRegimeOrario");
				}
			}
		}
		public int TotOre
		{
			get
			{
				mTotOre = Lunedi+Martedi+Mercoledi+Giovedi+Venerdi+Sabato+Domenica;
				return mTotOre;
			}
		}
	}
}
#pragma warning restore 1591
