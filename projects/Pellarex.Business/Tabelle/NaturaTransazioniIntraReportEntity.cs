/*
 * Carries a DalCodice and AlCodice pair for a report over Natura codes. Both map from that input
 * property and are declared at 10 characters. Each setter raises change notifications around the
 * store only when the incoming value differs from the stored one.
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
	public class NaturaTransazioniIntraReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        [DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Natura")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
				// The != test compares string content. An identical code, or null over null,
				// leaves the field and the listeners untouched.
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
		[MapInputProperty(SourcePropertyName = "Natura")]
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
