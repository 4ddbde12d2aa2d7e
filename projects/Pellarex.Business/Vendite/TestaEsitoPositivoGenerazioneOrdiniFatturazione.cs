/*
 * Holds the header of a document produced by order-for-billing generation as a serializable
 * temp-table item: relation key, new document id, company name, number, date, total and type. Each
 * setter raises a changing notification, assigns and raises a changed one only when the new value
 * differs from the stored one. Values are stored as given, and none is derived from another.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaEsitoPositivoGenerazioneOrdiniFatturazione : AbstractTempTableItem
	{
		#region Private Members
		private int mIdDocRelationInfo;
		private int mIdDocumento;
		private string mRagioneSociale;
		private string mNumeroDocumento;
		private DateTime mDataDocumento;
		private decimal mTotaleDocumento;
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
		/// Mapped to the column IdDocumento, while RigaOrdineFatturazioneChiusa and
		/// TestaSimulazioneOrdineFatturazione map their IdDocumento to IdDoc.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDocumento")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			set 
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		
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
		
		/// <summary>
		/// The number is held as text with a StringLen(20) mark that the setter does not enforce;
		/// as a string it orders by character, so "10" sorts before "9".
		/// </summary>
		[DataMember]
		[Column(Name = "NumeroDocumento")]
		[StringLen(20)]
		public string NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set 
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set 
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
		
		/// <summary>
		/// TotaleDocumento is stored, not summed from rows; decimal equality ignores scale, so
		/// 250.00 replacing 250.0 raises no notification.
		/// </summary>
		[DataMember]
		[Column(Name = "TotaleDocumento")]
		public decimal TotaleDocumento
		{
			get { return mTotaleDocumento; }
			set 
			{
				if (mTotaleDocumento != value)
				{
					RaiseNotifyPropertyChanging("TotaleDocumento");
					mTotaleDocumento = value;
					RaiseNotifyPropertyChanged("TotaleDocumento");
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
