/*
 * Has the same shape as the Master row, carrying CodCespite and Messaggio, plus TipoErrore of type
 * MessageType. All three setters follow the same steps: compare, raise changing, assign, raise
 * changed. An unchanged value therefore never triggers a notification.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;


namespace Pellarex.Cespiti
{
	[DataContract(Namespace = "http://www.vendor.example/entity")]
	public class ContabilizzazioneCespitiRigaEsitoNegativoSlave: AbstractTempTableItem
	{
		#region private
		private string mCodCespite;
		private string mMessaggio;
		private MessageType mTipoErrore;
		#endregion
		#region Public Properties
		[DataMember]
		[Column(Name = "CodCespite")] public string CodCespite 
		{
			get { return this.mCodCespite; }
			set
			{
				// String comparison here is by contents, so reassigning identical text or null
				// over null leaves both field and listeners untouched.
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

		[DataMember]
		[Column(Name = "TipoErrore")] public MessageType TipoErrore 
		{
			get { return this.mTipoErrore; }
			set
			{
				// The notification name passed to the base is the property name, which in this
				// class also matches the column name.
				if (this.mTipoErrore != value)
				{
					this.RaiseNotifyPropertyChanging("TipoErrore");
					this.mTipoErrore = value;
					this.RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}

		#endregion
		#region Constructors
		public ContabilizzazioneCespitiRigaEsitoNegativoSlave()
		{
		}
		#endregion
	}
}
