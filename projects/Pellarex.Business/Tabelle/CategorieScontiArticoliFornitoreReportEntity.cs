/*
 * Carries a DalCodice and AlCodice pair for a report over CategoriaScontoArticolo codes. Both map
 * from that input property and are declared at 10 characters. Each setter notifies before and
 * after it stores a new value and does nothing for an equal one. The empty OnIsValid override
 * neither calls its base nor adds anything to messageList.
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
	public class CategorieScontiArticoliFornitoreReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        [DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CategoriaScontoArticolo")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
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
		[MapInputProperty(SourcePropertyName = "CategoriaScontoArticolo")]
		public string AlCodice 
		{ 
			get { return mAlCodice; }
			set
			{
				// The comparison is by string value. Setting the same text again, or null when the
				// field is already null, leaves both events unraised.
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

        /// <summary>
        /// Effettua la logica di validazione.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
    }
}
