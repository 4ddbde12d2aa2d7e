/*
 * Represents one row of a temporary table holding Abi/Cab search results. It has eight string
 * fields, and each is bound to a table column by its Column attribute. Abi and Cab read from the
 * columns CodAbi and CodCab. The other six properties use column names that match the property
 * names. Every setter raises the changing notification, stores the value, then raises the changed
 * notification, and does none of this when the new value equals the stored one.
 */
namespace Pellarex.Tabelle
{
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;

	/// <summary>
	/// ATTENZIONE: non modificare questo file perché verrà sovrascritto dal generatore automatico.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaRicercaAbicabEntity : AbstractTempTableItem
	{
		#region Members
		private string mAbi;
		private string mCab;
		private string mDescrizione;
		private string mAgenzia;
		private string mIndirizzo;
		private string mCap;
		private string mCitta;
		private string mProvincia;
		#endregion

		#region Properties

		/// <summary>
		/// The column name differs from the property name. Renaming either side of this mapping
		/// breaks the binding to CodAbi.
		/// </summary>
		[DataMember]
		[Column(Name = "CodAbi")]
		public string Abi
		{
			get { return mAbi; }
			set
			{
				// The comparison is by string content. Loading a row with the same value again, or
				// null over null, raises no events.
				if (mAbi != value)
				{
					this.RaiseNotifyPropertyChanging("Abi");
					mAbi = value;
					this.RaiseNotifyPropertyChanged("Abi");
				}
			}
		}

		/// <summary>
		/// As with Abi, this property reads from a differently named column, CodCab. Both names
		/// must stay in step.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCab")]
		public string Cab
		{
			get { return mCab; }
			set
			{
				if (mCab != value)
				{
					this.RaiseNotifyPropertyChanging("Cab");
					mCab = value;
					this.RaiseNotifyPropertyChanged("Cab");
				}
			}
		}

		/// <summary>
		/// From here on, each column name equals its property name. A rename of the property alone
		/// would still need the Column name kept unchanged.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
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

		[DataMember]
		[Column(Name = "Agenzia")]
		public string Agenzia
		{
			get { return mAgenzia; }
			set
			{
				if (mAgenzia != value)
				{
					this.RaiseNotifyPropertyChanging("Agenzia");
					mAgenzia = value;
					this.RaiseNotifyPropertyChanged("Agenzia");
				}
			}
		}

		[DataMember]
		[Column(Name = "Indirizzo")]
		public string Indirizzo
		{
			get { return mIndirizzo; }
			set
			{
				if (mIndirizzo != value)
				{
					this.RaiseNotifyPropertyChanging("Indirizzo");
					mIndirizzo = value;
					this.RaiseNotifyPropertyChanged("Indirizzo");
				}
			}
		}

		[DataMember]
		[Column(Name = "Cap")]
		public string Cap
		{
			get { return mCap; }
			set
			{
				if (mCap != value)
				{
					this.RaiseNotifyPropertyChanging("Cap");
					mCap = value;
					this.RaiseNotifyPropertyChanged("Cap");
				}
			}
		}

		[DataMember]
		[Column(Name = "Citta")]
		public string Citta
		{
			get { return mCitta; }
			set
			{
				if (mCitta != value)
				{
					this.RaiseNotifyPropertyChanging("Citta");
					mCitta = value;
					this.RaiseNotifyPropertyChanged("Citta");
				}
			}
		}

		[DataMember]
		[Column(Name = "Provincia")]
		public string Provincia
		{
			get { return mProvincia; }
			set
			{
				if (mProvincia != value)
				{
					this.RaiseNotifyPropertyChanging("Provincia");
					mProvincia = value;
					this.RaiseNotifyPropertyChanged("Provincia");
				}
			}
		}
		#endregion
	}
}
