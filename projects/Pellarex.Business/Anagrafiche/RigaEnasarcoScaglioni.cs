/*
 * A threshold-band row: ids for the parent parameters, the validity period and the band, then a
 * lower and an upper threshold and three percentages. Each value is mapped to a same-named column
 * and stored independently. The setters raise changing and changed notifications only when the
 * value differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract()]
	public class RigaEnasarcoScaglioni : AbstractUpdatableEntity
	{
		/// <summary>
		/// Backing fields. Ids default to 0 and the decimals to 0m until set.
		/// </summary>
		int mIdParametri;
		int mIdValidita;
		int mIdScaglione;
		decimal mSogliaDa;
		decimal mSogliaA;
		decimal mPercMandante;
		decimal mPercAgente;
		decimal mPercTotale;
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
		[Column(Name = "IdValidita")]
		public int IdValidita
		{
			get { return mIdValidita; }
			set
			{
				if (mIdValidita != value)
				{
					RaiseNotifyPropertyChanging("IdValidita");
					mIdValidita = value;
					RaiseNotifyPropertyChanged("IdValidita");
				}
			}
		}

		[DataMember()]
		[Column(Name = "IdScaglione")]
		public int IdScaglione
		{
			get { return mIdScaglione; }
			set
			{
				if (mIdScaglione != value)
				{
					RaiseNotifyPropertyChanging("IdScaglione");
					mIdScaglione = value;
					RaiseNotifyPropertyChanged("IdScaglione");
				}
			}
		}

		/// <summary>
		/// SogliaDa and SogliaA are plain values, and no check here ties one to the other.
		/// </summary>
		[DataMember()]
		[Column(Name = "SogliaDa")]
		public decimal SogliaDa
		{
			get { return mSogliaDa; }
			set
			{
				if (mSogliaDa != value)
				{
					RaiseNotifyPropertyChanging("SogliaDa");
					mSogliaDa = value;
					RaiseNotifyPropertyChanged("SogliaDa");
				}
			}
		}

		[DataMember()]
		[Column(Name = "SogliaA")]
		public decimal SogliaA
		{
			get { return mSogliaA; }
			set
			{
				if (mSogliaA != value)
				{
					RaiseNotifyPropertyChanging("SogliaA");
					mSogliaA = value;
					RaiseNotifyPropertyChanged("SogliaA");
				}
			}
		}

		[DataMember()]
		[Column(Name = "PercMandante")]
		public decimal PercMandante
		{
			get { return mPercMandante; }
			set
			{
				// Decimal equality ignores scale, so writing 4.00m over a stored 4m raises no
				// notification.
				if (mPercMandante != value)
				{
					RaiseNotifyPropertyChanging("PercMandante");
					mPercMandante = value;
					RaiseNotifyPropertyChanged("PercMandante");
				}
			}
		}

		[DataMember()]
		[Column(Name = "PercAgente")]
		public decimal PercAgente
		{
			get { return mPercAgente; }
			set
			{
				if (mPercAgente != value)
				{
					RaiseNotifyPropertyChanging("PercAgente");
					mPercAgente = value;
					RaiseNotifyPropertyChanged("PercAgente");
				}
			}
		}

		/// <summary>
		/// PercTotale is stored, not computed. Changing PercMandante or PercAgente leaves it as it
		/// was, so a caller that changes the parts must set the total as well.
		/// </summary>
		[DataMember()]
		[Column(Name = "PercTotale")]
		public decimal PercTotale
		{
			get { return mPercTotale; }
			set
			{
				if (mPercTotale != value)
				{
					RaiseNotifyPropertyChanging("PercTotale");
					mPercTotale = value;
					RaiseNotifyPropertyChanged("PercTotale");
				}
			}
		}
		#endregion
	}

}
