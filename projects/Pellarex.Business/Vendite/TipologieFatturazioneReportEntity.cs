/*
 * Print parameters for an invoicing-type listing: a from/to code range. Both bounds map from the
 * source property Tipologia, and StringLen limits each to 10 characters.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Contiene i parametri di stampa
	/// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipologieFatturazioneReportEntity : InvioMailBaseReportEntity
	{
		private string mDalCodice;
		private string mAlCodice;
		
		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Tipologia")]
		public string DalCodice
		{
			get
			{
				return mDalCodice;
			}	
			set
			{
				if (mDalCodice != value)
				{
					RaiseNotifyPropertyChanging("DalCodice");
					mDalCodice = value;
					RaiseNotifyPropertyChanged("DalCodice");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Tipologia")]
		public string AlCodice
		{
			get
			{
				return mAlCodice;
			}	
			set
			{
				if (mAlCodice != value)
				{
					RaiseNotifyPropertyChanging("AlCodice");
					mAlCodice = value;
					RaiseNotifyPropertyChanged("AlCodice");
				}
			}
		}

		/// <summary>
		/// Does not call the base implementation and adds no messages. So, for example, DalCodice
		/// "Z" with AlCodice "A" raises no message here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
	}
}
