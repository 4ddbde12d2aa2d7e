/*
 * Carries a DalCodice and AlCodice pair for a report over CategoriaFornitore codes, both mapped
 * from that input property with a declared 10-character length. Each setter notifies before and
 * after storing a different value and ignores an equal one. OnIsValid is overridden with no body,
 * so it does not call the base implementation and adds no messages.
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
	public class MatriceScontiFornitoreReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;
		
        #endregion

        #region Properties

        [DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "CategoriaFornitore")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
				// Strings compare by value. Setting the same code again, or null over null, fires
				// neither event.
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
		[MapInputProperty(SourcePropertyName = "CategoriaFornitore")]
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
