/*
 * Holds DataReg, Descrizione, IdMovCespite and IdDoc as data members mapped to columns of the same
 * name on an AbstractTempTableItem row. Every setter skips the work when the value is unchanged,
 * and otherwise wraps the store in changing and changed notifications.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;


namespace Pellarex.Cespiti
{
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class ContabilizzazioneCespitiRigaEsitoPositivo: AbstractTempTableItem
	{
		#region private
		private DateTime mDataReg;
		private string mDescrizione;
		private int mIdMovCespite;
		private int mIdDoc;
		#endregion
		#region Public Properties
		[DataMember]
		[Column(Name = "DataReg")] public DateTime DataReg 
		{
			get { return this.mDataReg; }
			set
			{
				// DateTime inequality compares ticks only, so a value that differs only in Kind
				// counts as equal: the old value, with its old Kind, is kept and no notification
				// fires.
				if (this.mDataReg != value)
				{
					this.RaiseNotifyPropertyChanging("DataReg");
					this.mDataReg = value;
					this.RaiseNotifyPropertyChanged("DataReg");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")] public string Descrizione 
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdMovCespite")] public int IdMovCespite 
		{
			get { return this.mIdMovCespite; }
			set
			{
				// Both int ids read 0 until they are set, so assigning 0 to a fresh instance
				// raises no notification.
				if (this.mIdMovCespite != value)
				{
					this.RaiseNotifyPropertyChanging("IdMovCespite");
					this.mIdMovCespite = value;
					this.RaiseNotifyPropertyChanged("IdMovCespite");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdDoc")] public int IdDoc 
		{
			get { return this.mIdDoc; }
			set
			{
				if (this.mIdDoc != value)
				{
					this.RaiseNotifyPropertyChanging("IdDoc");
					this.mIdDoc = value;
					this.RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}

		#endregion
		#region Constructors
		public ContabilizzazioneCespitiRigaEsitoPositivo()
		{
		}
		#endregion
	}
}
