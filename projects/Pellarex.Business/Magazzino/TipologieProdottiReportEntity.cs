/*
 * Holds the code range for the tipologie prodotti print as two string properties of up to 10
 * characters, each raising change notifications only on an actual change; everything else comes
 * from InvioMailBaseReportEntity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Contabilita;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Classe che contiene i parametri di stampa delle tipologie di prodotto
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipologieProdottiReportEntity : InvioMailBaseReportEntity
	{
		#region Fields

		private string mCodiceDa;
		private string mCodiceA;

		#endregion

		#region Properties

		/// <summary>
		/// CodiceDa and CodiceA both name TipologiaProdotto as SourcePropertyName.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "TipologiaProdotto")]
		public string CodiceDa
		{
			get { return mCodiceDa; }
			set
			{
				if (mCodiceDa != value)
				{
					RaiseNotifyPropertyChanging("CodiceDa");
					mCodiceDa = value;
					RaiseNotifyPropertyChanged("CodiceDa");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "TipologiaProdotto")]
		public string CodiceA
		{
			get { return mCodiceA; }
			set
			{
				if (mCodiceA != value)
				{
					RaiseNotifyPropertyChanging("CodiceA");
					mCodiceA = value;
					RaiseNotifyPropertyChanged("CodiceA");
				}
			}
		}

		#endregion

		#region OnIsValid

		/// <summary>
		/// Empty and without a base call, so no messages are added for this entity.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#endregion	
	}
}
