/*
 * Describes one temp-table row of Dare, Avere and Saldo amounts, keyed by TipoAnagrafica,
 * CodiceConto, IdAnagrafica, Esercizio and TipoSaldo, with a Divisa. Each property is serialized
 * and mapped through ColumnAttribute. Two of them are mapped to column names that differ from the
 * property names. Setters notify only when the value differs.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using Pellarex.Enum;
	using System.Runtime.Serialization;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class RigaSaldiCliFor : AbstractTempTableItem
	{
		
		/// <summary>
		/// TipoAnagrafica and TipoSaldo are enums, compared by value in their setters.
		/// </summary>
		private TipoAnagraficaOperativa mTipoAnagrafica;
		
		private string mCodiceConto;
		
		private int mIdAnagrafica;
		
		private short mEsercizio;
		
		private TipoSaldoContabile mTipoSaldo;
		
		private decimal mDare;
		
		private decimal mAvere;
		
		private decimal mSaldo;
		
		private string mDivisa;
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="TipoAnagrafica")]
		public TipoAnagraficaOperativa TipoAnagrafica
		{
			get { return mTipoAnagrafica; }
			set
			{
				if ((this.mTipoAnagrafica != value))
				{
					this.RaiseNotifyPropertyChanging("TipoAnagrafica");
					this.mTipoAnagrafica = value;
					this.RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="CodiceConto")]
		public string CodiceConto
		{
			get { return mCodiceConto; }
			set
			{
				if ((this.mCodiceConto != value))
				{
					this.RaiseNotifyPropertyChanging("CodiceConto");
					this.mCodiceConto = value;
					this.RaiseNotifyPropertyChanged("CodiceConto");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if ((this.mIdAnagrafica != value))
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		
		/// <summary>
		/// The column is named CodEsercizio rather than Esercizio, so any mapping by column name
		/// must use CodEsercizio.
		/// </summary>
		[DataMemberAttribute()]
		[ColumnAttribute(Name="CodEsercizio")]
		public short Esercizio
		{
			get { return mEsercizio; }
			set
			{
				if ((this.mEsercizio != value))
				{
					this.RaiseNotifyPropertyChanging("Esercizio");
					this.mEsercizio = value;
					this.RaiseNotifyPropertyChanged("Esercizio");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="TipoSaldo")]
		public TipoSaldoContabile TipoSaldo
		{
			get { return mTipoSaldo; }
			set
			{
				if ((this.mTipoSaldo != value))
				{
					this.RaiseNotifyPropertyChanging("TipoSaldo");
					this.mTipoSaldo = value;
					this.RaiseNotifyPropertyChanged("TipoSaldo");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Dare")]
		public decimal Dare
		{
			get { return mDare; }
			set
			{
				// Decimal equality ignores scale, so setting 10.00m over 10.0m counts as no change
				// and raises no notifications.
				if ((this.mDare != value))
				{
					this.RaiseNotifyPropertyChanging("Dare");
					this.mDare = value;
					this.RaiseNotifyPropertyChanged("Dare");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Avere")]
		public decimal Avere
		{
			get { return mAvere; }
			set
			{
				if ((this.mAvere != value))
				{
					this.RaiseNotifyPropertyChanging("Avere");
					this.mAvere = value;
					this.RaiseNotifyPropertyChanged("Avere");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Saldo")]
		public decimal Saldo
		{
			// Saldo is stored as given, and no setter here derives it from Dare and Avere. For
			// example, setting Dare to 100 and Avere to 40 leaves Saldo at whatever was last
			// assigned rather than 60.
			get { return mSaldo; }
			set
			{
				if ((this.mSaldo != value))
				{
					this.RaiseNotifyPropertyChanging("Saldo");
					this.mSaldo = value;
					this.RaiseNotifyPropertyChanged("Saldo");
				}
			}
		}
		
		/// <summary>
		/// Mapped to the column CodDivisa although the property is named Divisa.
		/// </summary>
		[DataMemberAttribute()]
		[ColumnAttribute(Name="CodDivisa")]
		public string Divisa
		{
			get { return mDivisa; }
			set
			{
				if ((this.mDivisa != value))
				{
					this.RaiseNotifyPropertyChanging("Divisa");
					this.mDivisa = value;
					this.RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
	}
}
