/*
 * A row of a banded percentage table: ids for the parameters and the row, a lower bound ValoreDa,
 * an upper bound ValoreA and a Percentuale. Each is mapped to a same-named column. The three
 * decimals carry the Required attribute.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract()]
	public class RigaParametriFirr : AbstractUpdatableEntity
	{
		/// <summary>
		/// Backing fields. The decimals are non-nullable, so they always hold a value, 0m by
		/// default.
		/// </summary>
		int mIdParametri;
		int mIdRiga;
		decimal mValoreDa;
		decimal mValoreA;
		decimal mPercentuale;
		#region BASE PROPERTY
		[DataMember()]
		[Column(Name = "IdParametri")]
		public int IdParametri
		{
			get { return mIdParametri; }
			set
			{
				if (mIdParametri != value)
				{
					RaiseNotifyPropertyChanging("IdParametri");
					mIdParametri = value;
					RaiseNotifyPropertyChanged("IdParametri");
				}
			}
		}

		[DataMember()]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember()]
		[Column(Name = "ValoreDa")]
		[Required()]
		public decimal ValoreDa
		{
			get { return mValoreDa; }
			set
			{
				if (mValoreDa != value)
				{
					RaiseNotifyPropertyChanging("ValoreDa");
					mValoreDa = value;
					RaiseNotifyPropertyChanged("ValoreDa");
				}
			}
		}

		[DataMember()]
		[Column(Name = "ValoreA")]
		[Required()]
		public decimal ValoreA
		{
			get { return mValoreA; }
			set
			{
				if (mValoreA != value)
				{
					RaiseNotifyPropertyChanging("ValoreA");
					mValoreA = value;
					RaiseNotifyPropertyChanged("ValoreA");
				}
			}
		}

		[DataMember()]
		[Column(Name = "Percentuale")]
		[Required()]
		public decimal Percentuale
		{
			get { return mPercentuale; }
			set
			{
				// Decimal equality ignores scale, so replacing 2.50m with 2.5m is treated as
				// unchanged and raises nothing.
				if (mPercentuale != value)
				{
					RaiseNotifyPropertyChanging("Percentuale");
					mPercentuale = value;
					RaiseNotifyPropertyChanged("Percentuale");
				}
			}
		}
		#endregion
	}
}
