/*
 * Carries a DalCodice and AlCodice pair for a report over ServizioCPA codes, both mapped from that
 * input property. Each setter raises the changing notification, stores the value, then raises the
 * changed notification, and does nothing when the value is unchanged.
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
	public class ServiziCPAReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        /// <summary>
        /// The declared length here is 6, shorter than the 10 used by most code pairs. Both bounds
        /// share that limit.
        /// </summary>
        [DataMember]
		[StringLen(6)]
		[MapInputProperty(SourcePropertyName = "ServizioCPA")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
				// The != test compares string content. Reassigning an equal code, or null over
				// null, fires neither event.
				if(	mDalCodice != value)
				{
					this.RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					this.RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		[DataMember]
		[StringLen(6)]
		[MapInputProperty(SourcePropertyName = "ServizioCPA")]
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
