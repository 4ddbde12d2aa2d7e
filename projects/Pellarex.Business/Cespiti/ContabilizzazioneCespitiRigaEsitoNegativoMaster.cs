/*
 * Holds a CodCespite and a Messaggio on an AbstractTempTableItem row, with both exposed as data
 * members bound to columns of the same name. Each setter first compares the new value with the
 * current one. Only when they differ does it raise the inherited changing notification, store the
 * value and raise the changed notification, so assigning an equal value does nothing.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;


namespace Pellarex.Cespiti
{
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class ContabilizzazioneCespitiRigaEsitoNegativoMaster: AbstractTempTableItem
	{
		#region private
		private string mCodCespite;
		private string mMessaggio;
		#endregion
		#region Public Properties
		[DataMember]
		[Column(Name = "CodCespite")] public string CodCespite 
		{
			get { return this.mCodCespite; }
			set
			{
				// String inequality compares contents, so assigning another instance with the same
				// text, or null over null, stores nothing and raises nothing.
				if (this.mCodCespite != value)
				{
					this.RaiseNotifyPropertyChanging("CodCespite");
					this.mCodCespite = value;
					this.RaiseNotifyPropertyChanged("CodCespite");
				}
			}
		}

		[DataMember]
		[Column(Name = "Messaggio")] public string Messaggio 
		{
			get { return this.mMessaggio; }
			set
			{
				if (this.mMessaggio != value)
				{
					this.RaiseNotifyPropertyChanging("Messaggio");
					this.mMessaggio = value;
					this.RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}

		#endregion
		#region Constructors
		public ContabilizzazioneCespitiRigaEsitoNegativoMaster()
		{
		}
		#endregion
	}
}
