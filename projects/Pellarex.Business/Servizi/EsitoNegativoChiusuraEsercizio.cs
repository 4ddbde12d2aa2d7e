/*
 * Describes one temp-table row pairing a Protocollo with a Messaggio, both serialized and mapped
 * to same-named columns; setters notify only on a real change.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class EsitoNegativoChiusuraEsercizio : AbstractTempTableItem
	{
		
		/// <summary>
		/// Uses the same Protocollo column name as EsitoChiusuraEsercizio and stays 0 until set.
		/// </summary>
		private int mProtocollo;
		
		private string mMessaggio;
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Protocollo")]
		public int Protocollo
		{
			get { return mProtocollo; }
			set
			{
				if ((this.mProtocollo != value))
				{
					this.RaiseNotifyPropertyChanging("Protocollo");
					this.mProtocollo = value;
					this.RaiseNotifyPropertyChanged("Protocollo");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Messaggio")]
		public string Messaggio
		{
			get { return mMessaggio; }
			set
			{
				if ((this.mMessaggio != value))
				{
					this.RaiseNotifyPropertyChanging("Messaggio");
					this.mMessaggio = value;
					this.RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}
	}
}
