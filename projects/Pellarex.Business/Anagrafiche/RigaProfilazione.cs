/*
 * Holds one profiling row of an anagrafica as an updatable entity, with each property mapped to a
 * database column and exposed in the data contract. Every setter compares the new value with the
 * stored one and does nothing when they are equal. Otherwise it raises the changing notification,
 * stores the value and then raises the changed notification, in that order. Strings are compared
 * with != by value, so assigning an equal string raises nothing, while going from null to an empty
 * string counts as a change.
 */
using System;
using System.Runtime.Serialization;


using Pellarex.EstroAF;


namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Descrizione di RigaProfilazione.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaProfilazione : AbstractUpdatableEntity
	{
		#region members
		/// <summary>
		/// Backing fields start at their defaults until the setters fill them: ints are 0, strings
		/// are null and the date is DateTime.MinValue.
		/// </summary>
		private int mIdAnagrafica;
		private int mIdRiga;
		private int mNrRiga;
		private string mProfilazione;
		private string mFamiglia;
		private string mTipologia;
		private int mValutazione;
		private DateTime mDataProfilazione;
		private string mDescrizioneProfilazione;
		private string mDescrizioneValutazione;
		private int mValoreProfilazione;
		#endregion
		#region properties
		[DataMember(), Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if(mIdAnagrafica != value)
				{
					// The literal passed to both notifications must match the property name, so
					// renaming a property also means changing both strings.
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
        [DataMember(), Column(Name = "IdRiga")]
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
		[DataMember(), Column(Name = "NrRiga")]
		public int NrRiga
		{
			get { return mNrRiga; }
			set
			{
				if(mNrRiga != value)
				{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}
		/// <summary>
		/// Property and column names differ here, as they do for Famiglia and Tipologia. The column
		/// is CodProfilazione, while the contract member takes the property name Profilazione.
		/// </summary>
		[DataMember(), Column(Name = "CodProfilazione")]
		public string Profilazione
		{
			get { return mProfilazione; }
			set
			{
				if(mProfilazione != value)
				{
					RaiseNotifyPropertyChanging("Profilazione");
					mProfilazione = value;
					RaiseNotifyPropertyChanged("Profilazione");
				}
			}
		}
		[DataMember(), Column(Name = "CodFamiglia")]
		public string Famiglia
		{
			get { return mFamiglia; }
			set
			{
				if(mFamiglia != value)
				{
					RaiseNotifyPropertyChanging("Famiglia");
					mFamiglia = value;
					RaiseNotifyPropertyChanged("Famiglia");
				}
			}
		}
		[DataMember(), Column(Name = "CodTipologia")]
		public string Tipologia
		{
			get { return mTipologia; }
			set
			{
				if(mTipologia != value)
				{
					RaiseNotifyPropertyChanging("Tipologia");
					mTipologia = value;
					RaiseNotifyPropertyChanged("Tipologia");
				}
			}
		}
		[DataMember(), Column(Name = "Valutazione")]
		public int Valutazione
		{
			get { return mValutazione; }
			set
			{
				if(mValutazione != value)
				{
					RaiseNotifyPropertyChanging("Valutazione");
					mValutazione = value;
					RaiseNotifyPropertyChanged("Valutazione");
				}
			}
		}
		/// <summary>
		/// Because this is a non-nullable DateTime, an unset profiling date reads as
		/// DateTime.MinValue.
		/// </summary>
		[DataMember(), Column(Name = "DataProfilazione")]
		public DateTime DataProfilazione
		{
			get { return mDataProfilazione; }
			set
			{
				if(mDataProfilazione != value)
				{
					RaiseNotifyPropertyChanging("DataProfilazione");
					mDataProfilazione = value;
					RaiseNotifyPropertyChanged("DataProfilazione");
				}
			}
		}
		[DataMember(), Column(Name = "DescrizioneProfilazione")]
		public string DescrizioneProfilazione
		{
			get { return mDescrizioneProfilazione; }
			set
			{
				if(mDescrizioneProfilazione != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneProfilazione");
					mDescrizioneProfilazione = value;
					RaiseNotifyPropertyChanged("DescrizioneProfilazione");
				}
			}
		}
		[DataMember(), Column(Name = "DescrizioneValutazione")]
		public string DescrizioneValutazione
		{
			get { return mDescrizioneValutazione; }
			set
			{
				if(mDescrizioneValutazione != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneValutazione");
					mDescrizioneValutazione = value;
					RaiseNotifyPropertyChanged("DescrizioneValutazione");
				}
			}
		}
		[DataMember(), Column(Name = "ValoreProfilazione")]
		public int ValoreProfilazione
		{
			get { return mValoreProfilazione; }
			set
			{
				if(mValoreProfilazione != value)
				{
					RaiseNotifyPropertyChanging("ValoreProfilazione");
					mValoreProfilazione = value;
					RaiseNotifyPropertyChanged("ValoreProfilazione");
				}
			}
		}
		#endregion
		#region constructor
		/// <summary>
		/// Leaves every field at its default. Assigning through the setters afterwards raises
		/// notifications for each value that differs from that default.
		/// </summary>
		public RigaProfilazione()
		{
		}
		#endregion
	}
}
