/*
 * Carries a DalCodice and AlCodice pair for a report over Nomenclatura codes. Both map from that
 * input property. Each setter notifies before and after it stores a new value and skips equal
 * ones.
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
	public class NomenclatureIntraReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        /// <summary>
        /// The declared length here is 8, not the 10 used by the other code pairs. Both bounds
        /// carry the same limit.
        /// </summary>
        [DataMember]
		[StringLen(8)]
		[MapInputProperty(SourcePropertyName = "Nomenclatura")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
				// String comparison is by content. An equal code, or null over null, raises no
				// events.
				if(	mDalCodice != value)
				{
					this.RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					this.RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		[DataMember]
		[StringLen(8)]
		[MapInputProperty(SourcePropertyName = "Nomenclatura")]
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
