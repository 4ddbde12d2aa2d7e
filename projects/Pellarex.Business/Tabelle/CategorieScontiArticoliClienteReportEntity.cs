/*
 * Carries a DalCodice and AlCodice pair for a report over CategoriaScontoArticolo codes. Both are
 * filled from that input property and declared with a 10-character length. Each setter raises the
 * changing notification, stores the value, then raises the changed notification, and skips all
 * three when the value is unchanged. The OnIsValid override adds no messages and does not call the
 * base implementation.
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
	public class CategorieScontiArticoliClienteReportEntity : InvioMailBaseReportEntity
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
				// Strings compare by value here. Assigning an equal string, or null over null,
				// raises no notifications.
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
