/*
 * Carries a DalCodice and AlCodice pair for a report over CategoriaSconto codes, both mapped from
 * that input property with a declared 10-character length. Each setter raises the changing
 * notification, then stores the value, then raises the changed one, and does none of this for an
 * equal value. OnIsValid is overridden with an empty body, so the base version is not invoked.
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
	public class CategorieScontiClientiReportEntity : InvioMailBaseReportEntity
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
				// The != test on strings compares content. A value equal to the stored one,
				// including null over null, fires no events.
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
