/*
 * Carries a DalCodice and AlCodice pair for a report over Ruolo codes, both filled from that input
 * property. OnIsValid is overridden with an empty body, so it adds no messages and does not call
 * the base implementation. Each setter raises change notifications around the store only when the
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
	public class RuoliPersonaleReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalCodice;
		private string mAlCodice;

		#endregion
		
		#region Methods
		/// <summary>
		/// Effettua la logica di validazione.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Unlike the other code pairs, these properties declare no StringLen. No length limit is
		/// attached to either bound.
		/// </summary>
		[DataMember]
		[MapInputProperty(SourcePropertyName = "Ruolo")]
		public string DalCodice 
		{ 
			get { return mDalCodice; }
			set
			{
				// Strings compare by content. An equal code, or null over null, triggers no
				// notifications.
				if(	mDalCodice != value)
				{
					this.RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					this.RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		[DataMember]
		[MapInputProperty(SourcePropertyName = "Ruolo")]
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
	}
}
