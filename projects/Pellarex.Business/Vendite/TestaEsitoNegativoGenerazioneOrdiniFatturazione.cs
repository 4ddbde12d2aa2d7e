/*
 * Stores, for one document header, a relation key, a company name and a TipologiaDocumento value
 * as a serializable temp-table item. Each setter raises changing, assigns and raises changed only
 * when the value differs from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaEsitoNegativoGenerazioneOrdiniFatturazione : AbstractTempTableItem
	{
		#region Private Members
		private int mIdDocRelationInfo;
		private string mRagioneSociale;
		private TipologiaDocumento mTipoDocumento;
		#endregion

		#region Public Properties
		
		[DataMember]
		[Column(Name = "IdDocRelationInfo")]
		public int IdDocRelationInfo
		{
			get { return mIdDocRelationInfo; }
			set 
			{
				if (mIdDocRelationInfo != value)
				{
					RaiseNotifyPropertyChanging("IdDocRelationInfo");
					mIdDocRelationInfo = value;
					RaiseNotifyPropertyChanged("IdDocRelationInfo");
				}
			}
		}
		
		/// <summary>
		/// The setter does not check StringLen(80) and stores a longer name unchanged; unlike the
		/// positive-outcome header, this class holds no document id, number or total.
		/// </summary>
		[DataMember]
		[Column(Name = "RagioneSociale")]
		[StringLen(80)]
		public string RagioneSociale
		{
			get { return mRagioneSociale; }
			set 
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
			set 
			{
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		#endregion
	}
}
