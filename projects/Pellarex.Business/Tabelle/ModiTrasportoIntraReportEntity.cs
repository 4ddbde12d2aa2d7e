/*
 * Carries a DalCodice and AlCodice pair for a report over ModoTrasporto codes. Both are filled
 * from that input property and declared at 10 characters. Each setter raises the changing
 * notification, stores the value, and raises the changed notification, and only does so when the
 * value differs.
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
	public class ModiTrasportoIntraReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        [DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "ModoTrasporto")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
				// String equality here is by content. Reassigning an equal code, or null over
				// null, triggers no notifications.
				if(	mDalCodice != value)
				{
					this.RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					this.RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "ModoTrasporto")]
		public string AlCodice 
		{ 
			get { return mAlCodice; }
			set
			{
				if(	mAlCodice != value)
				{
					this.RaiseNotifyPropertyChanging("AlCodice");
					mAlCodice = value;
					this.RaiseNotifyPropertyChanged("AlCodice");
				}
			}
		}

		#endregion

        #region Methods
        #endregion
    }
}
