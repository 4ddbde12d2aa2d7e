/*
 * Describes one temp-table row of closing results: a CodCausale, two dates, a Commento, a
 * Protocollo and an IdPrimaNota. Each property is a serialized data member mapped by
 * ColumnAttribute to a column of the same name. Its setter raises changing and changed
 * notifications only when the value differs.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using System.Runtime.Serialization;
	using System;
	
	
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class EsitoChiusuraEsercizio : AbstractTempTableItem
	{
		
		private string mCodCausale;
		
		private DateTime mDataRegistrazione;
		
		private DateTime mDataCompetenza;
		
		private string mCommento;
		
		/// <summary>
		/// Protocollo and IdPrimaNota stay 0 until they are assigned.
		/// </summary>
		private int mProtocollo;

        private int mIdPrimaNota;

        [DataMemberAttribute()]
		[ColumnAttribute(Name="CodCausale")]
		public string CodCausale
		{
			get { return mCodCausale; }
			set
			{
				// String != compares contents, so assigning equal text held in another instance
				// raises nothing, while changing null to an empty string does raise both
				// notifications.
				if ((this.mCodCausale != value))
				{
					this.RaiseNotifyPropertyChanging("CodCausale");
					this.mCodCausale = value;
					this.RaiseNotifyPropertyChanged("CodCausale");
				}
			}
		}
		
		[DataMemberAttribute()]
		[ColumnAttribute(Name="DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				// DateTime equality compares only ticks, so a value that differs only in Kind,
				// such as Local versus Utc at the same ticks, counts as unchanged and raises
				// nothing.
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
		[ColumnAttribute(Name="IdPrimaNota")]
		public int IdPrimaNota
		{
			get { return mIdPrimaNota; }
			set
			{
				if ((this.mIdPrimaNota != value))
				{
					this.RaiseNotifyPropertyChanging("IdPrimaNota");
					this.mIdPrimaNota = value;
					this.RaiseNotifyPropertyChanged("IdPrimaNota");
				}
			}
		}
	}
}
