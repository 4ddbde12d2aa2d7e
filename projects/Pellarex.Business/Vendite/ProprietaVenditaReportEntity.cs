/*
 * Print parameters for a property-code listing: a from/to code range and an article code, each
 * raising change notifications. Its OnIsValid override adds no messages.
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
	public class ProprietaVenditaReportEntity : InvioMailBaseReportEntity
	{
		private string mDalCodice;
		private string mAlCodice;
		private string mArticoloDa;
		
		/// <summary>
		/// Both range bounds map from the same source property, Proprieta, and StringLen limits
		/// each to 10 characters.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Proprieta")]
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
		[MapInputProperty(SourcePropertyName = "Proprieta")]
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
		/// Unlike the code bounds, it carries neither StringLen nor MapInputProperty.
		/// </summary>
		[DataMember]
		public string ArticoloDa
		{
			get
			{
				return mArticoloDa;
			}	
			set
			{
				if (mArticoloDa != value)
				{
					RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		/// <summary>
		/// Does not call the base implementation and adds no messages, so nothing here checks the
		/// range bounds.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
	}
}
