/*
 * Holds one editable line as a temp-table row. It carries IdParcella, line identifiers, a
 * TipoRigaParcella line type, unit values, a quantity, and VAT, account, article and allocation
 * codes. Each setter compares first and, only on a real change, raises
 * RaiseNotifyPropertyChanging, assigns, then raises RaiseNotifyPropertyChanged with the property
 * name. Several properties map to columns with other names, for example NumeroRiga to NrRiga and
 * Articolo to CodArt. Queries and column-based mapping must therefore use the Column name.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaParcellaSelezione : AbstractTempTableItem
	{
		#region Accessors
		private int mIdParcella;
		/// <summary>
		/// Among these properties, only IdParcella carries the NoTemplate attribute.
		/// </summary>
		[DataMember]
		[Column(Name="IdParcella")]
		[NoTemplate]
		public int IdParcella
		{
			get { return mIdParcella; }
			set
			{
				if (mIdParcella != value)
				{
					this.RaiseNotifyPropertyChanging("IdParcella");
					mIdParcella = value;
					this.RaiseNotifyPropertyChanged("IdParcella");
				}
			}
		}

		private int mIdRiga;
		[DataMember]
		[Column(Name="IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		/// <summary>
		/// NumeroRiga, stored in column NrRiga, is independent of IdRiga. Changing one never
		/// renumbers the other, and both start at 0.
		/// </summary>
		private int mNumeroRiga;
		[DataMember]
		[Column(Name="NrRiga")]
		public int NumeroRiga
		{
			get { return mNumeroRiga; }
			set
			{
				if (mNumeroRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					this.RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		private TipoRigaParcella mTipoRiga;
		/// <summary>
		/// Enum != compares the underlying numbers, so the setter accepts any value, even one that
		/// no TipoRigaParcella member names. A new row starts at the enum's zero value.
		/// </summary>
		[DataMember]
		[Column(Name="TipoRiga")]
		public TipoRigaParcella TipoRiga
		{
			get { return mTipoRiga; }
			set
			{
				if (mTipoRiga != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRiga");
					mTipoRiga = value;
					this.RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		private decimal mValoreUnitario;
		/// <summary>
		/// ValoreUnitario and ValoreUnitarioVB are stored separately; neither setter recalculates
		/// the other.
		/// </summary>
		[DataMember]
		[Column(Name="ValoreUnitario")]
		public decimal ValoreUnitario
		{
			get { return mValoreUnitario; }
			set
			{
				// Decimal equality ignores scale, so assigning 5.00 over a stored 5.0 is treated
				// as no change and keeps 5.0.
				if (mValoreUnitario != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitario");
					mValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitario");
				}
			}
		}

		private decimal mValoreUnitarioVB;
		[DataMember]
		[Column(Name="ValoreUnitarioVB")]
		public decimal ValoreUnitarioVB
		{
			get { return mValoreUnitarioVB; }
			set
			{
				if (mValoreUnitarioVB != value)
				{
					this.RaiseNotifyPropertyChanging("ValoreUnitarioVB");
					mValoreUnitarioVB = value;
					this.RaiseNotifyPropertyChanged("ValoreUnitarioVB");
				}
			}
		}

		private string mCodIva;
		[DataMember]
		[Column(Name="CodIva")]
		public string CodIva
		{
			get { return mCodIva; }
			set
			{
				if (mCodIva != value)
				{
					this.RaiseNotifyPropertyChanging("CodIva");
					mCodIva = value;
					this.RaiseNotifyPropertyChanged("CodIva");
				}
			}
		}

		private string mCodiceConto;
		[DataMember]
		[Column(Name="CodConto")]
		public string CodiceConto
		{
			get { return mCodiceConto; }
			set
			{
				if (mCodiceConto != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceConto");
					mCodiceConto = value;
					this.RaiseNotifyPropertyChanged("CodiceConto");
				}
			}
		}

		private string mArticolo;
		[DataMember]
		[Column(Name="CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if (mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

		private string mDescrizione;
		[DataMember]
		[Column(Name="Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		private decimal mQta;
		/// <summary>
		/// Qta is a decimal, so fractional quantities such as 1.5 are held exactly. Setting 2.0
		/// over a stored 2 raises nothing.
		/// </summary>
		[DataMember]
		[Column(Name="Qta")]
		public decimal Qta
		{
			get { return mQta; }
			set
			{
				if (mQta != value)
				{
					this.RaiseNotifyPropertyChanging("Qta");
					mQta = value;
					this.RaiseNotifyPropertyChanged("Qta");
				}
			}
		}

		private string mCodiceCommessa;
		/// <summary>
		/// CodiceCommessa, CodiceCDC, Sottocommessa and Sottocentro map to CodCommessa, CodCDC,
		/// CodSottocommessa and CodSottoCDC. Nothing here checks that a sub-code matches its parent
		/// code.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCommessa")]
		public string CodiceCommessa
		{
			get { return mCodiceCommessa; }
			set
			{
				if (mCodiceCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCommessa");
					mCodiceCommessa = value;
					this.RaiseNotifyPropertyChanged("CodiceCommessa");
				}
			}
		}

		private string mCodiceCDC;
		[DataMember]
		[Column(Name = "CodCDC")]
		public string CodiceCDC
		{
			get { return mCodiceCDC; }
			set
			{
				if (mCodiceCDC != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCDC");
					mCodiceCDC = value;
					this.RaiseNotifyPropertyChanged("CodiceCDC");
				}
			}
		}

		private string mSottocommessa;
		[DataMember]
		[Column(Name = "CodSottocommessa")]
		public string Sottocommessa
		{
			get { return mSottocommessa; }
			set
			{
				if (mSottocommessa != value)
				{
					this.RaiseNotifyPropertyChanging("Sottocommessa");
					mSottocommessa = value;
					this.RaiseNotifyPropertyChanged("Sottocommessa");
				}
			}
		}

		private string mSottocentro;
		[DataMember]
		[Column(Name = "CodSottoCDC")]
		public string Sottocentro
		{
			get { return mSottocentro; }
			set
			{
				if (mSottocentro != value)
				{
					this.RaiseNotifyPropertyChanging("Sottocentro");
					mSottocentro = value;
					this.RaiseNotifyPropertyChanged("Sottocentro");
				}
			}
		}

		private int mLinkIdRiga;
		/// <summary>
		/// LinkIdRiga defaults to 0, and the setter does not check that it names an existing row.
		/// </summary>
		[DataMember]
		[Column(Name="LinkIdRiga")]
		public int LinkIdRiga
		{
			get { return mLinkIdRiga; }
			set
			{
				if (mLinkIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("LinkIdRiga");
					mLinkIdRiga = value;
					this.RaiseNotifyPropertyChanged("LinkIdRiga");
				}
			}
		}

		private bool mRigaModificata;
		/// <summary>
		/// RigaModificata changes only when it is assigned directly; the setters of the other
		/// properties never set it.
		/// </summary>
		[DataMember]
		[Column(Name = "RigaModificata")]
		public bool RigaModificata
		{
			get { return mRigaModificata; }
			set
			{
				if (mRigaModificata != value)
				{
					this.RaiseNotifyPropertyChanging("RigaModificata");
					mRigaModificata = value;
					this.RaiseNotifyPropertyChanged("RigaModificata");
				}
			}
		}

		private int mIdRigaPadre;
		/// <summary>
		/// IdRigaPadre also defaults to 0 and is not checked against IdRiga, so a row may name
		/// itself as its parent.
		/// </summary>
		[DataMember]
		[Column(Name="IdRigaPadre")]
		public int IdRigaPadre
		{
			get { return mIdRigaPadre; }
			set
			{
				if (mIdRigaPadre != value)
				{
					this.RaiseNotifyPropertyChanging("IdRigaPadre");
					mIdRigaPadre = value;
					this.RaiseNotifyPropertyChanged("IdRigaPadre");
				}
			}
		}
	
		#endregion
	}
}
