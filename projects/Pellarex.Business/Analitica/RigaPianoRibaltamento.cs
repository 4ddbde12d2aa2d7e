/*
 * Holds one row of a plan identified by the CodPiano column, pairing cost-centre, sub-centre,
 * commessa, sottocommessa, business and product line codes with a PercentualeRibaltamento value.
 * Every property follows one pattern: it compares with the private field declared just below it
 * and, only on a change, calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged. The property name is passed as a literal string. Several property
 * names differ from their columns, so the Column attribute, not the property name, decides the
 * database field.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaPianoRibaltamento : AbstractUpdatableEntity
	{
		#region Piano
		/// <summary>
		/// The notification strings are literals rather than nameof, so renaming a property also
		/// requires editing both strings by hand.
		/// </summary>
		[DataMember]
		[Column(Name = "CodPiano")]
		public string Piano
		{
			get { return mPiano; }
			set
			{
				if (mPiano != value)
				{
					RaiseNotifyPropertyChanging( "Piano" );
					mPiano = value;
					RaiseNotifyPropertyChanged( "Piano" );
				}
			}
		}
		private string mPiano;
		#endregion

		#region IdRiga
		/// <summary>
		/// IdRiga is an int and maps to the IDRiga column, while NrRiga below is a separate short.
		/// </summary>
		[DataMember]
		[Column(Name = "IDRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging( "IdRiga" );
					mIdRiga = value;
					RaiseNotifyPropertyChanged( "IdRiga" );
				}
			}
		}
		private int mIdRiga;
		#endregion

		#region NrRiga
		/// <summary>
		/// Because NrRiga is a short, row numbers cannot exceed 32767; larger values do not fit the
		/// type.
		/// </summary>
		[DataMember]
		[Column(Name = "NRRiga")]
		public short NrRiga
		{
			get { return mNrRiga; }
			set
			{
				if (mNrRiga != value)
				{
					RaiseNotifyPropertyChanging( "NrRiga" );
					mNrRiga = value;
					RaiseNotifyPropertyChanged( "NrRiga" );
				}
			}
		}
		private short mNrRiga;
		#endregion

		#region CentroDiCosto
		/// <summary>
		/// CentroDiCosto and Sottocentro map to the CodCDC and CodSottoCDC columns.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCDC")]
		public string CentroDiCosto
		{
			get { return mCentroDiCosto; }
			set
			{
				if (mCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging( "CentroDiCosto" );
					mCentroDiCosto = value;
					RaiseNotifyPropertyChanged( "CentroDiCosto" );
				}
			}
		}
		private string mCentroDiCosto;
		#endregion

		#region Sottocentro
		[DataMember]
		[Column(Name = "CodSottoCDC")]
		public string Sottocentro
		{
			get { return mSottocentro; }
			set
			{
				if (mSottocentro != value)
				{
					RaiseNotifyPropertyChanging( "Sottocentro" );
					mSottocentro = value;
					RaiseNotifyPropertyChanged( "Sottocentro" );
				}
			}
		}
		private string mSottocentro;
		#endregion

		#region Commessa
		/// <summary>
		/// Commessa and Sottocommessa map to CodCommessa and CodSottoCommessa; note the capital C
		/// in the second column name.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCommessa")]
		public string Commessa
		{
			get { return mCommessa; }
			set
			{
				if (mCommessa != value)
				{
					RaiseNotifyPropertyChanging( "Commessa" );
					mCommessa = value;
					RaiseNotifyPropertyChanged( "Commessa" );
				}
			}
		}
		private string mCommessa;
		#endregion

		#region Sottocommessa
		[DataMember]
		[Column(Name = "CodSottoCommessa")]
		public string Sottocommessa
		{
			get { return mSottocommessa; }
			set
			{
				if (mSottocommessa != value)
				{
					RaiseNotifyPropertyChanging( "Sottocommessa" );
					mSottocommessa = value;
					RaiseNotifyPropertyChanged( "Sottocommessa" );
				}
			}
		}
		private string mSottocommessa;
		#endregion

		#region PercentualeRibaltamento
		/// <summary>
		/// The class performs no range check, so neither a single percentage nor the total across a
		/// plan's rows is limited here.
		/// </summary>
		[DataMember]
		[Column(Name = "PercRibaltamento")]
		public decimal PercentualeRibaltamento
		{
			get { return mPercentualeRibaltamento; }
			set
			{
				if (mPercentualeRibaltamento != value)
				{
					RaiseNotifyPropertyChanging( "PercentualeRibaltamento" );
					mPercentualeRibaltamento = value;
					RaiseNotifyPropertyChanged( "PercentualeRibaltamento" );
				}
			}
		}
		private decimal mPercentualeRibaltamento;
		#endregion

		#region LineaBusiness
		/// <summary>
		/// LineaBusiness maps to the CodUnitaBusiness column, so mappings and queries must use the
		/// column name rather than the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "CodUnitaBusiness")]
		public string LineaBusiness
		{
			get { return mLineaBusiness; }
			set
			{
				if (mLineaBusiness != value)
				{
					RaiseNotifyPropertyChanging( "LineaBusiness" );
					mLineaBusiness = value;
					RaiseNotifyPropertyChanged( "LineaBusiness" );
				}
			}
		}
		private string mLineaBusiness;
		#endregion

		#region LineaProdotto
		[DataMember]
		[Column(Name = "CodLineaProdotto")]
		public string LineaProdotto
		{
			get { return mLineaProdotto; }
			set
			{
				if (mLineaProdotto != value)
				{
					RaiseNotifyPropertyChanging( "LineaProdotto" );
					mLineaProdotto = value;
					RaiseNotifyPropertyChanged( "LineaProdotto" );
				}
			}
		}
		private string mLineaProdotto;
		#endregion
	}
}
