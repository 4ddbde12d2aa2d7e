/*
 * Describes one temp-table error row with an Esercizio, a TipoErrore, an IdErrore and a Messaggio,
 * each a serialized data member mapped to a column of the same name. Setters raise changing and
 * changed notifications only when the new value differs.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class RigaErroreEsitoNegativoAggiornamentoChiusureMagazzino : AbstractTempTableItem
	{
		
		/// <summary>
		/// A short, like the year codes in ChiusureMagazzinoEntity, so values above 32767 do not
		/// fit.
		/// </summary>
		private short mEsercizio;
		
		/// <summary>
		/// A plain short rather than an enum; this class gives its values no meaning of their own.
		/// </summary>
		private short mTipoErrore;
		
		private int mIdErrore;
		
		private string mMessaggio;
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Esercizio")]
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
		[ColumnAttribute(Name="TipoErrore")]
		public short TipoErrore
		{
			get { return mTipoErrore; }
			set
			{
				if ((this.mTipoErrore != value))
				{
					this.RaiseNotifyPropertyChanging("TipoErrore");
					this.mTipoErrore = value;
					this.RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="IdErrore")]
		public int IdErrore
		{
			get { return mIdErrore; }
			set
			{
				if ((this.mIdErrore != value))
				{
					this.RaiseNotifyPropertyChanging("IdErrore");
					this.mIdErrore = value;
					this.RaiseNotifyPropertyChanged("IdErrore");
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
