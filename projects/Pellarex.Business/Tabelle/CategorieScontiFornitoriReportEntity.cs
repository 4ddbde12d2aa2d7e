/*
 * Carries a DalCodice and AlCodice pair for a report over CategoriaSconto codes, both mapped from
 * that input property and declared at 10 characters. Each setter wraps the store between the
 * changing and changed notifications and skips them when the value matches. The OnIsValid override
 * is empty: it records nothing in messageList and does not run the base check.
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
	public class CategorieScontiFornitoriReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        [DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CategoriaSconto")]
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
		[MapInputProperty(SourcePropertyName = "CategoriaSconto")]
		public string AlCodice 
		{ 
			get { return mAlCodice; }
			set
			{
				// Strings compare by content here. Reassigning the same code, or null over null,
				// produces no change events.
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
