/*
 * Carries a CodiceDa and CodiceA pair for a report over Pagamento codes. Both are filled from that
 * input property and declared at 10 characters. Each setter raises the changing notification,
 * stores the value, then raises the changed notification, and skips all of it when the value
 * equals the current one.
 */
namespace Pellarex.Tabelle
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;

	///<summary>
	/// ATTENZIONE: non modificare questo file perché verrà sovrascritto dal generatore automatico.
	///</summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CondizioniPagamentoReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mCodiceDa;
		private string mCodiceA;
		
        #endregion

        #region Properties

        [DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Pagamento")]
		public string CodiceDa 
		{ 
			get { return mCodiceDa; }
			set
			{
				// The != test compares string content. An equal code, or null over null, raises
				// nothing.
				if(	mCodiceDa != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceDa");
					mCodiceDa = value;
					this.RaiseNotifyPropertyChanged("CodiceDa");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Pagamento")]
		public string CodiceA 
		{ 
			get { return mCodiceA; }
			set
			{
				if(	mCodiceA != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceA");
					mCodiceA = value;
					this.RaiseNotifyPropertyChanged("CodiceA");
				}
			}
		}

		#endregion

        #region Methods
        #endregion
    }
}
