/*
 * Describes one temp-table result row with an Esercizio and a Descrizione, both serialized and
 * mapped to same-named columns, with notifications raised only on real changes.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class RigaEsitoAggiornamentoChiusureMagazzino : AbstractTempTableItem
	{

		private short mEsercizio;

		/// <summary>
		/// May be null; assigning null over null raises nothing, since the guard sees no
		/// difference.
		/// </summary>
		private string mDescrizione;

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
		[ColumnAttribute(Name="Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if ((this.mDescrizione != value))
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
	}
}
