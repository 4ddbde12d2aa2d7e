/*
 * Describes one temp-table row with a DataRegistrazione, a DataCompetenza, a CodCausale and a
 * Commento, each serialized and mapped to a same-named column. It has the same four columns as
 * EsitoChiusuraEsercizio, but no Protocollo or IdPrimaNota. Setters notify only when the value
 * differs.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	using System;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class Simulazione : AbstractTempTableItem
	{
		
		private DateTime mDataRegistrazione;
		
		private DateTime mDataCompetenza;
		
		private string mCodCausale;
		
		private string mCommento;
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				// As with any DateTime comparison, only ticks are compared, so a change of Kind
				// alone raises no notifications.
				if ((this.mDataRegistrazione != value))
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazione");
					this.mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="DataCompetenza")]
		public DateTime DataCompetenza
		{
			get { return mDataCompetenza; }
			set
			{
				if ((this.mDataCompetenza != value))
				{
					this.RaiseNotifyPropertyChanging("DataCompetenza");
					this.mDataCompetenza = value;
					this.RaiseNotifyPropertyChanged("DataCompetenza");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="CodCausale")]
		public string CodCausale
		{
			get { return mCodCausale; }
			set
			{
				// Changing CodCausale from null to an empty string counts as a change and raises
				// both notifications.
				if ((this.mCodCausale != value))
				{
					this.RaiseNotifyPropertyChanging("CodCausale");
					this.mCodCausale = value;
					this.RaiseNotifyPropertyChanged("CodCausale");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="Commento")]
		public string Commento
		{
			get { return mCommento; }
			set
			{
				if ((this.mCommento != value))
				{
					this.RaiseNotifyPropertyChanging("Commento");
					this.mCommento = value;
					this.RaiseNotifyPropertyChanged("Commento");
				}
			}
		}
	}
}
