/*
 * Row of a temporary table describing one bill of materials offered for selection, with each
 * property mapped to a column and serialized as a data member. Every setter does nothing when the
 * value is unchanged; otherwise it raises the changing notification, stores the value and raises
 * the changed notification, in that order.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSelezioneDistinta : AbstractTempTableItem
	{
		private int mIdDistinta;
		private string mDistinta;
		private string mDescrizione;
		private string mUnitaMisuraBase;
		private DateTime mFineValidita;
		private int mIdRevisione;

        private decimal mCostoStandard;

		[DataMember]
		[Column(Name = "IdDistinta")]
		public int IdDistinta
		{
			get { return mIdDistinta; }
			set
			{
				if (mIdDistinta != value)
				{
					RaiseNotifyPropertyChanging("IdDistinta");
					mIdDistinta = value;
					RaiseNotifyPropertyChanged("IdDistinta");
				}
			}
		}

		/// <summary>
		/// The property name differs from its column: Distinta reads and writes CodArt.
		/// </summary>
		[DataMember]
		[Column(Name = "CodArt")]
		public string Distinta
		{
			get { return mDistinta; }
			set
			{
				// String != compares contents, so assigning an equal string is silent, while null
				// and an empty string count as different values.
				if (mDistinta != value)
				{
					RaiseNotifyPropertyChanging("Distinta");
					mDistinta = value;
					RaiseNotifyPropertyChanged("Distinta");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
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

		[DataMember]
		[Column(Name = "CodUnMisBase")]
		public string UnitaMisuraBase
		{
			get { return mUnitaMisuraBase; }
			set
			{
				if (mUnitaMisuraBase != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisuraBase");
					mUnitaMisuraBase = value;
					RaiseNotifyPropertyChanged("UnitaMisuraBase");
				}
			}
		}

		/// <summary>
		/// FineValidita maps to the DataFineLegame column.
		/// </summary>
		[DataMember]
		[Column(Name = "DataFineLegame")]
		public DateTime FineValidita
		{
			get { return mFineValidita; }
			set
			{
				if (mFineValidita != value)
				{
					RaiseNotifyPropertyChanging("FineValidita");
					mFineValidita = value;
					RaiseNotifyPropertyChanged("FineValidita");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRevisione")]
		public int IdRevisione
		{
			get { return mIdRevisione; }
			set
			{
				if (mIdRevisione != value)
				{
					RaiseNotifyPropertyChanging("IdRevisione");
					mIdRevisione = value;
					RaiseNotifyPropertyChanged("IdRevisione");
				}
			}
		}

		/// <summary>
		/// Decimal != compares numeric value and ignores scale: changing 1.0 to 1.00 raises no
		/// notification and keeps the stored 1.0.
		/// </summary>
		[DataMember]
		[Column(Name = "CostoStandard")]
		public decimal CostoStandard
		{
			get { return mCostoStandard; }
			set
			{
				if (mCostoStandard != value)
				{
					RaiseNotifyPropertyChanging("CostoStandard");
					mCostoStandard = value;
					RaiseNotifyPropertyChanged("CostoStandard");
				}
			}
		}

	}
}
